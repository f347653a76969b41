/*
 * Advances the tutorial in the saved model. NextStep() counts steps and clears IsFirstPlay once
 * two are done; NextStep(type) turns off the store or ad flag.
 */
using UnityEngine;

public class TeachController : MonoSingleton<TeachController>
{
    // 新手教学两步：造一把铲子，再收集一次
    const int LastStep = 2;

    public void NextStep()
    {
        var model = GamePlayerDataModel.Instance;
        model.TeachStep++;
        // The >= keeps IsFirstPlay false on extra calls, while TeachStep keeps counting.
        if (model.TeachStep >= LastStep)
        {
            model.IsFirstPlay = false;
        }
    }

    public void NextStep(TeachType type)
    {
        var model = GamePlayerDataModel.Instance;
        switch (type)
        {
            case TeachType.Store:
                model.StoreTeach = false; break;
            case TeachType.Ad:
                model.AdTeach = false; break;
        }
        Debug.Log("教学结束: " + type);
    }
}
