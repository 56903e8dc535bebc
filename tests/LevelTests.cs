using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void StandardLevelIsLostWhenTheBarrierBreaks()
	{
		Play.Scene("Level2");
		bool over = false;
		GameEventManager.EventFired watch = e => over |= e.GetName() == MoldicideEvent.GAME_OVER;
		GameEventManager.OnEvent += watch;
		try { Play.Until(() => Play.Text("dtxt_time_fail") != null && Play.Text("dtxt_time_fail") != "", 90f); }
		finally { GameEventManager.OnEvent -= watch; }
		Assert.True(over);
		Assert.Equal("DRONE", Play.Text("txt_killer"));
		Assert.Equal(new Color(1f, 0.4353f, 0f, 1f), GameObject.Find("txt_killer").GetComponent<UnityEngine.UI.Text>().color);
		Assert.Equal("7", Play.Text("dtxt_moldies"));
		Assert.Equal("LEVEL 2", Play.Text("dtxt_level_fail"));
		Assert.False(string.IsNullOrEmpty(Play.Text("dtxt_killerword")));
	}
}
