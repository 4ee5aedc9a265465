using UnityEngine;

/// <summary>
/// Plays music and sounds through audio sources on one utility object kept across scenes.
/// </summary>
public static class AnarchyAudioUtility
{
    private static AudioSource s_Music;
    private static AudioSource s_Sounds;
    private static AudioSource s_DelayedSounds;
    private static bool s_GlobalMute;

    /// <summary>
    /// While set, music plays muted and sounds are not played.
    /// </summary>
    public static bool GlobalMute
    {
        get { return s_GlobalMute; }

        set
        {
            s_GlobalMute = value;

            if (s_Music != null)
            {
                s_Music.mute = s_Sounds.mute = s_DelayedSounds.mute = value;
            }
        }
    }

    private static void InitSources()
    {
        // The object may have been destroyed, which makes the sources compare equal to null.
        if (s_Music != null)
        {
            return;
        }

        GameObject go = AnarchyGameUtility.CreateUtilityObject("Audio", true);
        s_Music = go.AddComponent<AudioSource>();
        s_Sounds = go.AddComponent<AudioSource>();
        s_DelayedSounds = go.AddComponent<AudioSource>();
        s_Music.mute = s_Sounds.mute = s_DelayedSounds.mute = s_GlobalMute;
    }

    public static void PlayMusic(AudioClip clip, bool loop)
    {
        InitSources();
        s_Music.clip = clip;
        s_Music.loop = loop;
        s_Music.Play();
    }

    /// <summary>
    /// A null clip plays nothing.
    /// </summary>
    public static void PlaySound(AudioClip clip)
    {
        if (clip == null || s_GlobalMute)
        {
            return;
        }

        InitSources();
        s_Sounds.PlayOneShot(clip);
    }

    /// <summary>
    /// Replaces any delayed sound still waiting.
    /// </summary>
    public static void PlaySoundDelayed(AudioClip clip, float seconds)
    {
        if (clip == null || s_GlobalMute)
        {
            return;
        }

        InitSources();
        s_DelayedSounds.clip = clip;
        s_DelayedSounds.PlayDelayed(seconds);
    }

    /// <summary>
    /// Stops the sounds, not the music.
    /// </summary>
    public static void StopAllSounds()
    {
        if (s_Music == null)
        {
            return;
        }

        s_Sounds.Stop();
        s_DelayedSounds.Stop();
    }
}
