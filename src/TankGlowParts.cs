using UnityEngine;

public class TankGlowParts : MonoBehaviour
{
    private Color glowColor;

    // Use this for initialization
    void Start () {
        // The colour is read once. Changes to the tank's colour later are not picked up.
        glowColor = GetComponentInParent<TankScript>().color;

        var render = GetComponent<Renderer>();
        render.material.SetColor("_MKGlowColor", glowColor);
    }

	// Update is called once per frame
	void Update () {
        var render = GetComponent<Renderer>();
        // Applied again every frame so the glow keeps the tank's colour even if something else
        // changes the material.
        render.material.SetColor("_MKGlowColor", glowColor);
    }
}
