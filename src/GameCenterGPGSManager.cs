/// <summary>
/// Leaderboard access through Play Games. Loaded scores come back through
/// GPGManager.loadScoresSucceededEvent or loadScoresFailedEvent, the player's own entry through
/// loadCurrentPlayerLeaderboardScoreSucceededEvent.
/// </summary>
public static class GameCenterGPGSManager
{
	public static void SubmitScore(string leaderboardId, long score, string tag)
	{
		GPGManager.SubmitScore(leaderboardId, score);
	}

	public static void RetrieveScores(string leaderboardId)
	{
		GPGManager.LoadCurrentPlayerScore(leaderboardId);
		GPGManager.LoadScores(leaderboardId);
	}
}
