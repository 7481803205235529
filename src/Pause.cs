/*
 * Pauses and resumes the game by setting the global time scale to 0 or 1.
 */
using UnityEngine;

public class Pause : MonoBehaviour 
{
	public void PauseOn()
	{
		Time.timeScale = 0f;
	}
	
	public void PauseOff()
	{
		Time.timeScale = 1f;
	}
}
