/*
 * Handles a car crossing this checkpoint: its side picks forward or backward, Laps changes the lap
 * count, and the car's checkpoint links and saved distance advance or roll back.
 */
using UnityEngine;

[System.Serializable]
public partial class Checkpoint : MonoBehaviour {
	
	public System.Collections.Generic.Dictionary<Carposition, float> pastDistance = new System.Collections.Generic.Dictionary<Carposition, float>();
	public Transform previousCheckpoint;
	public bool checkX = true;
	public bool checkZ = true;
	public Laps lapsScript;
	
	
	void CountCarposition (Collider other) {
		var cp = other.transform.root
		 .GetComponentInChildren(typeof(Carposition)) as Carposition;
		if (cp == null) return;
		// Positive local z puts the car ahead of the checkpoint, so it moved forward.
		var increasingLaps = transform.InverseTransformPoint (
		 other.transform.position).z > 0;
		// From lap one on, the previous checkpoint must fit the direction, or the crossing is
		// ignored.
		if (cp.laps >= 1) {
			var expectedCheckpoint = increasingLaps ? lastCheckpoint.transform : transform;
			if (cp.previousCheckpoint != expectedCheckpoint) {
				return;
			}
		}
		if (lapsScript) lapsScript.ChangeNumLaps (cp, increasingLaps);
		if (increasingLaps) {
			pastDistance[cp] = cp.pastDistance;
			cp.pastDistance = cp.distanceCovered;
			cp.previousCheckpoint = transform;
			cp.nextCheckpoint = nextCheckpoint.transform;
			// The last checkpoint before the line arms the photo finish.
			if (nextCheckpoint.startLine) cp.CrossedLastCheckpoint ();
		}
		else {
			// Restores the distance saved on this car's last forward crossing, or 0 if none was
			// saved.
			pastDistance.TryGetValue (cp, out cp.pastDistance);
			cp.previousCheckpoint = lastCheckpoint.transform;
			cp.nextCheckpoint = transform;
		}
	}
}
