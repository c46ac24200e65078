/*
 * Tests for saved prefs under a fixed key prefix, analytics events reported around videos and
 * levels, and the camera's projection blend. The SDK and analytics calls are checked through the
 * text they log, which Logged collects by redirecting Console.Out for the length of one action.
 * The tests share static engine state and run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Wb.Extend;
using Xunit;

// The engine's objects, time and PlayerPrefs are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// What the action writes through Debug.Log, where the SDK stand-ins report their calls.
    /// </summary>
    internal static string Logged(Action action)
    {
        var log = new StringWriter();
        // The previous writer is kept so the finally block can put it back; if it stayed
        // redirected after a throw, output from later tests would go to a writer nobody reads.
        var console = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void GameDataKeepsPrefixedPrefsAndRuntimeValues()
    {
        GameData.SetInt("coins", 7);
        Assert.Equal(7, PlayerPrefs.GetInt("AQUAPARK_coins"));
        PlayerPrefs.SetInt("AQUAPARK_flag", 2);
        // A stored 2 reads as false even with true as the default, so GetBool does not treat every
        // non-zero int as true.
        Assert.False(GameData.GetBool("flag", true));
        GameData.SetBool("flag", true);
        Assert.True(GameData.GetBool("flag"));
        GameData.SetData("speed", 3f);
        GameData.SetData("", 4f);
        Assert.Equal(3f, GameData.GetData<float>("speed"));
        // The value set under an empty key is not kept and reads back as null.
        Assert.Null(GameData.GetData<object>(""));
    }

    [Fact]
    public void GameTJReportsVideosWithTheirEventIds()
    {
        Assert.Contains("TJCustomEvent(onVideoShow, hcdj_AD_gold)", Logged(() => GameTJ.VideoAD_Show("gold_mfzs")));
        // A placement with no known event id still reports the event, with an empty id.
        Assert.Contains("TJCustomEvent(onVideoShow, )", Logged(() => GameTJ.VideoAD_Show("unknown")));

        bool? watched = null;
        GameTest.isTestAd = true;
        var log = Logged(() => MyAD.OpenVideo("level_win_mfzs", done => watched = done));
        Assert.Contains("currentActivity.showReward(0)", log);
        Assert.Contains("TJCustomEvent(onVideoShow, hcdj_AD_level_win)", log);
        Assert.Contains("TJCustomEvent(onVideoCompleted, hcdj_AD_level_win)", log);
        Assert.Contains("TJCustomEvent(onVideoFinish, hcdj_AD_level_win)", log);
        Assert.True(watched);

        GameTest.isTestAd = false;
        log = Logged(() => MyAD.OpenVideo("level_win_mfzs", done => watched = done));
        GameTest.isTestAd = true;
        // With no video ready, the final logged line is the finish event, and no show event is
        // logged before it.
        Assert.Equal("TJCustomEvent(onVideoFinish, hcdj_AD_level_win)", log.Trim().Split('\n')[^1].Trim());
        Assert.DoesNotContain("onVideoShow", log);
        Assert.False(watched);
    }

    [Fact]
    public void GameTJReportsLevels()
    {
        // Fail and success carry the level number passed to Level_Enter.
        var log = Logged(() => { GameTJ.Level_Enter(3); GameTJ.Level_Fail(); GameTJ.Level_Succ(); });
        Assert.Contains("StartLevel(level_3)", log);
        Assert.Contains("FailLevel(level_3, )", log);
        Assert.Contains("FinishLevel(level_3, )", log);
    }

    [Fact]
    public void MatrixBlenderReachesTargetAndReplacesRunningBlend()
    {
        Time.timeScale = 1;
        var go = new GameObject("Blend Camera");
        var camera = go.AddComponent<Camera>();
        var blender = go.AddComponent<MatrixBlender>();
        var first = new Matrix4x4();
        first[0] = 2;
        blender.BlendToMatrix(first, 1f);
        Host.Run(0.5f);
        // Halfway through the one-second blend, element 0 lies between its start and the target 2.
        Assert.InRange(camera.projectionMatrix[0], 0.5f, 1.5f);

        var second = new Matrix4x4();
        second[5] = 4;
        blender.BlendToMatrix(second, 0.2f);
        Host.Run(0.4f);
        // The 0.2 s blend started mid-way replaces the first one; 0.4 s later the camera holds the
        // second matrix exactly.
        Assert.Equal(second, camera.projectionMatrix);
        // The object is destroyed so it does not stay in the shared scene for later tests.
        UnityEngine.Object.Destroy(go);
    }
}
