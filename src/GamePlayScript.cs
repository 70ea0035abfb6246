/*
 * Runs the turn cycle of a shared-screen tank match. Each turn gives the current tank its
 * actionsCount actions and a countdown of SecondsPerRound seconds. Spending the last action or
 * running out of time starts NextPlayer, which waits for movement and the bonus panel to finish,
 * then moves to the next tank that is not destroyed, recolors walls and the bonus material,
 * restores hidden walls and sometimes drops a bonus cube. isNextPlayerPending keeps switches from
 * overlapping and stops Update from re-enabling buttons. InterruptNextPlayerIfPending can cancel a
 * switch during its two-second wait.
 */
using UnityEngine;
using System.Collections;

public class GamePlayScript : MonoBehaviour
{
    public GameObject[] players;

    /// <summary>
    /// A single generator used here and by BonusCube, so every random placement comes from the same
    /// sequence.
    /// </summary>
    [HideInInspector]
    public System.Random random = new System.Random();

    private GameObject bonusCube;

    private UnityEngine.UI.Text actionsLeftText;

    private UnityEngine.UI.Text countdownText;

    private UIControl uiControl;

    private int actionsLeftCurrent;

    /// <summary>
    /// Index into players; Start and NextPlayer keep it matched to uiControl.currentPlayer.
    /// </summary>
    private int currentPlayerIndex;

    private Coroutine countdown;

    /// <summary>
    /// Set by InterruptNextPlayerIfPending and cleared by NextPlayer after its optional wait, which
    /// then ends without switching.
    /// </summary>
    private bool interruptNextPlayer;

    /// <summary>
    /// While true, Countdown waits frame by frame without counting, which freezes the displayed
    /// seconds.
    /// </summary>
    private bool pauseCountdown;

    private int time;

    private bool isNextPlayerPending;

    /// <summary>
    /// Counts completed switches; Update keeps firing disabled while it is at most
    /// numberOfPlayersTotal. With 2 tanks it reads 1 and 2 during the first two turns, so firing
    /// opens on the third.
    /// </summary>
    private int numberOfRoundsPlayed;

    private int numberOfPlayersTotal;
    
    private bool enableBonuses;

    private bool hideWalls;

    // Use this for initialization
    private void Start()
    {
        // Bullets and other per-frame movement advance a fixed amount each frame, so their speed
        // depends on this cap.
        Application.targetFrameRate = 30;
        
        numberOfPlayersTotal = PlayersLeftCount();

        uiControl = GameObject.Find("ControlHUD").GetComponent<UIControl>();
        // NextPlayer, started below, advances one past this index, so the first playable turn goes
        // to the following tank.
        currentPlayerIndex = random.Next(players.Length);
        uiControl.currentPlayer = players[currentPlayerIndex];
        uiControl.SetUIValuesToLastPlayers();
        UpdateWallAndBonusColor();

        actionsLeftText = GameObject.Find("Canvas").transform.FindChild("Side HUD").FindChild("ActionsLeft").GetComponent<UnityEngine.UI.Text>();

        countdownText = GameObject.Find("Canvas").transform.FindChild("Side HUD").FindChild("TimeLimit").GetComponent<UnityEngine.UI.Text>();

        uiControl.playersCam = uiControl.currentPlayer.transform.FindChild("Turret").FindChild("Camera").gameObject;

        ResetActionsCount();

        // The float setting is turned into a string and parsed; a whole value such as 45 gives
        // "45" and then 45.
        time = int.Parse(PlayerPrefs.GetFloat("SecondsPerRound", 45).ToString());

        StartCoroutine(NextPlayer(false));

        UpdateActionsLeftText();

        enableBonuses = PlayerPrefs.GetInt("EnableBonuses", 0) == 1;

        bonusCube = uiControl.bonusCube;
    }

