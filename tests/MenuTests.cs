/*
 * Tests of the menu scene: map strip layout, player-count filters, dragging and swiping the strip,
 * and the map, settings and escape actions, each checked through the host's output and the scene's
 * objects.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    private static readonly string[] Maps = { "map2.01", "map2.02", "map2.03", "map4.01", "map4.02", "map4.03", "map6.01", "map6.02", "map6.03" };

    [Fact]
    public void OpensWithTheVersionAndAllNineMapsFromTheCentre()
    {
        var screen = Do("show");

        Assert.Contains("Version \"v1.0.0\"", screen);
        for (var i = 0; i < Maps.Length; i++)
        {
            // Slot i sits at x = 400 + 210 i, so map2.01 is centred at 400 and map6.03 at 2080.
            Assert.Contains($"{Maps[i]} on at ({400 + 210 * i}, 240, 0)", screen);
        }
    }

    [Fact]
    public void FilterShowsOnlyItsGroupAndIsSwitchedOff()
    {
        var screen = Do("click Btn4Players", "show");

        Assert.DoesNotContain("map2.0", screen);
        Assert.DoesNotContain("map6.0", screen);
        Assert.Contains("map4.01 on at (400, 240, 0)", screen);
        // Filtered, the three 4-player maps take slots 0 to 2: map4.03 sits at 400 + 2 × 210 =
        // 820.
        Assert.Contains("map4.03 on at (820, 240, 0)", screen);
        Assert.False(On("Btn4Players"));
        Assert.True(On("BtnAllMaps") && On("Btn2Players") && On("Btn6Players"));

        Do("click BtnAllMaps");
        Assert.All(Maps, map => Assert.NotNull(GameObject.Find(map)));
        Assert.False(On("BtnAllMaps"));
    }

    [Fact]
    public void DragMovesTheStripAndASwipeCarriesItOnSlowingDown()
    {
        Do("drag 600 240 300 240 10");
        Assert.Equal(100, X("map2.01"));
        Assert.False(On("map2.01"));

        Do("wait 10");
        var first = 100 - X("map2.01");
        Do("wait 10");
        // first is the glide over the first 10 waits and second the glide over the next 10. A
        // slowing swipe gives first > second > 0.
        var second = 100 - first - X("map2.01");
        Assert.True(first > second && second > 0, $"{first} then {second}");
    }

    [Fact]
    public void StripIsHeldAtBothEnds()
    {
        Do("drag 300 240 600 240 10", "wait 30");
        Assert.Equal(400, X("map2.01"));

        Do("drag 700 240 100 240 5", "wait 300");
        // A hard swipe left ends with the last map held at the centre, within one pixel.
        Assert.InRange(X("map6.03"), 400, 401);
    }

    [Fact]
    public void MovementUnderTenPixelsIsNoSwipe()
    {
        Do("drag 600 240 592 240 10", "wait 30");

        // An 8 px drag moves the strip exactly 8 px, from 400 to 392, with no glide after it.
        Assert.Equal(392, X("map2.01"));
    }

    [Fact]
    public void MapButtonSendsRunMapAndLoadsTheMap()
    {
        var output = Do("click map2.02");

        Assert.Contains("analytics RunMap mapName=map2.02 enableBonuses=False\nscene map2.02\nscene HUD", output);
        Assert.NotNull(GameObject.Find("Tank 2"));
    }

    [Fact]
    public void SettingsButtonOpensSettings()
    {
        Assert.Contains("scene Settings", Do("click BtnSettings"));
        Assert.NotNull(GameObject.Find("TurnsCountSlider"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Assert.Contains("quit", Do("key Escape"));
        Assert.True(Engine.quit);
    }
}
