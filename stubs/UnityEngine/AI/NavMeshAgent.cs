// Stand-in for the engine's navigation agent: with no baked mesh it goes straight for its
// destination at its speed, one step each frame while enabled.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination { get; private set; }
        public Vector3 velocity { get; private set; }
        private bool _hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            _hasPath = true;
            return true;
        }

        private void Update()
        {
            if (!enabled || !_hasPath)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 next = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
            velocity = (next - transform.position) / Mathf.Max(Time.deltaTime, 0.0001f);
            transform.position = next;
            _hasPath = next != destination;
        }
    }
}
