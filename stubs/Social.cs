// Stand-in for the engine's Social API (UnityEngine.SocialPlatforms): sign-in and leaderboards are a
// service this machine lacks, so a local user, named by its id, signs in at once and a local board, kept in a file
// under Application.persistentDataPath, holds each user's best reported score per board, ranked
// highest first, answering by board id and scope.
using System;
using System.IO;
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

	/// <summary>The local platform: one local user, the boards in a file of "board user score" lines.</summary>
	public class LocalPlatform : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string id { get; set; }
			public string userName => id;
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
				// Friends are the local user's own; the global scope holds every user.
				scores = platform.Lines().Where(f => f[0] == id && (userScope == UserScope.Global || f[1] == platform.user.id))
					.OrderByDescending(f => long.Parse(f[2])).Select((f, i) => (IScore)new Score { userID = f[1], value = long.Parse(f[2]), rank = i + 1 }).ToArray();
				localUserScore = scores.FirstOrDefault(s => s.userID == platform.user.id) ?? new Score { userID = platform.user.id };
				callback(true);
			}
		}

		readonly User user = new User { id = "Player" };
		public ILocalUser localUser => user;
		static string File => Path.Combine(Application.persistentDataPath, "Leaderboards.txt");
		string[][] Lines() => System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File).Select(l => l.Split(' ')).ToArray() : new string[0][];

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if(!user.authenticated) { callback(false); return; }
			string[][] lines = Lines();
			string[] old = lines.FirstOrDefault(f => f[0] == board && f[1] == user.id);
			score = Math.Max(score, old == null ? score : long.Parse(old[2]));
			System.IO.File.WriteAllLines(File, lines.Where(f => f != old).Select(f => string.Join(" ", f)).Append(board + " " + user.id + " " + score));
			callback(true);
		}
		public ILeaderboard CreateLeaderboard() => new Board { platform = this };
		public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback) => callback(userIds.Select(u => (IUserProfile)new User { id = u }).ToArray());
		/// <summary>The board whose UI was shown last, "" for all boards; the UI itself is a screen this machine lacks.</summary>
		public string BoardShown { get; protected set; }
		public void ShowLeaderboardUI() { BoardShown = ""; }
		public void SignOut() { user.authenticated = false; }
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
