using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays clips through AudioSources. Effects use free sources on an object of the current scene.
/// Background music uses one source that lives across scene loads, so a clip that is already
/// playing there goes on instead of starting again.
/// </summary>
public static class SoundManager
{
    private static GameObject _effects;
    private static AudioSource _background;

    public static void Play(AudioClip clip, float volume, bool loop, AudioMixerGroup output)
    {
        if (!_effects)
        {
            _effects = new GameObject("SoundManager");
        }

        AudioSource source = null;
        foreach (var it in _effects.GetComponents<AudioSource>())
        {
            if (!it.isPlaying)
            {
                source = it;
                break;
            }
        }

        if (!source)
        {
            source = _effects.AddComponent<AudioSource>();
        }

        Play(source, clip, volume, loop, output);
    }

    public static void PlayInBackground(AudioClip clip, float volume, bool loop, AudioMixerGroup output)
    {
        if (!_background)
        {
            _background = new GameObject("BackgroundMusic").AddComponent<AudioSource>();
            Object.DontDestroyOnLoad(_background.gameObject);
        }

        if (_background.clip == clip && _background.isPlaying)
        {
            return;
        }

        Play(_background, clip, volume, loop, output);
    }

    private static void Play(AudioSource source, AudioClip clip, float volume, bool loop, AudioMixerGroup output)
    {
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.outputAudioMixerGroup = output;
        source.Play();
    }
}
