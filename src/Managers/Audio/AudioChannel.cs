/*
 * Holds the settings for one playback channel: whether it loops, whether it allows only one track
 * at a time, whether it is 3D, and which master volume scales it.
 */
namespace Managers.Audio
    {
    using UnityEngine;

    [System.Serializable]
    public class AudioChannel
        {
        public string channelName;
        public bool isLooped;
        public bool isSingleTrack;
        public bool is3D;
        public AudioMasterPopup masterVolume;

        public AudioChannel(string cname, bool loop, bool singleton, bool is3dim = false, int masterInd = 0)
            {
            channelName = cname;
            isLooped = loop;
            isSingleTrack = singleton;
            is3D = is3dim;
            // Links this channel to a master by its array position in AudioManagerData.masters,
            // and AudioManager.Awake groups channels by this index.
            masterVolume.masterIndex = masterInd;
            }
        }
    }
