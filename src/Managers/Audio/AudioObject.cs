/*
 * PlayClip sets up the source from the channel settings in AudioManagerData and starts it, and
 * SetVolume and UpdateVolume keep source.volume in step with the channel's master. Update drives
 * fades at a constant rate and hands the object back through AudioManager when a fade-out reaches
 * zero or the source stops. The source must be found in Awake before any PlayClip call.
 */
namespace Managers.Audio
    {
    using UnityEngine;

    /// <summary>
    /// Plays one sound on the AudioSource beside it. The volume heard is its own volume times the
    /// master volume of its channel. It goes back to the pool when stopped, faded out or ended.
    /// </summary>
    public class AudioObject : MonoBehaviour
        {
        public AudioSource source;
        public int channelIndex;

        /// <summary>
        /// The object's own volume before master scaling; fades and UpdateVolume work from it, not
        /// from source.volume.
        /// </summary>
        float volume;
        bool paused;
        bool fading;
        float fadeTarget;
        float fadeSpeed;
        bool stopAfterFade;

        void Awake()
            {
            source = GetComponent<AudioSource>();
            }

        public void PlayClip(AudioItem item)
            {
            PlayClip(item.clip, item.volume, item.pitch, item.channel.channelIndex);
            }

        public void PlayClip(AudioClip clip, float volume, float pitch, int channelIndex)
            {
            this.channelIndex = channelIndex;
            AudioChannel channel = AudioManagerData.instance.channels[channelIndex];
            source.clip = clip;
            source.pitch = pitch;
            source.loop = channel.isLooped;
            source.spatialBlend = channel.is3D ? 1 : 0;
            // Clears pause and fade state left from an earlier use of this pooled object.
            paused = false;
            fading = false;
            SetVolume(volume);
            source.Play();
            }

        public void SetVolume(float volume)
            {
            this.volume = volume;
            UpdateVolume();
            }

        public void UpdateVolume()
            {
            source.volume = volume * AudioManager.instance.GetMasterVolume(AudioManagerData.instance.channels[channelIndex].masterVolume);
            }

        public void PauseClip(bool pause)
            {
            paused = pause;
            if (pause)
                source.Pause();
            else
                source.UnPause();
            }

        public void FadeSound(float time, float volume)
            {
            fading = true;
            stopAfterFade = false;
            fadeTarget = volume;
            // From volume 1 to 0 over 2 seconds the speed is 0.5 per second; a time of 0 with
            // different volumes gives infinite speed, so the first Update reaches the target.
            fadeSpeed = Mathf.Abs(volume - this.volume) / time;
            }

        public void FadeOut(float time)
            {
            FadeSound(time, 0);
            // Set after FadeSound, because FadeSound clears it.
            stopAfterFade = true;
            }

        public void StopPlaying()
            {
            source.Stop();
            // ReleaseCurrentAudioObject takes no argument, so the object is passed through the
            // static currentSource first.
            AudioManager.currentSource = this;
            AudioManager.ReleaseCurrentAudioObject();
            }

        void Update()
            {
            // A paused sound neither fades nor ends.
            if (paused)
                return;

            if (fading)
                {
                if (volume != fadeTarget)
                    SetVolume(Mathf.MoveTowards(volume, fadeTarget, fadeSpeed * Time.deltaTime));
                fading = volume != fadeTarget;
                if (!fading && stopAfterFade)
                    {
                    StopPlaying();
                    // Returns so the isPlaying test below does not release the object a second
                    // time.
                    return;
                    }
                }

            // Releases a clip that ended without looping or a source stopped elsewhere.
            if (!source.isPlaying)
                {
                StopPlaying();
                }
            }
        }
    }
