// Stand-in for the Unity engine: rigid bodies, sphere colliders, ray casts and the physics step.
namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        FreezeRotation
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        Vector3 force;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // Forces only add up here; the physics step applies their sum.
        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        internal void Step(float dt, SphereCollider[] colliders)
        {
            velocity += force / mass * dt;
            if (useGravity)
            {
                velocity += new Vector3(0f, -9.81f, 0f) * dt;
            }
            velocity *= 1f / (1f + drag * dt);
            force = Vector3.zero;

            Vector3 next = position + velocity * dt;
            foreach (SphereCollider sphere in colliders)
            {
                // A body that sinks into a sphere is put back on its surface and loses the inward speed.
                Vector3 outward = next - sphere.transform.position;
                if (sphere.gameObject == gameObject || outward.magnitude >= sphere.radius) continue;
                outward = outward.normalized;
                next = sphere.transform.position + outward * sphere.radius;
                float inward = Vector3.Dot(velocity, outward);
                if (inward < 0) velocity -= outward * inward;
            }
            position = next;
        }
    }

    public class SphereCollider : Component
    {
        public float radius = 0.5f;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public float distance;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        // Sphere colliders are the only solids here; a miss leaves the hit empty, distance 0.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (SphereCollider sphere in GameObject.FindObjectsOfType<SphereCollider>())
            {
                if ((layerMask & (1 << sphere.gameObject.layer)) == 0) continue;
                Vector3 fromCentre = ray.origin - sphere.transform.position;
                float b = Vector3.Dot(fromCentre, ray.direction);
                float c = Vector3.Dot(fromCentre, fromCentre) - sphere.radius * sphere.radius;
                // A ray that starts inside a collider doesn't hit it; one that starts on its
                // surface, within rounding, as a resting body does, hits it at 0.
                if (fromCentre.magnitude < sphere.radius - 0.001f || b * b - c < 0) continue;
                float distance = c < 0 ? 0f : -b - Mathf.Sqrt(b * b - c);
                if (distance >= 0 && distance <= maxDistance && (!hit || distance < hitInfo.distance))
                {
                    hitInfo.distance = distance;
                    hit = true;
                }
            }
            return hit;
        }

        public static void Simulate(float step)
        {
            SphereCollider[] colliders = GameObject.FindObjectsOfType<SphereCollider>();
            foreach (Rigidbody body in GameObject.FindObjectsOfType<Rigidbody>())
            {
                body.Step(step, colliders);
            }
        }
    }
}
