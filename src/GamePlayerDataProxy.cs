/*
 * PureMVC proxy that keeps a reference to the shared GamePlayerDataModel instance, taken when it
 * is constructed.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class GamePlayerDataProxy : Proxy
{
    
    private GamePlayerDataModel Model;
    public GamePlayerDataProxy()
    {
        Model = GamePlayerDataModel.Instance;

    }
   
}
