/*
 * Wraps the Together TGSDK ad SDK for the game. InitializeAds starts the SDK with the configured
 * app key, then PreloadAd registers the SDK callbacks and asks the SDK to preload ads. Each SDK
 * event is logged through Log. A reward success goes to GameViewMediator.instance.AdCallback,
 * while a preload failure, a show failure or a reward failure goes to AdFailedCallback. Before
 * showing an interstitial or a rewarded video, the code asks the SDK whether that block id can be
 * shown.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

public class AdsManager : MonoBehaviour
{
    public static string VideoAdAppkey = "YOUR_TGSDK_APP_KEY"; //接入视频广告时,请将此处的app key替换为你应用的app key

    /// <summary>
    /// Rewarded video block ids. InitVideoAdSDK copies these five into blockids, so changes made to
    /// them after that call do not show up in the array.
    /// </summary>
    public static string VideoAdBlockId0 = "YOUR_VIDEO_AD_BLOCK_ID_0";//接入视屏广告时,请将此处的广告位id替换为上线的广告id
    public static string VideoAdBlockId1 = "YOUR_VIDEO_AD_BLOCK_ID_1";
    public static string VideoAdBlockId2 = "YOUR_VIDEO_AD_BLOCK_ID_2";
    public static string VideoAdBlockId3 = "YOUR_VIDEO_AD_BLOCK_ID_3";
    public static string VideoAdBlockId4 = "YOUR_VIDEO_AD_BLOCK_ID_4";

    public static string InterstitialAdBlockiId = "YOUR_INTERSTITIAL_AD_BLOCK_ID";   //接入插屏广告时,请将此处的广告位id替换为上线的广告id

    /// <summary>
    /// Holds VideoAdBlockId0 to VideoAdBlockId4 in that order once InitVideoAdSDK has run, and is
    /// null before that.
    /// </summary>
    public static  string[] blockids;



	public bool InterstitialWriteLogFile = false;
	public bool isShowBanner = false;

    /// <summary>
    /// Parameterless delegate type for the reward and cancel handlers passed to ShowIncentivizeAds.
    /// </summary>
    public delegate void OnCallBack();
    private static OnCallBack SuccessCallback, FailedCallBack;

    private static System.Action<string> PreloadAdSuccessCallback;
    private static System.Action<string> PreloadAdFailedCallback;
    private static System.Action<string> CPAdLoadedCallback;
    private static System.Action<string> VideoAdLoadedCallback;
    private static System.Action<string> AdShowSuccessCallback;
    private static System.Action<string> AdShowFailedCallback;
    private static System.Action<string> AdCompleteCallback;
    private static System.Action<string> AdCloseCallback;
    private static System.Action<string> AdClickCallback;
    private static System.Action<string> AdRewardSuccessCallback;
    private static System.Action<string> AdRewardFailedCallback;
    

    /// <summary>
    /// 初始化
    /// </summary>
    public static void InitializeAds(string appkey)
	{
		// The SDK is initialized first, so that the callbacks PreloadAd registers and its preload
		// request go to a started SDK.
		InitVideoAdSDK ();
        PreloadAd();
    }

    public static void InitVideoAdSDK()
    {
        blockids = new string[] { VideoAdBlockId0, VideoAdBlockId1, VideoAdBlockId2, VideoAdBlockId3, VideoAdBlockId4 };

        // The SDK is started with the static VideoAdAppkey.
        Together.TGSDK.Initialize(VideoAdAppkey);
    }

    public static void ShowBannerAds()
	{

	}

	public static void HideBannerAds()
  {

	}

	public static void DestroyBanner()
	{

	}
    public static void Log(string message)
    {
        Debug.Log("[TGSDK-Unity]  " + message);
    }

    /// <summary>
    /// 视频广告测试预加载
    /// </summary>
    public static void PreloadAd()
    {
        // Handlers are assigned to the SDK's callback properties rather than added to them, so
        // calling PreloadAd again replaces every handler. They are set before the preload request
        // at the end of this method, so that request's outcome reaches them.
        Together.TGSDK.PreloadAdSuccessCallback = (string msg) =>
        {
            // The split result is a local array, and the static blockids field keeps the values
            // InitVideoAdSDK gave it.
            string[] blockids = Regex.Split(msg, ",", RegexOptions.IgnoreCase);
        };
        Together.TGSDK.PreloadAdFailedCallback = (string msg) =>
        {
            Log("PreloadAdFailedCallback : " + msg);
            // The game screen is told about a preload failure the same way as about a failed show
            // or a failed reward.
            GameViewMediator.instance.AdFailedCallback();
        };
        Together.TGSDK.CPAdLoadedCallback = (string msg) =>
        {
            Log("CPAdLoadedCallback : " + msg);
        };
        Together.TGSDK.VideoAdLoadedCallback = (string msg) =>
        {
            Log("VideoAdLoadedCallback : " + msg);
        };
        Together.TGSDK.AdShowSuccessCallback = (string msg) =>
        {
            Log("AdShowSuccessCallback : " + msg);
        };
        Together.TGSDK.AdShowFailedCallback = (string msg) =>
        {
            Log("AdShowFailedCallback : " + msg);
            GameViewMediator.instance.AdFailedCallback();
        };
        Together.TGSDK.AdCompleteCallback = (string msg) =>
        {
            Log("AdCompleteCallback : " + msg);
        };
        Together.TGSDK.AdCloseCallback = (string msg) =>
        {
            Log("AdCloseCallback : " + msg);
        };
        Together.TGSDK.AdClickCallback = (string msg) =>
        {
            Log("AdClickCallback : " + msg);
        };
        Together.TGSDK.AdRewardSuccessCallback = (string msg) =>
        {
            Log("AdRewardSuccessCallback : " + msg);
            // Only a reward success calls AdCallback, so the game grants the reward here and not
            // on complete or close.
            GameViewMediator.instance.AdCallback();
        };
        Together.TGSDK.AdRewardFailedCallback = (string msg) =>
        {
            Log("AdRewardFailedCallback : " + msg);
            GameViewMediator.instance.AdFailedCallback();
        };

        //预加载广告
        Together.TGSDK.PreloadAd();
    }

    public  bool IsReadyPlayAd(string VideoId)
    {
        // Unlike the static checks, this is an instance method; it returns whatever the SDK
        // reports for the given block id.
        return Together.TGSDK.CouldShowAd(VideoId);
    }
    /// <summary>
    /// 插屏广告
    /// </summary>
    public static void ShowInterstitialAds()
    {
        // When no interstitial is ready, nothing is shown and the caller is not told.
        if (Together.TGSDK.CouldShowAd(InterstitialAdBlockiId)) {
            Together.TGSDK.ShowAd(InterstitialAdBlockiId);
        }
    }

    /// <summary>
    /// 激励视频是否就绪
    /// </summary>
    /// <returns><c>true</c>, if incentivize available was ised, <c>false</c> otherwise.</returns>
    public static bool IsReadyIncentivizeAds(string VideoAdBlockId)
    {
        // Returns true for every block id without asking the SDK; ShowIncentivizeAds runs its own
        // readiness check.
        return true;
    }

    /// <summary>
    /// show激励视频
    /// </summary>
    /// <param name="rewardFun">Reward fun.</param>
    /// <param name="cancelFun">Cancel fun.</param>
    public static void ShowIncentivizeAds(OnCallBack rewardFun, OnCallBack cancelFun, string VideoAdBlockId)
    {
        // The storage permission request is made on every call, before the readiness check,
        // whether or not an ad turns out to be ready.
        ExternalManager.GetPermision("android.permission.WRITE_EXTERNAL_STORAGE", "开启权限");
        // Reward and failure of a shown ad reach the game screen through the SDK callbacks set in
        // PreloadAd; with no ad ready the caller hears of it through cancelFun.
        if (Together.TGSDK.CouldShowAd(VideoAdBlockId))
        {
            Together.TGSDK.ShowAd(VideoAdBlockId);
        }
        else
        {
            cancelFun();
        }
        // The block id is logged after either branch.
        Debug.Log(VideoAdBlockId);
    }
}
