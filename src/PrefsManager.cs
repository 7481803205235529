/*
 * Records completed missions as a PlayerPrefs int of 1 under "Mission" plus the id. A key that was
 * never set reads as 0, which counts as incomplete.
 */
using UnityEngine;

public static class PrefsManager
{
	public static bool IsMissionComplete(int id)
	{
		return PlayerPrefs.GetInt("Mission" + id.ToString()) == 1;
	}
	
	public static void MissionComplete(int id)
	{
		PlayerPrefs.SetInt("Mission" + id.ToString(), 1);
	}
}
