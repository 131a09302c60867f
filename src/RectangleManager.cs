/*
 * Spawns the active falling Rectangle and resolves each turn after it settles.
 * Rectangle.QuickFalling raises RectangleHitEvent, which runs FirstStep and then NextStep.
 * NextStep walks unchecked rectangles column by column from the lowest row: equal numbers stacked
 * vertically merge, and four equal numbers on one row clear. Each such animation calls NextStep
 * again when done, so the walk resumes from m_StepRectangle. When nothing is left to check, the
 * turn ends either in game over or in a delayed spawn. _MaxNumber, raised by merges and score
 * thresholds, and the column tops limit which number spawns next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween.Core;
using UnityEngine;
using Object = UnityEngine.Object;

public class RectangleManager : MonoBehaviour {
    /// <summary>
    /// A 5 never merges vertically, and the spawn range is capped below it.
    /// </summary>
    public const int K_FINAL_NUM = 5;
    
    /// <summary>
    /// Speed bonus per level above 1, for example level 3 adds (3-1)*10 = 20.
    /// </summary>
    public int _SpeedPlusCoefficient = 10;
    /// <summary>
    /// Highest number that may spawn; Reset puts it back to 2.
    /// </summary>
    public int _MaxNumber = 2;

    public GameObject _RectanglePrefab;
    public GameObject _RectangleContainer;
    public Transform _RectangleSpawn;
    public Transform _TopLeftPoint;
    public BoxCollider2D _GameOverBoxCollider2D;

    /// <summary>
    /// Holds every live rectangle, including the active one while it is still falling.
    /// </summary>
    public List<Rectangle> _RectangleList = new List<Rectangle>();
    public event Action RectangleHitEvent;
    public event Action NextNumberChangeEvent;

    private static GameRoot s_GameRoot;

    /// <summary>
    /// Stops stray NextStep calls once the turn has ended.
    /// </summary>
    private bool m_IsTurnFinished;
    /// <summary>
    /// Rectangle currently under check, which is kept across the animation-driven NextStep calls.
    /// </summary>
    private Rectangle m_StepRectangle;
    private Rectangle m_ActiveRectangle;
    /// <summary>
    /// A score strictly above a key raises the max number to its value, for example a score over
    /// 500 allows 4.
    /// </summary>
    private Dictionary<int,int> m_ScoreMaxnumberMap = new Dictionary<int, int>{{200,3},{500,4},{1000,5}};
    private int m_NextNumber = 1;
    public int _NextNumber {
        get { return m_NextNumber; } 
        set {
            m_NextNumber = value;
            // Setting the value may announce the change later rather than at once.
            CheckAndTriggerNextNumberChanged();
        }
    }

    /// <summary>
    /// Raises NextNumberChangeEvent only when no rectangle is active or the active one has fallen
    /// below _TopLeftPoint; otherwise it polls again every 0.1 s.
    /// </summary>
    private void CheckAndTriggerNextNumberChanged() {
        if (m_ActiveRectangle == null
            || m_ActiveRectangle.transform.position.y < _TopLeftPoint.position.y) {
            if (NextNumberChangeEvent != null) {
                NextNumberChangeEvent();
            }
        }
        else {
            Invoke("CheckAndTriggerNextNumberChanged", 0.1f);
        }
    }

    public void Start() {
        s_GameRoot = GameRoot.Instance;
        // Each settle starts turn resolution.
        RectangleHitEvent += FirstStep;
    }

    public void ChangeActiveRectangleColumnTo(int col) {
        if (m_ActiveRectangle == null || m_ActiveRectangle._IsSettleDown) {
            return;
        }
        // Choosing the active column again drops the block at once; any other column moves it if
        // there is room.
        if (m_ActiveRectangle._Column == col) {
            m_ActiveRectangle.QuickFalling();
        }
        else {
            if(!CanMoveActiveRectangleToNewColumn(col)) return;
            m_ActiveRectangle._Column = col;
            // The target row is the settled count plus one, so 2 settled rectangles give row 3.
            m_ActiveRectangle._Row = GetRectsInColumn(col).Count + 1;
        }
    }

    public void TriggerRectangleHitEvent() {
        if (RectangleHitEvent != null) {
            RectangleHitEvent();
        }
    }

    /// <summary>
    /// Destroys all rectangles and restores the starting max and next number; setting _NextNumber
    /// raises the change event.
    /// </summary>
    public void Reset() {
        m_ActiveRectangle = null;
        for (int i = 0; i < _RectangleList.Count; i++) {
            var rect = _RectangleList[i];
            Object.Destroy(rect.gameObject);
        }
        _RectangleList.Clear();
        _MaxNumber = 2;
        _NextNumber = 1;
    }

    public IEnumerator CreateRectangleDelay(float sec) {
        yield return new WaitForSeconds(sec);
        CreateRectangle();
    }

    public Rectangle CreateRectangle() {
        // Returns null while a rectangle is still falling, so at most one is active.
        if (m_ActiveRectangle != null && !m_ActiveRectangle._IsSettleDown) {
            return null;
        }
        int speedPlus = (s_GameRoot._SpeedLevel-1) * _SpeedPlusCoefficient;
        // The integer Range excludes its max, so columns 1..4.
        int spawnCol = UnityEngine.Random.Range(1, 5);
        int row = GetRectsInColumn(spawnCol).Count + 1;
        // Spawns at x 0; Init then moves the block to its column.
        GameObject go = (GameObject) Instantiate(_RectanglePrefab, new Vector3(0, _RectangleSpawn.position.y, 0), Quaternion.identity);
        go.transform.parent = _RectangleContainer.transform;
        var rect = go.GetComponent<Rectangle>();
        rect.Init(_NextNumber,spawnCol,row,speedPlus);
        _RectangleList.Add(rect);
        m_ActiveRectangle = rect;
        // The previewed number is used for this rectangle, then a new one is rolled.
        _NextNumber = GetNextNumber();
        rect.gameObject.SetActive(true);
        return rect;
    }

    /// <summary>
    /// Only raises _MaxNumber and never lowers it; a score of 600 passes 200 and 500 and gives 4.
    /// </summary>
    public void UpdateMaxNumber() {
        foreach (var pair in m_ScoreMaxnumberMap) {
            var scoreLimit = pair.Key;
            var maxNumber = pair.Value;
            if (s_GameRoot._Score > scoreLimit && _MaxNumber < maxNumber) {
                _MaxNumber = maxNumber;
            }
        }
    }

    public void FirstStep() {
         // The check starts from the rectangle that just settled, with all check flags cleared.
         m_StepRectangle = m_ActiveRectangle;
         NextStep(true);
    }

    public void NextStep(bool clearFlag = false) {
        while (true) {
            // Only the first pass of a turn clears the flags; later passes keep them.
            if (clearFlag) {
                foreach (var rect in _RectangleList) {
                    rect._IsStepCalcFinished = false;
                }
                m_IsTurnFinished = false;
            }
            if (m_IsTurnFinished) {
                return;
            }
            var checkTarget = m_StepRectangle;
            int checkRow = checkTarget._Row;
            if (!checkTarget._IsStepCalcFinished) {
                // Vertical merge needs a rectangle below and a number other than K_FINAL_NUM.
                if (checkTarget._Row > 1 && checkTarget._Number != K_FINAL_NUM) {
                    Rectangle lowerRect = null;
                    foreach (var rect in _RectangleList) {
                        if (rect._Column == checkTarget._Column && rect._Row == checkTarget._Row-1) {
                            lowerRect = rect;
                        }
                    }

                    if (lowerRect != null && lowerRect._Number == checkTarget._Number) {
                        var rectsInColumn = GetRectsInColumn(checkTarget._Column);
                        // Rectangles above drop one row without triggering NextStep.
                        foreach (var rect in rectsInColumn) {
                            if (rect._Row > checkTarget._Row) {
                                rect.MoveDownWhenCombineVertical();
                            }
                        }
                        checkTarget.CombineLowerRectangle();
                        lowerRect.DisappearWhenCombineVertical();
                        // The merge tween calls NextStep. The same rectangle is still unchecked,
                        // so chains continue: a 2 on a 2 on a 3 becomes a 3 on a 3, then a 4.
                        return;
                    }
                }
                
                // Collects rectangles on this row with the same number across all columns.
                var sameRows = new List<Rectangle>();
                foreach (var rect in _RectangleList) {
                    if (rect._Row == checkTarget._Row && rect._Number == checkTarget._Number) {
                        sameRows.Add(rect);
                    }
                }

                // Four matches means a full row across the 4 columns.
                if (sameRows.Count == 4) {
                    var upperRects = new List<Rectangle>();
                    foreach (var rect in _RectangleList) {
                        if (rect._Row > checkRow) {
                            upperRects.Add(rect);
                        }
                    }

                    // Exactly one animation resumes the chain: the first cleared rectangle if
                    // nothing lies above, otherwise the last upper rectangle to move down.
                    var needTriggerNextStep = upperRects.Count == 0;
                    for (int i = 0; i < sameRows.Count; i++) {
                        var rect = sameRows[i];
                        if (i == 0 && needTriggerNextStep) {
                            rect.DisappearWhenMatchRowAndTriggerNext();
                        }
                        else {
                            rect.DisappearWhenMatchRow();
                        }
                    }

                    // With 3 upper rectangles the counter runs 3, 2, 1, so the third one triggers
                    // NextStep.
                    int triggerIndex = upperRects.Count;
                    foreach (var rect in upperRects) {
                        if (triggerIndex == 1) {
                            rect.MoveDownWhenRowMatchAndTriggerNext();
                        }
                        else {
                            rect.MoveDownWhenRowMatch();
                        }
                        triggerIndex--;
                    }
                    return;
                }
                // Marked as checked only when no merge or clear started.
                checkTarget._IsStepCalcFinished = true;
            }
            m_StepRectangle = FindNextStepRectangle();
            if (m_StepRectangle == null) {
                m_IsTurnFinished = true;
                // Columns are sorted by ascending row, so Last is the top of each column; game
                // over happens if any top overlaps the game-over collider.
                foreach (var rects in GetRectsInColumns()) {
                    if (rects.Count > 0) {
                        var lastRect = rects.Last();
                        if (_GameOverBoxCollider2D.bounds.Intersects(lastRect.collider2D.bounds)) {
                            s_GameRoot.GameOver();
                            return;
                        }
                    }
                }
                // The next rectangle spawns after K_ANIM_TIME, 0.3 s.
                StartCoroutine(CreateRectangleDelay(Rectangle.K_ANIM_TIME));
            }
            else {
                clearFlag = false;
                continue;
            }
            break;
        }
    }

    /// <summary>
    /// Orders rectangles by ascending row.
    /// </summary>
    private static int CompareRectangle(Rectangle x, Rectangle y) {
        if (x._Row == y._Row) {
            return 0 ;
        }
        else if (x._Row > y._Row) {
            return 1;
        }
        else {
            return -1;
        }
    }

    /// <summary>
    /// Counts only settled rectangles, in list order.
    /// </summary>
    private List<Rectangle> GetRectsInColumn(int column) {
        var result = new List<Rectangle>();
        foreach (var rect in _RectangleList) {
            if (rect._Column == column && rect._IsSettleDown) {
                result.Add(rect);
            }
        }
        return result;
    }

    private List<Rectangle>[] GetRectsInColumns()
    {
        // Unlike GetRectsInColumn, this includes unsettled rectangles; columns outside 1..4 are
        // dropped.
        var result = new List<Rectangle>[4];
        for (int i = 0; i < 4; i++) {
            result[i] = new List<Rectangle>();    
        }
        foreach (var rect in _RectangleList) {
            switch (rect._Column) {
                case 1:
                    result[0].Add(rect);
                    break;
                case 2:
                    result[1].Add(rect);
                    break;
                case 3:
                    result[2].Add(rect);
                    break;
                case 4:
                    result[3].Add(rect);
                    break;
            }
        }
        for (int i = 0; i < 4; i++) {
            result[i].Sort(CompareRectangle); 
        }
        return result;
    }

    private Rectangle FindNextStepRectangle() {
        var columnRects = GetRectsInColumns();
        // Returns the lowest unchecked rectangle, scanning column 1 first.
        for (int i = 0; i < 4; i++) {
            var rects = columnRects[i];
            for (int j = 0; j < rects.Count; j++) {
                var rect = rects[j];
                if (!rect._IsStepCalcFinished) {
                    return rect;
                }
            }
        }
        return null;
    }

    private bool CanMoveActiveRectangleToNewColumn(int newColumn) {
        bool ret = true;
        var rects = GetRectsInColumn(newColumn);
        var lastRect = rects.LastOrDefault();
        if (lastRect == null) {
            return ret;
        }
        // Moving is refused unless the active block's world y is at least one block height above
        // that column's last settled rectangle, for example 247.5 + 99 = 346.5.
        if (lastRect.transform.position.y + Rectangle.K_RECT_HEIGHT > m_ActiveRectangle.transform.position.y) {
            ret = false;
        }
        return ret;
    }

    private int GetNextNumber() {
        int ret = 1;
        
        var rectsInColumns = GetRectsInColumns();
        // The limit is the larger of _MaxNumber and every column-top number.
        var curMaxNumber = _MaxNumber;

        foreach (var rects in rectsInColumns) {
            if (rects.Count == 0) continue;
            var lastRect = rects.LastOrDefault();
            if (lastRect != null) {
                if (lastRect._Number > curMaxNumber) {
                    curMaxNumber = lastRect._Number;
                }
            }
        }
        
        // Range excludes its max: a limit of 3 gives 1..3, and a limit of 5 gives 1..4.
        ret = UnityEngine.Random.Range(1,(curMaxNumber== K_FINAL_NUM) ? K_FINAL_NUM : curMaxNumber+1);

        return ret;
    }

    
}
