/*
 * Once on Awake, scales x and y by a factor derived from the screen aspect relative to
 * originalAspect.
 */
using UnityEngine;

public class ScaleByScreenAspect : MonoBehaviour
{
	public float originalAspect;
	
	void Awake()
	{
		float aspect = (float)Screen.width / Screen.height;
		
		Vector3 scale = transform.localScale;
		// Only half the relative change is applied: originalAspect 1.5 on a 2.0 screen gives
		// (1.333 - 1) / 2 + 1 ≈ 1.167.
		scale.x *= (aspect/originalAspect - 1)/2 + 1;
		scale.y *= (aspect/originalAspect - 1)/2 + 1;
		
		transform.localScale = scale;
	}
}
