using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows rewarded videos and interstitials through the ads service. Results are handed to the
/// caller on the next frame, after the show call has returned, as the ad plays outside the game.
/// </summary>
public class AdsManager : SingletonPersistent<AdsManager>
{
    public string gameId = "1000000";
    public bool testMode;
    public string rewardedPlacement = "rewardedVideo";
    public string interstitialPlacement = "video";

    private readonly List<Action> pendingResults = new List<Action>();

    public override void Initialize()
    {
        Advertisement.Initialize(gameId, testMode);
    }

    void Update()
    {
        if (pendingResults.Count == 0) return;
        var results = pendingResults.ToArray();
        pendingResults.Clear();
        foreach (var result in results)
            result();
    }

    public bool IsRewardedVideoLoaded()
    {
        return Advertisement.IsReady(rewardedPlacement);
    }

    public bool IsInterstitialLoaded()
    {
        return Advertisement.IsReady(interstitialPlacement);
    }

    public void ShowRewardedVideo(Action<ShowResult> callback)
    {
        Show(rewardedPlacement, callback);
    }

    public void ShowInterstitial(Action<ShowResult> callback)
    {
        Show(interstitialPlacement, callback);
    }

    void Show(string placement, Action<ShowResult> callback)
    {
        Advertisement.Show(placement, new ShowOptions
        {
            resultCallback = result => pendingResults.Add(() => callback(result))
        });
    }
}
