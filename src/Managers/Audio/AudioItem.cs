namespace Managers.Audio
    {
    using UnityEngine;

    /// <summary>
    /// A clip with the channel it plays on and its own volume and pitch.
    /// </summary>
    [System.Serializable]
    public class AudioItem
        {
        public AudioClip clip;
        public AudioChannelPopup channel;
        public float volume = 1;
        public float pitch = 1;

        public AudioItem(AudioClip clip, AudioChannelPopup channel, float volume, float pitch)
            {
            this.clip = clip;
            this.channel = channel;
            this.volume = volume;
            this.pitch = pitch;
            }
        }
    }
