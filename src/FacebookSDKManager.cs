/*
 * Reports app activation and in-game analytics events to the Facebook SDK from a persistent
 * singleton. Activation runs on initialization and again on every resume from pause, initializing
 * the SDK first when needed. Each static Log method returns early unless
 * SantaClaus.Instance.IsNaughty is false and IsWrappingsWorkshopWorking() is true. It then builds
 * its parameters and sends the event inside an ExtensionMethods.ExecuteIfNotInEditor callback.
 * Purchase logging also reads the static LogPurchaseDelayInSeconds, which a TimedUpdate grows
 * during Update and a level load resets to zero.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;
using Toy;


public class FacebookSDKManager : SingletonPersistent<FacebookSDKManager>
{
	/// <summary>
	/// Seconds accumulated since the last level load, shared static state read by
	/// LogFacebookPurchase, which sends nothing while the value is below 8.
	/// </summary>
	public static float LogPurchaseDelayInSeconds;
	private TimedUpdate playtimeTimedUpdate;


    public override void Initialize()
    {
        HandleFacebookActivateAppEvent();

        // Each time the TimedUpdate invokes this callback, its updateDelayInSeconds is added to
        // the counter; the counter only advances because Update below drives this TimedUpdate
        // every frame.
        playtimeTimedUpdate = new TimedUpdate(4, thisTimedUpdate => LogPurchaseDelayInSeconds += thisTimedUpdate.updateDelayInSeconds);
	}


	private void OnLevelWasLoaded(int level) {
		// Resetting here means a purchase made right after entering a level is dropped until the
		// counter climbs back to 8.
		LogPurchaseDelayInSeconds = 0;
	}

	private void Update()
	{
		playtimeTimedUpdate.Update();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// pauseStatus is false when the app returns to the foreground, so activation is reported
		// again on every resume.
		if (!pauseStatus)
		{
			HandleFacebookActivateAppEvent();
		}
	}

	private void HandleFacebookActivateAppEvent()
	{
		Debug.Log("<color=green>Trying to initialize Facebook</color>");

		// ActivateApp is only called once the SDK reports it is initialized; otherwise it is
		// deferred into the FB.Init completion callback.
		if (FB.IsInitialized)
		{
			Debug.Log("<color=green>Facebook is initialized, calling ActivateApp</color>");
			FB.ActivateApp();

			Debug.Log("<color=green>ActivateApp complete</color>");
		}
		else
		{
			Debug.Log("<color=green>Facebook is not initialized yet, calling FB.Init</color>");
			FB.Init(() =>
			{
				Debug.Log("<color=green>FB.Init complete, calling FB.ActivateApp</color>");
				FB.ActivateApp();

				Debug.Log("<color=green>FB.ActivateApp complete</color>");
			});
		}
	}

	public static void LogFacebookSpentCredits(int spentCredits, string itemName)
	{
		if (SingletonObject<SantaClaus>.Instance.IsNaughty)
			return;
		if(!SingletonObject<SantaClaus>.Instance.IsWrappingsWorkshopWorking())
			return;

		// A zero amount is not logged, which lets the combined method below skip whichever
		// currency was not spent.
		if (spentCredits == 0)
			return;

		ExtensionMethods.ExecuteIfNotInEditor(() =>
		{
			var fbEventParams = new Dictionary<string, object>();
			fbEventParams["purchased_item"] = itemName;
			FB.LogAppEvent(AppEventName.SpentCredits, spentCredits, fbEventParams);
		});
	}

	public static void LogFacebookSpentDiamonds(int spentDiamonds, string itemName)
	{
		if (SingletonObject<SantaClaus>.Instance.IsNaughty)
			return;
		if(!SingletonObject<SantaClaus>.Instance.IsWrappingsWorkshopWorking())
			return;

		if (spentDiamonds == 0)
			return;

		ExtensionMethods.ExecuteIfNotInEditor(() =>
		{
			var fbEventParams = new Dictionary<string, object>();
			fbEventParams["purchased_item"] = itemName;
			FB.LogAppEvent("Spent Diamonds", spentDiamonds, fbEventParams);
		});
	}

	public static void LogFacebookSpentCreditsAndDiamonds( int spentCredits, int spentDiamonds, string itemName)
	{
		// Each call applies its own zero check, so (0, 5, "sword") logs only a Spent Diamonds
		// event with value 5.
		LogFacebookSpentCredits(spentCredits, itemName);
		LogFacebookSpentDiamonds(spentDiamonds, itemName);
	}

	public static void LogFacebookUnlockedAchievement(string achievementName)
	{
		if (SingletonObject<SantaClaus>.Instance.IsNaughty)
			return;
		if(!SingletonObject<SantaClaus>.Instance.IsWrappingsWorkshopWorking())
			return;

		ExtensionMethods.ExecuteIfNotInEditor(() =>
		{
			var fbEventParams = new Dictionary<string, object>();
			fbEventParams["fb_description"] = achievementName;
			FB.LogAppEvent(AppEventName.UnlockedAchievement, null, fbEventParams);
		});
	}

	public static void LogFacebookAchievedLevel(int level)
	{
		if (SingletonObject<SantaClaus>.Instance.IsNaughty)
			return;
		if(!SingletonObject<SantaClaus>.Instance.IsWrappingsWorkshopWorking())
			return;

		ExtensionMethods.ExecuteIfNotInEditor(() =>
		{
			var fbEventParams = new Dictionary<string, object>();
			// The level goes into the parameters as a string rather than as the event's numeric
			// value, which is null here.
			fbEventParams["fb_level"] = level.ToString();
			FB.LogAppEvent(AppEventName.AchievedLevel, null, fbEventParams);
		});
	}

	public static void LogFacebookPurchase(float currencyAmount, string currencyName, string iapName, string transactionId)
	{
		if (SingletonObject<SantaClaus>.Instance.IsNaughty)
			return;
		if(!SingletonObject<SantaClaus>.Instance.IsWrappingsWorkshopWorking())
			return;

		ExtensionMethods.ExecuteIfNotInEditor(() =>
		{
			// The counter is read when the callback runs: at 7.5 seconds the purchase is dropped
			// entirely, with no retry, and at 8 or more it is sent.
			if (LogPurchaseDelayInSeconds < 8f)
				return;

			var fbEventParams = new Dictionary<string, object>();
			fbEventParams["fb_description"] = iapName;
			var previousCulture = Thread.CurrentThread.CurrentCulture;
			// Switching to the invariant culture around FB.LogPurchase makes any culture-sensitive
			// formatting of the float amount inside that call use a period as decimal separator;
			// the previous culture is put back right after.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			FB.LogPurchase(currencyAmount, currencyName, fbEventParams);
			Thread.CurrentThread.CurrentCulture = previousCulture;

			var purchaseDebugParams = new Dictionary<string, object>();
			purchaseDebugParams["fb_description"] = iapName;
			purchaseDebugParams["currencyName"] = currencyName;
			purchaseDebugParams["nickname"] = SingletonObject<PlayerInfo>.Instance.PlayerName;
			purchaseDebugParams["transaction"] = transactionId;

			// A second custom event carries the same amount plus currency name, player name and
			// transaction id alongside the standard purchase event.
			FB.LogAppEvent("Purchase Debug", currencyAmount, purchaseDebugParams);
		});
	}

	public static void LogFacebookInvitedFriend(int count)
	{
		// Zero invites are dropped before the SantaClaus checks; the event carries only the count,
		// with an empty parameter dictionary.
		if (count == 0)
			return;

		if(SingletonObject<SantaClaus>.Instance.IsNaughty)
			return;
		if(!SingletonObject<SantaClaus>.Instance.IsWrappingsWorkshopWorking())
			return;

		ExtensionMethods.ExecuteIfNotInEditor(() =>
		{
			var fbEventParams = new Dictionary<string, object>();
			FB.LogAppEvent("Invited Friend", count, fbEventParams);
		});
	}
}
