// The scene, built in code as the engine would load it: the managers, the camera, the canvas with
// its views and modals, the player, the grid and the prefabs. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene from code; every object is a child of either the Scene root or the
/// inactive Prefabs root, and the helpers below attach components and theme colours in one place.
/// </summary>
public static class Scene {
    /// <summary>
    /// The inactive root for templates: placeholder block, themes, block groups, highscore effect
    /// and game message. Build assigns it, and the helpers that make templates read it, so they
    /// work only after Build has set it.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// Everything is made under an inactive root, which is then activated, so Awake runs in
    /// creation order: EventManager, Settings and AppDataManager first.
    /// </summary>
    public static void Build() {
        Engine.Reset();
        prefabs = new GameObject("Prefabs");
        // Deactivated before anything is added beneath it, so the templates collected under it
        // never become active scene objects themselves.
        prefabs.SetActive(false);
        var scene = new GameObject("Scene");
        // The scene root stays inactive until the last line of Build, so no component wakes while
        // fields assigned after its Add are still unset.
        scene.SetActive(false);

        // EventManager comes first so that its Awake sets EventManager.Current before any later
        // component wakes and reads it.
        Add<EventManager>("EventManager", scene);
        var settings = Add<Settings>("Settings", scene);
        // Starting feature counts and game tuning; the Moon and Sun sprites are named placeholders
        // with no image.
        settings.numStartWithChangeNext = 3;
        settings.numStartWithBomb = 3;
        settings.secondsBetweenLevelChange = 30;
        settings.maxLevel = 10;
        settings.pointsForBlock = 10;
        settings.swipeMagnitudeAsWorldRatio = 0.5f;
        settings.spriteMoon = new Sprite("Moon");
        settings.spriteSun = new Sprite("Sun");
        Add<AppDataManager>("AppDataManager", scene);

        var anim = Add<AnimationController>("AnimationController", scene);
        // One straight-line curve from (0, 0) to (1, 1) is shared by most animations, so their
        // progress is proportional to elapsed time.
        var line = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        anim.placeholderBlockHideAnimCurve = anim.placeholderBlockAppearAnimCurve = anim.blockMoveAnimCurve = line;
        anim.layerBlockDeleteAnimCurve = anim.layerBlockAppearAnimCurve = anim.blockChangeColorAnimCurve = line;
        anim.playerMoveToMiddleAnimCurve = anim.playerAppearAnimCurve = line;
        // This curve rises to 1 at the midpoint and falls back to 0, so its effect peaks halfway
        // and ends where it started.
        anim.blockAddToPlayerAnimCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        anim.placeholderBlockHideTimeSeconds = anim.placeholderBlockAppearTimeSeconds = 0.2f;
        anim.placeholderBlockHideTimeDelaySeconds = anim.placeholderBlockAppearTimeDelaySeconds = 0.02f;
        anim.blockMoveTimeSeconds = 0.2f;
        anim.blockUpgradeTimeSeconds = 0.1f;
        anim.blockMoveInitialDelayTimeSeconds = 0.3f;
        anim.blockMoveSubsequentDelayTimeSeconds = 0.1f;
        anim.layerBlockDeleteTimeSeconds = anim.layerBlockAppearTimeSeconds = 0.2f;
        anim.blockChangeColorTimeSeconds = 0.3f;
        anim.blockAddToPlayerScaleTo = 1.2f;
        anim.blockAddToPlayerTimeSeconds = 0.2f;
        anim.blockAddToPlayerDelayTimeSeconds = 0.05f;
        anim.playerMoveToMiddleTimeSeconds = anim.playerAppearTimeSeconds = 0.3f;
        // CountTo reads this duration: at the host's step of 1/30 s a count shows about 15 frames
        // before settling on its target.
        anim.countToDurationSeconds = 0.5f;

        // The two themes mirror each other: day draws black on white, night white on black; Theme
        // derives the greys.
        Add<ThemeManager>("ThemeManager", scene).themes = new[] {
            Theme("DayTheme", new Color(1, 1, 1), new Color(0, 0, 0)),
            Theme("NightTheme", new Color(0, 0, 0), new Color(1, 1, 1)),
        };

        var audio = Add<AudioManager>("AudioManager", scene);
        // Four sound-effect sources, named Sfx1Source to Sfx4Source, sit beside the music source
        // under the AudioManager object.
        for (int i = 1; i <= 4; i++) Add<AudioSource>("Sfx" + i + "Source", audio.gameObject);
        var music = Add<AudioSource>("MusicSource", audio.gameObject);
        music.gameObject.AddComponent<VolumeTweener>().time = 1;
        // The music source starts with the title track already set as its clip.
        audio.musicTitle = music.clip = new AudioClip("MusicTitle", 60);
        audio.musicGame = new[] { new AudioClip("MusicGame1", 90), new AudioClip("MusicGame2", 90) };
        audio.sfxButtonClick = Clip("SfxButtonClick");
        audio.sfxGameStart = Clip("SfxGameStart");
        audio.sfxGameOver = Clip("SfxGameOver");
        audio.sfxAddBlocks2 = Clip("SfxAddBlocks2");
        audio.sfxAddBlocks4 = Clip("SfxAddBlocks4");
        audio.sfxAddBlocks6 = Clip("SfxAddBlocks6");
        audio.sfxAddBlocks8 = Clip("SfxAddBlocks8");
        audio.sfxCompleteSquare = Clip("SfxCompleteSquare");
        audio.sfxSlideBlocks = Clip("SfxSlideBlocks");
        audio.sfxBombExplode = Clip("SfxBombExplode");
        audio.sfxNewHighscore = Clip("SfxNewHighscore");

        Add<ScoreManager>("ScoreManager", scene);
        Add<LevelManager>("LevelManager", scene);
        Add<MessageManager>("MessageManager", scene);
        Add<LeaderboardManager>("LeaderboardManager", scene);
        Add<AnalyticsManager>("AnalyticsManager", scene);
        Add<AdMobManager>("AdMobManager", scene);
        Add<Camera>("Main Camera", scene);
        Add<EventSystem>("EventSystem", scene);

        var placeholder = Add<PlaceholderBlock>("PlaceholderBlock", prefabs);
        Sprite(placeholder.gameObject, ThemeColor.LightGray);
        var grid = Add<Grid>("Grid", scene);
        // Game.Show prints this grid as nine rows of nine characters, and FeatureBombPanel scans
        // rings around the player only while the ring number is below w.
        grid.w = grid.h = 9;
        grid.placeholderBlockPrefab = placeholder.gameObject;

        var player = Add<Player>("Player", scene);
        player.rotateTouchRadiusBlockRatio = 0.5f;
        // The centre gets a sprite and a theme colour but no Block component, so the bomb's Block
        // filter never selects it.
        Sprite(Make("CenterBlock", player.gameObject), ThemeColor.Black);

        var spawner = Add<Spawner>("Spawner", scene);
        // Cell pairs per shape: GroupDot is one cell, GroupI three in a row, GroupL an L of three
        // and GroupO a 2 × 2 square.
        spawner.groups = new[] {
            Group("GroupDot", 0, 0),
            Group("GroupI", 0, 0, 1, 0, 2, 0),
            Group("GroupL", 0, 0, 1, 0, 0, 1),
            Group("GroupO", 0, 0, 1, 0, 0, 1, 1, 1),
        };
        var game = Add<GameManager>("GameManager", scene);
        game.spawner = spawner;
        game.player = player;
        game.secondsBetweenBlockMove = 0.5f;
        // The test group repeats the three-in-a-row shape as its own template, separate from
        // GroupI.
        Add<TestManager>("TestManager", scene).testGroupPrefab = Group("TestGroup", 0, 0, 1, 0, 2, 0);

        // The canvas is built while the root is still inactive, so CanvasManager's Start finds
        // homeView, views and modals already filled in.
        BuildCanvas(scene);
        scene.SetActive(true);
    }

