/*
 * Static lookups that map GameRoot's current theme to a sprite prefix, colors and fonts. Awake
 * stores the scene instance so the static font getter can reach its inspector fields. Colors are
 * 0–255 channel values divided by 255. The prefix and font-color getters fall back to a default
 * for any unlisted theme, while the GUI getters throw for one.
 */
using System;
using UnityEngine;

public class ThemeManager : MonoBehaviour {
    public tk2dFontData _GreyScaleFontData;
    public tk2dFontData _ColorfulFontData;
    public tk2dFontData _DiamondFontData;
    /// <summary>
    /// Set in Awake; GetGUIbuttonFontData reads it, so it needs this component present and awake
    /// first.
    /// </summary>
    private static ThemeManager _themeManager;

    public void Awake() {
        _themeManager = this;
    }

    /// <summary>
    /// Rectangle.UpdateTheme prepends this to "NumberBlock{n}".
    /// </summary>
    public static string GetThemePrefix() {
        switch (GameRoot.Instance._CurrentTheme) {
            case Themes.GrayScale:
                return "theme4-";
            case Themes.Diamond:
                return "theme2-";
            default:
                return "theme3-";
        }
    }

    public static Color GetThemeFontColor() {
        switch (GameRoot.Instance._CurrentTheme) {
            case Themes.GrayScale:
                return new Color(198/255f,24/255f,24/255f);
            case Themes.Diamond:
                return new Color(1,1,1);
            default:
                return new Color(144f/255f, 144f/255f, 144f/255f);
        }
    }

    public static Color GetGUIButtonColor() {
        switch (GameRoot.Instance._CurrentTheme) {
            case Themes.Colorful:
                // Every button color uses alpha 153/255, which is 0.6.
                return new Color(255f/255, 211f/255, 0f/255, 153f/255f);
            case Themes.GrayScale:
                return new Color(232f / 255, 58f / 255, 58f / 255, 153f / 255f);
            case Themes.Diamond:
                return new Color(140f / 255, 213f / 255, 1f, 153f / 255f);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public static Color GetGUIFontColor() {
        switch (GameRoot.Instance._CurrentTheme) {
            case Themes.Colorful:
                return new Color(107f / 255, 105f / 255, 93f / 255);
            case Themes.GrayScale:
                return new Color(107f / 255, 93f / 255, 93f / 255);
            case Themes.Diamond:
                return new Color(93f / 255, 102f / 255, 107f / 255);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public static tk2dFontData GetGUIbuttonFontData() {
        switch (GameRoot.Instance._CurrentTheme) {
            case Themes.Colorful:
                return _themeManager._ColorfulFontData;
            case Themes.GrayScale:
                return _themeManager._GreyScaleFontData;
            case Themes.Diamond:
                return _themeManager._DiamondFontData;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public static string GetUIBlockSpriteName() {
        // The Diamond theme uses its own block sprite; every other theme uses "PlaceHolder".
        return GameRoot.Instance._CurrentTheme == Themes.Diamond ? "DiamondUIBlock" : "PlaceHolder";
    }
}
