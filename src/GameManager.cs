/*
 * Holds the run's state and announces each change through a static event that outlives scene
 * reloads. PlayerCrashed chooses between the single revive and game over, and GameOver records the
 * best distance. Update turns a held speed-up button into a score multiplier that rises by one per
 * second of play. Pausing works through Time.timeScale, which Awake sets back to 1, so a scene
 * loaded while paused runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum GameState { Playing, Revive, GameOver }
public enum ControlMode { BUTTONS, TILT }

public class GameManager : MonoBehaviour
{
    [SerializeField] ControlMode controlMode;
    [SerializeField] float reviveWaitTime = 5.0f;

    public static event Action<GameState> GameStateChanged;
    public static ControlMode ControlMode { get; private set; }
    public static GameManager Instance { get; private set; }
    public GameState GameState { get; private set; } = GameState.Playing;
    public float ReviveWaitTime => reviveWaitTime;
    public int BonusScoreCount { get; private set; } = 1;

    /// <summary>
    /// This is a per-instance field, so a reloaded scene offers a revive again.
    /// </summary>
    bool reviveOffered = false;
    float bonusTime = 0.0f;

    void Awake()
    {
        Instance = this;
        ControlMode = controlMode;
        Time.timeScale = 1.0f;
    }

    void Update()
    {
        // While speed-up is held in play the bonus rises by one each second; letting go sets it back to 1.
        if (!GameplayUIManager.Instance.IsClickingSpeedUpBtn)
        {
            BonusScoreCount = 1;
            bonusTime = 0.0f;
        }
        else if (GameState == GameState.Playing && (bonusTime += Time.deltaTime) >= 1.0f)
        {
            // Subtracting 1 keeps the leftover time. At 1/32 s frames, exactly 32 frames add up to
            // 1.0, so holding for 2.1 s (67 frames) steps the bonus at frames 32 and 64, up to 3.
            bonusTime--;
            BonusScoreCount++;
            GameplayUIManager.Instance.ScaleCoverImg();
        }
    }

    void SetGameState(GameState state)
    {
        GameState = state;
        GameStateChanged?.Invoke(state);
    }

    // A revive is offered once per run, and only with a rewarded video ready.
    public void PlayerCrashed()
    {
        if (!reviveOffered && AdManager.Instance.IsRewardedVideoAdReady())
        {
            reviveOffered = true;
            SetGameState(GameState.Revive);
        }
        else
        {
            GameOver();
        }
    }

    public void Revive()
    {
        SetGameState(GameState.Playing);
    }

    public void GameOver()
    {
        float distance = PlayerController.Instance.transform.position.z;
        // A missing key reads as 0, so the first game over with any forward distance saves it.
        if (distance > PlayerPrefs.GetFloat("TOP_DISTANCE"))
        {
            PlayerPrefs.SetFloat("TOP_DISTANCE", distance);
        }
        SetGameState(GameState.GameOver);
    }

    public void PauseGame()
    {
        Time.timeScale = 0.0f;
    }

    public void UnPauseGame()
    {
        Time.timeScale = 1.0f;
    }

    public void LoadScene(string sceneName, float delay)
    {
        StartCoroutine(LoadingScene(sceneName, delay));
    }

    IEnumerator LoadingScene(string sceneName, float delay)
    {
        // WaitForSeconds counts scaled time, so a load queued while paused waits until the game is
        // unpaused.
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(sceneName);
    }
}
