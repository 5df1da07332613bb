/*
 * Plays one AudioClip with the volume, pitch and channel set on the component, fading it in when
 * fadeInTime is positive, either on Awake or from the context menu.
 */
using Managers.Audio;
using UnityEngine;

public class SoundClipPlayer : MonoBehaviour
{
    //*********************************************
    public AudioClip sound;
    /// <summary>
    /// These fields have no initializer, so they are 0 until set in the Inspector and the clip is
    /// then requested at volume 0 and pitch 0.
    /// </summary>
    public float volume;
    public float pitch;
    public AudioChannelPopup channel;
    public float fadeInTime;
    public bool autoStart = true;
    //*********************************************


    void Awake()
    {
        if (autoStart)
        {
            PlaySound();
        }
    }


    [ContextMenu("Play Sound")]
    public void PlaySound()
    {
        // A positive fade time uses FadeInAudioClip; 0 or less plays the clip at once.
        if (fadeInTime > 0)
        {
            Managers.Audio.AudioManager.instance.FadeInAudioClip(sound, volume, pitch, channel, fadeInTime);
        }
        else
        {
            Managers.Audio.AudioManager.instance.PlayAudioClip(sound, volume, pitch, channel);
        }
    }
}
