/// <summary>
/// The user's level number; a newly made instance starts at level 1.
/// </summary>
public class UserLevel
{
	public int LevelNum = 1;
}
