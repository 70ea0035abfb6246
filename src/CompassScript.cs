/*
 * Reads and sets a compass arrow's z rotation in whole degrees and lets the user aim it by
 * dragging, after which the HUD's tank and turret turn texts are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompassScript : MonoBehaviour
{
    public Transform arrow;

    // Use this for initialization
    private void Start () {
        
    }

    public float GetDirection()
    {
        return Mathf.Round(arrow.transform.rotation.eulerAngles.z);
    }

    public void SetDirection(float direction)
    {
        arrow.transform.eulerAngles = new Vector3(0, 0, Mathf.Round(direction));
    }

    public void oOnMouseDrag()
    {
        var mousePos = Input.mousePosition;
        // Atan2 measures from the +x axis, so subtracting 90 makes a pointer straight above the
        // compass give 0 degrees.
        var rotZ = Mathf.Round(Mathf.Atan2(mousePos.y - transform.position.y, mousePos.x - transform.position.x) * Mathf.Rad2Deg - 90);
        
        arrow.transform.eulerAngles = new Vector3(0, 0, rotZ);

        GameObject.Find("ControlHUD").GetComponent<UIControl>().UpdateTurnTankText();
        GameObject.Find("ControlHUD").GetComponent<UIControl>().UpdateTurnTurretText();
    }
}
