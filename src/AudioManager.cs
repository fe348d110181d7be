using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Holds the game's audio sources, mixer snapshots and shared clips, kept across scenes. Music
/// plays on musicSource, interface sounds on guiSource and game sounds on gameSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Stage music; each value indexes audioClipsMusicGame.
    /// </summary>
    public enum MusicGame
    {
        Game01 = 0
    }

    public static AudioManager instance = null;

    [Header("Sources")]
    public AudioSource musicSource;
    public AudioSource guiSource;
    public AudioSource gameSource;

    [Header("Mixer snapshots")]
    public AudioMixerSnapshot defaultMixer;
    public AudioMixerSnapshot pausedMixer;
    public AudioMixerSnapshot bulletTimeMixer;
    public AudioMixerSnapshot bulletTimeTutorialMixer;

    [Header("Music")]
    public AudioClip audioClipUIMusic;
    public AudioClip audioClipMusicVictory;
    public AudioClip audioClipMusicFail;
    public List<AudioClip> audioClipsMusicGame = new List<AudioClip>();

    [Header("Game")]
    public AudioClip audioClipBulletTime;
    public AudioClip audioClipBulletTimeReverse;

    [Header("UI")]
    public AudioClip audioClipUIButtonNext;
    public AudioClip audioClipUIButtonBack;
    public AudioClip audioClipUIButtonScroll;
    public AudioClip audioClipUIButtonBuy;
    public AudioClip audioClipUIButtonOk;
    public AudioClip audioClipUIButtonOpen;
    public AudioClip audioClipUIButtonClose;
    public AudioClip audioClipUIButtonPlay;

    /// <summary>
    /// Pitched one-shots get a source of their own, so changing its pitch leaves every other
    /// game sound as it is.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float pitchVariation = 0.1f;
    private AudioSource _pitchedSource;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Replaces the music with the clip, played from its start.
    /// </summary>
    public static void PlayMusic(AudioClip clip, bool loop)
    {
        AudioSource source = instance.musicSource;
        source.Stop();
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// Loops the stage music chosen in the stage data.
    /// </summary>
    public static void PlayGameMusic(MusicGame music)
    {
        PlayMusic(instance.audioClipsMusicGame[(int)music], true);
    }

    /// <summary>
    /// Plays one clip picked at random from the list on the game source; an empty list plays
    /// nothing.
    /// </summary>
    public static void PlayOneShotRandom(List<AudioClip> clips)
    {
        if (clips == null || clips.Count == 0)
        {
            return;
        }
        instance.gameSource.PlayOneShot(clips[Random.Range(0, clips.Count)]);
    }

    /// <summary>
    /// Plays the clip with its pitch moved at random by up to pitchVariation either way, so a
    /// sound repeated quickly (a gun) does not sound the same every time.
    /// </summary>
    public static void PlayOneShotPitched(AudioClip clip)
    {
        if (instance._pitchedSource == null)
        {
            instance._pitchedSource = instance.gameObject.AddComponent<AudioSource>();
            instance._pitchedSource.outputAudioMixerGroup = instance.gameSource.outputAudioMixerGroup;
        }
        AudioSource source = instance._pitchedSource;
        // Follows the sound setting, which mutes the game source.
        source.mute = instance.gameSource.mute;
        source.pitch = 1.0f + Random.Range(-instance.pitchVariation, instance.pitchVariation);
        source.PlayOneShot(clip);
    }
}
