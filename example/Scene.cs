// The start: plays Unity's part for the game. It builds the game's one scene in code, as the scene
// file and its inspector would, runs frames of a fixed length and takes the player's actions, one a
// line (see README).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// NGUI's button part: a click (OnClick, from the host) runs what the scene wired to the button.
/// </summary>
public class ClickAction : MonoBehaviour {
    /// <summary>
    /// Scene.Button sets this to the action wired to the button; Do's "click" line reaches it
    /// through SendMessage("OnClick").
    /// </summary>
    public System.Action onClick;

    /// <summary>
    /// Runs only while the button's object is active in the hierarchy, because SendMessage delivers
    /// nothing to an inactive object.
    /// </summary>
    void OnClick() {
        onClick();
    }
}

/// <summary>
/// Builds the level the way a scene file would, then drives it: Start runs the first frame, Do
/// applies one input line and Show renders the screen as text.
/// </summary>
public static class Scene {
    /// <summary>
    /// Each frame advances time by this many seconds, so "wait 1" runs 50 frames.
    /// </summary>
    public const float frame = 0.02f;
    /// <summary>
    /// The restart sprite's LoadLevelOnClickAsync loads this name, and Host.levels maps it to
    /// Build, so a restart rebuilds the same mode.
    /// </summary>
    public const string level = "Game";

    /// <summary>
    /// Every object Make creates, by name. A later object with the same name replaces an earlier
    /// one. Keys are case-sensitive, so "Chooser" (the HUD container) and "chooser" (its button)
    /// stay distinct.
    /// </summary>
    static Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

    /// <summary>
    /// Gives null for a name that was never made. Do relies on this: a null target makes isShown
    /// false, and the line is skipped.
    /// </summary>
    public static GameObject Find(string name) {
        GameObject found;
        return named.TryGetValue(name, out found) ? found : null;
    }

    /// <summary>
    /// A new start of the program in that mode: the level is built and its first frame runs.
    /// </summary>
    public static void Start(GameType mode) {
        // Destroys every object, including ones kept on load, and drops coroutines and any pending
        // load, so a second Start shares nothing with the first.
        Host.Clear();
        // A level load calls this after killing the roots that are not kept on load, which
        // rebuilds the scene in the same mode.
        Host.levels[level] = () => Build(mode);
        Build(mode);
        // The first frame runs Start and then Update on each behaviour that Build left enabled.
        Host.Frame(frame);
    }

