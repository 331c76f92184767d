/// <summary>
/// A symbol hidden on a row until the reel reveals it (StuckSymbol) there.
/// </summary>
public class SyncHiddenSymbolBuff : StickySymbolBuff
{
}
