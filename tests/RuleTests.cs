/*
 * Drives the game through the GameTest harness and checks its rules: hearts, cloud data, level
 * building, rewards, material picks, touch steering, rating prompts, gifts, errors and purchases.
 * ToGame and the ToLevel helper load a level, Run issues scripted clicks, sets and waits, and
 * assertions then read the game's singletons, saved preferences and the captured Log. Tests that
 * change stored data write it first, then trigger a reload through a click or Restart so the game
 * reads it back. The helpers at the end turn scene state into comparable values: counts by kind,
 * joined labels, sampled colour names, one touch per engine step, and gifts steered into.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DataBase;
using IAP;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on, a group a test.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void HeartsRunOutRefillByTheClockAndUpgrade()
    {
        ToGame();
        // Three uses empty the starting pack of three, so the counter reads 0 and the timer shows
        // just under two hours.
        Run("click HeartsController.UseHeart", "click HeartsController.UseHeart", "click HeartsController.UseHeart");
        Assert.Equal("0", HeartsController.instance.remainedHearts.text);
        Assert.StartsWith("01 : 59", HeartsController.instance.remainedTime.text);
        // Both the controller and the database refuse a fourth heart, and the refusal leaves the
        // shop panel open.
        Assert.False(HeartsController.instance.UseHeart());
        Assert.False(LoadDataBase.UseHeart());
        Assert.True(Panel("shop").activeSelf);
        // Two refill times passed, one an hour ahead.
        string past = DateTime.Now.AddMinutes(-1).ToBinary().ToString(), ahead = DateTime.Now.AddHours(1).ToBinary().ToString();
        LoadDataBase.initilize();
        // All three hearts have refill times; the two in the past count as returned, and the one
        // an hour ahead drives the timer, hence "2" and "00 : 59" after the reload that GameOver
        // triggers.
        ZPlayerPrefs.SetString("hearts", JsonUtility.ToJson(new LoadDataBase.HeartsStatus
        {
            activeStatus = new bool[3], ballsStatus = new[] { true, true, true }, reloadTime = new[] { past, past, ahead }
        }));
        Run("click LevelTestScript.GameOver", "wait 0.1");
        Assert.Equal("2", HeartsController.instance.remainedHearts.text);
        Assert.StartsWith("00 : 59", HeartsController.instance.remainedTime.text);
        // Each upgrade steps the pack 3 → 5 → 10 → 15 and refills it; the repeated 15 shows the
        // last call stays at the cap.
        foreach (int size in new[] { 5, 10, 15, 15 })
        {
            LoadDataBase.UpgradeHeartsPack();
            Assert.Equal(size, LoadDataBase.GetHeartsLevel());
            Assert.Equal(size, LoadDataBase.GetRemainedHearts());
        }
        // A fresh install's pack of 3, one heart used, then the full pack; a heart of 15 comes back in 30 minutes.
        PlayerPrefs.DeleteAll();
        LoadDataBase.initilize();
        Assert.True(LoadDataBase.UseHeart());
        // The full upgrade jumps from 3 straight to 15 even with one heart used, and refills the
        // whole pack.
        Assert.True(LoadDataBase.FullUpgradeHeartsPack());
        Assert.Equal(15, LoadDataBase.GetHeartsLevel());
        Assert.Equal(15, LoadDataBase.GetRemainedHearts());
        Run("click HeartsController.UseHeart");
        Assert.StartsWith("00 : 29", HeartsController.instance.remainedTime.text);
    }

    [Fact]
    public void CloudDataIsTakenOnlyWhenBothLevelAndScoreAreHigher()
    {
        // Local progress is fixed at level 5 with top score 100 and saved, so every sign-in below
        // is compared against it.
        ToGame(5);
        LoadDataBase.TopScore = 100;
        LoadDataBase.Save();
        string cloud = Path.Combine(DataPath, "cloud.json");
        // Four payloads must all be refused: higher level with a lower score, higher score with a
        // lower level, truncated JSON, and an empty file.
        foreach (string data in new[] { Cloud(9, 50), Cloud(4, 500), "{\"level\": 9, \"topScore\": ", "" })
        {
            File.WriteAllText(cloud, data);
            Run("click MainMenu.SignInPlayer");
            Assert.Equal(5, LoadDataBase.Level);
            Assert.Equal(100, LoadDataBase.TopScore);
        }
        // Level 9 with score 300 beats both values, so it is taken without a logged exception, and
        // Restart shows it was saved.
        File.WriteAllText(cloud, Cloud(9, 300));
        Run("click MainMenu.SignInPlayer");
        Assert.DoesNotContain("[Exception]", Log);
        Restart();
        Assert.Equal(9, LoadDataBase.Level);
        Assert.Equal(300, LoadDataBase.TopScore);
    }

    [Fact]
    public void RoomsAreFilledFromTheLevelData()
    {
        // Level_11: 7 colour changers (the default), 2 static obstacles, 4 walls of 2 sides and 3 of 3; no gifts.
        ToGame(11);
        // Order follows Rooms: colour changers, static, dynamic, walls of the first kind, walls of
        // the second kind, gifts.
        Assert.Equal(new[] { 7, 2, 0, 4, 3, 0 }, Rooms("_2_Side", "_3_Side"));
        // Level 150 is built from Level_100: 10 dynamic obstacles, 19 walls of 9 sides and 14 of 10, 8 gifts.
        ToLevel(150);
        Assert.Equal(new[] { 7, 0, 10, 19, 14, 8 }, Rooms("_9_Side", "_10_Side"));
        // 19 + 14 = 33 counted walls, with room for up to seven more WallController objects.
        Assert.InRange(FindAll<WallController>().Length, 33, 33 + 7);
    }

    [Fact]
    public void RewardDialogOpensOnceAtTheEndOfARangeAndTheMeterStopsAtMax()
    {
        // Level 5 closes a reward range, so the dialog is open, the second icon is lit and
        // lastReward is stored as 4.
        ToGame(5);
        Assert.True(Panel("reward").activeSelf);
        Assert.True(RewardMeter.instance.rewardIcons[1].activeSelf);
        Assert.Equal(4, PlayerPrefs.GetInt("lastReward"));
        // After a reload on the same level the dialog stays closed; it opens only once per range.
        Run("click LevelTestScript.GameOver", "wait 0.1");
        Assert.False(Panel("reward").activeSelf);
        Assert.Equal("5 9 5", Labels());
        // At level 50 the labels read "45 49 49" and the eleventh icon is lit.
        ToLevel(50);
        Assert.Equal("45 49 49", Labels());
        Assert.True(RewardMeter.instance.rewardIcons[10].activeSelf);
        // Past the last range the meter shows MAX with a full bar, and lastReward stays at 50.
        ToLevel(51);
        Assert.StartsWith("-- MAX", Labels());
        Assert.Equal(1, RewardMeter.instance.bar.fillAmount);
        Assert.Equal(50, PlayerPrefs.GetInt("lastReward"));
    }

    [Fact]
    public void MaterialPickerNeverReturnsALockedPair()
    {
        ToGame();
        MaterialPicker picker = Find<MaterialPicker>();
        string[] three = { "Blue", "Green", "Red" };
        // Levels 0 and 9 give only three colours, 10 adds Yellow, and 20 adds Purple. "unpaired"
        // never appears, so every sample was a matching pair.
        Assert.Equal(three, Picks(picker, 0));
        Assert.Equal(three, Picks(picker, 9));
        Assert.Equal(three.Append("Yellow").OrderBy(n => n), Picks(picker, 10));
        Assert.Equal(three.Concat(new[] { "Purple", "Yellow" }).OrderBy(n => n), Picks(picker, 20));
    }

    [Fact]
    public void TouchTurnIsClampedStoppedWhenStationaryAndOffInTheMenu()
    {
        ToGame();
        // In the menu a drag changes neither the turn direction nor the ball's z.
        Finger(200, 0, TouchPhase.Began);
        Finger(225, 0, TouchPhase.Moved);
        Run("wait 0.5");
        Assert.Equal(0, TouchInPut.instance.direction.x);
        Assert.Equal(0, BallZ);
        // Touches are cleared so that no stale touch carries into the started run.
        Input.SetTouches();
        Run("click MainMenu.GameStarted");
        float speed = TouchInPut.instance.rotationSpeed;
        Finger(200, 0, TouchPhase.Began);
        // A 25-pixel x drag gives 10 × speed, so x is clamped to 10. The 4-pixel y drag is under
        // the limit and passes through.
        Finger(225, 4, TouchPhase.Moved);
        Assert.Equal(10 * speed, TouchInPut.instance.direction.x);
        Assert.Equal(4 * speed, TouchInPut.instance.direction.y);
        // The drag back of -25 clamps to -10.
        Finger(200, 4, TouchPhase.Moved);
        Assert.Equal(-10 * speed, TouchInPut.instance.direction.x);
        Finger(200, 4, TouchPhase.Stationary);
        Assert.Equal(0, TouchInPut.instance.direction.x);
        // Further stationary frames must leave the level's z rotation unchanged, while the ball
        // keeps moving forward.
        Transform level = FindAll<Transform>().First(t => t.name == "Level");
        float angle = level.eulerAngles.z;
        Finger(200, 4, TouchPhase.Stationary);
        Finger(200, 4, TouchPhase.Stationary);
        Assert.Equal(angle, level.eulerAngles.z);
        Assert.True(BallZ > 0);
    }

    [Fact]
    public void RatingLaterKeepsAskingNoThanksAndRatedEndIt()
    {
        ToGame(12);
        RatingAsk.instance.StartRateUs();
        Assert.True(Panel("rating").activeSelf);
        // "Later" closes the panel and stores "later", so the next StartRateUs asks again.
        Run("click RatingAsk.Later");
        Assert.False(Panel("rating").activeSelf);
        Assert.Equal("later", PlayerPrefs.GetString("Rating"));
        RatingAsk.instance.StartRateUs();
        Assert.True(Panel("rating").activeSelf);
        // "No thanks" stores its answer and removes the RatingAsk object.
        Run("click RatingAsk.noThanks");
        Assert.Equal("nothanks", PlayerPrefs.GetString("Rating"));
        Assert.Null(Find<RatingAsk>());
        // With "rated" stored, a reloaded level's StartRateUs shows nothing, even after a frame.
        PlayerPrefs.SetString("Rating", "rated");
        Run("click LevelTestScript.GameOver", "wait 0.1");
        RatingAsk.instance.StartRateUs();
        Host.Frames(1);
        Assert.False(Panel("rating").activeSelf);
        Assert.Null(Find<RatingAsk>());
    }

    [Fact]
    public void GiftsFromLevel28AndAShieldAbsorbsExactlyOneWrongHit()
    {
        // One gift per ten levels plus one: three on level 28.
        ToGame(28);
        // Three gifts on level 28 and none on 27 show that gifts start at 28.
        Assert.Equal(3, FindAll<Items>().Length);
        ToLevel(27);
        Assert.Empty(FindAll<Items>());
        // Past the two unhittable seconds, then a shield.
        Run("click MainMenu.GameStarted", "swipe 2");
        // Steering with true keeps the ball on its own colours, as Pick's summary describes, until
        // the shield is picked up.
        Steer(true, 45);
        GameObject shield = PlayerHitController.instance.shield;
        Pick(BallZ + 1.5f, Items.ItemType.shield);
        Assert.True(shield.activeSelf);
        // Up to 40 wrong-colour steps, stopping as soon as the shield drops.
        for (int steps = 0; steps < 40 && shield.activeSelf; steps++)
        {
            Steer(false);
        }
        Assert.False(shield.activeSelf);
        // The hit that took the shield did not end the run; further wrong hits do.
        Assert.False(Panel("chance").activeSelf);
        Steer(false, 40);
        Assert.True(Panel("chance").activeSelf);
    }

    [Fact]
    public void NoCollisionAndSlowMotionLastFiveSeconds()
    {
        // Taken together with level 49's own gift, whatever it is, so that all end at once.
        StartRun(49);
        Items own = Find<Items>();
        // The two gifts are taken with the level's own gift at the same z, so all their timers
        // start together.
        float start = Pick(own.transform.position.z, Items.ItemType.noCollusion, Items.ItemType.slowMotion);
        Assert.False(own.holder.activeSelf);
        // Slow motion halves the time scale.
        Assert.Equal(0.5f, Time.timeScale);
        // Keeps hitting other colours until 4.8 s after the pickup, or until touch is off.
        while (Time.time < start + 4.8f && GameManager.instance.touchState)
        {
            Steer(false);
        }
        // Pieces of other colours were met (their colliders are off) and the run goes on.
        Assert.Contains(FindAll<WallController>(), w => !w.slices[0].GetComponent<Collider>().enabled);
        Assert.False(Panel("chance").activeSelf);
        Assert.Equal(0.5f, Time.timeScale);
        // Waits up to 60 frames for the time scale to return to 1, which must happen 4.9–5.1 s
        // after the pickup.
        for (int frames = 0; frames < 60 && Time.timeScale != 1; frames++)
        {
            Host.Frames(1);
        }
        Assert.InRange(Time.time - start, 4.9f, 5.1f);
        Assert.True(PlayerHitController.instance.renderer.enabled);
        // Once the effects end, wrong hits end the run again.
        Steer(false, 40);
        Assert.True(Panel("chance").activeSelf);
    }

    [Fact]
    public void EmptyLevelNumberIsLoggedAndTheRunGoesOn()
    {
        StartRun();
        // Setting levelNum with no value makes the level parse throw, and the exception is logged.
        Run("set LevelTestScript.levelNum", "click LevelTestScript.OnUpdateNewLevel");
        Assert.Contains("[Exception] FormatException", Log);
        float z = BallZ;
        Run("wait 0.5");
        // The scene stays at index 1, the ball travels more than 3 units in half a second, and the
        // level stays 0.
        Assert.Equal(1, Engine.CurrentScene);
        Assert.True(BallZ > z + 3);
        Assert.Equal(0, LoadDataBase.Level);
    }

    [Fact]
    public void DeclinedPurchaseShowsTheErrorAndLeavesAdsOn()
    {
        ToGame();
        // The purchase fails with "OnPurchaseFailed", so ads stay on and the remove-ads holder
        // stays visible.
        Run("click InAppManager.OpenShop", "click InAppManager.BuyProductID noAds");
        InAppManager shop = Find<InAppManager>();
        Assert.True(Panel("shopError").activeInHierarchy);
        Assert.Equal("OnPurchaseFailed", shop.errorText.text);
        Assert.False(LoadDataBase.Ads);
        Assert.True(shop.adsRemoveHolder.activeSelf);
        int banners = Banners();
        // A reload still requests exactly one more banner.
        Run("click LevelTestScript.GameOver", "wait 0.1");
        Assert.Equal(banners + 1, Banners());
    }

    /// <summary>
    /// Counts only log lines that are exactly "[Warning] RequestBanner" once trimmed.
    /// </summary>
    int Banners() => Log.Split('\n').Count(line => line.Trim() == "[Warning] RequestBanner");

    /// <summary>
    /// Sets the level number, reloads that level and waits a tenth of a second for it to build.
    /// </summary>
    void ToLevel(int level) => Run("set LevelTestScript.levelNum " + level, "click LevelTestScript.OnUpdateNewLevel", "wait 0.1");

    static string Cloud(int level, double score)
    {
        // Starts from the saved UserInfo so that only level and topScore differ from local data.
        LoadDataBase.UserInfo info = JsonUtility.FromJson<LoadDataBase.UserInfo>(ZPlayerPrefs.GetString("UserInfo"));
        info.level = level;
        info.topScore = score;
        return JsonUtility.ToJson(info);
    }

    /// <summary>
    /// Colour changers, static and dynamic obstacles, walls of the two kinds (plain or sequence), gifts.
    /// </summary>
    static int[] Rooms(string wall1, string wall2)
    {
        Transform[] all = FindAll<Transform>();
        // Only direct children of "Level" are counted. The leading underscore in "_9_Side" keeps
        // "Wall_x_19_Side(Clone)" from matching, since its 9 is preceded by 1.
        int Walls(string sides) => all.Count(t => t.parent != null && t.parent.name == "Level" && t.name.Contains("Wall_") && t.name.EndsWith(sides + "(Clone)"));
        return new[] { FindAll<MaterialChangePoint>().Length, all.Count(t => t.tag == "staticObstical"),
            all.Count(t => t.tag == "dynamicObstical"), Walls(wall1), Walls(wall2), FindAll<Items>().Length };
    }

    static string Labels()
    {
        RewardMeter meter = RewardMeter.instance;
        // label_1, label_2 and label_r, joined by single spaces.
        return meter.label_1.text + " " + meter.label_2.text + " " + meter.label_r.text;
    }

    /// <summary>
    /// Draws 200 pairs. A pair counts as its colour name only when the second name is the first
    /// plus "Ball"; any other pair becomes "unpaired". The names are then deduplicated and sorted.
    /// </summary>
    static string[] Picks(MaterialPicker picker, int level) => Enumerable.Range(0, 200).Select(_ => picker.GetMaterial(level))
        .Select(pair => pair[1].name == pair[0].name + "Ball" ? pair[0].name : "unpaired").Distinct().OrderBy(n => n).ToArray();

    static void Finger(float x, float y, TouchPhase phase)
    {
        // One touch at x, 400 + y, followed by a single engine step to process it.
        Input.SetTouches(new Touch { position = new Vector2(x, 400 + y), phase = phase });
        Engine.Step();
    }

    /// <summary>
    /// Copies of the scene's gift prefabs at z, steered to along the ball's own colours; the time they were taken.
    /// </summary>
    float Pick(float z, params Items.ItemType[] types)
    {
        // Reads the private giftItems array of the scene's LevelLoader through reflection.
        GameObject[] prefabs = (GameObject[])typeof(LevelLoader).GetField("giftItems", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(Find<LevelLoader>());
        // One copy of the first prefab of each type, placed at x 0, y 1.3 and the given z.
        Items[] gifts = types.Select(type => UnityEngine.Object.Instantiate(prefabs.First(p => p.GetComponent<Items>().type == type),
            new Vector3(0, 1.3f, z), Quaternion.identity).GetComponent<Items>()).ToArray();
        // Steers for up to 100 steps until every gift's holder is off, then asserts that all were
        // taken and returns the time of the last step.
        for (int steps = 0; steps < 100 && gifts.Any(g => g.holder.activeSelf); steps++)
        {
            Steer(true);
        }
        Assert.All(gifts, g => Assert.False(g.holder.activeSelf));
        return Time.time;
    }
}
