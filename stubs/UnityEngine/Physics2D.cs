// Stand-in for Unity's 2D physics, plain and small: oriented box colliders, dynamic and kinematic bodies
// under gravity, bodies pushed out of solid colliders (the normal part of the velocity reflected by the
// bounciness, the tangential part slowed by friction), collision (enter, stay, exit) and trigger messages
// to both objects,
// and ray casts. Enough for a few moving bodies among many still boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    // 3D physics is not simulated: the type is here for scripts that also handle 3D triggers.
    public class Collider : Component { }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>
    /// Bodies are only moved, never turned: nothing here changes a body's rotation and there is no
    /// angular velocity, while Unity turns dynamic bodies on contact unless their rotation is
    /// frozen.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        internal bool IsLive { get { return enabled && !m_Destroyed && gameObject.activeInHierarchy; } }

        internal abstract Box GetBox();
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Box GetBox()
        {
            Vector3 scale = transform.lossyScale;
            Quaternion rotation = transform.rotation;
            Vector3 axisX = rotation * Vector3.right, axisY = rotation * Vector3.up;
            var box = new Box
            {
                center = transform.TransformPoint(offset),
                axisX = new Vector2(axisX.x, axisX.y).normalized,
                axisY = new Vector2(axisY.x, axisY.y).normalized,
                half = new Vector2(Mathf.Abs(size.x * scale.x) * 0.5f, Mathf.Abs(size.y * scale.y) * 0.5f),
            };
            if (box.axisY.sqrMagnitude < 0.5f) box.axisY = new Vector2(-box.axisX.y, box.axisX.x);
            return box;
        }
    }

    // An oriented box in the xy plane.
    internal struct Box
    {
        public Vector2 center, axisX, axisY, half;

        public float Radius(Vector2 axis)
        {
            return half.x * Mathf.Abs(Vector2.Dot(axisX, axis)) + half.y * Mathf.Abs(Vector2.Dot(axisY, axis));
        }

        public bool BoundsOverlap(Box other)
        {
            float r = half.magnitude, o = other.half.magnitude;
            return Mathf.Abs(center.x - other.center.x) <= r + o && Mathf.Abs(center.y - other.center.y) <= r + o;
        }

        // Separating axis test; on overlap gives the smallest push (normal points from other to this).
        public bool Overlap(Box other, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = float.MaxValue;
            Vector2 delta = center - other.center;
            foreach (Vector2 axis in new[] { axisX, axisY, other.axisX, other.axisY })
            {
                float overlap = Radius(axis) + other.Radius(axis) - Mathf.Abs(Vector2.Dot(delta, axis));
                if (overlap <= 0f) return false;
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = Vector2.Dot(delta, axis) < 0f ? -axis : axis;
                }
            }
            return true;
        }

        // Distance along the ray to the box's surface, or -1; a ray starting inside hits at 0.
        public float Ray(Vector2 origin, Vector2 direction, out Vector2 hitNormal)
        {
            hitNormal = -direction;
            float tMin = 0f, tMax = float.MaxValue;
            Vector2 delta = origin - center;
            Vector2[] axes = { axisX, axisY };
            float[] halves = { half.x, half.y };
            for (int i = 0; i < 2; i++)
            {
                float start = Vector2.Dot(delta, axes[i]), speed = Vector2.Dot(direction, axes[i]);
                if (Mathf.Abs(speed) < 1e-8f)
                {
                    if (Mathf.Abs(start) > halves[i]) return -1f;
                    continue;
                }
                float t1 = (-halves[i] - start) / speed, t2 = (halves[i] - start) / speed;
                Vector2 entryNormal = -axes[i];
                if (t1 > t2)
                {
                    float swap = t1; t1 = t2; t2 = swap;
                    entryNormal = axes[i];
                }
                if (t1 > tMin) { tMin = t1; hitNormal = entryNormal; }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public sealed class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    /// <summary>
    /// Unlike Unity's RaycastHit2D, this type has no conversion to bool, so a miss shows only as
    /// collider being null and not by testing the hit itself.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Contacts and overlaps seen at the last step, to tell enter from stay.
        static Dictionary<(Collider2D, Collider2D), Collision2D> s_Touching = new Dictionary<(Collider2D, Collider2D), Collision2D>();
        static HashSet<(Collider2D, Collider2D)> s_Overlapping = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            s_Touching.Clear();
            s_Overlapping.Clear();
            gravity = new Vector2(0f, -9.81f);
        }

        internal static void Step(float deltaTime)
        {
            // Only the bodies move during the step: every other collider's box is taken once.
            var colliders = new List<(Collider2D collider, Box box)>();
            foreach (Collider2D c in Engine.Colliders) if (c.IsLive) colliders.Add((c, c.GetBox()));
            var touching = new Dictionary<(Collider2D, Collider2D), Collision2D>();
            var overlapping = new HashSet<(Collider2D, Collider2D)>();

            foreach (Rigidbody2D body in Engine.Bodies)
            {
                if (body.m_Destroyed || !body.gameObject.activeInHierarchy || body.bodyType == RigidbodyType2D.Static) continue;
                // Only one collider on the body's own object takes part here, while Unity joins
                // every Collider2D on that object and on its children to the body.
                Collider2D own = body.GetComponent<Collider2D>();
                bool dynamic = body.bodyType == RigidbodyType2D.Dynamic;
                // A kinematic body's velocity is never applied here, so it moves only where a
                // script puts it, while in Unity a kinematic body still moves by its velocity and
                // is only free of gravity and contact forces.
                if (dynamic)
                {
                    body.velocity += gravity * body.gravityScale * deltaTime;
                    Vector2 move = body.velocity * deltaTime;
                    int steps = Math.Max(1, Mathf.CeilToInt(move.magnitude / 0.1f));
                    for (int i = 0; i < steps; i++)
                    {
                        body.transform.position += (Vector3)(move / steps);
                        if (own != null && own.IsLive && !own.isTrigger) Resolve(body, own, colliders, touching);
                    }
                }
                if (own == null || !own.IsLive) continue;
                Box box = own.GetBox();
                foreach ((Collider2D other, Box otherBox) in colliders)
                {
                    if (other.gameObject == body.gameObject || !(other.isTrigger || own.isTrigger) || !box.BoundsOverlap(otherBox)) continue;
                    Vector2 normal;
                    float depth;
                    if (box.Overlap(otherBox, out normal, out depth)) overlapping.Add((own, other));
                }
            }

            var previousTouching = s_Touching;
            var previousOverlapping = s_Overlapping;
            s_Touching = touching;
            s_Overlapping = overlapping;
            foreach (var pair in touching)
                SendCollision(previousTouching.ContainsKey(pair.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D", pair.Key, pair.Value);
            foreach (var pair in previousTouching)
                if (!touching.ContainsKey(pair.Key)) SendCollision("OnCollisionExit2D", pair.Key, pair.Value);
            // Only enter and exit are sent here, never OnTriggerStay2D, while Unity also sends
            // Stay on every step that a pair keeps overlapping.
            foreach (var pair in overlapping)
                if (!previousOverlapping.Contains(pair)) SendTrigger("OnTriggerEnter2D", pair);
            foreach (var pair in previousOverlapping)
                if (!overlapping.Contains(pair)) SendTrigger("OnTriggerExit2D", pair);
        }

        static void Resolve(Rigidbody2D body, Collider2D own, List<(Collider2D collider, Box box)> colliders, Dictionary<(Collider2D, Collider2D), Collision2D> touching)
        {
            for (int pass = 0; pass < 4; pass++)
            {
                bool moved = false;
                Box box = own.GetBox();
                foreach ((Collider2D other, Box otherBox) in colliders)
                {
                    if (other.isTrigger || other.gameObject == body.gameObject) continue;
                    Vector2 normal;
                    float depth;
                    if (!box.BoundsOverlap(otherBox) || !box.Overlap(otherBox, out normal, out depth)) continue;
                    body.transform.position += (Vector3)(normal * depth);
                    box = own.GetBox();
                    moved = true;
                    Vector2 velocity = body.velocity;
                    if (!touching.ContainsKey((own, other)))
                        touching[(own, other)] = new Collision2D
                        {
                            collider = other,
                            relativeVelocity = velocity,
                            contacts = new[] { new ContactPoint2D { point = box.center - normal * box.Radius(normal), normal = normal } },
                        };
                    float normalSpeed = Vector2.Dot(velocity, normal);
                    if (normalSpeed >= 0f) continue;
                    float bounciness = Mathf.Max(Bounciness(own), Bounciness(other));
                    float friction = Mathf.Sqrt(Friction(own) * Friction(other));
                    Vector2 tangent = velocity - normal * normalSpeed;
                    float tangentSpeed = tangent.magnitude;
                    float slowed = Mathf.Max(0f, tangentSpeed - friction * -normalSpeed);
                    body.velocity = (tangentSpeed > 1e-6f ? tangent * (slowed / tangentSpeed) : Vector2.zero) - normal * (normalSpeed * bounciness);
                }
                if (!moved) return;
            }
        }

        static float Bounciness(Collider2D c) { return c.sharedMaterial == null ? 0f : c.sharedMaterial.bounciness; }
        static float Friction(Collider2D c) { return c.sharedMaterial == null ? 0.4f : c.sharedMaterial.friction; }

        static void SendCollision(string message, (Collider2D, Collider2D) pair, Collision2D seenByBody)
        {
            var seenByOther = new Collision2D
            {
                collider = pair.Item1,
                relativeVelocity = -seenByBody.relativeVelocity,
                contacts = new[] { new ContactPoint2D { point = seenByBody.contacts[0].point, normal = -seenByBody.contacts[0].normal } },
            };
            Engine.SendMessage(pair.Item1.gameObject, message, seenByBody);
            Engine.SendMessage(pair.Item2.gameObject, message, seenByOther);
        }

        static void SendTrigger(string message, (Collider2D, Collider2D) pair)
        {
            Engine.SendMessage(pair.Item1.gameObject, message, pair.Item2);
            Engine.SendMessage(pair.Item2.gameObject, message, pair.Item1);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var results = new RaycastHit2D[1];
            RaycastNonAlloc(origin, direction, results, distance, layerMask);
            return results[0];
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Engine.Colliders)
            {
                if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 normal;
                float t = c.GetBox().Ray(origin, direction, out normal);
                if (t < 0f || t > distance) continue;
                hits.Add(new RaycastHit2D { point = origin + direction * t, normal = normal, distance = t, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = hits[i];
            return count;
        }
    }
}
