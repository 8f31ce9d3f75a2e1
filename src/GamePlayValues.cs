/// <summary>
/// The level's outcome, raised by HeliScript and Timer.
/// </summary>
public class GamePlayValues
{
	public static bool isLevelFailed;
	public static bool islevelCompleted;
}
