/*
 * Checkpoints form a closed ring that measures race progress. Awake counts the sibling checkpoints
 * and, on a start line with a numeric name and autoAssignCheckpoints, links them in name order.
 * The start line's Start then walks the ring once, filling in cumulative squared distances and
 * numbers, and publishes trackLength. Cars leaving a trigger update their PositionTracker, which
 * RaceDistance turns into one comparable number per car.
 */
using UnityEngine;

public partial class Checkpoint : MonoBehaviour
{
	public bool startLine;
	public bool autoAssignCheckpoints;

	/// <summary>
	/// Static, so shared by all checkpoints. It is counted by the first Awake that sees zero, and again
	/// by the start line's, so each track loaded counts its own.
	/// </summary>
	public static int numCheckpoints{get; private set;}
	public static float trackLength{get; private set;}
	public static Checkpoint checkpointBeforeFirst{get; private set;}

	public GameObject[] activateCoinSets;
	public int numCoinSetsToActivate = 1;

	public Checkpoint lastCheckpoint;
	public Checkpoint nextCheckpoint;
	public float distanceToNextCP;
	public float distanceSoFar;
	public bool checkWrongWay = true;
	public int checkpointNumber;
	public int getMissiles;

	private float invDistToNextCP = 1f;
	private int lastMissileGivingLap = -1;


	void Awake()
	{
		int startIndex = 0;
		if (numCheckpoints == 0 || startLine)
		{
			numCheckpoints = transform.parent.GetComponentsInChildren<Checkpoint>().Length;
		}

		if (startLine)
		{
			Checkpoint.checkpointBeforeFirst = null;
		}

		// Example with a start line named "0" and four checkpoints "0" to "3": the loop finds "1",
		// "2" and "3", setting each one's lastCheckpoint to the one before. It fails on "4", then
		// closes the ring by linking "3" and the start to each other.
		if (startLine && autoAssignCheckpoints && int.TryParse(transform.name, out startIndex))
		{
			int checkpointIndex = startIndex + numCheckpoints;

			Checkpoint checkpoint = this;
			Checkpoint newCheckpoint = null;
			Checkpoint prevCheckpoint = null;

			while (startIndex < checkpointIndex)
			{
				checkpoint.lastCheckpoint = prevCheckpoint;

				Transform nextT = transform.parent.FindChild(++startIndex + "");
				if (!nextT)
					break;

				newCheckpoint = nextT.GetComponent<Checkpoint>();

				checkpoint.nextCheckpoint = newCheckpoint;
				prevCheckpoint = checkpoint;
				checkpoint = newCheckpoint;

			}

			checkpoint.nextCheckpoint = this;
			this.lastCheckpoint = checkpoint;
		}

		// Capped so the random draw in Start never runs out of sets to pick.
		numCoinSetsToActivate = Mathf.Min(activateCoinSets.Length, numCoinSetsToActivate);

	}

	// Use this for initialization
	void Start ()
	{
		lapsScript = (Laps)GetComponent(typeof(Laps));
		if(startLine)
		{
			var searchCheckpoint = this;

			int iterations = 0;

			// there's some important logic here: checkpoint containing the start line has the track lenght

			do
			{
				// Example with squared gaps 100, 400 and 900: the next two checkpoints get
				// distanceSoFar 100 and 500. Returning to the start writes 1400 into the start's
				// own distanceSoFar, which becomes trackLength.
				Vector3 diff = searchCheckpoint.nextCheckpoint.transform.position - searchCheckpoint.transform.position;
				searchCheckpoint.distanceToNextCP = diff.sqrMagnitude;
				searchCheckpoint.invDistToNextCP = 1f / searchCheckpoint.distanceToNextCP;
				searchCheckpoint.nextCheckpoint.distanceSoFar = searchCheckpoint.distanceSoFar + searchCheckpoint.distanceToNextCP;
				searchCheckpoint.checkpointNumber = iterations;

				searchCheckpoint = searchCheckpoint.nextCheckpoint;
				iterations++;
			}
			while( searchCheckpoint != this && iterations < Checkpoint.numCheckpoints);

			Checkpoint.trackLength = this.distanceSoFar;

			Checkpoint.checkpointBeforeFirst = this.lastCheckpoint;
		}

		// Start the next set.
		foreach (GameObject g in activateCoinSets)
		{
			if (!g)
				continue;
			g.SetActive(false);
		}
		
		if (activateCoinSets.Length > 0 && numCoinSetsToActivate > 0)
		{
			var setsToActivate = new System.Collections.Generic.List<GameObject>(activateCoinSets);
			int index;
			
			// Each pick is removed from the list, so no set is chosen twice, and a null entry
			// still uses up a pick.
			while (numCoinSetsToActivate > 0)
			{
				index = Random.Range(0, setsToActivate.Count);
				if (setsToActivate[index])
					setsToActivate[index].SetActive(true);
				setsToActivate.RemoveAt(index);
				--numCoinSetsToActivate;
			}

		}
	}

	void OnTriggerExit(Collider other)
	{
		// Online cars (Carposition) are counted by CountCarposition, in Checkpoint.OnlineLaps.cs.
		CountCarposition(other);
		var npt = other.transform.root.GetComponentInChildren<PositionTracker>();
		if (!npt)
			return;

		//the other object will only tell it's last checkpoint if it's forward
		npt.SetLastCheckpoint (this, transform.InverseTransformPoint(other.transform.position).z > 0);

		if (npt.gameObject.tag != "Player")
			return;

		// Missiles go only to the Player, at most once per lap, and stop once numLaps reaches
		// totalLaps.
		if(getMissiles > 0 && npt.numLaps > lastMissileGivingLap && npt.numLaps < PositionTracker.totalLaps)
		{
			npt.SendMessage("ChangeNumMissiles", getMissiles);
			lastMissileGivingLap = npt.numLaps;
		}
	}

	/// <summary>
	/// Adds the squared distance past this checkpoint, capped at the squared gap to the next one,
	/// to distanceSoFar and the finished laps. Example: 20 units on, distanceSoFar 500, gap 900,
	/// trackLength 1400 and two laps give 400 + 500 + 2800 = 3700.
	/// </summary>
	public float RaceDistance( int numLaps, Vector3 position ) 
	{
		// both are squared
		float distanceToCurrent = (position - transform.position).sqrMagnitude;
		float whereAmIGoing = Mathf.Min(distanceToCurrent, this.distanceToNextCP);
		
		return whereAmIGoing + this.distanceSoFar + (numLaps * Checkpoint.trackLength);
		
	}

	/// <summary>
	/// Checkpoint number plus the squared distance clamped to 0..1. A car 0.5 units from checkpoint
	/// 3 gives 3.25, and any car a unit or more away gives 4.
	/// </summary>
	public float RaceCheckpointPosition( Vector3 position )
	{
		var posPartialCp = position - transform.position;
		return checkpointNumber + Mathf.Clamp01(posPartialCp.sqrMagnitude);
	}
}
