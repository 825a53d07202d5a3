/*
 * Shows a numeric badge. A count of zero hides the object, any other count shows it, and the text
 * updates either way.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class for control UI counter
/// </summary>
public class UICounter : MonoBehaviour
{
	public Text text;

	public void SetCounter(int count)
	{
		if (count == 0)
		{
			Disable();
		}
		else
		{
			Enable();
		}

		text.text = count.ToString();
	}

	public void Enable()
	{
		gameObject.SwitchActive(true);
	}

	public void Disable()
	{
		gameObject.SwitchActive(false);
	}
}
