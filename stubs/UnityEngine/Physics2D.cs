// Stand-in for Unity's 2D physics: queries over the circle colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> sAll = new List<Collider2D>();

        public bool enabled = true;

        public Collider2D()
        {
            sAll.Add(this);
        }

        /// <summary>
        /// Colliders other than circles count only as their centre point here.
        /// </summary>
        internal virtual float WorldRadius => 0f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
        internal float distance;
    }

    public static class Physics2D
    {
        private static List<Collider2D> Active(int layerMask)
        {
            Prune();
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Collider2D.sAll)
            {
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        private static void Prune()
        {
            Collider2D.sAll.RemoveAll(c => c.mDestroyed || c.gameObject == null || c.gameObject.mDestroyed);
        }

        // A ray with no direction in the plane (a camera's ray) hits what lies under its origin.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Active(layerMask))
            {
                Vector2 center = c.transform.position;
                float r = c.WorldRadius;
                // The hit distance is how far along the ray the point nearest the collider's
                // centre lies, unlike Unity, where it is the distance to the point of impact on
                // the edge.
                float along = dir.sqrMagnitude > 0f ? Mathf.Max(0f, Mathf.Min(distance, Dot(center - origin, dir))) : 0f;
                Vector2 closest = origin + dir * along;
                if (Vector2.Distance(closest, center) <= r)
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = along });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0)
        {
            List<Collider2D> result = Active(layerMask).FindAll(c => Vector2.Distance(c.transform.position, point) <= radius + c.WorldRadius);
            // Sorted by centre distance from the point, unlike Unity, which orders by Z.
            result.Sort((a, b) => Vector2.Distance(a.transform.position, point).CompareTo(Vector2.Distance(b.transform.position, point)));
            return result.ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        private static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    }
}
