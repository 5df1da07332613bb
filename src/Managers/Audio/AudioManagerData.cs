/*
 * Singleton configuration asset listing the master volumes and the playback channels that
 * AudioManager sizes its arrays from, plus the names of the pool container and the pooled objects.
 */
namespace Managers.Audio
    {
    using UnityEngine;

    public class AudioManagerData : SingletonScriptableObject<AudioManagerData>
        {
        //*******************************************************
        public string audioPoolName = "AudioSources";
        public string audioPrefabName = "SoundChannel";
        public AudioMaster[] masters = new AudioMaster[]
            {
            new AudioMaster("MusicMaster", "AudioMusicMasterPref", 1),
            new AudioMaster("SoundMaster", "AudioSoundMasterPref", 1)
            };
        /// <summary>
        /// Array positions are the indexes stored in popups, masks and master links, so reordering
        /// entries changes what those saved indexes point to; by default Music is looped,
        /// single-track and on master 0, and 2DSound is on master 1.
        /// </summary>
        public AudioChannel[] channels = new AudioChannel[]
            {
            new AudioChannel("Music", true, true, false, 0),
            new AudioChannel("2DSound", false, false, false, 1)
            };
        //*******************************************************
        }
    }
