// Engine stand-in (UnityEngine): Physics (raycasts against collider bounds, the fixed step with trigger messages), RaycastHit, LayerMask and ForceMode, written from this game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			ResetNames();
			Engine.ResetHooks += ResetNames;
		}
		static void ResetNames() { for (int i = 0; i < 32; i++) names[i] = i < builtIn.Length ? builtIn[i] : null; }

		public int value { get; set; }
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }

		// The host's side: names a user layer (8-31), as the project's tag manager would.
		public static void SetLayerName(int layer, string layerName) { names[layer] = layerName; }
	}

	// Flat and plain: colliders are their world bounds; rigidbodies move in the horizontal plane.
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

		static Physics()
		{
			Engine.ResetHooks += () => { touching.Clear(); gravity = new Vector3(0f, -9.81f, 0f); };
		}

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(ray, out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, out hitInfo, maxDistance, layerMask);
		}

		// Nearest collider (triggers included, wheels not) whose object's layer is in the mask; a ray starting inside a collider misses it.
		static bool Cast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if (c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.Hit(ray, out float distance, out Vector3 normal) || distance < 0f || distance > maxDistance) continue;
				if (found && distance >= hitInfo.distance) continue;
				hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = c };
				found = true;
			}
			return found;
		}

		static List<Collider> Colliders(List<Component> movers = null)
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider col) { if (col.enabled && !col.destroyed) list.Add(col); }
						else if (movers != null && (c is Rigidbody || c is NavMeshAgent)) movers.Add(c);
			return list;
		}

		// One fixed step, after every FixedUpdate: bodies and agents move, then trigger overlaps are compared with the last step.
		internal static void Simulate(float dt)
		{
			var movers = new List<Component>();
			List<Collider> colliders = Colliders(movers);
			var wheels = colliders.OfType<WheelCollider>().Where(w => w.attachedRigidbody).GroupBy(w => w.attachedRigidbody).ToDictionary(g => g.Key, g => g.ToList());
			foreach (Component c in movers)
			{
				if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
				// An enabled agent holds its object's position, as in Unity: the body goes with the agent.
				NavMeshAgent holder = c is Rigidbody ? c.GetComponent<NavMeshAgent>() : null;
				if (holder && holder.enabled) ((Rigidbody)c).Hold(holder.velocity);
				else if (c is Rigidbody rb) rb.Step(dt, wheels.TryGetValue(rb, out var w) ? w : null, () => OnGround(rb, colliders));
				else if (c is NavMeshAgent agent && agent.enabled) agent.Step(dt);
			}

			var now = new Dictionary<(int, int), (Collider, Collider)>();
			var bodies = new Dictionary<Collider, Rigidbody>();
			var bounds = new Dictionary<Collider, Bounds>();
			foreach (Collider c in colliders)
				if (!(c is WheelCollider) && c.gameObject.activeInHierarchy) { bodies[c] = c.attachedRigidbody; bounds[c] = c.bounds; }
			foreach (var a in bodies)
			{
				if (!a.Value) continue;
				foreach (var b in bodies)
				{
					if (a.Key == b.Key || !a.Key.isTrigger && !b.Key.isTrigger || a.Value == b.Value) continue;
					if (b.Value && b.Key.GetInstanceID() < a.Key.GetInstanceID()) continue;
					if (!bounds[a.Key].Intersects(bounds[b.Key])) continue;
					var pair = a.Key.GetInstanceID() < b.Key.GetInstanceID() ? (a.Key, b.Key) : (b.Key, a.Key);
					now[(pair.Item1.GetInstanceID(), pair.Item2.GetInstanceID())] = pair;
				}
			}
			var before = touching;
			touching = now;
			// As in Unity, a collider disabled, destroyed or deactivated inside a trigger sends no exit.
			foreach (var pair in before) if (!now.ContainsKey(pair.Key) && Live(pair.Value.Item1) && Live(pair.Value.Item2)) Send(pair.Value, "OnTriggerExit");
			foreach (var pair in now) Send(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
		}

		// A solid collider of something else under the body: the flat stand-in keeps a body at its height, where Unity's gravity rests it on that ground.
		static bool OnGround(Rigidbody body, List<Collider> colliders)
		{
			var down = new Ray(body.position, Vector3.down);
			return colliders.Any(c => !c.isTrigger && !(c is WheelCollider) && c.attachedRigidbody != body && c.Hit(down, out float d, out _) && d >= 0f);
		}

		static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

		static void Send((Collider, Collider) pair, string message)
		{
			Deliver(pair.Item1, pair.Item2, message);
			Deliver(pair.Item2, pair.Item1, message);
		}
		static void Deliver(Collider to, Collider other, string message)
		{
			GameObject go = to.gameObject;
			if (!go) return;
			Engine.SendMessage(go, message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb && rb.gameObject != go) Engine.SendMessage(rb.gameObject, message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
