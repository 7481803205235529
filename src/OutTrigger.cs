/*
 * Raises a static event whenever any collider enters this trigger, so listeners such as GoalMask
 * react without a reference.
 */
using UnityEngine;
using UnityEngine.Events;

public class OutTrigger : MonoBehaviour 
{
	public static UnityEvent OnOutTriggerEnter = new UnityEvent();
	
	void OnTriggerEnter(Collider coll)
	{
		OnOutTriggerEnter.Invoke();
	}
}
