// Stand-in for GooglePlayGames.PlayGamesPlatform, the sign-in and leaderboard plug-in: a sign-in
// service this machine lacks. It is the local social platform of the engine stand-in, made active
// by Activate; signing out drops the local sign-in and the board UI is only counted as shown.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : LocalPlatform
	{
		public string LastBoardShown { get; private set; }
		public static PlayGamesPlatform Activate()
		{
			if(!(Social.Active is PlayGamesPlatform)) Social.Active = new PlayGamesPlatform();
			return (PlayGamesPlatform)Social.Active;
		}
		public void SignOut() { SignedOut(); }
		public void ShowLeaderboardUI(string board) { LastBoardShown = board; ShowLeaderboardUI(); }
	}
}
