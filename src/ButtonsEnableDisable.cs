/*
 * Switches the interactable flag on the UI buttons in two inspector lists; EnableAndDisable
 * enables first, so a button in both lists ends up disabled.
 */
using UnityEngine;

public class ButtonsEnableDisable : MonoBehaviour
{
    public GameObject[] enable;
    public GameObject[] disable;

    public void Enable()
    {
        foreach (var go in enable)
        {
            go.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }
    }

    public void Disable()
    {
        foreach (var go in disable)
        {
            go.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
    }

    public void EnableAndDisable()
    {
        Enable();
        Disable();
    }
}
