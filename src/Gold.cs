/*
 * Gives the same pending Number both to UpdateMoney and to the UpdateMoneyCollection notification,
 * and then removes itself, so each copy acts exactly once.
 */
using PureMVC.Patterns;
using UnityEngine;

// 收集时生成，把待收集的钱全部加到余额
public class Gold : MonoBehaviour
{
    void Start()
    {
        var money = GamePlayerDataModel.Instance.MoneyCollection;
        GameManager.Instance.Mediator.UpdateMoney(money, OperationMode.Add);
        Facade.Instance.SendNotification("UpdateMoneyCollection", money);
        Destroy(gameObject);
    }
}
