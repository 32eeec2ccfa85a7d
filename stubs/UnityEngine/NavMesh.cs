// Engine stand-in (UnityEngine): NavMeshAgent walking straight to the end of its path, NavMeshPath, written from this game's calls.
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

	// There is no navigation mesh: a path is the straight line from where it was asked to its target.
	public sealed class NavMeshPath
	{
		internal Vector3[] cornerList = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])cornerList.Clone(); } }
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	// Moves in Physics.Simulate (each 0.02 s fixed step) at speed toward the path's end, stopping stoppingDistance short;
	// with updateRotation it turns toward its motion at angularSpeed degrees a second. acceleration and the avoidance
	// settings are kept, not used.
	public class NavMeshAgent : Behaviour
	{
		public float speed { get; set; } = 3.5f;
		public float acceleration { get; set; } = 8f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		public bool updateRotation { get; set; } = true;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float baseOffset { get; set; }
		public int avoidancePriority { get; set; } = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		Vector3 moving;
		public Vector3 velocity { get { return enabled ? moving : Vector3.zero; } private set { moving = value; } }
		Vector3[] corners;
		bool stopped;

		public bool hasPath { get { return corners != null && corners.Length > 0; } }
		public Vector3 steeringTarget { get { return hasPath ? corners[corners.Length - 1] : transform.position; } }
		public Vector3 destination { get { return steeringTarget; } set { SetDestination(value); } }
		// Straight-line distance to the path's end; 0 without a path.
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, steeringTarget) : 0f; } }
		public NavMeshPath path
		{
			get { var p = new NavMeshPath(); if (hasPath) { p.cornerList = (Vector3[])corners.Clone(); p.status = NavMeshPathStatus.PathComplete; } return p; }
			set { SetPath(value); }
		}

		public bool SetDestination(Vector3 target) { corners = new[] { transform.position, target }; stopped = false; return true; }
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.cornerList = new[] { transform.position, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		public bool SetPath(NavMeshPath path)
		{
			if (path == null || path.cornerList.Length == 0) { ResetPath(); return false; }
			corners = (Vector3[])path.cornerList.Clone();
			stopped = false;
			return true;
		}
		public void ResetPath() { corners = null; velocity = Vector3.zero; }
		public void Stop() { stopped = true; velocity = Vector3.zero; }

		internal void Step(float dt)
		{
			if (!hasPath || stopped || speed <= 0f) { velocity = Vector3.zero; return; }
			Vector3 to = steeringTarget - transform.position;
			float dist = to.magnitude, step = Mathf.Min(speed * dt, dist - stoppingDistance);
			if (step <= 1e-5f) { velocity = Vector3.zero; return; }
			Vector3 dir = to / dist;
			velocity = dir * (step / dt);
			transform.position += dir * step;
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
		}
	}
}
