/*
 * In Championship mode only, adds each kick, goal and hit to the player's team totals, which Team
 * keeps in PlayerPrefs.
 */
using UnityEngine;

public class PlayerStatisticsCounter : MonoBehaviour 
{
	void Start()
	{
		// Listeners are added only when Start runs in Championship mode, so other modes count
		// nothing.
		if(GameManager.gameMode == GameMode.Championship)
		{
			GameManager.beginStrike.AddListener(OnKick);
			GameManager.onGoal.AddListener(OnGoal);
			GameManager.onScore.AddListener(OnHit);
		}
	}
	
	void OnKick()
	{
		Championship.playersTeam.TotalKicks++;
	}
	
	void OnGoal()
	{
		Championship.playersTeam.TotalGoals++;
	}
	
	void OnHit()
	{
		Championship.playersTeam.TotalHits++;
	}
}
