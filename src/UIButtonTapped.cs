/*
 * Connects the FairyGUI panel's buttons to ad, purchase, share, rating, social-link, permission
 * and event calls, and saves a full-screen screenshot just after start. Start looks up each child
 * by name, hides the resume button and text, and registers the click handlers. It then starts the
 * capture coroutine and spawns a copy of canvas. filename stays null until the capture has run,
 * and the share handler passes whatever value it holds at tap time.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using FairyGUI;

public class UIButtonTapped : MonoBehaviour
{
    private GComponent mainUI;
    private GButton playVideoAdButton;
    private GButton payButton;
    private GButton resumeTransitionButton;
    private GButton shareButton;
    private GButton crossPromotion;
    private GButton rateAppButton;
    private GButton weiboButton;
    private GButton twitterButton;
    private GButton facebookButton;
    private GButton bannerAd;
    private GButton staticAd;
    private GButton getPermision;
    private GButton Umeng;

    private GTextField resumeText;

    public bool isShowBanner = true;

    public GameObject canvas;

    private Texture2D shoottingTexture;
    private string filename;

    // Use this for initialization
    void Start()
    {
        // Each lookup below depends on the child names matching the panel as authored.
        mainUI = this.GetComponent<UIPanel>().ui;
        playVideoAdButton = mainUI.GetChild("PlayVideoAd").asButton;
        payButton = mainUI.GetChild("Pay").asButton;
        resumeTransitionButton = mainUI.GetChild("ResumeTransition").asButton;
        shareButton = mainUI.GetChild("Share").asButton;
        rateAppButton = mainUI.GetChild("RateApp").asButton;
        crossPromotion = mainUI.GetChild("CrossPromotion").asButton;
        weiboButton = mainUI.GetChild("Weibo").asButton;
        twitterButton = mainUI.GetChild("Twitter").asButton;
        facebookButton = mainUI.GetChild("FaceBook").asButton;
        bannerAd = mainUI.GetChild("Banner").asButton;
        staticAd = mainUI.GetChild("StaticAd").asButton;
        getPermision = mainUI.GetChild("GetPermission").asButton;
        Umeng = mainUI.GetChild("Umeng").asButton;
        resumeText = mainUI.GetChild("n18").asTextField;

        resumeTransitionButton.visible = false;
        resumeText.visible = false;

        playVideoAdButton.onClick.Add(PlayVideoButtonTapped);
        bannerAd.onClick.Add(BannerButtonTapped);
        staticAd.onClick.Add(InterstitialAdButtonTapped);
        getPermision.onClick.Add(GetPermissionButtonTapped);
        payButton.onClick.Add(PayButtonTapped);
        shareButton.onClick.Add(ShareButtonTapped);
        rateAppButton.onClick.Add(RateAppButtonTapped);
        weiboButton.onClick.Add(WeiboButtonTapped);
        facebookButton.onClick.Add(FacebookButtonTapped);
        twitterButton.onClick.Add(TwitterButtonTapped);
        crossPromotion.onClick.Add(ShowCrossPromotion);
        Umeng.onClick.Add(UmengButtonTest);

        // Started by name string, so this must match the coroutine method's name exactly.
        StartCoroutine("Shootting");

        // Spawns a copy of canvas at the template's own position, leaving the referenced object
        // untouched.
        Instantiate(canvas, canvas.transform.position, Quaternion.identity);
    }

    private System.Collections.IEnumerator Shootting()
    {
        // ReadPixels needs a finished frame, so waiting until the end of the frame captures the
        // fully rendered screen.
        yield return new WaitForEndOfFrame();
        CaptureScreenshot(new Rect(0, 0, Screen.width, Screen.height));
    }

    private void CaptureScreenshot(Rect rect)
    {
        //创建一个Texture2D，将读取的结果存放其中
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        //读取屏幕像素信息并存储为纹理数据
        screenShot.ReadPixels(rect, 0, 0);
        //应用于上面的纹理数据
        screenShot.Apply();
        //将图片信息编码为字节信息
        byte[] bytes = screenShot.EncodeToPNG();
        //取得路径
        filename = Application.persistentDataPath + "/screenshot.png";
        //写入文件
        File.WriteAllBytes(filename, bytes);
        shoottingTexture = screenShot;
    }

    private void PlayVideoButtonTapped()
    {
        Debug.Log("广告按钮点击了");
        // The success and failure callbacks only log, so neither outcome changes game state here.
        AdsManager.ShowIncentivizeAds(VideoAdSuccess, VideoAdFailed, string.Empty);
    }

    private void VideoAdSuccess()
    {
        Debug.Log("kai 广告播放成功");
    }

    private void VideoAdFailed()
    {
        Debug.Log("kai 广告播放失败");
    }

    private void InterstitialAdButtonTapped()
    {
        Debug.Log("静态广告按钮点击了");
        AdsManager.ShowInterstitialAds();
    }

    private void BannerButtonTapped()
    {
        Debug.Log("Banner广告按钮点击了");
        // The flag flips after every tap, so taps alternate show, hide, show. It starts true, so
        // the first tap shows the banner, and being public lets the inspector change the starting
        // state.
        if (isShowBanner)
            AdsManager.ShowBannerAds();
        else
            AdsManager.HideBannerAds();
        isShowBanner = !isShowBanner;
    }

    private void PayButtonTapped()
    {
        Debug.Log("购买按钮点击了");
        ExternalManager.BuyProduct("商品的id");
    }

    private void ShareButtonTapped()
    {
        Debug.Log("分享按钮点击了");
        // Passes the screenshot path saved by CaptureScreenshot along with a link and a title.
        NativeSDK.Share("https://play.google.com/store/apps/details?id=com.example.summation", "Share Summation", filename);
    }

    private void RateAppButtonTapped()
    {
        NativeSDK.RateApp("https://play.google.com/store/apps/details?id=com.example.puzzleblocks");
    }

    public void WeiboButtonTapped()
    {
        NativeSDK.WeiboLink();
    }

    public void TwitterButtonTapped()
    {
        NativeSDK.TwitterLink();
    }

    public void FacebookButtonTapped()
    {
        NativeSDK.FacebookLink();
    }

    public void GetPermissionButtonTapped()
    {
        string tkMessage;
        string language = Application.systemLanguage.ToString();
        // The language enum's name is compared. Chinese and ChineseSimplified get the simplified
        // text, ChineseTraditional gets the traditional text, and every other language gets
        // English.
        if (language.Equals("Chinese") || language.Equals("ChineseSimplified"))
        {
            tkMessage = "需要读写外部设备权限才能正常使用游戏功能! 是否开启？";
        }
        else if (language.Equals("ChineseTraditional"))
        {
            tkMessage = "需要讀寫外部設備許可權才能正常使用遊戲功能！是否開啟？";
        }
        else
        {
            tkMessage = "Please enable Write to External Storage permission to make the game function properly.";
        }
        // The chosen message is sent together with the Android write-external-storage permission
        // name.
        NativeSDK.GetPermision("android.permission.WRITE_EXTERNAL_STORAGE", tkMessage);
    }

    public void ShowCrossPromotion()
    {
        NativeSDK.ShowCrossPromotion();
    }

    void UmengButtonTest()
    {
        Debug.Log("Umeng事件测试");
        // Sends one fixed event id on each tap.
        NativeSDK.UmengEventClick("UmengTaptap");
    }
}
