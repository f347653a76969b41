/*
 * Static facade that forwards game requests to the ad, platform-service and analytics wrappers and
 * opens external pages through Application.OpenURL. InitSDK starts ads, then the platform login,
 * then the analytics session with the given key and channel.
 */
using UnityEngine;

public class NativeSDK
{
    public delegate void OnCallBack ();
    public static void InitSDK (string HZ_ID, string appkey, string channelID) {
        AdsManager.InitializeAds (HZ_ID);
        ExternalManager.LoginGC ();
        Umeng.Analytics.StartWithAppKeyAndChannelId (appkey, channelID);
    }

    public static void CommitScore (int score, string leaderboard) {
        ExternalManager.Leaderboard (score, leaderboard);
    }

    public static void Share (string link, string title, string filePath) {
        ExternalManager.ShareApp (link, title, filePath);
    }

    public static void BuyProduct(string sid)
    {
        ExternalManager.BuyProduct(sid);
    }

    /// <summary>
    /// instance is set only in the panel's Awake, so this needs such a panel to have woken first,
    /// or it dereferences null.
    /// </summary>
    public static void ShowCrossPromotion () {
        LJCrossPromoPanel.instance.Show();
    }

    public static void UmengEventClick (string eventName)
    {
        Umeng.Analytics.Event (eventName);
    }

    public static void RateApp (string appLink) {
        Application.OpenURL (appLink);
    }

    /// <summary>
    /// This method and the next two each open a fixed social page address.
    /// </summary>
    public static void FacebookLink () {
        Application.OpenURL ("https://www.facebook.com/samplegamestudio");
    }

    public static void WeiboLink () {
        Application.OpenURL ("http://weibo.com/1234567890");
    }

    public static void TwitterLink () {
        Application.OpenURL ("https://twitter.com/samplegamestudio");
    }

    public static void GetPermision (string permission, string msg) {
        ExternalManager.GetPermision (permission, msg);
    }
}
