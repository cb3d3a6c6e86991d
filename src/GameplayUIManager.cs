/*
 * Drives the on-screen display during play, the revive prompt, the game-over screen and a coin
 * reward panel. It listens to GameManager.GameStateChanged. A Revive state slides in the revive
 * panel and starts a countdown that ends the game if the player does not respond. A GameOver state
 * swaps the play display for the game-over panel and slides its bars in. Update reads the score,
 * coin, speed and distance values each frame and writes them into whichever screen matches the
 * current state. Button handlers record held buttons in public flags, toggle pause, load scenes
 * through the "Loading" scene, and request rewarded video ads, while RewardCoins counts granted
 * coins into the wallet one at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using BeltezaGames;

public class GameplayUIManager : MonoBehaviour
{
    [Header("Gameplay UI")]
    [SerializeField] GameObject gameplayUI;
    [SerializeField] GameObject pauseBtn;
    [SerializeField] GameObject unPauseBtn;
    [SerializeField] Text currentScoreTxt_Gameplay;
    [SerializeField] GameObject scoreBonusUI;
    [SerializeField] Text scoreBonusTxt;
    [SerializeField] Text totalCoinTxt_Gameplay;
    [SerializeField] Text speedTxt;
    [SerializeField] Text currentDistanceTxt;
    [SerializeField] RectTransform scoreBonusUI_CoverImg;
    [SerializeField] GameObject turnLeftBtn;
    [SerializeField] GameObject turnRightBtn;

    [Header("Revive UI")]
    [SerializeField] RectTransform reviveUIRect;
    [SerializeField] Text reviveCountDownTxt;

    [Header("GameOver UI")]
    [SerializeField] GameObject gameOverUI;
    [SerializeField] RectTransform topBarRect;
    [SerializeField] RectTransform inforUIRect;
    [SerializeField] RectTransform bottomBarRect;
    [SerializeField] Text bestDistanceTxt;
    [SerializeField] Text totalCoinTxt_GameOver;
    [SerializeField] Text currentScoreTxt_GameOver;
    [SerializeField] Text bestScoreTxt;
    [SerializeField] GameObject newBest;
    [SerializeField] Text collectedCoinsTxt;
    [SerializeField] GameObject doubleCoinBtn;

    [Header("Reward UI")]
    [SerializeField] GameObject rewardUI;
    [SerializeField] Text earnedCoinsTxt;
    [SerializeField] GameObject closeBtn;

    /// <summary>
    /// Holds the most recently awakened manager; Awake replaces any earlier one, and OnDestroy
    /// clears it only if it still points at this object.
    /// </summary>
    public static GameplayUIManager Instance { get; private set; }
    /// <summary>
    /// These four flags are true only between a button's pointer-down and pointer-up handlers;
    /// IsClickingSpeedUpBtn also decides whether Update shows the score bonus multiplier.
    /// </summary>
    public bool IsClickingSpeedUpBtn { get; private set; } = false;
    public bool IsClickingSpeedDownBtn { get; private set; } = false;
    public bool IsClickingTurnLeftBtn { get; private set; } = false;
    public bool IsClickingTurnRightBtn { get; private set; } = false;

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static event from calling
    /// into a disabled or destroyed manager.
    /// </summary>
    void OnEnable()
    {
        GameManager.GameStateChanged += GameManager_GameStateChanged;
    }

    void OnDisable()
    {
        GameManager.GameStateChanged -= GameManager_GameStateChanged;
    }

    void GameManager_GameStateChanged(GameState state)
    {
        if (state == GameState.GameOver)
        {
            ShowGameOverUI();
        }
        else if (state == GameState.Revive)
        {
            ReviveUIShow();
        }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second manager destroys the whole GameObject of the earlier one at once, so the
            // newest scene's manager becomes Instance.
            DestroyImmediate(Instance.gameObject);
            Instance = this;
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Start()
    {
        // Starts with only the play display visible; the game-over and reward panels are shown
        // later by the state change handler and RewardCoins.
        gameplayUI.SetActive(true);
        gameOverUI.SetActive(false);
        rewardUI.SetActive(false);

        unPauseBtn.SetActive(false);

        // Turn off turn left/right btn if using Tilt control mode
        if (GameManager.ControlMode == ControlMode.TILT)
        {
            turnLeftBtn.SetActive(false);
            turnRightBtn.SetActive(false);
        }
    }

    void Update()
    {
        // Text is rewritten every frame, but only for the screen belonging to the current state;
        // in other states, such as paused or revive, nothing here is updated.
        if (GameManager.Instance.GameState == GameState.Playing)
        {
            currentScoreTxt_Gameplay.text = ScoreManager.Instance.Score.ToString();

            // ScoreBonus UI
            if (IsClickingSpeedUpBtn)
            {
                scoreBonusUI.SetActive(true);
                scoreBonusTxt.text = "X" + GameManager.Instance.BonusScoreCount.ToString();
            }
            else
            {
                scoreBonusUI.SetActive(false);
            }
            
            totalCoinTxt_Gameplay.text = CoinManager.Instance.Coins.ToString();

            speedTxt.text = Mathf.RoundToInt(PlayerController.Instance.CurrentMovingForwardSpeed).ToString() + " Km/H";

            // Distances under 1000 show whole metres and larger ones show kilometres with two
            // decimals, for example z = 850.4 gives "850 M" and z = 1234 gives "1.23 KM".
            if (PlayerController.Instance.transform.position.z < 1000.0f)
            {
                currentDistanceTxt.text = Mathf.RoundToInt(PlayerController.Instance.transform.position.z).ToString() + " M";
            }
            else
            {
                float distance = PlayerController.Instance.transform.position.z / 1000.0f;
                currentDistanceTxt.text = string.Format("{0:0.00}", distance) + " KM";
            }
        }
        else if (GameManager.Instance.GameState == GameState.GameOver)
        {
            totalCoinTxt_GameOver.text = CoinManager.Instance.Coins.ToString();

            // Reads the stored best distance, which is 0 if the key was never written, and formats
            // it with the same metre/kilometre rule used during play.
            float bestDistance = PlayerPrefs.GetFloat("TOP_DISTANCE");

            if (bestDistance < 1000.0f)
            {
                bestDistanceTxt.text = Mathf.RoundToInt(bestDistance).ToString() + " M";
            }
            else
            {
                float distance = bestDistance / 1000.0f;
                bestDistanceTxt.text = string.Format("{0:0.00}", distance) + " KM";
            }

            currentScoreTxt_GameOver.text = ScoreManager.Instance.Score.ToString();
            bestScoreTxt.text = ScoreManager.Instance.BestScore.ToString();

            collectedCoinsTxt.text = "收集的硬币: " + CoinManager.Instance.CoinsCollected.ToString();
        }
    }

    public void PlayButtonSound()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.button);
    }

    public void SpeedUpBtn_Down()
    {
        IsClickingSpeedUpBtn = true;
    }
    public void SpeedUpBtn_Up()
    {
        IsClickingSpeedUpBtn = false;
    }

    public void SpeedDownBtn_Down()
    {
        IsClickingSpeedDownBtn = true;
    }
    public void SpeedDownBtn_Up()
    {
        IsClickingSpeedDownBtn = false;
    }

    public void TurnLeftBtn_Down()
    {
        IsClickingTurnLeftBtn = true;
    }
    public void TurnLeftBtn_Up()
    {
        IsClickingTurnLeftBtn = false;
    }

    public void TurnRightBtn_Down()
    {
        IsClickingTurnRightBtn = true;
    }
    public void TurnRightBtn_Up()
    {
        IsClickingTurnRightBtn = false;
    }

    /// <summary>
    /// Swaps which of the two pause buttons is visible before asking GameManager to pause, so
    /// exactly one of them is shown at a time.
    /// </summary>
    public void PauseBtn()
    {
        pauseBtn.SetActive(false);
        unPauseBtn.SetActive(true);

        GameManager.Instance.PauseGame();
    }

    public void UnPauseBtn()
    {
        pauseBtn.SetActive(true);
        unPauseBtn.SetActive(false);

        GameManager.Instance.UnPauseGame();
    }

    /// <summary>
    /// The target scene is recorded before "Loading" is opened, so the loading scene knows to
    /// reload the current scene; the delay argument is not used here.
    /// </summary>
    public void RestartBtn(float delay)
    {
        // Restart game
        SceneLoader.SetTargetScene(SceneManager.GetActiveScene().name);
        GameManager.Instance.LoadScene("Loading", 0.0f);
    }

    public void NativeShareBtn()
    {
        ShareManager.Instance.NativeShare();
    }

    public void HomeBtn()
    {
        // Show Home scene
        SceneLoader.SetTargetScene("Home");
        GameManager.Instance.LoadScene("Loading", 0.0f);
    }

    public void ReviveBtn()
    {
        // Hiding the revive panel also stops ReviveCountDown, which exits as soon as it sees the
        // panel inactive.
        reviveUIRect.gameObject.SetActive(false);
        AdManager.Instance.ShowRewardedVideoAd();
    }

    public void SkipBtn()
    {
        // Hides the panel first so the running countdown will not call GameOver a second time.
        reviveUIRect.gameObject.SetActive(false);
        GameManager.Instance.GameOver();
    }

    public void DoubleCoinsBtn()
    {
        // Hidden before the ad plays so the doubling can be requested only once per game-over
        // screen.
        doubleCoinBtn.SetActive(false);
        AdManager.Instance.ShowRewardedVideoAd();
    }

    public void CloseBtn()
    {
        rewardUI.SetActive(false);
    }

    public void RewardCoins(int coins, float delay)
    {
        rewardUI.SetActive(true);
        // The close button stays hidden until CountEarnedCoins finishes adding the coins.
        closeBtn.SetActive(false);
        StartCoroutine(CountEarnedCoins(coins, delay));
    }

    public void ScaleCoverImg()
    {
        StartCoroutine(ScalingCoverImg());
    }

    IEnumerator ScalingCoverImg()
    {
        // Scales the bonus cover image up to 1.1x over 0.15 seconds and back over another 0.15,
        // for a pulse of about 0.3 seconds.
        float movingTime = 0.15f;

        Vector2 startScale = Vector2.one;
        Vector2 endScale = startScale * 1.1f;

        scoreBonusUI_CoverImg.localScale = startScale;

        float t = 0;
        while (t < movingTime)
        {
            t += Time.deltaTime;
            float factor = EasyType.MatchedLerpType(LerpType.EaseInOutQuart, t / movingTime);
            scoreBonusUI_CoverImg.localScale = Vector2.Lerp(startScale, endScale, factor);
            yield return null;
        }

        t = 0.0f;
        while (t < movingTime)
        {
            t += Time.deltaTime;
            float factor = EasyType.MatchedLerpType(LerpType.EaseInOutQuart, t / movingTime);
            scoreBonusUI_CoverImg.localScale = Vector2.Lerp(endScale, startScale, factor);
            yield return null;
        }
    }

    void ShowGameOverUI()
    {
        gameplayUI.SetActive(false);
        gameOverUI.SetActive(true);

        TopBarShow();
        BottomBarShow();
        InforUIShow();

        // Compares the stored previous best with ScoreManager's best and then stores the new
        // value, so a given best score raises the "new best" badge on only one game-over screen.
        if (PlayerPrefs.GetInt("PREVIOUS_BEST_SCORE", 0) < ScoreManager.Instance.BestScore)
        {
            // We got new best score!
            PlayerPrefs.SetInt("PREVIOUS_BEST_SCORE", ScoreManager.Instance.BestScore);
            // Present new best result
            newBest.SetActive(true);
        }
        else
        {
            newBest.SetActive(false);
        }
    }

    void TopBarShow()
    {
        // The top bar enters from 200 units above its resting position and the bottom bar enters
        // from 200 below, each over one second.
        Vector2 startPos = new Vector2(topBarRect.anchoredPosition.x, 200);
        Vector2 endPos = new Vector2(topBarRect.anchoredPosition.x, 0);
        StartCoroutine(MovingRect(topBarRect, startPos, endPos, 1.0f));
    }

    void BottomBarShow()
    {
        Vector2 startPos = new Vector2(bottomBarRect.anchoredPosition.x, -200);
        Vector2 endPos = new Vector2(bottomBarRect.anchoredPosition.x, 0);
        StartCoroutine(MovingRect(bottomBarRect, startPos, endPos, 1.0f));
    }

    void InforUIShow()
    {
        // We will not able able to double the coins when: Ads is not ready, we collected no coin
        if (!AdManager.Instance.IsRewardedVideoAdReady() || CoinManager.Instance.CoinsCollected == 0)
        {
            doubleCoinBtn.SetActive(false);
        }
        else
        {
            doubleCoinBtn.SetActive(true);
        }

        // Slides in horizontally from x = 1000 to x = 0 while keeping its current y.
        Vector2 startPos = new Vector2(1000, inforUIRect.anchoredPosition.y);
        Vector2 endPos = new Vector2(0, inforUIRect.anchoredPosition.y);
        StartCoroutine(MovingRect(inforUIRect, startPos, endPos, 1.0f));
    }

    void ReviveUIShow()
    {
        // Slides down from y = 660 to 0, and the countdown waits the same one second so it starts
        // once the panel has arrived.
        Vector2 startPos = new Vector2(reviveUIRect.anchoredPosition.x, 660);
        Vector2 endPos = new Vector2(reviveUIRect.anchoredPosition.x, 0);
        StartCoroutine(MovingRect(reviveUIRect, startPos, endPos, 1.0f));

        StartCoroutine(ReviveCountDown(1.0f));
    }

    IEnumerator ReviveCountDown(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Shows the remaining seconds, then waits one second per step; for example, with a wait
        // time of 5 it shows 5, 4, 3, 2, 1 and reaches 0 about five seconds after the slide.
        float temp = GameManager.Instance.ReviveWaitTime;
        while (temp > 0)
        {
            if (!reviveUIRect.gameObject.activeInHierarchy)
            {
                yield break;
            }

            reviveCountDownTxt.text = temp.ToString();
            temp--;
            yield return new WaitForSeconds(1.0f);
        }

        // Runs only if neither ReviveBtn nor SkipBtn has hidden the panel, so an unanswered prompt
        // ends the game exactly once.
        if (reviveUIRect.gameObject.activeInHierarchy)
        {
            reviveUIRect.gameObject.SetActive(false);
            GameManager.Instance.GameOver();
        }
    }

    IEnumerator MovingRect(RectTransform rect, Vector2 startPos, Vector2 endPos, float movingTime)
    {
        // A panel already at its end position is left where it is, so showing it again does not
        // replay the slide from startPos.
        if (!rect.anchoredPosition.Equals(endPos))
        {
            rect.anchoredPosition = startPos;

            float t = 0;
            while (t < movingTime)
            {
                // On the last frame t / movingTime can exceed 1, but Vector2.Lerp clamps its
                // factor to 0..1.
                t += Time.deltaTime;
                float factor = EasyType.MatchedLerpType(LerpType.EaseInOutQuart, t / movingTime);
                rect.anchoredPosition = Vector2.Lerp(startPos, endPos, factor);
                yield return null;
            }
        }
    }

    IEnumerator CountEarnedCoins(int coins, float delay)
    {
        // The counter reads 0 during the delay, then rises by one every 0.07 seconds, adding one
        // coin to the wallet and playing a sound at each step; 50 coins take about 3.5 seconds. A
        // count of zero or less skips straight to showing the close button.
        earnedCoinsTxt.text = 0.ToString();

        yield return new WaitForSeconds(delay);

        int temp = 0;
        while (temp < coins)
        {
            temp++;

            earnedCoinsTxt.text = temp.ToString();
            CoinManager.Instance.AddCoins(1);
            SoundManager.Instance.PlaySound(SoundManager.Instance.coinCount);
            yield return new WaitForSeconds(0.07f);
        }

        closeBtn.SetActive(true);
        SoundManager.Instance.PlaySound(SoundManager.Instance.rewardedCoins);
    }
}
