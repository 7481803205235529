/*
 * Drives the player camera. It plays a move-up animation on each strike and restores its starting
 * pose and animation at round start or game end, and it lets two fingers pinch to zoom.
 */
using System;
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
	Transform tran;
	Animator anim;
	/// <summary>
	/// The local pose captured in Start is what ResetTransform restores.
	/// </summary>
	Vector3 localPos;
	Quaternion rot;

	[SerializeField]
	private float _perspectiveZoomSpeed = 0.5f;
	[SerializeField]
	private float _orthoZoomSpeed = 0.5f;
	[SerializeField]
	private bool _allowZoom = true;
	[SerializeField]
	private float _minFieldOfView = 30f;
	[SerializeField]
	private float _maxFieldOfView = 60f;
	
	private Camera _camera;

	/// <summary>
	/// Raised on every frame of a two-finger touch while zoom is allowed.
	/// </summary>
	public static event Action OnFieldOfViewChanged; 

	void Start()
	{
		tran = GetComponent<Transform>();
		anim = GetComponent<Animator>();
		_camera = GetComponent<Camera>();
		localPos = tran.localPosition;
		rot = tran.localRotation;
		
		GameManager.beginStrike.AddListener(OnStrike);
		GameManager.startRound.AddListener(ResetTransform);
		
		// In Training, the end of the game also restores position and rotation; in other modes,
		// only the animation resets.
		if(MissionManager.gameMode == GameMode.Training)
			GameManager.endGame.AddListener(ResetTransform);
		else
			GameManager.endGame.AddListener(ResetAnimation);
	}

	void Update()
	{
		if(!_allowZoom) 
			return;
		
		if (Input.touchCount == 2)
		{
			Touch touch1 = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);

			Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;
			Vector2 touch2PrevPos = touch2.position - touch2.deltaPosition;

			float prevMagnitude = (touch1PrevPos - touch2PrevPos).magnitude;
			float currentMagnitude = (touch1.position - touch2.position).magnitude;

			// The value is positive when the fingers move closer together, which widens the view.
			// For example, fingers going from 300 to 280 pixels apart give 20, which raises the
			// field of view by 10 at speed 0.5.
			float difference = prevMagnitude - currentMagnitude;
			
			if(_camera.orthographic)
			{
				_camera.orthographicSize += difference * _orthoZoomSpeed;
				// The orthographic size is only floored at 0.1, while the perspective field of
				// view below is kept between the min and max.
				_camera.orthographicSize = Mathf.Max(_camera.orthographicSize, 0.1f);
			}
			else
			{
				_camera.fieldOfView += difference * _perspectiveZoomSpeed;
				_camera.fieldOfView = Mathf.Clamp(_camera.fieldOfView, _minFieldOfView, _maxFieldOfView);
			}
			
			// The event fires even when clamping left the value unchanged.
			HandleOnFieldOfViewChangedEvent();
		}
	}

	void OnStrike()
	{
		anim.Play("MoveUp");
	}
	
	void ResetTransform()
	{
		ResetAnimation();
		
		tran.localPosition = localPos;
		tran.localRotation = rot;
	}
	
	void ResetAnimation()
	{
		anim.Play("Default");
	}

	void HandleOnFieldOfViewChangedEvent()
	{
		// An event with no subscribers is null, so invoking it unchecked would throw.
		if(OnFieldOfViewChanged != null)
		{
			OnFieldOfViewChanged();
			Debug.Log("FieldOfViewChanged!");
		} 
	}
}
