/*
 * Loads three line lists once, when the singleton is first requested, splitting on CR and LF and
 * dropping empty lines; each getter returns a uniformly random line from its list.
 */
using UnityEngine;

/// <summary>
/// Random lines from the text files under Resources/Text, one entry per line.
/// </summary>
public class TextManager
{
	private static TextManager instance;

	private string[] ernestoWords;
	private string[] successTips;
	private string[] failTips;

	private TextManager()
	{
		ernestoWords = Load("Text/ErnestoWords");
		successTips = Load("Text/SuccessTips");
		failTips = Load("Text/FailTips");
	}

	public static TextManager GetInstance()
	{
		if(instance == null)
		{
			instance = new TextManager();
		}
		return instance;
	}

	public string GetErnestoWord()
	{
		return Pick(ernestoWords);
	}

	public string GetSuccessTip()
	{
		return Pick(successTips);
	}

	public string GetFailTip()
	{
		return Pick(failTips);
	}

	private static string[] Load(string path)
	{
		TextAsset text = Resources.Load(path) as TextAsset;
		return text.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	private static string Pick(string[] lines)
	{
		// Random.Range with ints excludes the upper bound, so every index from 0 to Length - 1 can
		// come up.
		return lines[Random.Range(0, lines.Length)];
	}
}
