/*
 * Refers to one channel by its index in AudioManagerData.instance.channels and resolves it to the
 * channel object on demand.
 */
namespace Managers.Audio
    {
    using UnityEngine;

    [System.Serializable]
    public struct AudioChannelPopup
        {
        [SerializeField]
        private int index;

        public AudioChannel reference
            {
            get
                {
                // The index is not range-checked here, so a stored index past the end of channels
                // throws IndexOutOfRangeException.
                return AudioManagerData.instance.channels[index];
                }
            }

        public int channelIndex
            {
            get { return index; }
            }

        }
    }
