/*
 * Shows the stored best score on this object's text mesh and redraws it each time PlayerModel
 * reports a high score.
 */
using UnityEngine;

public class BestScoreHUD : MonoBehaviour
{
    private tk2dTextMesh _textMesh;
    private PlayerModel _playerModel;

    // Use this for initialization
    private void Start()
    {
        _playerModel = PlayerModel.GetInstance();
        _textMesh = GetComponent<tk2dTextMesh>();
        _playerModel.OnHighestScoreReported += UpdateHUD;
        UpdateHUD();
    }

    public void OnDestroy()
    {
        // Null when Start never ran, so there is no handler to remove.
        if (_playerModel != null)
        {
            _playerModel.OnHighestScoreReported -= UpdateHUD;
        }
    }

    public void UpdateHUD()
    {
        // HighestScore rereads PlayerPrefs on each access.
        _textMesh.text = _playerModel.HighestScore.ToString();
    }
}
