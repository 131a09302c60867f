/*
 * Keeps its GameObject active only while GameRoot's current theme equals _Theme, rechecking on
 * each theme change.
 */
using UnityEngine;

public class ThemedObject : MonoBehaviour {
	public Themes _Theme;
	
	public void Start () {
		GameRoot.Instance.OnThemeChanged += UpdateTheme;
		UpdateTheme();	
	}

    public void OnDestroy()
    {
        // Unsubscribes only while GameRoot still exists.
        if (GameRoot.Instance)
        {
            GameRoot.Instance.OnThemeChanged -= UpdateTheme;
        }
    }

	public void UpdateTheme()
	{
		gameObject.SetActive(false);
		if (GameRoot.Instance._CurrentTheme == _Theme)
		{
            gameObject.SetActive(true);
		}
	}
}
