/*
 * Builds each scene in code when the engine loads it. Register gives the engine one builder per
 * scene name. Each builder first empties Host.Buttons, then creates GameObjects, adds components
 * and fills the fields the game scripts read, and registers each tappable object under a name for
 * Host.Tap. The engine runs a builder with activation deferred, so SetActive only records flags,
 * and Awake, OnEnable and Start run only once the whole scene exists; fields set here, such as the
 * toggle group's buttons, are therefore in place before any script reads them. Positions are local
 * to the given parent, and an object created inactive hides every button beneath it until a script
 * shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The three scenes, built in code with the objects, components and fields the scripts use. There
/// is no art: sprites carry only the names the scripts give them. The board is 640 x 1136 with ten
/// rows of 99 from y 0 and four columns of 160.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Indexed by theme number: the int given to ThemedMenu and the int of each Themes value in the
    /// decoration loop. Index 0 gives "theme3-", and any Themes value above 2 would throw there.
    /// </summary>
    static readonly string[] ThemePrefixes = { "theme3-", "theme4-", "theme2-" };

    public static void Register()
    {
        // Loading registers no buttons, so any tap there reports that no such button exists.
        Add("Loading", () => Obj("LoadSceneManager").AddComponent<LoadSceneManager>());
        Add("Entry", Entry);
        Add("GameHelp", GameHelp);
    }

    /// <summary>A scene's buttons go with it.</summary>
    static void Add(string name, Action build) => Engine.AddScene(name, () =>
    {
        // The previous scene's buttons belong to objects the load destroys; clearing them first
        // means a name resolves only among the new scene's buttons.
        Host.Buttons.Clear();
        build();
    });

    static void Entry()
    {
        var camera = Obj("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<tk2dCamera>();
        camera.AddComponent<Tk2dCameraGizmo>();

        var gameRoot = Obj("GameRoot");
        var root = gameRoot.AddComponent<GameRoot>();
        var themeManager = gameRoot.AddComponent<ThemeManager>();
        themeManager._ColorfulFontData = new tk2dFontData { name = "ColorfulFont" };
        themeManager._GreyScaleFontData = new tk2dFontData { name = "GreyScaleFont" };
        themeManager._DiamondFontData = new tk2dFontData { name = "DiamondFont" };

        var manager = root._RectangleManager = Obj("RectangleManager").AddComponent<RectangleManager>();
        manager._RectanglePrefab = BlockPrefab();
        manager._RectangleContainer = Obj("Container");
        manager._RectangleSpawn = Obj("Spawn", null, 0, 1185.5f).transform;
        // 990 is ten rows of 99, the top of row 10. GameOverBox below is centred at 1018 with
        // height 236, so it spans y 900 to 1136.
        manager._TopLeftPoint = Obj("TopLeft", null, 0, 990).transform;
        // Across row 10, the top one; row 9 stays clear of it.
        manager._GameOverBoxCollider2D = Collider(Obj("GameOverBox", null, 320, 1018), 640, 236);
        // Spans y -100 to 0, so its top meets the bottom of row 1 across the full 640 width.
        // Neither it nor GameOverBox has a Rigidbody2D, so the engine never reports them touching
        // each other; only an object with a non-kinematic Rigidbody2D can touch them.
        Collider(Obj("Ground", null, 320, -50), 640, 100).gameObject.tag = "Ground";

        var gui = root._GUIManager = Obj("GUIManager").AddComponent<GUIManager>();
        var g = gui.transform;
        gui._ScreenCaptureShare = camera.AddComponent<ScreenCaptureShare>();
        gui._Background = Sprite<tk2dSprite>("Background", g, 320, 568);
        for (int column = 1; column <= 4; column++)
        {
            var button = Sprite<tk2dSprite>("Column" + column, g, ColumnX(column), 568).gameObject.AddComponent<ColumnButton>();
            button._Column = column;
            button._TargetColor = new Color(1, 1, 1, 0.1f);
            // Registers tap names Column1 to Column4, each calling ChangeColumn on its own
            // column's button.
            Button("Column" + column, button.gameObject, button.ChangeColumn);
        }
        gui._SpeedLevelHUD = Text("LevelHUD", g, "LV 1");
        gui._ScoreHUD = Text("ScoreHUD", g, "0");
        gui._NextNumberHUD = Text("NextHUD", g, "NEXT 1");
        gui._PauseButton = Sprite<tk2dSprite>("PauseButton", g, 590, 1090);
        Button("Pause", gui._PauseButton.gameObject, gui.PauseButtonPressed);
        gui._UIBlock = Sprite<tk2dSlicedSprite>("UIBlock", g, 320, 568, false);

        // Menu starts inactive, so Start, Help, Rate, Share, LeaderBoard and the theme toggles
        // answer "is not visible" until a script activates it.
        var menu = gui._MenuGUI = Obj("Menu", g, 0, 0, false).AddComponent<MenuGUIManager>();
        var m = menu.transform;
        menu._GameRoot = root;
        menu._ColorfulGUI = ThemedMenu("ColorfulMenu", m, 0);
        menu._GrayscaleGUI = ThemedMenu("GrayScaleMenu", m, 1);
        menu._DiamondGUI = ThemedMenu("DiamondMenu", m, 2);
        Label("BestLabel", m, "BEST");
        gui._BestScoreHUD = Text("MenuBestScore", m, "0");
        GuiButton("Start", m, "START", gui.StartButtonPressed);
        GuiButton("Help", m, "HELP", gui.HelpButtonPressed);
        GuiButton("Rate", m, "RATE", gui.RateButtonPressed);
        GuiButton("Share", m, "SHARE", gui.ShareButtonPressed);
        GuiButton("LeaderBoard", m, "LEADERBOARD", gui.LeaderBoardButtonPressed);
        var toggles = (menu._ToggleButtonGroup = Obj("ThemeToggles", m)).AddComponent<tk2dUIToggleButtonGroup>();
        // Must be assigned during the build: the group's Awake, run after the build, subscribes
        // only to the buttons already in this array.
        toggles.toggleBtns = new[] { ("Colorful", Themes.Colorful), ("Gray", Themes.GrayScale), ("Diamond", Themes.Diamond) }
            .Select(t =>
            {
                // A theme value of 1 gives x 160 + 160 = 320.
                var toggle = Sprite<tk2dSprite>(t.Item1 + "Toggle", toggles.transform, 160 + 160 * (int)t.Item2, 300).gameObject;
                var button = toggle.AddComponent<tk2dUIToggleButton>();
                // Reflection is needed because _theme is not public.
                SetPrivate(toggle.AddComponent<ThemeChangeButton>(), "_theme", t.Item2);
                // IsOn raises OnToggle only when it changes, and the group then turns the other
                // two off, so tapping the toggle that is already on does nothing.
                Button(t.Item1, toggle, () => button.IsOn = true);
                return button;
            }).ToArray();

        var pause = gui._PauseGUI = Obj("PausePanel", g, 0, 0, false);
        Label("PausedLabel", pause.transform, "PAUSED");
        Text("Dots", pause.transform, "").gameObject.AddComponent<PausingTitleComa>();
        GuiButton("Resume", pause.transform, "RESUME", gui.ResumeButtonPressed);
        GuiButton("Restart", pause.transform, "RESTART", gui.RestartButtonPressed);

        var gameOver = gui._GameOverGUI = Obj("GameOverPanel", g, 0, 0, false);
        Label("GameOverLabel", gameOver.transform, "GAME OVER");
        gui._GameOverScoreHUD = Text("GameOverScore", gameOver.transform, "0");
        Label("BestLabel", gameOver.transform, "BEST");
        Text("BestScore", gameOver.transform, "0").gameObject.AddComponent<BestScoreHUD>();
        // A second button named Restart. Host.Tap takes the first registered one whose owner is
        // visible, so the pause panel's answers whenever both panels show; both call the same
        // handler.
        GuiButton("Restart", gameOver.transform, "RESTART", gui.RestartButtonPressed);

        foreach (Themes theme in Enum.GetValues(typeof(Themes)))
        {
            var decoration = Sprite<tk2dSprite>(theme + "Decoration", null, 320, 1113);
            // SetSprite replaces the name-derived sprite with the theme's prefixed one.
            decoration.SetSprite(ThemePrefixes[(int)theme] + "Decoration");
            decoration.gameObject.AddComponent<ThemedObject>()._Theme = theme;
        }
    }

    /// <summary>Inactive, as a prefab: RectangleManager activates each copy.</summary>
    static GameObject BlockPrefab()
    {
        var block = Obj("Block", null, 0, 0, false);
        block.tag = "Rectangle";
        var rectangle = block.AddComponent<Rectangle>();
        // The Rigidbody2D makes each block copy the side that can start a contact with the static
        // colliders.
        block.AddComponent<Rigidbody2D>();
        Collider(block, 150, Rectangle.K_RECT_HEIGHT);
        block.AddComponent<Animation>().length = Rectangle.K_ANIM_TIME;
        rectangle._BackgroundSprite = block.AddComponent<tk2dSlicedSprite>();
        // Five hidden number sprites, theme3-NumberBlock1 to 5. When the prefab is copied,
        // Instantiate remaps these references and _BackgroundSprite, so each copy points at its
        // own sprites, not at the prefab's.
        rectangle._Blocks = Enumerable.Range(1, 5).Select(n => Sprite<tk2dSlicedSprite>("theme3-NumberBlock" + n, block.transform, 0, 0, false)).ToArray();
        return block;
    }

    /// <summary>Its clip ends by starting the round.</summary>
    static ThemedMenuGui ThemedMenu(string name, Transform parent, int theme)
    {
        var menu = Sprite<tk2dSprite>(name, parent, 320, 700);
        // Theme 0 gives "theme3-Menu".
        menu.SetSprite(ThemePrefixes[theme] + "Menu");
        var clip = menu.gameObject.AddComponent<Animation>();
        clip.length = 0.5f;
        clip.events.Add(new KeyValuePair<float, string>(clip.length, "StartGame"));
        return menu.gameObject.AddComponent<ThemedMenuGui>();
    }

    static void GameHelp()
    {
        var help = Obj("GameHelpRoot").AddComponent<GameHelpRoot>();
        help.wellDoneText = Text("WellDone", null, "Well done!");
        // Hidden at the start; a script must activate it before it shows.
        help.wellDoneText.gameObject.SetActive(false);
        for (int column = 1; column <= 4; column++)
        {
            var sprite = Sprite<tk2dSlicedSprite>("Column" + column, null, ColumnX(column), 568);
            // Alpha 0 only hides the sprite; the object stays active, so the column remains
            // tappable.
            sprite.color = new Color(1, 1, 1, 0);
            var button = sprite.gameObject.AddComponent<GameHelpColumnButton>();
            button.Column = column;
            button.Root = help;
            Button("Column" + column, sprite.gameObject, button.ChangeColumn);
        }
        // Row 1, 1, 0, 1 places help blocks in columns 1, 2 and 4 and leaves column 3, the
        // trigger, empty.
        help.stage1 = Stage(help, 1, 3, "Tap column 3 to move the falling 1 there: four equal numbers in a row clear.", 1, 1, 0, 1);
        // Row 2, 0, 2, 2 fills columns 1, 3 and 4 with 2s; the empty column 2 is the trigger and
        // receives CombineBlock.
        help.stage2 = Stage(help, 2, 2, "Drop the 1 onto the 1 in column 2: equal numbers merge into the next.", 2, 0, 2, 2);
        // With no row, the stage gets no Go button and no blocks, and trigger 0 puts its hint
        // cursor one column width left of column 1.
        help.stage3 = Stage(help, 3, 0, "Blocks fall faster as you score, and bigger numbers come. Have fun!");
        // Registered on stage 3's Description, which starts hidden, so Play works only once that
        // text is shown.
        Button("Play", help.stage3.Description, help.Finish);
    }

    /// <summary>A stage whose row 1 holds the given numbers by column (0: empty; stage 2 puts there the 1 to merge with).</summary>
    static GameHelpStage Stage(GameHelpRoot help, int id, int trigger, string description, params int[] row)
    {
        // Each stage starts inactive, hiding all its blocks and texts.
        var stage = Obj("Stage" + id, null, 0, 0, false).AddComponent<GameHelpStage>();
        var s = stage.transform;
        stage.ID = id;
        stage.ColumnTrigger = trigger;
        stage.Root = help;
        (stage.Description = Text("Description" + id, s, description).gameObject).SetActive(false);
        (stage.Hint = Text("Hint" + id, s, "Tap column " + trigger).gameObject).SetActive(false);
        stage.HintCursor = Sprite<tk2dSprite>("HintCursor", stage.Hint.transform, ColumnX(trigger), 0).gameObject;
        stage.StartPoint = Obj("StartPoint", s, 0, 1000);
        stage.BlockContainer = Obj("Blocks", s, 0, 0, false);
        // A row must have either no entries or at least four; one to three entries throw in the
        // loop below.
        if (row.Length == 0) return stage;
        // Stages 1 and 2 each register a button named Go. A tap goes to the first one whose
        // Description is visible.
        Button("Go", stage.Description, stage.StartFalling);
        for (int column = 1; column <= 4; column++)
            if (row[column - 1] > 0)
                stage.BlockList.Add(HelpBlock("HelpBlock", stage.BlockContainer, column, row[column - 1]));
        // The falling block starts in column 1 and is added to BlockList after the row's blocks.
        stage.BlockList.Add(stage.ActiveBlock = HelpBlock("ActiveBlock", stage.BlockContainer, 1, 1));
        if (id == 2) stage.CombineBlock = HelpBlock("CombineBlock", stage.BlockContainer, trigger, 1);
        return stage;
    }

    static GameHelpBlock HelpBlock(string name, GameObject container, int column, int number)
    {
        var sprite = Sprite<tk2dSlicedSprite>(name, container.transform, ColumnX(column), Rectangle.K_BOTTOM_Y);
        // Replaces the name-derived sprite, so the number alone selects the art, always with the
        // theme3- prefix.
        sprite.SetSprite("theme3-NumberBlock" + number);
        var block = sprite.gameObject.AddComponent<GameHelpBlock>();
        block.BackgroundSprite = sprite;
        return block;
    }

    /// <summary>
    /// Column 1 sits at K_LEFT_X, and each next column is one K_RECT_WIDTH further; column 3 is
    /// K_LEFT_X + 2 * K_RECT_WIDTH.
    /// </summary>
    static float ColumnX(int column) => Rectangle.K_LEFT_X + Rectangle.K_RECT_WIDTH * (column - 1);

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so x and y are local to the parent.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        // During a build this only records the flag; enabling waits until the builder returns.
        go.SetActive(active);
        return go;
    }

    /// <summary>A sprite named as its object.</summary>
    static T Sprite<T>(string name, Transform parent, float x, float y, bool active = true) where T : tk2dBaseSprite
    {
        var sprite = Obj(name, parent, x, y, active).AddComponent<T>();
        sprite.SetSprite(name);
        return sprite;
    }

    static tk2dTextMesh Text(string name, Transform parent, string text)
    {
        var mesh = Obj(name, parent).AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    static void Label(string name, Transform parent, string text) => Text(name, parent, text).gameObject.AddComponent<GUITextMesh>();

    static void GuiButton(string name, Transform parent, string label, Action press)
    {
        // Every GuiButton sits at local (320, 500). The highlight sprite's object is also the
        // button's owner, so hiding it disables the tap.
        var highlight = Sprite<tk2dSlicedSprite>(name, parent, 320, 500);
        var button = highlight.gameObject.AddComponent<GUIButton>();
        button._HighlightSlicedSprite = highlight;
        button._TextMesh = Text(name + "Label", highlight.transform, label);
        Button(name, highlight.gameObject, press);
    }

    /// <summary>
    /// Registration order matters: where names repeat, Host.Tap picks the earliest registered
    /// visible one.
    /// </summary>
    static void Button(string name, GameObject owner, Action press) => Host.Buttons.Add((name, owner, press));

    static BoxCollider2D Collider(GameObject go, float width, float height)
    {
        var collider = go.AddComponent<BoxCollider2D>();
        collider.size = new Vector3(width, height, 0);
        return collider;
    }

    /// <summary>
    /// GetField finds non-public fields declared on the object's own class, not private ones of its
    /// base classes. A name it does not find makes it return null, and the call then throws.
    /// </summary>
    static void SetPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
