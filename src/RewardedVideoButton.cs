/*
 * Drives the rewarded-ad button using a daily ad quota stored in ObscuredPrefs. The quota refills
 * to five once a full day of server time has passed since the last reset. The reward tier is
 * chosen by how many ads have already been watched. Start wires the click handler and a
 * reset-check TimedUpdate, and a coroutine forces that check once ServerTiming is initialised.
 * Update ticks the timer and refreshes the button about once a second.
 */
using System;
using System.Globalization;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoButton : MonoBehaviour {

	[Serializable]
	public class Rewards {		
		public CurrencyCost[] rewards;
	}
	
	public const int AD_REFILL_TIME_IN_SECONDS = 60 * 60 * 24; // once a day
	public const int STARTING_MAXIMUM_REMAINING_ADS = 5;
	
    public Button videoButton;
	public Text rewardedAdCooldownText;
	public Rewards[] rewardedVideoRewards;
	private Rewards adRewardInfo;

	public Transform rewardsRoot;
	
	private TimedUpdate resetCheckTimer;
	private float updateTimer = 1f;
	
	public DateTime LastResetTime
	{
		// If no reset time is stored, the default is server time minus one refill period, so the
		// first check finds a reset available. Invariant culture keeps the value parseable in both
		// directions.
		get{ return DateTime.Parse(ObscuredPrefs.GetString("rewarded_video_system_last_reset", SingletonDontDestroy<ServerTiming>.Instance.dateTime.Subtract(new TimeSpan(0,0,0,AD_REFILL_TIME_IN_SECONDS)).ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);}
		set{ ObscuredPrefs.SetString("rewarded_video_system_last_reset", value.ToString(CultureInfo.InvariantCulture));}
	}
	
	/// <summary>
	/// Static, so every instance shares one counter. It defaults to five when nothing has been
	/// stored.
	/// </summary>
	public static int RemainingAds
	{
		get{ return ObscuredPrefs.GetInt("rewarded_video_system_current_amount", STARTING_MAXIMUM_REMAINING_ADS);}
		set{ ObscuredPrefs.SetInt("rewarded_video_system_current_amount", value);}
	}

	public static bool HaveRemainingAds()
	{
		return RemainingAds > 0;
	}
	
	public virtual bool RemainingAdsResetAvailable
	{
		// True once AD_REFILL_TIME_IN_SECONDS have passed since LastResetTime in server time. For
		// example, after a reset at 10:00 the next reset is available at 10:00 the following day.
		get{ return (LastResetTime.AddSeconds(AD_REFILL_TIME_IN_SECONDS).Subtract(SingletonDontDestroy<ServerTiming>.Instance.dateTime).TotalSeconds <= 0);}
	}
	
	void Start () 
	{
		videoButton.SetOnClickListener(() =>
		{
			ShowRewardedAdOrOpenWindowFirst();
		});
		
		resetCheckTimer = new TimedUpdate(10, ()=>
		{
			if (SingletonDontDestroy<ServerTiming>.Instance.isInitilized 
				&& RemainingAdsResetAvailable)
			{
                ResetRemainingAds();
			}
		});
		
		StartCoroutine(CheckForReset());
	}

	IEnumerator CheckForReset()
	{
		while (!SingletonDontDestroy<ServerTiming>.Instance.isInitilized)
		{
			yield return null;
		}
		
		// Runs the reset check as soon as server time is known, rather than after the first timer
		// interval.
		resetCheckTimer.ResetTimerAndUpdate();
	}

	void ResetRemainingAds()
	{
		RemainingAds = STARTING_MAXIMUM_REMAINING_ADS;
		LastResetTime = SingletonDontDestroy<ServerTiming>.Instance.dateTime;
	}

	void Update()
	{
		resetCheckTimer.Update();
		
		// updateTimer starts at 1, so the first frame refreshes at once, and later refreshes
		// happen about once a second.
		updateTimer += Time.deltaTime;
		if (updateTimer < 1f)
			return;
		updateTimer = 0;
		// The button is enabled only when an ad is ready, the cooldown has passed and server time
		// is initialised. Otherwise its scale animation is reset and disabled.
		var buttonInteractable = SingletonObject<AdsVideo>.Instance.IsRewardedVideoReady() && AdsCooldown.IsCooldownPassed() &&
			SingletonDontDestroy<ServerTiming>.Instance.isInitilized;
		videoButton.interactable = buttonInteractable;
		
		videoButton.ForComponent<UIAnimationScale>(component =>
		{
			if (!buttonInteractable)
			{
				component.Reset();
			}
			component.enabled = buttonInteractable;
		});
		
		rewardedAdCooldownText.text = AdsCooldown.GetCooldownAsString();
	}

    public void ShowRewardedAd()
    {
		SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
        videoButton.interactable = false;

		SingletonObject<AdsVideo>.Instance.ShowRewardedAd(() =>
		{
			//finally remove ad from ramaining ads
			RemainingAds--;
			SingletonObject<MessageBoxManager>.Instance.ShowCurrencyReward(ScriptLocalization.Get("common/Reward"), adRewardInfo.rewards, null, "common/OK");
			foreach(var cost in adRewardInfo.rewards)
				SingletonObject<CurrencyManager>.Instance.AddCurrency(cost);
        }, null);
    }

    public void ShowRewardedAdOrOpenWindowFirst()
    {
		// A negative count and a count of zero both open the out-of-ads window.
		if(RemainingAds < 0)
		{
			//this is a bad behaviour
			SingletonObject<MainMenuWindowsBase>.Instance.OpenWindow("WindowRewardedAdOver");
			return;
		}
		
		switch (RemainingAds) {
			case 0:
				SingletonObject<MainMenuWindowsBase>.Instance.OpenWindow("WindowRewardedAdOver");
				break;
			default:
				//set rewards
				adRewardInfo = rewardedVideoRewards[STARTING_MAXIMUM_REMAINING_ADS - RemainingAds];

				//clear active rewards
				for(int i = 0; i <= 3; i++)
				{
					var rewardTransform = rewardsRoot.FindInChildren("Currency" + i);
					if(rewardTransform != null)
					{
						bool hasReward = i < adRewardInfo.rewards.Length;
						rewardTransform.gameObject.SetActive(hasReward);	
						if (hasReward)
						{
							rewardTransform.gameObject.ForComponent<CurrencyDrawable>(component =>
							{
								component.Draw(adRewardInfo.rewards[i]);
							});
						}
					}
				}
				
				SingletonObject<MainMenuWindowsBase>.Instance.OpenWindow("WindowRewardedAd");
				break;
		};
    }
}
