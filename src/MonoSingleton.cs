/*
 * Each subclass's Awake stores the newest instance in Instance; a subclass that overrides Awake
 * must call base.Awake.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}
