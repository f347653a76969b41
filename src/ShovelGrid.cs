/*
 * Draws one slot. InitState shows the Icon child with the sprite Sprite/Shovels/<level> when the
 * container holds a shovel and hides it otherwise. ShowFog toggles the Fog child. Both find their
 * children by name, and Container must be set before Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShovelGrid : MonoBehaviour
{
    public ShovelContainer Container;
    public bool HasGift;
    public bool CannotDrag;
    public bool CannotPress;

    void Start()
    {
        InitState();
    }

    public void InitState()
    {
        var icon = transform.Find("Icon").GetComponent<Image>();
        icon.enabled = Container.HasData;
        if (Container.HasData)
        {
            icon.sprite = Resources.Load<Sprite>("Sprite/Shovels/" + Container.Level);
        }
    }

    public void ShowFog(bool state)
    {
        transform.Find("Fog").gameObject.SetActive(state);
    }
}
