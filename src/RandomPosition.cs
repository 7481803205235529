/*
 * Activates this object and moves it to a randomly chosen point from points, which must not be
 * empty.
 */
using UnityEngine;

[RequireComponent (typeof(Transform))]
public class RandomPosition : MonoBehaviour
{
	public Transform[] points;
	
	public void SetRandom()
	{
		gameObject.SetActive(true);
		transform.position = points[Random.Range(0, points.Length)].position;
	}
}
