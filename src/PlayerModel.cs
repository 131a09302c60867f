/*
 * Lazily created singleton holding the player's best score and play count, both kept in
 * PlayerPrefs.
 */
using System;
using UnityEngine;

public class PlayerModel
{
    public event Action OnHighestScoreReported;

    public const string KEY_HIGHSCORE = "PlayerModel_HighesetScore";
    public const string KEY_PLAYTIMES = "PlayerModel_PlayTimes";

    private static PlayerModel s_PlayerModel;

    public static PlayerModel GetInstance()
    {
        if (s_PlayerModel != null)
        {
            return s_PlayerModel;
        }
        s_PlayerModel = new PlayerModel();
        return s_PlayerModel;
    }

    private PlayerModel()
    {
    }

    private int m_HighestScore = 0;
    public int HighestScore
    {
        get
        {
            // Reloaded from PlayerPrefs on every read, so the field only mirrors the last read or
            // write.
            m_HighestScore = PlayerPrefs.GetInt(KEY_HIGHSCORE, 0);
            return m_HighestScore;
        }
        set
        {
            // Only a higher score is stored; for example, with 500 saved, setting 300 leaves 500.
            // The event below fires either way.
            if (value > HighestScore)
            {
                m_HighestScore = value;
                PlayerPrefs.SetInt(KEY_HIGHSCORE, m_HighestScore);
            }
            if (OnHighestScoreReported != null) OnHighestScoreReported();
        }
    }

    public int PlayTimes
    {
        get { return PlayerPrefs.GetInt(KEY_PLAYTIMES, 0); }
        // No cache: reads and writes go straight to PlayerPrefs.
        set { PlayerPrefs.SetInt(KEY_PLAYTIMES, value); }
    }
}
