/*
 * Caps the frame rate at 60 on start and copies a mode name or a training index from UI calls into
 * MissionManager.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour 
{
	
	void Start ()
	{
		Application.targetFrameRate = 60;
	}
	
	public void SetGameMode(string mode)
	{
		// Enum.Parse is case-sensitive here and throws if the string names no GameMode member.
		MissionManager.gameMode = (GameMode)System.Enum.Parse(typeof(GameMode), mode);
	}
	
	public void SetMissionType(string mode)
	{	
	}
	
	public void SetMissionId(int id)
	{
		MissionManager.trainingIndex = id;
	}		
}
