// Stand-in for Unity's navigation, written from what the game's scripts call: the walkable
// ground is flat at y = 0 and an agent walks straight to its destination.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>The nearest walkable point, straight below or above on the ground, if within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            bool found = System.Math.Abs(sourcePosition.y) <= maxDistance;
            float far = float.PositiveInfinity;
            hit = new NavMeshHit { position = found ? new Vector3(sourcePosition.x, 0, sourcePosition.z) : new Vector3(far, far, far) };
            return found;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3? target;

        /// <summary>With no path the agent gives its own position, as in Unity.</summary>
        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = new Vector3(value.x, 0, value.z);
        }

        // Called by the frame loop: walks toward the destination at speed, facing where it goes.
        internal void Move(float deltaTime)
        {
            Vector3 way = destination - transform.position;
            if (isStopped || way.magnitude < 1e-4f)
            {
                return;
            }
            float step = speed * deltaTime;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
            if (new Vector3(way.x, 0, way.z).magnitude > 1e-4f)
            {
                transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
            }
        }
    }
}
