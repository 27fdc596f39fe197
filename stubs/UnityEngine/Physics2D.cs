// Stand-in for the Unity engine (UnityEngine): 2D physics with axis-aligned boxes. Dynamic bodies
// fall, land on solid boxes and are stopped by their sides; triggers send OnTriggerEnter2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }

        // ForceMode2D.Force on a body of mass 1: the force acts for one physics step.
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        public override Bounds bounds => new Bounds(transform.position, new Vector3(size.x, size.y, 0f));
    }

    public static class Physics2D
    {
        private const float Skin = 0.0001f;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Live().FindAll(c =>
            {
                Bounds b = c.bounds;
                float dx = point.x - System.Math.Clamp(point.x, b.min.x, b.max.x);
                float dy = point.y - System.Math.Clamp(point.y, b.min.y, b.max.y);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        private static List<Collider2D> Live() => colliders.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);

        internal static void Step()
        {
            // Each live collider with its rigidbody, found once a step.
            Dictionary<Collider2D, Rigidbody2D> live = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D collider in Live()) live[collider] = collider.attachedRigidbody;
            foreach (Rigidbody2D body in bodies)
            {
                Collider2D own = body.GetComponent<Collider2D>();
                // Kinematic bodies are not moved here at all, and a body is moved only if a
                // collider sits on its own object. In Unity a kinematic body still moves by its
                // velocity, just without gravity or forces, and colliders on child objects also
                // count for the body.
                if (body.isKinematic || own == null || !body.gameObject.activeInHierarchy) continue;
                body.velocity += gravity * (body.gravityScale * Time.fixedDeltaTime);
                Move(body, own, live, 0);
                Move(body, own, live, 1);
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach ((Collider2D a, Rigidbody2D body) in live)
            {
                if (body == null) continue;
                foreach ((Collider2D b, Rigidbody2D other) in live)
                {
                    // Only entry is reported in this stub: no OnTriggerStay2D, OnTriggerExit2D or
                    // collision messages are ever sent, while Unity sends all of these.
                    if ((a.isTrigger || b.isTrigger) && other != body && !now.Contains((b, a)) && Overlap(a.bounds, b.bounds))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
                        {
                            Enter(a, b);
                            Enter(b, a);
                        }
                    }
                }
            }
            touching = now;
        }

        // Moves the body along one axis (0 is x, 1 is y) over the whole step, stopping it at the first
        // face of a solid box on its way.
        private static void Move(Rigidbody2D body, Collider2D own, Dictionary<Collider2D, Rigidbody2D> live, int axis)
        {
            int other = 1 - axis;
            float speed = axis == 0 ? body.velocity.x : body.velocity.y;
            float delta = speed * Time.fixedDeltaTime;
            Bounds b = own.bounds;
            foreach ((Collider2D solid, Rigidbody2D solidBody) in live)
            {
                Bounds s = solid.bounds;
                if (solid.isTrigger || solidBody == body || delta == 0f
                    || b.max[other] <= s.min[other] + Skin || b.min[other] >= s.max[other] - Skin) continue;
                float gap = delta > 0f ? s.min[axis] - b.max[axis] : b.min[axis] - s.max[axis];
                if (gap >= -Skin && gap < System.Math.Abs(delta))
                {
                    delta = System.Math.Sign(delta) * System.Math.Max(gap, 0f);
                    speed = 0f;
                }
            }
            Vector3 step = axis == 0 ? new Vector3(delta, 0f, 0f) : new Vector3(0f, delta, 0f);
            body.transform.position = body.transform.position + step;
            body.velocity = axis == 0 ? new Vector2(speed, body.velocity.y) : new Vector2(body.velocity.x, speed);
        }

        private static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        // As in Unity, the message goes to the collider's object and to its rigidbody's object.
        private static void Enter(Collider2D collider, Collider2D other)
        {
            Tell(collider.gameObject, other);
            Rigidbody2D body = collider.attachedRigidbody;
            if (body != null && body.gameObject != collider.gameObject) Tell(body.gameObject, other);
        }

        private static void Tell(GameObject target, Collider2D other)
        {
            foreach (Component component in target.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && target.activeInHierarchy) Loop.Send(behaviour, "OnTriggerEnter2D", other);
            }
        }
    }
}
