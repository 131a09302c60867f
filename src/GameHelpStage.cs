/*
 * Plays one tutorial stage as a chain of HOTween animations. Activate shows the description.
 * StartFalling drops ActiveBlock from StartPoint and, when that ends, ShowHint lets Root's column
 * buttons react. ContinueFalling sends the block into the ColumnTrigger column, then ID 1 clears
 * the row and ID 2 merges with CombineBlock first.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class GameHelpStage : MonoBehaviour
{
	public int ID = 1;
	public int ColumnTrigger = 1;

	public GameHelpBlock ActiveBlock;
	public GameHelpBlock CombineBlock;
	public GameObject Description;
	public GameObject Hint;
	public GameObject BlockContainer;
	public GameHelpRoot Root;
	public GameObject StartPoint;
	public GameObject HintCursor;

	public List<GameHelpBlock> BlockList = new List<GameHelpBlock>();

	public void Activate()
	{
		gameObject.SetActive(true);
		Description.SetActive(true);
	}

	public void StartFalling()
	{
		// The block starts at StartPoint's height, and the cursor sits 100 units lower, setting
		// where the first fall stops.
		ActiveBlock.transform.position = new Vector3(ActiveBlock.transform.position.x, StartPoint.transform.position.y, ActiveBlock.transform.position.z);
		HintCursor.transform.position = new Vector3(HintCursor.transform.position.x, StartPoint.transform.position.y - 100, HintCursor.transform.position.z);
		Description.SetActive(false);
		BlockContainer.SetActive(true);

		TweenParms parms = new TweenParms().Prop("position", new Vector3(ActiveBlock.transform.position.x, 
		HintCursor.transform.position.y, ActiveBlock.transform.position.z));
		parms.Ease(EaseType.Linear);
		parms.OnComplete(ShowHint);
		HOTween.To(ActiveBlock.transform, 0.5f, parms);
	}

	public void ShowHint()
	{
		Hint.SetActive(true);
		Root.CanColumnButtonReactive = true;
	}

	public void ContinueFalling()
	{
		Hint.SetActive(false);
		Root.CanColumnButtonReactive = false;
		// Only stage 1 falls to the bottom row; other stages stop at 148.5.
		var y = ID == 1 ? Rectangle.K_BOTTOM_Y : 148.5f;
		// Columns count from 1: ColumnTrigger 3 gives K_LEFT_X plus two rectangle widths.
		var x = Rectangle.K_LEFT_X + Rectangle.K_RECT_WIDTH * (ColumnTrigger - 1);
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(x, y, 0f));
		parms.Ease(EaseType.Linear);
		// Other IDs end here with nothing further.
		parms.OnComplete(delegate() {
			if (ID == 1)
			{
				MatchRow();
			}

			if (ID == 2)
			{
				Combine();
			}
		});
		HOTween.To(ActiveBlock.transform, 1f, parms);
	}

	private void MatchRow()
	{
		var i = 0;
		foreach(var block in BlockList)
		{
			i++;
			// The true flag makes the offset relative, so each block drops 100 units from where it
			// is.
			TweenParms parms = new TweenParms().Prop("position", new Vector3(0, -100, 0), true);
			parms.Ease(EaseType.Linear);
			// Only the first block's tween reports completion, so ShowWellDone runs once; an empty
			// BlockList never shows it.
			if (i == 1)
			{
				parms.OnComplete(delegate() {
					Root.ShowWellDone();
					BlockContainer.SetActive(false);					
				});
			}
			parms.Delay(0.3f);
			HOTween.To(block.transform, 0.3f, parms);
		}
	}

	private void Combine()
	{
		CombineBlock.BackgroundSprite.SortingOrder--;
		TweenParms parms = new TweenParms().Prop("position", new Vector3(0, -Rectangle.K_RECT_HEIGHT, 0), true);
		parms.Ease(EaseType.Linear);
		parms.OnComplete(delegate() 
		{
			// CombineBlock is destroyed and ActiveBlock's sprite is swapped before the row clears.
			Destroy(CombineBlock.gameObject);
			ActiveBlock.BackgroundSprite.SetSprite("theme3-NumberBlock2");
			MatchRow();
		});
		parms.Delay(0.3f);
		HOTween.To(ActiveBlock.transform, 0.3f, parms);
	}
}
