// Stand-in for the engine's 2D physics, plain: box and circle colliders, overlap queries by layer mask, trigger enter/exit, Rigidbody2D forces with damping and no gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>
        /// Unlike Unity, collider shapes here ignore the transform's rotation and scale: a box
        /// stays axis-aligned at size / 2, and a circle keeps its radius.
        /// </summary>
        internal Vector2 Center { get { return (Vector2)transform.position + offset; } }
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
        internal virtual float Radius { get { return -1f; } }

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        internal bool Overlaps(Collider2D other)
        {
            if (Radius >= 0 && other.Radius >= 0)
                return Vector2.Distance(Center, other.Center) <= Radius + other.Radius;
            if (Radius >= 0) return other.Overlaps(this);
            if (other.Radius >= 0) return BoxCircle(Center, HalfSize, other.Center, other.Radius);
            return Math.Abs(Center.x - other.Center.x) <= HalfSize.x + other.HalfSize.x
                && Math.Abs(Center.y - other.Center.y) <= HalfSize.y + other.HalfSize.y;
        }

        internal static bool BoxCircle(Vector2 c, Vector2 half, Vector2 p, float r)
        {
            float dx = Math.Max(Math.Abs(p.x - c.x) - half.x, 0), dy = Math.Max(Math.Abs(p.y - c.y) - half.y, 0);
            return dx * dx + dy * dy <= r * r;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { return size / 2; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius { get { return radius; } }
    }

    public sealed class Rigidbody2D : Component
    {
        public float mass = 1f;
        /// <summary>Linear damping; the stand-in has no gravity, so damping is what brings bodies to rest.</summary>
        public float drag = 2f;
        public bool isKinematic;

        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force)
        {
            if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        /// <summary>The project's layer collision matrix: pairs of layers that never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add(layer1 < layer2 ? (layer1, layer2) : (layer2, layer1));
        }

        static bool Ignored(int a, int b) { return ignored.Contains(a < b ? (a, b) : (b, a)); }

        static IEnumerable<Collider2D> Live(int layerMask)
        {
            return Host.Engine.All().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int n = 0;
            foreach (var c in Live(layerMask))
            {
                if (n >= results.Length) break;
                bool hit = c.Radius >= 0 ? Vector2.Distance(c.Center, point) <= c.Radius + radius : Collider2D.BoxCircle(c.Center, c.HalfSize, point, radius);
                if (hit) results[n++] = c;
            }
            return n;
        }

        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask)
        {
            var center = (pointA + pointB) / 2;
            var half = new Vector2(Math.Abs(pointA.x - pointB.x) / 2, Math.Abs(pointA.y - pointB.y) / 2);
            int n = 0;
            foreach (var c in Live(layerMask))
            {
                if (n >= results.Length) break;
                bool hit = c.Radius >= 0 ? Collider2D.BoxCircle(center, half, c.Center, c.Radius)
                    : Math.Abs(center.x - c.Center.x) <= half.x + c.HalfSize.x && Math.Abs(center.y - c.Center.y) <= half.y + c.HalfSize.y;
                if (hit) results[n++] = c;
            }
            return n;
        }

        /// <summary>One physics step: moves bodies, then sends OnTriggerEnter2D/OnTriggerExit2D for pairs that began or ended touching.</summary>
        internal static void Step(float dt)
        {
            var all = Host.Engine.All().Where(g => g.activeInHierarchy).ToList();
            foreach (var g in all)
                foreach (var body in g.components.OfType<Rigidbody2D>())
                {
                    if (body.velocity == Vector2.zero) continue;
                    body.transform.position += (Vector3)(body.velocity * dt);
                    body.velocity = body.velocity * (1f / (1f + dt * body.drag));
                    if (body.velocity.magnitude < 0.01f) body.velocity = Vector2.zero;
                }
            var live = all.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled)
                .Select(c => (collider: c, body: c.gameObject.GetComponentInParent<Rigidbody2D>())).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (a, bodyA) = live[i];
                    var (b, bodyB) = live[j];
                    // Colliders of one body never trigger each other; a pair needs a body on one side.
                    if (a.gameObject == b.gameObject || (bodyA != null && bodyA == bodyB) || (bodyA == null && bodyB == null)
                        || Ignored(a.gameObject.layer, b.gameObject.layer) || !a.Overlaps(b)) continue;
                    // Unity sends trigger messages only when a collider is a trigger, and
                    // otherwise collides with OnCollisionEnter2D; here there is no isTrigger, so
                    // every overlapping pair that passes these checks gets OnTriggerEnter2D, and
                    // bodies pass through each other.
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                touching.Remove(pair);
                Send(pair.Item1, pair.Item2, "OnTriggerExit2D");
                Send(pair.Item2, pair.Item1, "OnTriggerExit2D");
            }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (!pair.Item1.Live || !pair.Item2.Live) continue;
                touching.Add(pair);
                Send(pair.Item1, pair.Item2, "OnTriggerEnter2D");
                Send(pair.Item2, pair.Item1, "OnTriggerEnter2D");
            }
        }

        static void Send(Collider2D to, Collider2D other, string message)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            // As in the engine, trigger messages reach disabled behaviours too.
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.awoken && !b.destroyed) Host.Messages.Call(b, message, other);
        }
    }
}