    static void Build(GameType mode) {
        // Cleared before building, so Find only ever returns objects from the current build, never
        // destroyed ones from a previous load.
        named.Clear();
        // Each file in Resources/Sounds becomes a clip keyed by its file name. ToDictionary throws
        // on two files with the same name, and the lookups for "go", "tick", "pickup" and "engine"
        // below throw if any of those files is missing.
        var clips = Resources.LoadAll("Sounds").Cast<AudioClip>().ToDictionary(c => c.name);

        // Made inactive so the components added to it get no Awake or OnEnable until every field
        // is wired; they are activated at the end of Build.
        var settingsObject = Make("GameSettings", null, false);
        settingsObject.AddComponent<GameSettings>().controlsType = ControlsType.Simple;
        // The whole tree hangs under this inactive root, so even children made active wait for the
        // root before their behaviours wake.
        var scene = Make("Scene", null, false);
        var managers = Make("Managers", scene);
        var game = managers.AddComponent<EpicGame>();
        var select = managers.AddComponent<EpicSelect>();
        var gameUI = managers.AddComponent<GameUIController>();
        var audio = managers.AddComponent<AudioPlayer>();
        var bestScore = managers.AddComponent<BestScore>();
        // One multiplier per vehicle, in the same order as the three vehicle labels below.
        managers.AddComponent<RewardedVideoController>().itemsRewardMultiplier = new[] { 1f, 1.5f, 2f };
        audio.oneShotSoundsSource = managers.AddComponent<AudioSource>();
        audio.loopSoundSource = managers.AddComponent<AudioSource>();
        // Both sources are listed together. The first plays one-shot sounds and the second the
        // looping sound.
        audio.sources = new[] { audio.oneShotSoundsSource, audio.loopSoundSource };

        // The 3D side: the Player with one model per vehicle, the spawns and the course.
        var player = Make("Player", scene, false);
        player.AddComponent<WaterMoveController>();
        // Do's enter and exit lines pass this collider to the checkpoint or item being touched.
        player.AddComponent<Collider>();
        // One hidden model per vehicle, in the carousel's order; these are handed to EpicSelect as
        // selectItemsModels2.
        var models = Enumerable.Range(0, 3).Select(i => Make("model" + i, player, false)).ToArray();
        foreach (var model in models) {
            model.AddComponent<Animator>();
            model.AddComponent<AnimatorSpeed>();
        }
        var world = Make("World", scene, false);
        var spawns = new[] { Make("spawn0", world), Make("spawn1", world) };
        // The second spawn sits at (200, 0, 100). Rotate(up, 90) turns its forward direction from
        // (0, 0, 1) to (1, 0, 0).
        spawns[1].transform.position = new Vector3(200f, 0f, 100f);
        spawns[1].transform.Rotate(Vector3.up, 90f);
        var course = Make("Course", world);
        var checkpoints = Enumerable.Range(0, 7).Select(i => Make("checkpoint" + i, course)).ToArray();
        for (int i = 0; i < checkpoints.Length; i++) {
            // The seven checkpoints line up ahead of spawn0 at height 3: i = 0 gives z = 40 and i
            // = 6 gives z = 280.
            checkpoints[i].transform.position = new Vector3(0f, 3f, 40f * (i + 1));
            checkpoints[i].AddComponent<Collider>();
        }
        for (int i = 0; i < 3; i++) {
            var item = Make("item" + i, world);
            // The items sit at x = -30, 0 and 30, all at z = 60, between the first and second
            // checkpoints.
            item.transform.position = new Vector3(30f * i - 30f, 0f, 60f);
            item.AddComponent<Collider>();
            item.AddComponent<PickUpItem>();
        }
        var select3D = Make("Select3D", scene);
        var previews = Enumerable.Range(0, 3).Select(i => Make("preview" + i, select3D, false)).ToArray();

        // The menu: the vehicle carousel and the menu's controls chooser.
        var menu = Make("Select", scene);
        string[] vehicles = { "Speedboat", "Jet ski", "Hovercraft" };
        // The labels start hidden and carry the vehicle names. They are passed to EpicSelect as
        // selectItems.
        var items = Enumerable.Range(0, 3).Select(i => Label("vehicle" + i, menu, vehicles[i], false).gameObject).ToArray();
        Button("left", menu, select.SwitchLeft);
        Button("right", menu, select.SwitchRight);
        // Play chains two calls: EpicSelect.Load runs first, then the fly controls open.
        Button("play", menu, () => { select.Load(); gameUI.OpenFlyControlls(); });
        var chooser = managers.AddComponent<ControlsChooser>();
        // Hidden until OpenControlsChooser; its two buttons below can only be clicked while it is
        // shown.
        chooser.controlsContainer = Make("MenuChooser", menu, false);
        Button("controls", menu, chooser.OpenControlsChooser);
        // Each choice both applies the scheme and closes the chooser, so one click is enough.
        Button("menuSimple", chooser.controlsContainer, () => { chooser.SelectSimpleControls(); chooser.CloseControlsChooser(); });
        Button("menuTilt", chooser.controlsContainer, () => { chooser.SelectAcceleration(); chooser.CloseControlsChooser(); });
        Button("soundOff", menu, () => audio.MuteSounds(true));
        Button("soundOn", menu, () => audio.MuteSounds(false));

        // The HUD: dashboard, one container per mode, countdown, arrow and the in-game chooser.
        var hud = Make("Game", scene);
        gameUI.gearLabel = Label("gear", hud);
        gameUI.speedometerSprite = Sprite("needle", hud).transform;
        bestScore.currentScoreLabel = Label("score", hud);
        var fuelHud = Make("FuelHud", hud);
        gameUI.distanceLabel = Label("distance", fuelHud);
        game.fuelSlider = Make("fuel", fuelHud).AddComponent<UISlider>();
        // Set after the slider is added. The stub keeps any value within 0..1.
        game.fuelSlider.value = .9f;
        // Plain named sprites, so Show prints which one each can displays, as "on" or "off".
        game.fuel_On = new Sprite { name = "on" };
        game.fuel_Off = new Sprite { name = "off" };
        game.fuelCountUI = Enumerable.Range(0, 3).Select(i => Sprite("can" + i, fuelHud)).ToArray();
        game.countFuel = 1;
        // One can shown on and two off, which matches countFuel = 1.
        game.fuelCountUI[0].sprite2D = game.fuel_On;
        game.fuelCountUI[1].sprite2D = game.fuel_Off;
        game.fuelCountUI[2].sprite2D = game.fuel_Off;
        Button("jerrycan", fuelHud, game.IncraseFuelValue);
        Button("spare", fuelHud, game.IncraseFuelCount);
        var collectHud = Make("CollectHud", hud);
        game.countPickUpItemsLabel = Label("items", collectHud);
        game.timerDecreaseLabel = Label("timeLeft", collectHud);
        gameUI.buttonTake = Button("take", collectHud, game.PickItem);
        // Hidden at first, so "click take" is skipped until the button is shown again.
        gameUI.buttonTake.SetActive(false);
        var checkpointHud = Make("CheckpointHud", hud);
        game.distanceLabel = Label("toCheckpoint", checkpointHud);
        game.timerIncreaseLabel = Label("time", checkpointHud);
        // Parented to the Player, so the arrow moves and turns with it.
        game.ArrowPointer = Sprite("arrow", player).transform;
        game.countdownSprite = Sprite("countdown", hud);
        game.countdownSprite.gameObject.SetActive(false);
        // The countdown's TweenScale sits on the same hidden sprite as the countdown.
        game.countdownScale = game.countdownSprite.gameObject.AddComponent<TweenScale>();
        gameUI.controlsContainer = Make("Chooser", hud, false);
        Button("chooser", hud, gameUI.OpenControlsChooser);
        Button("simple", gameUI.controlsContainer, () => { gameUI.SelectSimpleControls(); gameUI.CloseControlsChooser(); });
        Button("tilt", gameUI.controlsContainer, () => { gameUI.SelectAcceleration(); gameUI.CloseControlsChooser(); });

        // The touch buttons: both sets drive "Vertical", the simple set steers with "Horizontal".
        gameUI.simpleControls = Make("SimpleControls", scene, false);
        // Each touch button pushes its axis toward the given value while pressed: gas sets +1 and
        // brake sets -1 on "Vertical".
        Touch("gas", gameUI.simpleControls, "Vertical", 1f);
        Touch("brake", gameUI.simpleControls, "Vertical", -1f);
        Touch("steerLeft", gameUI.simpleControls, "Horizontal", -1f);
        Touch("steerRight", gameUI.simpleControls, "Horizontal", 1f);
        gameUI.accelerometerControls = Make("TiltControls", scene, false);
        // The tilt set has no steering buttons. WaterMoveController steers from
        // Input.acceleration.x instead, which the "tilt" line sets.
        Touch("tiltGas", gameUI.accelerometerControls, "Vertical", 1f);
        Touch("tiltBrake", gameUI.accelerometerControls, "Vertical", -1f);

        var end = Make("End", scene, false);
        game.EndGameScoreLabel = Label("endScore", end);
        bestScore.bestScoreLabel = Label("best", end);
        // The restart sprite has no ClickAction. "click restart" sends OnClick to its
        // LoadLevelOnClickAsync instead.
        Sprite("restart", end).gameObject.AddComponent<LoadLevelOnClickAsync>().levelName = level;
        // The label hangs under the scene root, not under Loading, and is wired in as the loading
        // screen's label.
        Make("Loading", scene).AddComponent<LoadingScreen>().label = Label("loading", scene);

        game.gameType = mode;
        game.Player = player;
        game.playerSpawns = spawns;
        game.gameWorld = world;
        game.distanceContainer = fuelHud;
        game.collectedItemContainer = collectHud;
        game.checkpointContainer = checkpointHud;
        game.checkpointsParent = course;
        game.checkpoints = checkpoints;
        game.fuelValue = 1f;
        game.factorFuelDecrease = 1f;
        game.jerrycanValue = .3f;
        game.jerrycanValueRandom = .1f;
        game.helpFactorFuelSlider = .1f;
        // The timer counts up only in Checkpoints mode.
        game.isIncraseTimer = mode == GameType.Checkpoints;
        game.timeToGameOver = 60f;
        game.isCountdown = true;
        game.timerCountdown = 4f;
        // Four sprites named for the countdown steps, matching timerCountdown = 4.
        game.countdown = new[] { "3", "2", "1", "GO" }.Select(n => new Sprite { name = n }).ToArray();
        game.countDownSounds = new[] { clips["go"], clips["tick"] };
        game.pickUpItemSound = clips["pickup"];
        game.startEngine = clips["engine"];

        select.selectContainer = menu;
        select.gameContainer = hud;
        select.endGameContainer = end;
        select.select3dContainer = select3D;
        select.selectItems = items;
        select.selectItemsModels = previews;
        select.selectItemsModels2 = models;

        // The settings object wakes first, so GameSettings runs Awake and OnEnable before any
        // behaviour in the scene.
        settingsObject.SetActive(true);
        // Activation wakes behaviours depth-first in the order they were added: the managers'
        // components first (EpicGame through ControlsChooser), then later children. Subtrees made
        // inactive stay asleep.
        scene.SetActive(true);
    }

