/*
 * Keeps one copy of the Uncle template under UncleContent for each entry in the model's uncles,
 * adding copies on Start and on each UpdateUncles call but never removing any.
 */
using UnityEngine;

public class AnimationController : MonoSingleton<AnimationController>
{
    public Transform UncleContent;
    public GameObject Uncle;

    void Start()
    {
        UpdateUncles();
    }

    // 每个 uncles 条目显示一个矿工
    public void UpdateUncles()
    {
        while (UncleContent.childCount < GamePlayerDataModel.Instance.uncles.Count)
        {
            Instantiate(Uncle, UncleContent);
        }
    }
}
