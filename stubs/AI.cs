// Stand-in for Unity's navigation (UnityEngine.AI), written for this project's calls. Declared only; movement comes with its own issue.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public Vector3 destination;
        public bool isOnNavMesh => false;
        public bool SetDestination(Vector3 target) => false;
    }

    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) { hit = default; return false; }
    }
}
