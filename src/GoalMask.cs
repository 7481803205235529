/*
 * When any collider enters an OutTrigger, tests a box the size of this RectTransform for a ball on
 * the Ball layer. On a hit it asks each active target under each active child group to check
 * itself, then reports a goal.
 */
using UnityEngine;

public class GoalMask : MonoBehaviour 
{
	RectTransform rt;
	
	void Start ()
	{
		OutTrigger.OnOutTriggerEnter.AddListener(CheckGoal);
		rt = GetComponent<RectTransform>();
	}
	
	void OnDestroy()
	{
		// The event is static, so a reloaded scene must not keep the destroyed mask's check.
		OutTrigger.OnOutTriggerEnter.RemoveListener(CheckGoal);
	}
	
	void CheckGoal()
	{
		Vector3 scale = rt.lossyScale;

		// The box depth stays 2 world units, and only width and height get the world scale below.
		var halfSize = new Vector3(rt.rect.width, rt.rect.height, 2f) / 2f;
		Quaternion rotation = rt.rotation;
		
		halfSize.x *= scale.x;
		halfSize.y *= scale.y;

		var mask = LayerMask.GetMask("Ball");
		
		if(Physics.CheckBox(rt.position, halfSize, rotation, mask))
		{
			// Targets sit two levels down: direct children are groups, and their children receive
			// CheckTarget, so a child that is inactive hides its whole group.
			foreach (RectTransform targets in rt) 
			{
				if(targets.gameObject.activeSelf)
				{	
					foreach(RectTransform target in targets)
					{
						if(target.gameObject.activeSelf)
							target.SendMessage("CheckTarget");
					}
				}	
			}
			
			// The goal is reported after the targets have checked, and a zero-point score follows
			// only when the mission counts goals.
			GameManager.Goal();
			
			if(Mission.current.goals > 0)
				GameManager.Score(0);
		}
	}
}
