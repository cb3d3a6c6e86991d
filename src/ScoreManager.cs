/*
 * Adds to the run's score and, whenever it passes the best, raises the best and saves it to
 * PlayerPrefs under BEST_SCORE, which Awake reads back.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance { get; private set; }
    public int Score { get; private set; }
    public int BestScore { get; private set; }

    void Awake()
    {
        Instance = this;
        BestScore = PlayerPrefs.GetInt("BEST_SCORE");
    }

    public void AddScore(int amount)
    {
        Score += amount;
        if (Score > BestScore)
        {
            BestScore = Score;
            PlayerPrefs.SetInt("BEST_SCORE", BestScore);
        }
    }
}
