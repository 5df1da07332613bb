/*
 * Plays the library sound registered under soundKeyName through the shared AudioManager, from code
 * or from the Inspector context menu.
 */
using UnityEngine;

public class DefaultSoundPlayer : MonoBehaviour 
{
    //*********************************************
    public string soundKeyName;
    //*********************************************


    [ContextMenu("Play Sound")]
    public void PlaySound()
        {
        Managers.Audio.AudioManager.instance.PlayAudioClip(soundKeyName);
        }
}
