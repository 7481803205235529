/*
 * Plays a list of AudioClipPlayers in order with timed gaps between them, and can restart the
 * whole sequence on a fixed period.
 */
using UnityEngine;

public class AudioScenario : MonoBehaviour {

	public AudioClipPlayer[] audioPlayers;
	public float[] delaysFromStart;
	public float loopAfter;
	public bool playOnAwake;

	int nextAudio;

	// Use this for initialization
	void Start () 
	{
		if(playOnAwake) {Play();}
	}

	public void Play()
	{
		// Clears pending PlayNext and Play invokes so a restart never overlaps the previous run.
		CancelInvoke();
		if(loopAfter > 0f) {Invoke("Play", loopAfter);}
		nextAudio = 0;
		PlayNext();
	}

	void PlayNext()
	{
		audioPlayers[nextAudio].Play();
		nextAudio++;
		// Waits the gap between consecutive start times: with delays 0, 2 and 5, the second clip
		// plays 2 seconds after the first and the third 3 seconds after that.
		if(nextAudio<audioPlayers.Length)
			Invoke("PlayNext",delaysFromStart[nextAudio] - delaysFromStart[nextAudio - 1]);
	}
}
