/*
 * Drives the game through Example's line commands and checks the screen text, the state changes
 * and the manager values. Each test gets a fresh game scene, cleared PlayerPrefs and a ready ad.
 * GameStateChanged is static, so the one subscription made in the static constructor records
 * changes from every scene. Timings follow from 1/32 s frames at 60 km/h, about 16.67 m per
 * second.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeltezaGames;
using UnityEngine;
using Xunit;

// Each test starts the game scene as the example does and plays typed lines, split by ';'.
public class GameTests
{
    static readonly List<GameState> changes = new();
    static GameTests() => GameManager.GameStateChanged += changes.Add;

    public GameTests()
    {
        // Prefs are cleared before Start so the new managers read zero totals and bests, and
        // changes is cleared after it so only this test's lines are recorded.
        PlayerPrefs.DeleteAll();
        AdNetwork.rewardedVideoReady = true;
        Example.Start(false);
        changes.Clear();
    }

    static float X => PlayerController.Instance.transform.position.x;
    static float Speed => PlayerController.Instance.CurrentMovingForwardSpeed;
    static int Score => ScoreManager.Instance.Score;
    static int Collected => CoinManager.Instance.CoinsCollected;

    static string Play(string lines)
    {
        foreach (var line in lines.Split(';')) Example.Do(line);
        return Example.Screen();
    }

    [Fact]
    public void HudShowsScoreCoinsSpeedAndDistance()
    {
        var screen = Play("hit Coin; wait 1");
        Assert.Equal(1, Collected);
        Assert.Contains($"currentScoreTxt_Gameplay \"{Score}\"", screen);
        // Start's frame plus wait 1 gives 33 updates, or 17.19 m, shown as 17 M.
        Assert.Contains("totalCoinTxt_Gameplay \"1\"\n  speedTxt \"60 Km/H\"\n  currentDistanceTxt \"17 M\"", screen);
        PlayerController.Instance.transform.position = new Vector3(0, 0, 1230);
        Assert.Contains("\"1.23 KM\"", Play("wait 0.03"));
    }

    [Fact]
    public void SpeedRisesAndFallsWhileHeld()
    {
        Play("SpeedUpBtn_Down; wait 1; SpeedUpBtn_Up");
        // Thirty-two frames at 30 km/h per second add exactly 30, taking the speed from 60 to 90.
        // Nine seconds of slowing would reach -180, but the clamp stops at 20.
        Assert.Equal(90, Speed);
        Play("SpeedDownBtn_Down; wait 9");
        Assert.Equal(20, Speed);
    }

    [Fact]
    public void BonusRisesEachSecondWithAPulseAndDropsOnRelease()
    {
        var screen = Play("SpeedUpBtn_Down; wait 2.1");
        // The bonus steps at frames 32 and 64 of the 67 frames that 2.1 s gives, so it reads X3.
        Assert.Contains("scoreBonusTxt \"X3\"", screen);
        Assert.Matches("scoreBonusUI_CoverImg \\(0, 0\\) x1\\.\\d", screen);
        Assert.True(Score > PlayerController.Instance.transform.position.z);
        Assert.DoesNotContain("scoreBonusUI\n", Play("SpeedUpBtn_Up; wait 0.1"));
        Assert.Equal(1, GameManager.Instance.BonusScoreCount);
    }

    [Fact]
    public void SteeringMovesThePlayerSidewaysByButtonsOrTilt()
    {
        Play("TurnLeftBtn_Down; wait 1; TurnLeftBtn_Up");
        Assert.Equal(-5, X);
        Play("TurnRightBtn_Down; wait 2");
        Assert.Equal(5, X);
        Example.Start(true);
        // An Input.acceleration.x of 0.5 for 1 s at turnSpeed 5 gives 2.5 m, and the held left
        // button adds nothing in tilt mode.
        Assert.DoesNotContain("turnLeftBtn", Play("TurnLeftBtn_Down; tilt 0.5; wait 1"));
        Assert.Equal(2.5f, X);
    }

    [Fact]
    public void EaseIsClampedToItsEnds()
    {
        Assert.Equal(new[] { 0, 0.5f, 1 }, new[] { -1, 0.5f, 2 }.Select(t => EasyType.MatchedLerpType(LerpType.EaseInOutQuart, t)));
    }

    [Fact]
    public void PauseFreezesTheRunAndUnPauseGoesOn()
    {
        var screen = Play("PauseBtn; wait 1");
        // Start's single frame moved 0.52 m, and paused frames have a deltaTime of 0, so z stays
        // there; then 32 unpaused frames add 16.67 m, for 17.19.
        Assert.StartsWith("Game Playing x=0 z=0.52", screen);
        Assert.DoesNotContain(" pauseBtn", screen);
        Assert.StartsWith("Game Playing x=0 z=17.19", Play("UnPauseBtn; wait 1"));
        Play("hit Car; PauseBtn");
        Example.Start(false);
        Assert.True(GameManager.Instance.GameState == GameState.Playing && Time.timeScale == 1);
    }

    [Fact]
    public void FirstCrashOffersReviveCountingDownToGameOver()
    {
        Assert.Contains("reviveUIRect (0, 0) x1\n  reviveCountDownTxt \"5\"", Play("hit Car; wait 1.1"));
        Assert.Contains("reviveCountDownTxt \"1\"", Play("wait 4"));
        // The revive wait therefore ends between 5.1 and 6.1 s after the crash.
        Play("wait 1");
        Assert.Equal(new[] { GameState.Revive, GameState.GameOver }, changes);
    }

    [Fact]
    public void CrashWithoutAReadyAdEndsTheGameAtOnce()
    {
        AdNetwork.rewardedVideoReady = false;
        Play("hit Car");
        Assert.Equal(new[] { GameState.GameOver }, changes);
    }

    [Fact]
    public void ReviveGoesOnWithTheRunAndALaterCrashEndsIt()
    {
        Play("hit Coin; wait 1; hit Car");
        int score = Score;
        Play("ReviveBtn; wait 7");
        Assert.True(Score > score && Collected == 1);
        // The second crash of a run goes straight to game over because reviveOffered is already
        // set.
        Play("hit Car");
        Assert.Equal(new[] { GameState.Revive, GameState.Playing, GameState.GameOver }, changes);
        // The restarted scene has a new GameManager, so the crash offers a revive again, and 5.5 s
        // still falls within the revive wait.
        Assert.StartsWith("Game Playing", Play("RestartBtn 0; wait 1; hit Car; wait 5.5; ReviveBtn; wait 1"));
    }

    [Fact]
    public void SkipShowsTheGameOverScreen()
    {
        var screen = Play("wait 1; hit Car; SkipBtn; wait 7");
        Assert.Equal(new[] { GameState.Revive, GameState.GameOver }, changes);
        Assert.Contains("topBarRect (0, 0) x1\n  inforUIRect (0, 0) x1\n  bottomBarRect (0, 0) x1\n  bestDistanceTxt \"17 M\"", screen);
        Assert.Contains($"currentScoreTxt_GameOver \"{Score}\"\n  bestScoreTxt \"{Score}\"\n  newBest", screen);
        Assert.DoesNotContain("doubleCoinBtn", screen);
    }

    [Fact]
    public void NewBestShowsOnlyInTheRunThatBeatTheBest()
    {
        var screen = Play("wait 2; hit Car; SkipBtn; RestartBtn 0; wait 1; hit Car; SkipBtn; wait 0.1");
        Assert.DoesNotContain("newBest", screen);
        // The first run's best distance, 65 updates or about 33.85 m, survives the restart in
        // PlayerPrefs, and the shorter second run sets no new best.
        Assert.Contains("bestDistanceTxt \"34 M\"", screen);
    }

    [Fact]
    public void DoubleCoinsCountsTheCollectedCoinsIntoTheTotal()
    {
        Assert.DoesNotContain("closeBtn", Play("hit Coin; hit Car; SkipBtn; DoubleCoinsBtn; wait 0.5"));
        var screen = Play("wait 1");
        // AdNetwork calls back at once, and in GameOver AdManager passes CoinsCollected, here 1,
        // to RewardCoins, so the total then reads 2.
        Assert.Contains("earnedCoinsTxt \"1\"\n  closeBtn", screen);
        Assert.Contains("totalCoinTxt_GameOver \"2\"", screen);
        Assert.DoesNotContain("rewardUI", Play("CloseBtn"));
    }

    [Fact]
    public void RestartRunsTheSceneAnewAndHomeLoadsHome()
    {
        Assert.Equal("Loading", Play("hit Coin; hit Car; SkipBtn; RestartBtn 0; wait 0.04"));
        // The first frame of this wait runs SceneLoader's Start, which loads the game, so only 31
        // of the 32 frames move the player, giving 16.15 m.
        Assert.StartsWith("Game Playing x=0 z=16.15", Play("wait 1"));
        Assert.Equal(0, Collected);
        Assert.Contains("totalCoinTxt_Gameplay \"1\"", Play("HomeBtn"));
        Assert.Equal("Home", Play("wait 1"));
    }

    [Fact]
    public void ShareAndButtonSoundPrintWhatTheyAreHanded()
    {
        var output = new StringWriter();
        // ShareSheet and AudioSource print to the console, so the output is captured; the clip
        // prints as button because Build names it after its field.
        Console.SetOut(output);
        Play("wait 1; NativeShareBtn; PlayButtonSound");
        Assert.Contains($"share: I scored {Score} points", output.ToString());
        Assert.Contains("sound: button", output.ToString());
    }
}
