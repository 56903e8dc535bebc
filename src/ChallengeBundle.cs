/// <summary>
/// A challenge word's sub-words, as indices into the word list (WordManager.GetSolutionFor).
/// </summary>
public class ChallengeBundle
{
	public int[] matches;
}
