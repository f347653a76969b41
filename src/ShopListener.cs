/*
 * Writes a console log line with the given id for purchase success or failure.
 */
using UnityEngine;


public class ShopListener : MonoBehaviour {
    public void PurchaseSuccess(string id)
    {
        Debug.Log("alex 购买成功！" + id);
    }

    public void PurchaseFail(string id)
    {
        Debug.Log("alex 购买失败！" + id);
    }
}
