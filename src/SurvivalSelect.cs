using UnityEngine;

/// <summary>
/// The level select's survival button; LevelSelectController locks it until the profile has the
/// points.
/// </summary>
public class SurvivalSelect : OneClickButton
{
	public void LoadSurvival()
	{
		DoAction();
		GameController.GetInstance().LoadLevel("Survival");
	}
}
