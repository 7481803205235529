// Stand-in for Unity Ads (UnityEngine.Advertisements). No ad network is reached: a rewarded ad is
// always ready and ends at once with the result the host or a test set for the next ad, Finished
// when none is set.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Host: the result the next ad ends with.</summary>
        public static ShowResult? nextResult;

        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions options)
        {
            var result = nextResult ?? ShowResult.Finished;
            nextResult = null;
            Debug.Log("Ad " + placementId + ": " + result);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
