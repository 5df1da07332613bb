/*
 * Stores a set of channel indexes as bits in one int, where bit i selects
 * AudioManagerData.instance.channels[i]. Callers turn the mask into channel objects or indexes and
 * then apply stop, pause or fade to each one.
 */
namespace Managers.Audio
    {
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public struct AudioChannelMask
        {
        [SerializeField]
        private int myMask;

        public bool isChannelIncluded(int index)
            {
            // For example, a mask of 5 (binary 101) includes channels 0 and 2 but not channel 1;
            // C# masks an int shift count to 0–31, so only indexes below 32 map to distinct bits.
            int flag = 1 << index; //build the flag for the bit we're checking
            return (flag & myMask) == flag; //check the bit
            }

        public List<AudioChannel> getReferences()
            {
            var ret = new List<AudioChannel>();

            // Only indexes below the current channel count are scanned, so set bits beyond the
            // last channel are ignored, and a mask of 0 gives an empty list.
            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                if (isChannelIncluded(i))
                    {
                    ret.Add(AudioManagerData.instance.channels[i]);
                    }
                }
            return ret;
            }

        public List<int> getIndexes()
            {
            var ret = new List<int>();

            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                if (isChannelIncluded(i))
                    {
                    ret.Add(i);
                    }
                }
            return ret;
            }

        /// <summary>
        /// Raw bit pattern, exposed so the whole mask can be read or replaced at once.
        /// </summary>
        public int channelMask
            {
            get { return myMask; }
            set { myMask = value; }
            }

        }
    }
