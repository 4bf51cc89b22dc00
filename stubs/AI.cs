// Stand-in for Unity's navigation (UnityEngine.AI), written for this project's calls: the plainest navmesh, every point walkable.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3 target;
        bool hasPath;

        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        /// <summary>
        /// Unity also needs a navmesh under the agent.
        /// </summary>
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            this.target = target;
            hasPath = true;
            return true;
        }

        /// <summary>Walks on the level toward the destination at speed and stops at stoppingDistance.</summary>
        internal override void EngineTick()
        {
            if (!hasPath) return;
            Vector3 to = target - transform.position;
            to.y = 0;
            float step = Mathf.Min(speed * Time.deltaTime, to.magnitude - stoppingDistance);
            if (step <= 0) return;
            transform.rotation = Quaternion.LookRotation(to);
            transform.position += to.normalized * step;
        }
    }

    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Always true at sourcePosition, ignoring maxDistance and areaMask; Unity returns
            // false when no navmesh lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
