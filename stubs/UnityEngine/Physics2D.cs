// Stand-in for UnityEngine (Unity engine): 2D colliders and the point raycast.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>Axis-aligned box: centred on the transform position, size scaled by lossyScale; no depth.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f));
            }
        }

        internal virtual Vector2 LocalSize
        {
            get { return Vector2.zero; }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 LocalSize
        {
            get { return size; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// A point test at origin (direction is not followed): among the enabled colliders of active
        /// objects whose bounds hold the point, the one nearest the camera wins, i.e. the smallest
        /// transform z; on equal z the higher sortingOrder of a SpriteRenderer on the same object
        /// (none counts as lowest); then the newest object (highest instance id).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.isActiveAndEnabled || !collider.OverlapPoint(origin))
                {
                    continue;
                }
                if (best == null || IsAbove(collider, best))
                {
                    best = collider;
                }
            }
            RaycastHit2D hit = new RaycastHit2D();
            hit.collider = best;
            return hit;
        }

        private static bool IsAbove(Collider2D a, Collider2D b)
        {
            float za = a.transform.position.z, zb = b.transform.position.z;
            if (za != zb)
            {
                return za < zb;
            }
            int oa = SortingOrder(a), ob = SortingOrder(b);
            if (oa != ob)
            {
                return oa > ob;
            }
            return a.GetInstanceID() > b.GetInstanceID();
        }

        private static int SortingOrder(Collider2D collider)
        {
            SpriteRenderer renderer = collider.GetComponent<SpriteRenderer>();
            return renderer != null ? renderer.sortingOrder : int.MinValue;
        }
    }
}
