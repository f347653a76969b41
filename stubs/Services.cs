// Stand-ins for the ad SDK (TGSDK), Umeng analytics and the native platform bridge: each call prints what it was asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        public static Action<string> PreloadAdSuccessCallback, PreloadAdFailedCallback, CPAdLoadedCallback, VideoAdLoadedCallback,
            AdShowSuccessCallback, AdShowFailedCallback, AdCompleteCallback, AdCloseCallback, AdClickCallback,
            AdRewardSuccessCallback, AdRewardFailedCallback;

        static bool preloaded;
        static readonly HashSet<string> failing = new HashSet<string>();

        public static void Initialize(string appId) { Debug.Log("[TGSDK] Initialize " + appId); }

        public static void PreloadAd()
        {
            Debug.Log("[TGSDK] PreloadAd");
            preloaded = true;
        }

        public static bool CouldShowAd(string blockId)
        {
            Debug.Log("[TGSDK] CouldShowAd " + blockId);
            return preloaded && !string.IsNullOrEmpty(blockId);
        }

        // Nothing plays: a ready block reports show, complete, reward and close at once.
        public static void ShowAd(string blockId)
        {
            Debug.Log("[TGSDK] ShowAd " + blockId);
            if (!preloaded || string.IsNullOrEmpty(blockId)) return;
            if (failing.Contains(blockId))
            {
                AdShowFailedCallback?.Invoke(blockId);
                return;
            }
            AdShowSuccessCallback?.Invoke(blockId);
            AdCompleteCallback?.Invoke(blockId);
            AdRewardSuccessCallback?.Invoke(blockId);
            AdCloseCallback?.Invoke(blockId);
        }

        // Test hook: from now on ShowAd of this block reports AdShowFailedCallback.
        public static void FailBlock(string blockId) { failing.Add(blockId); }

        internal static void Reset()
        {
            preloaded = false;
            failing.Clear();
            PreloadAdSuccessCallback = PreloadAdFailedCallback = CPAdLoadedCallback = VideoAdLoadedCallback = null;
            AdShowSuccessCallback = AdShowFailedCallback = AdCompleteCallback = AdCloseCallback = AdClickCallback = null;
            AdRewardSuccessCallback = AdRewardFailedCallback = null;
        }
    }
}

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Debug.Log("[Umeng] Start " + appKey + " " + channelId); }
        public static void Event(string eventId) { Debug.Log("[Umeng] Event " + eventId); }
        public static void Event(string eventId, string label) { Debug.Log("[Umeng] Event " + eventId + " " + label); }
    }

    public static class GA
    {
        public static void SetUserLevel(int level) { Debug.Log("[Umeng] SetUserLevel " + level); }
    }
}

// The native platform bridge: sign-in, leaderboard, share, billing, permissions, event tracking.
public static class ExternalManager
{
    public static void LoginGC() { Debug.Log("[ExternalManager] LoginGC"); }
    public static void Leaderboard(int score, string leaderboardId) { Debug.Log("[ExternalManager] Leaderboard " + score + " " + leaderboardId); }
    public static void ShowLeadboard(string leaderboardId) { Debug.Log("[ExternalManager] ShowLeadboard " + leaderboardId); }
    public static void ShareApp(string link, string title, string imagePath) { Debug.Log("[ExternalManager] ShareApp " + link + " " + title + " " + imagePath); }
    public static void GetPermision(string permission, string message) { Debug.Log("[ExternalManager] GetPermision " + permission + " " + message); }
    public static void TrackEvent(string eventName, string label) { Debug.Log("[ExternalManager] TrackEvent " + eventName + " " + label); }

    // Always unpaid: the native side calls back the scene's ShopListener.
    public static void BuyProduct(string productId)
    {
        Debug.Log("[ExternalManager] BuyProduct " + productId);
        var listener = GameObject.Find("ShopListener");
        if (listener != null) listener.SendMessage("PurchaseFail", productId);
    }
}
