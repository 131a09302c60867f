/*
 * On press, if the root allows it, flashes the sprite white, fades it out and switches the root to
 * this column.
 */
using Holoville.HOTween;
using UnityEngine;

public class GameHelpColumnButton : MonoBehaviour
{
	public int Column;
	public GameHelpRoot Root;

	private tk2dSlicedSprite _sprite;

	// Use this for initialization
	public void Start ()
	{
		_sprite = gameObject.GetComponent<tk2dSlicedSprite>();
	}

	public void ChangeColumn()
	{
		if (!Root.CanColumnButtonReactive)
		{
			return;
		}

		// Reset to opaque white so each press restarts the fade from full alpha.
		_sprite.color = Color.white;

		HOTween.To(_sprite, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
		Root.ChangeBlockColumnTo(Column);
	}
}
