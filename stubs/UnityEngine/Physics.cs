// Stand-in for the Unity engine's physics (Unity can't be had here): every collider is an axis-aligned box
// in world space (rotation is ignored), enough for a 2D platformer's moves, triggers, bodies and rays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// Colliders other than boxes and character controllers are a zero-size point at the
		/// position here, while Unity gives each shape its real extent.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, new Vector3(0.0f, 0.0f, 0.0f)); } }

		internal bool Active { get { return enabled && Running; } }
		internal bool Solid { get { return Active && !isTrigger; } }
		internal bool HasBody { get { return GetComponent<Rigidbody>() != null || this is CharacterController; } }

		// The box scaled by the object's scale, centred on its position
		protected Bounds Box(Vector3 center, Vector3 size)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 s = Vector3.Scale(size, scale);
			return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0.0f, 0.0f, 0.0f);
		public Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);

		public override Bounds bounds { get { return Box(center, size); } }
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public float height = 2.0f;
		public float radius = 0.5f;
		public Vector3 center = new Vector3(0.0f, 0.0f, 0.0f);
		public bool isGrounded { get; private set; }

		public override Bounds bounds { get { return Box(center, new Vector3(2.0f * radius, height, 2.0f * radius)); } }

		// Moves axis by axis, stopping at the face of the nearest solid colliders in the way, each of which gets its hit;
		// grounded when this move touched the ground
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			isGrounded = false;
			for(int axis = 0; axis < 3; axis++)
			{
				float d = motion[axis];
				if(d == 0.0f) continue;
				Bounds box = bounds;
				List<Collider> hits = new List<Collider>();
				foreach(Collider other in Physics.Colliders())
				{
					if(!other.Solid || other.gameObject == gameObject || !Physics.LayersCollide(gameObject, other.gameObject)) continue;
					Bounds ob = other.bounds;
					if(!Physics.Overlap(box, ob, axis, Physics.Tolerance)) continue;
					float gap = d > 0.0f ? ob.min[axis] - box.max[axis] : ob.max[axis] - box.min[axis];
					if(!(d > 0.0f ? gap >= -Physics.Tolerance : gap <= Physics.Tolerance)) continue;
					float stop = d > 0.0f ? Math.Max(gap, 0.0f) : Math.Min(gap, 0.0f);
					if(hits.Count > 0 && Math.Abs(stop - d) <= Physics.Tolerance)
					{
						hits.Add(other);
					}
					else if(Math.Abs(stop) < Math.Abs(d))
					{
						d = stop;
						hits.Clear();
						hits.Add(other);
					}
				}
				Vector3 pos = transform.position;
				pos[axis] += d;
				transform.position = pos;
				if(hits.Count > 0)
				{
					bool below = axis == 1 && motion.y < 0.0f;
					flags |= axis != 1 ? CollisionFlags.Sides : (below ? CollisionFlags.Below : CollisionFlags.Above);
					isGrounded |= below;
					Vector3 normal = new Vector3(0.0f, 0.0f, 0.0f);
					normal[axis] = motion[axis] > 0.0f ? -1.0f : 1.0f;
					foreach(Collider hit in hits)
					{
						ControllerColliderHit info = new ControllerColliderHit { collider = hit, gameObject = hit.gameObject, normal = normal };
						Engine.Send(gameObject, "OnControllerColliderHit", new object[] { info });
					}
				}
			}
			return flags;
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public GameObject gameObject;
		public Vector3 normal;
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126,
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		[NonSerialized] internal List<Collider> contacts = new List<Collider>();

		/// <summary>
		/// The position is set at once here, while Unity moves the body during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
	}

	public struct LayerMask
	{
		internal static Dictionary<int, string> names = new Dictionary<int, string>
		{
			{ 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" },
		};

		/// <summary>
		/// Only the four built-in names listed are known, so a layer named in a project's settings
		/// gives -1 here, where Unity returns its index.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			foreach(KeyValuePair<int, string> pair in names)
			{
				if(pair.Value == layerName) return pair.Key;
			}
			return -1;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		internal const float Tolerance = 0.001f;

		public static Vector3 gravity = new Vector3(0.0f, -9.81f, 0.0f);

		private static HashSet<long> ignoredLayers = new HashSet<long>();
		private static HashSet<Tuple<Collider, Collider>> triggerPairs = new HashSet<Tuple<Collider, Collider>>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			foreach(long key in new long[] { layer1 * 32L + layer2, layer2 * 32L + layer1 })
			{
				if(ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
			}
		}

		internal static bool LayersCollide(GameObject a, GameObject b)
		{
			return !ignoredLayers.Contains(a.layer * 32L + b.layer);
		}

		internal static void Clear()
		{
			triggerPairs.Clear();
		}

		internal static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach(Component c in Engine.Components())
			{
				Collider col = c as Collider;
				if(col != null && col.Active) list.Add(col);
			}
			return list;
		}

		// Whether two boxes overlap by more than the tolerance on every axis but the one given (-1: on all)
		internal static bool Overlap(Bounds a, Bounds b, int skipAxis, float tolerance)
		{
			for(int k = 0; k < 3; k++)
			{
				if(k == skipAxis) continue;
				if(!(a.min[k] < b.max[k] - tolerance && a.max[k] > b.min[k] + tolerance)) return false;
			}
			return true;
		}

		// One physics step: the bodies fall and are pushed out of what they hit, then the triggers are told
		internal static void Step(float dt)
		{
			List<Collider> colliders = Colliders();
			foreach(Component c in Engine.Components())
			{
				Rigidbody body = c as Rigidbody;
				if(body != null && body.Running && !body.isKinematic) StepBody(body, colliders, dt);
			}
			StepTriggers(Colliders());
		}

		private static void StepBody(Rigidbody body, List<Collider> colliders, float dt)
		{
			int frozen = (int)(body.constraints & RigidbodyConstraints.FreezePosition);
			if(frozen == (int)RigidbodyConstraints.FreezePosition) return;
			if(body.useGravity) body.velocity += dt * gravity;
			for(int axis = 0; axis < 3; axis++)
			{
				if((frozen & (2 << axis)) != 0)
				{
					Vector3 v = body.velocity;
					v[axis] = 0.0f;
					body.velocity = v;
				}
			}
			body.transform.position += dt * body.velocity;

			List<Collider> touching = new List<Collider>();
			Collider own = body.collider;
			if(own == null || !own.Solid) return;
			foreach(Collider other in colliders)
			{
				if(!other.Solid || other.gameObject == body.gameObject || !LayersCollide(body.gameObject, other.gameObject)) continue;
				Bounds a = own.bounds, b = other.bounds;
				if(!Overlap(a, b, -1, Tolerance)) continue;

				// Out along the shortest way
				int bestAxis = 0;
				float bestPush = float.MaxValue;
				for(int k = 0; k < 3; k++)
				{
					float up = b.max[k] - a.min[k], down = b.min[k] - a.max[k];
					float push = up < -down ? up : down;
					if(Math.Abs(push) < Math.Abs(bestPush))
					{
						bestPush = push;
						bestAxis = k;
					}
				}
				Vector3 pos = body.transform.position;
				pos[bestAxis] += bestPush;
				body.transform.position = pos;
				Vector3 vel = body.velocity;
				vel[bestAxis] = 0.0f;
				body.velocity = vel;

				touching.Add(other);
				if(!body.contacts.Contains(other))
				{
					Vector3 normal = new Vector3(0.0f, 0.0f, 0.0f);
					normal[bestAxis] = Math.Sign(bestPush);
					ContactPoint contact = new ContactPoint { normal = normal };
					Collision collision = new Collision { contacts = new ContactPoint[] { contact } };
					// Only the body's own object gets OnCollisionEnter here, and OnCollisionStay
					// and OnCollisionExit are never sent, whereas Unity tells both objects and
					// sends all three.
					Engine.Send(body.gameObject, "OnCollisionEnter", new object[] { collision });
				}
			}
			body.contacts = touching;
		}

		private static void StepTriggers(List<Collider> colliders)
		{
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for(int i = 0; i < colliders.Count; i++)
			{
				for(int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if(a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !(a.HasBody || b.HasBody)) continue;
					if(!LayersCollide(a.gameObject, b.gameObject)) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					bool was = triggerPairs.Contains(pair);
					if(Overlap(a.bounds, b.bounds, -1, 0.0f))
					{
						now.Add(pair);
						Tell(a, b, was ? "OnTriggerStay" : "OnTriggerEnter");
					}
					else if(was)
					{
						Tell(a, b, "OnTriggerExit");
					}
				}
			}
			triggerPairs = now;
		}

		private static void Tell(Collider a, Collider b, string message)
		{
			Engine.Send(a.gameObject, message, new object[] { b });
			Engine.Send(b.gameObject, message, new object[] { a });
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		// The nearest collider within the distance, leaving out those that hold the origin
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			direction.Normalize();
			float nearest = distance;
			bool found = false;
			foreach(Collider c in Colliders())
			{
				if((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float tEnter = 0.0f, tExit = float.MaxValue;
				int enterAxis = -1;
				for(int k = 0; k < 3 && tEnter <= tExit; k++)
				{
					if(direction[k] == 0.0f)
					{
						if(origin[k] <= b.min[k] || origin[k] >= b.max[k]) tExit = -1.0f;
						continue;
					}
					float t1 = (b.min[k] - origin[k]) / direction[k], t2 = (b.max[k] - origin[k]) / direction[k];
					if(t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if(t1 > tEnter) { tEnter = t1; enterAxis = k; }
					tExit = Math.Min(tExit, t2);
				}
				if(enterAxis < 0 || tEnter > tExit || tEnter > nearest) continue;
				nearest = tEnter;
				found = true;
				Vector3 normal = new Vector3(0.0f, 0.0f, 0.0f);
				normal[enterAxis] = direction[enterAxis] > 0.0f ? -1.0f : 1.0f;
				hitInfo = new RaycastHit { collider = c, point = origin + tEnter * direction, normal = normal, distance = tEnter };
			}
			return found;
		}
	}
}
