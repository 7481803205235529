/*
 * While the object is visible, it plays a flash animation at random intervals between minPause and
 * maxPause. Each flash is placed at a random local z within width, and the animator is disabled
 * again half a second later.
 */
using UnityEngine;

public class Photographer : MonoBehaviour
{
	public float minPause, maxPause, width;

	Transform tran;
	Animator anim;

	float showTime;
	
	void Start()
	{
		tran = GetComponent<Transform>();
		anim = GetComponent<Animator>();
		PlanNext();
	}
	
	void Update()
	{
		if(Time.time >= showTime)
		{
			ShowFlare();
			// The next time is planned from the moment of the flash, so intervals never overlap.
			PlanNext();
		}
	}
	
	void ShowFlare()
	{
		var pos = tran.localPosition;
		// With width 4, the flash lands anywhere from z = -2 to 2.
		pos.z = Random.Range(-width/2, width/2);
		tran.localPosition = pos;
		anim.enabled = true;
		anim.Play("Default");
		Invoke("HideFlare", 0.5f);
	}
	
	void HideFlare()
	{
		anim.enabled = false;
	}
	
	void PlanNext()
	{
		showTime = Time.time + Random.Range(minPause, maxPause);
	}
	
	void OnBecameVisible()
	{
		// Update runs only while the component is enabled, so flashes stop while the object is off
		// screen.
		enabled = true;
	}

	void OnBecameInvisible()
	{
		enabled = false;
	}
}
