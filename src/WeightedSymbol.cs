/// <summary>
/// A place on a reel's strip. A symbol made of several pieces (TotalPieces over 1) takes that many
/// places in a row, SubPiecePosition telling which piece this place shows.
/// </summary>
public class WeightedSymbol
{
	public Symbol Symbol;
	public int SubPiecePosition;
	public int TotalPieces;
}
