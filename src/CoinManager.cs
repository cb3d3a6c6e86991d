/*
 * Keeps a lifetime coin total, read from and saved to PlayerPrefs under TOTAL_COINS, beside a
 * per-run count that restarts with each new instance.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour
{
    public static CoinManager Instance { get; private set; }
    public int Coins { get; private set; }
    public int CoinsCollected { get; private set; }

    void Awake()
    {
        Instance = this;
        Coins = PlayerPrefs.GetInt("TOTAL_COINS");
    }

    public void AddCoins(int amount)
    {
        Coins += amount;
        CoinsCollected += amount;
        PlayerPrefs.SetInt("TOTAL_COINS", Coins);
    }
}
