// Stand-in for UnityEngine.AI.NavMeshAgent (Unity navigation mesh: no mesh here; the agent goes straight toward its destination at its speed).
namespace UnityEngine.AI
{
    /// <summary>Each frame, unless stopped, the agent's position moves straight toward the destination by speed times the frame
    /// time (no obstacles, no acceleration). With updatePosition the transform follows; without it only nextPosition moves.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        private Vector3 target;
        private bool hasTarget;
        private Vector3 simulated;

        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public bool autoBraking { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; private set; }

        public Vector3 destination { get => target; set => SetDestination(value); }

        public Vector3 nextPosition { get => simulated; set => simulated = value; }

        /// <summary>Straight-line distance to the destination; 0 with none.</summary>
        public float remainingDistance => hasTarget ? Vector3.Distance(simulated, target) : 0f;

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasTarget = true;
            return true;
        }

        private void OnEnable() => simulated = transform.position;

        private void Update()
        {
            if (updatePosition) simulated = transform.position;
            Vector3 before = simulated;
            if (hasTarget && !isStopped) simulated = Vector3.MoveTowards(simulated, target, speed * Time.deltaTime);
            velocity = Time.deltaTime > 0f ? (simulated - before) / Time.deltaTime : Vector3.zero;
            if (updatePosition) transform.position = simulated;
        }
    }
}
