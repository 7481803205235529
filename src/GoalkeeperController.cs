/*
 * Places a goalkeeper between the goal and the player, and picks a save animation when the ball
 * enters a sphere trigger around it. Start caches the components and finds the objects tagged
 * "Player" and named "Goal". It then places the keeper, sizes the trigger and subscribes Reset to
 * every round start. OnTriggerEnter projects the ball's horizontal flight onto a plane and
 * measures the hit point's side offset and height relative to the keeper. UpdateState maps those
 * two numbers to a StateType, finds the matching State and fires that State's animator trigger.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class GoalkeeperController : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares them and each instance's Start reassigns them.
    /// </summary>
    private static Transform _player;
    private static Transform _goalCenter;

    private Transform _goalkeeperTransform;
    private Animator _goalkeeperAnimator;
    /// <summary>
    /// Not covered by RequireComponent, yet Start fetches it and UpdateReactionZoneRadius writes
    /// its radius, so a SphereCollider must sit on the same object.
    /// </summary>
    private SphereCollider _goalkeeperCollider;

    private Transform _ballTransform;
    private Rigidbody _ballRigidbody;

    /// <summary>
    /// How far from the goal centre towards the player SetPositionAndRotation puts the keeper;
    /// MoveTowards never carries it past the player.
    /// </summary>
    [SerializeField] private float _distanceFromGoal = 1f;
    /// <summary>
    /// Becomes the trigger sphere's radius, so the ball is only evaluated once it comes this close.
    /// </summary>
    [SerializeField] private float _reactionZoneRadius = 9f;

    /// <summary>
    /// Side offsets below _sideShortCriticalPoint give middle saves. For low shots,
    /// _sideLongCriticalPoint separates short from long side saves, so it only matters when it is
    /// larger than the short point; with both at 0.75, every low side shot is SideBottomLong.
    /// </summary>
    [SerializeField] private float _sideShortCriticalPoint = 0.75f;
    [SerializeField] private float _sideLongCriticalPoint = 0.75f;
    [SerializeField] private float _middleTopCriticalPoint = 0.75f;
    /// <summary>
    /// The single height threshold for both the middle and the side branch: a hit point below it
    /// gives a bottom save.
    /// </summary>
    [SerializeField] private float _middleBottomCriticalPoint = 1.5f;

    /// <summary>
    /// Every StateType that GetCurrentStateType can return needs an entry here, since List.Find
    /// yields null when none matches; with duplicates, only the first is used.
    /// </summary>
    [SerializeField] private List<State> _states = new List<State>();

    enum StateType
    {
        MiddleBottom,
        MiddleMiddle,
        MiddleTop,
        SideBottomShort,
        SideBottomLong,
        SideTop,
    }

    [System.Serializable]
    class State
    {
        [SerializeField] private string _trigger;
        [SerializeField] private StateType _stateType;

        public StateType StateCondition { get { return _stateType; } }
        public string Trigger { get { return _trigger; } }
    }

    /// <summary>
    /// _player and _goalCenter must be found before SetPositionAndRotation, which reads both.
    /// </summary>
    private void Start()
    {
        _goalkeeperTransform = GetComponent<Transform>();
        _goalkeeperCollider = GetComponent<SphereCollider>();

        _player = GameObject.FindWithTag("Player").transform;
        _goalCenter = GameObject.Find("Goal").transform;

        _goalkeeperAnimator = GetComponent<Animator>();

        SetPositionAndRotation();
        UpdateReactionZoneRadius(_reactionZoneRadius);

        GameManager.startRound.AddListener(Reset);
        SignForEvents();
    }

    private void SignForEvents()
    {

    }

    private void UpdateReactionZoneRadius(float radius)
    {
        _goalkeeperCollider.radius = radius;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            _ballTransform = other.transform;
            _ballRigidbody = other.GetComponent<Rigidbody>();

            Vector3 currentBallPosition = _ballTransform.position;
            // Zeroing y makes the ray run level from the ball's current position. It reaches up to
            // 100 units and tests only the GoalkeeperPlane layer.
            Vector3 planarVelocity = _ballRigidbody.velocity;
            planarVelocity.y = 0f;

            RaycastHit info;
            if (Physics.Raycast(currentBallPosition, planarVelocity, out info, 100f, LayerMask.GetMask("GoalkeeperPlane")))
            {
                // World z gives the side and y the height above the keeper's pivot. For example, a
                // hit 0.4 units at negative z sets Mirror true and passes a distance of 0.4;
                // Mathf.Sign of zero is 1, so a dead-centre hit is not mirrored.
                float distance = info.point.z - _goalkeeperTransform.position.z;
                float height = info.point.y - _goalkeeperTransform.position.y;

                _goalkeeperAnimator.SetBool("Mirror", (Mathf.Sign(distance) < 0f));
                distance = Mathf.Abs(distance);

                UpdateState(distance, height);
            }
        }
    }

    private void Catch()
    {
    }

    private void UpdateState(float distance, float height)
    {
        var currentStateType = GetCurrentStateType(distance, height);
        var currentState = GetCurrentState(currentStateType);
        UpdateAnimation(currentState);
    }

    /// <summary>
    /// Worked case: distance 0.5 and height 2.0 give MiddleTop; distance 1.0 and height 0.5 give
    /// SideBottomLong with the default thresholds.
    /// </summary>
    private StateType GetCurrentStateType(float distance, float height)
    {
        if (distance < _sideShortCriticalPoint)
        {
            if (height < _middleBottomCriticalPoint)
            {
                return StateType.MiddleBottom;
            }
            else
            {
                return StateType.MiddleTop;
            }
        }
        else
        {
            if (height < _middleBottomCriticalPoint)
            {
                if (distance < _sideLongCriticalPoint)
                {
                    return StateType.SideBottomShort;
                }
                else
                {
                    return StateType.SideBottomLong;
                }
            }
            else
            {
                return StateType.SideTop;
            }
        }
    }

    private State GetCurrentState(StateType stateType)
    {
        return _states.Find((v) => { return v.StateCondition == stateType; });
    }

    private void UpdateAnimation(State state)
    {
        _goalkeeperAnimator.SetTrigger(state.Trigger);
    }

    /// <summary>
    /// Jumps straight to the Idle state on layers 0 and 1, so the animator needs an Idle state on
    /// both layers, then places the keeper again.
    /// </summary>
    private void Reset()
    {
        _goalkeeperAnimator.Play("Idle", 0);
        _goalkeeperAnimator.Play("Idle", 1);
        SetPositionAndRotation();
    }

    private void ResetBallState()
    {
    }

    private void SetPositionAndRotation()
    {
        // Moves from the goal centre towards the player by at most _distanceFromGoal: with the
        // player 11 units out and the default of 1, the keeper stands 1 unit in front of the goal,
        // facing the player.
        _goalkeeperTransform.position = Vector3.MoveTowards(_goalCenter.position, _player.position, _distanceFromGoal);
        _goalkeeperTransform.LookAt(_player);
    }
}
