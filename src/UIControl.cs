using UnityEngine;
using UnityEngine.UI;

public class UIControl : MonoBehaviour {
    [HideInInspector]
    public Slider forwardPowerSlider;              // GameObject of the slider of forward power
    [HideInInspector]
    public Text forwardPowerText;                  // GameObject of the text of forward power

    [HideInInspector]
    public GameObject forwardPrompt;               // GameObject of the forward prompt
    [HideInInspector]
    public CompassScript turnTankCompass;          // Compass of turn tank's body
    [HideInInspector]
    public Text turnTankText;                      // GameObject of the text of turn tank's body

    [HideInInspector]
    public GameObject turnTankPrompt;              // GameObject of the turn tank's body prompt
    [HideInInspector]
    public CompassScript turnTurretCompass;        // Compass of turn turret
    [HideInInspector]
    public Text turnTurretText;                    // GameObject of the text of turn turret

    [HideInInspector]
    public GameObject turnTurretPrompt;            // GameObject of the turn turret prompt
    [HideInInspector]
    public Image overlay;                          // GameObject of the screen overlay

    [HideInInspector]
    public GameObject currentPlayer;               // GameObject of the player whose turn it is

    private GamePlayScript gamePlayScript;
    [HideInInspector]
    public GameObject playersCam;                  // Players cam GameObject

    public GameObject bonusCube;                   // BonusCube object stored to create new ones

    // Bonus materials
    public Material wallMaterial;                  // Wall material with proper texture
    public Material bonusMaterial;                 // Bonus cube material with proper texture

    // Use this for initialization
    void OnEnable () {
        forwardPrompt = GameObject.Find("Canvas").transform.FindChild("ForwardPrompt").gameObject;
        forwardPowerText = forwardPrompt.transform.FindChild("ForwardPowerText").GetComponent<Text>();
        forwardPowerSlider = forwardPrompt.transform.FindChild("ForwardPowerSlider").GetComponent<Slider>();

        turnTankPrompt = GameObject.Find("Canvas").transform.FindChild("TurnTankPrompt").gameObject;
        turnTankText = turnTankPrompt.transform.FindChild("TurnTankText").GetComponent<Text>();
        turnTankCompass = turnTankPrompt.transform.FindChild("Compass").GetComponent<CompassScript>();

        turnTurretPrompt = GameObject.Find("Canvas").transform.FindChild("TurnTurretPrompt").gameObject;
        turnTurretText = turnTurretPrompt.transform.FindChild("TurnTurretText").GetComponent<Text>();
        turnTurretCompass = turnTurretPrompt.transform.FindChild("Compass").GetComponent<CompassScript>();

        overlay = GameObject.Find("Canvas").transform.FindChild("Overlay").GetComponent<Image>();

        // The texts are filled as soon as the prompt references exist. gamePlayScript is assigned
        // after this, so these text updates must not use it.
        UpdateAllTexts();

        gamePlayScript = GameObject.Find("Control").GetComponent<GamePlayScript>();
    }

    /// <summary>
    /// Hides all prompt GameObjects
    /// </summary>
    private void HideAllPrompts() {
        HideForwardPrompt();
        HideTurnTankPrompt();
        HideTurnTurretPrompt();
    }

    /// <summary>
    /// Updates all texts GameObjects to match the values
    /// </summary>
    private void UpdateAllTexts() {
        UpdateForwardPowerText();
        UpdateTurnTankText();
        UpdateTurnTurretText();
    }

    /// <summary>
    /// Updates text for the forward power
    /// </summary>
    public void UpdateForwardPowerText() {
        forwardPowerText.text = "Forward power: " + forwardPowerSlider.value.ToString();
    }

    /// <summary>
    /// Updates text for the turn tank
    /// </summary>
    public void UpdateTurnTankText() {
        turnTankText.text = "Turn tank to absolute direction: " + turnTankCompass.GetDirection().ToString();
    }

    /// <summary>
    /// Updates text for the turn turret
    /// </summary>
    public void UpdateTurnTurretText() {
        turnTurretText.text = "Turn turret to absolute direction: " + turnTurretCompass.GetDirection().ToString();
    }

    /// <summary>
    /// Shows forward prompt
    /// </summary>
    public void ShowForwardPrompt() {
        // Only one prompt is open at a time, since opening any prompt first hides all the others.
        HideAllPrompts();
        forwardPrompt.SetActive(true);
    }

    /// <summary>
    /// Shows turn tank prompt
    /// </summary>
    public void ShowTurnTankPrompt() {
        HideAllPrompts();
        turnTankPrompt.SetActive(true);

        // An opened turn prompt starts from the current tank's last chosen values instead of the
        // previous player's.
        SetUIValuesToLastPlayers();
    }

    /// <summary>
    /// Shows turn turret prompt
    /// </summary>
    public void ShowTurnTurretPrompt() {
        HideAllPrompts();
        turnTurretPrompt.SetActive(true);

        SetUIValuesToLastPlayers();
    }

