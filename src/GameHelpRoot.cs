/*
 * Runs a three-stage help sequence. Start activates stage1. ChangeBlockColumnTo moves the current
 * stage's block and resumes its fall once the chosen column matches that stage's trigger.
 * ShowWellDone fades the "well done" text and, when the fade ends, advances stage1 to stage2 and
 * stage2 to stage3. Escape or Finish loads the "Entry" scene.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class GameHelpRoot : MonoBehaviour {
    
    
    public GameHelpStage stage1;
    public GameHelpStage stage2;
    public GameHelpStage stage3;

    private GameHelpStage _currentStage; 

    public tk2dTextMesh wellDoneText;

    public bool CanColumnButtonReactive { get; set; }

    public void ChangeBlockColumnTo(int col) {
        // Column buttons have no effect in the last stage.
        if (_currentStage == stage3) {
            return;
        }
        _currentStage.ActiveBlock.ChangeColumnTo(col);
        // Only the stage's trigger column lets the block continue falling; any other column just
        // moves it.
        if (col == _currentStage.ColumnTrigger) {
           _currentStage.ContinueFalling();
        }
    }

    public void Start() {
        HOTween.Init(true);
        Application.targetFrameRate = 60;
        Time.timeScale = 1;
        _currentStage = stage1;
        CanColumnButtonReactive = false;
        _currentStage.Activate();
    }

    public void ShowWellDone() {
        wellDoneText.gameObject.SetActive(true);
        // The opaque color is kept so it can be restored after the fade, and the next showing
        // starts fully visible.
        Color fullColor = wellDoneText.color;
        Color color = fullColor;
        color.a = 0;
        TweenParms tweenPara = new TweenParms().Prop("color", color);
        tweenPara.Ease(EaseType.Linear);
        tweenPara.OnComplete(() => { 
            wellDoneText.gameObject.SetActive(false);
            wellDoneText.color = fullColor;
            // Finishing the fade in stage3 changes nothing; Finish is what leaves the help screen.
            if (_currentStage == stage1) {
                _currentStage = stage2;
                _currentStage.Activate();
            }
            else if (_currentStage == stage2) {
                _currentStage = stage3;
                _currentStage.Activate();
            }
        });
        // Holds for half a second, then fades linearly to alpha 0 over one second.
        tweenPara.Delay(0.5F);
        HOTween.To(wellDoneText, 1.0f, tweenPara);
    } 

    public void Finish() {
        GA.API.Design.NewEvent("Player:HelpFinished");
        Application.LoadLevel("Entry");
    }

    public void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.LoadLevel("Entry");
        }
    }
}
