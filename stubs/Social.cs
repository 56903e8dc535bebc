// Stand-in for the engine's Social API (UnityEngine.SocialPlatforms): sign-in and leaderboards are a
// service this machine lacks, so a local user signs in at once and a local board keeps the scores
// reported in this run, ranked highest first, answering by board id and scope.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum UserScope { Global, FriendsOnly }

	public interface IUserProfile { string userName { get; } string id { get; } }
	public interface ILocalUser : IUserProfile { bool authenticated { get; } void Authenticate(Action<bool> callback); }
	public interface IScore { string userID { get; } long value { get; } string formattedValue { get; } int rank { get; } }
	public interface ILeaderboard
	{
		string id { get; set; }
		UserScope userScope { get; set; }
		IScore localUserScore { get; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void LoadUsers(string[] userIds, Action<IUserProfile[]> callback);
		void ShowLeaderboardUI();
	}

	/// <summary>The local platform: one local user, boards kept in memory.</summary>
	public class LocalPlatform : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string userName => "Player";
			public string id => "local";
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		}
		class Score : IScore
		{
			public string userID { get; set; }
			public long value { get; set; }
			public string formattedValue => value.ToString();
			public int rank { get; set; }
		}
		class Board : ILeaderboard
		{
			public LocalPlatform platform;
			public string id { get; set; }
			public UserScope userScope { get; set; }
			public IScore localUserScore { get; private set; }
			public IScore[] scores { get; private set; } = new IScore[0];
			public void LoadScores(Action<bool> callback)
			{
				if(!platform.user.authenticated) { callback(false); return; }
				var board = platform.boards.TryGetValue(id, out var b) ? b : new Dictionary<string, long>();
				// Friends are the local user's own; the global scope holds every user.
				scores = board.Where(p => userScope == UserScope.Global || p.Key == platform.user.id)
					.OrderByDescending(p => p.Value).Select((p, i) => (IScore)new Score { userID = p.Key, value = p.Value, rank = i + 1 }).ToArray();
				localUserScore = scores.FirstOrDefault(s => s.userID == platform.user.id) ?? new Score { userID = platform.user.id };
				callback(true);
			}
		}

		readonly User user = new User();
		readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
		public ILocalUser localUser => user;
		public int ShownBoards { get; private set; }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if(!user.authenticated) { callback(false); return; }
			if(!boards.TryGetValue(board, out var b)) boards[board] = b = new Dictionary<string, long>();
			b[user.id] = b.TryGetValue(user.id, out long old) ? Math.Max(old, score) : score;
			callback(true);
		}
		public ILeaderboard CreateLeaderboard() => new Board { platform = this };
		public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback) =>
			callback(userIds.Select(u => u == user.id ? (IUserProfile)user : new User()).ToArray());
		public void ShowLeaderboardUI() { ShownBoards++; }
		protected void SignedOut() { user.authenticated = false; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static ILeaderboard CreateLeaderboard() => Active.CreateLeaderboard();
		public static void LoadUsers(string[] userIds, Action<IUserProfile[]> callback) => Active.LoadUsers(userIds, callback);
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