    static void BuildCanvas(GameObject scene) {
        var canvas = Add<CanvasManager>("Canvas", scene);
        // The manager's canvas field points back at its own object.
        canvas.canvas = canvas.gameObject;
        canvas.adContainer = Make("AdContainer", canvas.gameObject);
        // GetAdContainerSize returns this sizeDelta, so callers read (1080, 150).
        canvas.adContainer.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 150);

        var menu = Add<MainMenuView>("MainMenuView", canvas.gameObject);
        // Fading moves alpha by deltaTime / fadeTime each frame, so with 0.3 s and a 1/30 s step a
        // full fade takes 9 frames.
        menu.gameObject.AddComponent<Fading>().fadeTime = 0.3f;
        menu.LblHighScore = Label("LblHighScore", menu.gameObject);
        var initialLevel = Add<InitialLevelScript>("PanInitialLevel", menu.gameObject);
        menu.PanInitialLevel = initialLevel.gameObject;
        initialLevel.BtnPreviousLevel = Button("BtnPreviousLevel", initialLevel.gameObject);
        initialLevel.BtnNextLevel = Button("BtnNextLevel", initialLevel.gameObject);
        initialLevel.LblLevel = Label("LblLevel", initialLevel.gameObject);

        var settings = Add<SettingsView>("SettingsView", canvas.gameObject);
        settings.BtnChangeTheme = Button("BtnChangeTheme", settings.gameObject);
        settings.LblMusicState = Label("LblMusicState", settings.gameObject);
        settings.LblSoundState = Label("LblSoundState", settings.gameObject);
        settings.LblLeaderboardState = Label("LblLeaderboardState", settings.gameObject);
        settings.LblVersionState = Label("LblVersionState", settings.gameObject);

