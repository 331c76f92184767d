/// <summary>
/// What a reel knows of a symbol view. The reel reaches its views as SymbolView, so this holds no
/// members.
/// </summary>
public interface ISymbolView
{
}
