/// <summary>
/// A symbol that stays on a visible row (Y, counted from the top) of a reel across spins.
/// </summary>
public class StickySymbolBuff
{
	public int Y;
	public Symbol StuckSymbol;
}
