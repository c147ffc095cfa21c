// The example's scene, not part of the game: it builds and wires what the Unity editor's scene
// holds, runs the example's commands a frame each and tells what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Scene {
    public const string Commands = "commands: start, reset, click X Y, point X Y";
    public readonly GameManager gameManager;
    public readonly MouseSelection mouseSelection;
    public readonly GameObject player;
    public readonly Camera introCam, gameCam;

    public Scene() {
        // Without this, objects of an earlier Scene would still be found by tag and still get
        // frames. Each test builds its own Scene.
        Host.Clear();
        introCam = new GameObject("IntroCamera").AddComponent<Camera>();
        introCam.transform.position = new Vector3(0, 100, -20);
        // Faces the house front: screen point (x, y) is world point (x, y).
        gameCam = new GameObject("GameCamera").AddComponent<Camera>();
        gameCam.transform.position = new Vector3(0, 0, -20);
        // Host.Frame raycasts with the first enabled camera. Until the game camera is enabled, the
        // pointer is seen through the intro camera, whose rays start 100 units higher.
        gameCam.enabled = false;
        // Show and the tests read an Image's colour by its material's name, so these four names
        // are what they print and compare.
        Material green = new Material("green"), orange = new Material("orange"), red = new Material("red"), grey = new Material("grey");

        // One floor: its parts stand in a row, turned to x = 2, 4, ... 16 and the door at 20 when
        // built at Quaternion.Euler(0, 180, 0).
        var floor = new GameObject("Floor") { tag = "BuildingFloor" };
        // All eight Images sit on the floor object itself; only the fields tell the step row from
        // the score row.
        var score = floor.AddComponent<ScoreImaging>();
        score.ritual1 = floor.AddComponent<Image>(); score.ritual2 = floor.AddComponent<Image>();
        score.ritual3 = floor.AddComponent<Image>(); score.ritual4 = floor.AddComponent<Image>();
        score.green = green; score.orange = orange; score.red = red; score.grey = grey;
        var step = floor.AddComponent<StepImaging>();
        step.ritual1 = floor.AddComponent<Image>(); step.ritual2 = floor.AddComponent<Image>();
        step.ritual3 = floor.AddComponent<Image>(); step.ritual4 = floor.AddComponent<Image>();
        step.green = green; step.grey = grey;
        var disableScripts = floor.AddComponent<DisableScripts>();
        // Part i lies at x = -2 - 2i, and the floor's 180° turn about y maps it to 2 + 2i, so
        // Shower (index 0) is clicked at screen point (2, 1). Each part's DisableScripts field is
        // found by the lower-cased enum name. GetField finds only public fields, so each of the
        // first eight names needs such a field.
        foreach (var ritual in RitualNames) {
            var part = Part(floor, ritual, new Vector3(-2 - 2 * Array.IndexOf(RitualNames, ritual), 1, 0));
            part.AddComponent<Collider>();
            part.AddComponent<MouseOverText>();
            // The label Canvas is a child, which Show and the tests reach with
            // GetComponentInChildren.
            Part(part, "Label", part.transform.position).AddComponent<Canvas>();
            typeof(DisableScripts).GetField(ritual.ToLower()).SetValue(disableScripts, part);
        }
        // At x = -20 it turns to 20, the door's screen point.
        Part(floor, "ExitDoor", new Vector3(-20, 1, 0)).AddComponent<Collider>();
        disableScripts.spawnPoint = Part(floor, "SpawnPoint", new Vector3(0, 0, -2));
        // Once out of the scene, floor and roof are only templates: Floors and Roof see just the
        // copies made from them.
        Host.Prefab(floor);
        var roof = new GameObject("Roof") { tag = "Roof" };
        Host.Prefab(roof);

        player = new GameObject("Player") { tag = "player" };
        player.transform.position = new Vector3(0, 1, 1.5f);
        player.AddComponent<NavMeshAgent>();
        player.AddComponent<Collider>();
        player.AddComponent<Light>().enabled = false;
        // Where the player stops in front of the coffee machine.
        var lightSwitch = new GameObject("LightSwitch");
        lightSwitch.transform.position = new Vector3(12, 1, 1.5f);
        // As a trigger, it gets OnTriggerEnter from Host.Frame when another box overlaps it. With
        // both boxes 1 wide, that needs every axis under 1 apart: the player at (12, 1, 1.5)
        // overlaps, but not at (10, 1, 1.5).
        lightSwitch.AddComponent<Collider>().isTrigger = true;
        lightSwitch.AddComponent<LightSwitching>();

        // Turned like the floors, so MouseSelection sends the player behind the clicked object,
        // out of the camera's way.
        var manager = new GameObject("GameManager");
        manager.transform.rotation = Quaternion.Euler(0, 180, 0);
        gameManager = manager.AddComponent<GameManager>();
        gameManager.introCam = introCam;
        gameManager.gameCam = gameCam;
        // The same template serves as both prefabs.
        gameManager.levelPrefab = floor;
        gameManager.startLevelPrefab = floor;
        gameManager.roofPrefab = roof;
        mouseSelection = manager.AddComponent<MouseSelection>();
        mouseSelection.cam = gameCam;
        mouseSelection.player = player;
        mouseSelection.targetPos = new GameObject("Target");
        mouseSelection.gameManagerObject = manager;
        // The templates are out of the scene, so the floor and roof found right after construction
        // come from the scripts' Start and Update calls in this first frame.
        Host.Frame();
    }

    /// <summary>
    /// Order matters: an enum name's index sets its part's place in the row and its field in
    /// Rituals.
    /// </summary>
    public static readonly string[] RitualNames = Enum.GetNames(typeof(GameManager.Rituals)).Take(8).ToArray();

    /// <summary>
    /// The parent is set before the position because the position setter stores the value relative
    /// to the current parent. With the new floor at the origin and unturned, local equals world
    /// here.
    /// </summary>
    static GameObject Part(GameObject parent, string tag, Vector3 position) {
        var part = new GameObject(tag) { tag = tag };
        part.transform.parent = parent.transform;
        part.transform.position = position;
        return part;
    }

    /// <summary>
    /// Highest first, so [0] is the top floor; after one try that is the scored floor at y 4, above
    /// the fresh one at 0.
    /// </summary>
    public static GameObject[] Floors() {
        return GameObject.FindGameObjectsWithTag("BuildingFloor").OrderByDescending(f => f.transform.position.y).ToArray();
    }

    public static GameObject Roof() {
        // Single throws unless exactly one active roof is in the scene.
        return GameObject.FindGameObjectsWithTag("Roof").Single();
    }

    /// <summary>The floor's eight ritual objects, in the Rituals order.</summary>
    public static GameObject[] Rituals(GameObject floor) {
        var disableScripts = floor.GetComponent<DisableScripts>();
        // On a clone, these fields point at the clone's own parts, because Instantiate remaps
        // references inside the copied hierarchy.
        return RitualNames.Select(r => (GameObject)typeof(DisableScripts).GetField(r.ToLower()).GetValue(disableScripts)).ToArray();
    }

    public void Run(string command) {
        // An empty line gives no words, so FirstOrDefault is null and the default case prints the
        // commands.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault()) {
        case "start":
            // The button is the intro's: it can be pressed only while the intro shows.
            if (introCam.enabled)
                gameManager.StartButton();
            break;
        case "reset":
            mouseSelection.ResetTurn();
            break;
        case "click":
        case "point":
            // Both coordinates must be present and parse with invariant culture, or this throws.
            // The point becomes the mouse position for the next frame's raycast.
            Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
            // Host.Frame clears the button at its end, so a click presses for one frame only;
            // point just moves the pointer.
            Input.mouseButtonDown = words[0] == "click";
            break;
        default:
            Console.WriteLine(Commands);
            // An unknown command runs no frame.
            return;
        }
        Host.Frame();
    }

    public string Layout() {
        var floor = Floors()[0];
        // Read from the top floor; every floor is a copy of one template, so the same x values
        // hold on each.
        var parts = Rituals(floor).Append(GameObject.FindGameObjectsWithTag("ExitDoor").Single());
        // Math.Round hides the tiny float error the 180° turn leaves, e.g. Shower, turned from -2
        // to about 2, shows as 2.
        return "screen points: " + string.Join(", ", parts.Select(p => p.tag + " " + Math.Round(p.transform.position.x) + " " + Math.Round(p.transform.position.y)))
            + "; a floor k tries up is 4k higher";
    }

    public string Show() {
        var lines = new List<string> { "camera: " + (gameCam.enabled ? "game" : "intro") };
        foreach (var floor in Floors()) {
            var steps = floor.GetComponent<StepImaging>();
            var scores = floor.GetComponent<ScoreImaging>();
            // A ritual is listed while its label Canvas is enabled.
            var labels = Rituals(floor).Where(r => r.GetComponentInChildren<Canvas>().enabled).Select(r => " label " + r.tag);
            lines.Add("floor y=" + floor.transform.position.y + ": steps " + Colours(steps.ritual1, steps.ritual2, steps.ritual3, steps.ritual4)
                + ", scores " + Colours(scores.ritual1, scores.ritual2, scores.ritual3, scores.ritual4) + string.Concat(labels));
        }
        lines.Add("roof y=" + Roof().transform.position.y);
        lines.Add("player " + player.transform.position + ", light " + (player.GetComponent<Light>().enabled ? "on" : "off"));
        return string.Join("\n", lines);
    }

    static string Colours(params Image[] images) {
        // An Image with no material prints none.
        return string.Join(" ", images.Select(i => i.material == null ? "none" : i.material.name));
    }
}
