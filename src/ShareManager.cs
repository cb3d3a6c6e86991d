/*
 * Hands a message with the current score to ShareSheet.
 */
using UnityEngine;

public class ShareManager : MonoBehaviour
{
    public static ShareManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void NativeShare()
    {
        ShareSheet.Share("I scored " + ScoreManager.Instance.Score + " points! Can you beat my score?");
    }
}
