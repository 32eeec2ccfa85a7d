using UnityEngine;
using System.Collections;

/// <summary>
/// Race progress of an offline car: its last checkpoint and laps from the Checkpoint ring, the
/// distance Connect ranks by, and the player's position and lap display.
/// </summary>
public class PositionTracker : MonoBehaviour
{
	// Set by Connect before the race.
	public static int totalLaps;
	public static GUIStyle displayText;

	public bool isPlayerCar;
	public int numCars = 1;
	public int currentPosition = 1;
	// 0 on the grid behind the start line, 1 on the first lap, above totalLaps once finished.
	public int numLaps;
	public Checkpoint lastCheckpoint;
	public float trackLengthTraversed;

	private bool raceStarted;

	void Start()
	{
		// Cars start behind the start line, past the checkpoint before it.
		lastCheckpoint = Checkpoint.checkpointBeforeFirst;
	}

	void Update()
	{
		// The start line's distanceSoFar already holds a whole lap, so the lap begun there is
		// not added twice.
		trackLengthTraversed = lastCheckpoint.RaceDistance(lastCheckpoint.startLine ? numLaps - 1 : numLaps, transform.position);
	}

	// Only the next checkpoint forward, or the last one backward, counts; the start line counts
	// a lap up forward and down backward.
	public void SetLastCheckpoint(Checkpoint checkpoint, bool forward)
	{
		if (forward && checkpoint == lastCheckpoint.nextCheckpoint)
		{
			lastCheckpoint = checkpoint;
			if (checkpoint.startLine)
				numLaps++;
		}
		else if (!forward && checkpoint == lastCheckpoint)
		{
			lastCheckpoint = checkpoint.lastCheckpoint;
			if (checkpoint.startLine)
				numLaps--;
		}
	}

	// Connect ranks the cars only once the race has started, so the display waits for it.
	void SetRaceStarted()
	{
		raceStarted = true;
	}

	// Sent by CarPhys: after the delay, back on the last checkpoint facing the next, at rest.
	IEnumerator ResetTheCar(float delay)
	{
		yield return new WaitForSeconds(delay);
		transform.position = lastCheckpoint.transform.position;
		transform.forward = lastCheckpoint.nextCheckpoint.transform.position - lastCheckpoint.transform.position;
		rigidbody.velocity = Vector3.zero;
	}

	void OnGUI()
	{
		if (!isPlayerCar || !raceStarted)
			return;
		GUI.Label(new Rect(Screen.width * 0.05f, Screen.height * 0.05f, Screen.width * 0.5f, Screen.height * 0.2f),
			"Pos  " + currentPosition + " / " + numCars + "\nLap  " + Mathf.Clamp(numLaps, 1, totalLaps) + " / " + totalLaps, displayText);
	}
}
