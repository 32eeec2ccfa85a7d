using UnityEngine;

/// <summary>
/// The player's input transmitter: its position carries x steer, y gas and z brake (above 0) for
/// the car. Gas is always on. InputType 0: a thumb on the right or left half steers that way;
/// 1: the tilt steers. Thumbs on both halves brake. A tap on the top quarter, where the nitro gauge
/// is, fires the boost.
/// </summary>
public class TouchInput : MonoBehaviour
{
	public Transform myCar;

	private bool left, right, boost;

	void Update()
	{
		left = right = boost = false;
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
				Press(touch.position, touch.phase == TouchPhase.Began);
		}
		// The mouse stands in for a finger where there are no touches.
		if (Input.touchCount == 0 && Input.GetMouseButton(0))
			Press(Input.mousePosition, Input.GetMouseButtonDown(0));

		Vector3 input = new Vector3(0f, 1f, 0f);
		if (left && right)
			input = new Vector3(0f, 0f, 1f);
		else if (PlayerPrefs.GetInt("InputType", 0) == 1)
			input.x = Mathf.Clamp(Input.acceleration.x, -1f, 1f);
		else
			input.x = right ? 1f : (left ? -1f : 0f);
		transform.position = input;

		// Nitrous keeps the command until the gauge is down to gaugeStartsAt.
		if (boost && myCar)
			myCar.GetComponent<Nitrous>().useNosCmd = true;
	}

	void Press(Vector3 position, bool began)
	{
		if (position.y > Screen.height * 0.75f)
			boost |= began;
		else if (position.x < Screen.width * 0.5f)
			left = true;
		else
			right = true;
	}

	void SetMyCar(Transform car)
	{
		myCar = car;
	}
}
