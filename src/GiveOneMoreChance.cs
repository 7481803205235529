/*
 * Restarts the current round with half the mission's balls, rounded up, and half its time, marked
 * as missed.
 */
using UnityEngine;

public class GiveOneMoreChance : MonoBehaviour
{
	public void Give()
	{
		// For example, a mission with 5 balls gives CeilToInt(2.5) = 3.
		GameManager.Balls = Mathf.CeilToInt(Mission.current.balls / 2f);
		GameManager.Time = Mission.current.time / 2f;
		GameManager.Missed = true;
		GameManager.startRound.Invoke();
	}
}
