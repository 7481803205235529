using UnityEngine;
using UnityEngine.Events;

public class ParticlesOnScore : MonoBehaviour
{
	public ParticleSystem[] particles;
	
	/// <summary>
	/// Particle objects are switched on at each score and off at each round start.
	/// </summary>
	void Awake()
	{
		GameManager.onScore.AddListener(new UnityAction(Play));
		GameManager.startRound.AddListener(new UnityAction(Stop));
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
