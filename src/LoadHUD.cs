using UnityEngine;

public class LoadHUD : MonoBehaviour
{
	// Use this for initialization
	private void Awake ()
	{
        // Loaded additively so the HUD scene's objects, such as ControlHUD and Canvas, sit
        // alongside the map. Other scripts look them up by name.
        Application.LoadLevelAdditive("HUD");
	}
}
