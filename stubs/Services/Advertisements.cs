// Stand-in for Unity Ads (an ad service, not rebuilt): once initialized an ad is always ready; showing
// one logs that the placeholder ad was shown and reports it watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public sealed class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        internal static void Reset() { isInitialized = false; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Debug.Log("ads: initialized for " + gameId);
        }

        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("ads: placeholder ad '" + placementId + "' shown and watched to the end");
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