    /// <summary>
    /// A new GameObject is active, so SetActive(true) changes nothing, and only false triggers a
    /// refresh.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true) {
        var made = new GameObject(name);
        // The implicit bool test treats a null parent, or a destroyed one, as no parent, so the
        // object becomes a root.
        if (parent) {
            made.transform.parent = parent.transform;
        }
        made.SetActive(active);
        named[name] = made;
        return made;
    }

    /// <summary>
    /// The text defaults to empty, so Show prints such a label as "name: ".
    /// </summary>
    static UILabel Label(string name, GameObject parent, string text = "", bool active = true) {
        var label = Make(name, parent, active).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// sprite2D stays null until something assigns it, so Show prints just the object's name.
    /// </summary>
    static UI2DSprite Sprite(string name, GameObject parent) {
        return Make(name, parent).AddComponent<UI2DSprite>();
    }

    /// <summary>
    /// Returns the object so callers can keep it or hide it, as is done for "take".
    /// </summary>
    static GameObject Button(string name, GameObject parent, System.Action onClick) {
        var button = Sprite(name, parent).gameObject;
        button.AddComponent<ClickAction>().onClick = onClick;
        return button;
    }

    static void Touch(string name, GameObject parent, string axisName, float axisValue) {
        var button = Sprite(name, parent).gameObject.AddComponent<AxisTouchButtonNGUI>();
        button.axisName = axisName;
        button.axisValue = axisValue;
        button.responseSpeed = 50f;
        button.returnToCentreSpeed = 50f;
    }

    /// <summary>
    /// Does one of the player's actions; gives the reason when the line is skipped, else null.
    /// </summary>
    public static string Do(string line) {
        // Splits into at most two parts, the command and the rest, so an argument may contain
        // spaces. The rest can keep leading spaces, which is why the argument is trimmed again.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
        // A blank line is not skipped: it returns null, so Program prints the screen.
        if (words.Length == 0) {
            return null;
        }
        string argument = words.Length > 1 ? words[1].Trim() : "";
        float number;
        // The invariant culture makes "0.5" parse the same in any locale.
        bool isNumber = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        var target = Find(argument);
        // True only when the named object exists and it and all its parents are active.
        bool isShown = target && target.activeInHierarchy;
        // The Player exists from Build onward but may be inactive, and the enter and exit lines
        // check for that.
        var player = Find("Player");

        switch (words[0]) {
            case "wait":
                if (!isNumber) {
                    break;
                }
                // The frame count is rounded to even: "wait 1" gives 50 frames, and "wait 0.01"
                // gives 0.5, which rounds to 0, so no frame runs. A negative time runs none
                // either.
                for (int i = (int)System.Math.Round(number / frame); i > 0; i--) {
                    Host.Frame(frame);
                }
                return null;
            case "tilt":
                if (!isNumber) {
                    break;
                }
                // Only x is set, and it holds until the next "tilt" line.
                Input.acceleration = new Vector3(number, 0f, 0f);
                return null;
            case "click":
                // A button whose object, or any of whose parents, is hidden counts as absent.
                if (!isShown) {
                    return "skipped: no button " + argument + " on the screen";
                }
                target.SendMessage("OnClick");
                return null;
            case "press":
            case "release":
                // The target must carry an AxisTouchButtonNGUI, so "press take" is skipped even
                // while Take is shown.
                if (!isShown || !target.GetComponent<AxisTouchButtonNGUI>()) {
                    return "skipped: no touch button " + argument + " on the screen";
                }
                // OnPress gets true for "press" and false for "release".
                target.SendMessage("OnPress", words[0] == "press");
                return null;
            case "enter":
            case "exit":
                if (!isShown || !target.GetComponent<Collider>() || !player.activeInHierarchy) {
                    return "skipped: no trigger " + argument + " for the Player";
                }
                string message = words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                // Both sides get the message, as they would from physics. The Player's
                // WaterMoveController passes the target to EpicGame.NextCheckpoint, and an item's
                // PickUpItem registers itself. The Player has no OnTriggerExit, so "exit" only
                // reaches the target.
                player.SendMessage(message, target.GetComponent<Collider>());
                target.SendMessage(message, player.GetComponent<Collider>());
                return null;
        }
        // This is also reached by "wait" or "tilt" without a number, because their break lands
        // here.
        return "skipped: unknown line " + line;
    }

    /// <summary>
    /// What the screen shows: each active label's text, the active sprites and the fuel slider.
    /// </summary>
    public static string Show() {
        // FindObjectsOfType returns only objects active in the hierarchy, in the order they were
        // created, so hidden widgets never appear.
        var shown = new List<string>();
        foreach (var label in Object.FindObjectsOfType<UILabel>()) {
            shown.Add(label.gameObject.name + ": " + label.text);
        }
        foreach (var sprite in Object.FindObjectsOfType<UI2DSprite>()) {
            Vector3 angles = sprite.transform.localEulerAngles;
            // An axis whose angle rounds to 0 is left out. A sprite with no image and no turn
            // prints just its name.
            shown.Add(sprite.gameObject.name + (sprite.sprite2D ? ": " + sprite.sprite2D.name : "") + Angle(" y", angles.y) + Angle(" z", angles.z));
        }
        foreach (var slider in Object.FindObjectsOfType<UISlider>()) {
            // Always two decimals: 0.9 prints as "0.90".
            shown.Add(slider.gameObject.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        }
        // An empty screen prints "[]".
        return "[" + string.Join("] [", shown) + "]";
    }

    /// <summary>
    /// Turns 0..360 into -180..180 before rounding. 350 becomes -10 and prints " z=-10"; 359.6
    /// becomes -0.4, rounds to 0 and prints nothing.
    /// </summary>
    static string Angle(string axis, float degrees) {
        int rounded = (int)System.Math.Round(degrees > 180f ? degrees - 360f : degrees);
        return rounded == 0 ? "" : axis + "=" + rounded;
    }
}

public static class Program {
    public static void Main(string[] args) {
        // The first argument names the mode as spelled in GameType, and Enum.Parse throws on any
        // other name. With no argument the mode is LimitedFuel.
        Scene.Start(args.Length > 0 ? (GameType)System.Enum.Parse(typeof(GameType), args[0]) : GameType.LimitedFuel);
        System.Console.WriteLine(Scene.Show());
        string line;
        // Each line is echoed after "> ", followed by the skip reason or, when Do returns null,
        // the new screen. The loop ends at end of input.
        while ((line = System.Console.ReadLine()) != null) {
            System.Console.WriteLine("> " + line);
            System.Console.WriteLine(Scene.Do(line) ?? Scene.Show());
        }
    }
}
