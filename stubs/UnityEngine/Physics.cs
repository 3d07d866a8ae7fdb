// Stand-in for the engine's physics (UnityEngine): plain. Colliders are spheres around a point of
// their transform for raycasts, and a ray that starts inside one passes it; rigidbodies move where they are told, with no simulation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, ~(1 << 2));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                Vector3 center = collider.transform.TransformPoint(collider.center);
                Vector3 oc = origin - center;
                float c = oc.sqrMagnitude - collider.radius * collider.radius;
                if (c <= 0)
                    continue;
                float b = Vector3.Dot(oc, direction);
                float disc = b * b - c;
                if (disc < 0)
                    continue;
                float distance = -b - (float)Math.Sqrt(disc);
                if (distance < 0 || distance > maxDistance || (found && distance >= hitInfo.distance))
                    continue;
                Vector3 point = origin + direction * distance;
                hitInfo = new RaycastHit { collider = collider, point = point, normal = (point - center).normalized, distance = distance };
                found = true;
            }
            return found;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public class Collider : Behaviour
    {
        public float radius = 0.5f;
        public Vector3 center;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        public void MovePosition(Vector3 position)
        {
            // The transform moves at once, whereas Unity applies MovePosition on a rigidbody
            // during the next physics step.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision : IEnumerable
    {
        public Transform transform;
        public ContactPoint[] contacts = new ContactPoint[0];

        public IEnumerator GetEnumerator()
        {
            return contacts.GetEnumerator();
        }
    }
}
