/*
 * The text starts invisible; Show makes it fully opaque, holds it one second, then fades it over
 * about half a second. Calling Show again stops the running fade and restarts the cycle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// A text popup (e.g. the time bonus) that appears and fades away.
/// </summary>
public class ScoreAnimator : MonoBehaviour
{
	private const float SHOW_TIME = 1f;
	private const float FADE_SPEED = 2f;

	private Text text;

	void Awake()
	{
		text = GetComponent<Text>();
		SetAlpha(0f);
	}

	public void SetText(string value)
	{
		text.text = value;
	}

	public void Show()
	{
		StopAllCoroutines();
		StartCoroutine(FadeOut());
	}

	private IEnumerator FadeOut()
	{
		SetAlpha(1f);
		yield return new WaitForSeconds(SHOW_TIME);
		for(float alpha = 1f; alpha > 0f; alpha -= Time.deltaTime * FADE_SPEED) {
			SetAlpha(alpha);
			yield return null;
		}
		// The loop stops before reaching zero, so this clears any leftover alpha.
		SetAlpha(0f);
	}

	private void SetAlpha(float alpha)
	{
		Color color = text.color;
		color.a = alpha;
		text.color = color;
	}
}
