using UnityEngine;

/// <summary>
/// The AI route: a closed Bezier curve through the child points, in child order, sampled into
/// routeMarkers for CarAI.
/// </summary>
public class BezierCurveManager : MonoBehaviour
{
	public Vector3[] routeMarkers;

	void Awake()
	{
		const int steps = 4;
		int n = transform.childCount;
		routeMarkers = new Vector3[n * steps];
		for (int i = 0; i < n; i++)
		{
			Vector3 p0 = transform.GetChild((i + n - 1) % n).position;
			Vector3 p1 = transform.GetChild(i).position;
			Vector3 p2 = transform.GetChild((i + 1) % n).position;
			Vector3 p3 = transform.GetChild((i + 2) % n).position;
			// Handles taken from the neighbours keep the curve smooth through each point.
			Vector3 c1 = p1 + (p2 - p0) / 6f;
			Vector3 c2 = p2 - (p3 - p1) / 6f;
			for (int s = 0; s < steps; s++)
			{
				float t = (float)s / steps, u = 1f - t;
				routeMarkers[i * steps + s] = p1 * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + p2 * (t * t * t);
			}
		}
	}
}
