/*
 * Lazily created singleton for leaderboard actions. GetInstance creates it on first use and runs
 * Init, which only sets an initialised flag the first time it is called. Showing the leaderboard
 * pops up a native message saying it is not available.
 */
using System;
using UnityEngine;

public class GameCenterController
{
    public static string KEY_LEADERBOARD = string.Empty;
    private static GameCenterController s_GameCenterController;

    private bool m_inited;

    public event Action OnInit;
    public event Action OnShowLeaderBoard;
    public event Action<int> OnReportHighestScore;

    /// <summary>
    /// Private, so GetInstance is the only way to obtain an instance.
    /// </summary>
    private GameCenterController()
    {
        
    }

    public static GameCenterController GetInstance()
    {
        if (s_GameCenterController == null)
        {
            s_GameCenterController = new GameCenterController();
        }
        if (!s_GameCenterController.m_inited)
        {
            s_GameCenterController.Init();
        }
        return s_GameCenterController;
    }


    public void Init()
    {
        if (m_inited)
        {
            return;
        }
        m_inited = true;
    }

    public void ReportHighesetScore(int score)
    {
    }

    public void ShowLeaderBoard()
    {
        new MobileNativeMessage("Sorry", "Leaderboard is not available yet");
    }
}
