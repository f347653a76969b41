/*
 * An empty MonoBehaviour base for panels, plus the no-argument callback type they expose.
 */
using UnityEngine;

public delegate void DelegateOnClick();

public class UIBasePanel : MonoBehaviour
{
}
