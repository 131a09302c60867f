/*
 * Keeps one menu variant per theme, with only the variant for GameRoot's current theme active.
 * UpdateTheme runs at start and on every theme change, swapping the active variant and remembering
 * it, so StartGameAnimation plays the animation of whichever menu is showing. The theme toggle
 * buttons appear whenever the menu is enabled and are hidden once the start animation begins.
 */
using System;
using UnityEngine;

public class MenuGUIManager : MonoBehaviour
{
    public GameRoot _GameRoot;
    public ThemedMenuGui _DiamondGUI;
    public ThemedMenuGui _ColorfulGUI;
    public ThemedMenuGui _GrayscaleGUI;
    public GameObject _ToggleButtonGroup;

    private ThemedMenuGui[] _guis;
    private ThemedMenuGui _currentGUI;

	// Use this for initialization
	private void Start()
	{
        _guis = new ThemedMenuGui[]
        {
            _DiamondGUI, _ColorfulGUI, _GrayscaleGUI,
        };
        // Default until UpdateTheme below picks the variant for the actual theme.
        _currentGUI = _ColorfulGUI;

        _GameRoot.OnThemeChanged += UpdateTheme;
        UpdateTheme();
    }

    public void OnEnable()
    {
        _ToggleButtonGroup.SetActive(true);
    }

    public void OnDestroy()
    {
        _GameRoot.OnThemeChanged -= UpdateTheme;
    }

    public void StartGameAnimation()
    {
        // BackHome leaves timeScale at 0, so it is restored here before the animation plays.
        Time.timeScale = 1f;
        _ToggleButtonGroup.SetActive(false);
        _currentGUI.animation.Play();
    }

    public void UpdateTheme()
    {
        foreach (var gui in _guis)
        {
            gui.gameObject.SetActive(false);
        }
        switch (_GameRoot._CurrentTheme)
        {
            case Themes.Colorful:
                _currentGUI = _ColorfulGUI;
                _ColorfulGUI.gameObject.SetActive(true);
                break;
            case Themes.GrayScale:
                _currentGUI = _GrayscaleGUI;
                _GrayscaleGUI.gameObject.SetActive(true);
                break;
            case Themes.Diamond:
                _currentGUI = _DiamondGUI;
                _DiamondGUI.gameObject.SetActive(true);
                break;
            default:
                // Any theme value without a variant here throws.
                throw new ArgumentOutOfRangeException();
        }
    }
}
