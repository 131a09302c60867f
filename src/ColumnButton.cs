/*
 * Button for one column: pressing it flashes the sprite white, fades it to its target colour over
 * 0.3 seconds and moves the active rectangle to this column.
 */
using Holoville.HOTween;
using UnityEngine;

public class ColumnButton : MonoBehaviour
{
    public int _Column;
    public Color _TargetColor;

    private tk2dSprite _Sprite;
    private GameRoot m_GameRoot;

    public void Start()
    {
        m_GameRoot = GameRoot.Instance;
        _Sprite = GetComponent<tk2dSprite>();
	}

	public void ChangeColumn()
    {
        _Sprite.color = Color.white;
		HOTween.To(_Sprite, 0.3f, new TweenParms().Prop("color", _TargetColor));
        m_GameRoot._RectangleManager.ChangeActiveRectangleColumnTo(_Column);
    }
}
