/*
 * Loads the start scene through Program.Launch and checks which UI layers and widgets are shown,
 * what their captions read and how the camera frames the fighters. Load resets the shared statics
 * each test relies on (test ads, time scale, the gamesWin pref), launches, sets the camera aspect
 * and runs one frame. Find resolves paths below the UIManager root, and On reads only the object's
 * own active flag. Later steps advance time with Host.Run, so timed changes are checked just
 * before and just after their deadline.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Wb;
using Xunit;

/// <summary>
/// Each job in scene 0 as the start loads it, driven by the engine stand-in's frames.
/// </summary>
public class SceneTests
{
    static GameController Game => GameController.inst;
    static GameObject Find(string path) => UIManager.instance.transform.Find(path).gameObject;
    /// <summary>
    /// activeSelf ignores the parents, so a child can read as on while its layer is hidden.
    /// </summary>
    static bool On(string path) => Find(path).activeSelf;
    static TextMeshProUGUI Caption(string path) => Find(path).GetComponent<TextMeshProUGUI>();
    /// <summary>
    /// The key is pressed and then one frame is run so the handler sees it; the text logged during
    /// that frame is returned.
    /// </summary>
    static string Press() => GameTests.Logged(() => { Host.Press(KeyCode.Escape); Host.Run(Host.Step); });

    /// <summary>
    /// gamesWin is written before the launch so startup reads it, and the aspect is set before the
    /// first frame runs.
    /// </summary>
    static UIManager Load(int gamesWin = 0, float aspect = 9 / 16f)
    {
        GameTest.isTestAd = true;
        Time.timeScale = 1;
        GameData.SetInt("gamesWin", gamesWin);
        Program.Launch();
        Camera.main.aspect = aspect;
        Host.Run(Host.Step);
        return UIManager.instance;
    }

    /// <summary>
    /// Init is called on the follow camera, and half a second is run so it settles before the test
    /// changes targets.
    /// </summary>
    static MultipleTargetCamera Framed(float aspect = 9 / 16f)
    {
        Load(0, aspect);
        var follow = Camera.main.GetComponent<MultipleTargetCamera>();
        follow.Init();
        Host.Run(0.5f);
        return follow;
    }

    [Fact]
    public void StartupShowsAdButtonsFromTheSecondLaunchAndEnablesKeysAfter3s()
    {
        Time.timeScale = 1;
        Host.Run(3.2f); // a previous scene's delayed calls end
        // Clearing every pref makes this load count as the first launch.
        PlayerPrefs.DeleteAll();
        Assert.Contains("OpenBanner()", GameTests.Logged(() => Load()));
        Assert.True(On("DrawLayer") && !On("GameplayLayer"));
        // On the first launch none of the rewarded-video buttons are shown.
        Assert.False(On("DrawLayer/btnResetRV") || On("DrawLayer/btnRVCannon") || On("DrawLayer/draw_RVButtons/0"));
        // 2.8 s after loading, keys are still off; 0.4 s later, at 3.2 s, they are enabled, so the
        // switch happens between those times.
        Assert.DoesNotContain("SetKeyEnable()", GameTests.Logged(() => Host.Run(2.8f)));
        Assert.Contains("SetKeyEnable()", GameTests.Logged(() => Host.Run(0.4f)));

        VoodooSauce.cohort = "rewardedVideos";
        Load();
        // The cohort is reset right away so later loads in other tests do not inherit it.
        VoodooSauce.cohort = "";
        Assert.True(On("DrawLayer/btnResetRV") && On("DrawLayer/btnRVCannon") && On("DrawLayer/draw_RVButtons/1"));
    }

    [Theory]
    [InlineData(9, true, true)]
    [InlineData(6, false, true)]
    [InlineData(7, false, false)]
    public void LoadedWinsShowBossBannersAndCannonPromo(int gamesWin, bool boss, bool promo)
    {
        Load(gamesWin);
        Assert.Equal(boss, On("DrawLayer/draw_bossBanner") && On("GameplayLayer/play_bossBanner"));
        Assert.Equal(promo, On("DrawLayer/draw_cannonPromo"));
    }

    [Fact]
    public void CaptionsShowCoinsAndWinScreenCountsUpFromOldTotal()
    {
        var ui = Load();
        Game.Coins = 100;
        ui.UpdateScoreVisual(5);
        Assert.Equal("5", Find("GameplayLayer/scoreText").GetComponent<Text>().text);
        ui.UpdateCoinsVisual(105);
        Assert.Equal("105", Caption("DrawLayer/draw_moneyCaption").text);
        Assert.Equal("105", Caption("GameplayLayer/play_moneyCaption").text);
        Host.Run(0.5f);
        // The win caption has not been written while no win is being shown.
        Assert.Null(Caption("WinLayer/win_moneyCaption").text);
        ui.UpdateCoinsVisual(140);
        Host.Run(2);
        // Two seconds in, the count-up toward 140 lies strictly between the old total and the new
        // one.
        Assert.InRange(int.Parse(Caption("WinLayer/win_moneyCaption").text), 101, 139);
        Host.Run(2.1f);
        Assert.Equal("140", Caption("WinLayer/win_moneyCaption").text);
    }

    [Fact]
    public void RankAndEnemyWidgets()
    {
        var ui = Load();
        ui.UpdatePlayerNickWidget(47);
        // A rank of 47 selects the icon named 40 and rankColors[1]; further down, 350 selects 310
        // and rankColors[7].
        Assert.True(On("GameplayLayer/PlayerNickWidget/Rank/40"));
        Assert.Equal("47", Caption("GameplayLayer/play_rankText").text);
        Assert.Equal(Game.rankColors[1], Caption("GameplayLayer/play_rankText").color);
        ui.UpdatePlayerNickWidget(350);
        Assert.True(On("GameplayLayer/PlayerNickWidget/Rank/310"));
        Assert.Equal(Game.rankColors[7], Caption("GameplayLayer/play_rankText").color);

        ui.SetEnemyWidget("Rival", 9);
        Assert.Equal("Rival", Find("GameplayLayer/play_enemyNick").GetComponent<Text>().text);
        // With 9 passed, only flag 4 of the five is shown.
        for (int i = 0; i < 5; i++) Assert.Equal(i == 4, On($"GameplayLayer/play_enemyFlags/{i}"));
    }

    [Fact]
    public void FightButtonsAndGameStart()
    {
        var ui = Load();
        ui.AllowFight();
        Assert.True(On("DrawLayer/draw_fightBtn") && On("DrawLayer/draw_restartBtn") && !On("DrawLayer/upgradePanel"));
        ui.DisallowFight();
        Assert.True(!On("DrawLayer/draw_fightBtn") && !On("DrawLayer/draw_restartBtn") && On("DrawLayer/upgradePanel"));

        ui.OnStartFight();
        Assert.True(!On("DrawLayer") && On("WelcomeLayer") && On("GameplayLayer") && !On("GameplayLayer/play_restartBtn"));
        // The in-game restart button appears between 14.8 s and 15.2 s after the fight starts.
        Host.Run(14.8f);
        Assert.False(On("GameplayLayer/play_restartBtn"));
        Host.Run(0.4f);
        Assert.True(On("GameplayLayer/play_restartBtn"));
        ui.OnStartGame();
        Assert.True(!On("WelcomeLayer") && On("GameplayLayer"));

        ui.OnStartFight();
        // With the gameplay layer hidden before that deadline, the button stays off after it
        // passes.
        ui.GameplayLayer.SetActive(false);
        Host.Run(15.2f);
        Assert.False(On("GameplayLayer/play_restartBtn"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LoseScreenOffersRewardedRestartFirst(bool videoReady)
    {
        var ui = Load();
        GameTest.isTestAd = videoReady;
        ui.OnLose();
        // The game-over screen is up by 2.1 s after the loss.
        Host.Run(2.1f);
        Assert.True(On("GameoverLayer"));
        Assert.Equal(videoReady, On("GameoverLayer/over_rewardedRestartBtn"));
        Assert.Equal(!videoReady, On("GameoverLayer/over_restartBtn"));
        Assert.False(On("GameoverLayer/over_centeredRestartBtn"));
        Host.Run(3.2f);
        // 3.2 s later the plain restart button is shown whether or not a video was offered.
        Assert.True(On("GameoverLayer/over_restartBtn"));
    }

    [Fact]
    public void WinScreenShowsTheBandOf23Wins()
    {
        var ui = Load(23);
        Game.Coins = 100;
        ui.OnWin();
        Host.Run(1.1f);
        Assert.True(On("WinLayer") && !On("GameplayLayer") && !On("WinLayer/win_rankUp"));
        // With 23 stored wins, the slider reads 2 inside the band from 20 to 30.
        Assert.Equal(2, Find("WinLayer/win_progressBarSlider").GetComponent<Slider>().value);
        Assert.Equal("20", Caption("WinLayer/progressBar/FirstLevel").text);
        Assert.Equal("30", Caption("WinLayer/progressBar/LastLevel").text);
        Assert.Equal(Game.rankColors[0], Caption("WinLayer/progressBar/LastLevel").color);
        Assert.True(On("WinLayer/progressBar/Ranks/Left/20") && On("WinLayer/progressBar/Ranks/Right/30"));
        Assert.Equal(100 + Game.levelWinReward, Game.Coins);
        // The caption already has a value, so the count-up started with the win screen.
        Assert.NotNull(Caption("WinLayer/win_moneyCaption").text); // the count-up has begun
        Assert.True(On("WinLayer/win_RvButtons") && !On("WinLayer/win_NextButton"));
    }

    [Fact]
    public void WinScreenRanksUpAt30Wins()
    {
        var ui = Load(30);
        GameTest.isTestAd = false;
        ui.OnWin();
        Host.Run(1.1f);
        // At 30 wins the bar pops up with the slider at -1, and the rank-up panel only appears a
        // second later.
        Assert.Equal(-1, Find("WinLayer/win_progressBarSlider").GetComponent<Slider>().value);
        Assert.Equal("Popup", Find("WinLayer/progressBar").GetComponent<Animator>().trigger);
        Assert.False(On("WinLayer/win_rankUp"));
        Host.Run(1);
        Assert.True(On("WinLayer/win_rankUp") && On("WinLayer/win_rankUp/Icon/30"));
        Assert.Equal("30", Caption("WinLayer/win_rankText").text);
        // After the rank-up the band moves on to 30–40, and its right end takes the next color.
        Assert.Equal("40", Caption("WinLayer/progressBar/LastLevel").text);
        Assert.Equal(Game.rankColors[1], Caption("WinLayer/progressBar/LastLevel").color);
        Assert.True(On("WinLayer/progressBar/Ranks/Left/30") && On("WinLayer/progressBar/Ranks/Right/40"));
        // With no video ready, the next button is shown in place of the video buttons.
        Assert.True(On("WinLayer/win_NextButton") && !On("WinLayer/win_RvButtons"));
    }

    [Fact]
    public void TripleCoinsRewardOnlyAWatchedVideo()
    {
        var ui = Load();
        ui.OnWin();
        Host.Run(1.1f);
        int coins = Game.Coins;
        GameTest.isTestAd = false;
        ui.TripleCoinRV();
        // An unwatched video pays nothing and leaves the video buttons in place.
        Assert.Equal(coins, Game.Coins);
        Assert.True(!On("WinLayer/win_tripleCoinParticles") && On("WinLayer/win_RvButtons"));

        GameTest.isTestAd = true;
        ui.TripleCoinRV();
        // A watched video adds two more level rewards on top of the one the win paid, which makes
        // three in all.
        Assert.Equal(coins + 2 * Game.levelWinReward, Game.Coins);
        Assert.True(On("WinLayer/win_tripleCoinParticles") && !On("WinLayer/win_RvButtons") && !On("WinLayer/win_NextButton"));
        Host.Run(1.6f);
        // The next button comes back 1.6 s after the bonus.
        Assert.True(On("WinLayer/win_NextButton"));
    }

    [Fact]
    public void RerollReloadsTheSceneWithOneUIManager()
    {
        var old = Load();
        Assert.Contains("TrackCustomEvent(rvWatched, type=reroll)", GameTests.Logged(old.ResetRV));
        // The old manager reads as false because it was destroyed by the reload, and exactly one
        // UIManager remains: the current instance.
        Assert.False(old);
        Assert.Same(UIManager.instance, Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(UIManager))));
    }

    [Fact]
    public void SettingsSwitchSavesTheSoundSetting()
    {
        var ui = Load();
        bool sound = AudioManager.soundEnable;
        ui.ShowSettings();
        var soundSwitch = Find("SettingsLayer/btnSwitchSound").GetComponent<SwitchBtn>();
        Assert.True(On("SettingsLayer") && soundSwitch.isOn == sound);
        ui.SetSoundSwitch();
        // One toggle flips the switch, the live setting and the saved pref together.
        Assert.True(soundSwitch.isOn != sound && AudioManager.soundEnable != sound && GameData.GetBool(GameData.OPT_SOUND) != sound);
        ui.HideSettings();
        Assert.False(On("SettingsLayer"));
        Assert.Contains("OpenPrivacyPolicy()", GameTests.Logged(ui.OpenPrivacy));
    }

    [Fact]
    public void BackKeyPausesUnderAnExitPrompt()
    {
        var ui = Load();
        Press();
        // A press within the first frame after loading is ignored; after a second has passed, the
        // prompt opens and time stops.
        Assert.True(!On("ExitLayer") && Time.timeScale == 1);
        Host.Run(1);
        Assert.Contains("OpenPlaque(exit_game)", Press());
        Assert.True(On("ExitLayer") && Time.timeScale == 0);
        ui.onCancelExitGameBtn();
        Assert.True(!On("ExitLayer") && Time.timeScale == 1);

        PayManager.supportExit = true;
        Host.Run(1);
        var log = Press();
        PayManager.supportExit = false;
        // With the platform's own exit supported, its dialog is opened instead of the layer, and
        // time is still paused.
        Assert.Contains("OpenExitGame()", log);
        Assert.True(!On("ExitLayer") && Time.timeScale == 0);

        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        ui.onClickExitGameBtn();
        Application.quitting -= onQuit;
        // Confirming the exit quits the application, which raises Application.quitting.
        Assert.True(quit);
    }

    [Fact]
    public void CameraTurnsFollowsAndZoomsWithTheFighters()
    {
        var follow = Framed(0.45f);
        // At a 0.45 aspect the horizontal zoom sits at its minimum.
        Assert.Equal(follow.XZoom, follow.minZoom);
        Assert.Equal(new Vector3(15, 0, 0), Camera.main.transform.eulerAngles);
        Game.levelManager.enemy.seat.transform.position = new Vector3(45, 10, 0);
        Host.Run(2);
        var position = Camera.main.transform.position;
        // The positions are compared as text so that small float noise does not fail the test.
        Assert.Equal(new Vector3(20, 10, -15).ToString(), position.ToString());
        Assert.InRange(Camera.main.fieldOfView, 70, 75);
    }

    [Fact]
    public void CameraEndingsKeepTheirTarget()
    {
        var follow = Framed();
        follow.VictoryZoom();
        Host.Run(1.1f);
        // The victory zoom turns the camera to -40 degrees of yaw and frames only the player's
        // seat, with maxZoom set to 25.
        Assert.Equal(new Vector3(15, -40, 0), Camera.main.transform.eulerAngles);
        Assert.Same(Game.levelManager.player.seat.transform, Assert.Single(follow.targets));
        Assert.Equal(25, follow.maxZoom);

        follow = Framed();
        follow.VictoryFallZoom();
        Assert.Same(Game.levelManager.player.seat.transform, Assert.Single(follow.targets));
        follow = Framed();
        follow.LossFallZoom();
        // Each ending keeps one target: the player on a victory fall, the enemy on a loss fall.
        Assert.Same(Game.levelManager.enemy.seat.transform, Assert.Single(follow.targets));
        Host.Run(1);
        Assert.Equal(5, Camera.main.transform.position.x, 1);
    }
}
