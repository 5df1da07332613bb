/*
 * Plays a full AudioItem configured on the component, with an optional fade-in, on Awake or from
 * the context menu.
 */
using Managers.Audio;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    //*********************************************
    public AudioItem sound;
    public float fadeInTime;
    public bool autoStart = true;
    //*********************************************


    void Awake()
    {
        if(autoStart)
        {
            PlaySound();
        }
    }

    [ContextMenu("Play Sound")]
    public void PlaySound()
    {
        // A fade time of 0 or less plays the item immediately at its own volume, and a positive
        // value fades it in from silence.
        if (fadeInTime > 0)
        {
            Managers.Audio.AudioManager.instance.FadeInAudioClip(sound, fadeInTime);
        }
        else 
        {
            Managers.Audio.AudioManager.instance.PlayAudioClip(sound);
        }
    }
}
