/*
 * Each public method stores one fixed GameMode in the static MissionManager.gameMode, so UI
 * buttons can pick the mode before a mission scene reads it.
 */
using UnityEngine;

public class GameModeSelector : MonoBehaviour {	
	public void Championship()
	{
		MissionManager.gameMode = GameMode.Championship;
	}
	
	public void TimeTrial()
	{
		MissionManager.gameMode = GameMode.TimeTrial;
	}
	
	public void OneMiss()
	{
		MissionManager.gameMode = GameMode.OneMiss;
	}
	
	public void Balls()
	{
		MissionManager.gameMode = GameMode.Balls;
	}
	
	public void Training()
	{
		MissionManager.gameMode = GameMode.Training;
	}
}
