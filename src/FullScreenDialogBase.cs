/*
 * Drives a modal full-screen dialog. Show fades in a background CanvasGroup and the window's
 * CanvasGroup with DOTween, and can slide the window in from a horizontal offset. Hide reverses
 * this and deactivates both objects when their fades complete. Start must run before Show or Hide,
 * because it caches the window's CanvasGroup and RectTransform, the background Image and the
 * durations those methods read. While the dialog is shown, Update sends Escape to Cancel and Tab
 * to focus cycling over inputList. With showWithPause set, Show sets Time.timeScale to 0 and Hide
 * sets it back to 1, so every tween uses SetUpdate(true) to run on unscaled time.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class FullScreenDialogBase : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Default for both fadeTime and animateTime, applied in Start; the auto-properties are 0 until
    /// Start runs.
    /// </summary>
    private const float DEFAULT_TWEEN_DURATION = 0.25f;
    /// <summary>
    /// Start copies this into offset, so the window starts 20 units left of its resting anchored X
    /// when shown and slides back there when hidden.
    /// </summary>
    private const float DEFAULT_OFFSET = -20f;

    public CanvasGroup background;
    public Transform window;

    /// <summary>
    /// Fetched in Start, or added there if the window object lacks one.
    /// </summary>
    private CanvasGroup m_WindowCG;
    private RectTransform m_WindowRect;

    protected bool m_IsShow = false;
    public bool showWithPause = false;

    Image m_BGImage;

    /// <summary>
    /// Fields that Tab cycles through, in list order.
    /// </summary>
    public List<InputField> inputList = new List<InputField>();
    #endregion

    #region Properties
    public float fadeTime
    {
        get;
        set;
    }

    public float animateTime
    {
        get;
        set;
    }

    public float offset
    {
        get;
        set;
    }

    public bool isShow
    {
        get
        {
            return m_IsShow;
        }
        set
        {
            m_IsShow = value;
        }
    }
    public bool useAnimation = true;
    public bool useOffsetAnimation = true;
    [Obsolete]
    public bool isAnimating
    {
        get;
        set;
    }

    /// <summary>
    /// When false, Escape no longer calls Cancel.
    /// </summary>
    [SerializeField]
    protected bool m_ESCEnable = true;
    #endregion

    #region Unity Methods
    protected virtual void Start()
    {
        // Overwrites any fadeTime, animateTime or offset assigned before Start.
        animateTime = fadeTime = DEFAULT_TWEEN_DURATION;
        offset = DEFAULT_OFFSET;
        background.gameObject.SetActive(false);
        m_WindowCG = window.GetComponent<CanvasGroup>();
        if (m_WindowCG == null)
        {
            m_WindowCG = window.gameObject.AddComponent<CanvasGroup>();
        }
        m_WindowRect = window.GetComponent<RectTransform>();
        // The window starts inactive and ignores raycasts until a Show fade completes.
        m_WindowCG.gameObject.SetActive(false);
        m_WindowCG.blocksRaycasts = false;
        m_BGImage = background.GetComponent<Image>();
    }

    public virtual void Show()
    {
        Show(0f);
    }

    public virtual void Show(float delay)
    {
        // Scaled time stays at 0 until a Hide finishes.
        if (showWithPause)
            Time.timeScale = 0;
        m_BGImage.enabled = true;
        background.gameObject.SetActive(true);
        background.alpha = 0f;
        // A fade-out still running from Hide would deactivate the background just shown.
        background.DOKill(false);
        m_WindowCG.alpha = 0f;
        background.DOFade(1f, fadeTime).SetUpdate(true).SetDelay(delay);
        m_WindowCG.gameObject.SetActive(true);
        isShow = true;
        if (useAnimation)
        {
            m_WindowCG.DOKill(false);
            if (useOffsetAnimation)
            {
                // Snaps the window to offset so it slides in to x = 0; with the defaults it moves
                // from -20 to 0 over 0.25 seconds.
                m_WindowRect.anchoredPosition = new Vector2(offset, 0f);
                m_WindowRect.DOAnchorPosX(0f, animateTime).SetUpdate(true);
            }

            // Clicks reach the window only once it is fully opaque; the delay applies to this fade
            // but not to the slide above.
            m_WindowCG.DOFade(1f, animateTime).SetDelay(delay).OnComplete(() =>
            {
                m_WindowCG.blocksRaycasts = true;
            }).SetUpdate(true);
        }
        else
        {
            m_WindowCG.alpha = 1f;
            m_WindowCG.blocksRaycasts = true;
        }
    }

    public virtual void Hide()
    {
        // A second call while hidden does nothing, so the fade and the callback are not replayed.
        if (isShow)
        {
            Hide(null);
        }
    }

    public virtual void Hide(Action action)
    {
        // Cleared at once, so Escape pressed during the fade-out does not start Hide again.
        isShow = false;
        background.alpha = 1f;
        // Clicks on the window stop at once, before it fades.
        m_WindowCG.blocksRaycasts = false;
        background.DOFade(0f, fadeTime).OnComplete(() =>
        {
            background.gameObject.SetActive(false);
        }).SetUpdate(true);
        if (useAnimation)
        {
            m_WindowCG.DOKill(false);
            if (useOffsetAnimation)
            {
                m_WindowRect.DOAnchorPosX(offset, animateTime).SetUpdate(true);
            }
            // Deactivation, restoring the time scale and the callback all wait until this fade
            // ends, animateTime seconds later.
            m_WindowCG.DOFade(0f, animateTime).OnComplete(() =>
            {
                m_WindowCG.gameObject.SetActive(false);
                if (showWithPause)
                    Time.timeScale = 1;
                if (action != null)
                {
                    action();
                }
            }).SetUpdate(true);
        }
        else
        {
            // Without animation the callback runs synchronously inside Hide.
            if (showWithPause)
                Time.timeScale = 1;
            m_WindowCG.gameObject.SetActive(false);
            m_WindowCG.alpha = 0f;
            if (action != null)
            {
                action();
            }
        }
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && m_ESCEnable && isShow)
        {
            Cancel();
        }

        if (isShow && Input.GetKeyDown(KeyCode.Tab))
        {
            ChangeActiveInput();
        }
    }

    protected virtual void ChangeActiveInput()
    {
        if (inputList.Count <= 0)
        {
            return;
        }

        // If no field is focused, index stays -1, and -1 % Count is -1 in C#, so the check below
        // turns it into 0. With three fields and the third focused, index is 3 % 3 = 0, which
        // wraps to the first field.
        int index = -1;
        for (int i = 0; i < inputList.Count; i++)
        {
            if (inputList[i].isFocused)
            {
                index = i + 1;
                break;
            }
        }

        index = index % inputList.Count;

        if (index < 0)
        {
            index = 0;
        }

        // Selecting the field's object through the EventSystem moves keyboard focus to it.
        EventSystem.current.SetSelectedGameObject(inputList[index].gameObject);
    }
    #endregion

    #region Public Methods
    public virtual void Confirm () {
        Hide ();
    }

	public virtual void Cancel()
    {
        Hide();
    }
    #endregion
}
