// Stand-in for UnityEngine: a body whose velocities the engine's loop integrates into its transform (no contacts).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// Zero, the transform's origin, until set; Unity computes it from the colliders unless
		/// set.
		/// </summary>
		public Vector3 centerOfMass;
		bool sleeping;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value) constraints |= RigidbodyConstraints.FreezeRotation;
				else constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}

		/// <summary>
		/// Reads and writes the transform at once; Unity passes a position or rotation set here to
		/// the transform only after the next physics step.
		/// </summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		/// <summary>
		/// Moves at once; in Unity MovePosition and MoveRotation act in the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		// How much a force of mode changes a velocity over the next physics step.
		Vector3 Change(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return force * Time.fixedDeltaTime / mass;
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				case ForceMode.Impulse: return force / mass;
				default: return force;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			// Velocity changes at once; Unity applies added forces in the next physics step, so
			// velocity read right after the call is unchanged there.
			velocity += Change(force, mode);
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }

		// Torques act on a unit inertia scaled by mass: there is no inertia tensor here.
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			angularVelocity += Change(torque, mode);
		}
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		// Pushes away from position, fading to nothing at radius (radius 0: no fading); upwardsModifier lowers the centre.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 centre = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 delta = worldCenterOfMass - centre;
			float dist = delta.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = dist > 1e-5f ? delta / dist : Vector3.up;
			AddForce(dir * explosionForce * scale, mode);
		}

		// Called by Engine.Step after FixedUpdate: gravity, constant forces, drag, constraints, then the move.
		internal static void StepAll(float dt)
		{
			// The live bodies on active objects (copies made by Instantiate included; destroyed ones left out).
			foreach (Rigidbody rb in (Rigidbody[])Object.FindObjectsOfType(typeof(Rigidbody)))
				if (rb != null && !rb.isKinematic && !rb.sleeping)
					rb.Integrate(dt);
		}

		void Integrate(float dt)
		{
			if (useGravity)
				velocity += Physics.gravity * dt;
			ConstantForce cf = GetComponent<ConstantForce>();
			if (cf != null && cf.enabled)
			{
				velocity += (cf.force + transform.TransformDirection(cf.relativeForce)) * dt / mass;
				angularVelocity += (cf.torque + transform.TransformDirection(cf.relativeTorque)) * dt / mass;
			}
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity = Vector3.ClampMagnitude(angularVelocity * Mathf.Clamp01(1f - angularDrag * dt), maxAngularVelocity);
			for (int i = 0; i < 3; i++)
			{
				if (((int)constraints & (2 << i)) != 0) velocity[i] = 0f;
				if (((int)constraints & (16 << i)) != 0) angularVelocity[i] = 0f;
			}
			transform.position += velocity * dt;
			float speed = angularVelocity.magnitude;
			if (speed > 1e-6f)
				transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}
}
