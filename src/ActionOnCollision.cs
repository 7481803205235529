using System;
using UnityEngine;

/// <summary>
/// Raises OnCollisionEnter when something enters this object's trigger collider.
/// </summary>
public class ActionOnCollision : MonoBehaviour
{
    public event Action OnCollisionEnter;

    private void OnTriggerEnter(Collider other)
    {
        if (OnCollisionEnter != null)
        {
            OnCollisionEnter();
        }
    }
}
