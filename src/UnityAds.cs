/*
 * Shows the Unity Ads rewarded placement and reports the outcome through two callbacks, either of
 * which may be null. onSuccess runs only when the ad plays to the end. onFail runs when the ad is
 * skipped or fails, or straight away when no ad is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

/// <summary>
/// API: https://unity3d.com/ru/learn/tutorials/topics/ads/intro-unity-monetization-ads?buildpsvret=46
/// </summary>

public class UnityAds : MonoBehaviour
{
    private const string rewardedId = "rewardedVideo";

    public void ShowRewarded (Action onSuccess, Action onFail = null)
    {
        if (Advertisement.IsReady(rewardedId))
        {
            // This callback runs after the ad closes, not when Show is called.
            var options = new ShowOptions { resultCallback = result => {
                if (result == ShowResult.Finished)
                {
                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                }
                else if (onFail != null)
                {
                    onFail();
                }
            } };
            Advertisement.Show(rewardedId, options);
        }
        else if (onFail != null)
        {
            onFail();
        }
    }
}
