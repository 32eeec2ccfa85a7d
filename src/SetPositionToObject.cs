using UnityEngine;

/// <summary>
/// Keeps this object (the map camera) over its target, at its own height.
/// </summary>
public class SetPositionToObject : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (!target)
			return;
		transform.position = new Vector3(target.position.x, transform.position.y, target.position.z);
	}
}
