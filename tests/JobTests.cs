/*
 * End-to-end facts that play the game through GameTest's scripted steps (wait seconds, click
 * Class.Method with an optional argument, swipe a pixel distance, press a key, set a control,
 * quit) and then read back scene objects, panels, saved prefs, the log and scheduled
 * notifications. Each fact begins with ToGame or StartRun, several of them with a level number,
 * and reaches the objects it checks through Find, FindAll and Panel. The waits between steps
 * decide how far the game has run when each assertion reads it, so changing a wait or the order of
 * steps can change what is seen.
 */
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
        // Sampling at 0.1 s and again at 0.7 s (0.1 + 0.6) must give two different background
        // colours while scene 0 is still loaded; by 2.1 s (0.7 + 1.4) scene 1 has replaced it.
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
        // Slice counts are sorted so the check does not depend on wall order; each count is one
        // below the side count named above, so two sides give 1 and three give 2.
        Assert.Equal(new[] { 1, 1, 1, 2, 2 }, walls.Select(w => w.slices.Length).OrderBy(n => n));
        Assert.Equal(7, FindAll<MaterialChangePoint>().Length);
        foreach (WallController wall in walls)
        {
            // A wall's fragments carry its colour as their material name and every slice carries
            // another colour, which is the split the later facts rely on when they steer into a
            // slice.
            Assert.All(wall.fragments, f => Assert.Equal(wall.tag, f.GetComponent<Renderer>().material.name));
            Assert.All(wall.slices, slice => Assert.NotEqual(wall.tag, slice.tag));
        }
        Assert.Contains(PlayerHitController.instance.tag, new[] { "Red", "Blue", "Green" });
        // The ball's material name is its tag plus Ball, so Red gives RedBall; the same rule is
        // checked later on the ball chosen in the menu.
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
        // NextBall picks a ball that is still locked at this level, so GameStarted shows the lock
        // panel naming level 7 instead of starting.
        Run("click MainMenu.GameStarted", "click MainMenu.NextBall");
        Assert.True(Panel("lock").activeSelf);
        Assert.Equal("7", MainMenu.instance.lockLevel.text);
        // While that ball is locked, a swipe after GameStarted leaves the game in the main menu;
        // stepping back with PreviusBall to an open ball lets the same two steps start the run.
        Run("click MainMenu.GameStarted", "swipe 2");
        Assert.True(GameManager.instance.IsMainMenu);
        Assert.True(Panel("menu").activeSelf);
        Run("click MainMenu.PreviusBall");
        Assert.False(Panel("lock").activeSelf);
        Run("click MainMenu.GameStarted", "swipe 2");
        Assert.False(GameManager.instance.IsMainMenu);
        Assert.False(Panel("menu").activeSelf);
        Assert.All(MainMenu.instance.buttonsList, b => Assert.False(b.activeSelf));
        Assert.Equal("begin0", SoundSFX.instance.AC.clip.name);
        // Unhittable for two seconds: a piece of another colour doesn't end the run.
        SteerTo(NextWall().slices[0]);
        Run("wait 0.8");
        Assert.False(Panel("chance").activeSelf);
        // Passing z 10 within 0.8 s shows the ball kept going through the slice.
        Assert.True(BallZ > 10);
    }

    [Fact]
    public void SwipesTurnTheLevelAndTheMeterFollows()
    {
        StartRun();
        // The meter counts from a begin point ten units behind the ball.
        LevelMeter meter = Find<LevelMeter>();
        meter.beginPoint.position = new Vector3(0, 0, -10);
        // init follows the move so that the meter's readings below use the new begin point; the
        // lost-run fact repeats this pair.
        meter.init();
        Transform level = FindAll<Transform>().First(t => t.name == "Level");
        float before = level.eulerAngles.z;
        Run("swipe 30");
        // 30 pixels at sensitivity 2 and turn speed 0.5 on level 0: 30 degrees.
        Assert.Equal((before - 30 + 360) % 360, level.eulerAngles.z, 1);
        Run("wait 1");
        float end = meter.endPoint.position.z;
        // Worked case: a ball at z 20 and an end at z 90 give 30 × 100 / 100, shown as 30.00 %
        // with its trailing space, and a fill of 0.3, which is checked to three places.
        Assert.Equal(((BallZ + 10) * 100 / (end + 10)).ToString("F2") + " % ", meter.percent.text);
        Assert.Equal((BallZ + 10) / (end + 10), meter.LevelMeterFG.fillAmount, 3);
        Assert.Equal("0%", meter.lastRecordLabel.text);
        Assert.Contains(level.GetComponentsInChildren<Transform>(), t => t.name == "TrailPiece(Clone)");
        // The trail's holder keeps pace with the ball's z, and the pieces it drops are parented
        // under Level, so they turn with it.
        Assert.Equal(BallZ, Find<TrailController>().trailHolder.position.z, 3);
        // A trail tilted ten degrees back eases 1.5 degrees a frame the short way to zero.
        Transform trail = Find<TrailController>().trailRenderer;
        trail.rotation = Quaternion.Euler(-10, 0, 0);
        Host.Frames(1);
        // Reading back turns -10 into 350, so one 1.5 degree step toward zero lands on 351.5, not
        // 348.5.
        Assert.Equal(351.5f, trail.eulerAngles.x, 1);
        Assert.True(Find<Splash>().enabled);
    }

    [Fact]
    public void OwnColourBreaksAWallAndAnotherEndsTheRun()
    {
        StartRun();
        GameObject piece = NextWall().gameObject;
        SteerTo(piece);
        Run("wait 0.6");
        // Breaking the wall shows in two ways: the score reaches at least 2 and every fragment
        // listed by the piece's FragmentSlice loses its parent.
        Assert.True(int.Parse(MainMenu.instance.GameScore.text) >= 2);
        Assert.All(piece.GetComponent<FragmentSlice>().fragments, f => Assert.Null(f.transform.parent));
        Crash();
        Assert.True(Panel("chance").activeSelf);
        Assert.False(GameManager.instance.touchState);
    }

    [Fact]
    public void GiftsOnLaterLevelsGiveTheirPowerUp()
    {
        ToGame(30);
        // Two NextBall clicks select index 2 of ballsList2, whose renderer is then watched for
        // blinking.
        Run("click MainMenu.NextBall", "click MainMenu.NextBall", "click MainMenu.GameStarted", "swipe 2");
        // The chosen ball wears the ball's colour and blinks through its two unhittable seconds.
        Renderer ball = MainMenu.instance.ballsList2[2].GetComponent<MeshRenderer>();
        Assert.Equal(PlayerHitController.instance.tag + "Ball", ball.material.name);
        // Two or three flips of enabled across the span of 30 mean blinking, not a steady on or
        // off.
        Assert.InRange(Toggles(() => ball.enabled, 30), 2, 3);
        Items gift = Find<Items>();
        // Level 30 has four gifts; only the first stays, so that no shield outlasts the spell.
        foreach (Items other in FindAll<Items>().Where(g => g != gift))
        {
            other.gameObject.SetActive(false);
        }
        // The autopilot runs to 0.2 units past the gift, so the ball has passed it and its holder
        // is hidden.
        Autopilot(10, gift.transform.position.z + 0.2f);
        Assert.False(gift.holder.activeSelf);
        Assert.Equal(Items.ItemType.noCollusion, gift.type);
        // Collecting the noCollusion gift restarts the blinking, and its shield carries the ball
        // through a slice for 1.5 s; 3 s later the ball shows steadily and a crash ends the run
        // again.
        Assert.InRange(Toggles(() => ball.enabled, 30), 2, 3);
        SteerTo(NextWall().slices[0]);
        Run("wait 1.5");
        Assert.False(Panel("chance").activeSelf);
        Run("wait 3");
        Assert.True(ball.enabled);
        Crash();
        Assert.True(Panel("chance").activeSelf);
    }

    [Fact]
    public void WinningSavesTheLevelAndBuildsTheNext()
    {
        StartRun();
        Autopilot(12);
        Run("wait 2.5");
        Assert.True(Panel("win").activeSelf);
        // Winning level 0 stores 1 as the level, so the win label, testLevel and the music track
        // (music0 before, music1 after) all move on by one.
        Assert.Equal(1, LoadDataBase.Level);
        Assert.Equal(int.Parse(MainMenu.instance.GameScore.text), LoadDataBase.TopScore);
        Assert.Equal("Level 1", FindAll<LabelController>().First(l => l.type == LabelType.levelLabel_win).tLabel.text);
        Assert.All(MainMenu.instance.buttonsList, b => Assert.True(b.activeSelf));
        // GameWin reloads scene 1, which builds the next level and shows the menu again.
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
        // The last percent saved counts from the begin point, as the meter shows it.
        Find<LevelMeter>().beginPoint.position = new Vector3(0, 0, -10);
        Find<LevelMeter>().init();
        Crash();
        // Using a heart drops the count from 3 to 2 and resumes the run: the ball gains over 3
        // units in 0.5 s.
        Run("click GameLoseChance.UseHeart");
        Assert.False(Panel("chance").activeSelf);
        Assert.Equal("2", HeartsController.instance.remainedHearts.text);
        float z = BallZ;
        Run("wait 0.5");
        Assert.True(BallZ > z + 3);
        Crash();
        // The chance is offered again after each further crash, whether it was paid for by a heart
        // or an ad; NoThanks ends the run with the lose panel.
        Run("click GameLoseChance.WatchAds");
        Assert.False(Panel("chance").activeSelf);
        Crash();
        Run("click GameLoseChance.NoThanks");
        Assert.True(Panel("lose").activeSelf);
        Assert.Equal(MainMenu.instance.GameScore.text, MainMenu.instance.GameLoseScore.text);
        // The meter text reads like 37.50 % with a trailing space, so its first space-split token
        // is the number; the 0.01 margin covers the two-decimal rounding.
        Assert.InRange(LoadDataBase.LastGamePercent - float.Parse(Find<LevelMeter>().percent.text.Split(" ")[0]), -0.01f, 0.01f);
        Run("click LevelTestScript.GameOver", "wait 0.1");
        Assert.True(Panel("menu").activeSelf);
        // A loss leaves the stored level at 40.
        Assert.Equal(40, LoadDataBase.Level);
    }

    [Fact]
    public void HeartsAreUsedCountedDownAndOpenTheShopWhenGone()
    {
        ToGame();
        // The game starts with three hearts; one use starts a two-hour refill countdown shown as
        // 01 : 59 : ss, with the fill near empty.
        Assert.Equal("3", HeartsController.instance.remainedHearts.text);
        Run("click HeartsController.UseHeart", "wait 0.1");
        Assert.Equal("2", HeartsController.instance.remainedHearts.text);
        Assert.StartsWith("01 : 59 : ", HeartsController.instance.remainedTime.text);
        Assert.InRange(HeartsController.instance.fill.fillAmount, 0f, 0.02f);
        // Using the last two hearts leaves 0 without opening the shop; only a further attempt with
        // none left opens it.
        Run("click HeartsController.UseHeart", "click HeartsController.UseHeart");
        Assert.Equal("0", HeartsController.instance.remainedHearts.text);
        Assert.False(Panel("shop").activeSelf);
        Run("click HeartsController.UseHeart");
        Assert.True(Panel("shop").activeSelf);
    }

    [Fact]
    public void PurchasesAreDeclinedUnlessTheStorePays()
    {
        ToGame();
        // A reloaded scene's shop gets the store's answers.
        Run("click LevelTestScript.GameOver", "wait 0.1", "click ShopController.ShowShop");
        Assert.True(Panel("shop").activeSelf);
        // Without TestPays the store declines: the error panel shows and ads stay on.
        Run("click InAppManager.BuyProductID noAds");
        Assert.True(Panel("shopError").activeSelf);
        Assert.False(LoadDataBase.Ads);
        Run("click InAppManager.RestorePurchases");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Log);
        // With TestPays set, noAds turns Ads on and hides its offer, while pack_1 raises hearts to
        // level 5 and swaps its holder for pack 2's.
        UnityPurchasing.TestPays = true;
        Run("click InAppManager.BuyProductID noAds", "click InAppManager.BuyProductID pack_1");
        Assert.True(LoadDataBase.Ads);
        Assert.False(Find<InAppManager>().adsRemoveHolder.activeSelf);
        Assert.Equal(5, LoadDataBase.GetHeartsLevel());
        Assert.True(Find<InAppManager>().Pack_2_holder.activeSelf);
        Assert.False(Find<InAppManager>().Pack_1_holder.activeSelf);
    }

    [Fact]
    public void AdsAreShownUntilRemoved()
    {
        StartRun(40);
        // Level 40 requests a banner at once and shows an interstitial when the chance is
        // declined.
        Assert.Contains("RequestBanner", Log);
        Crash();
        Run("click GameLoseChance.NoThanks");
        Assert.Contains("interstitial shown", Log);
        Assert.True(AdsController.instance.IsRewardedAdsReady());
        // setUnityDefault leaves no rewarded ad ready, and setAdmobDefault makes one ready again.
        Run("click AdsController.setUnityDefault");
        Assert.False(AdsController.instance.IsRewardedAdsReady());
        Run("click AdsController.setAdmobDefault");
        Assert.True(AdsController.instance.IsRewardedAdsReady());
        UnityPurchasing.TestPays = true;
        Run("click InAppManager.BuyProductID noAds");
        // Split gives one more part than there are matches, so two logged lines give 3 parts;
        // equal lengths before and after mean no new banner or interstitial once ads are removed.
        int shown = Log.Split("interstitial shown").Length;
        int banners = Log.Split("RequestBanner").Length;
        Run("click AdsController.RequestBanner", "click AdsController.RequestInterstitial false");
        Assert.Equal(shown, Log.Split("interstitial shown").Length);
        Assert.Equal(banners, Log.Split("RequestBanner").Length);
    }

    [Fact]
    public void SettingsPauseTheRunAndSaveTheirChoices()
    {
        StartRun();
        Run("key Escape");
        Assert.True(Panel("settings").activeSelf);
        // Escape opens settings and freezes the ball, which shows in its unchanged z after all
        // four changes.
        float z = BallZ;
        Run("set Setting.rotationSpeedSlider 3", "click Setting.MusicOnOff", "click Setting.SFXOnOff", "click Setting.VibrationOnOff");
        Assert.Equal(z, BallZ);
        // The slider's 3 is shown as 3.00, music and SFX volumes drop to 0, and the music icon
        // becomes musicOff.
        Assert.Equal("3.00", Find<Setting>().label.text);
        Assert.Equal(0, SoundManager.instance.music.volume);
        Assert.Equal(0, SoundManager.instance.SFX.volume);
        Assert.Equal("musicOff", Find<Setting>().musicImg.sprite.name);
        Run("wait 0.2", "key Escape");
        Assert.False(Panel("settings").activeSelf);
        Assert.Equal(3, TouchInPut.instance.rotationSpeed);
        Transform level = FindAll<Transform>().First(t => t.name == "Level");
        float angle = level.eulerAngles.z;
        Run("swipe 10");
        // With the earlier fact's figures, 10 pixels × speed 3 × turn 0.5 give 15 degrees, so the
        // slider's value takes the place of the sensitivity 2.
        Assert.Equal((angle - 15 + 360) % 360, level.eulerAngles.z, 1);
        Assert.True(BallZ > z);
        Run("click MainMenu.GamePused false");
        // Pausing shows the menu buttons again; after resuming, the ball gains over a unit in 0.2
        // s.
        Assert.All(MainMenu.instance.buttonsList, b => Assert.True(b.activeSelf));
        z = BallZ;
        Run("wait 0.2", "click MainMenu.GameResume false", "wait 0.2");
        Assert.True(BallZ > z + 1);
        Run("click MainMenu.ExitGame");
        Assert.Contains("Application.Quit", Log);
        Restart();
        // After Restart the three toggles stay off and rotationSpeed stays 3, so the settings
        // outlast the session.
        Assert.False(LoadDataBase.Music || LoadDataBase.Sfx || LoadDataBase.Vibration);
        Assert.Equal(3, PlayerPrefs.GetFloat("rotationSpeed"));
    }

    [Fact]
    public void LabelsShowTheSavedData()
    {
        ToGame(3);
        LabelController[] labels = FindAll<LabelController>();
        // Label returns the text of the first label of a given type; player name and score use
        // tMesh instead of tLabel.
        string Label(LabelType type) => labels.First(l => l.type == type).tLabel.text;
        // At level 3 the labels show 3 and the next level as 4; an unnamed player reads No Name
        // with a score of 0.
        Assert.Equal("3", Label(LabelType.CurrentLevel));
        Assert.Equal("4", Label(LabelType.NextLevel));
        Assert.Equal("No Name", labels.First(l => l.type == LabelType.PlayerName).tMesh.text);
        Assert.Equal("0", labels.First(l => l.type == LabelType.PlayerScore).tMesh.text);
    }

    [Fact]
    public void RewardMeterOpensTheRewardAtTheEndOfARange()
    {
        ToGame(5);
        // At level 5 the reward range has ended: label_r shows 4, the indicator sits at x 200, the
        // reward panel opens with icon 1, and lastReward is saved as 4.
        Assert.Equal("4", RewardMeter.instance.label_r.text);
        Assert.Equal(200, RewardMeter.instance.indicPos.localPosition.x);
        Assert.True(Panel("reward").activeSelf);
        Assert.True(RewardMeter.instance.rewardIcons[1].activeSelf);
        Assert.Equal(4, PlayerPrefs.GetInt("lastReward"));
    }

    [Fact]
    public void RatingIsAskedAtItsLevelAndRateOpensTheStore()
    {
        StartRun(11);
        Autopilot(15);
        Run("wait 2.5");
        // Winning level 11 stores 12, which is the level that asks for a rating.
        Assert.Equal(12, LoadDataBase.Level);
        Assert.True(Panel("rating").activeSelf);
        // OpenRating logs the store address, saves Rating as rated and closes the panel.
        Run("click RatingAsk.OpenRating");
        Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=com.example.colorball", Log);
        Assert.Equal("rated", PlayerPrefs.GetString("Rating"));
        Assert.False(Panel("rating").activeSelf);
    }

    [Fact]
    public void RemindersAreScheduledOnHeartUseAndOnQuit()
    {
        ToGame();
        Assert.Empty(AndroidNotificationCenter.Scheduled);
        Run("click HeartsController.UseHeart");
        // One heart use schedules four reminders on channel_id; the last fires about 120 minutes
        // later, and the range's lower end allows for the time passed since scheduling.
        Assert.Equal(4, AndroidNotificationCenter.Scheduled.Count);
        Assert.All(AndroidNotificationCenter.Scheduled, s => Assert.Equal("channel_id", s.ChannelId));
        System.TimeSpan full = AndroidNotificationCenter.Scheduled[3].Notification.FireTime - System.DateTime.Now;
        Assert.InRange(full.TotalMinutes, 119, 120);
        // A second use and quit replace the four reminders instead of adding more, and the last
        // now lies about 240 minutes out, twice the first figure.
        Run("click HeartsController.UseHeart", "quit");
        Assert.Equal(4, AndroidNotificationCenter.Scheduled.Count);
        full = AndroidNotificationCenter.Scheduled[3].Notification.FireTime - System.DateTime.Now;
        Assert.InRange(full.TotalMinutes, 239, 240);
    }

    [Fact]
    public void SoundFollowsTheSettingsAndTheEvents()
    {
        ToGame();
        // The defaults are 0.35 for the music, which is playing, and 0.65 for effects.
        Assert.Equal(0.35f, SoundManager.instance.music.volume);
        Assert.True(SoundManager.instance.music.isPlaying);
        Assert.Equal(0.65f, SoundManager.instance.SFX.volume);
        Run("click MainMenu.GameStarted", "swipe 2");
        float changer = FindAll<MaterialChangePoint>().Min(c => c.transform.position.z);
        // Waiting in 0.05 s steps until the ball is within 1.5 units of the nearest colour
        // changer, then one step more, gives the changer time to play its sound.
        while (BallZ < changer - 1.5f)
        {
            Run("wait 0.05");
        }
        Run("wait 0.05");
        Assert.StartsWith("colorChange", SoundSFX.instance.AC.clip.name);
        Crash();
        // A crash then swaps the effect clip to a hitWall one.
        Assert.StartsWith("hitWall", SoundSFX.instance.AC.clip.name);
    }

    [Fact]
    public void LevelTestToolJumpsToATypedLevel()
    {
        ToGame(7);
        // ToGame(7) reaches level 7 and also stores testLevel; setting the selector to 12 shows 12
        // on its label.
        Assert.Equal(7, LoadDataBase.Level);
        Assert.Equal(7, PlayerPrefs.GetInt("testLevel"));
        Assert.Equal("7", FindAll<LabelController>().First(l => l.type == LabelType.CurrentLevel).tLabel.text);
        Run("set LevelTestScript.levelSelector 12");
        Assert.Equal("12", Find<LevelTestScript>().label.text);
    }

    [Fact]
    public void SavedDataIsEncryptedSurvivesARestartAndGoesToTheCloud()
    {
        ToGame(3);
        string prefs = File.ReadAllText(Path.Combine(DataPath, "prefs.json"));
        // prefs.json lacks the player name No Name shown at this level, so the saved data is not
        // kept as readable text.
        Assert.DoesNotContain("No Name", prefs);
        Restart();
        // Waiting 2.3 s clears the launch, which the first fact shows takes about 2.1 s, before
        // signing in; the level 3 saved earlier survives the restart.
        Run("wait 2.3", "click MainMenu.SignInPlayer");
        Assert.Equal(3, LoadDataBase.Level);
        Assert.True(LoadDataBase.SignedIn);
        Assert.True(MainMenu.instance.signOutBtn.activeSelf);
        Run("click MainMenu.GameStarted", "swipe 2");
        Autopilot(12);
        Run("wait 2.5");
        // A win while signed in writes level 4 to cloud.json.
        Assert.Contains("\"level\":4", File.ReadAllText(Path.Combine(DataPath, "cloud.json")));
        Restart();
        Run("wait 2.3");
        // Sign-in survives a restart: the sign-up button stays hidden until SignOutPlayer.
        Assert.False(MainMenu.instance.signUpBtn.activeSelf);
        Assert.True(MainMenu.instance.signOutBtn.activeSelf);
        Run("click MainMenu.SignOutPlayer");
        Assert.False(LoadDataBase.SignedIn);
        Assert.True(MainMenu.instance.signUpBtn.activeSelf);
    }

    [Fact]
    public void LightFlickersAndColoursComeFromUnlockedPairs()
    {
        ToGame();
        Light light = Find<WFX_LightFlicker>().GetComponent<Light>();
        // Three to five flips across 12 show the light flickering, and every changer targets one
        // of the three ball colours.
        Assert.InRange(Toggles(() => light.enabled, 12), 3, 5);
        Assert.All(FindAll<MaterialChangePoint>(), c => Assert.Contains(c.targetTag, new[] { "Red", "Blue", "Green" }));
    }
}
