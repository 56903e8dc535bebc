/*
 * Lets standard levels play unattended until the barrier breaks. It watches the game event stream
 * for GAME_OVER and captures Debug output to prove no exception was logged. Each theory row pairs
 * a level with the moldie expected to break the barrier, that name's colour and the moldies left.
 * The test then checks the failure screen and the diagnostics log written to the persistent data
 * folder.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>Level 12 has elite drones, whose special still finds the hidden letter grid.</summary>
	[Theory]
	[InlineData(2, "DRONE", 1f, 0.4353f, 0f, "7")]
	[InlineData(12, "BEAST", 0.098f, 0.7686f, 0.8314f, "12")]
	public void StandardLevelIsLostWhenTheBarrierBreaks(int level, string killer, float r, float g, float b, string moldiesLeft)
	{
		Play.Scene("Level" + level);
		bool over = false;
		// The |= keeps the flag set once GAME_OVER has fired, whatever events follow.
		GameEventManager.EventFired watch = e => over |= e.GetName() == MoldicideEvent.GAME_OVER;
		GameEventManager.OnEvent += watch;
		System.IO.StringWriter log = new System.IO.StringWriter();
		Debug.Out = log;
		// Waits up to 120 seconds for the failure time text, then 20 more. The finally block
		// unhooks the listener and restores Debug.Out even on a timeout, so later tests are not
		// affected.
		try { Play.Until(() => Play.Text("dtxt_time_fail") != null && Play.Text("dtxt_time_fail") != "", 120f); Play.Do("wait 20"); }
		finally { GameEventManager.OnEvent -= watch; Debug.Out = System.Console.Error; }
		Assert.True(over);
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.Equal(killer, Play.Text("txt_killer"));
		Assert.Equal(new Color(r, g, b, 1f), GameObject.Find("txt_killer").GetComponent<UnityEngine.UI.Text>().color);
		Assert.Equal(moldiesLeft, Play.Text("dtxt_moldies"));
		Assert.Equal("LEVEL " + level, Play.Text("dtxt_level_fail"));
		Assert.False(string.IsNullOrEmpty(Play.Text("dtxt_killerword")));
		// the diagnostics log: its header, the barrier's hits and the dealt word it was caught on
		string[] diagnostics = System.IO.File.ReadAllLines(System.IO.Directory.GetFiles(Application.persistentDataPath, "diagnostics*.log").Single());
		Assert.Equal("Level Failed : " + level, diagnostics[0]);
		Assert.Contains("=" + killer + "]|", diagnostics[2]);
		Assert.EndsWith(": " + Play.Text("dtxt_killerword") + "|", diagnostics[4]);
	}
}
