/*
 * Wraps the ad service behind two entry points, one for rewarded videos and one for interstitials,
 * and routes both results through a single handler. Each show call stores the caller's success and
 * failure callbacks, the analytics source and the forced flag in fields. Only one pending request
 * is tracked at a time, so a second show call replaces the first one's callbacks. The handler
 * picks a callback from the ad result and logs a finish event tagged with the stored source.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class AdsVideo : SingletonObject<AdsVideo>
{
    /// <summary>
    /// Callback slots filled by the most recent show call and read by HandleShowResult; a null slot
    /// means nothing is invoked for that outcome.
    /// </summary>
    private Action currentActionCallbackOk;
    private Action currentActionCallbackFailed;
    private string currentSource = string.Empty;
    /// <summary>
    /// Set on each show call so the finish event name tells a forced interstitial from a rewarded
    /// video.
    /// </summary>
    private bool isForced;

    public bool IsRewardedVideoReady()
    {
        return SingletonPersistent<AdsManager>.Instance.IsRewardedVideoLoaded();
    }
    
    public bool ShowRewardedAd(Action callbackOk, Action callbackFailed, string source = null)
    {
        if (IsRewardedVideoReady())
        {
            isForced = false;
            currentActionCallbackOk = callbackOk;
            currentActionCallbackFailed = callbackFailed;
            currentSource = source;
            
            // Logged after currentSource is assigned, so the start event carries this request's
            // source.
            AddEvent("RewardedADSStart");

            SingletonPersistent<AdsManager>.Instance.ShowRewardedVideo(HandleShowResult);
            // The cooldown starts right after the show request, whatever the later result is.
            AdsCooldown.StartCooldown();
            return true;
        }
        else
        {
            // With no video loaded, the failure callback runs synchronously before false is
            // returned.
            if (callbackFailed != null)
            {
                callbackFailed();
            }
        }

        return false;
    }

    public bool ShowForcedAd(Action callbackOk, Action callbackFailed, string source = null)
    {
        if (SingletonPersistent<AdsManager>.Instance.IsInterstitialLoaded())
        {
            isForced = true;
            currentActionCallbackOk = callbackOk;
            currentActionCallbackFailed = callbackFailed;
            currentSource = source;

            AddEvent("ForcedADSStart");

            SingletonPersistent<AdsManager>.Instance.ShowInterstitial(HandleShowResult);
            return true;
        }

        // With no interstitial loaded, false is returned without calling either callback.
        return false;
    }

    /// <summary>
    /// Finished runs the success callback, while Skipped and Failed both run the failure callback;
    /// only Finished logs an analytics event.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
            {
                Debug.Log("The ad was successfully shown.");

                SingletonDontDestroy<WindowRotator>.Instance.RewardedADSShown();

                if(currentActionCallbackOk != null)
                {
                    currentActionCallbackOk();
                }
                    
                AddEvent(isForced ? "ForcedADSFinished" : "RewardedADSFinished");
            }
            break;
            
            case ShowResult.Skipped:
            {
                Debug.Log("The ad was skipped before reaching the end.");

                if(currentActionCallbackFailed != null)
                {
                    currentActionCallbackFailed();
                }
            }
            break;
            
            case ShowResult.Failed:
            {
                Debug.LogError("The ad failed to be shown.");

                if(currentActionCallbackFailed != null)
                {
                    currentActionCallbackFailed();
                }
            }
            break;
        }
    }

    /// <summary>
    /// A null source sends the event without the Source parameter, while an empty string still
    /// sends it.
    /// </summary>
    public void AddEvent(string eventName)
    {
        if(currentSource != null)
        {
            AnalyticsHelper.AddEvent(eventName, "Source", currentSource);
        }
        else
        {
            AnalyticsHelper.AddEvent(eventName);
        }
    }
}
