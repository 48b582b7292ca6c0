/*
 * Checks the single rules behind the player-facing tests. Some run through scripted Play lines,
 * while others set EpicGame fields or call GameUIController, AudioPlayer and GameOver directly and
 * then read labels, PlayerPrefs or audio sources. The tests cover the timer format, fuel limits
 * and spare cans, gear and needle bounds, per-mode scoring, looping sound sources and the paired
 * touch axis.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static Player;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests {
    [Fact]
    public void CountdownTimerShowsMinutesAndSeconds() {
        Scene.Start(GameType.CollectedItem);
        // With 125.6 s left shortly after GO, the display shows 2 minutes and 5 seconds, dropping
        // the fraction.
        EpicGame.Instance.timeToGameOver = 125.7f;
        Play("click play", "wait 4.1");
        Assert.Equal("02:05", Text("timeLeft"));
    }

    [Fact]
    public void FuelIsClampedAndAnEmptyTankSpendsTheSpareCansThenEndsTheGame() {
        StartPlaying(GameType.LimitedFuel);
        var game = EpicGame.Instance;
        // An over-full tank is cut back to 1 on the next frame.
        game.fuelValue = 1.2f;
        Play("wait 0.02");
        Assert.Equal(1f, game.fuelValue);

        // One spare took the count from 1 to 2 in JobTests, but three spares still leave 3, so the
        // count stops at 3.
        Play("click spare", "click spare", "click spare");
        Assert.Equal(3, game.countFuel);
        // Each time the tank drops below 0, one can is spent and the tank is refilled to 1.
        for (int cans = 3; cans > 0; cans--) {
            game.fuelValue = -.01f;
            Play("wait 0.02");
            Assert.Equal(1f, game.fuelValue);
            Assert.Equal(cans - 1, game.countFuel);
        }
        Assert.Contains("[can0: off] [can1: off] [can2: off]", Scene.Show());
        Assert.True(game.isStart);
        // With no cans left, an empty tank ends the game and shows the end screen.
        game.fuelValue = -.01f;
        Play("wait 0.02");
        Assert.False(game.isStart);
        Assert.True(Shown("End"));
    }

    [Fact]
    public void GearLabelChangesAtTheStepsAndTheNeedleStaysWithinItsAngles() {
        Scene.Start(GameType.LimitedFuel);
        var ui = GameUIController.Instance;
        // Gear 2 is shown as "3" at speed 0.5. Speeds between −0.49 and 0.49 show P, and −0.5 or
        // lower shows R.
        foreach (var (speed, text) in new[] { (.5f, "3"), (.49f, "P"), (-.49f, "P"), (-.5f, "R") }) {
            ui.UpdateGearLabel(2, speed);
            Assert.Equal(text, Text("gear"));
        }
        // The needle stays within ±132°. Speed 100 would give 132 − 450 but is held at −132, which
        // Unity reports as 228. Speed −10 is held at 132.
        ui.UpdateSpeedometer(100f);
        Assert.Equal(360f - 132f, Scene.Find("needle").transform.localEulerAngles.z, 2);
        ui.UpdateSpeedometer(-10f);
        Assert.Equal(132f, Scene.Find("needle").transform.localEulerAngles.z, 2);
    }

    /// <summary>
    /// In LimitedFuel the truncated distance 12 is both the score and the currency earned. In
    /// CollectedItem the score is 3 items × 500 = 1500.
    /// </summary>
    [Theory]
    [InlineData(GameType.LimitedFuel, 12, 12, "Score : 12")]
    [InlineData(GameType.CollectedItem, 3, 1500, "Score : 1500")]
    public void ScoresAndCurrencyFollowTheMode(GameType mode, int record, int currency, string endText) {
        Scene.Start(mode);
        Play("click play", "wait 4.1");
        var game = EpicGame.Instance;
        int before = PlayerPrefs.GetInt("Currency");
        game.currentDistance = 12.7f;
        game.countPickUpItems = 3;
        // Entering a trigger refreshes the score label.
        Play("enter item1");
        Assert.Equal(record.ToString(), Text("score"));

        game.GameOver();
        Assert.Equal(record, PlayerPrefs.GetInt("CurrentDistance"));
        Assert.Equal(before + currency, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(endText, Text("endScore"));
    }

    [Fact]
    public void LoopsAreSharedOrPostfixedOrDelayedAndStopMuteAndVolumeReachThem() {
        Scene.Start(GameType.LimitedFuel);
        var audio = AudioPlayer.Instance;
        var clips = Resources.LoadAll("Sounds").Cast<AudioClip>().ToDictionary(c => c.name);
        // A second clip on the shared loop is ignored while the engine plays.
        Assert.Equal("sound: engine", Printed(() => audio.PlayLoopSound(clips["engine"])).Trim());
        audio.PlayLoopSound(clips["tick"]);
        Assert.Equal("engine", audio.loopSoundSource.clip.name);
        Assert.True(audio.loopSoundSource.loop && audio.loopSoundSource.isPlaying);

        // A keyed loop gets its own object named after the key, and a later clip replaces the
        // earlier one there.
        audio.PlayLoopSound(clips["tick"], 0, "boost");
        audio.PlayLoopSound(clips["go"], 0, "boost");
        var boost = Object.FindObjectsOfType<AudioSource>().Single(s => s.gameObject.name == "LoopSoundObject_boost");
        Assert.True(boost.isPlaying && boost.loop && boost.clip.name == "go");
        audio.SetLoopPitch(2f);
        audio.SetLoopVolume(.3f);
        // Pitch reaches only the shared loop, while volume reaches both the shared and the keyed
        // loop.
        Assert.Equal(new[] { 2f, .3f, 1f, .3f }, new[] { audio.loopSoundSource.pitch, audio.loopSoundSource.volume, boost.pitch, boost.volume });
        audio.MuteSounds(true);
        // Muting covers the one-shot and shared sources but not the keyed one.
        Assert.True(audio.oneShotSoundsSource.mute && audio.loopSoundSource.mute && !boost.mute);
        // Stopping by key destroys the keyed object. Stopping without a key stops the shared loop
        // and clears its clip.
        audio.StopLoopSound("boost");
        Assert.False(boost.gameObject);
        audio.StopLoopSound();
        Assert.False(audio.loopSoundSource.isPlaying);
        Assert.Null(audio.loopSoundSource.clip);

        // A delayed clip starts on the shared source after the delay, even though a key is given.
        audio.PlayLoopSound(clips["go"], 1f, "ignored");
        Play("wait 0.9");
        Assert.False(audio.loopSoundSource.isPlaying);
        Play("wait 0.2");
        Assert.Equal("go", audio.loopSoundSource.clip.name);
        audio.StopLoopSound();
        // Stopping before the delay ends cancels the pending start.
        audio.PlayLoopSound(clips["tick"], 1f);
        audio.StopLoopSound();
        Play("wait 1.1");
        Assert.False(audio.loopSoundSource.isPlaying);
    }

    [Fact]
    public void PairedTouchButtonsShareOneAxisThatTheShownSetRegisters() {
        StartPlaying(GameType.LimitedFuel);
        // Gas alone gives 1 on the Vertical axis. Pressing brake then gives 0, and pressing brake
        // again gives −1.
        Play("press gas");
        Assert.Equal(1f, CrossPlatformInputManager.GetAxis("Vertical"));
        Play("press brake");
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Vertical"));
        Play("press brake");
        Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Vertical"));

        Play("click chooser", "click tilt");
        // Switching to the tilt set resets the axis to 0.
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Vertical"));
        Play("press tiltGas", "click chooser", "click simple", "press gas");
        // After switching back to the touch set, its gas button drives the axis again, and
        // steering stays at 0.
        Assert.Equal(1f, CrossPlatformInputManager.GetAxis("Vertical"));
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Horizontal"));
    }
}
