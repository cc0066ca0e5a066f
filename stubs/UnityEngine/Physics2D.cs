// Stand-in for Unity's 2D physics: no response, only trigger messages. Each fixed step, every pair of
// enabled colliders on active objects where one is a trigger and the shapes overlap (circles and
// axis-aligned boxes at the world position, scaled by the lossy scale) gets OnTriggerEnter2D,
// OnTriggerStay2D or OnTriggerExit2D(Collider2D other) on the MonoBehaviours of both objects.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public void MovePosition(Vector2 p)
        {
            // The position changes at once here. Unity's Rigidbody2D.MovePosition applies the move
            // during the next physics step instead.
            transform.position = new Vector3(p.x, p.y, transform.position.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float sx = Mathf.Abs(s.x), sy = Mathf.Abs(s.y);
                Vector2 size = Vector2.zero;
                if (this is CircleCollider2D circle)
                {
                    size = Vector2.one * (2f * circle.radius * Mathf.Max(sx, sy));
                }
                else if (this is BoxCollider2D box)
                {
                    // Collider shapes here take no offset and ignore the transform's rotation, so
                    // a rotated box still tests as axis-aligned. Unity's colliders honor both.
                    size = new Vector2(box.size.x * sx, box.size.y * sy);
                }
                return new Bounds(transform.position, size);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public static class Physics2D
    {
        private static List<KeyValuePair<Collider2D, Collider2D>> sContacts = new List<KeyValuePair<Collider2D, Collider2D>>();

        internal static void Reset()
        {
            sContacts.Clear();
        }

        internal static void Simulate()
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in EngineLoop.liveObjects)
            {
                if (go.activeInHierarchy)
                {
                    colliders.AddRange(go.components.OfType<Collider2D>().Where(c => c.enabled));
                }
            }
            var contacts = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // No Rigidbody2D is needed for a pair to report. In Unity, a trigger pair with
                    // no Rigidbody2D on either side gets no trigger messages.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        contacts.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                    }
                }
            }
            var old = new HashSet<KeyValuePair<Collider2D, Collider2D>>(sContacts, PairComparer.Instance);
            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>(contacts, PairComparer.Instance);
            List<KeyValuePair<Collider2D, Collider2D>> previous = sContacts;
            sContacts = contacts;
            foreach (var pair in contacts)
            {
                Notify(pair, old.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in previous)
            {
                if (!now.Contains(pair))
                {
                    Notify(pair, "OnTriggerExit2D");
                }
            }
        }

        private static void Notify(KeyValuePair<Collider2D, Collider2D> pair, string message)
        {
            Send(pair.Key, pair.Value, message);
            Send(pair.Value, pair.Key, message);
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        private static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed)
            {
                return;
            }
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    {
                        EngineLoop.Send(mb, message, other);
                    }
                }
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            bool ca = a is CircleCollider2D, cb = b is CircleCollider2D;
            if (ca && cb)
            {
                return Vector2.Distance(ba.center, bb.center) < ba.extents.x + bb.extents.x;
            }
            if (ca || cb)
            {
                Bounds circle = ca ? ba : bb, box = ca ? bb : ba;
                var nearest = new Vector2(Mathf.Clamp(circle.center.x, box.min.x, box.max.x), Mathf.Clamp(circle.center.y, box.min.y, box.max.y));
                return Vector2.Distance(nearest, circle.center) < circle.extents.x;
            }
            return ba.min.x < bb.max.x && bb.min.x < ba.max.x && ba.min.y < bb.max.y && bb.min.y < ba.max.y;
        }

        private sealed class PairComparer : IEqualityComparer<KeyValuePair<Collider2D, Collider2D>>
        {
            public static readonly PairComparer Instance = new PairComparer();

            public bool Equals(KeyValuePair<Collider2D, Collider2D> x, KeyValuePair<Collider2D, Collider2D> y)
            {
                return ReferenceEquals(x.Key, y.Key) && ReferenceEquals(x.Value, y.Value);
            }

            public int GetHashCode(KeyValuePair<Collider2D, Collider2D> p)
            {
                return RuntimeHelpers.GetHashCode(p.Key) * 31 + RuntimeHelpers.GetHashCode(p.Value);
            }
        }
    }
}
