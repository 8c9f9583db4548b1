// Stand-in for the Unity engine, which can't run here: colliders as axis-aligned boxes, the
// terrain's heightfield, rays and sweeps against them, and rigidbodies that the frame step moves.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A box around its object's position, scaled by the object's scale.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 center { get { return transform.position; } }
        internal virtual Vector3 extents { get { return Vector3.zero; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 extents { get { return Vector3.Scale(size, transform.localScale) / 2; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 extents { get { return transform.localScale * radius; } }
    }

    /// <summary>
    /// The heightfield of the Terrain on its object; its box is the terrain's whole size.
    /// </summary>
    public class TerrainCollider : Collider
    {
        internal override Vector3 center { get { return transform.position + extents; } }
        internal override Vector3 extents { get { return GetComponent<Terrain>().terrainData.size / 2; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Vector2 textureCoord;
    }

    public static class Physics
    {
        // The colliders that rays and sweeps can meet: enabled, solid, on active objects, in the mask.
        static List<Collider> Colliders(int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject o in Engine.objects)
            {
                Collider c = o.GetComponent<Collider>();
                if (c && c.enabled && !c.isTrigger && o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
                {
                    found.Add(c);
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, -1);
        }

        /// <summary>
        /// The nearest hit within the distance, skipping a collider that holds the origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            direction = direction.normalized;
            hitInfo = new RaycastHit { distance = distance };
            foreach (Collider c in Colliders(layerMask))
            {
                float near, far;
                if (!Crosses(origin, direction, c.center, c.extents, out near, out far))
                {
                    continue;
                }
                if (c is TerrainCollider)
                {
                    near = March(c.GetComponent<Terrain>(), origin, direction, System.Math.Max(near, 0), System.Math.Min(far, distance));
                }
                else if (near <= 0)
                {
                    continue;
                }
                if (near < hitInfo.distance)
                {
                    Vector3 point = origin + direction * near, corner = c.center - c.extents;
                    Vector2 coord = c is TerrainCollider ? new Vector2((point.x - corner.x) / (2 * c.extents.x), (point.z - corner.z) / (2 * c.extents.z)) : new Vector2();
                    hitInfo = new RaycastHit { collider = c, point = point, distance = near, textureCoord = coord };
                }
            }
            return hitInfo.collider;
        }

        // Where a ray enters and leaves a box, as distances along it.
        static bool Crosses(Vector3 origin, Vector3 direction, Vector3 center, Vector3 extents, out float near, out float far)
        {
            near = float.NegativeInfinity;
            far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float low = center[i] - extents[i] - origin[i], high = center[i] + extents[i] - origin[i];
                if (System.Math.Abs(direction[i]) < 1e-9f)
                {
                    if (low > 0 || high < 0)
                    {
                        return false;
                    }
                    continue;
                }
                near = System.Math.Max(near, System.Math.Min(low / direction[i], high / direction[i]));
                far = System.Math.Min(far, System.Math.Max(low / direction[i], high / direction[i]));
            }
            return near <= far && far >= 0;
        }

        // The first distance from start to end where the ray is under the terrain's surface, found to
        // a step of one unit and then halved down; infinity when it stays above.
        static float March(Terrain terrain, Vector3 origin, Vector3 direction, float start, float end)
        {
            for (float before = start, t = start; t <= end; before = t, t = t < end ? System.Math.Min(t + 1, end) : end + 1)
            {
                if ((origin + direction * t).y > terrain.Surface(origin + direction * t))
                {
                    continue;
                }
                for (int i = 0; i < 16; i++)
                {
                    float middle = (before + t) / 2;
                    if ((origin + direction * middle).y > terrain.Surface(origin + direction * middle))
                    {
                        before = middle;
                    }
                    else
                    {
                        t = middle;
                    }
                }
                return t;
            }
            return float.PositiveInfinity;
        }

        /// <summary>
        /// Every collider within the radius of the swept segment, those overlapping at its start too.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
        {
            Vector3 end = origin + direction.normalized * distance;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                // The gap to a box is convex along the segment, so thirds close in on its least.
                float low = 0, high = 1;
                for (int i = 0; i < 40; i++)
                {
                    float a = low + (high - low) / 3, b = high - (high - low) / 3;
                    if (Gap(origin + (end - origin) * a, c) < Gap(origin + (end - origin) * b, c))
                    {
                        high = b;
                    }
                    else
                    {
                        low = a;
                    }
                }
                if (Gap(origin + (end - origin) * low, c) <= radius)
                {
                    hits.Add(new RaycastHit { collider = c });
                }
            }
            return hits.ToArray();
        }

        static float Gap(Vector3 point, Collider c)
        {
            Vector3 d = point - c.center, e = c.extents;
            return new Vector3(System.Math.Max(System.Math.Abs(d.x) - e.x, 0), System.Math.Max(System.Math.Abs(d.y) - e.y, 0), System.Math.Max(System.Math.Abs(d.z) - e.z, 0)).magnitude;
        }
    }

    public enum ForceMode { Force, Impulse }

    public enum RigidbodyConstraints { None, FreezeRotation }

    /// <summary>
    /// Keeps its forces for the frame step, which moves it; turning is not simulated.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal Vector3 force;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

        public bool IsSleeping() { return velocity == Vector3.zero && force == Vector3.zero; }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;

        public Transform transform { get { return gameObject.transform; } }
    }
}
