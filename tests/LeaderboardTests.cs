/*
 * Xunit tests for the leaderboard scenes. Each test first installs a social platform in
 * Social.Active, then loads the scene and presses its buttons by command. Open seeds a profile,
 * can write a rival file, steps one frame and returns the scene's LeaderController. Board flattens
 * the result texts into one string, so a single assertion checks the whole board. The tests check
 * which board and scope get loaded, when a submit may happen again, and that a board replaced
 * before its scores arrive is not drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class LeaderboardTests
{
	/// <summary>
	/// These are the two board ids. Each line of a rival file starts with one of them, followed by
	/// a name and a score, as the callers of Open build it.
	/// </summary>
	const string Std = LeaderController.STANDARD_LEADERBOARD, Surv = LeaderController.SURVIVAL_LEADERBOARD;

	/// <summary>Opens a board scene on a signed-out platform for a player with 3700 story points and a 4100 survival score.</summary>
	static LeaderController Open(string scene = "Leaderboard", string rival = null, bool submitted = false, ISocialPlatform platform = null)
	{
		// Set before Play.Scene so the scene starts against the chosen platform, and each test
		// gets a new platform instance unless it passes its own.
		Social.Active = platform ?? new LocalPlatform();
		Play.Scene(scene, p =>
		{
			p.SaveLevelRecord(LevelRecord.LevelType.STORY, 1, 0, 0);
			// Standard level 1 scores 3700, which the standard board shows after a submit; the
			// survival 4100 below shows on the survival board.
			p.SaveLevelRecord(LevelRecord.LevelType.STANDARD, 1, 3700, 0);
			p.SaveSurvivalScore(4100);
			// True starts with the submit button disabled, as the second test checks.
			p.ScoreSubmitted = submitted;
			// Play.Scene has already pointed persistentDataPath at a fresh temporary folder, so
			// the rival file belongs to this scene alone.
			if(rival != null) File.WriteAllText(Path.Combine(Application.persistentDataPath, "Leaderboards.txt"), rival);
		});
		// One frame lets the scene's start-up run, which includes the sign-in asserted in the
		// first test.
		EngineHost.Step();
		return Play.Find<LeaderController>();
	}

	/// <summary>
	/// Rank, name and score columns are joined by "|", then the player's rank and total follow
	/// after a space. Rows within a column are CRLF-separated, so "1\r\n|Player\r\n|3700\r\n|1
	/// 3700" is one row, and the player ranks 1 with 3700.
	/// </summary>
	static string Board() => Play.Text("dtxt_leaderRank") + "|" + Play.Text("dtxt_leaderName") + "|" + Play.Text("dtxt_leaderScore") + "|" + Play.Text("dtxt_playerRank") + " " + Play.Text("dtxt_playerTotal");

	[Fact]
	public void LeaderboardSignsInAndShowsTheSubmittedScores()
	{
		LeaderController board = Open();
		Assert.True(Social.localUser.authenticated);
		// Before a submit there are no rows, and the player's rank and total read "0 0".
		Assert.Equal("|||0 0", Board());
		Play.Do("press Leaderboard SubmitScore");
		// After the submit the standard board holds only the local player, with Open's 3700.
		Assert.Equal("1\r\n|Player\r\n|3700\r\n|1 3700", Board());
		Assert.False(board.scoreSubmitButton.interactable);
		Assert.True(PlayerProfile.GetInstance().ScoreSubmitted);
	}

	[Fact]
	public void ScoresAreSubmittedOnceUntilTheyChange()
	{
		LeaderController board = Open(submitted: true);
		Assert.False(board.scoreSubmitButton.interactable);
		Play.Do("press Leaderboard SubmitScore");
		// With the flag already set, pressing submit leaves the board empty.
		Assert.Equal("|||0 0", Board());
		// After the survival score rises from 4100 to 4500, the next press submits again, and the
		// survival board then shows 4500.
		PlayerProfile.GetInstance().SaveSurvivalScore(4500);
		Play.Do("press Leaderboard SubmitScore");
		Play.Do("press Leaderboard ChangeBoard");
		Assert.Equal("1\r\n|Player\r\n|4500\r\n|1 4500", Board());
	}

	[Fact]
	public void BoardAndScopeSwitchReloadTheChosenBoard()
	{
		// The rival scores 9000 on the standard board and 100 on survival, so each board orders
		// the two players differently.
		LeaderController board = Open(rival: Std + " Rival 9000\n" + Surv + " Rival 100\n");
		Play.Do("press Leaderboard SubmitScore");
		Assert.Equal("1\r\n|Player\r\n|3700\r\n|1 3700", Board());
		Play.Do("press Leaderboard ChangeScope");
		// In the other scope the rival's 9000 leads, so the player ranks 2 with 3700.
		Assert.Equal("1\r\n2\r\n|Rival\r\nPlayer\r\n|9000\r\n3700\r\n|2 3700", Board());
		Play.Do("press Leaderboard ChangeBoard");
		// On the survival board the player's 4100 is ahead of the rival's 100.
		Assert.Equal("1\r\n2\r\n|Player\r\nRival\r\n|4100\r\n100\r\n|1 4100", Board());
		Play.Do("wait 1");
		// After a second of animation, both toggle targets have slid to x = 0.5.
		Assert.Equal(new Vector3(0.5f, 0f, 0f), board.typeAnimator.target.localPosition);
		Assert.Equal(new Vector3(0.5f, 0f, 0f), board.scopeAnimator.target.localPosition);
		Play.Do("press Leaderboard ChangeScope");
		Play.Do("press Leaderboard ChangeBoard");
		// Switching both back returns to the first view, with only the player listed.
		Assert.Equal("1\r\n|Player\r\n|3700\r\n|1 3700", Board());
		Play.Do("wait 1");
		// The board toggle's target is back at x = -0.5.
		Assert.Equal(new Vector3(-0.5f, 0f, 0f), board.typeAnimator.target.localPosition);
	}

	/// <summary>The local platform, but a board answers only when the test hands on its load.</summary>
	class SlowPlatform : ISocialPlatform
	{
		/// <summary>
		/// Every call except a board load is passed straight to this local platform.
		/// </summary>
		readonly LocalPlatform local = new LocalPlatform();
		/// <summary>
		/// Each deferred LoadScores call, in the order it was requested, for the test to run later.
		/// </summary>
		public readonly List<Action> loads = new List<Action>();
		public ILocalUser localUser => local.localUser;
		public void ReportScore(long score, string board, Action<bool> callback) => local.ReportScore(score, board, callback);
		/// <summary>
		/// Wraps each new board so that its load is queued into the shared list.
		/// </summary>
		public ILeaderboard CreateLeaderboard() => new SlowBoard { board = local.CreateLeaderboard(), loads = loads };
		public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback) => local.LoadUsers(userIds, callback);
		/// <summary>
		/// Does nothing, so a request to open the platform UI has no effect here.
		/// </summary>
		public void ShowLeaderboardUI() { }
	}

	class SlowBoard : ILeaderboard
	{
		public ILeaderboard board;
		public List<Action> loads;
		public string id { get => board.id; set => board.id = value; }
		public UserScope userScope { get => board.userScope; set => board.userScope = value; }
		public IScore localUserScore => board.localUserScore;
		public IScore[] scores => board.scores;
		/// <summary>
		/// Queues the real load instead of running it; the callback fires only when the test
		/// invokes the queued action.
		/// </summary>
		public void LoadScores(Action<bool> callback) => loads.Add(() => board.LoadScores(callback));
	}

	[Fact]
	public void ABoardReplacedBeforeItAnswersIsNotShown()
	{
		SlowPlatform platform = new SlowPlatform();
		Open(rival: Std + " Rival 9000\n" + Surv + " Rival 100\n", platform: platform);
		Play.Do("press Leaderboard ChangeScope");
		Play.Do("press Leaderboard ChangeBoard");
		// Runs the loads queued so far in request order. ToArray copies the list first, so loads
		// added during this pass are not run.
		foreach(Action load in platform.loads.ToArray()) load();
		// Only the last requested board is drawn: survival in the other scope, with the rival's
		// 100 at rank 1. The player line reads "0 0" because nothing was submitted.
		Assert.Equal("1\r\n|Rival\r\n|100\r\n|0 0", Board());
	}

	[Fact]
	public void PlayGamesSignsInAndOpensTheChosenBoard()
	{
		// The cast succeeds, so this scene's controller is an AndroidLeaderController found
		// through its LeaderController base.
		AndroidLeaderController board = (AndroidLeaderController)Open("AndroidLeaderboard");
		// Open installed a LocalPlatform, yet Social.Active is now a PlayGamesPlatform, so loading
		// this scene replaced the platform.
		var platform = (GooglePlayGames.PlayGamesPlatform)Social.Active;
		Assert.Equal("Authenticated", Play.Text("txt_status"));
		// The signed-in state shows the logout button, usable, with the board loader enabled and
		// the login button hidden.
		Assert.True(board.logout.gameObject.activeInHierarchy && board.logout.interactable && board.loadBoard.interactable && !board.login.gameObject.activeInHierarchy);
		Assert.Equal(Std, platform.BoardShown);
		Play.Do("press Leaderboard ChangeBoard");
		Assert.Equal(Surv, platform.BoardShown);
		Play.Do("press Leaderboard SubmitScore");
		// A submit while the survival board is chosen ranks the player 1 with 4100.
		Assert.Equal("1 4100", Play.Text("dtxt_playerRank") + " " + Play.Text("dtxt_playerTotal"));
		Assert.True(PlayerProfile.GetInstance().ScoreSubmitted);
		Play.Do("press Leaderboard Logout");
		Assert.False(Social.localUser.authenticated);
	}
}
