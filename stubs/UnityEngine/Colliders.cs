// Engine stand-in (UnityEngine): Collider, BoxCollider, SphereCollider and WheelCollider (world bounds, an always grounded wheel), written from this game's calls.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb) return rb;
				}
				return null;
			}
		}

		/// <summary>
		/// This stub's bounds for a collider type without its own override is a zero-size box at
		/// the transform's position, unlike Unity, which bounds the collider's shape in world
		/// space.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Where a ray enters the collider (negative when it starts inside) and the surface normal there.
		internal virtual bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			Bounds b = bounds;
			normal = Vector3.up;
			if (!b.IntersectRay(ray, out distance)) return false;
			Vector3 p = ray.GetPoint(distance) - b.center, e = b.extents;
			int axis = 0; float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float d = e[i] > 0f ? Math.Abs(p[i]) / e[i] : 1f;
				if (d > best) { best = d; axis = i; }
			}
			normal = Vector3.zero;
			normal[axis] = p[axis] >= 0f ? 1f : -1f;
			return true;
		}
	}

	// A box's world bounds enclose it, so a rotated box gets the axis-aligned box around it.
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Quaternion r = t.rotation;
				Vector3 h = Vector3.Scale(size, t.lossyScale) * 0.5f, x = r * new Vector3(h.x, 0f, 0f), y = r * new Vector3(0f, h.y, 0f), z = r * new Vector3(0f, 0f, h.z);
				var e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
				return new Bounds(t.TransformPoint(center), e * 2f);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
		}
		public override Bounds bounds { get { float r = WorldRadius * 2f; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); } }

		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
			distance = 0f; normal = Vector3.up;
			if (disc < 0f) return false;
			float far = -b + Mathf.Sqrt(disc);
			if (far < 0f) return false;
			distance = -b - Mathf.Sqrt(disc);
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip { get; set; }
		public float extremumValue { get; set; }
		public float asymptoteSlip { get; set; }
		public float asymptoteValue { get; set; }
		public float stiffness { get; set; }
	}

	public struct WheelHit
	{
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float force, forwardSlip, sidewaysSlip;
	}

	// Always on the ground: Physics.Simulate turns its torques into the body's motion (see Rigidbody.Step) and keeps rpm and slips.
	public class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.1f;
		public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 1f, damper = 0f, targetPosition = 0f };
		public float mass { get; set; } = 1f;
		public WheelFrictionCurve forwardFriction { get; set; } = Curve();
		public WheelFrictionCurve sidewaysFriction { get; set; } = Curve();
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		/// <summary>
		/// This is always true in this stub, unlike Unity, which reports true only while the wheel
		/// is touching a collider.
		/// </summary>
		public bool isGrounded { get { return true; } }
		public float rpm { get; internal set; }
		internal float load, forwardSlip, sidewaysSlip;

		static WheelFrictionCurve Curve()
		{
			return new WheelFrictionCurve { extremumSlip = 1f, extremumValue = 20000f, asymptoteSlip = 2f, asymptoteValue = 10000f, stiffness = 1f };
		}

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		// The direction the wheel rolls along (unsteered), flat.
		internal Vector3 RollDirection { get { Vector3 f = transform.forward; f.y = 0f; return f.normalized; } }
		public override Bounds bounds { get { float d = radius * 2f; return new Bounds(WorldCenter, new Vector3(d, d, d)); } }

		// The contact lies half the suspension travel below the bottom of the wheel.
		public bool GetGroundHit(out WheelHit hit)
		{
			// Unlike Unity, which returns false with no hit while the wheel is in the air and
			// takes the point and normal from the surface it touches, this stub always returns a
			// hit. The hit has a flat upward normal, and its force is the internal load field.
			Vector3 f = Quaternion.AngleAxis(steerAngle, Vector3.up) * RollDirection;
			hit = new WheelHit
			{
				point = WorldCenter - transform.up * (radius + suspensionDistance * 0.5f),
				normal = Vector3.up,
				forwardDir = f,
				sidewaysDir = Vector3.Cross(Vector3.up, f),
				force = load,
				forwardSlip = forwardSlip,
				sidewaysSlip = sidewaysSlip,
			};
			return true;
		}
	}
}
