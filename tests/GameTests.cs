// One test a job, through the example's scene; the engine stand-in keeps its scene in static
// state, so all run in this one class, one after another.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Rituals = GameManager.Rituals;

/// <summary>
/// xUnit makes a new instance for each test, so each test gets a fresh log and, through Scene's
/// constructor, a fresh scene.
/// </summary>
public class GameTests {
    readonly StringWriter log = new StringWriter();
    readonly Scene scene;

    public GameTests() {
        // The game's Debug.Log lines land in this writer, which Order parses.
        Console.SetOut(log);
        scene = new Scene();
    }

    void Click(Rituals ritual, int floor = 0) {
        // Ritual index i sits at screen x 2 + 2i, and floor k, counted up from the bottom floor at
        // y 0, sits at screen y 1 + 4k. For example, Shower on floor 0 is "click 2 1".
        scene.Run("click " + (2 + 2 * (int)ritual) + " " + (1 + 4 * floor));
    }

    void ClickDoor() {
        scene.Run("click 20 1");
    }

    /// <summary>Four picks that can't win, TV never being in the hidden order, then the door.</summary>
    void FailATry() {
        foreach (var ritual in new[] { Rituals.TV, Rituals.Shower, Rituals.Groom, Rituals.Dress })
            Click(ritual);
        ClickDoor();
    }

    /// <summary>The hidden order, from the game's own log lines.</summary>
    Rituals[] Order() {
        // Substring(17) drops the 17-character prefix and Trim drops the line end. The whole log
        // is read, so the result is one order only while a single start has logged one.
        return log.ToString().Split('\n').Where(l => l.StartsWith("MasterList Item: "))
            .Select(l => Enum.Parse<Rituals>(l.Substring(17).Trim())).ToArray();
    }

    static string[] Materials(params UnityEngine.UI.Image[] images) {
        // A missing material gives null, so an untouched row equals new string[4].
        return images.Select(i => i.material?.name).ToArray();
    }

    static string[] Steps(GameObject floor) {
        var steps = floor.GetComponent<StepImaging>();
        return Materials(steps.ritual1, steps.ritual2, steps.ritual3, steps.ritual4);
    }

    static string[] Scores(GameObject floor) {
        var scores = floor.GetComponent<ScoreImaging>();
        return Materials(scores.ritual1, scores.ritual2, scores.ritual3, scores.ritual4);
    }

    [Fact]
    public void StartBuildsTheHouseAndTheStartButtonHidesAnOrder() {
        Assert.Equal(0f, Scene.Floors().Single().transform.position.y);
        Assert.Equal(3f, Scene.Roof().transform.position.y);
        Assert.True(scene.introCam.enabled);
        Assert.False(scene.gameCam.enabled);

        scene.Run("start");

        Assert.False(scene.introCam.enabled);
        Assert.True(scene.gameCam.enabled);
        // With the intro gone, Run ignores a second start, so the log still holds just four names.
        scene.Run("start");
        var order = Order();
        Assert.Equal(4, order.Length);
        Assert.Equal(4, order.Distinct().Count());
        Assert.All(order, r => Assert.InRange(r, Rituals.Shower, Rituals.Email));
    }

    [Fact]
    public void AClickPicksARitualOnceAndAtMostFour() {
        scene.Run("start");
        Click(Rituals.Shower);
        // The first pick turns the first step grey and moves the player to the clicked object's x,
        // 2, at z 1.5.
        Assert.Equal(new[] { "grey", "green", "green", "green" }, Steps(Scene.Floors()[0]));
        Assert.Equal("(2.0, 1.0, 1.5)", scene.player.transform.position.ToString());

        // A repeated pick, and the door before four picks, change nothing: the steps stay and
        // there is still one floor.
        Click(Rituals.Shower);
        ClickDoor();
        Assert.Equal(new[] { "grey", "green", "green", "green" }, Steps(Scene.Floors().Single()));

        Click(Rituals.Groom);
        Click(Rituals.Dress);
        Click(Rituals.Pet);
        // TV is a fifth pick, so the steps stay all grey and the player stays at the fourth pick,
        // Pet at x 8.
        Click(Rituals.TV);
        Assert.Equal(new[] { "grey", "grey", "grey", "grey" }, Steps(Scene.Floors()[0]));
        Assert.Equal("(8.0, 1.0, 1.5)", scene.player.transform.position.ToString());
    }

