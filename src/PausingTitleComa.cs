/*
 * Animates a trailing ellipsis on a text mesh, cycling through empty, one, two and three dots in
 * an endless loop that plays while the object is enabled.
 */
using Holoville.HOTween;
using UnityEngine;

public class PausingTitleComa : MonoBehaviour
{
    /// <summary>
    /// The tweens move this value only to give each step a duration of _AnimSpan; the visible
    /// change is the text set in each OnComplete.
    /// </summary>
    [HideInInspector]
    public int tweenStep;

    private tk2dTextMesh _textMesh;
    /// <summary>
    /// Read only when the sequence is built in Awake, so later changes do not alter its timing.
    /// </summary>
    public float _AnimSpan = 0.25f;

    private Sequence _sequence;

    public void Awake()
    {
        _textMesh = GetComponent<tk2dTextMesh>();
        _textMesh.text = string.Empty;
        // Loops(-1) repeats without end, and time-scale independent updates keep it running while
        // the game is paused at timeScale 0.
        _sequence = new Sequence(
                new SequenceParms()
                .Loops(-1)
                .UpdateType(UpdateType.TimeScaleIndependentUpdate)
            );
        _sequence.Append(HOTween.To(this, _AnimSpan, new TweenParms().Prop("tweenStep", 1)
            .OnComplete(() => { _textMesh.text = "."; })));
        _sequence.Append(HOTween.To(this, _AnimSpan, new TweenParms().Prop("tweenStep", 2)
            .OnComplete(() => { _textMesh.text = ".."; })));
        _sequence.Append(HOTween.To(this, _AnimSpan, new TweenParms().Prop("tweenStep", 3)
            .OnComplete(() => { _textMesh.text = "..."; })));
        _sequence.Append(HOTween.To(this, _AnimSpan, new TweenParms().Prop("tweenStep", 0)
            .OnComplete(() => { _textMesh.text = string.Empty; })));
        // A half-span gap ends each cycle; with the default 0.25, one cycle lasts 4 × 0.25 + 0.125
        // = 1.125 seconds.
        _sequence.AppendInterval(_AnimSpan/2);
    }

    public void OnEnable()
    {
        _sequence.Play();
    }

    public void OnDisable()
    {
        _sequence.Pause();
    }
}
