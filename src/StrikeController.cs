/*
 * Turns a one-finger swipe that starts on the ball into a kick. Update tracks the touch, adding up
 * swipe length and a capped speed and tinting the swipe line. A kick starts once the swipe is long
 * enough and the finger lifts, the touch is cancelled or the swipe passes twice the screen height.
 * The direction then comes from two swipe points projected onto controllerLayer, an animation
 * starts, and Strike runs after strikeDelay. Strike scales the force by swipe speed, swipe length
 * and distance to goal, derives spin from how the swipe bends, stores lastStrike and passes it to
 * Ball. Each round start enables striking again and resets the striker's pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StrikeController : MonoBehaviour 
{
    [System.Serializable]
	public class StrikeParams
	{
		public Vector3 strikeDirection;
		public Vector3 force;
		public float spinForce;
		public Quaternion spinAngle;

		public StrikeParams ()
		{
		}

		public StrikeParams (Vector3 strikeDirection, Vector3 force, float spinForce, Quaternion spinAngle)
		{
			this.strikeDirection = strikeDirection;
			this.force = force;
			this.spinForce = spinForce;
			this.spinAngle = spinAngle;
		}
	}

    [SerializeField]
    private bool _canStrikeDebug = true;
	/// <summary>
	/// strikeLength, spinLength and the two swipe speeds are entered as fractions of screen height
	/// and turned into pixels once in Start. For example, strikeLength 0.1 on a 1080-pixel screen
	/// becomes 108.
	/// </summary>
	public float strikeLength; //length of swipe that counts as strike
	[Range(0f, 1f)]
    public float spinLength; //coefficient of overflowing strike length to calulate spinAngle
	[Range(0f, 1f)]
	public float minForceMultiplier; //coefficient to make ball slower
	public float minSwipeSpeed; //min speed of strike
	public float maxSwipeSpeed; //max speed of strike
	public Ball ball;

	public LayerMask controllerLayer; 
	public SwipeVisualizer swipeVisualizer; //line
	public Color fastSwipe = Color.yellow; //the color of the line with max speed
    public Color fastSwipeEnd = Color.yellow; //the color of the end of the line with max speed
	public Color slowSwipe = Color.green; //the color of the line with min speed
    public Color slowSwipeEnd = Color.green; //the color of the end of the line with min speed
	public Transform goal;

	public float verticalForce; //the force of ball jump
	public Vector2 strikeForce; //two forces applied to ball x and z coordinates (force of hit)
	public float maxSpinForce; //the force of spin
    [SerializeField]
    private float _swipeZoneFactorY = 10f;
    [SerializeField]
    private float _swipeZoneFactorX = 50f;
    /// <summary>
    /// Used as the logarithm base in DistanceMultiplier: at exactly this distance the force
    /// multiplier is 1. With 11, a distance of 22 gives about 1.29 and 5.5 gives about 0.71.
    /// </summary>
    public float normalForceDistance = 11f;
	public Animator anim;
	public string[] strikeAnims;
	public ResetPosition resetPos;
	public Transform lookAt;
	/// <summary>
	/// Seconds between starting the kick animation and applying force, for real and replayed kicks
	/// alike.
	/// </summary>
	public float strikeDelay = 1f;

	private float _fromBallToTargetScreenDistance;
	float screenHeight;

	bool swipeStarted; //is the touch began in the correct zone
	List<Vector2> swipePositions = new List<Vector2>(); //swipe path
	Vector3 strikeDirection; //first three points
	float swipeStartTime;
	bool canStrike;
	float swipeSpeed;
	Vector3 lastMousePos;
	Vector3 lastTouchPos;
	float swipeLength;

    /// <summary>
    /// Overwritten by every real kick that has a non-zero direction.
    /// </summary>
    public static StrikeParams lastStrike;

    private void Awake()
    {
        canStrike = _canStrikeDebug;
        GameManager.startRound.AddListener(CanStrike);
    }

    void Start () 
	{
		screenHeight = Screen.height;
		minSwipeSpeed *= screenHeight;
		maxSwipeSpeed *= screenHeight;
		strikeLength *= screenHeight;
		spinLength *= screenHeight;
	}
	
	void Update () 
	{
		// Only a single touch is handled, so a second finger pauses tracking until it lifts.
		if (canStrike && Input.touchCount == 1)
		{
			var currTouch = Input.GetTouch (0);
			if (currTouch.phase == TouchPhase.Began)
			{
				// Clears the previous path before the start zone is checked, so a rejected touch
				// still discards the old swipe.
				StartSwipe ();
                lastTouchPos = currTouch.position;
				if (SwipeIsAllowed(lastTouchPos) == false)
				{
					swipeStarted = false;
					return;
				}
				swipeStarted = true;
			}
			else if (swipeStarted)
            {
                // swipeLength is the path length, not the straight-line distance, so a curved
                // swipe reaches strikeLength sooner.
                if (swipeLength >= strikeLength) //свайп превысил минимальную длину, начинаем отпихивать
                {
                    if (currTouch.phase == TouchPhase.Ended || 
                        currTouch.phase == TouchPhase.Canceled ||
                        swipeLength > 2*screenHeight) //пользователь отнял палец/отменил свайп
                    {
                        if (GetStrikeDirection(out strikeDirection))
                        {
                            anim.SetFloat("Speed", 1);
                            Invoke("Strike", strikeDelay);
                            // Striking stays off until the next round start calls CanStrike, which
                            // blocks further swipes while the kick is pending.
                            canStrike = false;
                        }
                    }
                    else //пользователь ещё не притормозил
                    {
						Vector3 currentTouchPos = currTouch.position;
						// Speed is updated on every frame of the touch, but points are stored only
						// in the Moved phase.
						CalculateSwipeSpeed (Vector2.Distance (currentTouchPos, lastTouchPos));
						VisualizeSwipeSpeed ();
						//проверка фазы движения
						if (currTouch.phase == TouchPhase.Moved)
						{ //добавление точки в массив для отрисовки свайпа и запись этой точки в lastTouchPos
							swipePositions.Add (currentTouchPos);
							lastTouchPos = currentTouchPos;
						}
					}
				}
				else
				{
					Vector3 currentTouchPos = currTouch.position;
					CalculateSwipeSpeed (Vector2.Distance (currentTouchPos, lastTouchPos));
					VisualizeSwipeSpeed ();
					//проверка фазы движения
					if (currTouch.phase == TouchPhase.Moved)
					{ //добавление точки в массив для отрисовки свайпа и запись этой точки в lastTouchPos
						swipePositions.Add (currentTouchPos);
						lastTouchPos = currentTouchPos;
					}
				}
			}
		}
	}

    private bool SwipeIsAllowed(Vector3 touchStartPosition)
    {
        if (!Camera.main)
        {
            return false;
        }
        var ballPosition = Camera.main.WorldToScreenPoint(ball.transform.position);
        // Strict comparisons: with the ball at (500, 300), a touch at (520, 305) passes the
        // default box of 50 by 10, and a touch exactly 10 pixels above or below is rejected.
        bool yIsGood = ballPosition.y < touchStartPosition.y + _swipeZoneFactorY &&
                        ballPosition.y > touchStartPosition.y - _swipeZoneFactorY;
        bool xIsGood = ballPosition.x < touchStartPosition.x + _swipeZoneFactorX &&
                        ballPosition.x > touchStartPosition.x - _swipeZoneFactorX;
        return yIsGood && xIsGood;
	}

	/// <summary>
	/// Strikes emulation
	/// </summary>
	public IEnumerator FakeStrike (StrikeParams strikeParams)
	{
		anim.SetFloat ("Speed", 1);
        yield return new WaitForSeconds(strikeDelay);
        ball.Strike(strikeParams.strikeDirection, strikeParams.force, strikeParams.spinForce, strikeParams.spinAngle);
	}

	void StartSwipe ()
	{
		swipePositions.Clear (); //очистка массива точек свайпа
		swipeStartTime = Time.time;
		swipeLength = 0;
	}

	/// <summary>
	/// Обновляет длину свайпа и задаёт swipeSpeed
	/// </summary>
	/// <param name="delta">Длина смещения курсора между срабатываниями Update()</param>
	void CalculateSwipeSpeed (float delta)
	{
		swipeLength += delta;
		float time = Time.time - swipeStartTime;
		// Average speed over the whole swipe. If it exceeds the maximum, the length is shrunk to
		// match: a maximum of 2000, a length of 300 and 0.1 seconds give a speed of 2000 and a
		// length of 200. A positive length with no elapsed time divides to infinity, so the cap
		// resets the length to zero.
		swipeSpeed = swipeLength / time;
		if (swipeSpeed > maxSwipeSpeed)
		{
			swipeSpeed = maxSwipeSpeed;
			swipeLength = swipeSpeed * time;	
		}
	}

	void VisualizeSwipeSpeed () //визуализация можности удара
	{//определение цвета отрисовки очередного смещения курсора...
		// Color.Lerp clamps its factor, so speeds below the minimum show the slow colours and
		// capped speeds show the fast ones.
		Color colors = Color.Lerp (slowSwipe, fastSwipe, (swipeSpeed - minSwipeSpeed) / (maxSwipeSpeed - minSwipeSpeed));
        Color endColors = Color.Lerp(slowSwipeEnd, fastSwipeEnd, (swipeSpeed - minSwipeSpeed) / (maxSwipeSpeed - minSwipeSpeed));
        swipeVisualizer.SetColors (colors, endColors);
	}

	/// <summary>
	/// The second point is the first stored point farther than strikeLength from the start,
	/// otherwise the last point. For example, with strikeLength 108 and points at 40, 90 and 130
	/// pixels, the 130-pixel point is used.
	/// </summary>
	bool GetStrikeDirection (out Vector3 direction)
	{
		Vector2 startPoint = swipePositions [0];
		Vector2 secondPoint = new Vector2 ();
		bool hasPoint = false;
		for (int i = 0; i < swipePositions.Count; i++)
		{
			if (Vector2.Distance (startPoint, swipePositions [i]) > strikeLength)
			{
				hasPoint = true;
				secondPoint = swipePositions [i];
				break;
			}
		}
		if (!hasPoint)
		{
			secondPoint = swipePositions [swipePositions.Count - 1];
		}
		if (CalculateDirection (startPoint, secondPoint, out direction))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both screen points are raycast up to 100 units against controllerLayer. The result is their
	/// ground-plane difference with y zeroed and left unnormalised, and either miss returns false.
	/// </summary>
	bool CalculateDirection (Vector2 fromScreenPos, Vector2 toScreenPos, out Vector3 direction)
	{
		float rayLength = 100;
		direction = new Vector3 ();
		RaycastHit hitInfo;
		if (Physics.Raycast (Camera.main.ScreenPointToRay (fromScreenPos), out hitInfo, rayLength, controllerLayer))
		{ //записываем коорлдинаты точки пересечения first рейкаста с полем
			direction = hitInfo.point;
		}
		else
		{
			return false;
		}
		if (Physics.Raycast (Camera.main.ScreenPointToRay (toScreenPos), out hitInfo, rayLength, controllerLayer))
		{
			direction = hitInfo.point - direction; //вычисляем вектор, указывающий направление удара и затираем слойную проекцию
			direction.y = 0;
			return true;
		}
		return false;
	}

	void GetSpinForce (out float force, out Quaternion angle)
	{
		Vector2 startPoint = swipePositions [0], secondPoint = new Vector2 ();
		bool hasPoint = false;
		for (int i = 0; i < swipePositions.Count; i++)
		{
			if (Vector2.Distance (startPoint, swipePositions [i]) > strikeLength)
			{
				hasPoint = true;
				secondPoint = swipePositions [i];
				break;
			}
		}
		if (!hasPoint)
		{
			secondPoint = swipePositions [swipePositions.Count - 1];
		}
		// The forward leg matches GetStrikeDirection. The backward leg runs from the last point
		// back to the first point farther than strikeLength, or to the second-last point, so at
		// least two points are needed.
		Vector2 forwardSwipeDirection = (secondPoint - startPoint);
		startPoint = new Vector2 ();
		secondPoint = swipePositions [swipePositions.Count - 1];
		hasPoint = false;
		for (int i = (swipePositions.Count - 1); i >= 0; i--)
		{
			if (Vector2.Distance (secondPoint, swipePositions [i]) > strikeLength)
			{
				hasPoint = true;
				startPoint = swipePositions [i];
				break;
			}
		}
		if (!hasPoint)
		{
			startPoint = swipePositions [swipePositions.Count - 2];
		}
		Vector2 backwardSwipeDirection = (secondPoint - startPoint);
		// The z Euler angle of the rotation between the two legs lies between 0 and 360. Above
		// 180, spin uses +90 degrees about y, otherwise -90.
		float turnAngle = Quaternion.FromToRotation (forwardSwipeDirection, backwardSwipeDirection).eulerAngles.z;
		angle = turnAngle > 180 ? Quaternion.Euler (0, 90, 0) : Quaternion.Euler (0, -90, 0);
		force = 0;
		// Full spin for bends between 90 and 270 degrees, scaling linearly towards none near
		// straight: a 45 or 315 degree bend gives half of maxSpinForce.
		if (turnAngle > 90 && turnAngle < 270)
		{
			force = maxSpinForce;
		}
		else if (turnAngle < 90)
		{
			force = (maxSpinForce * turnAngle / 90);
		}
		else
		{
			force = (maxSpinForce * (360 - turnAngle) / 90);
		}
	}

	float GetFromBallToTargetScreenDistance ()
	{
		Vector2 ballScreenPosition = Camera.main.WorldToScreenPoint(ball.transform.position);
		// Pixels from the ball's screen height to the top of the screen, used as the full-length
		// swipe in Strike.
		return screenHeight - ballScreenPosition.y;
    }

    /// <summary>
    /// Called by name through Invoke after strikeDelay. A zero direction applies no force, but
    /// GameManager.Strike still runs.
    /// </summary>
    void Strike()
    {
        if (!strikeDirection.Equals(Vector3.zero))
        {
            // Both factors are clamped to the range from minForceMultiplier to 1. For example,
            // with a minimum of 0.3, a 540-pixel straight swipe with the ball 720 pixels from the
            // top gives 0.75, and any speed below minSwipeSpeed gives 0.3.
            float speedFactor = (swipeSpeed - minSwipeSpeed) / (maxSwipeSpeed - minSwipeSpeed);
            float fromBallToTargetScreenDistance = GetFromBallToTargetScreenDistance();
            float swipeFactor = Vector2.Distance(swipePositions[0], swipePositions[swipePositions.Count - 1]) / fromBallToTargetScreenDistance;
            speedFactor = Mathf.Clamp(speedFactor, minForceMultiplier, 1.0f);
            swipeFactor = Mathf.Clamp(swipeFactor, minForceMultiplier, 1.0f);

            // The Vector2 converts to (x, y, 0), so strikeForce.y lands in the force's y component
            // before verticalForce is added to it.
            Vector3 force = strikeForce * speedFactor;
            force *= DistanceMultiplier();
            force.y += verticalForce * swipeFactor;

            float spinForce = 0;
            Quaternion spinAngle = new Quaternion();
            GetSpinForce(out spinForce, out spinAngle); //spin ball

            lastStrike = new StrikeParams(strikeDirection, force, spinForce, spinAngle);

            ball.Strike(strikeDirection, force, spinForce, spinAngle);
        }
        GameManager.Strike();
    }

    private float DistanceMultiplier()
    {
        Vector3 ballPosition = ball.transform.position;
        Vector3 goalPosition = goal.position;

        // Logarithm of the ball-to-goal distance in base normalForceDistance. It turns negative
        // for distances under 1 unit.
        return Mathf.Log(Vector3.Distance(ballPosition, goalPosition), normalForceDistance);
    }

	/// <summary>
	/// Runs on each round start, restoring the saved pose and playing one of strikeAnims at random,
	/// which needs at least one entry.
	/// </summary>
	void CanStrike ()
	{
		canStrike = true;
		swipeStarted = false;
		resetPos.Reset ();
		anim.SetFloat  ("Speed", 0);
		anim.Play (strikeAnims [Random.Range (0, strikeAnims.Length)]);
	}

	/// <summary>
	/// Moves the striker onto the chosen spot and turns it towards lookAt.
	/// </summary>
	public void SetPosition (Transform target)
	{
		transform.position = target.position;
		transform.LookAt (lookAt);
	}
}
