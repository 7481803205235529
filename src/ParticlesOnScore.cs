/*
 * Shows the particle objects when a score is made and hides them when a new round starts, by
 * toggling their GameObjects.
 */
using UnityEngine;

public class ParticlesOnScore : MonoBehaviour
{
	public ParticleSystem[] particles;
	
	void Awake()
	{
		GameManager.onScore.AddListener(Play);
		GameManager.startRound.AddListener(Stop);
	}
	
	void Play()
	{
		foreach(ParticleSystem particle in particles)
			particle.gameObject.SetActive(true);
	}
	
	void Stop()
	{
		foreach(ParticleSystem particle in particles)
			particle.gameObject.SetActive(false);
	}
}
