/*
 * Switches the game scene's UI. It holds the menu, pause and game-over panels plus a shared
 * backdrop block, and each Show method first hides everything, so at most one panel is visible.
 * Handlers hooked in Start refresh the HUD texts from GameRoot's score and speed-level events,
 * RectangleManager's next-number event and PlayerModel's best-score event. Button handlers forward
 * to GameRoot, MenuGUIManager or other services, and theme changes reskin the HUD through
 * UpdateTheme.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    // gui
    public ScreenCaptureShare _ScreenCaptureShare;
    public MenuGUIManager _MenuGUI;
    public GameObject _PauseGUI;
    public GameObject _GameOverGUI;
    public tk2dSlicedSprite _UIBlock;

    // hud
    public tk2dTextMesh _SpeedLevelHUD;
    public tk2dTextMesh _ScoreHUD;
    public tk2dTextMesh _GameOverScoreHUD;
    public tk2dTextMesh _NextNumberHUD;
    public tk2dTextMesh _BestScoreHUD;

    public tk2dSprite _PauseButton;
    public tk2dSprite _Background;

    /// <summary>
    /// Filled in Awake, which Unity runs before any Start, so GameRoot's Start can already call the
    /// Show methods.
    /// </summary>
    private GameObject[] m_GUIs;

    public static GameRoot s_GameRoot;
    public static PlayerModel s_PlayerModel;

    public void Awake()
    {
        m_GUIs = new GameObject[] {_MenuGUI.gameObject, _PauseGUI, _GameOverGUI};
    }

	public void Start()
    {
        s_GameRoot = GameRoot.Instance;
        s_PlayerModel = PlayerModel.GetInstance();

        s_GameRoot.ScoreChangeEvent += () =>
        {
            _ScoreHUD.text = s_GameRoot._Score.ToString();
            // The game-over panel mirrors the running score text.
            _GameOverScoreHUD.text = _ScoreHUD.text;
        };
        s_GameRoot.SpeedLevelChangeEvent += () =>
        {
            _SpeedLevelHUD.text = "LV " + s_GameRoot._SpeedLevel;
        };
        s_GameRoot._RectangleManager.NextNumberChangeEvent += () =>
        {
            _NextNumberHUD.text = "NEXT " + s_GameRoot._RectangleManager._NextNumber;
        };

        // Set once here because the best-score handler only runs on later reports.
        _BestScoreHUD.text = s_PlayerModel.HighestScore.ToString();

        s_PlayerModel.OnHighestScoreReported += UpdateBestScore;

        s_GameRoot.OnThemeChanged += UpdateTheme;
        // Called directly to apply the theme active at start, since the event only fires on later
        // changes.
        UpdateTheme();
	}

    public void OnDestroy()
    {
        s_GameRoot.OnThemeChanged -= UpdateTheme;
        s_PlayerModel.OnHighestScoreReported -= UpdateBestScore;
    }

    private void UpdateBestScore()
    {
        _BestScoreHUD.text = s_PlayerModel.HighestScore.ToString();
    }

    public void HideAllGUIs()
    {
        // The backdrop block is hidden too; each Show method turns it back on together with its
        // panel.
        _UIBlock.gameObject.SetActive(false);
        foreach (var go in m_GUIs)
        {
            go.SetActive(false);
        }
    }

    public void ShowMenuGUI()
    {
        HideAllGUIs();
        _UIBlock.gameObject.SetActive(true);
        _MenuGUI.gameObject.SetActive(true);
    }

    public void ShowGameOverGUI()
    {
        HideAllGUIs();
        _UIBlock.gameObject.SetActive(true);
        _GameOverGUI.SetActive(true);
    }

    public void ShowPauseGUI()
    {
        HideAllGUIs();
        _UIBlock.gameObject.SetActive(true);
        _PauseGUI.SetActive(true);
    }

    public void StartButtonPressed()
    {
        // Pressing start only plays the menu's start animation here.
        _MenuGUI.StartGameAnimation();
    }

    public void PauseButtonPressed()
    {
        s_GameRoot.PauseGame();
    }

    public void ResumeButtonPressed()
    {
        s_GameRoot.ResumeGame();
    }

    public void RestartButtonPressed()
    {
        // Restart returns to the home menu with time frozen and score and level reset, rather than
        // starting a new round at once.
        s_GameRoot.BackHome();
    }

    public void RateButtonPressed()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=info.calbetor.pro12345");
    }

    public void ShareButtonPressed()
    {
        print("ShareButtonPressed");
        _ScreenCaptureShare.Share();
        // Opens the same page as the rate button after triggering the screen-capture share.
        Application.OpenURL("https://play.google.com/store/apps/details?id=info.calbetor.pro12345");
    }

    public void LeaderBoardButtonPressed()
    {
        GameCenterController.GetInstance().ShowLeaderBoard();
    }

    public void HelpButtonPressed()
    {
        Application.LoadLevel("GameHelp");
    }

    public void ChangeThemeToColorful()
    {
        // The _CurrentTheme setter fires OnThemeChanged, so every themed component updates from
        // this one assignment.
        s_GameRoot._CurrentTheme = Themes.Colorful;
    }

    public void ChangeThemeToGray()
    {
        s_GameRoot._CurrentTheme = Themes.GrayScale;
    }

    public void ChangeThemeToDianmond()
    {
        s_GameRoot._CurrentTheme = Themes.Diamond;
    }

    private void UpdateTheme()
    {
        // Sprite names are the theme prefix plus a fixed suffix; for example, a prefix P gives
        // PPauseButton and PBackground.
        string prefix = ThemeManager.GetThemePrefix();
        _PauseButton.SetSprite(string.Format("{0}PauseButton", prefix));
        _Background.SetSprite(string.Format("{0}Background", prefix));
        _UIBlock.SetSprite(ThemeManager.GetUIBlockSpriteName());
        Color themColor = ThemeManager.GetThemeFontColor();
        _SpeedLevelHUD.color = themColor;
        _ScoreHUD.color = themColor;
        _NextNumberHUD.color = themColor;
    }
}
