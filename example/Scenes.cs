// The host's scene builders: scene 0 (Loading) and scene 1 (the game), made in code in place of Unity's scene files.
// Art is a blank placeholder: objects, colliders and sizes only.
using System.Collections.Generic;
using System.Reflection;
using DataBase;
using IAP;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// Engine calls a builder when its scene loads; each builder first clears Panels and Buttons, so
/// Host never checks objects left over from the previous scene.
/// </summary>
public static class Scenes
{
    // Ring radius of wall pieces: the ball rides on top of the tube at this height.
    const float Radius = 0.9f;

    // The panels the status line reports, by short name, and the buttons that refuse a click while they can't be
    // pressed (not interactable, or in a closed panel).
    public static readonly Dictionary<string, GameObject> Panels = new Dictionary<string, GameObject>();
    /// <summary>
    /// Keys are "Type.Method", the same text that Host's click command takes as its target.
    /// </summary>
    public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();

    public static void Register()
    {
        // Scene 0 is the one Host.Start loads first.
        Engine.RegisterScene(0, BuildLoading);
        Engine.RegisterScene(1, BuildGame);
    }

    /// <summary>
    /// The parent is set with worldPositionStays false, so positions given later are local to the
    /// parent. Objects made inactive are skipped by Host.Find and by the status panel list.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Makes a named child holding one component; it is used for UI elements and also for
    /// AudioSource, ParticleSystem and RectTransform children.
    /// </summary>
    static T Ui<T>(string name, GameObject parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Assigns a field by name, whether public or not, through reflection. A name that matches no
    /// field makes GetField return null, so the build stops with a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Material Mat(string name, Color color)
    {
        Material m = new Material(name);
        m.color = color;
        return m;
    }

    /// <summary>
    /// Names run from name + 0 upwards, for example "music0", "music1" and "music2".
    /// </summary>
    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            clips[i] = new AudioClip(name + i);
        }
        return clips;
    }

    /// <summary>
    /// The tag is changed only when one is given.
    /// </summary>
    static GameObject Prefab(string name, string tag = null)
    {
        GameObject go = Engine.Prefab(name);
        if (tag != null)
        {
            go.tag = tag;
        }
        return go;
    }

    /// <summary>
    /// Every sphere is a trigger, so contacts arrive as trigger events rather than collisions.
    /// </summary>
    static SphereCollider Sphere(GameObject go, float radius)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = true;
        return c;
    }

    public static void BuildLoading()
    {
        Panels.Clear();
        Buttons.Clear();
        GameObject canvas = Obj("Canvas");
        Loading loading = Obj("Loading").AddComponent<Loading>();
        // Four loading colours, changed at speed 0.5; the loading screen's forced close time is 2.
        loading.colors = new Color[] { Color.red, Color.green, Color.blue, Color.yellow };
        loading.colorChangeSpeed = 0.5f;
        loading.forceCloseTime = 2f;
        loading.BG = Ui<Image>("BG", canvas);
    }

    public static void BuildGame()
    {
        Panels.Clear();
        Buttons.Clear();

        // Colours: wall and ball materials in pairs, the wall material's name is the tag that the ball takes.
        string[] names = { "Red", "Blue", "Green", "Yellow", "Purple" };
        Color[] colors = { Color.red, Color.blue, Color.green, Color.yellow, new Color(0.5f, 0f, 0.5f) };
        Material[] wallMaterials = new Material[names.Length];
        Material[] ballMaterials = new Material[names.Length];
        // Index i pairs a wall material with its ball material: "Red" with "RedBall", and so on,
        // both the same colour.
        for (int i = 0; i < names.Length; i++)
        {
            wallMaterials[i] = Mat(names[i], colors[i]);
            ballMaterials[i] = Mat(names[i] + "Ball", colors[i]);
        }

        GameObject managers = Obj("GameManager");
        MaterialPicker picker = managers.AddComponent<MaterialPicker>();
        picker.wallMaterial = wallMaterials;
        picker.playerMaterial = ballMaterials;
        // One entry per colour, in the same order as names.
        picker.unlockLevel = new int[] { 0, 0, 0, 10, 20 };
        GameManager gameManager = managers.AddComponent<GameManager>();
        gameManager.materialPicker = picker;

        GameObject ads = Obj("Ads");
        ads.AddComponent<AdsController>();
        ads.AddComponent<AdmobController>();
        Obj("GooglePlayGame").AddComponent<GooglePlayGame>();
        Obj("LocalNotification").AddComponent<LocalNotification>();

        GameObject sound = Obj("SoundManager");
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager.listener = sound.AddComponent<AudioListener>();
        soundManager.SFX = Ui<AudioSource>("SFX", sound);
        soundManager.SFX2 = Ui<AudioSource>("SFX2", sound);
        soundManager.music = Ui<AudioSource>("Music", sound);
        soundManager.MusicList = Clips("music", 3);
        GameObject sfxObject = Obj("SoundSFX");
        SoundSFX sfx = sfxObject.AddComponent<SoundSFX>();
        // SoundSFX plays through the same two sources that SoundManager owns.
        sfx.AC = soundManager.SFX;
        sfx.AC2 = soundManager.SFX2;
        sfx.breakWallsSFX = Clips("breakWall", 2);
        sfx.breakMidleWallSFX = Clips("breakMiddle", 2);
        sfx.hitWallsSFX = Clips("hitWall", 2);
        sfx.crossObsticalsSFX = Clips("crossObstacle", 2);
        sfx.colorChangeSFX = Clips("colorChange", 2);
        sfx.finishLineSFX = Clips("finish", 1);
        sfx.beginGameSFX = Clips("begin", 1);
        sfx.SFXSweets = Clips("sweet", 2);

        GameObject canvas = Obj("Canvas");
        TouchInPut touch = Obj("TouchInPut").AddComponent<TouchInPut>();
        touch.m_Text = Ui<Text>("TouchDebug", canvas);

        // Main menu panels.
        GameObject menuHolder = Obj("MainMenuHolder", canvas);
        GameObject settingBtn = Obj("SettingButton", canvas);
        GameObject[] buttons = { Obj("ShopButton", canvas), Obj("LeaderboardButton", canvas) };
        GameObject win = Obj("Win", canvas);
        GameObject lose = Obj("Lose", canvas);
        GameObject exit = Obj("Exit", canvas);
        // The sign-out panel starts closed, so it appears in the status line only once something
        // opens it.
        GameObject signout = Obj("SignOut", canvas, false);
        GameObject rewardHolder = Obj("RewardMeterHolder", canvas);
        Text score = Ui<Text>("GameScore", canvas);
        score.text = "0";

        // Every label carries both a UI Text and a TextMesh on the same object, each set on the
        // LabelController.
        LabelController Label(LabelType type, GameObject parent)
        {
            LabelController label = Obj(type.ToString(), parent).AddComponent<LabelController>();
            label.type = type;
            label.tLabel = label.gameObject.AddComponent<Text>();
            label.tMesh = label.gameObject.AddComponent<TextMesh>();
            return label;
        }
        // The level labels load the saved data when the menu wakes, before HeartsController starts.
        Label(LabelType.CurrentLevel, menuHolder);
        Label(LabelType.NextLevel, menuHolder);
        // The player-name label's TextMesh is also handed to MainMenu as playerName.
        TextMesh playerName = Label(LabelType.PlayerName, menuHolder).tMesh;
        Label(LabelType.PlayerScore, menuHolder);
        Label(LabelType.levelLabel_win, win);
        Label(LabelType.levelLabel_lose, lose);

        // The balls: menu models, and the models inside the ball that GameStarted takes the renderer of.
        GameObject ballsHolder = Obj("Balls", menuHolder);
        // Menu balls and game balls share one count, so index i names the same ball in
        // menu.ballsList and menu.ballsList2.
        GameObject[] menuBalls = new GameObject[3];
        for (int i = 0; i < menuBalls.Length; i++)
        {
            menuBalls[i] = Obj("MenuBall_" + i, ballsHolder);
        }
        GameObject ballsLock = Obj("BallsLock", menuHolder);

        // The ball: the holder moves along z; the ball rides on top of the tube.
        GameObject holder = Obj("PlayerHolder");
        GameObject ball = Obj("Ball", holder);
        // The ball sits Radius above the holder's origin, on top of the tube, while the holder
        // moves along z.
        ball.transform.localPosition = new Vector3(0, Radius, 0);
        Rigidbody body = ball.AddComponent<Rigidbody>();
        // The body is kinematic, so transforms move the ball and physics never pushes it, yet it
        // still lets the ball's trigger contacts register.
        body.isKinematic = true;
        Sphere(ball, 0.2f);
        GameObject visual = Obj("BallVisual", ball);
        AutoMoveAndRotate rolling = visual.AddComponent<AutoMoveAndRotate>();
        // The visual child spins 360 degrees a second around x to look like rolling; the collider
        // stays on the ball.
        rolling.rotateDegreesPerSecond = new Vector3(360, 0, 0);
        GameObject[] gameBalls = new GameObject[menuBalls.Length];
        for (int i = 0; i < gameBalls.Length; i++)
        {
            gameBalls[i] = Obj("GameBall_" + i, visual);
            // Each game ball gets a renderer, but only the first one's is handed to
            // PlayerHitController.
            gameBalls[i].AddComponent<MeshRenderer>();
        }
        GameObject shield = Obj("Shield", ball, false);

        GameObject camHolder = Obj("CamHolder", holder);
        GameObject cam = Obj("Camera", camHolder);
        cam.transform.localPosition = new Vector3(0, 6, -12);
        GameObject winParticle = Obj("WinParticle", holder, false);
        GameObject trailPoint = Obj("TrailPoint", holder);
        // The trail point lies 0.2 under the ball's centre and 0.3 behind it, at (0, 0.7, -0.3)
        // from the holder.
        trailPoint.transform.localPosition = new Vector3(0, Radius - 0.2f, -0.3f);

        GameObject breakEffect = Prefab("BreakEffect");
        GameObject loseParticle = Prefab("LoseParticle");
        loseParticle.AddComponent<ParticleSystem>();
        loseParticle.AddComponent<ParticleSystemRenderer>();
        GameObject middleParticle = Prefab("MiddleHitParticle");

        PlayerHitController hit = ball.AddComponent<PlayerHitController>();
        hit.renderer = gameBalls[0].GetComponent<MeshRenderer>();
        hit.trail = trailPoint.AddComponent<TrailRenderer>();
        hit.playerMaterials = ballMaterials;
        hit.winParticle = winParticle;
        hit.camHolder = camHolder.transform;
        hit.breakEffect = breakEffect;
        // playerHolder is the spinning visual, while rootHolder is the holder that moves along z.
        hit.playerHolder = visual;
        hit.loseParticle = loseParticle;
        hit.midleHitParticle = middleParticle;
        hit.shield = shield;
        hit.rootHolder = holder.transform;

        PlayerController player = holder.AddComponent<PlayerController>();
        // These fields are set by name through Set, which reaches non-public fields; rotation gets
        // the AutoMoveAndRotate that spins the visual.
        Set(player, "rotation", rolling);
        Set(player, "trailEffect", Ui<ParticleSystem>("TrailEffect", holder));
        Set(player, "moveEffect", Ui<ParticleSystem>("MoveEffect", holder));
        Set(player, "speedEffect", Ui<ParticleSystem>("SpeedEffect", holder));
        Set(player, "moveParticle", Ui<ParticleSystem>("MoveParticle", holder));
        // This canvas slider is the control Host's set command reaches through the rotator field.
        Set(player, "rotator", Ui<Slider>("Rotator", canvas));
        Set(player, "holderBall", holder.transform);
        Set(player, "playerRotationSpeed", 0.5f);

        CameraBeginEffect begin = camHolder.AddComponent<CameraBeginEffect>();
        begin.cam = cam.transform;
        begin.target = new Vector3(0, 3, -6);
        begin.speed = 8;
        begin.speed2 = 3;
        begin.flash = Ui<Image>("Flash", canvas);
        begin.beginColor = Color.white;
        begin.endColor = Color.clear;
        Splash splash = camHolder.AddComponent<Splash>();
        splash.cam = cam.transform;
        splash.splashImage = Obj("SplashImage", canvas, false);
        // The splash starts disabled, and CameraBeginEffect holds it.
        splash.enabled = false;
        begin.splash = splash;

        // The level: its holder turns around z under the ball.
        GameObject level = Obj("Level");
        // BeginPoint stays at the origin; LevelMeter gets it along with the player holder.
        GameObject beginPoint = Obj("BeginPoint");

        LevelMeter meter = Obj("LevelMeter", canvas).AddComponent<LevelMeter>();
        meter.percent = Ui<Text>("Percent", meter.gameObject);
        meter.levelMeter = Ui<Slider>("Meter", meter.gameObject);
        meter.LevelMeterFG = Ui<Image>("MeterFill", meter.gameObject);
        meter.lastRecordPointer = Ui<RectTransform>("LastRecord", meter.gameObject);
        meter.lastRecordLabel = Ui<Text>("LastRecordLabel", meter.gameObject);
        // The meter gets a width of 400, its slider, fill image and last-record pointer all as
        // children of the meter object.
        meter.maxWidth = 400;
        meter.beginPoint = beginPoint.transform;
        meter.Player = holder.transform;
        gameManager.levelMeter = meter;

        LevelLoader loader = Obj("LevelLoader").AddComponent<LevelLoader>();
        Set(loader, "parent", level);
        Set(loader, "mainPlayer", ball);
        Set(loader, "levelCylander", Prefab("Cylinder"));
        // Index i holds the wall with i + 2 sides, so the arrays cover 2 to 10 sides; sequence
        // walls have two rings, plain walls one.
        GameObject[] walls = new GameObject[9];
        GameObject[] sequenceWalls = new GameObject[9];
        for (int i = 0; i < walls.Length; i++)
        {
            walls[i] = WallPrefab("Wall_" + (i + 2) + "_Side", i + 2, 1, middleParticle);
            sequenceWalls[i] = WallPrefab("SequenceWall_" + (i + 2) + "_Side", i + 2, 2, middleParticle);
        }
        Set(loader, "walls", walls);
        Set(loader, "sequenceWalls", sequenceWalls);
        // Obstacles cover 2 to 8 sides, static and dynamic ones told apart only by their tag.
        GameObject[] statics = new GameObject[7];
        GameObject[] dynamics = new GameObject[7];
        for (int i = 0; i < statics.Length; i++)
        {
            statics[i] = ObstaclePrefab("StaticObstacle_" + (i + 2) + "_Side", "staticObstical");
            dynamics[i] = ObstaclePrefab("DynamicObstacle_" + (i + 2) + "_Side", "dynamicObstical");
        }
        Set(loader, "obstecalsStatic", statics);
        Set(loader, "obstecalsDynamic", dynamics);

        // The changer's trigger radius is Radius + 0.6 = 1.5, larger than the ball's height of 0.9
        // above the axis.
        GameObject changer = Prefab("material changer", "materialChanger");
        MaterialChangePoint changePoint = changer.AddComponent<MaterialChangePoint>();
        changePoint.renderes = new Renderer[] { changer.AddComponent<MeshRenderer>() };
        Sphere(changer, Radius + 0.6f);
        Set(loader, "colorChangers", new GameObject[] { changer });

        GameObject hitParticle = Prefab("GiftParticle");
        Items.ItemType[] types = { Items.ItemType.shield, Items.ItemType.noCollusion, Items.ItemType.slowMotion };
        GameObject[] gifts = new GameObject[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            // Gift names follow the enum, for example "Gift_shield", and all carry the tag "Gifts"
            // and a trigger of radius 0.5.
            gifts[i] = Prefab("Gift_" + types[i], "Gifts");
            Sphere(gifts[i], 0.5f);
            Items item = gifts[i].AddComponent<Items>();
            item.type = types[i];
            item.holder = Engine.Prefab("Model", gifts[i]);
            item.hitParticle = hitParticle;
        }
        Set(loader, "giftItems", gifts);
        Set(loader, "beginPrefab", Prefab("Begin"));
        // The end is a 4 × 4 × 1 trigger box tagged "endGame".
        GameObject end = Prefab("End", "endGame");
        end.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        end.GetComponent<BoxCollider>().isTrigger = true;
        Set(loader, "endPrefab", end);
        Set(loader, "levelMeter", meter.gameObject);
        // The background colours are the same five colours as the wall and ball materials.
        Set(loader, "backGroundColors", colors);
        Set(loader, "backGroundMaterial", new Material("Background"));

        // Hearts, shop, second chance, rating, reward meter, level test tool.
        GameObject shop = Obj("Shop", canvas, false);
        HeartsController hearts = Obj("Hearts", canvas).AddComponent<HeartsController>();
        hearts.remainedHearts = Ui<Text>("RemainedHearts", hearts.gameObject);
        hearts.remainedTime = Ui<Text>("RemainedTime", hearts.gameObject);
        hearts.remainedTime2 = Ui<Text>("RemainedTimeShop", shop);
        hearts.fill = Ui<Image>("HeartFill", hearts.gameObject);
        hearts.showShop = shop;
        GameObject shopControllers = Obj("ShopControllers", canvas);
        // ShopController and InAppManager both use the same inactive shop object.
        shopControllers.AddComponent<ShopController>().holder = shop;
        InAppManager iap = shopControllers.AddComponent<InAppManager>();
        iap.holder = shop;
        iap.Loading = Obj("ShopLoading", shop);
        iap.adsRemoveHolder = Obj("RemoveAds", shop);
        iap.Pack_1_holder = Obj("Pack1", shop);
        iap.Pack_2_holder = Obj("Pack2", shop);
        iap.Pack_3_holder = Obj("Pack3", shop);
        iap.Pack_f_holder = Obj("PackFull", shop);
        iap.errorHolder = Obj("ShopError", shop, false);
        iap.errorText = Ui<Text>("ShopErrorText", iap.errorHolder);

        GameLoseChance chance = Obj("GameLoseChance", canvas).AddComponent<GameLoseChance>();
        // The chance panel and its ad loader start closed; its buttons are children of the panel,
        // so Host refuses them until the panel opens.
        chance.holder = Obj("ChanceHolder", chance.gameObject, false);
        chance.loading = Obj("AdLoading", chance.holder, false);
        foreach (string method in new[] { "WatchAds", "UseHeart", "NoThanks" })
        {
            // Keys are "GameLoseChance.WatchAds" and so on, matching the click target Host gets.
            Buttons["GameLoseChance." + method] = Ui<Button>(method + "Button", chance.holder);
        }

        RatingAsk rating = Obj("RatingAsk", canvas).AddComponent<RatingAsk>();
        rating.windowsHolder = Obj("RatingWindow", rating.gameObject, false);
        // The key keeps the method name's case, so the target is "RatingAsk.noThanks".
        foreach (string method in new[] { "OpenRating", "noThanks", "Later" })
        {
            Buttons["RatingAsk." + method] = Ui<Button>(method + "Button", rating.windowsHolder);
        }

        RewardMeter reward = Obj("RewardMeter", rewardHolder).AddComponent<RewardMeter>();
        reward.rewardStep = 5;
        reward.maxRewardLevel = 50;
        reward.indicatorPoses = new int[] { 200, 100, 0, -100, -200 };
        reward.fillSteps = new float[] { 1f, 0.8f, 0.6f, 0.4f, 0.2f, 0.1f, 0.05f, 0f };
        reward.bar = Ui<Image>("RewardBar", reward.gameObject);
        reward.indicPos = Ui<RectTransform>("RewardIndicator", reward.gameObject);
        reward.label_1 = Ui<Text>("RewardBegin", reward.gameObject);
        reward.label_2 = Ui<Text>("RewardEnd", reward.gameObject);
        reward.label_r = Ui<Text>("RewardLevel", reward.gameObject);
        reward.rewardDialog = Obj("RewardDialog", canvas, false);
        reward.rewardEffect = Obj("RewardEffect", reward.rewardDialog, false);
        // Eleven icons, of which info uses 1 to 10; icon 0 is made but not given to any range.
        reward.rewardIcons = new GameObject[11];
        for (int i = 0; i < reward.rewardIcons.Length; i++)
        {
            reward.rewardIcons[i] = Obj("RewardIcon_" + i, reward.rewardDialog, false);
        }
        reward.info = new RewardMeter.RewardInfo[10];
        for (int i = 0; i < reward.info.Length; i++)
        {
            reward.info[i] = new RewardMeter.RewardInfo();
            // Ranges are five levels wide, matching rewardStep: i = 0 covers levels 0 to 4 and i =
            // 9 covers 45 to 49, so together they span 0 to 49.
            reward.info[i].beginLevel = i * 5;
            reward.info[i].endLevel = i * 5 + 4;
            reward.info[i].rewardIcon = reward.rewardIcons[i + 1];
        }

        LevelTestScript test = Obj("LevelTest", canvas).AddComponent<LevelTestScript>();
        test.levelSelector = Ui<Slider>("LevelSelector", test.gameObject);
        test.levelSelector.maxValue = 100;
        // The test slider runs from 0 to 100 and calls onSliderChange on every change, including
        // one made through Host's set command.
        test.levelSelector.onValueChanged.AddListener(value => test.onSliderChange());
        test.label = Ui<Text>("LevelSelectorLabel", test.gameObject);
        test.levelNum = Ui<InputField>("LevelNumber", test.gameObject);

        // MainMenu closes its panels in Awake; the settings panel wakes when it first opens.
        MainMenu menu = Obj("MainMenu", canvas).AddComponent<MainMenu>();
        menu.mainMenuHolder = menuHolder;
        menu.rewardMeterHolder = rewardHolder;
        menu.winHolder = win;
        menu.loseHolder = lose;
        menu.exitHolder = exit;
        menu.settingBtn = settingBtn;
        menu.buttonsList = buttons;
        menu.ballsList = menuBalls;
        menu.ballsList2 = gameBalls;
        menu.ballsLock = ballsLock;
        menu.signoutHolder = signout;
        menu.lockLevel = Ui<Text>("LockLevel", ballsLock);
        menu.GameScore = score;
        menu.GameLoseScore = Ui<Text>("GameLoseScore", lose);
        menu.signUpBtn = Obj("SignUpButton", menuHolder);
        menu.signOutBtn = Obj("SignOutButton", menuHolder);
        menu.ProfileImage = Ui<RawImage>("ProfileImage", menuHolder);
        // The image holder is the profile image's own object.
        menu.ImageHolder = menu.ProfileImage.gameObject;
        menu.playerName = playerName;
        menu.playerName2 = Ui<TextMesh>("PlayerName2", menuHolder);
        menu.startGameButton = Ui<Button>("StartButton", menuHolder);
        // Registered so that "click MainMenu.GameStarted" is refused while the start button is not
        // interactable or the menu is closed.
        Buttons["MainMenu.GameStarted"] = menu.startGameButton;

        GameObject settings = Obj("Settings", canvas);
        menu.settingHolder = settings;
        Setting setting = settings.AddComponent<Setting>();
        setting.menuHolder = Ui<RectTransform>("SettingMenu", settings);
        setting.holder = settings;
        setting.rotationSpeedSlider = Ui<Slider>("Sensitivity", settings);
        // Sensitivity runs from 0.5 to 4; each change calls onValueChange.
        setting.rotationSpeedSlider.minValue = 0.5f;
        setting.rotationSpeedSlider.maxValue = 4f;
        setting.rotationSpeedSlider.onValueChanged.AddListener(value => setting.onValueChange());
        setting.label = Ui<Text>("SensitivityLabel", settings);
        setting.anim = settings.AddComponent<Animator>();
        setting.senseBox = Obj("SenseBox", settings, false);
        setting.musicImg = Ui<Image>("Music", settings);
        setting.sfxImg = Ui<Image>("Sound", settings);
        setting.vibrationImg = Ui<Image>("Vibration", settings);
        setting.musicOnSprite = new Sprite("musicOn");
        setting.musicOffSprite = new Sprite("musicOff");
        setting.sfxOnSprite = new Sprite("sfxOn");
        setting.sfxOffSprite = new Sprite("sfxOff");
        setting.vibreOnSprite = new Sprite("vibrationOn");
        setting.vibreOffSprite = new Sprite("vibrationOff");

        // Trail, light and the rest of the effects.
        Trail trail = Obj("Trail").AddComponent<Trail>();
        trail.cylander = level.transform;
        trail.trailPoint = trailPoint.transform;
        trail.trailObject = Prefab("TrailPiece");
        TrailController trailController = Obj("TrailController").AddComponent<TrailController>();
        trailController.Player = holder.transform;
        trailController.trailHolder = Obj("TrailHolder").transform;
        trailController.trailRenderer = Obj("TrailRenderer", trailController.trailHolder.gameObject).transform;
        trailController.cylanderHolder = level.transform;
        // The trail controller turns at 90 and moves at 1, following the player holder and the
        // level's turning transform.
        trailController.rotationSpeed = 90;
        trailController.positionSpeed = 1;
        GameObject light = Obj("Light");
        light.AddComponent<Light>();
        light.AddComponent<WFX_LightFlicker>();

        // These keys are the short names the status line prints, for panels whose object is
        // active.
        Panels["menu"] = menuHolder;
        Panels["settings"] = settings;
        Panels["win"] = win;
        Panels["lose"] = lose;
        Panels["chance"] = chance.holder;
        Panels["shop"] = shop;
        Panels["shopError"] = iap.errorHolder;
        Panels["rating"] = rating.windowsHolder;
        Panels["reward"] = reward.rewardDialog;
        Panels["signout"] = signout;
        Panels["lock"] = ballsLock;
    }

    /// <summary>
    /// A ring of one piece a side (a sequence wall has two rings). The pieces lie in the prefab's x-z plane, which
    /// LevelLoader's turn of (r, 90, 90) stands around the tube. The first piece has the wall's colour, breaks
    /// (WallController, FragmentSlice and its fragments) and holds the middle-hit zone; the others are slices.
    /// </summary>
    static GameObject WallPrefab(string name, int sides, int rings, GameObject middleParticle)
    {
        GameObject wall = Prefab(name);
        // Neighbouring pieces overlap, so the ball always meets one.
        float size = 2 * Radius * Mathf.Sin(Mathf.PI / (2 * sides));
        for (int r = 0; r < rings; r++)
        {
            GameObject ring = Engine.Prefab("Ring_" + r, wall);
            // The prefab's y axis becomes the tube's axis once the wall is turned.
            ring.transform.localPosition = new Vector3(0, 3.5f * r, 0);
            // Piece 0 is the main piece, so the slice arrays hold the other sides - 1 pieces.
            GameObject[] slices = new GameObject[sides - 1];
            Collider[] sliceColliders = new Collider[sides - 1];
            GameObject main = null;
            for (int i = 0; i < sides; i++)
            {
                float angle = 2 * Mathf.PI * i / sides;
                GameObject piece = Engine.Prefab(i == 0 ? "Piece" : "Slice_" + i, ring);
                // Piece i stands at angle 2πi / n on a circle of radius R, piece 0 at (0, 0, R);
                // with four sides the pieces sit at (0, 0, .9), (.9, 0, 0), (0, 0, -.9) and (-.9,
                // 0, 0).
                piece.transform.localPosition = new Vector3(Radius * Mathf.Sin(angle), 0, Radius * Mathf.Cos(angle));
                Collider collider = Sphere(piece, size);
                if (i == 0)
                {
                    main = piece;
                }
                else
                {
                    // Only slices get a renderer here; the main piece's look comes from its
                    // fragments.
                    piece.AddComponent<MeshRenderer>();
                    slices[i - 1] = piece;
                    sliceColliders[i - 1] = collider;
                }
            }
            // The loop always sets main, since its first pass makes piece 0.
            FragmentSlice fragmentSlice = main.AddComponent<FragmentSlice>();
            fragmentSlice.fragments = new GameObject[3];
            for (int f = 0; f < fragmentSlice.fragments.Length; f++)
            {
                GameObject fragment = Engine.Prefab("Fragment_" + f, main);
                fragment.AddComponent<MeshRenderer>();
                // Fragments start kinematic, so they hold still until something changes their
                // bodies.
                fragment.AddComponent<Rigidbody>().isKinematic = true;
                fragmentSlice.fragments[f] = fragment;
            }
            WallController controller = main.AddComponent<WallController>();
            // WallController shares the same fragment array as FragmentSlice; mainHolder is the
            // whole wall, even when it has two rings.
            controller.fragments = fragmentSlice.fragments;
            controller.slices = slices;
            controller.mainHolder = wall;
            controller.otherColliders = sliceColliders;
            controller.fragment = fragmentSlice;

            GameObject middle = Engine.Prefab("MiddleHit", main);
            middle.tag = "midleHit";
            WallMiddleHit middleHit = middle.AddComponent<WallMiddleHit>();
            middleHit.midleHitParticle = middleParticle;
            middleHit.slice = fragmentSlice;
            // The middle-hit trigger has a radius of 0.1 at the main piece's centre, tagged
            // "midleHit".
            middleHit.col = Sphere(middle, 0.1f);
        }
        return wall;
    }

    /// <summary>
    /// An obstacle the ball passes for points: turned (0, 90, 0) so that LevelLoader's random x turn spins it around
    /// the tube; its trigger covers the ring.
    /// </summary>
    static GameObject ObstaclePrefab(string name, string tag)
    {
        GameObject obstacle = Prefab(name, tag);
        // The obstacle's trigger radius is Radius + 0.3 = 1.2, enough to reach the ball at 0.9
        // from the axis.
        obstacle.transform.rotation = Quaternion.Euler(0, 90, 0);
        Sphere(obstacle, Radius + 0.3f);
        obstacle.AddComponent<MeshRenderer>();
        return obstacle;
    }
}
