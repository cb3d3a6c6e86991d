/*
 * Plays each clip it is handed as a one-shot through an AudioSource that Awake adds to its own
 * object.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    public AudioClip button;
    public AudioClip coinCount;
    public AudioClip rewardedCoins;

    AudioSource audioSource;

    void Awake()
    {
        Instance = this;
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