    /// <summary>
    /// Hides forward prompt game object
    /// </summary>
    public void HideForwardPrompt() {
        forwardPrompt.SetActive(false);
    }

    /// <summary>
    /// Hides turn tank prompt game object
    /// </summary>
    public void HideTurnTankPrompt() {
        turnTankPrompt.SetActive(false);
    }

    /// <summary>
    /// Hides turn turret prompt game object
    /// </summary>
    public void HideTurnTurretPrompt() {
        turnTurretPrompt.SetActive(false);
    }

    /// <summary>
    /// Switches visibility of forward prompt game object
    /// </summary>
    public void SwitchForwardPrompt() {
        if (forwardPrompt.activeSelf) {
            HideForwardPrompt();
        } else {
            ShowForwardPrompt();
        }
    }

    /// <summary>
    /// Switches visibility of turn tank prompt game object
    /// </summary>
    public void SwitchTurnTankPrompt() {
        if (turnTankPrompt.activeSelf) {
            HideTurnTankPrompt();
        } else {
            ShowTurnTankPrompt();
        }
    }

    /// <summary>
    /// Switches visibility of turn turret prompt game object
    /// </summary>
    public void SwitchTurnTurretPrompt() {
        if (turnTurretPrompt.activeSelf) {
            HideTurnTurretPrompt();
        } else {
            ShowTurnTurretPrompt();
        }
    }

    /// <summary>
    /// Switches cam view to global/local mode
    /// </summary>
    public void SwitchCamView() {
        // Switching the view also snaps the camera yaw to the current turret heading, so it starts
        // out looking along the barrel.
        playersCam.SetActive(!playersCam.activeSelf);

        playersCam.transform.rotation = Quaternion.Euler(new Vector3(playersCam.transform.rotation.eulerAngles.x, currentPlayer.transform.FindChild("Turret").rotation.eulerAngles.y, playersCam.transform.rotation.eulerAngles.z));
    }

    /// <summary>
    /// Click on OK Button in Forward prompt
    /// </summary>
    public void ForwardButtonOK() {
        // The tank receives the slider value, which Forward expects in the range [-10, 15].
        currentPlayer.GetComponent<TankScript>().Forward(forwardPowerSlider.value);
        // The flag is set at once so that the current frame already counts as busy. Update
        // recomputes it on every frame afterward.
        currentPlayer.GetComponent<TankScript>().isMoving = true;

        HideForwardPrompt();
        // The prompt is hidden before the action is counted, because that count may end the turn.
        gamePlayScript.PlayerPerformedAction();
    }

    /// <summary>
    /// Click on OK Button in TurnTank prompt
    /// </summary>
    public void TurnTankButtonOK() {
        currentPlayer.GetComponent<TankScript>().TurnTank(turnTankCompass.GetDirection());
        currentPlayer.GetComponent<TankScript>().isMoving = true;

        HideTurnTankPrompt();
        gamePlayScript.PlayerPerformedAction();
    }

    /// <summary>
    /// Click on OK Button in TurnTurret prompt
    /// </summary>
    public void TurnTurretButtonOK() {
        currentPlayer.GetComponent<TankScript>().TurnTurret(turnTurretCompass.GetDirection());
        currentPlayer.GetComponent<TankScript>().isMoving = true;

        HideTurnTurretPrompt();
        gamePlayScript.PlayerPerformedAction();
    }

    /// <summary>
    /// Click on Fire Button
    /// </summary>
    public void FireButton() {
        // Fire acts immediately and has no confirmation prompt, so any open prompt is closed
        // first.
        HideAllPrompts();
        currentPlayer.GetComponent<TankScript>().Fire();
        currentPlayer.GetComponent<TankScript>().isMoving = true;

        gamePlayScript.PlayerPerformedAction();
    }

    /// <summary>
    /// Lowers forward power by one
    /// </summary>
    public void LowerForwardPower() {
        // The slider clamps the value to its own range. Its text refreshes only through
        // UpdateForwardPowerText.
        forwardPowerSlider.value--;
    }

    /// <summary>
    /// Raises forward power by one
    /// </summary>
    public void HigherForwardPower() {
        forwardPowerSlider.value++;
    }

    /// <summary>
    /// Lowers turn tank direction by one degree
    /// </summary>
    public void LowerTurnTank() {
        turnTankCompass.SetDirection(turnTankCompass.GetDirection() - 1);
        UpdateTurnTankText();
    }

    /// <summary>
    /// Raises turn tank direction by one degree
    /// </summary>
    public void HigherTurnTank() {
        turnTankCompass.SetDirection(turnTankCompass.GetDirection() + 1);
        UpdateTurnTankText();
    }

    /// <summary>
    /// Lowers turn turret direction by one degree
    /// </summary>
    public void LowerTurnTurret() {
        turnTurretCompass.SetDirection(turnTurretCompass.GetDirection() - 1);
        UpdateTurnTurretText();
    }

    /// <summary>
    /// Raises turn turret direction by one degree
    /// </summary>
    public void HigherTurnTurret() {
        turnTurretCompass.SetDirection(turnTurretCompass.GetDirection() + 1);
        UpdateTurnTurretText();
    }

