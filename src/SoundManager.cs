using UnityEngine;

public class SoundManager : MonoBehaviour {

    private static SoundManager instance;

    public AudioSource startSound;

    public static SoundManager Instance{
        get {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the race-start clip as the countdown begins.
    /// </summary>
    public void startSoundclip()
    {
        startSound.Play();
    }
}
