/*
 * Animates an Image fill toward a target given to UpdateTo over successive Updates, then fires an
 * optional one-shot callback. SetTo jumps straight to a value and stops any animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Progress bar with UI fill
/// </summary>
public class ProgressBarDrawable : MonoBehaviour
{
	public Image Fill;
	public float FillTime = 0.5f;

	bool StartUpdate;
	float NeedAmount;
	float CurrentAmount;
	UnityAction callBack;

	void Update()
	{
		if (StartUpdate)
		{
			// The gap is fixed when UpdateTo runs, so a rise takes about FillTime: 0.2 to 0.7 with
			// FillTime 0.5 moves 1.0 per second. A fall or no change snaps at once.
			float deltaValue = NeedAmount - CurrentAmount;
			Fill.fillAmount += deltaValue * Time.deltaTime / FillTime;
			if (deltaValue > 0 && Fill.fillAmount >= NeedAmount)
			{
				StartUpdate = false;
			}
			if (deltaValue <= 0)
			{
				Fill.fillAmount = NeedAmount;
				StartUpdate = false;
			}

			if (StartUpdate == false && callBack != null)
			{
				callBack.Invoke();
				callBack = null;
			}
		}
	}

	/// <summary>
	/// Updates fill value
	/// </summary>
	public void UpdateTo(float Amount, UnityAction CallBack = null)
	{
		CurrentAmount = Fill.fillAmount;
		NeedAmount = Amount;
		callBack = CallBack;
		StartUpdate = true;
	}

	/// <summary>
	/// Resets state to new value
	/// </summary>
	public void SetTo(float amount)
	{
		Fill.fillAmount = amount;
		StartUpdate = false;
	}
}
