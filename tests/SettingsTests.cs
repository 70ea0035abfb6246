/*
 * Each test plays a fresh run with the settings screen already open. It moves sliders, types and
 * clicks, then reads the shown texts and stored PlayerPrefs. Some tests go on to start a match to
 * check that the saved values reach the game.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : Play
{
    /// <summary>
    /// Runs after the base constructor has started the program, so every test begins on the
    /// settings screen.
    /// </summary>
    public SettingsTests() => Do("click BtnSettings");

    [Fact]
    public void ActionsPerTurnAreShownSavedAndGivenToEachTank()
    {
        Do("slide TurnsCountSlider 3");
        Assert.Equal("Actions per turn: 3", Text("TurnsCountText"));
        Assert.Equal(3, PlayerPrefs.GetFloat("TurnsCount", 0));

        // The four-player map should give every tank the saved value of 3.
        Do("key Escape", "click Btn4Players", "click map4.01");
        Assert.Equal("3/3", Text("ActionsLeft"));
        Assert.All(new[] { "Tank 1", "Tank 2", "Tank 3", "Tank 4" }, tank => Assert.Equal(3, Get<TankScript>(tank).actionsCount));
    }

    [Fact]
    public void SecondsPerTurnAreShownSavedAndStartTheClock()
    {
        Do("slide SecondsSlider 20");
        Assert.Equal("Seconds per turn: 20", Text("SecondsText"));
        Assert.Equal(20, PlayerPrefs.GetFloat("SecondsPerRound", 0));

        Do("key Escape", "click map2.01", "click Button");
        Assert.Equal("20", Text("TimeLimit"));
        // The wait should let the clock fall by one from its starting 20.
        Do("wait 30");
        Assert.Equal("19", Text("TimeLimit"));
    }

    [Fact]
    public void SpecialModeStaysLocked()
    {
        Assert.False(On("ModeClassic"));
        Assert.Contains("ModeClassic is off", Do("click ModeClassic"));
        Assert.Contains("ModeSpecial is covered by SpecialModeNA", Do("click ModeSpecial"));

        Do("type SpecialModeKey not-the-key");
        Assert.NotNull(GameObject.Find("SpecialModeNA"));
        // The default of -1 separates a stored 0 from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("EnableBonuses", -1));
        Assert.False(On("ModeClassic"));
    }

    [Fact]
    public void EscapeSavesAndGoesBackToTheMenu()
    {
        Do("slide SecondsSlider 30");

        // Do returns only what this call printed, so the menu line must come from Escape.
        Assert.Contains("scene Menu", Do("key Escape"));
        Assert.NotNull(GameObject.Find("map2.01"));
        Do("click BtnSettings");
        Assert.Equal("Seconds per turn: 30", Text("SecondsText"));
    }
}
