/*
 * Tests that play a map through the host's command strings. Each test opens a map from the menu,
 * drives the HUD with clicks, slider moves, compass drags and waits, and then reads back the
 * scene's objects and components: tank transforms, health, texts and button states. Current,
 * Players and Other are properties, so each read follows the turn as it stands at that moment, and
 * a test keeps a player in a local when it needs to compare across a turn change. Open and
 * PassTurn hold the step sequences most tests share. Hidden cases are reached by invoking a
 * private TankScript method through reflection or by setting health directly.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    private static readonly string[] SideButtons = { "BtnForward", "BtnTurnTank", "BtnTurnTurret", "BtnFire", "BtnSwitchCam" };

    /// <summary>
    /// Read again on every access, so after a turn passes it names the next player; tests save it
    /// as first to check for a switch.
    /// </summary>
    private static GameObject Current => Get<UIControl>("ControlHUD").currentPlayer;

    private static TankScript TankOf(GameObject go) => go.GetComponent<TankScript>();

    private static GameObject[] Players => Get<GamePlayScript>("Control").players;

    /// <summary>
    /// With two players this is the opponent, the target of the firing and ramming tests.
    /// </summary>
    private static GameObject Other => Players.First(p => p != Current);

    /// <summary>Opens a map from the menu, with the actions per turn set in Settings, and taps the overlay.</summary>
    private void Open(string map = "map2.01", int actions = 2)
    {
        // map[3] is the player-count digit, so "map4.01" gives "click Btn4Players", the filter
        // that shows that map's group.
        Do("click BtnSettings", $"slide TurnsCountSlider {actions}", "key Escape", $"click Btn{map[3]}Players", "click " + map, "click Button");
    }

    /// <summary>Spends the current player's actions on a move of no power, waits the 2 s, and taps the overlay.</summary>
    private void PassTurn()
    {
        // The loop stops once the counter reads "0/...". Each pass confirms one forward move, so
        // with 2 actions it runs twice.
        while (!Text("ActionsLeft").StartsWith("0/"))
        {
            Do("click BtnForward", "click ForwardOK");
        }
        Do("wait 61", "click Button");
    }

    [Fact]
    public void MapOpensWithTheHudTheOverlayInThePlayersColourAndTheClockOnTap()
    {
        // Clicking a map in the menu loads the map's scene and then the HUD, and the output lists
        // them in that order.
        Assert.Contains("scene map2.01\nscene HUD", Do("click map2.01"));
        Assert.Equal(TankOf(Current).color, Get<Image>("Button").color);
        Do("wait 60");
        Assert.Equal("43", Text("TimeLimit"));

        Do("click Button");
        Assert.Null(GameObject.Find("Overlay"));
        // Before the tap the clock reads 43, and after it 45, so the count is set again when play
        // starts.
        Assert.Equal("45", Text("TimeLimit"));
    }

    [Fact]
    public void ForwardMovesTheTankByThePowerSlider()
    {
        Open();
        // Net one step up from the default, checked in the text before the slider is set straight
        // to 5.
        Do("click BtnForward", "click ForwardHigher", "click ForwardHigher", "click ForwardLower");
        Assert.Equal("Forward power: 1", Text("ForwardPowerText"));
        var start = Current.transform.position;

        Do("slide ForwardPowerSlider 5", "click ForwardOK", "wait 120");
        Assert.Null(GameObject.Find("ForwardPrompt"));
        Assert.Equal("1/2", Text("ActionsLeft"));
        // Undoing the tank's rotation puts the move in its own frame: z is the distance along its
        // facing and x is sideways drift. Power 5 must give 20 to 25 units ahead and no drift to
        // three places.
        var moved = Quaternion.Inverse(Current.transform.rotation) * (Current.transform.position - start);
        Assert.InRange(moved.z, 20, 25);
        Assert.Equal(0, moved.x, 3);
    }

    [Fact]
    public void CompassTurnsTheHull()
    {
        Open();
        // A drag 70 px left of the compass point reads as 90. After Lower and OK, the hull and the
        // turret it carries both end at a world yaw of 181.
        Do("click BtnTurnTank", "drag 350 260 280 260 5");
        Assert.Equal("Turn tank to absolute direction: 90", Text("TurnTankText"));

        Do("click TurnTankLower", "click TurnTankOK", "wait 100");
        Assert.Equal(181, Current.transform.eulerAngles.y, 1);
        Assert.Equal(181, Current.transform.Find("Turret").eulerAngles.y, 1);
    }

    [Fact]
    public void CompassTurnsTheTurret()
    {
        Open();
        var hull = Current.transform.eulerAngles.y;
        Do("click BtnTurnTurret", "drag 350 260 350 330 5");
        Assert.Equal("Turn turret to absolute direction: 0", Text("TurnTurretText"));

        Do("click TurnTurretHigher", "click TurnTurretOK", "wait 100");
        Assert.Equal(269, Current.transform.Find("Turret").eulerAngles.y, 1);
        // Only the turret turns. The hull keeps the yaw read before the drag.
        Assert.Equal(hull, Current.transform.eulerAngles.y);
    }

    [Fact]
    public void FireIsLockedUntilEveryPlayerHasHadATurnAndABulletTakes20()
    {
        Open();
        // With two players, Fire stays locked through the first two turns and opens on the third,
        // when the first player is back.
        Assert.False(On("BtnFire"));
        PassTurn();
        Assert.False(On("BtnFire"));
        PassTurn();
        Assert.True(On("BtnFire"));

        var target = TankOf(Other);
        Do("click BtnFire", "wait 60");
        Assert.Equal(80, target.health);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
    }

    [Fact]
    public void BulletBreaksADestroyableWallAndStopsAtAWall()
    {
        // Three actions make room for a turret turn and two shots in one turn.
        Open(actions: 3);
        PassTurn();
        PassTurn();
        Do("click BtnTurnTurret", "drag 350 260 350 190 5", "click TurnTurretOK", "wait 50", "click BtnFire", "wait 30");
        // The first shot leaves two Destroyable Wall objects. The second stops at a plain wall,
        // which is not removed, and leaves no bullet behind.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Destroyable Wall").Length);

        Do("click BtnFire", "wait 60");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Wall").Length);
    }

    [Fact]
    public void TurnPassesTwoSecondsAfterTheActionsRunOut()
    {
        Open();
        var first = Current;
        // Two forwards spend both actions. After 55 waits the turn has not passed and the side
        // buttons are off; 10 more waits pass it.
        Do("click BtnForward", "click ForwardOK", "click BtnForward", "click ForwardOK", "wait 55");
        Assert.Same(first, Current);
        Assert.All(SideButtons, b => Assert.False(On(b)));

        Do("wait 10");
        Assert.NotSame(first, Current);
        Assert.NotNull(GameObject.Find("Overlay"));
        Assert.Equal("2/2", Text("ActionsLeft"));
    }

    [Fact]
    public void AnInterruptDuringTheTwoSecondsKeepsTheTurnAndTheNextSwitchStillPasses()
    {
        Open();
        var first = Current;
        Do("click BtnForward", "click ForwardOK", "click BtnForward", "click ForwardOK", "wait 20");
        // The reset-actions bonus, as a cube picked up in this pause gives it.
        typeof(TankScript).GetMethod("BonusResetActionsCount", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TankOf(first), null);
        // Confirming the bonus restores 2/2, so the 60 waits that would otherwise pass the turn
        // keep the same player.
        Do("click BonusOK", "wait 60");
        Assert.Same(first, Current);
        Assert.Equal("2/2", Text("ActionsLeft"));

        PassTurn();
        Assert.NotSame(first, Current);
    }

    [Fact]
    public void TurnPassesWhenTheClockRunsOut()
    {
        Do("click BtnSettings", "slide SecondsSlider 15", "key Escape");
        Open();
        var first = Current;
        // The clock reaches 0 within these 450 waits, but the turn only changes in the 30 that
        // follow.
        Do("wait 450");
        Assert.Equal("0", Text("TimeLimit"));
        Assert.Same(first, Current);

        Do("wait 30");
        Assert.NotSame(first, Current);
    }

    [Fact]
    public void RammingATankCostsBothTheRammersSpeedDamage()
    {
        Open();
        var other = TankOf(Other);
        // Power 15 drives the current tank into the other one. Both lose the same amount, leaving
        // the other at 60 to 70.
        Do("click BtnForward", "slide ForwardPowerSlider 15", "click ForwardOK", "wait 120");

        Assert.InRange(other.health, 60, 70);
        Assert.Equal(other.health, TankOf(Current).health);
    }

    [Fact]
    public void CrashingIntoAWallCostsHealthAndStopsTheTank()
    {
        Open();
        var tank = Current;
        Do("click BtnTurnTank", "drag 350 260 350 190 5", "click TurnTankOK", "wait 100");
        Do("click BtnForward", "slide ForwardPowerSlider 15", "click ForwardOK", "wait 60");
        // Recorded after the crash. The 60 further waits must not move the tank at all.
        var stop = tank.transform.position;

        Do("wait 60");
        Assert.InRange(TankOf(tank).health, 85, 95);
        Assert.Equal(stop, tank.transform.position);
    }

    [Fact]
    public void DestroyedTankTurnsGreyAndIsSkipped()
    {
        Do("click Btn4Players");
        Open("map4.01");
        var index = Array.IndexOf(Players, Current);
        // The next player in order wraps around: with index 3, next is Players[0].
        var next = Players[(index + 1) % 4];
        TankOf(next).health = 0;
        Do("wait 1");
        Assert.Equal(Color.gray, next.transform.Find("Body").Find("Body").GetComponent<Renderer>().material.color);

        PassTurn();
        // The grey tank is passed over, so the turn goes from index straight to index + 2.
        Assert.Same(Players[(index + 2) % 4], Current);
    }

    [Fact]
    public void TankDestroyedByItsLastActionPassesTheTurnOnce()
    {
        Do("click Btn4Players");
        Open("map4.01", actions: 1);
        var index = Array.IndexOf(Players, Current);
        // Low enough for the power-15 crash to destroy it. The turn must then advance exactly one
        // place, not two.
        TankOf(Current).health = 10;
        Do("click BtnForward", "slide ForwardPowerSlider 15", "click ForwardOK", "wait 200");

        Assert.True(TankOf(Players[index]).isDestroyed);
        Assert.Same(Players[(index + 1) % 4], Current);
    }

    [Fact]
    public void PlayStopsWithOneTankLeft()
    {
        Open();
        // A negative health still counts as destroyed, and the bar shows 0, not the negative
        // value.
        TankOf(Other).health = -5;
        Do("wait 1");
        var clock = Text("TimeLimit");

        Do("wait 60");
        // With one tank left the clock stops, so it reads the same 60 waits later.
        Assert.Equal(clock, Text("TimeLimit"));
        Assert.All(SideButtons, b => Assert.False(On(b)));
        Assert.Equal(0, TankOf(Other).healthBar.value);
    }

    [Fact]
    public void CameraButtonSwitchesToTheTurretCameraAndADragTurnsTheMainCamera()
    {
        Open();
        Assert.Contains("Camera camera", Do("click BtnSwitchCam", "show"));
        Assert.True(Current.transform.Find("Turret").Find("Camera").gameObject.activeSelf);
        Do("click BtnSwitchCam");
        Assert.False(Current.transform.Find("Turret").Find("Camera").gameObject.activeSelf);

        // A 200 px drag to the left turns the Main Camera to a yaw of 20.
        Do("drag 300 240 100 240 10");
        Assert.Equal(20, GameObject.Find("Main Camera").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void EscapeAsksBeforeLeaving()
    {
        Open();
        Do("key Escape");
        Assert.NotNull(GameObject.Find("ExitConfirm"));
        Do("click ExitNo");
        Assert.Null(GameObject.Find("ExitConfirm"));

        Assert.Contains("scene Menu", Do("key Escape", "click ExitYes"));
    }

    [Fact]
    public void MarkerHealthBarsAndGlowFollowTheTanks()
    {
        Open();
        Do("click BtnForward", "slide ForwardPowerSlider 5", "click ForwardOK", "wait 120");

        var marker = GameObject.Find("SelectedTank");
        // The marker sits 1.5 units above the current tank and takes its colour. Each health bar
        // sits at (-3, 2, 0) from its tank, and each glow uses the tank's colour under
        // "_MKGlowColor".
        Assert.Equal(Current.transform.position + new Vector3(0, 1.5f, 0), marker.transform.position);
        Assert.Equal(TankOf(Current).color, marker.GetComponent<Image>().color);
        foreach (var player in Players)
        {
            var tank = TankOf(player);
            Assert.Equal(player.transform.position + new Vector3(-3, 2, 0), tank.healthBar.transform.position);
            Assert.Equal(tank.color, player.transform.Find("Glow").GetComponent<Renderer>().material.GetColor("_MKGlowColor"));
        }
    }
}
