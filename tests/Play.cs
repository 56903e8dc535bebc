using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene of the example on a fresh engine, profile and game state, and reads it.</summary>
public static class Play
{
	public static void Scene(string name, Action<PlayerProfile> profile = null)
	{
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		foreach(Type t in new[] { typeof(PlayerProfile), typeof(WordManager), typeof(GameController) })
			t.GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
				.SetValue(null, t == typeof(GameController) ? Activator.CreateInstance(t, true) : null);
		profile?.Invoke(PlayerProfile.GetInstance());
		UnityEngine.Random.InitState(7);
		Score.score = 0;
		Scenes.Register();
		EngineHost.LoadScene(name);
	}

	/// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
	public static void Until(Func<bool> done, float seconds)
	{
		for(int i = 0; i < seconds / EngineHost.FixedStep && !done(); i++) EngineHost.Step();
		Assert.True(done(), "timed out");
	}

	public static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>()?.text;
	public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
	public static void Do(string command) => Program.Execute(command, TextWriter.Null);
}
