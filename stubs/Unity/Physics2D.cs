// Stand-in for Unity's 2D physics, plain: axis-aligned boxes, bodies moved by velocity and gravity and pushed
// out of static boxes, contact and trigger messages, and raycasts against the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
		internal virtual Rect bounds => new Rect();
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;
		internal override Rect bounds
		{
			get
			{
				Vector2 centre = (Vector2)transform.position + offset;
				return new Rect(centre.x - size.x / 2, centre.y - size.y / 2, size.x, size.y);
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1, mass = 1;
		internal Vector2 force;
		internal HashSet<Collider2D> contacts = new HashSet<Collider2D>(), triggers = new HashSet<Collider2D>();
		public void AddForce(Vector2 f) { force += f; }

		internal override Component Copy()
		{
			var copy = (Rigidbody2D)base.Copy();
			copy.contacts = new HashSet<Collider2D>();
			copy.triggers = new HashSet<Collider2D>();
			return copy;
		}
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		const float Touching = 0.01f, Slack = 0.001f;

		static List<Collider2D> Colliders() => Engine.objects.Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

		static float Overlap(float aMin, float aMax, float bMin, float bMax) => Math.Min(aMax, bMax) - Math.Max(aMin, bMin);

		/// <summary>
		/// Colliders that contain the origin and trigger colliders are both skipped here, unlike
		/// Unity, whose default settings let raycasts hit both.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			var hit = new RaycastHit2D();
			direction = direction / direction.magnitude;
			foreach (var c in Colliders().Where(c => !c.isTrigger))
			{
				var r = c.bounds;
				if (origin.x > r.xMin && origin.x < r.xMax && origin.y > r.yMin && origin.y < r.yMax) continue;
				float near = 0, far = distance;
				if (!Slab(origin.x, direction.x, r.xMin, r.xMax, ref near, ref far) || !Slab(origin.y, direction.y, r.yMin, r.yMax, ref near, ref far)) continue;
				if (hit.collider is null || near < hit.distance)
					hit = new RaycastHit2D { collider = c, distance = near, point = origin + direction * near };
			}
			return hit;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}

		// One fixed step: forces and gravity, then the move along x and along y, each pushed out of the static
		// boxes it runs into, then the contact and trigger messages for what began or ended.
		internal static void Step(float dt)
		{
			var colliders = Colliders();
			// Bodies are pushed out only of colliders without a Rigidbody2D, so two bodies pass
			// through each other in this stub, unlike Unity, which resolves collisions between
			// bodies too.
			var solid = colliders.Where(c => !c.isTrigger && c.attachedRigidbody is null).ToList();
			foreach (var body in colliders.Select(c => c.attachedRigidbody).Where(b => b is not null).Distinct().ToList())
			{
				if (body.destroyed || !body.gameObject.activeInHierarchy) continue;
				body.velocity += body.force / body.mass * dt + gravity * body.gravityScale * dt;
				body.force = Vector2.zero;
				var own = body.GetComponents<Collider2D>().Where(c => c.enabled).ToList();
				var mine = own.Where(c => !c.isTrigger).ToList();
				var before = mine.Select(c => c.bounds).ToList();
				body.transform.position += new Vector3(body.velocity.x * dt, 0, 0);
				for (int i = 0; i < before.Count; i++)
					foreach (var s in solid)
					{
						Rect a = mine[i].bounds, b = s.bounds;
						if (Overlap(a.xMin, a.xMax, b.xMin, b.xMax) > 0 && Overlap(a.yMin, a.yMax, b.yMin, b.yMax) > Slack
							&& Overlap(before[i].xMin, before[i].xMax, b.xMin, b.xMax) <= Slack)
						{
							body.transform.position += new Vector3(body.velocity.x > 0 ? b.xMin - a.xMax : b.xMax - a.xMin, 0, 0);
							body.velocity.x = 0;
						}
					}
				body.transform.position += new Vector3(0, body.velocity.y * dt, 0);
				foreach (var c in mine)
					foreach (var s in solid)
					{
						Rect a = c.bounds, b = s.bounds;
						if (Overlap(a.xMin, a.xMax, b.xMin, b.xMax) <= Slack || Overlap(a.yMin, a.yMax, b.yMin, b.yMax) <= 0) continue;
						bool above = a.y + a.height / 2 > b.y + b.height / 2;
						body.transform.position += new Vector3(0, above ? b.yMax - a.yMin : b.yMin - a.yMax, 0);
						if (above ? body.velocity.y < 0 : body.velocity.y > 0) body.velocity.y = 0;
					}
				var contacts = new HashSet<Collider2D>();
				var triggers = new HashSet<Collider2D>();
				foreach (var c in own)
					foreach (var s in colliders.Where(s => s.attachedRigidbody != body))
					{
						Rect a = c.bounds, b = s.bounds;
						float ox = Overlap(a.xMin, a.xMax, b.xMin, b.xMax), oy = Overlap(a.yMin, a.yMax, b.yMin, b.yMax);
						if (c.isTrigger || s.isTrigger) { if (ox > 0 && oy > 0) triggers.Add(s); }
						else if (ox > -Touching && oy > -Touching && (ox > 0 || oy > 0)) contacts.Add(s);
					}
				Notify(body, body.contacts, contacts, false);
				Notify(body, body.triggers, triggers, true);
			}
		}

		static void Notify(Rigidbody2D body, HashSet<Collider2D> previous, HashSet<Collider2D> now, bool trigger)
		{
			// The other side is told about the body's first Collider2D whichever of its colliders
			// touched, while Unity passes the collider actually involved.
			var own = body.GetComponent<Collider2D>();
			var began = now.Where(c => !previous.Contains(c)).ToList();
			var ended = previous.Where(c => !now.Contains(c)).ToList();
			previous.Clear();
			previous.UnionWith(now);
			foreach (var other in began)
			{
				if (trigger)
				{
					SendAll(body.gameObject, "OnTriggerEnter2D", other);
					SendAll(other.gameObject, "OnTriggerEnter2D", own);
				}
				else
				{
					SendAll(body.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other });
					SendAll(other.gameObject, "OnCollisionEnter2D", new Collision2D { collider = own });
				}
			}
			// No OnTriggerExit2D is sent when a trigger overlap ends, unlike Unity, which sends
			// it.
			if (!trigger)
				foreach (var other in ended.Where(c => !c.destroyed))
				{
					SendAll(body.gameObject, "OnCollisionExit2D", new Collision2D { collider = other });
					SendAll(other.gameObject, "OnCollisionExit2D", new Collision2D { collider = own });
				}
		}

		static void SendAll(GameObject go, string message, object arg)
		{
			if (go.destroyed) return;
			foreach (var c in go.components.ToList()) Engine.Send(c, message, arg);
		}
	}
}
