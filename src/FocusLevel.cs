/// <summary>
/// How strongly a matched symbol is highlighted.
/// </summary>
public enum FocusLevel
{
	None,
	Low,
	Normal,
	High
}
