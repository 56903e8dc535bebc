/*
 * Builds the two leaderboard scenes on one shared board: a Leaderboard object with the requested
 * controller type, its status, leader and player texts, a submit button and two sliding toggles.
 * The Android variant adds login, logout and board-load buttons, and the board button starts
 * non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The leaderboard scenes: the board's texts and buttons, and the board and scope toggles.</summary>
public static partial class Scenes
{
	static void Leaderboard() { Board<LeaderController>(); }

	static void AndroidLeaderboard()
	{
		AndroidLeaderController board = Board<AndroidLeaderController>();
		// Login and logout sit at the same spot, -4, 4, on the board.
		board.login = Add<Button>(board.gameObject, "btn_login", -4f, 4f);
		board.logout = Add<Button>(board.gameObject, "btn_logout", -4f, 4f);
		board.loadBoard = Add<Button>(board.gameObject, "btn_board", 4f, 4f);
		board.loadBoard.interactable = false;
	}

	static T Board<T>() where T : LeaderController
	{
		// Common runs first, so the camera, audio director and sprite cache exist before the
		// board. The type parameter lets the Android controller receive the same fields.
		Common();
		GameObject g = Obj("Leaderboard");
		T board = g.AddComponent<T>();
		board.status = Text(g, "txt_status", 0f, 3f);
		board.scoreSubmitButton = Add<Button>(g, "btn_submit", 0f, -4f);
		board.leaderRank = Text(g, "dtxt_leaderRank", -4f, 1f);
		board.leaderName = Text(g, "dtxt_leaderName", 0f, 1f);
		board.leaderScore = Text(g, "dtxt_leaderScore", 4f, 1f);
		board.playerRank = Text(g, "dtxt_playerRank", -4f, -3f);
		board.playerName = Text(g, "dtxt_playerName", 0f, -3f);
		board.playerTotal = Text(g, "dtxt_playerTotal", 4f, -3f);
		board.typeAnimator = Toggle(g, "BoardToggle", 2f);
		board.scopeAnimator = Toggle(g, "ScopeToggle", -2f);
		return board;
	}

	/// <summary>A switch whose knob slides right for the second choice and back left for the first.</summary>
	static SimpleAnimator Toggle(GameObject parent, string name, float x)
	{
		SimpleAnimator toggle = Add<SimpleAnimator>(parent, name, x, 2f);
		toggle.target = Obj("knob", toggle.gameObject, -0.5f, 0f).transform;
		// Start and finish both equal the knob's left offset of -0.5, so the knob rests there. The
		// active position mirrors it at +0.5, and the knob slides there at speed 5.
		toggle.start = toggle.finish = new Vector3(-0.5f, 0f, 0f);
		toggle.activePosition = new Vector3(0.5f, 0f, 0f);
		toggle.speed = 5f;
		return toggle;
	}
}
