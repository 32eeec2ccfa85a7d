using UnityEngine;

/// <summary>
/// Drives the car by following the CarAI agent. Steering goes in input x and throttle in input y.
/// </summary>
[RequireComponent(typeof(CarAI))]
public class CarPhys : MonoBehaviour
{
	Transform inputTransform;
	PositionTracker posTrack;
	CarAI myCarAI;

	private float reverseTime = 0f;
	private float stuckTime = 0f;
	private Vector3 lastStuckPos = Vector3.zero;

	void Start()
	{
		// The input is passed as a spare transform whose position carries the values. Whatever
		// handles SetPlayerControl (CarArcade) reads that position every frame.
		inputTransform = new GameObject(name + "_input").transform;
		inputTransform.position = Vector3.zero;
		SendMessage("SetPlayerControl", inputTransform);
		posTrack = GetComponent<PositionTracker>();
		myCarAI = GetComponent<CarAI>();
		// Seeded with the spawn position so the stuck timer measures from the start.
		lastStuckPos = transform.position;
	}

	void Update()
	{
		// non-linear catchup thing
		float catchupness = (myCarAI.agent.transform.position - transform.position).sqrMagnitude;

		var input = Vector3.zero;
		var agentInThisCarSpace = transform.InverseTransformPoint(myCarAI.agent.transform.position);

		// The stuck check runs only while physics moves the car.
		if (!rigidbody.isKinematic)
		{
			// detect stuckedness
			if ((transform.position - lastStuckPos).sqrMagnitude < 1f)
			{
				// The car counts as stuck while it stays within 1 unit (squared distance under 1)
				// of lastStuckPos. After 5 seconds it is placed on the agent.
				stuckTime += Time.deltaTime;
				if (stuckTime > 5f)
				{
					rigidbody.MovePosition(myCarAI.agent.transform.position);

					// Facing is taken from the car's current transform position toward the agent.
					Vector3 fwd = myCarAI.agent.transform.position - transform.position;
					fwd = fwd.normalized;
					transform.forward = fwd;

					stuckTime = 0f;
				}
			}
			else
			{
				// Moving more than 1 unit restarts the stuck window from the new spot.
				stuckTime = 0f;
				lastStuckPos = transform.position;
			}
		}

		// when my car is too far away from the agent, don't go in forever
		bool bIsActuallyGoodHere = posTrack.trackLengthTraversed - posTrack.lastCheckpoint.RaceDistance(posTrack.numLaps, myCarAI.agent.transform.position) < 0;

		// The car waits only if its squared gap to the agent exceeds 1000 (about 31.6 units) and
		// the agent's race distance is ahead of the car's.
		myCarAI.waitForCatchup = catchupness > 1000f && bIsActuallyGoodHere;

		// absolute triangle catchup system
		input.x = Mathf.Abs(agentInThisCarSpace.x) > 1 ? Mathf.Clamp(((agentInThisCarSpace.x - Mathf.Sign(agentInThisCarSpace.x))) * 0.33f, -1, 1) : 0;

		// if the car is using the controls incorrectly, stop it, reset, and move on.
		var carVel = transform.InverseTransformDirection(rigidbody.velocity);

		// Reversing means negative local forward speed. reverseTime is cleared only on reset, so
		// separate reversing spells add up.
		if (carVel.z < 0)
		{
			reverseTime += Time.deltaTime;

			if (reverseTime > 2.5f)
			{
				reverseTime = 0f;
				SendMessage("ResetTheCar", 0.1f);
			}
		}

		// Positive when the agent moves faster than the car.
		float catchupSpeedDiff = myCarAI.agent.speed - carVel.z;

		if (myCarAI.waitForCatchup == false && catchupSpeedDiff < 0)
		{
			input.y = Mathf.Clamp((catchupSpeedDiff + 5) * 0.2f, -1, 0);
		}
		else
		{
			// Agent behind gives negative throttle of a quarter of its depth. Agent ahead gives
			// none within 5 units and full throttle at 7, e.g. z=6 gives 0.5.
			input.y = agentInThisCarSpace.z < 0 ? agentInThisCarSpace.z * 0.25f : Mathf.Clamp01(Mathf.Max(agentInThisCarSpace.z - 5, 0) * 0.5f);
		}

		// Steering has a 1 unit dead zone, e.g. x=2.5 gives (2.5-1)*0.33, about 0.5.
		inputTransform.position = input;
	}
}
