using System.IO;
using System.Linq;
using DataBase;
using IAP;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// One short test a job of the game, from the start.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void LaunchCyclesTheBackgroundThenLoadsTheGame()
    {
        UnityEngine.UI.Image background = Find<Loading>().BG;
        Run("wait 0.1");
        Color first = background.color;
        Run("wait 0.6");
        Assert.NotEqual(first, background.color);
        Assert.Equal(0, Engine.CurrentScene);
        Run("wait 1.4");
        Assert.Equal(1, Engine.CurrentScene);
    }

    [Fact]
    public void LevelIsBuiltFromItsData()
    {
        ToGame();
        // Level_0: three walls of two sides and two of three sides, seven colour changers, no obstacles.
        WallController[] walls = FindAll<WallController>();
        Assert.Equal(new[] { 1, 1, 1, 2, 2 }, walls.Select(w => w.slices.Length).OrderBy(n => n));
        Assert.Equal(7, FindAll<MaterialChangePoint>().Length);
        foreach (WallController wall in walls)
        {
            Assert.All(wall.fragments, f => Assert.Equal(wall.tag, f.GetComponent<Renderer>().material.name));
            Assert.All(wall.slices, slice => Assert.NotEqual(wall.tag, slice.tag));
        }
        Assert.Contains(PlayerHitController.instance.tag, new[] { "Red", "Blue", "Green" });
        Assert.Equal(PlayerHitController.instance.tag + "Ball", PlayerHitController.instance.renderer.material.name);
        Assert.Equal("music0", SoundManager.instance.music.clip.name);
        Assert.Equal("0", RewardMeter.instance.label_1.text);
        Assert.Equal("4", RewardMeter.instance.label_2.text);
        Assert.True(Find<LevelMeter>().levelMeter.maxValue > 80);
    }

    [Fact]
    public void ChoosingABallAndSwipingStartsTheRun()
    {
        ToGame();
        Run("click MainMenu.NextBall");
        Assert.True(Panel("lock").activeSelf);
        Assert.Equal("7", MainMenu.instance.lockLevel.text);
        Run("click MainMenu.GameStarted");
        Assert.True(GameManager.instance.IsMainMenu);
        Run("click MainMenu.PreviusBall");
        Assert.False(Panel("lock").activeSelf);
        Run("click MainMenu.GameStarted", "swipe 2");
        Assert.False(GameManager.instance.IsMainMenu);
        Assert.False(Panel("menu").activeSelf);
        Assert.All(MainMenu.instance.buttonsList, b => Assert.False(b.activeSelf));
        Assert.Equal("begin0", SoundSFX.instance.AC.clip.name);
        // Unhittable for two seconds: a piece of another colour doesn't end the run.
        SteerTo(NextPiece(false));
        Run("wait 0.8");
        Assert.False(Panel("chance").activeSelf);
        Assert.True(BallZ > 10);
    }

    [Fact]
    public void SwipesTurnTheLevelAndTheMeterFollows()
    {
        StartRun();
        Transform level = FindAll<Transform>().First(t => t.name == "Level");
        float before = level.eulerAngles.z;
        Run("swipe 30");
        // 30 pixels at sensitivity 2 and turn speed 0.5 on level 0: 30 degrees.
        Assert.Equal((before - 30 + 360) % 360, level.eulerAngles.z, 1);
        Run("wait 1");
        LevelMeter meter = Find<LevelMeter>();
        Assert.Equal((BallZ * 100 / meter.levelMeter.maxValue).ToString("F2") + " % ", meter.percent.text);
        Assert.Equal("0%", meter.lastRecordLabel.text);
        Assert.Contains(level.GetComponentsInChildren<Transform>(), t => t.name == "TrailPiece(Clone)");
        Assert.Equal(BallZ, Find<TrailController>().trailHolder.position.z, 3);
        Assert.True(Find<Splash>().enabled);
    }

    [Fact]
    public void OwnColourBreaksAWallAndAnotherEndsTheRun()
    {
        StartRun();
        GameObject piece = NextPiece(true);
        SteerTo(piece);
        Run("wait 0.6");
        Assert.True(int.Parse(MainMenu.instance.GameScore.text) >= 2);
        Assert.All(piece.GetComponent<FragmentSlice>().fragments, f => Assert.Null(f.transform.parent));
        Crash();
        Assert.True(Panel("chance").activeSelf);
        Assert.False(GameManager.instance.touchState);
    }

    [Fact]
    public void WinningSavesTheLevelAndBuildsTheNext()
    {
        StartRun();
        Autopilot(12);
        Run("wait 2.5");
        Assert.True(Panel("win").activeSelf);
        Assert.Equal(1, LoadDataBase.Level);
        Assert.Equal(int.Parse(MainMenu.instance.GameScore.text), LoadDataBase.TopScore);
        Assert.Equal("Level 1", FindAll<LabelController>().First(l => l.type == LabelType.levelLabel_win).tLabel.text);
        Assert.All(MainMenu.instance.buttonsList, b => Assert.True(b.activeSelf));
        Run("click LevelTestScript.GameWin", "wait 0.1");
        Assert.Equal(1, Engine.CurrentScene);
        Assert.True(Panel("menu").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("testLevel"));
        Assert.Equal("music1", SoundManager.instance.music.clip.name);
    }

    [Fact]
    public void LostRunGoesOnForAHeartOrAnAdThenEnds()
    {
        StartRun(40);
        Crash();
        Run("click GameLoseChance.UseHeart");
        Assert.False(Panel("chance").activeSelf);
        Assert.Equal("2", HeartsController.instance.remainedHearts.text);
        float z = BallZ;
        Run("wait 0.5");
        Assert.True(BallZ > z + 3);
        Crash();
        Run("click GameLoseChance.WatchAds");
        Assert.False(Panel("chance").activeSelf);
        Crash();
        Run("click GameLoseChance.NoThanks");
        Assert.True(Panel("lose").activeSelf);
        Assert.Equal(MainMenu.instance.GameScore.text, MainMenu.instance.GameLoseScore.text);
        Assert.InRange(LoadDataBase.LastGamePercent - float.Parse(Find<LevelMeter>().percent.text.Split(" ")[0]), -0.01f, 0.01f);
        Run("click LevelTestScript.GameOver", "wait 0.1");
        Assert.True(Panel("menu").activeSelf);
        Assert.Equal(40, LoadDataBase.Level);
    }
}
