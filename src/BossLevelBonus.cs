/*
 * Holds one boss-level bonus: its grade and the points given when the level ends under
 * timeRequired seconds.
 */
using System;
[Serializable]
public struct BossLevelBonus
{
	public enum BossBonusGrade
	{
		A,
		B,
		C
	}

	public BossLevelBonus.BossBonusGrade grade;

	public float timeRequired;

	public int bonusScore;

	public BossLevelBonus(BossLevelBonus.BossBonusGrade grade, float timeRequired, int bonusScore)
	{
		this.grade = grade;
		this.timeRequired = timeRequired;
		this.bonusScore = bonusScore;
	}
}
