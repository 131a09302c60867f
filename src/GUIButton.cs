/*
 * Restyles a button's label and highlight from ThemeManager when it starts and whenever GameRoot
 * reports a theme change.
 */
using UnityEngine;

public class GUIButton : MonoBehaviour
{
    public tk2dTextMesh _TextMesh;
    public tk2dSlicedSprite _HighlightSlicedSprite;

    /// <summary>
    /// Static, so all buttons share the GameRoot read by the latest Start.
    /// </summary>
    private static GameRoot s_GameRoot;

    public void Start()
    {
        s_GameRoot = GameRoot.Instance;
        s_GameRoot.OnThemeChanged += UpdateTheme;
        UpdateTheme();
    }

    public void OnDestroy()
    {
        s_GameRoot.OnThemeChanged -= UpdateTheme;
    }

    public void UpdateTheme()
    {
        _TextMesh.font = ThemeManager.GetGUIbuttonFontData();
        // Commit is called after the font swap so the text mesh is rebuilt with the new font.
        _TextMesh.Commit();
        _TextMesh.color = ThemeManager.GetGUIFontColor();
        _HighlightSlicedSprite.color = ThemeManager.GetGUIButtonColor();
    }
}
