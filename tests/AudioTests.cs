/*
 * Drives the audio manager through the host's frame loop and checks what ends up on each channel's
 * source list: library lookup, single-track replacement, pausing, fades, stopping by mask or by
 * name, master volume and reuse of ended sounds. Each test builds its AudioLibrary before it first
 * reads AudioManager.instance. The first test's duplicate-key warnings appear on that first read,
 * so the library is taken in then. Run lets time pass so that fades and clip ends play out, and
 * Capture collects the messages logged during an action.
 */
using System.Collections.Generic;
using System.Linq;
using Managers.Audio;
using UnityEngine;
using Xunit;

/// <summary>Channel 0 is Music (looped, single track, MusicMaster); channel 1 is 2DSound (SoundMaster).</summary>
public class AudioTests : HostTest
{
    readonly AudioClip music, other;

    public AudioTests()
    {
        (music, other) = (Clip("music", 10), Clip("other", 10));
    }

    static AudioManager Manager
    {
        get { return AudioManager.instance; }
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Samples are seconds × 1000 at 1000 Hz on one channel, so the clip lasts the given time:
        // Clip("short", 0.25f) is 250 samples, a quarter second.
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    static AudioItem Item(AudioClip clip, int channel, float volume = 1, float pitch = 1)
    {
        return new AudioItem(clip, Host.Serialized(new AudioChannelPopup(), "index", channel), volume, pitch);
    }

    static List<AudioObject> On(int channel)
    {
        return Manager.GetSourceListForChannel(channel);
    }

    static void Library(params (string key, AudioItem item)[] entries)
    {
        ScriptableObject.CreateInstance<AudioLibrary>().library = entries.Select(e =>
        {
            var entry = ScriptableObject.CreateInstance<AudioLibraryItem>();
            entry.name = e.key;
            entry.audioItem = e.item;
            return entry;
        }).ToArray();
    }

    static T Component<T>(System.Action<T> setup) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // The object stays inactive while the component is added and set up, because waking runs
        // Awake; SetActive(true) then wakes it with the test's fields already in place.
        go.SetActive(false);
        var component = go.AddComponent<T>();
        setup(component);
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void ALibrarySoundPlaysByKeyOnItsChannel()
    {
        // The empty key and the second "Boom" are both rejected, so "Boom" keeps the first item:
        // the one-second clip on channel 1 at volume 0.5 and pitch 2.
        Library(("Boom", Item(Clip("boom", 1), 1, 0.5f, 2)), ("", Item(music, 0)), ("Boom", Item(music, 0)));
        var warnings = Capture(() => _ = Manager);
        Assert.Contains("Cannot add empty key to dictionary!", warnings);
        Assert.Contains("Boom already in dictionary!", warnings);

        var player = Component<DefaultSoundPlayer>(p => p.soundKeyName = "Boom");
        player.PlaySound();

        var sound = Assert.Single(On(1)).source;
        Assert.Equal(("boom", 0.5f, 2f, true), (sound.clip.name, sound.volume, sound.pitch, sound.isPlaying));
        Assert.Empty(On(0));

        player.soundKeyName = "Nope";
        Assert.Contains("Sound \"Nope\" not found in library!", Capture(player.PlaySound));
        Assert.Single(On(1));
    }

    [Fact]
    public void ASingleTrackChannelKeepsOneSoundAndAPausedChannelStartsSoundsPaused()
    {
        Library();
        var first = Component<SoundClipPlayer>(p => (p.sound, p.volume, p.pitch) = (music, 0.8f, 1));
        var playing = Assert.Single(On(0));
        Assert.Equal((0.8f, true, true), (playing.source.volume, playing.source.loop, playing.source.isPlaying));

        // Music is single track, so a second item there reuses the playing object and takes the
        // new volume instead of adding a source.
        Manager.PlayAudioClip(Item(music, 0, 0.3f));
        Assert.Same(playing, Assert.Single(On(0)));
        Assert.Equal(0.3f, playing.source.volume);

        Component<SoundPlayer>(p => p.sound = Item(other, 0));
        Assert.Equal(other, Assert.Single(On(0)).source.clip);

        Manager.PauseSounds(true, 1);
        var paused = Manager.PlayAudioClip(Item(music, 1));
        Assert.False(paused.source.isPlaying);

        var warnings = Capture(() =>
        {
            Assert.Null(Manager.PlayAudioClip(Item(null, 1)));
            Assert.Null(Manager.PlayAudioClip(Item(music, 2)));
        });
        Assert.Contains("Cannot play a null AudioClip", warnings);
        Assert.Contains("Cannot play, channel index out of range!", warnings);
    }

    [Fact]
    public void FadesMoveTheVolumeOverTheirTimeAndFadedOutSoundsLeave()
    {
        Library(("Theme", Item(music, 0, 0.8f)));
        var theme = Manager.FadeInAudioClip("Theme", 1);
        Assert.Equal(0, theme.source.volume);
        Run(0.5f);
        // The one-second fade toward the item's 0.8 is linear: halfway through it is at 0.4.
        Assert.Equal(0.4f, theme.source.volume, 3);
        Run(0.5f);
        Assert.Equal(0.8f, theme.source.volume, 3);

        var next = Component<SoundClipPlayer>(p => (p.sound, p.volume, p.pitch, p.fadeInTime) = (other, 0.6f, 1, 0.5f));
        Run(0.25f);
        // The new player's 0.5 s fade-in also fades the old track on the single-track channel, so
        // after 0.25 s the old is at 0.4 (from 0.8) and the new at 0.3 (of 0.6).
        Assert.Equal(new[] { 0.4f, 0.3f }, On(0).Select(o => (float)System.Math.Round(o.source.volume, 3)));
        Run(0.25f);
        Assert.Equal((other, 0.6f), (Assert.Single(On(0)).source.clip, Assert.Single(On(0)).source.volume));

        Manager.PlayAudioClip(Item(music, 1));
        // A mask of 2 sets bit 1, which selects channel 1 only.
        var controller = Component<SoundController>(c => (c.channelMask.channelMask, c.fadeTime) = (2, 0.5f));
        controller.FadeOutSounds();
        Manager.FadeOutSounds(1, "Music");
        Run(0.5f);
        Assert.Empty(On(1));
        // Channel 1 faded out in 0.5 s, while the one-second fade on "Music" is halfway, 0.6 down
        // to 0.3.
        Assert.Equal(0.3f, Assert.Single(On(0)).source.volume, 3);
        Run(0.5f);
        Assert.Empty(On(0));
    }

    [Fact]
    public void PausedSoundsHoldAndStoppedChannelsEmpty()
    {
        Library();
        var sound = Manager.PlayAudioClip(Item(Clip("short", 0.5f), 1));
        Manager.PlayAudioClip(Item(other, 1));
        Manager.PlayAudioClip(Item(music, 0));
        var controller = Component<SoundController>(c => c.channelMask.channelMask = 2);

        controller.PauseSounds();
        // A paused sound does not advance, so the half-second clip is still on channel 1 after a
        // second.
        Run(1);
        Assert.Equal(2, On(1).Count);
        Assert.False(sound.source.isPlaying);

        controller.PauseSounds();
        Assert.True(sound.source.isPlaying);
        controller.StopSounds();
        Assert.Empty(On(1));
        Assert.Single(On(0));
        Manager.StopSounds("Music");
        Assert.Empty(On(0));
    }

    [Fact]
    public void MasterVolumesAreClampedAppliedAtOnceAndKept()
    {
        Library();
        var sound = Manager.PlayAudioClip(Item(music, 0, 0.5f));
        Manager.SetMasterVolume(0, 1.5f);
        Assert.Equal(1, Manager.GetMasterVolume(0));
        Manager.SetMasterVolume(0, 0.4f);
        // The master volume multiplies the item's volume and reaches sounds already playing: 0.4 ×
        // 0.5 = 0.2.
        Assert.Equal(0.2f, sound.source.volume, 5);
        Assert.Equal(1, Manager.GetMasterVolume(1));

        // The master volume survives Host.Clear and a new library, so it is kept outside the
        // cleared objects.
        Host.Clear();
        Library();
        Assert.Equal(0.4f, Manager.GetMasterVolume(0));
    }

    [Fact]
    public void ASoundThatEndsLeavesItsChannelAndItsObjectIsReused()
    {
        Library();
        var sound = Manager.PlayAudioClip(Item(Clip("short", 0.25f), 1));
        Run(0.5f);
        Assert.Empty(On(1));
        Assert.Same(sound, Manager.PlayAudioClip(Item(other, 1)));
    }
}
