// Stand-in for GooglePlayGames.PlayGamesPlatform, the sign-in and leaderboard plug-in: a sign-in
// service this machine lacks. Activate makes it the active social platform; it signs in, keeps
// boards and signs out as the local platform of the engine stand-in does.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : LocalPlatform
	{
		public static void Activate()
		{
			if(!(Social.Active is PlayGamesPlatform)) Social.Active = new PlayGamesPlatform();
		}
		public void ShowLeaderboardUI(string board) { BoardShown = board; }
	}
}
