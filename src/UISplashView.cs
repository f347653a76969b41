/*
 * Splash panel script. On Start it hides the title unless the language is Chinese, routes the
 * start button to CallBackOnClickStart, and sets the CanvasScaler match from the screen's aspect
 * ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISplashView : UIBasePanel
{

    public Button Btn_Start;
    public Text titleText;

    public DelegateOnClick CallBackOnClickStart;

    // Start is called before the first frame update
    void Start()
    {
        if (!LanguageManager.Instance.Chinese)
        {
            titleText.gameObject.SetActive(false);
        }
        Btn_Start.onClick.AddListener(OnClickStart);

        float screenRate = (float)Screen.width / Screen.height;
        // 0.5625 is 9 divided by 16. A 1080x2340 screen gives about 0.46, so it matches width (0);
        // 1080x1920 gives exactly 0.5625, so it matches height (1).
        if (screenRate < 0.5625f)
        {
            transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        }
        else
        {
            transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
        }
    }


    void OnClickStart()
    {
        // When no mediator has set the callback, clicking start does nothing.
        if (CallBackOnClickStart != null) CallBackOnClickStart();
    }
}
