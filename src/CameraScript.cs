/*
 * Spins the camera about the world up axis while the left mouse button is held, unless one of the
 * HUD's forward, turn-tank or turn-turret prompts is showing.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    private Vector3 mousePrevPosition;

    // Use this for initialization
    private void Start()
    {
        mousePrevPosition = Input.mousePosition;
    }
    
    // Update is called once per frame
    private void Update()
    {
        var uiControl = GameObject.Find("ControlHUD").GetComponent<UIControl>();
        if (Input.GetMouseButtonDown(0))
        {
            mousePrevPosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(0) && !uiControl.forwardPrompt.activeSelf && !uiControl.turnTankPrompt.activeSelf && !uiControl.turnTurretPrompt.activeSelf)
        {
            // Dragging 100 pixels left turns the camera by +10 degrees; the stored position is
            // then reset, so each frame applies only its own movement.
            transform.Rotate(Vector3.up, (mousePrevPosition.x - Input.mousePosition.x) / 10, Space.World);
            mousePrevPosition = Input.mousePosition;
        }
    }
}
