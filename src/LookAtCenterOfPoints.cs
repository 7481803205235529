/*
 * Turns this object each frame toward the midpoint of two transforms, easing toward it rather than
 * snapping.
 */
using UnityEngine;

public class LookAtCenterOfPoints : MonoBehaviour
{
	public Transform first;
	public Transform second;
	public float speed = 1f;

	Transform tran;
	Vector3 rot;

	void Start()
	{
		tran = GetComponent<Transform>();
		rot = tran.rotation.eulerAngles;
	}
	
	void Update()
	{
		var lookRotation = Quaternion.LookRotation(GetPosition() - tran.position);
		// Lerping by speed times deltaTime moves a fraction of the remaining rotation each frame,
		// for example about 1/60 at speed 1 and 60 fps.
		tran.rotation = Quaternion.Lerp(tran.rotation,  lookRotation, speed * Time.deltaTime); 
	}

	Vector3 GetPosition()
	{
		return (first.position + second.position) / 2f;
	}
}
