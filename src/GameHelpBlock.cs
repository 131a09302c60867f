/*
 * Moves a help-screen block to a 1-based column using the same x layout as Rectangle, so column 3
 * lands at x = 80 + 160*2 = 400.
 */
using UnityEngine;

public class GameHelpBlock : MonoBehaviour {

    public tk2dSlicedSprite BackgroundSprite;

    public void ChangeColumnTo(int col) {
        var pos = transform.localPosition;
        pos.x = Rectangle.K_LEFT_X + Rectangle.K_RECT_WIDTH*(col - 1);
        transform.localPosition = pos;
    }
}
