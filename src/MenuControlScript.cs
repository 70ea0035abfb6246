/*
 * Main menu that lays out map buttons in a horizontal strip the player can drag or fling, filtered
 * by player count, and loads the chosen map after sending an analytics event. Pointer positions
 * are scaled to an 800×480 reference, so drag distances are the same on any screen. Swipe writes
 * speed, and Update applies it and then decays it. AdjustMapsPosition keeps the first and last
 * maps from leaving the screen center. Buttons are made non-interactive whenever the pointer is
 * away from where it was pressed, so a drag is not taken as a click.
 */
using UnityEngine;
using UnityEngine.Analytics;

using Dict = System.Collections.Generic.Dictionary<string, object>;

public class MenuControlScript : MonoBehaviour
{
    public UnityEngine.UI.Text versionText;

    /// <summary>
    /// Map buttons for 2, 4 and 6 players; maps holds whichever set is currently shown.
    /// </summary>
    public GameObject[] maps2;

    public GameObject[] maps4;

    public GameObject[] maps6;

    private GameObject[] maps;

    private Vector3 mousePrevPosition;

    private Vector3 mouseDownPosition;

    /// <summary>
    /// When set, Update shows a loading message with this operation's progress.
    /// </summary>
    private AsyncOperation loading;

    /// <summary>
    /// Horizontal fling velocity set by Swipe and moved 0.25 toward zero every frame.
    /// </summary>
    [HideInInspector]
    public Vector3 speed;

    /// <summary>
    /// Read once in Start and sent with each map-load analytics event.
    /// </summary>
    private bool enableBonuses;

    void OnEnable () {
        SetMapsAll();
    }

	// Use this for initialization
	void Start ()
    {
        versionText.text = "v" + Application.version;

        mousePrevPosition = GetMousePosition();

        speed = Vector3.zero;

	    SetMapsAll();

        enableBonuses = PlayerPrefs.GetInt("EnableBonuses", 0) == 1;
    }

    public void SetMapsAll()
    {
        // Joins the three groups in order; with 3 maps each, the copies start at offsets 0, 3 and
        // 6 of a 9-slot array.
        GameObject[] allMaps = new GameObject[maps2.Length + maps4.Length + maps6.Length];

        maps2.CopyTo(allMaps, 0);
        maps4.CopyTo(allMaps, maps2.Length);
        maps6.CopyTo(allMaps, maps2.Length + maps4.Length);

        SetMaps(allMaps);
    }

    /// <summary>
    /// Hides the maps of all three groups, then shows only the given ones and lays them out left to
    /// right at half the screen width plus i×(map width + 10). Example: on an 800 px screen with
    /// 200-wide maps, x is 400, 610 and 820.
    /// </summary>
    private void SetMaps(GameObject[] maps)
    {
        foreach (var map in maps2)
        {
            map.SetActive(false);
        }

        foreach (var map in maps4)
        {
            map.SetActive(false);
        }

        foreach (var map in maps6)
        {
            map.SetActive(false);
        }

        this.maps = maps;

        for (int i = 0; i < maps.Length; i++)
        {
            maps[i].SetActive(true);

            maps[i].transform.position = new Vector3(
                Camera.main.pixelWidth/2 + i*(maps[i].GetComponent<RectTransform>().rect.width + 10),
                maps[i].transform.position.y,
                maps[i].transform.position.z);
        }
    }

    private Vector3 GetMousePosition()
    {
        // Scales the pointer to an 800×480 space; on a 1600 px wide screen, a pointer at x = 800
        // maps to 400.
        return new Vector3(Input.mousePosition.x / Camera.main.pixelRect.size.x * 800, Input.mousePosition.y / Camera.main.pixelRect.size.y * 480, 0);
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // A new press stops any fling and records both the press point and the starting point for
        // this drag.
        if (Input.GetMouseButtonDown(0))
        {
            mousePrevPosition = GetMousePosition();
            mouseDownPosition = GetMousePosition();
            speed = Vector3.zero;
        }

        // Maps are dragged only once the pointer has left its press point, and each frame moves
        // them by that frame's horizontal change.
        if (Input.GetMouseButton(0) && GetMousePosition() != mouseDownPosition)
        {
            foreach (var map in maps)
            {
                map.transform.Translate(GetMousePosition().x - mousePrevPosition.x, 0, 0, Space.World);
                map.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }

            mousePrevPosition = GetMousePosition();
        }
        else
        {
            foreach (var map in maps)
            {
                map.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
        }

        foreach (var map in maps)
        {
            // The fling is applied every frame, pressed or not; buttons stay disabled whenever the
            // pointer is anywhere other than the last press point, even after release.
            map.transform.Translate(speed, Space.World);

            if (GetMousePosition() != mouseDownPosition)
            {
                map.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
        }

        // A speed of -10 reaches zero after 40 frames.
        speed = Vector3.MoveTowards(speed, Vector3.zero, 0.25f);

        AdjustMapsPosition();

        // loading
        if (loading != null)
        {
            var loadingMessage = GameObject.Find("Canvas").transform.FindChild("Loading");

            loadingMessage.gameObject.SetActive(true);
            loadingMessage.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = "Loading\n" + loading.progress + " %";
        }
    }

    /// <summary>
    /// Pushes the strip back one unit at a time until the first map is not right of the screen
    /// center and the last is not left of it, and stops any fling when it does. It reads maps[0],
    /// so maps must not be empty.
    /// </summary>
    private void AdjustMapsPosition()
    {
        while (Camera.main.WorldToScreenPoint(maps[0].transform.position).x > Camera.main.pixelWidth/2)
        {
            foreach (var map in maps)
            {
                map.transform.Translate(new Vector3(-1, 0, 0), Space.World);
            }
            speed = Vector3.zero;
        }

        while (Camera.main.WorldToScreenPoint(maps[maps.Length-1].transform.position).x < Camera.main.pixelWidth/2)
        {
            foreach (var map in maps)
            {
                map.transform.Translate(new Vector3(1, 0, 0), Space.World);
            }
            speed = Vector3.zero;
        }
    }

    public void GoToSettings()
    {
         Application.LoadLevel("Settings");
    }

    /// <summary>
    /// Shows only the 2-player maps; Set4Players and Set6Players do the same for their groups.
    /// </summary>
    public void Set2Players()
    {
        SetMaps(maps2);
    }

    public void Set4Players()
    {
        SetMaps(maps4);
    }

    public void Set6Players()
    {
        SetMaps(maps6);
    }

    /// <summary>
    /// Sends a RunMap event with the scene name and the bonus setting, then loads that scene; the
    /// other LoadMap methods differ only in the name.
    /// </summary>
    public void LoadMap2_01()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map2.01"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map2.01");
    }

    public void LoadMap2_02()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map2.02"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map2.02");
    }

    public void LoadMap2_03()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map2.03"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map2.03");
    }

    public void LoadMap4_01()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map4.01"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map4.01");
    }

    public void LoadMap4_02()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map4.02"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map4.02");
    }

    public void LoadMap4_03()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map4.03"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map4.03");
    }

    public void LoadMap6_01()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map6.01"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map6.01");
    }

    public void LoadMap6_02()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map6.02"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map6.02");
    }

    public void LoadMap6_03()
    {
        var eventName = "RunMap";
        var eventValue = new Dict
        {
            {"mapName", "map6.03"},
            {"enableBonuses", enableBonuses}
        };

        Analytics.CustomEvent(eventName, eventValue);

        Application.LoadLevel("map6.03");
    }
}
