/*
 * Each test starts a game mode with Scene.Start, then drives it through Play, which runs scripted
 * lines such as clicks, presses, trigger entries and waits and returns whatever was printed.
 * Results are read back through Shown, Text, Scene.Find, Scene.Show and the game's singleton
 * instances. Printed "sound:" lines are how played audio shows up, so an empty Play result means
 * nothing was heard. Tests that need a running session call StartPlaying, whose 4.1 s wait lands
 * just after the countdown's GO, about four seconds after play.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static Player;

// One test for each thing the game does for the player, through the start's scene.
public class JobTests {
    [Fact]
    public void ChoosingAVehicleWrapsAtBothEndsAndShowsItsModels() {
        Scene.Start(GameType.Checkpoints);
        // Starting at index 0, one step left wraps to index 2, the last vehicle. Only that
        // vehicle's label, preview and model are active.
        Play("click left");
        Assert.Equal(2, EpicSelect.Instance.itemIndex);
        Assert.Contains("[vehicle2: Hovercraft]", Scene.Show());
        Assert.True(Shown("preview2") && Scene.Find("model2").activeSelf);
        Assert.False(Shown("vehicle0") || Shown("preview0") || Scene.Find("model0").activeSelf);

        // One step right from the last index wraps back to 0, so the wrap is checked at both ends.
        Play("click right");
        Assert.Equal(0, EpicSelect.Instance.itemIndex);
        Assert.True(Shown("vehicle0") && Shown("preview0") && !Shown("vehicle2"));
    }

    [Fact]
    public void PlayStartsASessionAtASpawnWithTheCourseLaidOut() {
        Scene.Start(GameType.Checkpoints);
        // Play returns the printed output, so the engine loop must already be sounding when play
        // is clicked, before the countdown runs.
        Assert.Contains("sound: engine", Play("click play"));

        var player = Scene.Find("Player").transform;
        // Either spawn point is accepted, but the player must stand on it to within a millimetre.
        Assert.Contains(new[] { "spawn0", "spawn1" }, s => Vector3.Distance(Scene.Find(s).transform.position, player.position) < .001f);
        // The course is moved onto the player, not the player onto the course.
        Assert.True(Vector3.Distance(Scene.Find("Course").transform.position, player.position) < .001f);
        // Only the first checkpoint is visible at the start; each later one stays hidden until the
        // one before it is passed.
        Assert.True(Shown("checkpoint0") && !Shown("checkpoint1") && !Shown("checkpoint6"));
        // The checkpoint mode shows its own HUD and the arrow and hides the fuel and collect HUDs.
        Assert.True(Shown("CheckpointHud") && Shown("arrow") && !Shown("FuelHud") && !Shown("CollectHud"));
        // The touch-button set is the default, and both selection screens are gone once play
        // starts.
        Assert.True(Shown("SimpleControls") && !Shown("TiltControls") && !Shown("Select") && !Shown("Select3D"));

        // The first and last three keep their height; the middle one is jittered or snapped to 8.5.
        Assert.Equal(3f, Scene.Find("checkpoint2").transform.position.y, 3);
        Assert.Equal(3f, Scene.Find("checkpoint4").transform.position.y, 3);
        float middle = Scene.Find("checkpoint3").transform.position.y;
        // The failure message carries the actual height, since either of two outcomes is allowed.
        Assert.True(System.Math.Abs(middle - 8.5f) < .001f || middle > 5f && middle <= 8f, "checkpoint3 at " + middle);
    }

    [Fact]
    public void CountdownShowsThreeTwoOneGoWithTheirSoundsThenPlayBegins() {
        Scene.Start(GameType.Checkpoints);
        Play("click play");
        // The first second after play is silent; the first tick falls between 0.9 s and 1.1 s.
        Assert.Equal("", Play("wait 0.9"));
        Assert.Equal("sound: tick", Play("wait 0.2").Trim());
        Assert.Contains("[countdown: 3]", Scene.Show());
        Assert.Equal("", Text("time"));
        // Each further second brings one tick and lowers the shown count by one, while the race
        // timer stays blank.
        Assert.Equal("sound: tick", Play("wait 1").Trim());
        Assert.Contains("[countdown: 2]", Scene.Show());
        Assert.Equal("sound: tick", Play("wait 1").Trim());
        Assert.Contains("[countdown: 1]", Scene.Show());
        Assert.Equal("", Text("time"));
        // GO has its own sound, and the race timer starts from 00:00 at that moment.
        Assert.Equal("sound: go", Play("wait 1").Trim());
        Assert.Contains("[countdown: GO]", Scene.Show());
        Assert.Equal("00:00", Text("time"));
        Play("wait 1");
        // One second after GO the countdown label is hidden and the timer has reached 00:01.
        Assert.False(Shown("countdown"));
        Assert.Equal("00:01", Text("time"));
    }

    [Fact]
    public void FuelDrainsWithTheDistanceDrivenAndCansRefill() {
        StartPlaying(GameType.LimitedFuel);
        var game = EpicGame.Instance;
        float before = game.fuelValue;
        Play("press gas", "wait 2");

        // 50 units a second for 2 s count 10; the tank loses 1% a unit and 1% a second.
        Assert.InRange(game.currentDistance, 9.5f, 10.5f);
        // The label shows the distance truncated to a whole number; for example, 9.97 shows as
        // "9".
        Assert.Equal(((int)game.currentDistance).ToString(), Text("distance"));
        // By the rule above, 10 units cost 0.10 and 2 seconds cost 0.02, so about 0.12 of a full
        // tank of 1 is used.
        Assert.InRange(before - game.fuelValue, .11f, .13f);
        // The slider maps fuel 0..1 onto 0.1..0.9; for example, fuel 0.88 gives 0.88 × 0.8 + 0.1 =
        // 0.804.
        Assert.Equal(game.fuelValue * .8f + .1f, Scene.Find("fuel").GetComponent<UISlider>().value, 4);

        // One spare click raises the can count from 1 to 2 and turns on the second can icon.
        Play("click spare");
        Assert.Equal(2, game.countFuel);
        Assert.Contains("[can1: on]", Scene.Show());
        float tank = game.fuelValue;
        // The jerrycan gives back between 0.2 and 0.4 of a tank.
        Play("click jerrycan");
        Assert.InRange(game.fuelValue - tank, .2f, .4f);
    }

    [Fact]
    public void CollectingAnItemCountsItAndTheTimerEndsTheGame() {
        StartPlaying(GameType.CollectedItem);
        // The take button exists only while the player is inside an item's trigger.
        Assert.False(Shown("take"));
        Play("enter item0");
        Assert.True(Shown("take"));
        Assert.Contains("sound: pickup", Play("click take"));
        Assert.False(Shown("take") || Shown("item0"));
        // The short wait lets the items label catch up.
        Play("wait 0.1");
        Assert.Equal("1", Text("items"));
        // With about 0.2 s played out of a one-minute limit, the display shows 00:59, so partial
        // seconds are dropped.
        Assert.Equal("00:59", Text("timeLeft"));

        // After about 59.7 s of play the session still runs, and by 60.2 s it has ended.
        Play("wait 59.5");
        Assert.True(EpicGame.Instance.isStart);
        Play("wait 0.5");
        Assert.Equal("00:00", Text("timeLeft"));
        Assert.False(EpicGame.Instance.isStart);
        // One collected item is worth 500 points.
        Assert.Equal("Score : 500", Text("endScore"));
    }

    [Fact]
    public void FlyingThroughTheCheckpointsInTurnEndsTheRace() {
        StartPlaying(GameType.Checkpoints);
        var game = EpicGame.Instance;
        // Another trigger only refreshes the score.
        Play("enter item0", "wait 1");
        // A trigger that is not a checkpoint leaves the next checkpoint at index 0 and the score
        // at 0.
        Assert.Equal(0, game.nextCheckpointIndex);
        Assert.Equal("0", Text("score"));
        Assert.Equal("00:01", Text("time"));
        // The label is distanceToNextChepoint formatted as "0 m"; the first checkpoint lies about
        // 40 m from the spawn.
        Assert.Equal(game.distanceToNextChepoint.ToString("0 m"), Text("toCheckpoint"));
        Assert.InRange(game.distanceToNextChepoint, 39f, 41f);

        // Entering checkpoints 0 to 5 in turn reveals each next one and hides the one just passed.
        for (int i = 0; i < 6; i++) {
            Play("enter checkpoint" + i);
            Assert.True(Shown("checkpoint" + (i + 1)) && !Shown("checkpoint" + i));
        }
        // Six checkpoints at 20 points each give 120.
        Assert.Equal("120", Text("score"));

        // The arrow turns to the next checkpoint, level with the water.
        Play("wait 0.02");
        var arrow = Scene.Find("arrow").transform;
        Vector3 toNext = game.nextCheckpoint.transform.position - arrow.position;
        toNext.y = 0f;
        Assert.True(Vector3.Distance(arrow.forward, toNext.normalized) < .01f);

        Play("enter checkpoint6", "press gas", "wait 1");
        // After the last checkpoint the boat stops moving even with the gas held, yet the session
        // keeps running for more than a second.
        Assert.Equal(0f, WaterMoveController.Instance.deltaDistance);
        Assert.True(game.isStart);
        Play("wait 1.1");
        // The race ends between 1 s and 2.1 s after the last checkpoint, and 7 × 20 gives 140.
        Assert.False(game.isStart);
        Assert.Equal("Score : 140", Text("endScore"));
    }

    [Fact]
    public void DashboardFollowsTheSpeed() {
        StartPlaying(GameType.LimitedFuel);
        var needle = Scene.Find("needle").transform;
        Play("press gas", "wait 0.1");
        // At full throttle the speed is 50, and the needle turns 4.5° per unit from 132°. That
        // gives −93°, which Unity reports as 267°.
        Assert.Equal("1", Text("gear"));
        Assert.Equal(132f - 50f * 4.5f + 360f, needle.localEulerAngles.z, 2);
        Play("release gas", "wait 0.1");
        // With the throttle released the gear shows P and the needle rests at 132°; braking shows
        // R.
        Assert.Equal("P", Text("gear"));
        Assert.Equal(132f, needle.localEulerAngles.z, 2);
        Play("press brake", "wait 0.1");
        Assert.Equal("R", Text("gear"));
    }

    [Fact]
    public void GameOverSavesTheRecordsAndTheRewardAndFreezesTime() {
        Scene.Start(GameType.Checkpoints);
        // One step right picks the vehicle at index 1, and the 4.1 s wait passes GO.
        Play("click right", "click play", "wait 4.1");
        int total = PlayerPrefs.GetInt("TotalDistance"), currency = PlayerPrefs.GetInt("Currency");
        for (int i = 0; i < 7; i++) {
            Play("enter checkpoint" + i);
        }
        // Waiting 2.1 s covers the delay between the last checkpoint and game over.
        Play("wait 2.1");

        // 7 checkpoints × 20 × the second vehicle's 1.5.
        Assert.Equal("Score : 210", Text("endScore"));
        // The score is saved as CurrentDistance and is added to both the running total distance
        // and the currency.
        Assert.Equal(210, PlayerPrefs.GetInt("CurrentDistance"));
        Assert.Equal(total + 210, PlayerPrefs.GetInt("TotalDistance"));
        Assert.Equal(currency + 210, PlayerPrefs.GetInt("Currency"));
        Assert.True(PlayerPrefs.GetInt("BestScore") >= 210);
        // The end screen replaces the game view.
        Assert.True(Shown("End") && !Shown("Game") && !Shown("Player") && !Shown("SimpleControls"));
        // Time scale 0 freezes the timer, so its label is unchanged after two more seconds.
        Assert.Equal(0f, Time.timeScale);
        string time = Text("time");
        Play("wait 2");
        Assert.Equal(time, Text("time"));
    }

    [Fact]
    public void ControlsChoosersPickTouchButtonsOrTilt() {
        StartPlaying(GameType.LimitedFuel);
        var player = Scene.Find("Player").transform;
        float heading = player.localEulerAngles.y;
        Play("press steerRight", "wait 0.5", "release steerRight");
        // Half a second of steering turns the boat 45°, a rate of 90° per second. The modulo
        // matches Unity's 0..360 euler range.
        Assert.Equal((heading + 45f) % 360f, player.localEulerAngles.y, 1);

        Play("click chooser", "click tilt");
        Assert.True(Shown("TiltControls") && !Shown("SimpleControls") && !Shown("Chooser"));
        // A tilt of −0.5 held for 1 s turns the boat back the same 45°. The tilt gas button then
        // drives at the same 50 as the touch gas.
        Play("tilt -0.5", "wait 1", "tilt 0", "press tiltGas", "wait 0.1");
        Assert.Equal(heading, player.localEulerAngles.y, 1);
        Assert.Equal(50f, WaterMoveController.Instance.deltaDistance);

        // The menu's choice holds after a level load.
        Scene.Start(GameType.CollectedItem);
        EpicGame.Instance.timeToGameOver = .5f;
        Play("click controls", "click menuTilt", "click play", "wait 5", "click restart", "wait 0.1", "click play");
        // The tilt choice made in the menu is still set after the level reloads and play is
        // clicked again.
        Assert.Equal(ControlsType.Accelerometer, GameSettings.Instance.controlsType);
        Assert.True(Shown("TiltControls") && !Shown("SimpleControls"));
    }

    [Fact]
    public void MutedSoundsAreNotHeard() {
        Scene.Start(GameType.CollectedItem);
        Play("click soundOff");
        // Every action here plays a sound when unmuted, so the empty output shows that all of them
        // were muted. The loop source is muted as well.
        Assert.Equal("", Play("click play", "wait 4.1", "enter item2", "click take"));
        Assert.True(AudioPlayer.Instance.loopSoundSource.mute);
    }

    [Fact]
    public void RestartLoadsTheLevelWhileTheLoadingDotsCycle() {
        Scene.Start(GameType.CollectedItem);
        var settings = GameSettings.Instance;
        var game = EpicGame.Instance;
        game.timeToGameOver = .5f;
        // The 0.5 s limit ends the session inside the 5 s wait, which brings up the restart
        // button.
        Play("click play", "wait 5", "click restart");
        Assert.Equal("Loading.", Text("loading"));
        // Unity's bool conversion is true here because the old game object has not yet been
        // destroyed.
        Assert.True(game);

        Play("wait 0.02");
        // One frame later the old EpicGame is destroyed and a new one runs with the selection
        // screen shown and time unfrozen.
        Assert.False(game);
        Assert.True(EpicGame.Instance && Shown("Select") && Time.timeScale == 1f);
        // The settings object survives the load as the same and only instance.
        Assert.Same(settings, GameSettings.Instance);
        Assert.True(settings);
        Assert.Single(Object.FindObjectsOfType<GameSettings>());
        Assert.Equal("Loading.", Text("loading"));
        // The loading dots advance every 0.5 s and wrap from three dots back to one.
        Play("wait 0.5");
        Assert.Equal("Loading..", Text("loading"));
        Play("wait 0.5");
        Assert.Equal("Loading...", Text("loading"));
        Play("wait 0.5");
        Assert.Equal("Loading.", Text("loading"));
    }

    [Fact]
    public void TheModelsAnimatorPlaysAtTheThrottlesSpeed() {
        StartPlaying(GameType.LimitedFuel);
        var animator = Scene.Find("model0").GetComponent<Animator>();
        Play("press gas", "wait 0.1");
        // The animator speed follows the throttle: 1 with the gas held and −1 when braking,
        // matching the Vertical axis.
        Assert.Equal(1f, animator.speed);
        Play("release gas", "press brake", "wait 0.1");
        Assert.Equal(-1f, animator.speed);
        Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Vertical"));
    }
}
