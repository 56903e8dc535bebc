/// <summary>
/// Word list difficulties; PlayerProfile casts its Difficulty number straight to these.
/// </summary>
public enum WordDifficulty
{
	OBVIOUS,
	COMMON,
	UNCOMMON,
	OBSCURE
}
