// Stand-in for the Unity engine: colliders and bodies that keep their fields (no physics is simulated; the
// host delivers the trigger messages), the character controller, layers and the navmesh agent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
    }

    /// <summary>Move moves the transform; the host says whether it stands on the ground.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; set; }
        public bool detectCollisions = true;
        public void Move(Vector3 motion) => transform.position += motion;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
    }

    public struct RaycastHit { }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "LayerDead", 8 } };
        public static int NameToLayer(string name) => layers.TryGetValue(name, out int l) ? l : -1;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight toward destination at speed each frame and turns about y to face its way.</summary>
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float speed = 3.5f;

        void Update()
        {
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, destination, speed * Time.deltaTime);
            if (to == from) return;
            transform.position = to;
            Vector3 way = to - from;
            if (way.x != 0f || way.z != 0f)
                transform.rotation = Quaternion.Euler(0f, (float)Math.Atan2(way.x, way.z) * Mathf.Rad2Deg, 0f);
        }
    }
}
