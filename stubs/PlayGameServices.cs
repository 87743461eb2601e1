// Stand-in for Prime31's Google Play Game Services plug-in (sign-in and leaderboards): no server here,
// it keeps each board's best in memory and prints what the service would show.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public static class PlayGameServices {
		public static Dictionary<string, long> boards = new Dictionary<string, long>();

		public static void authenticate() => Debug.Log("signed in to Play Games");

		public static void submitScore(string leaderboardId, long score, string scoreTag) {
			if (!boards.TryGetValue(leaderboardId, out long best) || score > best) boards[leaderboardId] = score;
		}

		public static void showLeaderboard(string leaderboardId) =>
			Debug.Log("leaderboard " + leaderboardId + (boards.TryGetValue(leaderboardId, out long best) ? ": best " + best : ": no score yet"));
	}
}
