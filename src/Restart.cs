/*
 * Reloads the currently loaded level, either at once or after a delay.
 */
using UnityEngine;
using System.Collections;

public class Restart : MonoBehaviour
{
	public void RestartLevel()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void RestartLevel(float delay)
	{
		StartCoroutine(DoRestart(delay));
	}
	
	IEnumerator DoRestart(float delay)
	{
		// WaitForSeconds follows the time scale, so while Pause holds it at 0, a delayed restart
		// does not happen.
		yield return new WaitForSeconds(delay);
		Application.LoadLevel(Application.loadedLevel);
	}
}
