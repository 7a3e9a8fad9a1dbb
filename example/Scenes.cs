/*
 * Builds the game's three scenes as object trees in code. Register binds each scene name to a
 * builder method, and each builder creates the camera, canvas, controllers and popups, then fills
 * the components' public fields with the children, sprites, materials and prefabs they read. Small
 * helpers (Obj, Add, Txt, Sprites, Numbered, Each, Prefab) parent every new child under its owner
 * and build arrays by index. Home builds the kept Game object only while Controller.main is false,
 * meaning null or destroyed. Popups go into a PopupController array indexed by PopupName, and
 * GamePlay adds its board prefabs through BoardPrefabs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes that the game loads, built from its own components and wired as the scripts' public
/// fields expect, with blank placeholder art. Unity would load them from scene files; here each
/// is a builder that the engine stand-in runs on SceneManager.LoadScene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The index order of these six names fixes the order of every per-colour array built from
    /// them: the dot, line, arrow and goal sprites, the dot materials, and the crash prefabs
    /// assigned by index in BoardPrefabs.
    /// </summary>
    private static readonly string[] colours = { "blue", "green", "purple", "red", "white", "yellow" };

    public static void Register()
    {
        Player.RegisterScene("Home", Home);
        // The name is read from Controller.themesName when Register runs, so a later change to
        // themesName does not rename the registered scene. Session.Start restores the static
        // fields before calling Register, so the name is built from the restored value.
        Player.RegisterScene("MapChoose" + Controller.themesName, MapChoose);
        Player.RegisterScene("GamePlay", GamePlay);
    }

    private static GameObject Obj(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Parenting to the owner's transform keeps the child in the owner's hierarchy, so it moves
        // with the owner and is reached when a walk goes through the owner's children.
        go.transform.parent = parent.transform;
        return go;
    }

    private static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    private static Text Txt(GameObject parent, string name, string text = "")
    {
        Text t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Each sprite is named prefix plus name and keeps the order of names. For example,
    /// Sprites("receive_", "diamond", "bomb") gives receive_diamond at index 0 and receive_bomb at
    /// index 1.
    /// </summary>
    private static Sprite[] Sprites(string prefix, params string[] names)
    {
        Sprite[] sprites = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            sprites[i] = Sprite.Create(prefix + names[i]);
        }
        return sprites;
    }

    /// <summary>
    /// Names run from prefix0 to prefix(n-1). For example, Numbered("home_background_", 6) gives
    /// home_background_0 through home_background_5.
    /// </summary>
    private static Sprite[] Numbered(string prefix, int n)
    {
        Sprite[] sprites = new Sprite[n];
        for (int i = 0; i < n; i++)
        {
            sprites[i] = Sprite.Create(prefix + i);
        }
        return sprites;
    }

    /// <summary>
    /// make is called once for each index from 0 to n-1, in order, so any objects it creates are
    /// also created in index order. Callers add 1 to the index for display names, so Each(3, ...)
    /// yields Star1, Star2 and Star3.
    /// </summary>
    private static T[] Each<T>(int n, System.Func<int, T> make)
    {
        T[] items = new T[n];
        for (int i = 0; i < n; i++)
        {
            items[i] = make(i);
        }
        return items;
    }

    /// <summary>
    /// Components are added in the order the types are given. A prefab given no types carries only
    /// what Player.Prefab put on it.
    /// </summary>
    private static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject go = Player.Prefab(name);
        foreach (System.Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// The method name Camera hides the engine type inside this class, which is why the type is
    /// written as UnityEngine.Camera. The same size goes to both the camera and the controller. The
    /// transform list and its matching flag list are both set to empty arrays, so their lengths
    /// agree and there is nothing to fit.
    /// </summary>
    private static void Camera(float size)
    {
        GameObject go = new GameObject("Main Camera");
        go.AddComponent<UnityEngine.Camera>().orthographicSize = size;
        CameraController cameraController = go.AddComponent<CameraController>();
        cameraController.size = size;
        cameraController.setByWidth = true;
        cameraController.tfms = new Transform[0];
        cameraController.setTfmByWidth = new bool[0];
    }

    private static void Dialog(GameObject canvas)
    {
        // global:: is needed because the method named Dialog hides the Dialog type inside this
        // class.
        global::Dialog dialog = Add<global::Dialog>(canvas, "Dialog");
        dialog.text = Txt(dialog.gameObject, "Toast");
    }

    private static PopupController Popups(GameObject canvas)
    {
        PopupController popups = new GameObject("Popups").AddComponent<PopupController>();
        // The array has one slot for every PopupName value and is indexed by the value's integer.
        // A slot that no Popup call fills stays null.
        popups.popups = new GameObject[System.Enum.GetValues(typeof(PopupName)).Length];
        popups.canvas = canvas.transform;
        return popups;
    }

    /// <summary>
    /// A popup prefab: back-key closable and destroyed when closed, with its texts.
    /// </summary>
    private static GameObject Popup(PopupController popups, PopupName name, params string[] texts)
    {
        // The prefab is named after the enum value, which is the name Session's Find and Show use
        // for it.
        GameObject popup = Player.Prefab(name.ToString());
        EscapeController escape = popup.AddComponent<EscapeController>();
        escape.isPopup = true;
        escape.isDestroy = true;
        // Each text becomes its own child named "Text", so a popup given several texts has several
        // children with that same name.
        foreach (string text in texts)
        {
            Txt(popup, "Text", text);
        }
        // Calling Popup again with the same name replaces the earlier prefab in that slot.
        popups.popups[(int)name] = popup;
        return popup;
    }

    /// <summary>
    /// Home, MapChoose and GamePlay all build these three popups.
    /// </summary>
    private static void CommonPopups(PopupController popups)
    {
        Popup(popups, PopupName.OutOfDiamond, "Not enough diamonds");
        PopupReceive receive = Popup(popups, PopupName.Receive, "You received").AddComponent<PopupReceive>();
        receive.imageReceive = Add<Image>(receive.gameObject, "Item");
        receive.numberReceive = Txt(receive.gameObject, "Number");
        // This order (diamond, bomb, bolt, cut, thunder) is also used for the lucky wheel's prize
        // sprites.
        receive.spritesReceive = Sprites("receive_", "diamond", "bomb", "bolt", "cut", "thunder");
        PopupOutOfLife outOfLive = Popup(popups, PopupName.OutOfLive, "Out of lives").AddComponent<PopupOutOfLife>();
        outOfLive.timeNextLife = Txt(outOfLive.gameObject, "NextLife");
    }

    // ------------------------------------------------------------------ Home

    private static void Home()
    {
        Camera(5f);
        // The Game object is built only when no live Controller.main exists.
        if (!Controller.main)
        {
            MainObject();
        }
        GameObject canvas = new GameObject("Canvas");
        HomeController home = new GameObject("Home").AddComponent<HomeController>();
        home.renderSound = Add<Image>(canvas, "Sound");
        home.spriteSoundOn = Sprite.Create("sound_on");
        home.spriteSoundOff = Sprite.Create("sound_off");
        home.renderBackground = new GameObject("Background").AddComponent<SpriteRenderer>();
        home.backgroundSprites = Numbered("home_background_", 6);

        PopupController popups = Popups(canvas);
        CommonPopups(popups);
        // Receive1, Receive2 and Shop carry only their texts and the escape component, with no
        // popup script.
        Popup(popups, PopupName.Receive1, "You got a lucky wheel spin");
        Popup(popups, PopupName.Receive2, "Gift opened");
        Popup(popups, PopupName.Shop, "Shop: 10, 50, 100 diamonds, remove ads");
        PopupSetting setting = Popup(popups, PopupName.Setting, "Setting").AddComponent<PopupSetting>();
        setting.imageSound = Add<Image>(setting.gameObject, "SoundSwitch");
        setting.imageMusic = Add<Image>(setting.gameObject, "MusicSwitch");

        LuckyWheelPanel(canvas);
        RatePanel(canvas);
        Dialog(canvas);

        GameObject loading = new GameObject("Loading");
        loading.AddComponent<Loading>();
        Txt(loading, "Title", "Loading...");
        Add<TestOscillate>(loading, "Spinner");
    }

    /// <summary>
    /// The object kept across scenes: Controller, DataController, Purchaser and Ads, with the 16
    /// audio sources in Controller's order (3 music tracks, then 13 sound effects).
    /// </summary>
    private static void MainObject()
    {
        GameObject main = new GameObject("Game");
        Controller controller = main.AddComponent<Controller>();
        main.AddComponent<DataController>();
        Purchaser purchaser = main.AddComponent<Purchaser>();
        purchaser.ads = main.AddComponent<Ads>();
        main.AddComponent<GameObjectBundle>();
        // Sixteen sources are added, in Controller's order. Session.Show treats the first three as
        // the music tracks.
        for (int i = 0; i < 16; i++)
        {
            main.AddComponent<AudioSource>();
        }

        controller.loadingPrefab = Prefab("LoadingOverlay", typeof(WaitLoading));
        Txt(controller.loadingPrefab, "Text", "Waiting for a video...");
        GameObject gift = Prefab("Gift", typeof(ZoomAppear));
        // The ZoomAppear that Prefab added to the same object is looked up with GetComponent, so
        // both scripts share one component.
        GifController gifController = gift.AddComponent<GifController>();
        gifController.zoomappear = gift.GetComponent<ZoomAppear>();
        gifController.timeAppearing = 10f;
        controller.giftPrefab = gift;
        // Builds six background prefabs, named GamePlayBackground0 through GamePlayBackground5.
        controller.rendersBackground = Each(6, i => Prefab("GamePlayBackground" + i, typeof(SpriteRenderer)));
        controller.spriteGamePlayCoreBar = Numbered("core_bar_", 6);
        controller.spriteGamePlayTargetBar = Numbered("target_bar_", 6);

        ColorController colors = main.AddComponent<ColorController>();
        colors.colorDark = new Color(0.3f, 0.3f, 0.3f, 1f);
        colors.dotNatureColors = new[] { new Color(0.2f, 0.5f, 1f, 1f), new Color(0.3f, 0.8f, 0.3f, 1f), new Color(0.6f, 0.3f, 0.8f, 1f), new Color(0.9f, 0.2f, 0.2f, 1f), Color.white, new Color(1f, 0.9f, 0.2f, 1f) };
        // The red channel grows with the index. For example, i = 2 gives a red value of 0.2 and i
        // = 5 gives 0.5.
        colors.gamePlayBackgroundColors = Each(6, i => new Color(0.1f * i, 0.1f, 0.2f, 1f));
        colors.gamePlayBarColors = Each(6, i => new Color(0.2f, 0.1f * i, 0.3f, 1f));
        colors.ringMaterial = new Material("ring");
        colors.crashMaterial = new Material("crash");
        // One material for each entry of colours, from dot_blue through dot_yellow.
        colors.colorMaterials = Each(6, i => new Material("dot_" + colours[i]));
    }

    /// <summary>
    /// A Home panel that stands inactive until a button switches it on; the back key closes it.
    /// </summary>
    private static GameObject Panel(GameObject canvas, string name)
    {
        GameObject panel = Obj(name, canvas);
        // The panel starts inactive.
        panel.SetActive(false);
        EscapeController escape = panel.AddComponent<EscapeController>();
        escape.isPopup = true;
        // Panels set isDeactive, while popups built by Popup set isDestroy.
        escape.isDeactive = true;
        return panel;
    }

    /// <summary>
    /// The lucky-wheel popup.
    /// </summary>
    private static void LuckyWheelPanel(GameObject canvas)
    {
        GameObject panel = Panel(canvas, "LuckyWheelPopup");
        PopupLuckyWheel popup = panel.AddComponent<PopupLuckyWheel>();
        popup.luckyWheel = Add<LuckyWheel>(panel, "Wheel");
        popup.popupCorver = Add<RawImage>(panel, "Cover");
        popup.popupReceive = Obj("Prize", panel);
        popup.imageReceive = Add<Image>(popup.popupReceive, "PrizeImage");
        popup.numberReceiver = Txt(popup.popupReceive, "PrizeNumber");
        popup.spritesReceiver = Sprites("receive_", "diamond", "bomb", "bolt", "cut", "thunder");
        // Index 0 is the free-spin button and index 1 is the video-spin button. The two text lines
        // below depend on this order.
        popup.buttonSpin = new[] { Obj("FreeSpin", panel), Obj("Spin", panel) };
        popup.textFreeSpin = Txt(popup.buttonSpin[0], "FreeSpinText");
        Txt(popup.buttonSpin[1], "VideoSpinText", "Spin by video");
    }

    private static void RatePanel(GameObject canvas)
    {
        GameObject panel = Panel(canvas, "RatePopup");
        Rate rate = panel.AddComponent<Rate>();
        rate.RateBtn = Add<Button>(panel, "RateButton");
        rate.starTxt = Txt(panel, "Stars");
        // The five images are named Star1 to Star5 and go to star1 to star5 in the same order.
        Image[] stars = Each(5, i => Add<Image>(panel, "Star" + (i + 1)));
        rate.star1 = stars[0];
        rate.star2 = stars[1];
        rate.star3 = stars[2];
        rate.star4 = stars[3];
        rate.star5 = stars[4];
    }

    // ------------------------------------------------------------------ map choice

    private static void MapChoose()
    {
        Camera(5f);
        GameObject canvas = new GameObject("Canvas");
        MapController map = new GameObject("Map").AddComponent<MapController>();
        map.textLiveTime = Txt(canvas, "LiveTime");
        // Four level buttons, Level1 to Level4, each with three star renderers. Session.Show
        // reports a button as locked when its onClick is null, and otherwise counts its enabled
        // star renderers.
        map.buttons = Each(4, i =>
        {
            ButtonOnCamera button = new GameObject("Level" + (i + 1)).AddComponent<ButtonOnCamera>();
            button.stars = Each(3, s => Add<SpriteRenderer>(button.gameObject, "Star" + (s + 1)));
            return button;
        });
        CommonPopups(Popups(canvas));
        Dialog(canvas);
    }

    // ------------------------------------------------------------------ level

    private static void GamePlay()
    {
        // Unlike the Camera helper, this camera gets no CameraController.
        new GameObject("Main Camera").AddComponent<UnityEngine.Camera>().orthographicSize = 5f;
        GameObject canvas = new GameObject("Canvas");

        BackGroundGameplayController background = new GameObject("Bars").AddComponent<BackGroundGameplayController>();
        background.imgTopBar = Add<RawImage>(canvas, "TopBar");
        background.imgBottomBar = Add<RawImage>(canvas, "BottomBar");
        background.imgTargetBar = Add<Image>(canvas, "TargetBar");
        background.imgScoreBar = Add<Image>(canvas, "ScoreBar");
        background.imgSupportItemBar = Add<Image>(canvas, "SupportItemBar");

        Target target = new GameObject("Target").AddComponent<Target>();
        target.textScore = Txt(target.gameObject, "Score");
        target.imgStars = Each(3, i => Add<Image>(target.gameObject, "TargetStar" + (i + 1)));
        target.slots = Each(4, i => Obj("Goal" + (i + 1), target.gameObject));
        // Each goal slot holds its Image on the slot object itself, and its count text on a child
        // named GoalNLeft. The index i is the same across slots, slotImages and slotTexts.
        target.slotImages = Each(4, i => target.slots[i].AddComponent<Image>());
        target.slotTexts = Each(4, i => Txt(target.slots[i], "Goal" + (i + 1) + "Left"));
        target.spriteSpots = Sprites("goal_", colours);
        target.spriteCage = Sprite.Create("goal_cage");
        target.spriteIce = Sprite.Create("goal_ice");
        target.spriteHard1 = Sprite.Create("goal_hard1");
        target.spriteHard2 = Sprite.Create("goal_hard2");

        GameController game = new GameObject("GameController").AddComponent<GameController>();
        game.target = target;
        game.tableTfm = new GameObject("Table").transform;
        game.dotFinder = new GameObject("DotFinder");
        game.textTitleMove = Txt(canvas, "MovesTitle", "MOVES");
        game.textMoves = Txt(canvas, "Moves");
        // The game and the target share the same array, so both refer to the same three star
        // images.
        game.imgStars = target.imgStars;
        game.levelComplete = Obj("LevelComplete", canvas);
        Txt(game.levelComplete, "Text", "Level complete!");
        // Stays hidden until the game switches it on.
        game.levelComplete.SetActive(false);
        GameObject[] boosters = Each(4, i => Obj("Booster" + (i + 1), canvas));
        game.supports = Each(4, i => boosters[i].AddComponent<Image>());
        game.supportNumberTxts = Each(4, i => Txt(boosters[i], "Booster" + (i + 1) + "Count"));
        // Each of the four booster objects carries its Image, its count text, a Move and a Zoom.
        // The loop below disables every Move and Zoom, so none of them runs until it is enabled.
        game.moveSupportItem = Each(4, i => boosters[i].AddComponent<Move>());
        game.zoomSupportItem = Each(4, i => boosters[i].AddComponent<Zoom>());
        for (int i = 0; i < 4; i++)
        {
            game.moveSupportItem[i].enabled = false;
            game.zoomSupportItem[i].enabled = false;
        }

        game.spriteSpots = Sprites("dot_", colours);
        game.spriteLineHorizontalSpots = Sprites("line_dot_horizontal_", colours);
        game.spriteLineVerticalSpots = Sprites("line_dot_vertical_", colours);
        game.spriteDotArrows = Sprites("arrow_", colours);
        game.spriteHards = Sprites("hard_", "1", "2");
        BoardPrefabs(game);

        PopupController popups = Popups(canvas);
        CommonPopups(popups);
        // The lambda reads GameController.main when the escape event fires, not when the scene is
        // built, so it resumes whichever game is current at that moment.
        Popup(popups, PopupName.QuitLevel, "Quit this level?").GetComponent<EscapeController>().escapeEvent.AddListener(() => GameController.main.spots.Resume());
        PopupSetting pause = Popup(popups, PopupName.Pause, "Pause").AddComponent<PopupSetting>();
        pause.imageSound = Add<Image>(pause.gameObject, "SoundSwitch");
        pause.imageMusic = Add<Image>(pause.gameObject, "MusicSwitch");
        pause.GetComponent<EscapeController>().escapeEvent.AddListener(() => GameController.main.spots.Resume());
        PopupButton win = Popup(popups, PopupName.Win, "You win!").AddComponent<PopupButton>();
        win.textWinScore = Txt(win.gameObject, "WinScore");
        win.testBestScore = Txt(win.gameObject, "BestScore");
        win.textSerialMap = Txt(win.gameObject, "Level");
        win.imgStars = Each(3, i => Add<Image>(win.gameObject, "WinStar" + (i + 1)));
        // This popup has no fixed text; what it shows comes from textContent.
        PopupOutOfMove outOfMove = Popup(popups, PopupName.OutOfMove).AddComponent<PopupOutOfMove>();
        outOfMove.textContent = Txt(outOfMove.gameObject, "Content");
        Popup(popups, PopupName.LevelFail, "Level failed").AddComponent<LevelFail>();
        Popup(popups, PopupName.ShowNextTarget, "Get ready...");
        for (int i = 1; i <= 4; i++)
        {
            // Enum arithmetic picks the four shop popups in a row. For example, i = 3 gives
            // ShopSp1 + 2. Each popup's serial runs from 1 to 4 and its price is 3.
            PopupShopSupport shop = Popup(popups, PopupName.ShopSp1 + i - 1, "Booster " + i + ": 3 diamonds").AddComponent<PopupShopSupport>();
            shop.serial = i;
            shop.price = 3;
        }
        Dialog(canvas);
    }

    private static void BoardPrefabs(GameController game)
    {
        GameObject dot = Prefab("Dot", typeof(SpriteRenderer));
        Dot dotScript = dot.AddComponent<Dot>();
        dotScript.render = dot.GetComponent<SpriteRenderer>();
        dotScript.dotEffect = dot.AddComponent<DotEffect>();
        // The effect keeps a reference back to the Dot it belongs to, and the Dot's renderer is
        // the SpriteRenderer that Prefab added to the same object.
        dotScript.dotEffect.holder = dotScript;
        game.spotPrefab = dot;

        GameObject box = Prefab("Box", typeof(SpriteRenderer));
        Box boxScript = box.AddComponent<Box>();
        boxScript.render = Add<SpriteRenderer>(box, "Highlight");
        // The box's render is a separate Highlight child, so the box's own sprite is not affected;
        // the highlight starts disabled.
        boxScript.render.enabled = false;
        game.tablePrefab = box;

        game.maskFallSpotPrefab = Prefab("MaskFall");
        game.circlePrefab = Prefab("Ring", typeof(SpriteRenderer));
        game.circleRainbowPrefab = Prefab("RainbowRing", typeof(SpriteRenderer));
        game.lineConnectPrefab = Prefab("Line", typeof(SpriteRenderer));
        game.crashPrefab = Prefab("Crash", typeof(SpriteRenderer));
        // The six crash prefabs are built in colours order, so crashes[0] is blue and crashes[5]
        // is yellow, matching the assignments below.
        GameObject[] crashes = Each(6, i => Prefab("Crash_" + colours[i], typeof(SpriteRenderer)));
        game.crashBluePrefab = crashes[0];
        game.crashGreenPrefab = crashes[1];
        game.crashPurplePrefab = crashes[2];
        game.crashRedPrefab = crashes[3];
        game.crashWhitePrefab = crashes[4];
        game.crashYellowPrefab = crashes[5];

        GameObject arrow = Prefab("Arrow", typeof(SpriteRenderer));
        arrow.AddComponent<DotArrow>().render = arrow.GetComponent<SpriteRenderer>();
        game.dotArrowPrefab = arrow;
        GameObject rainbow = Prefab("Rainbow", typeof(SpriteRenderer));
        rainbow.AddComponent<CircleRainbow>().render = rainbow.GetComponent<SpriteRenderer>();
        game.dotRainbowPrefab = rainbow;

        GameObject blast = Prefab("LineBlast");
        Explosive explosive = blast.AddComponent<Explosive>();
        explosive.renderExposiveCircle = Add<SpriteRenderer>(blast, "Circle");
        explosive.explosiveCircleTfm = explosive.renderExposiveCircle.transform;
        GameObject lines = Obj("Lines", blast);
        // Both lines are children of Lines, so moving or scaling explosiveLineTfm acts on them
        // together.
        explosive.explosiveLineTfm = lines.transform;
        explosive.renderLine1 = Add<SpriteRenderer>(lines, "Line1");
        explosive.renderLine2 = Add<SpriteRenderer>(lines, "Line2");
        game.lineDotExplosivePrefab = blast;

        GameObject cage = Prefab("Cage", typeof(SpriteRenderer));
        Cage cageScript = cage.AddComponent<Cage>();
        cageScript.render = cage.GetComponent<SpriteRenderer>();
        cageScript.spriteIce = Sprite.Create("ice");
        cageScript.textNumber = Txt(cage, "IceNumber");
        game.cagePrefab = cage;
        // Wood and cloud get a Cage component, but its render, ice sprite and number text are not
        // set here.
        game.woodPrefab = Prefab("Wood", typeof(SpriteRenderer), typeof(Cage));
        game.cloudPrefab = Prefab("Cloud", typeof(SpriteRenderer), typeof(Cage));
    }
}