    /// <summary>
    /// Sets UI Sliders values to the last set by player
    /// </summary>
    public void SetUIValuesToLastPlayers() {
        TankScript tankScript = currentPlayer.GetComponent<TankScript>();
        forwardPowerSlider.value = tankScript.lastSpeed;
        turnTankCompass.SetDirection(tankScript.lastTankDirection);
        turnTurretCompass.SetDirection(tankScript.lastTurretDirection);
        // The compass arrows are rotated directly, because SetDirection alone is not relied on to
        // move them.
        turnTankCompass.gameObject.transform.FindChild("Arrow").transform.rotation = Quaternion.Euler(new Vector3(0, 0, tankScript.lastTankDirection));
        turnTurretCompass.gameObject.transform.FindChild("Arrow").transform.rotation = Quaternion.Euler(new Vector3(0, 0, tankScript.lastTurretDirection));
        UpdateAllTexts();
    }

    /// <summary>
    /// Countdown overlay hide
    /// </summary>
    public void OverlayHide() {
        overlay.gameObject.SetActive(false);
        // Hiding the overlay is what starts the turn countdown, so the overlay must be dismissed
        // before every turn.
        gamePlayScript.CountdownStart();
    }

    /// <summary>
    /// Countdown overlay show
    /// </summary>
    public void OverlayShow() {
        overlay.gameObject.SetActive(true);
        // Showing the overlay also hides all prompts, so input from the previous player's turn
        // cannot carry into the next turn.
        HideAllPrompts();
    }

    /// <summary>
    /// Enable all buttons. Should be after every round
    /// </summary>
    public void EnableAllButtons() {
        Transform holder = GameObject.Find("Canvas").transform.FindChild("Side HUD");
        holder.FindChild("BtnForward").GetComponent<Button>().interactable = true;
        holder.FindChild("BtnFire").GetComponent<Button>().interactable = true;
        holder.FindChild("BtnTurnTurret").GetComponent<Button>().interactable = true;
        holder.FindChild("BtnTurnTank").GetComponent<Button>().interactable = true;
        holder.FindChild("BtnSwitchCam").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Disables all buttons. Eg: when bonus panel is shown
    /// </summary>
    public void DisableAllButtons() {
        Transform holder = GameObject.Find("Canvas").transform.FindChild("Side HUD");
        holder.FindChild("BtnForward").GetComponent<Button>().interactable = false;
        holder.FindChild("BtnFire").GetComponent<Button>().interactable = false;
        holder.FindChild("BtnTurnTurret").GetComponent<Button>().interactable = false;
        holder.FindChild("BtnTurnTank").GetComponent<Button>().interactable = false;
        holder.FindChild("BtnSwitchCam").GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Disables fire button
    /// </summary>
    public void DisableFireButton() {
        Transform holder = GameObject.Find("Canvas").transform.FindChild("Side HUD");
        holder.FindChild("BtnFire").GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Show back to menu prompt
    /// </summary>
    public void BackToMenuShow() {
        GameObject.Find("Canvas").transform.FindChild("ExitConfirm").gameObject.SetActive(true);
    }

    /// <summary>
    /// Hide back to menu prompt
    /// </summary>
    public void BackToMenuHide() {
        GameObject.Find("Canvas").transform.FindChild("ExitConfirm").gameObject.SetActive(false);
    }

    /// <summary>
    /// Load Level with name Menu
    /// </summary>
    public void GoToMenu() {
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// Shows bonus with given name and description
    /// </summary>
    /// <param name="bonusName">Name of the bonus</param>
    /// <param name="bonusDescription">Bonus description of what it does</param>
    public void ShowBonusPanel(string bonusName, string bonusDescription) {
        // The turn countdown stays paused while the panel is open, and it resumes only through
        // HideBonusPanel.
        gamePlayScript.CountdownPause();                // Pauses the countdown of turn

        Transform bonusPanelHolder = GameObject.Find("Canvas").transform.FindChild("BonusPanel").transform;
        bonusPanelHolder.FindChild("BonusName").GetComponent<Text>().text = bonusName;
        bonusPanelHolder.FindChild("BonusDesc").GetComponent<Text>().text = bonusDescription;
        DisableAllButtons();            // Disables all buttons
        bonusPanelHolder.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides bonus panel and data
    /// </summary>
    public void HideBonusPanel() {
        // HideBonusPanel enables every button, including Fire, so any Fire disable made before the
        // bonus is lost.
        EnableAllButtons();                // Enables all buttons
        gamePlayScript.CountdownResume();       // Resumes the countdown of turn

        GameObject.Find("Canvas").transform.FindChild("BonusPanel").gameObject.SetActive(false);
    }

    /// <summary>
    /// Is Bonus Panel shown
    /// </summary>
    /// <returns>True if shown, false otherwise</returns>
    public bool IsBonusPanelShown() {
        return GameObject.Find("Canvas").transform.FindChild("BonusPanel").gameObject.activeSelf;
    }
}
