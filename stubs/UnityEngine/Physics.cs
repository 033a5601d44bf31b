// Stand-in for the engine's physics (no engine is served here): bodies, sphere against box contacts and triggers, CheckSphere.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static Dictionary<(Collider, Collider), Collision[]> contacts = new();
        static HashSet<(Collider, Collider)> triggers = new();

        static Physics()
        {
            Engine.resetting += () =>
            {
                contacts.Clear();
                triggers.Clear();
                gravity = new Vector3(0f, -9.81f, 0f);
            };
        }

        /// <summary>
        /// Triggers count, as they do in the engine.
        /// </summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(position, radius))
                    return true;
            }
            return false;
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy)
                    list.AddRange(System.Array.FindAll(go.GetComponents<Collider>(), c => c.enabled));
            }
            return list;
        }

        /// <summary>
        /// Bodies move, spheres meet boxes, then both objects of each pair get the messages.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Collider> colliders = Colliders();
            var nowContacts = new Dictionary<(Collider, Collider), Collision[]>();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy || !(go.GetComponent<Rigidbody>() is Rigidbody body))
                    continue;
                body.Integrate(dt);
                // Only a sphere on a body is tested, and only against boxes; in Unity any two
                // collider shapes can meet.
                if (!(go.GetComponent<SphereCollider>() is SphereCollider sphere) || !sphere.enabled)
                    continue;
                foreach (Collider c in colliders)
                {
                    if (c is BoxCollider box && box.attachedRigidbody != body && box.Touch(sphere.worldCenter, sphere.worldRadius, out Vector3 point, out Vector3 normal, out float depth))
                    {
                        if (box.isTrigger)
                            nowTriggers.Add((sphere, box));
                        else if (!body.isKinematic)
                            nowContacts[(sphere, box)] = Resolve(body, sphere, box, point, normal, depth);
                    }
                }
            }
            foreach (var pair in nowTriggers)
            {
                if (!triggers.Contains(pair))
                    SendPair(pair, "OnTriggerEnter", pair.Item2, pair.Item1);
            }
            foreach (var pair in triggers)
            {
                if (!nowTriggers.Contains(pair))
                    SendPair(pair, "OnTriggerExit", pair.Item2, pair.Item1);
            }
            foreach (var contact in nowContacts)
                SendPair(contact.Key, contacts.ContainsKey(contact.Key) ? "OnCollisionStay" : "OnCollisionEnter", contact.Value[0], contact.Value[1]);
            foreach (var contact in contacts)
            {
                if (!nowContacts.ContainsKey(contact.Key))
                    SendPair(contact.Key, "OnCollisionExit", contact.Value[0], contact.Value[1]);
            }
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        static void SendPair((Collider, Collider) pair, string message, object toFirst, object toSecond)
        {
            Engine.SendMessage(pair.Item1.gameObject, message, toFirst);
            Engine.SendMessage(pair.Item2.gameObject, message, toSecond);
        }

        /// <summary>
        /// Pushed out, no velocity into the box, spin set to rolling on it.
        /// </summary>
        static Collision[] Resolve(Rigidbody body, SphereCollider sphere, BoxCollider box, Vector3 point, Vector3 normal, float depth)
        {
            // Only the sphere's body is moved; a body on the box keeps its velocity, whereas in
            // Unity both bodies respond.
            Rigidbody other = box.attachedRigidbody;
            Vector3 otherVelocity = other != null ? other.velocity : Vector3.zero;
            Vector3 relative = otherVelocity - body.velocity;
            body.position += normal * Mathf.Max(depth, 0f);
            float into = Vector3.Dot(body.velocity - otherVelocity, normal);
            if (into < 0f)
                body.velocity -= normal * into;
            body.angularVelocity = Vector3.Cross(normal, body.velocity - otherVelocity) / sphere.worldRadius;
            return new[]
            {
                new Collision(box, other, relative, new ContactPoint(point, normal)),
                new Collision(sphere, body, -relative, new ContactPoint(point, -normal)),
            };
        }
    }
}
