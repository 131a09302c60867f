/*
 * Scene controller and singleton for rounds of play. It holds score, speed level, theme and state,
 * and the score, level and theme setters raise events so the HUD and themed GUI refresh.
 * StartGame, PauseGame, ResumeGame, BackHome and GameOver switch states by setting Time.timeScale,
 * resetting the RectangleManager and choosing GUIManager panels. AddScore scales points by the
 * speed level and raises the level as score thresholds are crossed. GameOver stores the best score
 * and play count in PlayerModel before showing an interstitial ad.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class GameRoot : MonoBehaviour
{
	public RectangleManager _RectangleManager;
	public GUIManager _GUIManager;

	public bool _IsDebug;

	private MobileNativeDialog dialog;

	private int dialogCount;

	[SerializeField]
	private Themes _currentTheme;

	private static GameRoot s_inst;
	private int _score;
	private int _speedLv = 1;

	/// <summary>
	/// Maps score threshold to speed level; a level is reached only once the score is strictly
	/// above its key.
	/// </summary>
	private readonly
		Dictionary<int, int> m_ScoreSpeedlevelMap = new Dictionary<int, int>
		{
			{0, 1},
			{200, 2},
			{600, 3},
			{1200, 4},
			{2000, 5},
			{3000, 6},
			{4200, 7},
			{5600, 8},
			{7200, 9},
			{9000, 10},
		};

	private PlayerModel m_PlayerModel;
	private GameCenterController m_GameCenterController;

	public GameRoot()
	{
		// Runs in the constructor, so the shared models exist before Awake or Start.
		m_PlayerModel = PlayerModel.GetInstance();
		m_GameCenterController = GameCenterController.GetInstance();
	}

	public event Action ScoreChangeEvent;
	public event Action SpeedLevelChangeEvent;
	public event Action OnThemeChanged;

	public Themes _CurrentTheme
	{
		get { return _currentTheme; }
		set
		{
			_currentTheme = value;
			if (OnThemeChanged != null) OnThemeChanged();
		}
	}

	public int _SpeedLevel
	{
		get { return _speedLv; }
		set
		{
			_speedLv = value;
			if (SpeedLevelChangeEvent != null) SpeedLevelChangeEvent();
		}
	}

	public int _Score
	{
		get { return _score; }
		set
		{
			_score = value;
			if (ScoreChangeEvent != null) ScoreChangeEvent();
		}
	}

	/// <summary>
	/// Unlike the properties above, changing the state raises no event.
	/// </summary>
	public GameRootState _State { get; set; }

	public static GameRoot  Instance
	{
		get
		{
			return s_inst;
		}
		set { s_inst = value; }
	}

	public void Awake()
	{
		if (s_inst != null)
			Destroy(gameObject);
		s_inst = this;
	}

	public void Start()
	{
		Init();
	}

	public void Update()
	{
		// GetKeyDown is true only in the frame the key goes down. Outside the menu it reloads Entry;
		// in the menu it quits.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (_State != GameRootState.Menu)
				Application.LoadLevel("Entry");
			else
				Application.Quit();
		}
	}

	public void OnDestroy()
	{
		s_inst = null;
		m_PlayerModel.OnHighestScoreReported -= ReportHighestScore;
	}

	public void OnApplicationPause(bool pause)
	{
		// Only going into the background matters; on return the game stays paused until the player
		// resumes.
		if (!pause) return;
		if (_State == GameRootState.Playing)
		{
			PauseGame();
		}
	}

    public void PauseGame()
    {
        // A timeScale of 0 freezes scaled-time motion while the pause panel is up.
        Time.timeScale = 0f;
        _State = GameRootState.Pause;
        _GUIManager.ShowPauseGUI();
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        _State = GameRootState.Playing;
        _GUIManager.HideAllGUIs();
    }

	public void StartGame()
	{
        Time.timeScale = 1f;
        _Score = 0;
        _State = GameRootState.Playing;
        _SpeedLevel = 1;
        _RectangleManager.Reset();
	    _GUIManager.HideAllGUIs();
	    GC.Collect();

        // The first rectangle is created after a 0.3 second delay by a coroutine on this object.
        StartCoroutine(_RectangleManager.CreateRectangleDelay(0.3f));
	}

    public void BackHome()
    {
        // Unlike StartGame, time stays frozen in the menu; MenuGUIManager.StartGameAnimation sets
        // it back to 1.
        Time.timeScale = 0f;
        _Score = 0;
        _State = GameRootState.Menu;
        _SpeedLevel = 1;
        _RectangleManager.Reset();
        GC.Collect();
        _GUIManager.HideAllGUIs();
        _GUIManager.ShowMenuGUI();
    }

    public void GameOver()
    {
        _State = GameRootState.GameOver;
        Time.timeScale = 0f;
        // The setter keeps the larger of the stored and new score and always fires
        // OnHighestScoreReported, which ReportHighestScore forwards to GameCenterController.
        m_PlayerModel.HighestScore = _Score;
        m_PlayerModel.PlayTimes++;
        _GUIManager.ShowGameOverGUI();

		GA.API.Design.NewEvent ("Player:OneTurnFinished");

        AdmobController.ShowInterstitial();
    }

	public void AddScore(int scoreNum)
	{
		// Points use the level from before this call; for example, level 2 and scoreNum 3 add
		// 2*3*10 = 60.
		_Score += _SpeedLevel*scoreNum*10;
		UpdateSpeedLevel();
		_RectangleManager.UpdateMaxNumber();
	}

	private void UpdateSpeedLevel()
	{
		// Only ever raises the level, so the result is the highest level whose threshold is
		// exceeded, whatever the dictionary order. A score of 650 passes 0, 200 and 600 and ends
		// at level 3, while exactly 600 stays at level 2.
		foreach (var pair in m_ScoreSpeedlevelMap)
		{
			int score = pair.Key;
			int lv = pair.Value;
			if (_Score > score && _SpeedLevel < lv)
			{
				_SpeedLevel = lv;
			}
		}
	}
    
    private void Init()
	{
		HOTween.Init(true);
		Application.targetFrameRate = 60;
		
        // The menu panel is shown at start only when the state is Menu.
        if (_State == GameRootState.Menu)
        {
            _GUIManager.ShowMenuGUI();
        }

        m_PlayerModel.OnHighestScoreReported += ReportHighestScore;
    }

    private void ReportHighestScore()
    {
        m_GameCenterController.ReportHighesetScore(m_PlayerModel.HighestScore);
    }
}
