/*
 * Records the object's local position and rotation at Start and restores them on Reset, running
 * that setup first if Reset is called before Start.
 */
using UnityEngine;

public class ResetPosition : MonoBehaviour 
{
	Transform tran;
	Vector3 startPos;
	Quaternion startRot;

	void Start ()
	{
		Init();
	}

	void Init ()
	{
		tran = GetComponent<Transform>();
		startPos = tran.localPosition;
		startRot = tran.localRotation;
	}

	public void Reset ()
	{
		if (tran == null)
		{
			Init();
		}
		tran.localPosition = startPos;
		tran.localRotation = startRot;
	}
}
