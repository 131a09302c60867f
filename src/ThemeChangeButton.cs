/*
 * Binds a toggle button to one theme. Switching it on makes that theme current in GameRoot, and a
 * theme change to this theme switches it on.
 */
using UnityEngine;

public class ThemeChangeButton : MonoBehaviour {
    [SerializeField] private Themes _theme;
    private tk2dUIToggleButton _btn;
    private GameRoot m_GameRoot;

    public void Start() {
        m_GameRoot = GameRoot.Instance;
        m_GameRoot.OnThemeChanged += UpdateTheme;
        _btn = GetComponent<tk2dUIToggleButton>();
        _btn.OnToggle += OnToggle;
        UpdateTheme();
    }

    private void UpdateTheme() {
        // Nothing turns the button off here; only a matching theme switches it on.
        if (_theme == m_GameRoot._CurrentTheme) {
            _btn.IsOn = true;
        }
    }

    private void OnToggle(tk2dUIToggleButton btn) {
        // Switching off never changes the theme.
        if (!btn.IsOn) {
            return;
        }
        if (m_GameRoot._CurrentTheme != _theme) {
            m_GameRoot._CurrentTheme = _theme;
        }
    }
}
