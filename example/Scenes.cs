// The host's scenes in their plainest form: the objects, names and fields the game's scripts look
// up, with each button, slider, input field and drag bound to the method it calls.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>What the host calls while the pointer drags over an element, as the compass needs.</summary>
public class DragBinding : MonoBehaviour
{
    /// <summary>
    /// TurnPrompt sets this to the compass's drag method. Program.Drag calls it after each move
    /// frame of a drag that starts on this element.
    /// </summary>
    public UnityAction drag;
}

public static class Scenes
{
    /// <summary>
    /// Tank i takes colour i, so six players use the first six entries. Program.Name turns colours
    /// back into these names.
    /// </summary>
    public static readonly (string name, Color color)[] Palette =
    {
        ("red", new Color(1, 0, 0)), ("blue", new Color(0, 0, 1)), ("green", new Color(0, 1, 0)),
        ("yellow", new Color(1, 1, 0)), ("magenta", new Color(1, 0, 1)), ("cyan", new Color(0, 1, 1)),
        ("white", new Color(1, 1, 1)), ("grey", new Color(0.5f, 0.5f, 0.5f)),
    };

    // Assets that both a map and its HUD use, as a project's material files would be.
    private static readonly Material WallMaterial = new Material(), BonusMaterial = new Material();

    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Settings"] = Settings;
        Engine.scenes["HUD"] = Hud;
        // This registers nine map scenes, map2.01 to map6.03. count copies players because each
        // lambda captures a variable, and the loop's own variable would read 8 by the time any
        // scene is built.
        for (var players = 2; players <= 6; players += 2)
        {
            var count = players;
            for (var map = 1; map <= 3; map++)
            {
                Engine.scenes[$"map{players}.0{map}"] = () => Map(count);
            }
        }
    }

    private static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] types)
    {
        var go = new GameObject(name, types);
        // Local rotation and scale are reset so the child takes its parent's turn and size; the
        // local position is set after parenting.
        if (parent != null)
        {
            go.transform.SetParent(parent);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A UI element at a point in screen pixels; only one with a size can be hit or cover another.</summary>
    private static GameObject Ui(string name, Transform parent, float x, float y, float width = 0, float height = 0, params Type[] types)
    {
        // The cast below relies on the transform being a RectTransform. The position is then set
        // in world terms, so screen pixels hold even under a parent.
        var go = Obj(name, parent, Vector3.zero, types.Prepend(typeof(RectTransform)).ToArray());
        go.transform.position = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>
    /// Labels have no size, so they never take a click or cover a button.
    /// </summary>
    private static Text Label(string name, Transform parent, float x, float y) =>
        Ui(name, parent, x, y, 0, 0, typeof(Text)).GetComponent<Text>();

    private static Button Btn(string name, Transform parent, float x, float y, UnityAction click, float width = 90, float height = 40)
    {
        var button = Ui(name, parent, x, y, width, height, typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// This makes a 300 by 20 whole-number slider. Its listener drops the new value and calls
    /// changed with nothing.
    /// </summary>
    private static Slider Bar(string name, Transform parent, float x, float y, float min, float max, UnityAction changed)
    {
        var slider = Ui(name, parent, x, y, 300, 20, typeof(Slider)).GetComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = true;
        slider.onValueChanged.AddListener(_ => changed());
        return slider;
    }

    /// <summary>
    /// A panel has a box, so while active it covers whatever is drawn before it. When inactive, it
    /// and its children drop out of the active scene, TopAt and Show.
    /// </summary>
    private static GameObject Panel(string name, Transform parent, float x, float y, float width, float height, bool active)
    {
        var go = Ui(name, parent, x, y, width, height, typeof(Image));
        go.SetActive(active);
        return go;
    }

    private static void Menu()
    {
        Obj("Main Camera", null, Vector3.zero, typeof(Camera)).tag = "MainCamera";
        var go = Obj("Menu", null, Vector3.zero, typeof(MenuControlScript), typeof(Swipe));
        var menu = go.GetComponent<MenuControlScript>();
        var canvas = Ui("Canvas", null, 400, 240).transform;
        menu.versionText = Label("Version", canvas, 50, 20);
        UnityAction[] loads =
        {
            menu.LoadMap2_01, menu.LoadMap2_02, menu.LoadMap2_03, menu.LoadMap4_01, menu.LoadMap4_02,
            menu.LoadMap4_03, menu.LoadMap6_01, menu.LoadMap6_02, menu.LoadMap6_03,
        };
        // Index i gives players 2 + i / 3 * 2 and map i % 3 + 1, so 0 to 2 are map2.01 to map2.03,
        // 3 to 5 are map4 and 6 to 8 are map6, matching loads. All nine share one box, so among
        // the active ones the last drawn takes the click.
        var maps = loads.Select((load, i) => Btn($"map{2 + i / 3 * 2}.0{i % 3 + 1}", canvas, 400, 240, load, 200, 120).gameObject).ToArray();
        menu.maps2 = maps[0..3];
        menu.maps4 = maps[3..6];
        menu.maps6 = maps[6..9];

        UnityAction[] filters = { menu.Set2Players, menu.Set4Players, menu.Set6Players, menu.SetMapsAll };
        var names = new[] { "Btn2Players", "Btn4Players", "Btn6Players", "BtnAllMaps" };
        var buttons = names.Select((name, i) => Btn(name, canvas, 100 + 100 * i, 440, filters[i])).ToArray();
        // Each filter button gets a ButtonsEnableDisable that lists the other three under enable
        // and itself under disable. EnableAndDisable is added after the filter, so a click runs
        // the filter first.
        foreach (var button in buttons)
        {
            var toggle = button.gameObject.AddComponent<ButtonsEnableDisable>();
            toggle.enable = buttons.Where(b => b != button).Select(b => b.gameObject).ToArray();
            toggle.disable = new[] { button.gameObject };
            button.onClick.AddListener(toggle.EnableAndDisable);
        }
        buttons[3].interactable = false;
        Btn("BtnSettings", canvas, 700, 440, menu.GoToSettings);
        // The Loading panel fills the 800 by 480 screen but starts hidden. Once shown, it covers
        // every element drawn before it, while its sizeless label covers nothing.
        Label("Text", Panel("Loading", canvas, 400, 240, 800, 480, false).transform, 400, 240);
    }

    private static void Settings()
    {
        var settings = new GameObject("Settings", typeof(SettingsControl)).GetComponent<SettingsControl>();
        var canvas = Ui("Canvas", null, 400, 240).transform;
        settings.turnsCountText = Label("TurnsCountText", canvas, 400, 400);
        settings.turnsCountSlider = Bar("TurnsCountSlider", canvas, 400, 360, 1, 5, settings.UpdateTurnsCount);
        settings.secondsText = Label("SecondsText", canvas, 400, 300);
        settings.secondsSlider = Bar("SecondsSlider", canvas, 400, 260, 15, 90, settings.UpdateSeconds);
        settings.modeClassicBtn = Btn("ModeClassic", canvas, 300, 160, settings.BonusesOff);
        settings.modeSpecialBtn = Btn("ModeSpecial", canvas, 500, 160, settings.BonusesOn);
        // SpecialModeNA is centred on ModeSpecial, drawn after it and larger (220 by 100 against
        // 90 by 40), so while active it takes that button's clicks. The key field is its child, so
        // it sits on top of the panel and is hidden with it.
        settings.specialModeNA = Panel("SpecialModeNA", canvas, 500, 160, 220, 100, true);
        settings.specialModeKey = Ui("SpecialModeKey", settings.specialModeNA.transform, 500, 125, 180, 30, typeof(InputField)).GetComponent<InputField>();
        // The entered text is dropped here; Program's type command fires this after it sets the
        // field.
        settings.specialModeKey.onEndEdit.AddListener(_ => settings.ValidateSpecialModeKey());
    }

    private static void Hud()
    {
        var ui = new GameObject("ControlHUD", typeof(UIControl)).GetComponent<UIControl>();
        // These are the same Material objects the map's walls render with.
        ui.wallMaterial = WallMaterial;
        ui.bonusMaterial = BonusMaterial;
        ui.bonusCube = Obj("BonusCube", null, Vector3.zero, typeof(Collider), typeof(Renderer), typeof(BonusCube));
        ui.bonusCube.tag = "Bonus";
        ui.bonusCube.transform.localScale = new Vector3(2, 2, 2);
        ui.bonusCube.GetComponent<Renderer>().material = new Material();
        // The cube is built, tagged and sized, then taken out of the scene as a prefab. As a
        // result it gets no Awake, Start, Update, collision or click while UIControl holds it.
        Engine.Prefab(ui.bonusCube);

        var canvas = Ui("Canvas", null, 400, 240).transform;
        var side = Ui("Side HUD", canvas, 750, 240).transform;
        Label("ActionsLeft", side, 750, 450);
        Label("TimeLimit", side, 750, 420);
        Btn("BtnForward", side, 750, 360, ui.SwitchForwardPrompt);
        Btn("BtnTurnTank", side, 750, 300, ui.SwitchTurnTankPrompt);
        Btn("BtnTurnTurret", side, 750, 240, ui.SwitchTurnTurretPrompt);
        Btn("BtnFire", side, 750, 180, ui.FireButton);
        Btn("BtnSwitchCam", side, 750, 120, ui.SwitchCamView);

        var forward = Panel("ForwardPrompt", canvas, 350, 240, 400, 300, false).transform;
        Label("ForwardPowerText", forward, 350, 340);
        Bar("ForwardPowerSlider", forward, 350, 290, -10, 15, ui.UpdateForwardPowerText);
        Btn("ForwardLower", forward, 250, 200, ui.LowerForwardPower);
        Btn("ForwardHigher", forward, 450, 200, ui.HigherForwardPower);
        Btn("ForwardOK", forward, 350, 130, ui.ForwardButtonOK);
        TurnPrompt("TurnTank", canvas, ui.LowerTurnTank, ui.HigherTurnTank, ui.TurnTankButtonOK);
        TurnPrompt("TurnTurret", canvas, ui.LowerTurnTurret, ui.HigherTurnTurret, ui.TurnTurretButtonOK);

        // Overlay starts active over the whole screen, with a full-screen button as its child
        // drawn after every other shown element. Until the overlay is hidden, each click lands on
        // that button, which calls OverlayHide.
        var overlay = Panel("Overlay", canvas, 400, 240, 800, 480, true).transform;
        Ui("Button", overlay, 400, 240, 800, 480, typeof(Button), typeof(Image)).GetComponent<Button>().onClick.AddListener(ui.OverlayHide);
        var exit = Panel("ExitConfirm", canvas, 400, 240, 300, 200, false).transform;
        Btn("ExitYes", exit, 330, 200, ui.GoToMenu);
        Btn("ExitNo", exit, 470, 200, ui.BackToMenuHide);
        var bonus = Panel("BonusPanel", canvas, 400, 240, 400, 250, false).transform;
        Label("BonusName", bonus, 400, 320);
        Label("BonusDesc", bonus, 400, 280);
        Btn("BonusOK", bonus, 400, 160, ui.HideBonusPanel);

        // SelectedTank hangs under a bare CanvasCamera object rather than the Canvas, and it has
        // no size, so it never takes a click.
        Ui("SelectedTank", Obj("CanvasCamera", null, Vector3.zero).transform, 0, 0, 0, 0, typeof(Image), typeof(SelectedTankScript));
    }

    private static void TurnPrompt(string name, Transform canvas, UnityAction lower, UnityAction higher, UnityAction ok)
    {
        var prompt = Panel(name + "Prompt", canvas, 350, 240, 400, 300, false).transform;
        Label(name + "Text", prompt, 350, 370);
        // Both turn prompts share one hidden spot. The compass's 150 by 150 box is what
        // Program.Drag hits, and its DragBinding forwards to oOnMouseDrag.
        var compass = Ui("Compass", prompt, 350, 260, 150, 150, typeof(CompassScript), typeof(DragBinding));
        compass.GetComponent<CompassScript>().arrow = Ui("Arrow", compass.transform, 350, 260).transform;
        compass.GetComponent<DragBinding>().drag = compass.GetComponent<CompassScript>().oOnMouseDrag;
        Btn(name + "Lower", prompt, 230, 130, lower);
        Btn(name + "Higher", prompt, 470, 130, higher);
        Btn(name + "OK", prompt, 350, 130, ok, 80);
    }

    private static void Map(int players)
    {
        var gamePlay = new GameObject("Control", typeof(GamePlayScript)).GetComponent<GamePlayScript>();
        new GameObject("LoadHUD", typeof(LoadHUD));
        var camera = Obj("Main Camera", null, new Vector3(0, 80, -5), typeof(Camera), typeof(CameraScript));
        camera.tag = "MainCamera";
        // The camera sits 80 up and pitched 90 degrees, so +z turns to point straight down at the
        // floor.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);

        var bullet = Obj("Bullet", null, Vector3.zero, typeof(Collider), typeof(BulletScript));
        bullet.tag = "Bullet";
        // A trigger on either side makes the engine send OnTriggerEnter for the pair, so bullets
        // never get OnCollisionEnter.
        bullet.GetComponent<Collider>().isTrigger = true;
        bullet.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Engine.Prefab(bullet);
        var healthBar = Ui("HealthBar", null, 0, 0, 0, 0, typeof(Slider));
        Ui("Fill", Ui("Fill Area", healthBar.transform, 0, 0).transform, 0, 0, 0, 0, typeof(Image));
        healthBar.GetComponent<Slider>().maxValue = 100;
        healthBar.GetComponent<Slider>().value = 100;
        Engine.Prefab(healthBar);

        // Tanks in pairs facing each other: two columns, then a middle row.
        Vector3[] spots = { new(-10, 1, -30), new(-10, 1, 20), new(15, 1, -30), new(15, 1, 20), new(-20, 1, -5), new(20, 1, -5) };
        float[] yaws = { 0, 180, 0, 180, 90, 270 };
        // Tank i takes spots[i] and yaws[i]. Two players get the x -10 pair facing along z, four
        // add the x 15 column, and six add the middle row at z -5 facing along x.
        gamePlay.players = Enumerable.Range(0, players).Select(i => Tank(i, spots[i], yaws[i], bullet, healthBar.GetComponent<Slider>())).ToArray();

        // The boundary walls hold the bonus area x -25..24, z -44..35; each wall is 2 units high.
        Wall("Wall", new Vector3(-28, 1, -4.5f), new Vector3(4, 2, 88));
        Wall("Wall", new Vector3(27, 1, -4.5f), new Vector3(4, 2, 88));
        Wall("Wall", new Vector3(-0.5f, 1, -47), new Vector3(60, 2, 4));
        Wall("Wall", new Vector3(-0.5f, 1, 38), new Vector3(60, 2, 4));
        foreach (var z in new[] { -30, -5, 20 })
        {
            // The block at z -5 stands between the middle-row tanks at x -20 and 20.
            Wall("Destroyable Wall", new Vector3(0, 1, z), new Vector3(4, 2, 4));
        }
    }

    private static GameObject Tank(int i, Vector3 position, float yaw, GameObject bullet, Slider healthBar)
    {
        var tank = Obj($"Tank {i + 1}", null, position, typeof(Collider), typeof(TankScript));
        tank.tag = "Tank";
        tank.transform.rotation = Quaternion.Euler(0, yaw, 0);
        // Scale 4 by 2 by 4 is the box the engine's overlap test uses for the tank.
        tank.transform.localScale = new Vector3(4, 2, 4);
        var script = tank.GetComponent<TankScript>();
        script.color = Palette[i].color;
        script.bulletPrefab = bullet;
        script.healthBar = healthBar;
        // Each tank gets new Material objects for its body and glow, so setting one tank's colour
        // leaves the others unchanged.
        Obj("Body", Obj("Body", tank.transform, Vector3.zero).transform, Vector3.zero, typeof(Renderer)).GetComponent<Renderer>().material = new Material();
        var turret = Obj("Turret", tank.transform, new Vector3(0, 0.5f, 0)).transform;
        Obj("Camera", turret, new Vector3(0, 0.5f, 0), typeof(Camera)).SetActive(false);
        // In the turret's units (the tank is 4 wide): 3.2 ahead, clear of the hull's box.
        Obj("CannonHole", turret, new Vector3(0, 0, 0.8f));
        Obj("Glow", tank.transform, Vector3.zero, typeof(Renderer), typeof(TankGlowParts)).GetComponent<Renderer>().material = new Material();
        return tank;
    }

    private static void Wall(string tag, Vector3 position, Vector3 scale)
    {
        var wall = Obj(tag, null, position, typeof(Collider), typeof(Renderer));
        // The tag doubles as the object's name, and every wall shares WallMaterial with the HUD.
        wall.tag = tag;
        wall.transform.localScale = scale;
        wall.GetComponent<Renderer>().material = WallMaterial;
    }
}
