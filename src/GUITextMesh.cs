/*
 * Applies the theme's GUI font and colour to the text mesh on this object at start and on every
 * GameRoot theme change.
 */
using UnityEngine;

/// <summary>
/// 仅用于不会销毁的textmesh控件，否则OnDestroy的时候没法remove监听
/// </summary>
public class GUITextMesh : MonoBehaviour
{
    private tk2dTextMesh _textMesh;
    private static GameRoot s_GameRoot;

    public void Start()
    {
        _textMesh = GetComponent<tk2dTextMesh>();
        // Static field shared by all instances; each Start overwrites it with the current
        // GameRoot.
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
        _textMesh.font = ThemeManager.GetGUIbuttonFontData();
        // Commit rebuilds the mesh after the font is replaced, before the colour is set.
        _textMesh.Commit();
        _textMesh.color = ThemeManager.GetGUIFontColor();
    }
}