    private void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            uiControl.BackToMenuShow();
        }

        // Buttons stay locked while the current tank moves. Otherwise they are re-enabled only
        // when no switch is pending and the bonus panel is closed, and Fire is then locked again
        // during the opening round.
        if (uiControl.currentPlayer.GetComponent<TankScript>().isMoving)
        {
            uiControl.DisableAllButtons();
        }
        else if (!isNextPlayerPending && !uiControl.IsBonusPanelShown())
        {
            uiControl.EnableAllButtons();

            if (numberOfRoundsPlayed <= numberOfPlayersTotal)
            {
                uiControl.DisableFireButton();
            }
        }

        // With one tank or none left, the match is over: buttons and the timer are stopped on
        // every frame.
        if (PlayersLeftCount() <= 1)
        {
            uiControl.DisableAllButtons();
            CountdownStop();
        }
    }

    public void PlayerPerformedAction()
    {
        actionsLeftCurrent--;
        UpdateActionsLeftText();

        // Reaching zero stops the timer and starts a switch with a two-second pause.
        if (actionsLeftCurrent <= 0)
        {
            CountdownStop();

            StartCoroutine(NextPlayer(true));
        }
    }

    public IEnumerator NextPlayer(bool waitBeforeNext)
    {
        // A switch already pending ends this turn; a second one would skip the next player.
        if (isNextPlayerPending)
            yield break;

        isNextPlayerPending = true;

        if (countdown != null)
        {
            CountdownStop();
        }

        // Waits until the current tank has stopped and the bonus panel is closed, so the switch
        // never cuts off an animation or a bonus choice.
        while (players[currentPlayerIndex].GetComponent<TankScript>().isMoving || uiControl.IsBonusPanelShown())
        {
            yield return new WaitForEndOfFrame();
        }

        uiControl.DisableAllButtons();

        // True when the actions run out, giving two seconds to see the result; a timeout passes
        // false and switches at once.
        if (waitBeforeNext)
        {
            yield return new WaitForSeconds(2);
        }

        if (interruptNextPlayer)
        {
            interruptNextPlayer = false;
            StopCoroutine(NextPlayer(false));
            yield break;
        }

        // The old camera is switched off and its yaw is set to the turret's, so it faces along the
        // barrel when it is next used.
        uiControl.playersCam.SetActive(false);

        //resetting camera rotation
        uiControl.playersCam.transform.rotation = Quaternion.Euler(new Vector3(uiControl.playersCam.transform.rotation.eulerAngles.x, uiControl.currentPlayer.transform.FindChild("Turret").rotation.eulerAngles.y, uiControl.playersCam.transform.rotation.eulerAngles.z));

        //next player
        currentPlayerIndex++;
        if (currentPlayerIndex >= players.Length)
        {
            currentPlayerIndex = 0;
        }

        // Skips destroyed tanks, wrapping around; the living-tank check ends the loop when every
        // tank is destroyed. Example with 3 tanks: from index 2 it wraps to 0, and if 0 is
        // destroyed it moves on to 1.
        while (AnyNotDestroyedPlayersLeft() && players[currentPlayerIndex].GetComponent<TankScript>().isDestroyed)
        {
            currentPlayerIndex++;
            if (currentPlayerIndex >= players.Length)
            {
                currentPlayerIndex = 0;
            }
        }

        UpdateWallAndBonusColor();

        uiControl.currentPlayer = players[currentPlayerIndex];
        uiControl.SetUIValuesToLastPlayers();

        //setting camera
        uiControl.playersCam = uiControl.currentPlayer.transform.FindChild("Turret").FindChild("Camera").gameObject;

        uiControl.overlay.transform.FindChild("Button").GetComponent<UnityEngine.UI.Image>().color = uiControl.currentPlayer.GetComponent<TankScript>().color;

        uiControl.OverlayShow();

        // Cleared before the new turn starts, so Update can re-enable the buttons once the overlay
        // is dealt with.
        isNextPlayerPending = false;

        numberOfRoundsPlayed++;
        ResetActionsCount();
        UpdateActionsLeftText();

        ShowWalls();

        // Next(4) == 0 gives a one-in-four chance of a bonus cube per switch when bonuses are on.
        if (enableBonuses && random.Next(4) == 0)
        {
            CreateBonusCube();
        }
    }

    /// <summary>
    /// With time = 45 it shows 45, 44, … 0, one per second, and one second after showing 0 the
    /// count reaches -1, which stops the timer and starts a switch without a pause.
    /// </summary>
    public IEnumerator Countdown()
    {
        int secondsLeft = time;
        while (true)
        {
            while (pauseCountdown)
            {
                yield return new WaitForEndOfFrame();
            }

            countdownText.text = secondsLeft.ToString();

            yield return new WaitForSeconds(1);
            secondsLeft--;

            if (secondsLeft < 0)
            {
                CountdownStop();
                StartCoroutine(NextPlayer(false));
            }
        }
    }

    public void UpdateActionsLeftText()
    {
        // Shown as actions left over the tank's total, e.g. "1/3".
        actionsLeftText.text = actionsLeftCurrent + "/" + GetActionsCountCurrentPlayer();
    }

    private void UpdateWallAndBonusColor()
    {
        uiControl.wallMaterial.color = players[currentPlayerIndex].GetComponent<TankScript>().color;
        var bonusColor = players[currentPlayerIndex].GetComponent<TankScript>().color;
        // The bonus material takes the current tank's color at 0.45 alpha.
        bonusColor.a = 0.45f;
        uiControl.bonusMaterial.color = bonusColor;
    }

    private int GetActionsCountCurrentPlayer()
    {
        return uiControl.currentPlayer.GetComponent<TankScript>().actionsCount;
    }

    public void CountdownStop()
    {
        // Clearing the pause here means a timer started later is never frozen by an earlier pause.
        pauseCountdown = false;

        if (countdown != null)
        {
            StopCoroutine(countdown);
        }
    }

    public void CountdownStart()
    {
        CountdownStop();

        pauseCountdown = false;
        countdown = StartCoroutine(Countdown());
    }

    public void CountdownPause()
    {
        pauseCountdown = true;
    }

    public void CountdownResume()
    {
        pauseCountdown = false;
    }

    /// <summary>
    /// Every reset also restarts the countdown, so a tank whose actions are refilled gets full time
    /// again.
    /// </summary>
    public void ResetActionsCount()
    {
        CountdownStop();

        actionsLeftCurrent = GetActionsCountCurrentPlayer();
        CountdownStart();
    }

    /// <summary>
    /// Only acts during a pending switch: it marks the switch to be abandoned after its wait and
    /// gives the same tank a fresh timer.
    /// </summary>
    public void InterruptNextPlayerIfPending()
    {
        if (isNextPlayerPending)
        {
            isNextPlayerPending = false;
            interruptNextPlayer = true;
            CountdownStart();
        }
    }

    private void CreateBonusCube()
    {
        // Uses the same ranges as BonusCube.MoveRandom: x in -25..24 and z in -44..35, at height
        // 1.
        Instantiate(bonusCube,
            new Vector3(random.Next(50) - 25, 1, random.Next(80) - 44),
            Quaternion.identity);
    }

    private bool AnyNotDestroyedPlayersLeft()
    {
        foreach (var player in players)
        {
            if (player.GetComponent<TankScript>().isDestroyed == false)
            {
                return true;
            }
        }

        return false;
    }

    private int PlayersLeftCount()
    {
        int count = 0;

        foreach (var player in players)
        {
            if (player.GetComponent<TankScript>().isDestroyed == false)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Lowers every wall and destroyable wall by 2.5 units; the flag makes repeat calls do nothing,
    /// and ShowWalls, called at each switch, raises them again.
    /// </summary>
    public void HideWalls()
    {
        if (hideWalls)
            return;

        hideWalls = true;

        GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
        foreach (var wall in walls)
        {
            wall.transform.Translate(new Vector3(0, -2.5f, 0));
        }

        GameObject[] destroyableWalls = GameObject.FindGameObjectsWithTag("Destroyable Wall");
        foreach (var wall in destroyableWalls)
        {
            wall.transform.Translate(new Vector3(0, -2.5f, 0));
        }
    }

    public void ShowWalls()
    {
        if (!hideWalls)
            return;

        hideWalls = false;

        GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
        foreach (var wall in walls)
        {
            wall.transform.Translate(new Vector3(0, 2.5f, 0));
        }

        GameObject[] destroyableWalls = GameObject.FindGameObjectsWithTag("Destroyable Wall");
        foreach (var wall in destroyableWalls)
        {
            wall.transform.Translate(new Vector3(0, 2.5f, 0));
        }
    }
}
