using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class for creation view exchange soft on hard
/// </summary>
public class CurrencyExchangeViewer : MonoBehaviour
{
	[Header ("Settings UI")]
	public GameObject mainViewerObject;
	public Text hardValue;
	public Text softValue;
	public Slider amountSlider;
	[Header ("Exchange settings")]
	public int maxValue = 2000;
	public int minValue = 100;
	public int exchangeFactor = 10;

	[Header ("Sounds")]
	public AudioClip accept;
	public AudioClip wrong;

	int hard;
	int soft;

	/// <summary>
	/// Method - recalculates value and its translation in hard and soft
	/// </summary>
	public void UpdateRecalculate ()
	{
		// Maps the slider's 0..1 onto minValue..maxValue in steps of 50. With 100..2000 and value
		// 0.5: 1900*0.5/50 = 19, 19*50+100 = 1050 hard.
		hard = Mathf.RoundToInt ((maxValue - minValue) * amountSlider.value / 50) * 50 + minValue;
		// With exchangeFactor 10, 1050 hard gives 10500 soft.
		soft = hard * exchangeFactor;

		hardValue.UpdateText (hard.ToString ());
		softValue.UpdateText (soft.ToString ());
	}

	/// <summary>
	/// Method - exchange the currency from hard to soft
	/// </summary>
	public void ExhangeCurrency ()
	{
		// Uses the values of the last UpdateRecalculate, so the slider must have triggered it
		// after moving.
		if (SingletonObject<CurrencyManager>.Instance.HaveMoneyForCost(CurrencyType.Hard, hard))
		{
			SingletonObject<SoundManager>.Instance.PlayOneSound (accept);
			SingletonObject<CurrencyManager>.Instance.SpendCurrencyValue (CurrencyType.Hard, hard, true);
			SingletonObject<CurrencyManager>.Instance.AddCurrencyValue (CurrencyType.Soft, soft, true);
			CloseWindow ();
		}
		else
		{
			SingletonObject<SoundManager>.Instance.PlayOneSound (wrong);
			// Without enough hard currency the buy window opens and this one closes.
			SingletonObject<MainMenuWindowsBase>.Instance.OpenBuyHard ();
			CloseWindow ();
		}
	}

	/// <summary>
	/// Method - opens window of viewer exchange
	/// </summary>
	public void OpenWindow ()
	{
		// Every opening starts at the minimum amount.
		amountSlider.value = 0f;
		UpdateRecalculate ();
		mainViewerObject.SwitchActive (true);
		// Moves the window to the end of its siblings so it draws over other panels.
		mainViewerObject.transform.SetAsLastSibling();
	}

	/// <summary>
	/// Method - closes window of viewer exchange
	/// </summary>
	public void CloseWindow ()
	{
		mainViewerObject.SwitchActive (false);
	}
}
