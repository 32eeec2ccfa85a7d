// Engine stand-in (UnityEngine): Rigidbody moving in the horizontal plane, driven by forces and its wheels, written from this game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7f;
		public bool isKinematic { get; set; }
		public Vector3 centerOfMass { get; set; }
		Vector3 pendingVelocity, pendingSpin;
		Vector3? moveTo;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		// As in Unity, the move happens in the next physics step.
		public void MovePosition(Vector3 position) { moveTo = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		// Forces are gathered and applied at the next fixed step; only their horizontal part (and a torque's y) counts.
		static Vector3 Change(Vector3 amount, ForceMode mode, float inertia)
		{
			float dt = Time.fixedDeltaTime, m = Math.Max(inertia, 1e-6f);
			switch (mode)
			{
				case ForceMode.Force: return amount * (dt / m);
				case ForceMode.Acceleration: return amount * dt;
				case ForceMode.Impulse: return amount / m;
				default: return amount;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Vector3 v = Change(force, mode, mass); v.y = 0f; pendingVelocity += v; }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { pendingSpin += new Vector3(0f, Change(torque, mode, mass).y, 0f); }
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
		}

		static Vector3 Flat(Vector3 v) { v.y = 0f; return v; }
		// An enabled NavMeshAgent on the object moves it: the body takes the agent's velocity, and forces meanwhile come to nothing.
		internal void Hold(Vector3 agentVelocity) { velocity = agentVelocity; pendingVelocity = pendingSpin = Vector3.zero; }

		// One fixed step: forces, then the wheels (drive, brakes, steering, side grip) or, with none on the ground, contact friction, drag, and the move.
		internal void Step(float dt, List<WheelCollider> wheels, Func<bool> onGround)
		{
			Vector3 v = velocity + pendingVelocity, w = angularVelocity + pendingSpin;
			pendingVelocity = pendingSpin = Vector3.zero;
			if (moveTo.HasValue) { transform.position = moveTo.Value; moveTo = null; }
			if (isKinematic) { UpdateWheels(wheels, Vector3.zero); return; }
			Vector3 fwd = Flat(transform.forward).normalized;
			if (wheels != null && wheels.Count > 0)
			{
				float m = Math.Max(mass, 1e-6f), brake = 0f, side = 0f, grip = 0f, tanSteer = 0f, steeredZ = 0f, otherZ = 0f;
				int steered = 0;
				foreach (WheelCollider wc in wheels)
				{
					float r = Math.Max(wc.radius, 1e-3f);
					v += wc.RollDirection * (wc.motorTorque / r / m * dt);
					brake += Math.Abs(wc.brakeTorque) / r / m * dt;
					side += wc.sidewaysFriction.stiffness;
					grip += Math.Abs(wc.sidewaysFriction.extremumValue * wc.sidewaysFriction.stiffness) / m;
					float z = Vector3.Dot(wc.WorldCenter - transform.position, fwd);
					if (Math.Abs(wc.steerAngle) > 0.01f) { steered++; tanSteer += Mathf.Tan(wc.steerAngle * Mathf.Deg2Rad); steeredZ += z; }
					else otherZ += z;
				}
				float along = Vector3.Dot(v, fwd);
				v -= fwd * (Math.Sign(along) * Math.Min(Math.Abs(along), brake));
				along = Vector3.Dot(v, fwd);
				Vector3 lateral = Flat(v) - fwd * along;
				v -= lateral * Mathf.Clamp01(side / wheels.Count * 250f * dt);
				float wheelbase = steered > 0 && steered < wheels.Count ? Math.Abs(steeredZ / steered - otherZ / (wheels.Count - steered)) : 0f;
				if (wheelbase < 0.5f) wheelbase = 2.5f;
				// Yaw rate of a car turning with its wheels, no more than the side grip (friction value times stiffness, per wheel) can hold.
				float turn = steered > 0 ? along * tanSteer / steered / wheelbase : 0f, most = grip / Math.Max(Math.Abs(along), 0.1f);
				w = new Vector3(0f, Mathf.Clamp(turn, -most, most), 0f);
			}
			else if (onGround())
			{
				// The default material's friction (0.6) slows the flat speed and the turn, never past zero.
				float slow = 0.6f * gravity * dt, speed = Flat(v).magnitude;
				if (speed > 0f) v -= Flat(v) * (Math.Min(speed, slow) / speed);
				w.y -= Math.Sign(w.y) * Math.Min(Math.Abs(w.y), slow);
			}
			v *= Math.Max(0f, 1f - drag * dt);
			w *= Math.Max(0f, 1f - angularDrag * dt);
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			float yaw = w.y * dt * Mathf.Rad2Deg;
			if (yaw != 0f)
			{
				Quaternion spin = Quaternion.AngleAxis(yaw, Vector3.up);
				transform.rotation = spin * transform.rotation;
				if (wheels != null && wheels.Count > 0) v = spin * v;
			}
			velocity = v; angularVelocity = w;
			transform.position += Flat(v) * dt;
			UpdateWheels(wheels, v);
		}

		// rpm follows the body's speed along each wheel; slips are small values from the torques and the side motion.
		void UpdateWheels(List<WheelCollider> wheels, Vector3 v)
		{
			if (wheels == null) return;
			foreach (WheelCollider wc in wheels)
			{
				Vector3 roll = wc.RollDirection;
				float r = Math.Max(wc.radius, 1e-3f), along = Vector3.Dot(v, roll);
				wc.rpm = along / (2f * Mathf.PI * r) * 60f;
				wc.load = mass * gravity / wheels.Count;
				float grip = Math.Max(1f, wc.forwardFriction.extremumValue * Math.Max(wc.forwardFriction.stiffness, 0.01f));
				wc.forwardSlip = Mathf.Clamp((wc.motorTorque - Math.Sign(along) * wc.brakeTorque) / r / grip, -1f, 1f);
				Vector3 pointVelocity = Flat(v) + Vector3.Cross(angularVelocity, wc.WorldCenter - transform.position);
				wc.sidewaysSlip = Vector3.Dot(pointVelocity, Vector3.Cross(Vector3.up, Quaternion.AngleAxis(wc.steerAngle, Vector3.up) * roll));
			}
		}
		static float gravity { get { return Physics.gravity.magnitude; } }
	}
}
