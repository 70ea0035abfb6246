/*
 * Settings screen that loads actions per turn, seconds per turn and bonus mode from PlayerPrefs,
 * writes each slider value back as it changes, and saves and returns to the menu on Escape. The
 * two mode buttons work as a pair: the button for the active mode is the one made non-interactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsControl : MonoBehaviour
{
    public Slider turnsCountSlider;

    public Text turnsCountText;

    public Slider secondsSlider;

    public Text secondsText;

    public Button modeClassicBtn, modeSpecialBtn;

    public GameObject specialModeNA;

    public InputField specialModeKey;

    // Use this for initialization
    void Start ()
    {
        turnsCountSlider.value = PlayerPrefs.GetFloat("TurnsCount", 2);
        secondsSlider.value = PlayerPrefs.GetFloat("SecondsPerRound", 45);
        // Bonuses stay off by default; when they are already on, the panel showing special mode as
        // unavailable is hidden.
        if (PlayerPrefs.GetInt("EnableBonuses", 0) == 0)
        {
            BonusesOff();
        }
        else
        {
            BonusesOn();
            specialModeNA.SetActive(false);
        }
        UpdateTurnsCount();
        UpdateSeconds();
    }

    public void UpdateTurnsCount()
    {
        turnsCountText.text = "Actions per turn: " + turnsCountSlider.value;
        PlayerPrefs.SetFloat("TurnsCount", turnsCountSlider.value);
    }

    public void UpdateSeconds()
    {
        secondsText.text = "Seconds per turn: " + secondsSlider.value;
        PlayerPrefs.SetFloat("SecondsPerRound", secondsSlider.value);
    }

    void Update ()
    {
        // GetKey is true on every frame the key is held, so the prefs are saved before the scene
        // changes.
        if (Input.GetKey(KeyCode.Escape))
        {
            PlayerPrefs.Save();
            Application.LoadLevel("Menu");
        }
    }

    public void BonusesOff()
    {
        PlayerPrefs.SetInt("EnableBonuses", 0);
        modeClassicBtn.interactable = false;
        modeSpecialBtn.interactable = true;
    }

    public void BonusesOn()
    {
        PlayerPrefs.SetInt("EnableBonuses", 1);
        modeClassicBtn.interactable = true;
        modeSpecialBtn.interactable = false;
    }

    /// <summary>
    /// Special mode turns on only when the typed text matches a fixed key exactly; any other text
    /// changes nothing.
    /// </summary>
    public void ValidateSpecialModeKey()
    {
        if (specialModeKey.text == "harakiwi")
        {
            BonusesOn();
            specialModeNA.SetActive(false);
        }
    }
}
