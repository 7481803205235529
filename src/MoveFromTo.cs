/*
 * Moves this object back and forth between its start position and the position target had at
 * Start.
 */
using UnityEngine;

public class MoveFromTo : MonoBehaviour
{
	public Transform target;
	public float speed = 1f;

	Transform tran;
	Vector3 startPos;
	Vector3 targetPos;

	void Start()
	{
		tran = GetComponent<Transform>();
		startPos = tran.position;
		targetPos = target.position;
	}
	
	void Update()
	{
		// (sin + 1) / 2 maps the sine to 0..1, so one full round trip takes 2π / speed seconds.
		tran.position = Vector3.Lerp(startPos, targetPos, (Mathf.Sin(Time.time * speed) + 1f) / 2f);
	}
}
