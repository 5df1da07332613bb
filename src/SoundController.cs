/*
 * Applies stop, pause toggle or fade-out to every channel selected in its mask, one channel index
 * at a time.
 */
using Managers.Audio;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    //*********************************************
    public AudioChannelMask channelMask;
    [Range(0, 10)]
    public float fadeTime;
    /// <summary>
    /// Local toggle state that does not read the manager, so each call switches between pause and
    /// resume as far as this controller knows.
    /// </summary>
    private bool paused = false;
    //*********************************************


    [ContextMenu("Stop Sounds")]
    public void StopSounds()
    {
        foreach (int i in channelMask.getIndexes())
        {
            Managers.Audio.AudioManager.instance.StopSounds(i);
        }
    }


    [ContextMenu("Pause Sounds")]
    public void PauseSounds()
        {
        // The flag is flipped before the loop, so the first call pauses and the second resumes
        // every selected channel.
        paused = !paused;
        foreach (int i in channelMask.getIndexes())
        {

            Managers.Audio.AudioManager.instance.PauseSounds(paused, i);
        }
        }

    [ContextMenu("Fade Out Sounds")]
    public void FadeOutSounds()
        {
        foreach (int i in channelMask.getIndexes())
        {
            Managers.Audio.AudioManager.instance.FadeOutSounds(fadeTime, i);
        }
        }
}
