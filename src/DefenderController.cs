/*
 * Drives a defender model: at Start it turns to face the target on the horizontal plane and plays
 * the Tackle animation whenever the linked collision event fires.
 */
using UnityEngine;

public class DefenderController : MonoBehaviour
{
    [SerializeField] private Transform _targetTransform;
    [SerializeField] private ActionOnCollision _actionOnCollision;

    private Transform _transform;
    private Animator _animator;

    private void Start()
    {
        InitializeComponents();
        SignForEvent();
        LookAtTarget();
    }

    private void InitializeComponents()
    {
        _transform = GetComponent<Transform>();
        _animator = GetComponent<Animator>();
    }

    private void SignForEvent()
    {
        _actionOnCollision.OnCollisionEnter += DoTackle;
    }

    private void LookAtTarget()
    {
        float targetX = _targetTransform.position.x;
        float targetZ = _targetTransform.position.z;
        // The look point uses the defender's own height, so only its heading changes, with no
        // tilt.
        _transform.LookAt(new Vector3(targetX, _transform.position.y, targetZ));
    }

    private void DoTackle()
    {
        PlayAnimation("Tackle");
    }

    private void Shoot()
    {
        PlayAnimation("Shoot");
    }

    private void PlayAnimation(string animationName)
    {
        // The name must match a trigger parameter in the Animator controller.
        _animator.SetTrigger(animationName);
    }
}
