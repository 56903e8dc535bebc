using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The scenes around the levels: story, level select, tutorial, boss, survival, leaderboard.</summary>
public static partial class Scenes
{
	static void Story() { Common(); }
	static void LevelSelect() { Common(); }
	static void Tutorial() { Common(); }
	static void Boss(int n) { Level(n); }
	static void Survival() { Common(); }
	static void Leaderboard() { Common(); }
	static void Settings(GameObject hub) { }
}
