// Stands in for Prime31's Play Games manager and the service behind it. No server: submitted
// scores are kept per leaderboard for the run, one (the best) per player; LoadScores answers at
// once through loadScoresSucceededEvent with them best first, ranked 1..n, or through
// loadScoresFailedEvent when the leaderboard has none; LoadCurrentPlayerScore answers with the local
// player's entry through loadCurrentPlayerLeaderboardScoreSucceededEvent.
using System;
using System.Collections.Generic;
using System.Linq;

public static class GPGManager
{
	public const string localPlayerName = "You";

	public static event Action<List<GPGScore>> loadScoresSucceededEvent;
	public static event Action<string, string> loadScoresFailedEvent;
	public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;

	static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

	public static void SubmitScore(string leaderboardId, long score)
	{
		SubmitScoreFor(leaderboardId, localPlayerName, score);
	}

	// Device side: another player's score on the service.
	public static void SubmitScoreFor(string leaderboardId, string playerName, long score)
	{
		if (!boards.TryGetValue(leaderboardId, out var board))
			boards[leaderboardId] = board = new Dictionary<string, long>();
		if (!board.TryGetValue(playerName, out var best) || score > best)
			board[playerName] = score;
	}

	public static void LoadCurrentPlayerScore(string leaderboardId)
	{
		if (boards.TryGetValue(leaderboardId, out var board) && board.TryGetValue(localPlayerName, out var best))
			loadCurrentPlayerLeaderboardScoreSucceededEvent?.Invoke(new GPGScore(localPlayerName, board.Values.Count(v => v > best) + 1, best));
	}

	public static void LoadScores(string leaderboardId)
	{
		if (!boards.TryGetValue(leaderboardId, out var board) || board.Count == 0)
		{
			loadScoresFailedEvent?.Invoke(leaderboardId, "no scores");
			return;
		}
		var scores = new List<GPGScore>();
		foreach (var entry in board.OrderByDescending(e => e.Value))
			scores.Add(new GPGScore(entry.Key, scores.Count + 1, entry.Value));
		loadScoresSucceededEvent?.Invoke(scores);
	}
}
