/*
 * Plays AudioItems on channels configured in AudioManagerData, drawing AudioObjects from a pool
 * and tracking the active ones per channel. Awake must run first: it sizes the per-channel and
 * per-master arrays from the config and builds a lookup from library names to items. Play and
 * fade-in requests go through PlayClipInternal or FadeClipInternal, which validate the item, apply
 * single-track rules and register the new object in its channel list. Stop, pause and fade-out
 * calls address channels by index, popup, name, mask or all at once, and every form narrows down
 * to the index version. Master volumes are loaded from and saved to PlayerPrefs, and changes are
 * pushed to every source on the affected channels.
 */
namespace Managers.Audio
    {
    using ObjectPooling;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class AudioManager : Singleton<AudioManager> 
        {
        //*******************************************************
        [NonSerialized]
        public static AudioObject currentSource = null;
        //*******************************************************


        List<AudioObject>[] usedChannels;
        /// <summary>
        /// The active-source lists above, the paused flags and these master volumes are sized from
        /// the config in Awake, and channel indexes and master indexes are positions in
        /// AudioManagerData's arrays.
        /// </summary>
        float[] masterVolumes;
        /// <summary>
        /// Reverse of each channel's master index, so SetMasterVolume can reach only the channels
        /// that master affects.
        /// </summary>
        List<int>[] masterToChannel;
        /// <summary>
        /// Remembered per channel so a clip started while its channel is paused begins paused.
        /// </summary>
        bool[] pausedChannels;
        /// <summary>
        /// Keyed by library item asset name; built once in Awake, so library changes made later are
        /// not seen.
        /// </summary>
        Dictionary<string, AudioItem> libraryDict;
        /// <summary>
        /// Reuses AudioObjects; new ones are created by CreateAudioObject under sourcesContainer.
        /// </summary>
        ComponentPool<AudioObject> audioPool;

        Transform sourcesContainer;

        void Awake()
            {
            sourcesContainer = new GameObject(AudioManagerData.instance.audioPoolName).transform;
            sourcesContainer.SetParent(this.transform);
            // The pool needs the container transform, so the container is created before it.
            audioPool = new ComponentPool<AudioObject>(CreateAudioObject, sourcesContainer);

            pausedChannels = new bool[AudioManagerData.instance.channels.Length];
            usedChannels = new List<AudioObject>[AudioManagerData.instance.channels.Length];
            masterToChannel = new List<int>[AudioManagerData.instance.masters.Length];
            for (int m = 0; m < masterToChannel.Length; m++)
                {
                masterToChannel[m] = new List<int>();
                }

            // Get channel lists
            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                var list = new List<AudioObject>();
                usedChannels[i] = list;
                pausedChannels[i] = false;

                int index = AudioManagerData.instance.channels[i].masterVolume.masterIndex;
                // A channel whose master index is outside the masters array throws here and stops
                // Awake from finishing.
                masterToChannel[index].Add(i);
                }

            // Master volumes must exist before any source computes its volume, and Awake runs
            // before play calls from other scripts' Start.
            InitializeMasters();

            // Library dictionary
            libraryDict = new Dictionary<string, AudioItem>();
            var lib = AudioLibrary.instance.library;
            for (int n = 0; n < lib.Length; n++)
                {
                // Items with an empty name or a name already added are skipped with a warning, so
                // when names repeat the first item in library order wins.
                if (lib[n].name == string.Empty)
                    {
                    Debug.LogWarning("Cannot add empty key to dictionary!");
                    continue;
                    }

                if (libraryDict.ContainsKey(lib[n].name))
                    {
                    Debug.LogWarning(lib[n].name + " already in dictionary!");
                    continue;
                    }

                libraryDict.Add(lib[n].name, lib[n].audioItem);
                }
            }

        void InitializeMasters()
            {
            masterVolumes = new float[AudioManagerData.instance.masters.Length];

            for (int i = 0; i < masterVolumes.Length; i++)
                {
                var master = AudioManagerData.instance.masters[i];
                // Uses the saved value when the key exists, otherwise the master's defaultVolume;
                // for example, with no saved key and a default of 1, the master starts at 1.
                masterVolumes[i] = PlayerPrefs.GetFloat(master.prefKey, master.defaultVolume);
                }
            }

        AudioObject CreateAudioObject()
            {
            // Each pooled object gets its own AudioSource, added together with the GameObject,
            // before the AudioObject component is attached.
            var go = new GameObject(AudioManagerData.instance.audioPrefabName, typeof(AudioSource));
            return go.AddComponent<AudioObject>();
            }

        /// <summary>
        /// Returns the live list itself, so changes made by callers or by AudioObjects affect what
        /// stop, pause and fade loops see.
        /// </summary>
        public List<AudioObject> GetSourceListForChannel(int index)
            {
            return usedChannels[index];
            }

        AudioObject PlayClipInternal(AudioItem item)
            {
            if (item.clip == null)
                {
                Debug.LogWarning("Cannot play a null AudioClip");
                return null;
                }

            // Valid indexes are 0 to channels.Length − 1; with two channels, index 2 or −1 logs a
            // warning and plays nothing.
            if (item.channel.channelIndex < 0 || item.channel.channelIndex > (AudioManagerData.instance.channels.Length - 1))
                {
                Debug.LogWarning("Cannot play, channel index out of range!");
                return null;
                }

            // A negative volume is raised to 0 before playing, not refused.
            if (item.volume < 0)
                {
                Debug.LogWarning("Trying to play a clip with volume < 0");
                item.volume = 0;
                }

            AudioChannel channelData = AudioManagerData.instance.channels[item.channel.channelIndex];
            // if channel has singleton, then stop other sounds
            if (channelData.isSingleTrack)
                {
                // Only the most recently added source is compared, because a single-track channel
                // should hold at most one active source.
                List<AudioObject> sources = GetSourceListForChannel(item.channel.channelIndex);

                if (sources.Count > 0)
                    {
                    var source = sources[sources.Count-1];

                    // If sound is the same, update volume and return
                    if (item.clip == source.source.clip)
                        {
                        // Asking for the clip that is already playing adjusts its volume and
                        // returns the same object instead of restarting it.
                        source.SetVolume(item.volume);
                        return source;
                        }
                    // Otherwise, stop the current sounds
                    else
                        {
                        // Every source on the channel is stopped before the new one is added, so
                        // the channel keeps one track.
                        StopSounds(item.channel.channelIndex);
                        }
                    }
                }

            // The object is added to its channel list before PlayClip, so it is tracked from the
            // moment it starts.
            AudioObject audioObject = audioPool.GetInstance();
            GetSourceListForChannel(item.channel.channelIndex).Add(audioObject);
            audioObject.PlayClip(item);
            // A paused channel pauses the new clip at once, keeping it in step with PauseSounds.
            if (pausedChannels[item.channel.channelIndex])
                {
                audioObject.PauseClip(true);
                }

            return audioObject;
            }

        AudioObject FadeClipInternal(AudioItem item, float fadeTime)
            {
            // A zero or negative fade time falls back to a plain play at the item's full volume.
            if (fadeTime <= 0)
                {
                return PlayClipInternal(item);
                }

            if (item.clip == null)
                {
                Debug.LogWarning("Cannot fade in a null AudioClip");
                return null;
                }

            if (item.channel.channelIndex < 0 || item.channel.channelIndex > (AudioManagerData.instance.channels.Length - 1))
                {
                Debug.LogWarning("Cannot fade in, channel index out of range!");
                return null;
                }

            if (item.volume < 0)
                {
                Debug.LogWarning("Trying to fade in a clip with volume < 0");
                item.volume = 0;
                }

            AudioChannel channelData = AudioManagerData.instance.channels[item.channel.channelIndex];
            // if channel has singleton, then fade out other sounds
            if (channelData.isSingleTrack)
                {
                List<AudioObject> sources = GetSourceListForChannel(item.channel.channelIndex);

                if (sources.Count > 0)
                    {
                    // The same single-track check as in PlayClipInternal, except that old sounds
                    // fade out rather than stop at once.
                    var source = sources[sources.Count-1];

                    // If sound is the same, fade to the new volume
                    if (item.clip == source.source.clip)
                        {
                        source.FadeSound(fadeTime, item.volume);
                        return source;
                        }
                    // Otherwise, fade out the current sounds
                    else
                        {
                        // The sources that are fading out stay in the list, so the new object is
                        // added after them and becomes the last entry that later calls compare
                        // against.
                        FadeOutSounds(fadeTime, item.channel.channelIndex);
                        }
                    }
                }

            AudioObject audioObject = audioPool.GetInstance();
            GetSourceListForChannel(item.channel.channelIndex).Add(audioObject);
            // Starts at volume 0 so the fade below rises from silence to item.volume over
            // fadeTime.
            audioObject.PlayClip(item.clip, 0.0f, item.pitch, item.channel.channelIndex);
            audioObject.FadeSound(fadeTime, item.volume);
            if (pausedChannels[item.channel.channelIndex])
                {
                audioObject.PauseClip(true);
                }

            return audioObject;
            }

        /// <summary>
        /// Removes currentSource from its channel list and returns it to the pool, so currentSource
        /// must already hold the object being released.
        /// </summary>
        public static void ReleaseCurrentAudioObject()
            {
            instance.GetSourceListForChannel(currentSource.channelIndex).Remove(currentSource);
            instance.audioPool.ReleaseInstance(currentSource);
            }


        #region Play Methods

        public AudioObject PlayAudioClip(AudioClip clip, float volume, float pitch, AudioChannelPopup channelPopup)
            {
            return PlayClipInternal(new AudioItem(clip, channelPopup, volume, pitch));
            }

        public AudioObject PlayAudioClip(AudioItem audioItem)
            {
            return PlayClipInternal(audioItem);
            }

        public AudioObject PlayAudioClip(string keyName)
            {
            AudioItem item;
            // Goes through the static instance to reach the dictionary built in Awake; an unknown
            // key logs a warning and returns null.
            bool success = instance.libraryDict.TryGetValue(keyName, out item);
            if (!success)
                {
                Debug.LogWarning("Sound \"" + keyName + "\" not found in library!");
                return null;
                }

            return PlayClipInternal(item);
            }

        #endregion

        #region FadeIn Methods

        public AudioObject FadeInAudioClip(AudioClip clip, float volume, float pitch, AudioChannelPopup channelPopup, float fadeTime)
            {
            return FadeClipInternal(new AudioItem(clip, channelPopup, volume, pitch), fadeTime);
            }

        public AudioObject FadeInAudioClip(AudioItem audioItem, float fadeTime)
            {
            return FadeClipInternal(audioItem, fadeTime);
            }

        public AudioObject FadeInAudioClip(string keyName, float fadeTime)
            {
            AudioItem item;
            bool success = instance.libraryDict.TryGetValue(keyName, out item);
            if (!success)
                {
                Debug.LogWarning("Sound \"" + keyName + "\" not found in library!");
                return null;
                }

            return FadeClipInternal(item, fadeTime);
            }

        #endregion

        #region Fade Methods

        public void FadeOutSounds(float fadeTime, int channelIndex)
            {
            var sources = GetSourceListForChannel(channelIndex);

            // Only starts a fade on each source; nothing is removed from the list here.
            foreach (var source in sources)
                {
                source.FadeOut(fadeTime);
                }
            }

        public void FadeOutSounds(float fadeTime, AudioChannelPopup channelPopup)
            {
            FadeOutSounds(fadeTime, channelPopup.channelIndex);
            }

        public void FadeOutSounds(float fadeTime, string channelPopup)
            {
            //Find the index of the channel
            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                AudioChannel channel = AudioManagerData.instance.channels[i];
                // The first channel whose name matches is used; if no name matches, nothing
                // happens and no warning is logged.
                if (channel.channelName == channelPopup)
                    {
                    FadeOutSounds(fadeTime, i);
                    return;
                    }
                }
            }

        public void FadeOutSounds(float fadeTime, AudioChannelMask channelMask)
            {
            var chosen = channelMask.getIndexes();

            foreach (var index in chosen)
                {
                FadeOutSounds(fadeTime, index);
                }
            }

        public void FadeOutSounds(float fadeTime)
            {
            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                FadeOutSounds(fadeTime, i);
                }
            }

        #endregion

        #region Pause Methods

        public void PauseSounds(bool paused, int channelIndex)
            {
            // The flag is stored before the loop so that later plays on this channel also follow
            // the pause state.
            pausedChannels[channelIndex] = paused;

            var sources = GetSourceListForChannel(channelIndex);

            foreach (var source in sources)
                {
                source.PauseClip(paused);
                }
            }

        public void PauseSounds(bool paused, AudioChannelPopup channelPopup)
            {
            PauseSounds(paused, channelPopup.channelIndex);
            }

        public void PauseSounds(bool paused, string channelPopup)
            {
            //Find the index of the channel
            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                AudioChannel channel = AudioManagerData.instance.channels[i];
                if (channel.channelName == channelPopup)
                    {
                    PauseSounds(paused, i);
                    return;
                    }
                }
            }

        public void PauseSounds(bool paused, AudioChannelMask channelMask)
            {
            var chosen = channelMask.getIndexes();

            foreach (var index in chosen)
                {
                PauseSounds(paused, index);
                }
            }

        public void PauseSounds(bool paused)
            {
            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                PauseSounds(paused, i);
                }
            }

        #endregion

        #region Stop Methods

        public void StopSounds(int channelIndex)
            {
            var sources = GetSourceListForChannel(channelIndex);

            // The loop ends only when each StopPlaying call removes that object from this list,
            // since it always stops the entry at position 0.
            while (sources.Count > 0)
                {
                sources[0].StopPlaying();
                }
            }

        public void StopSounds(AudioChannelPopup channelPopup)
            {
            StopSounds(channelPopup.channelIndex);
            }

        public void StopSounds(string channelPopup)
            {
            //Find the index of the channel
            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                AudioChannel channel = AudioManagerData.instance.channels[i];
                if (channel.channelName == channelPopup)
                    {
                    StopSounds(i); // stopsounds idx
                    return;
                    }
                }
            }

        public void StopSounds(AudioChannelMask channelMask)
            {
            var chosen = channelMask.getIndexes();

            foreach (var index in chosen)
                {
                StopSounds(index);
                }
            }

        public void StopSounds()
            {
            for (int i = 0; i < AudioManagerData.instance.channels.Length; i++)
                {
                StopSounds(i);
                }
            }

        #endregion

        #region Master Methods

        public float GetMasterVolume(int index)
            {
            return masterVolumes[index];
            }

        public float GetMasterVolume(AudioMasterPopup master)
            {
            return GetMasterVolume(master.masterIndex);
            }

        public void SetMasterVolume(int index, float value)
            {
            // Values are kept in 0–1; for example, 1.5 becomes 1 and −0.2 becomes 0, and the
            // clamped value is the one saved.
            value = Mathf.Clamp01(value);
            masterVolumes[index] = value;

            var channels = masterToChannel[index];
            // Every source on every channel mapped to this master recomputes its volume, so the
            // change is heard immediately.
            for (int c = 0; c < channels.Count; c++)
                {
                var sources = GetSourceListForChannel(channels[c]);
                for (int s = 0; s < sources.Count; s++)
                    {
                    sources[s].UpdateVolume();
                    }
                }

            // Saved under the master's prefKey so InitializeMasters loads it on the next run.
            PlayerPrefs.SetFloat(AudioManagerData.instance.masters[index].prefKey, value);
            }

        public void SetMasterVolume(AudioMasterPopup master, float value)
            {
            SetMasterVolume(master.masterIndex, value);
            }

        #endregion
        }
    }
