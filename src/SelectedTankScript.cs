/*
 * Keeps a marker image on the current tank every frame. It subtracts a negative y offset, which
 * places the marker 1.5 units above the tank, spins it 0.1 degrees a frame in the direction set by
 * rotatePositive, and gives it the tank's color at full opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedTankScript : MonoBehaviour {

    public bool rotatePositive;

	// Use this for initialization
	private void Start () {
	
	}

    private void LateUpdate()
    {
        var currentPlayer = GameObject.Find("ControlHUD").GetComponent<UIControl>().currentPlayer;
        transform.position = currentPlayer.transform.position - new Vector3(0, -1.5f, 0);
        
        if (rotatePositive)
        {
            transform.Rotate(new Vector3(0, 0, 0.1f));
        }
        else
        {
            transform.Rotate(new Vector3(0, 0, -0.1f));
        }

        var img = GetComponent<Image>();
        var imgColor = currentPlayer.GetComponent<TankScript>().color;
        img.color = new Color(imgColor.r, imgColor.g, imgColor.b, 1.0f);
    }
}
