/*
 * Keeps this object at a fixed world offset from a target, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Follow : MonoBehaviour
{
	public Transform target;
	public Vector3 offset;

	void LateUpdate()
	{
		if (target)
		{
			transform.position = target.position + offset;
		}
	}
}
