// Stand-in for the Unity engine: 2D physics for circle colliders, with no gravity (the game is seen
// from above). Bodies move by their velocity and bounce off what they start to touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Component
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public Vector2 velocity;

        // An impulse, turned by the body's rotation.
        public void AddRelativeForce(Vector2 force, ForceMode2D mode)
        {
            velocity += (Vector2)(transform.rotation * force) / mass;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        internal static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        static List<CircleCollider2D> Colliders() => Object.FindObjectsOfType<CircleCollider2D>().ToList();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Colliders().Where(c => ((Vector2)c.transform.position - point).magnitude <= radius + c.radius).ToArray();

        // The nearest collider on a layer in layerMask that the ray meets, at 0 if it starts inside.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 unit = direction.normalized;
            var hit = new RaycastHit2D();
            foreach (CircleCollider2D circle in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector2 fromCentre = origin - (Vector2)circle.transform.position;
                float along = Vector2.Dot(fromCentre, unit);
                float outside = Vector2.Dot(fromCentre, fromCentre) - circle.radius * circle.radius;
                float discriminant = along * along - outside;
                if (outside > 0 && (along > 0 || discriminant < 0))
                {
                    continue;
                }
                float at = outside > 0 ? -along - (float)Math.Sqrt(discriminant) : 0;
                if (at <= distance)
                {
                    distance = at;
                    hit.collider = circle;
                }
            }
            return hit;
        }

        internal static void Step()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // Bodies move before contacts are tested, and only the start of a contact is
                // reported; Unity also sends OnCollisionStay2D and OnCollisionExit2D, which this
                // stub never calls.
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            List<CircleCollider2D> colliders = Colliders();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.GetComponent<Rigidbody2D>(), bodyB = b.GetComponent<Rigidbody2D>();
                    Vector2 gap = a.transform.position - b.transform.position;
                    if ((bodyA == null && bodyB == null) || a.gameObject == b.gameObject || gap.magnitude >= a.radius + b.radius)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                    {
                        continue;
                    }
                    Vector2 normal = gap.normalized;
                    // The point where the two circles meet, on the line between their centres.
                    var contact = new[] { new ContactPoint2D { point = (Vector2)b.transform.position + gap * (b.radius / (a.radius + b.radius)) } };
                    Bounce(bodyA, normal);
                    Bounce(bodyB, normal * -1);
                    Collide(a.gameObject, new Collision2D { collider = b, contacts = contact });
                    Collide(b.gameObject, new Collision2D { collider = a, contacts = contact });
                }
            }
            touching = now;
        }

        // A body moving into the contact has its velocity reflected off the contact normal.
        static void Bounce(Rigidbody2D body, Vector2 normal)
        {
            float into = body == null ? 0 : Vector2.Dot(body.velocity, normal);
            if (into < 0)
            {
                // The motion into the contact is reflected in full, mass is ignored and
                // overlapping circles are not pushed apart; in Unity, a collider without a bouncy
                // material stops that motion instead.
                body.velocity -= normal * (2 * into);
            }
        }

        static void Collide(GameObject gameObject, Collision2D collision)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, "OnCollisionEnter2D", collision);
            }
        }
    }
}
