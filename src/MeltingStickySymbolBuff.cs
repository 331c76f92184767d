/// <summary>
/// A sticky symbol that melts over TotalTurns spins, TurnsRemaining counting down to 0, its last one.
/// </summary>
public class MeltingStickySymbolBuff : StickySymbolBuff
{
	public int TurnsRemaining;
	public int TotalTurns;
}
