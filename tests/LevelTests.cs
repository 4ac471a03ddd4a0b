/*
 * Plays the GamePlay scene and checks a run from its intro to the end choice: the score and how
 * fast it counts, acceleration and jumping by touch, obstacle spawning, hits on the life bar, the
 * replay and menu paths with their ads, achievements, pausing and passing traffic. Time advances
 * only in whole frames of one sixtieth of a second, so Run(2.1f) is 126 frames. A touch begun
 * before a Step is Began in that frame and Stationary after it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AlleTro;
using UnityEngine;
using Xunit;

public class LevelTests : Game
{
    private LevelController level;

    /// <summary>Loads the level and runs its intro (two seconds) to the end.</summary>
    private void Play()
    {
        // Load leaves the scene loaded and its scripts started; the 2.1 seconds then run just past
        // the two-second intro.
        Load("GamePlay");
        level = UnityEngine.Object.FindObjectsOfType<LevelController>()[0];
        Engine.Run(2.1f);
    }

    /// <summary>Plays until four hits end the run and the replay/menu choice shows.</summary>
    private void ShowChoice()
    {
        Play();
        Hits(true, false, false, false);
        // In the four-hit test the choice is hidden after 2.9 seconds and shown after 3.1, so 3.1
        // is enough here.
        Engine.Run(3.1f);
    }

    private int Score { get { return int.Parse(level.ScoreLabel.text); } }

    private void Hits(params bool[] fronts)
    {
        foreach (bool front in fronts)
        {
            Scenes.Hit(front);
            Engine.Step();
        }
    }

    [Fact]
    public void TheIntroEndsThroughTheCarAndTheTweensThenTheScoreCounts()
    {
        Load("GamePlay");
        // 1.9 plus 0.3 seconds is 132 frames, 2.2 seconds in all, just past the intro; the score
        // label is still empty before its end.
        Engine.Run(1.9f);
        Assert.Equal("", Get<UILabel>("Score").text);
        Assert.True(Shown("TapToAccelerate"));
        Engine.Run(0.3f);
        Assert.Equal(Vector3.zero, UnityEngine.Object.FindObjectsOfType<PlayerControls>()[0].transform.position);
        Assert.False(Shown("TapToAccelerate"));
        Assert.False(Shown("TapToJump"));
        Assert.True(Shown("Go"));
        Engine.Run(2.0f);
        Assert.False(Shown("Go"));
        Assert.NotEqual("0", Get<UILabel>("Score").text);
    }

    [Fact]
    public void TheScoreCountsFasterWhileAcceleratingAndTheViewWidens()
    {
        Play();
        int start = Score;
        Engine.Run(1);
        // plain is what one second adds without a touch; with a finger held at x = 100, the next
        // second must add exactly twice as much.
        int plain = Score - start;
        Input.BeginTouch(100);
        Engine.Run(1);
        Assert.Equal(2 * plain, Score - start - plain);
        Assert.True(level.GameCamera.fieldOfView >= 79.9f);
        Assert.Equal(1, Printed("[audio] LevelController play"));
    }

    [Fact]
    public void SpeedUpShowsAtEachIncrementAndHidesAfterItsTween()
    {
        var speedUps = Listen(NotificationType.OnSpeedUp);
        Load("GamePlay");
        level = UnityEngine.Object.FindObjectsOfType<LevelController>()[0];
        // Lowering the threshold to 5 brings the first speed-up soon after the intro; the
        // threshold then moves up by 300, to 305.
        level.SpeedUpAchievedAt = 5;
        Engine.Run(2.6f);
        Assert.True(Shown("SpeedUp"));
        Assert.Equal(1, Printed("[audio] SpeedUpAudio play"));
        Engine.Run(1.0f);
        Assert.False(Shown("SpeedUp"));
        Assert.Single(speedUps);
        Assert.Equal(305, level.SpeedUpAchievedAt);
    }

    [Fact]
    public void ObstaclesSpawnOneAtATimeThenSeveralFrom750()
    {
        var single = Listen(NotificationType.OnSpawnObstacle);
        var several = Listen(NotificationType.OnSpawnMultipleObstacles);
        Play();
        Engine.Run(3.0f);
        Assert.NotEmpty(single);
        Assert.Empty(several);
        // 200 per increment with acceleration held takes the score past 750 within 3.5 seconds,
        // where several obstacles spawn together and the longest spawn time becomes 2 seconds.
        level.ScoreIncrement = 200;
        Input.BeginTouch(100);
        Engine.Run(3.5f);
        Assert.True(Score >= 750);
        Assert.NotEmpty(several);
        Assert.Equal(2.0f, level.ObstacleMaxSpawnTime);
    }

    [Fact]
    public void ARightTouchJumpsOnlyWhenGrounded()
    {
        var requests = Listen(NotificationType.OnTouchedScreenJump);
        var lands = Listen(NotificationType.OnPlayerLands);
        Play();
        Input.BeginTouch(700);
        Engine.Step();
        Input.EndTouches();
        Engine.Step();
        Input.BeginTouch(700);
        // The second touch comes one frame after the first jump and adds no request; only a touch
        // after the single landing adds a third.
        Engine.Run(0.3f);
        Assert.True(UnityEngine.Object.FindObjectsOfType<PlayerControls>()[0].transform.position.y > 0);
        Assert.Equal(new[] { "OnTouchedScreenJump True", "OnTouchedScreenJump False" }, requests);
        Input.EndTouches();
        Engine.Run(1.0f);
        Assert.Single(lands);
        Input.BeginTouch(700);
        Engine.Step();
        Assert.Equal(3, requests.Count);

        // Lifting the accelerate finger while the jump finger is held releases acceleration only.
        var accel = Listen(NotificationType.OnTouchedScreenAccel);
        Input.BeginTouch(100);
        Engine.Step();
        // EndTouches would lift both fingers, so the internal touch list is read by reflection and
        // only the second finger, at index 1, is ended; the jump finger at index 0 stays held.
        var touches = (List<Touch>)typeof(Input).GetField("touches", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        touches[1] = new Touch { phase = TouchPhase.Ended, position = touches[1].position };
        Engine.Step();
        Assert.Equal(new[] { "OnTouchedScreenAccel True", "OnTouchedScreenAccel False" }, accel);
        Assert.Equal(3, requests.Count);
    }

    [Fact]
    public void HitsCostAQuarterAndABackHitDropsInputAndShakesTheCamera()
    {
        var accel = Listen(NotificationType.OnTouchedScreenAccel);
        Play();
        Vector3 camera = level.GameCamera.transform.position;
        Input.BeginTouch(100);
        // Hit(false) costs a quarter, 1 to 0.75, and leaves the camera in place; Hit(true) costs
        // another quarter, to 0.5, releases acceleration and moves the camera.
        Hits(false);
        Assert.Equal(0.75f, level.LifeBar.fillAmount);
        Assert.Equal(camera, level.GameCamera.transform.position);
        Hits(true);
        Assert.Equal(0.5f, level.LifeBar.fillAmount);
        Assert.Equal(Color.white, level.LifeBar.color);
        Assert.Equal("OnTouchedScreenAccel False", accel[accel.Count - 1]);
        Assert.NotEqual(camera, level.GameCamera.transform.position);
        // After 1.1 seconds the camera is back within 0.002 summed over its three axes, and with
        // acceleration released the view has narrowed below 75.
        Engine.Run(1.1f);
        Vector3 moved = level.GameCamera.transform.position - camera;
        Assert.True(Math.Abs(moved.x) + Math.Abs(moved.y) + Math.Abs(moved.z) < 0.002f);
        Assert.True(level.GameCamera.fieldOfView < 75);
        Hits(false);
        Assert.Equal(Color.red, level.LifeBar.color);
    }

    [Fact]
    public void FourHitsEndTheRunAndTheChoiceShowsAfterTimeBeforeDeath()
    {
        Play();
        Hits(true, false, false, false);
        Assert.Equal(0, level.LifeBar.fillAmount);
        Engine.Run(2.9f);
        Assert.False(Shown("PlayAgain"));
        Engine.Run(0.2f);
        Assert.True(Shown("PlayAgain"));
        Assert.True(Shown("ReturnToMenu"));
        Assert.True(Shown("GameOverLabel"));
        Assert.False(Shown("LifeBarBG"));
    }

    [Fact]
    public void PlayAgainWithAWatchedVideoReplaysWithAFullBar()
    {
        var destroyed = Listen(NotificationType.OnPlayerDestroyed);
        ShowChoice();
        Click("PlayAgain");
        // Answering yes hides the choice at the next frame and refills the bar within 1.1 seconds.
        Bridge.Answer(true);
        Engine.Step();
        Assert.False(Shown("PlayAgain"));
        Engine.Run(1.1f);
        Assert.True(level.LifeBar.fillAmount >= 1);
        Assert.Equal(Color.white, level.LifeBar.color);
        int score = Score;
        Hits(false, false, false);
        Engine.Run(0.5f);
        // The listener was added before the first run, so exactly one OnPlayerDestroyed is counted
        // over both runs.
        Assert.Single(destroyed);
        Assert.True(Score > score);
    }

    [Fact]
    public void PlayAgainWithoutAVideoReturnsToTheMenuWithAnAdThere()
    {
        ShowChoice();
        Click("PlayAgain");
        // The sorry message is printed; answering it leads to the menu within 0.3 seconds and to
        // both score-menu ads within another 0.6.
        Bridge.Answer(false);
        Assert.Equal(1, Printed("[message] YOUR_GAME_NAME: Sorry! there are no videos available at the moment."));
        Bridge.Answer(true);
        Engine.Run(0.3f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Engine.Run(0.6f);
        Assert.Equal(1, Printed("[bridge] showHZIncentivizedAd score-menu"));
        Assert.Equal(1, Printed("[bridge] showHZInterstitialAd score-menu"));
    }

    [Fact]
    public void ReturnToMenuSavesTheScoreAndLoadsTheMenu()
    {
        ShowChoice();
        int score = Score;
        Click("ReturnToMenu");
        Engine.Run(0.3f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(score, SingletonPlayerPref.Instance.ActualScore);
        Assert.Equal(1, Printed("[bridge] showHZIncentivizedAd score-menu"));
    }

    [Fact]
    public void AfterBuyingNoAdsTheRunEndsInAFadeAndTheMenu()
    {
        Bridge.PurchasesSucceed = true;
        Load("PickPlayer");
        Click("NoAds");
        Play();
        Hits(true, false, false, false);
        Assert.True(Shown("GameOverLabel"));
        Assert.Equal(0, level.GameOverLabel.GetComponent<UIAnchor>().relativeOffset.y);
        // Without ads the game-over label sits at offset 0, and a fade more than half opaque at
        // 2.9 seconds leads to the menu by 3.0, with no incentivized ad.
        Engine.Run(2.9f);
        Assert.True(Get<UITexture>("SceneFade(Clone)").alpha > 0.5f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Engine.Run(0.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(0, Printed("[bridge] showHZIncentivizedAd score-menu"));
    }

    [Fact]
    public void AchievementsUnlockOnlyWhenSignedIn()
    {
        Play();
        level.ScoreIncrement = 10;
        Input.BeginTouch(100);
        Engine.Run(1.0f);
        // Not signed in, nothing unlocks; after sign-in each achievement is unlocked exactly once.
        Assert.Equal(0, SingletonPlayerPref.Instance.PlayerAchievements);
        Bridge.initGameCenterManager();
        Engine.Run(3.5f);
        Assert.Equal(1, Printed("[bridge] UnlockAchievement YOUR_ACHIEVEMENT_ID_1"));
        Assert.Equal(1, Printed("[bridge] UnlockAchievement YOUR_ACHIEVEMENT_ID_2"));
    }

    [Fact]
    public void PauseReleasesAcceleration()
    {
        Play();
        Input.BeginTouch(100);
        Engine.Run(0.5f);
        float widened = level.GameCamera.fieldOfView;
        level.gameObject.SendMessage("OnApplicationPause", true);
        Engine.Run(0.5f);
        Assert.True(level.GameCamera.fieldOfView < widened);
    }

    [Fact]
    public void PassingTrafficWrapsPastItsLimitKeepingTheOvershoot()
    {
        Load("GamePlay");
        NPCPassingController npc = Get<NPCPassingController>("NPC");
        npc.transform.position = new Vector3(29.9f, 0, 15);
        Engine.Step();
        Assert.Equal(-29.9f, npc.transform.position.x, 3);

        Application.LoadLevel("GamePlay");
        // This Step only performs the load, so the fields below are set after Awake and before
        // Start, which runs in the next Step with the first Update.
        Engine.Step();
        npc = Get<NPCPassingController>("NPC");
        npc.movementAxis = NPCPassingController.Axis.Z;
        npc.speed = -12;
        npc.start = 30;
        npc.limit = -30;
        npc.transform.position = new Vector3(0, 0, -29.9f);
        Engine.Step();
        // -29.9 + (-12 × 1/60) = -30.1 is 0.1 past -30, and carrying that 0.1 over from the start
        // 30 gives 29.9; x stays 0 because only the z axis moves.
        Assert.Equal(29.9f, npc.transform.position.z, 3);
        Assert.Equal(0, npc.transform.position.x);
    }
}
