/*
 * Turns a gift on a shovel grid into a level-1 shovel when tapped. It fills the grid's container,
 * redraws the icon, hides the fog, clears the grid's gift and block flags and destroys the gift.
 * grid must be set before the first tap.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftBox : MonoBehaviour
{
    public ShovelGrid grid;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClickGift);
    }

    // 打开礼盒得到一把 1 级铲子
    void OnClickGift()
    {
        grid.Container.SetData(DataManager.ShovelDatas[0]);
        grid.InitState();
        grid.ShowFog(false);
        grid.HasGift = false;
        grid.CannotDrag = false;
        grid.CannotPress = false;
        Destroy(gameObject);
    }
}
