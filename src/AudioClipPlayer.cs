/*
 * Plays one configured clip through SoundManager, either on start when playOnAwake is set or when
 * Play is called, routing to background playback when requested.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioClipPlayer : MonoBehaviour {

	public AudioClip clip;
	[Range(0f, 1f)]
	public float volume = 1f;
	public AudioMixerGroup output;
	public bool playOnAwake;
	public bool loop;
	public bool playInBackground;

	private void Start()
	{
		if(playOnAwake) {Play();}
	}

	/// <summary>
	/// Passes clip, volume, loop flag and mixer group unchanged; only playInBackground picks which
	/// SoundManager method receives them.
	/// </summary>
	public void Play() 
	{
		if(playInBackground)
		{
			SoundManager.PlayInBackground(clip, volume, loop, output);
		}
		else
		{
			SoundManager.Play(clip, volume, loop, output);	
		}
	}
}