        var view = Add<GameView>("GameView", canvas.gameObject);
        GameObject go = view.gameObject;
        view.PanScoreContainer = Animated("PanScoreContainer", go);
        view.LblCurrentScore = Label("LblCurrentScore", view.PanScoreContainer);
        view.LblHighScore = Label("LblHighScore", view.PanScoreContainer);
        view.ImgTrophyIcon = Image("ImgTrophyIcon", view.PanScoreContainer);
        view.LblLevel = Label("LblLevel", go);
        view.LblLevel.AddComponent<Animator>();
        view.PanFeatureBomb = Animated("PanFeatureBomb", go);
        // LblCount is made with Counter so it carries both the Text that UpdateDisplay sets
        // directly and the CountTo it uses when animating.
        view.PanFeatureBomb.AddComponent<FeatureBombPanel>().LblCount = Counter("LblCount", view.PanFeatureBomb);
        view.PanFeatureSwapNext = Animated("PanFeatureSwapNext", go);
        view.PanFeatureSwapNext.AddComponent<FeatureSwapNextPanel>().LblCount = Counter("LblCount", view.PanFeatureSwapNext);
        view.ImgLogo = Image("ImgLogo", go);
        view.PanButtons = Add<ButtonsPanelScript>("PanButtons", go).gameObject;
        view.PanGameOver = Animated("PanGameOver", go);
        view.LblGameOverLabel = Label("LblGameOverLabel", view.PanGameOver);
        // A Counter, so the game-over score can count up instead of appearing at once.
        view.LblGameOverScore = Counter("LblGameOverScore", view.PanGameOver);
        view.ImgGameOverTrophyIcon = Image("ImgGameOverTrophyIcon", view.PanGameOver);
        // The pause panel is a plain object holding its label and the theme button, with no
        // component of its own.
        view.PanPaused = Make("PanPaused", go);
        Label("LblPaused", view.PanPaused, "PAUSED");
        view.BtnChangeTheme = Button("BtnChangeTheme", view.PanPaused);
        // A second ChooseControlSchemeScript lives inside the game view; only
        // ChooseControlSchemeDialog is listed in the canvas's modals.
        view.PanChooseControlScheme = Add<ChooseControlSchemeScript>("PanChooseControlScheme", go).gameObject;
        view.BtnPause = Animated("BtnPause", go);
        // Both effect templates go under the inactive prefabs root, not under the game view.
        view.PrefabNewHighscoreFX = Make("NewHighscoreFX", prefabs);
        view.PrefabGameMessage = Add<GameMessage>("GameMessage", prefabs).gameObject;
        view.PrefabGameMessage.GetComponent<GameMessage>().floatTimeSeconds = 1;
        view.PrefabGameMessage.AddComponent<Text>();

        var about = Add<AboutView>("AboutView", canvas.gameObject);
        Label("LblAbout", about.gameObject, "Catch the falling blocks and clear square rings around you.");

        // Modals are found by their object name, so callers show this one as
        // ActivateLeaderboardsDialog, not by its class name.
        var leaderboards = Add<AutomaticLeaderboardsDialog>("ActivateLeaderboardsDialog", canvas.gameObject);
        Label("LblQuestion", leaderboards.gameObject, "Turn on leaderboards?");
        var howToPlay = Add<HowToPlayScript>("HowToPlayDialog", canvas.gameObject);
        string[] steps = {
            "Move and turn the player to catch the falling blocks.",
            "Fill a whole square ring around the player to clear it.",
            "Clear several rings at once for more points.",
        };
        howToPlay.imageSets = new GameObject[3];
        howToPlay.steps = new GameObject[3];
        howToPlay.texts = new GameObject[3];
        // Index i gets objects numbered i + 1, so index 0 holds ImageSet1, Step1 and LblStep1 with
        // the first text.
        for (int i = 0; i < 3; i++) {
            howToPlay.imageSets[i] = Image("ImageSet" + (i + 1), howToPlay.gameObject);
            howToPlay.steps[i] = Image("Step" + (i + 1), howToPlay.gameObject);
            howToPlay.texts[i] = Label("LblStep" + (i + 1), howToPlay.gameObject, steps[i]);
        }
        var chooser = Add<ChooseControlSchemeScript>("ChooseControlSchemeDialog", canvas.gameObject);
        var store = Add<StoreDialog>("StoreDialog", canvas.gameObject);
        var prompt = Add<PromptDialogScript>("PromptDialog", canvas.gameObject);
        prompt.title = Label("LblTitle", prompt.gameObject);
        prompt.message = Label("LblMessage", prompt.gameObject);

