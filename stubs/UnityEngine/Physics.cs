// Stand-in for the Unity engine's 2D physics (Box2D): axis-aligned boxes, gravity, resting, contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public float gravityScale = 1f;
		public bool isKinematic;
		internal float m_speed;
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;
		internal float m_minX, m_maxX, m_minY, m_maxY;

		internal float centerX
		{
			get { return (m_minX + m_maxX) * 0.5f; }
		}

		internal float centerY
		{
			get { return (m_minY + m_maxY) * 0.5f; }
		}

		// width and height swap when the object stands at 90 or 270 degrees
		internal void measure()
		{
			Vector3 position = transform.position;
			Vector3 scale = transform.lossyScale;
			bool turned = Math.Abs(Math.Round(transform.localRotation.eulerAngles.z / 90f)) % 2 == 1;
			float width2 = (turned ? size.y * scale.y : size.x * scale.x) * 0.5f;
			float height2 = (turned ? size.x * scale.x : size.y * scale.y) * 0.5f;
			float x = position.x + offset.x * scale.x;
			float y = position.y + offset.y * scale.y;
			m_minX = x - width2;
			m_maxX = x + width2;
			m_minY = y - height2;
			m_maxY = y + height2;
		}

		internal bool overlaps(BoxCollider2D a_other, float a_margin)
		{
			return m_minX < a_other.m_maxX + a_margin && m_maxX > a_other.m_minX - a_margin
				&& m_minY < a_other.m_maxY + a_margin && m_maxY > a_other.m_minY - a_margin;
		}
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public static class Physics2D
	{
		private const float CONTACT_MARGIN = 0.001f;

		public static Vector2 gravity = new Vector2(0f, -9.81f);
		private static bool[,] m_ignored = new bool[32, 32];
		private static HashSet<(BoxCollider2D, BoxCollider2D)> m_contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		public static void IgnoreLayerCollision(int a_layer1, int a_layer2, bool a_ignore = true)
		{
			m_ignored[a_layer1, a_layer2] = a_ignore;
			m_ignored[a_layer2, a_layer1] = a_ignore;
		}

		internal static void reset()
		{
			m_contacts.Clear();
		}

		private static bool collides(BoxCollider2D a_a, BoxCollider2D a_b)
		{
			return a_a.gameObject != a_b.gameObject && !m_ignored[a_a.gameObject.layer, a_b.gameObject.layer];
		}

		private static bool moving(Rigidbody2D a_body)
		{
			return a_body != null && !a_body.isKinematic;
		}

		internal static void step(float a_deltaTime)
		{
			List<BoxCollider2D> colliders = new List<BoxCollider2D>();
			foreach (GameObject go in Engine.m_objects) {
				// Only the first BoxCollider2D of each object takes part, while Unity uses every
				// collider on it.
				BoxCollider2D collider = go.GetComponent<BoxCollider2D>();
				if (collider != null && collider.enabled && go.activeInHierarchy) {
					collider.measure();
					colliders.Add(collider);
				}
			}
			List<bool> moves = colliders.ConvertAll(c => moving(c.GetComponent<Rigidbody2D>()));
			List<BoxCollider2D> falling = new List<BoxCollider2D>();
			for (int i = 0; i < colliders.Count; i++) {
				if (moves[i] && colliders[i].GetComponent<Rigidbody2D>().gravityScale > 0) {
					falling.Add(colliders[i]);
				}
			}
			falling.Sort((a, b) => a.m_minY.CompareTo(b.m_minY));
			foreach (BoxCollider2D box in falling) {
				fall(box, box.GetComponent<Rigidbody2D>(), colliders, a_deltaTime);
			}

			HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					BoxCollider2D a = colliders[i];
					BoxCollider2D b = colliders[j];
					if ((moves[i] || moves[j]) && collides(a, b) && a.overlaps(b, CONTACT_MARGIN)) {
						contacts.Add((a, b));
					}
				}
			}
			HashSet<(BoxCollider2D, BoxCollider2D)> previous = m_contacts;
			m_contacts = contacts;
			// Only OnCollisionEnter2D is sent here; OnCollisionStay2D and OnCollisionExit2D, which
			// Unity also sends, never are.
			foreach ((BoxCollider2D a, BoxCollider2D b) in contacts) {
				if (!previous.Contains((a, b))) {
					Engine.sendTo(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
					Engine.sendTo(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
				}
			}
		}

		// falls, then rests on what is under it while its centre is above that, else slides off
		private static void fall(BoxCollider2D a_box, Rigidbody2D a_body, List<BoxCollider2D> a_colliders, float a_deltaTime)
		{
			// Bodies move only down under gravity plus the slide-off step, and Rigidbody2D has no
			// velocity to set, unlike Unity's bodies, which also move sideways under forces.
			a_body.m_speed += gravity.y * a_body.gravityScale * a_deltaTime;
			float dy = a_body.m_speed * a_deltaTime;
			float dx = 0f;
			a_box.m_minY += dy;
			a_box.m_maxY += dy;

			float top = float.MinValue;
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			foreach (BoxCollider2D other in a_colliders) {
				if (collides(a_box, other) && other.centerY < a_box.centerY && a_box.overlaps(other, -CONTACT_MARGIN)) {
					minX = Math.Min(minX, other.m_minX);
					maxX = Math.Max(maxX, other.m_maxX);
					if (a_box.centerX >= other.m_minX && a_box.centerX <= other.m_maxX) {
						top = Math.Max(top, other.m_maxY);
					}
				}
			}
			if (top > float.MinValue) {
				dy += top - a_box.m_minY;
				a_body.m_speed = 0f;
			} else if (minX < float.MaxValue) {
				dx = a_box.centerX > maxX ? maxX - a_box.m_minX : minX - a_box.m_maxX;
			}
			Transform transform = a_box.transform;
			transform.position = transform.position + new Vector3(dx, dy, 0f);
			a_box.measure();
		}
	}
}
