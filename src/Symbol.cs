/// <summary>
/// A symbol of the reels, as configured. The reels compare symbols by reference.
/// </summary>
public class Symbol
{
	/// <summary>The symbol's name, which is also the name of its sprite in the reel's art set.</summary>
	public string Name;
	/// <summary>"Standard", "Wild", or "HiddenWild" (a wild the reel shows as a random standard symbol).</summary>
	public string Type;
	/// <summary>A clip under Audio/ that a stopping reel plays with this symbol in view, or empty.</summary>
	public string HitSound;
	/// <summary>How a match is animated; "reel" highlights every visible copy of the symbol too.</summary>
	public string MatchAnimationType;
	
	/// <summary>Both kinds of wild, hidden ones included.</summary>
	public bool IsWild(){
		return Type == "Wild" || Type == "HiddenWild";
	}
}