    [Fact]
    public void TheDoorScoresTheTryAndStacksItAboveAFreshFloor() {
        scene.Run("start");
        var order = Order();
        // Scored against the hidden order: order[0] in its place is green; order[2] and order[1]
        // in other slots are orange; TV, never in the order, is red.
        foreach (var ritual in new[] { order[0], order[2], Rituals.TV, order[1] })
            Click(ritual);
        ClickDoor();

        var floors = Scene.Floors();
        // The scored floor moves up to y 4 above a fresh floor at 0, and the roof goes from 3 to
        // 7.
        Assert.Equal(new[] { 4f, 0f }, floors.Select(f => f.transform.position.y));
        Assert.Equal(new[] { "green", "orange", "red", "orange" }, Scores(floors[0]));
        Assert.Equal(new string[4], Scores(floors[1]));
        Assert.Equal(7f, Scene.Roof().transform.position.y);
        Assert.Equal("(0.0, 1.0, 1.5)", scene.player.transform.position.ToString());

        // Pointing at and clicking the scored floor's Shower shows no label there and leaves the
        // fresh floor's steps green; only a click on floor 0 picks.
        scene.Run("point 2 5");
        Click(Rituals.Shower, 1);
        Assert.All(Scene.Rituals(floors[0]), r => Assert.False(r.GetComponentInChildren<Canvas>().enabled));
        Assert.Equal(new[] { "green", "green", "green", "green" }, Steps(floors[1]));

        Click(Rituals.Shower);
        Assert.Equal(new[] { "grey", "green", "green", "green" }, Steps(floors[1]));
    }

    [Fact]
    public void FourCorrectPicksWinAndClearTheHistory() {
        scene.Run("start");
        // A failed try comes first, so the win must also clear a stacked floor.
        FailATry();
        foreach (var ritual in Order())
            Click(ritual);
        ClickDoor();
        // The win returns to the intro with one floor and the roof at 3.
        Assert.True(scene.introCam.enabled);
        Assert.False(scene.gameCam.enabled);
        Assert.Equal(0f, Scene.Floors().Single().transform.position.y);
        Assert.Equal(3f, Scene.Roof().transform.position.y);

        scene.Run("start");
        FailATry();
        // After a new failed try there are two floors, not three: the earlier history is gone.
        Assert.Equal(new[] { 4f, 0f }, Scene.Floors().Select(f => f.transform.position.y));
        Assert.Equal(7f, Scene.Roof().transform.position.y);
    }

    [Fact]
    public void ResetPutsTheStepsBack() {
        scene.Run("start");
        Click(Rituals.Shower);
        Click(Rituals.Groom);
        // Reset makes all four steps green again; later picks count from the first step, and
        // Shower, picked before the reset, can be picked again.
        scene.Run("reset");
        Assert.Equal(new[] { "green", "green", "green", "green" }, Steps(Scene.Floors()[0]));

        Click(Rituals.Pet);
        Assert.Equal(new[] { "grey", "green", "green", "green" }, Steps(Scene.Floors()[0]));
        Click(Rituals.Email);
        Click(Rituals.Shower);
        Click(Rituals.Groom);
        Assert.Equal(new[] { "grey", "grey", "grey", "grey" }, Steps(Scene.Floors()[0]));
        Assert.Equal("(4.0, 1.0, 1.5)", scene.player.transform.position.ToString());
    }

    [Fact]
    public void ThePlayersLightSwitchesOnInTheTriggerBox() {
        scene.Run("start");
        // Shower at x 2 leaves the player outside the switch's box at x 12; Coffee puts the player
        // inside it.
        Click(Rituals.Shower);
        Assert.False(scene.player.GetComponent<Light>().enabled);
        Click(Rituals.Coffee);
        Assert.True(scene.player.GetComponent<Light>().enabled);
    }

    [Fact]
    public void TheLabelShowsWhileThePointerIsOverItsObject() {
        scene.Run("start");
        var coffee = Scene.Rituals(Scene.Floors()[0])[(int)Rituals.Coffee];
        scene.Run("point 12 1");
        Assert.True(coffee.GetComponentInChildren<Canvas>().enabled);
        // Moving the pointer to x 0 sends OnMouseExit to the coffee object, whose label then goes
        // off.
        scene.Run("point 0 1");
        Assert.False(coffee.GetComponentInChildren<Canvas>().enabled);
    }
}
