/*
 * Boot scene that picks the first scene to open, sets up tweening and the frame rate, creates the
 * leaderboard controller and starts loading an interstitial ad. It then loads the chosen scene
 * from Update.
 */
using UnityEngine;
using Holoville.HOTween;

public class LoadSceneManager : MonoBehaviour
{
    public int _PlayTimes;
    private string _levelToLoad = "Entry";

    public void Awake()
    {
        PlayerModel p = PlayerModel.GetInstance();

        // In the macOS editor the stored play count is replaced with the inspector value.
        if (Application.platform == RuntimePlatform.OSXEditor) {
            print ("PlayerModel.PlayTimes: " + p.PlayTimes);
            p.PlayTimes = _PlayTimes;
        }
        // Players with no finished rounds are sent to the help scene first.
        if (p.PlayTimes < 1)
        {
            _levelToLoad = "GameHelp";
        }
    }

	public void Start()
    {
		HOTween.Init(true);
		Application.targetFrameRate = 60;
        GameCenterController.GetInstance();

        AdmobController.LoadInterstitial();
	}

	public void Update()
	{
		Application.LoadLevel(_levelToLoad);
	}
}
