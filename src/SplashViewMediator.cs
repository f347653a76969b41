/*
 * PureMVC mediator for the splash screen. It gets the UISplashView from the view GameObject and
 * hooks its start click; on that click it fades the canvas out over 0.4 seconds and then
 * deactivates the view.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 启动页面
/// </summary>
public class SplashViewMediator : Mediator
{
    private UISplashView View;
    public SplashViewMediator(string mediatorName, object ViewCompontent) : base(mediatorName, ViewCompontent)
    {

        // ViewComponent must be a GameObject carrying UISplashView, or this line throws.
        View = (ViewComponent as GameObject).GetComponent<UISplashView>();

        // The view reaches this mediator only through this delegate.
        View.CallBackOnClickStart = OnClickStart;
    }

    void OnClickStart()
    {
        View.GetComponent<CanvasGroup>().DOFade(0, 0.4f).OnComplete(() => {

            View.gameObject.SetActive(false);
        });
    }
}
