/*
 * A singleton set in Awake that plays the button click sound, but only while AllManager.isAudio is
 * on.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager _instance;
    // 按钮音效
    public AudioSource buttonAudio;

    private void Awake()
    {
        _instance = this;
    }

    public void ButtonAudio_Play()
    {
        if (AllManager.isAudio)
        {
            buttonAudio.Play();
        }
    }
}
