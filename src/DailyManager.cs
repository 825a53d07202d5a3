/*
 * Runs a daily reward cycle over the rewards array. The current day index and the server time of
 * the last claim are stored as JSON in ObscuredPrefs and then pushed to cloud save. A reward
 * becomes available one day after the last claim, but only once server time is initialized.
 * Claiming grants that day's reward, possibly multiplied through premium or a rewarded ad. It then
 * advances and wraps the day, saves, and arms a notification one day ahead.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using BralaVik.SaveCloud;

public class DailyManager : SingletonObject<DailyManager>, ISerializableObjectJson
{
    public const string DailyManagerKey = "dailyManager";
    protected const string DailyLastRewardTimeKey = "daily.lastRewardTime";
    protected const string DailyCurrentDayKey = "daily.currentDay";

    /// <summary>
    /// Indexed by CurrentDay; its length sets how many days pass before the cycle wraps back to 0.
    /// </summary>
    public DailyRewardBase[] rewards = new DailyRewardBase[7];

    protected Dictionary<string, object> jsonDataDict;

    public int startFromLevel = 0;

    protected DateTime lastRewardTime;
    private bool init;

    /// <summary>
    /// Set while a rewarded ad is showing, so Reward and ShowADS ignore repeat requests until an ad
    /// callback clears it.
    /// </summary>
    protected bool waitingADS;

    public virtual int CurrentDay { get; protected set; }
    public virtual bool DailyRewardAvailable
    {
        get
        {
            // Lazy load covers reads that happen before Start has run.
            if (!init)
            {
                LoadDailyInfo();
            }

            if (!SingletonDontDestroy<ServerTiming>.Instance.isInitilized)
            {
                return false;
            }

            // Guards against a loaded day index that is out of range for the rewards array.
            if (CurrentDay > rewards.Length - 1)
            {
                return false;
            }

            return TimeLeft.TotalSeconds <= 0;
        }
    }

    public virtual TimeSpan TimeLeft
    {
        get
        {
            // Time remaining until one day after the last claim; zero or negative means the reward
            // is available.
            return lastRewardTime.AddDays(1).Subtract(SingletonDontDestroy<ServerTiming>.Instance.dateTime);
        }
    }

    public virtual void Reward(float mult = 1f)
    {
        if (!DailyRewardAvailable || waitingADS)
        {
            return;
        }

        // Premium replaces any multiplier passed by the caller with the configured daily
        // multiplier.
        if (IsAutomult())
        {
            mult = SingletonDontDestroy<Constants>.Instance.rewardDailyMult;
        }

        rewards[CurrentDay].CompleteReward(mult);
        lastRewardTime = SingletonDontDestroy<ServerTiming>.Instance.dateTime;
        ++CurrentDay;
        // With 7 rewards, claiming on day 6 wraps the index back to day 0.
        if (CurrentDay >= rewards.Length)
        {
            CurrentDay = 0;
        }

        SaveDailyInfo();

        ArmNotification();
    }

    public void ArmNotification()
    {
        OSNotificationManager.ArmNotification(OSNotificationManager.TaskId.dailyReward, new TimeSpan(1, 0, 0, 0));
    }

    public virtual string GetDataInJson()
    {
        // A default DateTime means the time was never set, for example when empty prefs were
        // loaded before server time was initialized. Saving is refused by throwing.
        if (lastRewardTime.Equals(default(DateTime)))
        {
            throw new Exception("Corrupted daily Date! Abort save!");
        }

        jsonDataDict = new Dictionary<string, object>();
        jsonDataDict[DailyCurrentDayKey] = CurrentDay.ToString();
        // Invariant culture keeps the stored string parseable on devices with other locales;
        // LoadDataFromJson parses it with the same culture.
        jsonDataDict[DailyLastRewardTimeKey] = lastRewardTime.ToString(CultureInfo.InvariantCulture);

        return MiniJson.Json.Serialize(jsonDataDict);
    }

    public virtual void LoadDataFromJson(string jsonData)
    {
        if (!string.IsNullOrEmpty(jsonData))
        {
            jsonDataDict = MiniJson.Json.Deserialize(jsonData) as Dictionary<string, object>;
            // Both values are stored as strings. A missing key or a malformed value makes loading
            // throw.
            CurrentDay = int.Parse(jsonDataDict[DailyCurrentDayKey] as string);
            lastRewardTime = DateTime.Parse(jsonDataDict[DailyLastRewardTimeKey] as string, CultureInfo.InvariantCulture);
        }
        else
        {
            CurrentDay = 0;
            if (SingletonDontDestroy<ServerTiming>.Instance.isInitilized)
            {
                // With no save, the last claim is placed one day and one second before now, so the
                // first reward is available at once.
                lastRewardTime = SingletonDontDestroy<ServerTiming>.Instance.dateTime.Subtract(new TimeSpan(1, 0, 0, 1));
            }
        }
    }

    public virtual object GetData()
    {
        throw new NotImplementedException();
    }

    public virtual void LoadData(object data)
    {
        throw new NotImplementedException();
    }

    public virtual void LoadDailyInfo()
    {
        LoadDataFromJson(ObscuredPrefs.GetString(DailyManagerKey, string.Empty));
        init = true;
    }

    public virtual void SaveDailyInfo()
    {
        if (SantaClaus.HidePresents)
        {
            return;
        }

        string json = GetDataInJson();
        ObscuredPrefs.SetString(DailyManagerKey, json);
        // Cloud save is created only after the local prefs write.
        CloudSaveManager.CreateNewSave();
    }

    protected virtual void Start()
    {
        LoadDailyInfo();
    }

    protected virtual void OnApplicationQuit()
    {
        SaveDailyInfo();
    }

    public void ShowADS()
    {
        // isWaiting is set only when ShowRewardedAd reports the ad started. The success callback
        // clears the flag and grants the reward with the daily multiplier. The other callback only
        // clears the flag.
        if (DailyRewardAvailable && !waitingADS && SingletonObject<AdsVideo>.Instance.ShowRewardedAd(() =>
        {
            waitingADS = false;
            Reward(SingletonDontDestroy<Constants>.Instance.rewardDailyMult);
        },
        () =>
        {
            waitingADS = false;
        }, "Daily"))
        {
            waitingADS = true;
        }
    }

    public bool CanMultReward()
    {
        // The ad multiplier is offered only when a reward is available, that reward supports
        // multiplying, premium is inactive (premium already multiplies), and an ad is ready.
        return DailyRewardAvailable && rewards[CurrentDay].CanMultipier() && !IsAutomult() && SingletonObject<AdsVideo>.Instance.IsRewardedVideoReady();
    }

    public bool IsAutomult()
    {
        return SingletonObject<CurrencyManager>.Instance.PremiumIsActive;
    }
}
