/*
 * A falling number block. While the game is Playing, FixedUpdate moves it down at _Speed units per
 * second. On touching the ground or another rectangle, QuickFalling tweens it into the slot for
 * _Row and fires the manager's hit event. RectangleManager then drives merges and row clears
 * through the public methods here, and their tweens call NextStep on completion wherever the step
 * chain must continue. Slot positions come from column and row: x = 80 + 160*(col-1) and y = 49.5
 * + 99*(row-1).
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class Rectangle : MonoBehaviour {
    public const float K_BOTTOM_Y = 49.5f;
    public const float K_LEFT_X = 80f;
    public const float K_TOP_Y = 1136f;
    public const float K_RECT_WIDTH = 160f;
    public const float K_RECT_HEIGHT = 99f;
    public const float K_ANIM_TIME = 0.3f;
    public const float K_WAIT_TIME = 0.3f;

    /// <summary>
    /// Base fall speed in units per second; Init adds the level-based bonus on top.
    /// </summary>
    public int _Speed = 400;
    /// <summary>
    /// 1-based slot counted from the bottom; merge and clear code decrements it before tweening to
    /// the new slot.
    /// </summary>
    public int _Row;
    /// <summary>
    /// Set once by QuickFalling; the manager's column queries count only settled rectangles.
    /// </summary>
    public bool _IsSettleDown;
    /// <summary>
    /// Cleared by the manager at the start of each turn and set once this rectangle has been
    /// checked without triggering a merge or clear.
    /// </summary>
    public bool _IsStepCalcFinished;
    public bool _IsFalling = true;

    public tk2dSlicedSprite _BackgroundSprite;
    public tk2dSlicedSprite[] _Blocks;

    /// <summary>
    /// Shared by all rectangles and assigned in Start.
    /// </summary>
    private static GameRoot s_GameRoot;
    private RectangleManager m_RectangleManager;
    private int _col;
    private int _num = 1;

    /// <summary>
    /// 1-based index into _Blocks: setting 3 copies the sprite name of _Blocks[2] onto the
    /// background, so the value must stay within 1.._Blocks.Length.
    /// </summary>
    public int _Number {
        get { return _num; }
        set {
            _num = value;
            _BackgroundSprite.SetSprite(_Blocks[_num-1].CurrentSprite.name);
        }
    }

    /// <summary>
    /// Setting the column also moves x, for example column 4 gives 80 + 160*3 = 560.
    /// </summary>
    public int _Column {
        get { return _col; }
        set {
            _col = value;
            var pos = transform.localPosition;
            pos.x = K_LEFT_X + K_RECT_WIDTH * (_col-1);
            transform.localPosition = pos;
        }
    }

    void Start() {
        s_GameRoot = GameRoot.Instance;
        m_RectangleManager = s_GameRoot._RectangleManager;
        s_GameRoot.OnThemeChanged += UpdateTheme;
        // Applies the current theme once, because the subscription only catches later changes.
        UpdateTheme();
    }

    void OnDestroy() {
        s_GameRoot.OnThemeChanged -= UpdateTheme;
    }

    void FixedUpdate() {
        // Falling pauses whenever the game is not in the Playing state.
        if (s_GameRoot._State != GameRootState.Playing) {
            return;
        }
        if (!_IsFalling) {
            return;
        }
        // At 400 units/s and a 0.02 s fixed step this moves 8 units per physics update.
        transform.Translate(Vector3.down*_Speed*Time.fixedDeltaTime);
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.CompareTag("Ground")) {
            QuickFalling();
        }
        if (coll.gameObject.CompareTag("Rectangle")) {
            QuickFalling();
        }
    }

    public void QuickFalling() {
        // Later collisions after settling must not restart the tween or fire the hit event again.
        if (_IsSettleDown) {
            return;
        }
        _IsSettleDown = true;
        _IsFalling = false;
        // Turns kinematic so physics stops pushing the block while the tween places it.
        rigidbody2D.isKinematic = true;
        var pos = transform.localPosition;
        // Example: row 3 settles at y = 49.5 + 2*99 = 247.5.
        pos.y = K_BOTTOM_Y + (_Row - 1) * K_RECT_HEIGHT;
        var tweenPara = new TweenParms();
        tweenPara.Prop("localPosition", pos);
        // The hit event fires after the settle animation, so the manager's FirstStep sees the
        // final row.
        tweenPara.OnComplete(() => {
            m_RectangleManager.TriggerRectangleHitEvent();
        });
        HOTween.To(transform, K_ANIM_TIME, tweenPara);
    }

    public void Init(int num, int col, int row, int speedPlus) {
        _Number = num;
        _Column = col;
        _Row = row;
        _Speed += speedPlus;
        // Keeps the spawn height from the prefab placement and forces z to 0.
        transform.localPosition = new Vector3(K_LEFT_X + K_RECT_WIDTH * (_Column - 1),transform.localPosition.y,0);
    }

    /// <summary>
    /// Used for rectangles above a vertical merge; it does not call NextStep, because the merging
    /// rectangle's tween does.
    /// </summary>
    public void MoveDownWhenCombineVertical() {
        --_Row;
        MoveDown();
    }

    public void CombineLowerRectangle() {
        // Score is added with the pre-merge number.
        s_GameRoot.AddScore(_Number);
        --_Row;
        Vector3 pos = transform.localPosition;
        pos.y = K_BOTTOM_Y + (_Row - 1) * K_RECT_HEIGHT;

        var tweenPara = new TweenParms();
        tweenPara.Prop("localPosition", pos);
        // The number is raised when the tween starts, after the K_WAIT_TIME delay, and it can push
        // the manager's _MaxNumber up. Example: a 2 merging onto a 2 becomes 3.
        tweenPara.OnStart(() => {
            ++_Number;
            if(_Number > m_RectangleManager._MaxNumber) {
                m_RectangleManager._MaxNumber = _Number;
            }
        });
        tweenPara.OnComplete(p_callbackData => {
            if (s_GameRoot._CurrentTheme == Themes.Diamond) {
                animation.Play();
            }
            // Resumes the step chain, so the merged rectangle is checked again against its new
            // lower neighbour.
            m_RectangleManager.NextStep();
        });
        tweenPara.Delay(K_WAIT_TIME);
        HOTween.To(transform, K_ANIM_TIME, tweenPara);
    }

    public void DisappearWhenCombineVertical() {
        // Leaves the list at once so step logic ignores it, and draws behind the merging rectangle
        // until it is destroyed after 0.6 s, which matches the merge tween's delay plus duration.
        m_RectangleManager._RectangleList.Remove(this);
        _BackgroundSprite.SortingOrder--;
        Invoke("DestroySelf", K_ANIM_TIME+K_WAIT_TIME);
    }

    /// <summary>
    /// Row-clear variant that also resumes the step chain; it draws in front and drops to y = -99 -
    /// 49.5 = -148.5.
    /// </summary>
    public void DisappearWhenMatchRowAndTriggerNext() {
        s_GameRoot.AddScore(_Number);
        m_RectangleManager._RectangleList.Remove(this);
        _BackgroundSprite.SortingOrder++;
        Vector3 pos = transform.localPosition;
        pos.y = -K_RECT_HEIGHT - K_BOTTOM_Y;

        var tweenPara = new TweenParms();
        tweenPara.Prop("localPosition", pos);
        tweenPara.OnComplete(p_callbackData => {
            Destroy(gameObject);
            m_RectangleManager.NextStep();
        });
        tweenPara.Delay(K_WAIT_TIME);
        HOTween.To(transform, K_ANIM_TIME, tweenPara);
    }

    /// <summary>
    /// Same as the triggering variant but without NextStep; the manager picks exactly one rectangle
    /// per clear to continue the chain.
    /// </summary>
    public void DisappearWhenMatchRow() {
        s_GameRoot.AddScore(_Number);
        m_RectangleManager._RectangleList.Remove(this);
        Vector3 pos = transform.localPosition;
        pos.y = -K_RECT_HEIGHT - K_BOTTOM_Y;

        var tweenPara = new TweenParms();
        tweenPara.Prop("localPosition", pos);
        tweenPara.OnComplete(() => { Destroy(gameObject); });
        tweenPara.Delay(K_WAIT_TIME);
        HOTween.To(transform, K_ANIM_TIME, tweenPara);
    }

    public void MoveDownWhenRowMatchAndTriggerNext() {
        --_Row;
        MoveDown(true);
    }

    public void MoveDownWhenRowMatch() {
        --_Row;
        MoveDown(false);
    }

    /// <summary>
    /// The target slot comes from the already decremented _Row, and NextStep runs only when asked.
    /// </summary>
    void MoveDown(bool triggerNextStep = false) {
        var pos = transform.localPosition;
        pos.y = K_BOTTOM_Y + (_Row - 1) * K_RECT_HEIGHT;
        var tweenPara = new TweenParms();
        tweenPara.Prop("localPosition", pos);
        if (triggerNextStep) {
            tweenPara.OnComplete(p_callbackData => {
                m_RectangleManager.NextStep();
            });
        }
        tweenPara.Delay(K_WAIT_TIME);
        HOTween.To(transform, K_ANIM_TIME, tweenPara);
    }

    void DestroySelf() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Renames _Blocks[i] to "{prefix}NumberBlock{i+1}" for the current theme.
    /// </summary>
    private void UpdateTheme() {
        string prefix = ThemeManager.GetThemePrefix();
        int number = 1;
        foreach (var sprite in _Blocks) {
            sprite.SetSprite(string.Format("{0}NumberBlock{1}", prefix, number));
            number++;
        }
        // Re-assigning runs the setter, which copies the renamed sprite onto the background.
        _Number = _Number; // refresh
    }
}
