using UnityEngine;

/// <summary>
/// The ball on the free-kick spot. Strike frees the rigidbody and kicks it along the swipe's
/// direction: force.x forward, force.y up, force.z to the side. While it flies, the spin pushes it
/// sideways each physics step, turned from its flight by spinAngle. Every round start puts it back
/// on its spot.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Ball : MonoBehaviour
{
    private Rigidbody _rigidbody;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
    private float _spinForce;
    private Quaternion _spinAngle;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _startPosition = transform.localPosition;
        _startRotation = transform.localRotation;
        GameManager.startRound.AddListener(ResetBall);
        ResetBall();
    }

    public void Strike(Vector3 direction, Vector3 force, float spinForce, Quaternion spinAngle)
    {
        _spinForce = spinForce;
        _spinAngle = spinAngle;
        _rigidbody.isKinematic = false;

        Vector3 forward = direction.normalized;
        Vector3 side = Vector3.Cross(Vector3.up, forward);
        _rigidbody.AddForce(forward * force.x + Vector3.up * force.y + side * force.z, ForceMode.Impulse);
    }

    private void FixedUpdate()
    {
        if (_rigidbody.isKinematic)
        {
            return;
        }

        Vector3 planarVelocity = _rigidbody.velocity;
        planarVelocity.y = 0f;
        _rigidbody.AddForce(_spinAngle * planarVelocity.normalized * _spinForce, ForceMode.Acceleration);
    }

    private void ResetBall()
    {
        _rigidbody.isKinematic = true;
        _rigidbody.velocity = Vector3.zero;
        transform.localPosition = _startPosition;
        transform.localRotation = _startRotation;
    }
}
