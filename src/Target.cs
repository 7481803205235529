/*
 * Scoring target inside the goal mask. GoalMask sends CheckTarget after a ball enters, and the
 * target then tests its own box for a ball. On a hit it awards scores and, in some missions, extra
 * balls and time, turns green, and hides itself after half a second, except in Training.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Target : MonoBehaviour 
{
	RectTransform rt;
	Image image;
	Color imageColor;
	Animator anim;
	
	/// <summary>
	/// The rewards a hit grants: scores always, and balls and time only when the mission has no
	/// target count.
	/// </summary>
	public int scores, balls;
	public float time;
	
	bool wasHit;
	
	public bool WasHit
	{
		get	{ return wasHit; }
	}
	
	void Start()
	{
		rt = GetComponent<RectTransform>();
		image = GetComponent<Image>();
		imageColor = image.color;
		anim = GetComponent<Animator>();
	
		// Without a target count, the child sprite named after the reward is shown. For example,
		// scores 40 picks "50", and a target with only balls picks "Ball". With no reward, the tag
		// stays empty and no child is shown unless one has that name.
		if(Mission.current.targets == 0)
		{
			string tag = string.Empty;

			if(scores > 0)
			{
				if(scores <= 25)
					tag = "25";
				else if(scores <= 50)
					tag = "50";
				else if(scores <= 75)
					tag = "75";
				else
					tag = "100";
			}
			else if(balls > 0)
				tag = "Ball";
			else if(time > 0)
				tag = "Time";
				
			foreach (RectTransform targetSprite in rt)
			{
				if(targetSprite.name == tag)
					targetSprite.gameObject.SetActive(true);
			}
		}
	}
	
	void OnEnable()
	{
		// The image is null until Start has run, so only re-enables after the first one restore
		// the colour and clear the hit flag.
		if(image != null)
		{
			image.color = imageColor;
			wasHit = false;
		}
	}
	
	void CheckTarget()
	{
		Vector3 scale = rt.lossyScale;
		
		float halfDepth = rt.rect.width * scale.x / 2f;
		float halfHeight = rt.rect.height * scale.y / 2f;
		
		var mask = LayerMask.GetMask("Ball");
		
		// Because the rotation is identity, the box is world-aligned: x has a fixed half-extent of
		// 1, and the rect's scaled width becomes the z half-extent.
		if(wasHit == false && Physics.CheckBox(rt.position, new Vector3(1f, halfHeight, halfDepth), Quaternion.identity, mask))
		{
			// With scoresEqualsOnly, overshooting the mission score tints the target red and
			// awards nothing, for example 80 + 25 > 100. wasHit stays false, so the target can be
			// checked again.
			if(Mission.current.scoresEqualsOnly && GameManager.Scores + scores > Mission.current.scores)
			{
				Color color = Color.red;
				color.a = imageColor.a;
				image.color = color;
				return;
			}
			
			if(Mission.current.targets == 0)
			{
				GameManager.Balls += balls;
				GameManager.Time += time;
			}
			
			GameManager.Score(scores);
			
			Color c = Color.green;
			c.a = imageColor.a;
			image.color = c;
			
			wasHit = true;

			// In Training, hit targets stay visible and green until re-enabled.
			if(GameManager.gameMode == GameMode.Training)
				return;

			Invoke("DisableTarget", 0.5f);
		}
	}

	void DisableTarget()
	{
		gameObject.SetActive(false);
	}
}
