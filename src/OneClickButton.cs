/*
 * Disables the attached Button when DoAction runs, so the button accepts only one click.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneClickButton : MonoBehaviour
{
	private Button button;
	
	void Start ()
	{
		button = GetComponent<Button>();
	}
	
	public virtual void DoAction()
	{
		button.interactable = false;
	}
}
