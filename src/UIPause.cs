/*
 * Adjusts a settings layout at start on devices whose system language is Chinese or
 * ChineseSimplified: the privacy button is hidden, the panel shrinks to 90% and other elements
 * move down. Other languages keep the layout as built in the scene.
 */
using UnityEngine;

public class UIPause : MonoBehaviour
{
    public RectTransform privacyBtn;
    public RectTransform Mute;
    public RectTransform Panel;
    public RectTransform Rank;
    public RectTransform Collect;
    public RectTransform title;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Setting:" + Application.systemLanguage.ToString());
        //针对简体中文手机首先如果根据语音条件屏蔽了相应的按钮，然后调整下方按照钮的位置和Panel的大小，使其适配
        if (Application.systemLanguage.ToString() == "Chinese" || Application.systemLanguage.ToString() == "ChineseSimplified")
        {
            privacyBtn.gameObject.SetActive(false);
            // Offsets are added to the current positions, so each call to Start shifts these
            // elements again.
            Mute.localPosition += new Vector3(0, -98, 0);
            Panel.localScale = new Vector3(0.9f, 0.9f, 1f);
            Rank.localPosition += new Vector3(0, -70, 0);
            Collect.localPosition += new Vector3(0, -70, 0);
            title.localPosition += new Vector3(0, -60, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
