// Stand-in for Unity's 2D physics, a plain step and no more: gravity on dynamic bodies, boxes
// pushed out of static colliders with friction on the ones they rest on, contact messages, a spin
// that dies down, distance joints and fixed joints that break past their force, and the point and
// ray queries that src/ makes. Boxes are axis-aligned.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>Degrees per second.</summary>
        public float angularVelocity;
        public bool freezeRotation;
        public bool isKinematic;
        [NonSerialized] internal Vector2? moveTarget;
        [NonSerialized] internal HashSet<Collider2D> contacts = new HashSet<Collider2D>();

        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        /// <summary>A plain step: the torque changes the spin at once, as on a body of unit inertia.</summary>
        public void AddTorque(float torque) { angularVelocity += torque; }

        /// <summary>A kinematic body is put there in the next step, before joints are solved.</summary>
        public void MovePosition(Vector2 target) { moveTarget = target; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        internal void GetBounds(out Vector2 min, out Vector2 max)
        {
            Vector2 centre = transform.TransformPoint(offset);
            Vector2 half = HalfSize;
            min = centre - half;
            max = centre + half;
        }

        public bool OverlapPoint(Vector2 point)
        {
            GetBounds(out Vector2 min, out Vector2 max);
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }

        internal bool OnDynamicBody
        {
            get
            {
                Rigidbody2D body = GetComponentInParent<Rigidbody2D>();
                return body != null && !body.isKinematic;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        /// <summary>Only stored.</summary>
        public float edgeRadius;

        internal override Vector2 HalfSize
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(MathF.Abs(size.x * scale.x), MathF.Abs(size.y * scale.y)) / 2f;
            }
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        /// <summary>A fixed joint is destroyed when holding its body takes more force than this.</summary>
        public float breakForce = float.PositiveInfinity;
        /// <summary>Only stored.</summary>
        public float breakTorque = float.PositiveInfinity;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
    }

    /// <summary>Holds its body still while it has a connected body.</summary>
    public class FixedJoint2D : AnchoredJoint2D { }

    /// <summary>Keeps the anchor point within distance of the connected body.</summary>
    public class DistanceJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureDistance = true;
        public float distance = 1f;
        public bool maxDistanceOnly;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        const float Gravity = -9.81f;
        const float AngularDrag = 3f;
        const float ContactSlop = 0.01f;
        const float Friction = 0.4f;

        /// <summary>With a zero direction: every enabled collider that contains the point, triggers too.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                if (c.OverlapPoint(origin)) hits.Add(new RaycastHit2D { collider = c, point = origin });
            }
            return hits.ToArray();
        }

        /// <summary>The nearest collider the ray meets within distance, leaving out the ones it starts inside.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var nearest = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Colliders())
            {
                if (c.OverlapPoint(origin)) continue;
                c.GetBounds(out Vector2 min, out Vector2 max);
                float enter = 0f, exit = distance;
                if (!Slab(origin.x, d.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, d.y, min.y, max.y, ref enter, ref exit)) continue;
                if (enter < nearest.distance) nearest = new RaycastHit2D { collider = c, point = origin + d * enter, distance = enter };
            }
            return nearest.collider == null ? new RaycastHit2D() : nearest;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (MathF.Abs(direction) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            enter = MathF.Max(enter, MathF.Min(t1, t2));
            exit = MathF.Min(exit, MathF.Max(t1, t2));
            return enter <= exit;
        }

        static List<Collider2D> Colliders()
        {
            return PlayerLoop.FindActive<Collider2D>().FindAll(c => c.enabled);
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Rigidbody2D> bodies = PlayerLoop.FindActive<Rigidbody2D>();
            foreach (Rigidbody2D body in bodies)
            {
                if (body.isKinematic && body.moveTarget.HasValue) body.position = body.moveTarget.Value;
                body.moveTarget = null;
            }
            List<Collider2D> statics = Colliders().FindAll(c => !c.isTrigger && !c.OnDynamicBody);
            foreach (Rigidbody2D body in bodies)
            {
                if (body.isKinematic) continue;
                Vector2 start = body.position;
                float startAngle = body.rotation;
                body.velocity += new Vector2(0f, Gravity * dt);
                body.position += body.velocity * dt;
                if (body.freezeRotation)
                {
                    body.angularVelocity = 0f;
                }
                else
                {
                    body.rotation += body.angularVelocity * dt;
                    body.angularVelocity *= 1f - AngularDrag * dt;
                }
                foreach (Component c in body.gameObject.components.ToArray())
                {
                    if (c is DistanceJoint2D joint && joint.enabled && joint.connectedBody != null) Solve(body, joint);
                }
                foreach (Component c in body.gameObject.components.ToArray())
                {
                    if (c is FixedJoint2D joint && joint.enabled && joint.connectedBody != null)
                    {
                        // The force that holds a body of mass 1 where it was: the step's move over dt².
                        if ((body.position - start).magnitude / (dt * dt) > joint.breakForce)
                        {
                            Object.Destroy(joint);
                            continue;
                        }
                        body.position = start;
                        body.rotation = startAngle;
                        body.velocity = Vector2.zero;
                        body.angularVelocity = 0f;
                    }
                }
                Collide(body, statics);
            }
        }

        static void Solve(Rigidbody2D body, DistanceJoint2D joint)
        {
            Vector2 offset = (Vector2)body.transform.TransformPoint(joint.anchor) - joint.connectedBody.position;
            float length = offset.magnitude;
            if (length <= joint.distance) return;
            Vector2 normal = offset / length;
            body.position -= normal * (length - joint.distance);
            float outward = Vector2.Dot(body.velocity, normal);
            if (outward > 0f) body.velocity -= normal * outward;
        }

        static void Collide(Rigidbody2D body, List<Collider2D> statics)
        {
            var touching = new HashSet<Collider2D>();
            foreach (Component c in body.gameObject.components.ToArray())
            {
                if (!(c is Collider2D own) || own.isTrigger || !own.enabled) continue;
                foreach (Collider2D other in statics)
                {
                    own.GetBounds(out Vector2 aMin, out Vector2 aMax);
                    other.GetBounds(out Vector2 bMin, out Vector2 bMax);
                    float overlapX = MathF.Min(aMax.x - bMin.x, bMax.x - aMin.x);
                    float overlapY = MathF.Min(aMax.y - bMin.y, bMax.y - aMin.y);
                    if (overlapX > 0f && overlapY > 0f)
                    {
                        // Pushed out along the shallower axis, away from the other box's centre.
                        Vector2 velocity = body.velocity;
                        if (overlapX < overlapY)
                        {
                            body.position += new Vector2(aMin.x + aMax.x < bMin.x + bMax.x ? -overlapX : overlapX, 0f);
                            velocity.x = 0f;
                        }
                        else
                        {
                            bool above = aMin.y + aMax.y >= bMin.y + bMax.y;
                            body.position += new Vector2(0f, above ? overlapY : -overlapY);
                            velocity.y = 0f;
                            // A body resting on the box loses horizontal speed to friction, down to zero.
                            if (above) velocity.x = MathF.Sign(velocity.x) * MathF.Max(0f, MathF.Abs(velocity.x) + Friction * Gravity * Time.fixedDeltaTime);
                        }
                        body.velocity = velocity;
                    }
                    if (overlapX > -ContactSlop && overlapY > -ContactSlop) touching.Add(other);
                }
            }
            foreach (Collider2D other in touching) SendToScripts(body, "OnCollisionStay2D", other);
            foreach (Collider2D other in body.contacts)
            {
                if (!touching.Contains(other)) SendToScripts(body, "OnCollisionExit2D", other);
            }
            body.contacts = touching;
        }

        static void SendToScripts(Rigidbody2D body, string message, Collider2D other)
        {
            var collision = new Collision2D { collider = other };
            foreach (Component c in body.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour behaviour && PlayerLoop.IsLive(behaviour)) PlayerLoop.Send(behaviour, message, collision);
            }
        }
    }
}
