using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public bool IsRewardedVideoAdReady()
    {
        return AdNetwork.rewardedVideoReady;
    }

    public void ShowRewardedVideoAd()
    {
        AdNetwork.ShowRewardedVideo(OnRewardedVideoWatched);
    }

    // A video watched on the revive panel revives; one watched on the game-over screen doubles the coins.
    void OnRewardedVideoWatched()
    {
        if (GameManager.Instance.GameState == GameState.Revive)
        {
            GameManager.Instance.Revive();
        }
        else if (GameManager.Instance.GameState == GameState.GameOver)
        {
            GameplayUIManager.Instance.RewardCoins(CoinManager.Instance.CoinsCollected, 0.5f);
        }
    }
}