        canvas.homeView = menu;
        // ShowView and ShowModal pick from these arrays by object name, and Array.Find takes the
        // first match, so each name must be unique within its array.
        canvas.views = new BaseView[] { menu, settings, view, about };
        canvas.modals = new BaseModalView[] { leaderboards, howToPlay, chooser, store, prompt };
        // The prompt is both in modals and held here, so ShowPromptModal can set its text before
        // showing it.
        canvas.promptDialog = prompt;
    }

    /// <summary>
    /// A child made under an inactive root stays inactive until that root is activated.
    /// </summary>
    static GameObject Make(string name, GameObject parent) {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Every named component in the scene is made this way: a new child object with one T added.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static GameObject Label(string name, GameObject parent, string text = "") {
        var label = Add<Text>(name, parent);
        label.text = text;
        // Labels start with the theme's black, which Theme sets to the foreground colour of either
        // theme.
        label.gameObject.AddComponent<UseThemeColor>().themeColor = ThemeColor.Black;
        return label.gameObject;
    }

    static GameObject Counter(string name, GameObject parent) {
        var label = Label(name, parent);
        // CountTo reads the Text on its own object, so a counter is built on top of a label.
        label.AddComponent<CountTo>();
        return label;
    }

    static GameObject Image(string name, GameObject parent) {
        var image = Add<Image>(name, parent);
        image.gameObject.AddComponent<UseThemeColor>().themeColor = ThemeColor.Orange;
        return image.gameObject;
    }

    /// <summary>A button with the child named "Image" that the views look up.</summary>
    static GameObject Button(string name, GameObject parent) {
        var button = Make(name, parent);
        Image("Image", button);
        return button;
    }

    static GameObject Animated(string name, GameObject parent) {
        var go = Make(name, parent);
        go.AddComponent<Animator>();
        return go;
    }

    static void Sprite(GameObject go, ThemeColor color) {
        // The colour comes from the theme through UseThemeColor, not from the renderer.
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<UseThemeColor>().themeColor = color;
    }

    /// <summary>
    /// All effects share a length of 0.2.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip(name, 0.2f);

    static GameObject Theme(string name, Color background, Color foreground) {
        var theme = Add<ThemeDefinition>(name, prefabs);
        theme.colourRed = new Color(0.9f, 0.2f, 0.2f);
        theme.colourGreen = new Color(0.2f, 0.8f, 0.3f);
        theme.colourBlue = new Color(0.2f, 0.4f, 0.9f);
        theme.colourYellow = new Color(0.95f, 0.85f, 0.2f);
        theme.colourOrange = new Color(0.95f, 0.55f, 0.1f);
        // White stands for the background and Black for the foreground, so one helper makes both
        // themes by swapping the two colours.
        theme.colourWhite = theme.colourButtonWhite = background;
        theme.colourBlack = foreground;
        // The greys are mixes toward the foreground: for the day theme light grey is 1 − 0.2 = 0.8
        // in each channel and dark grey 0.3; for the night theme they are 0.2 and 0.7.
        theme.colourLightGray = Color.Lerp(background, foreground, 0.2f);
        theme.colourDarkGray = Color.Lerp(background, foreground, 0.7f);
        return theme.gameObject;
    }

    /// <summary>The origin is in the bottom row: cells are (x, y) pairs with y >= 0, one at 0.</summary>
    static GameObject Group(string name, params int[] cells) {
        var group = Add<Group>(name, prefabs);
        // Cells come as x, y pairs, so GroupL's 0, 0, 1, 0, 0, 1 gives blocks at (0, 0), (1, 0)
        // and (0, 1).
        for (int i = 0; i < cells.Length; i += 2) {
            var block = Make("Block", group.gameObject);
            block.transform.localPosition = new Vector3(cells[i], cells[i + 1]);
            Sprite(block, ThemeColor.DarkGray);
            // Every block is dark grey and carries a Block, the component the bomb looks up on
            // grid cells.
            block.AddComponent<Block>();
        }
        return group.gameObject;
    }
}
