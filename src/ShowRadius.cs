/*
 * In the editor, when the object is selected, draws a wire sphere of the given radius raised 0.1
 * above the object.
 */
using UnityEngine;

public class ShowRadius : MonoBehaviour
{
	public float radius;

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position + new Vector3(0, 0.1f, 0), radius);
	}
}
