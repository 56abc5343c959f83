// Stand-in for UnityEngine.AI's NavMeshAgent (the Unity engine isn't here): written from the game's calls; it walks a straight line on the ground to its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasTarget;

        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public Vector3 velocity { get; set; }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            this.target = target;
            hasTarget = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void ResetPath()
        {
            hasTarget = false;
            velocity = Vector3.zero;
        }

        internal override void EngineUpdate(float dt)
        {
            Vector3 to = target - transform.position;
            to.y = 0f; // it keeps to the ground, whatever the height of its destination
            float left = to.magnitude - stoppingDistance;
            if (!hasTarget || isStopped || left <= 1e-3f) { velocity = Vector3.zero; return; }
            Vector3 dir = to.normalized;
            velocity = dir * speed;
            if (updatePosition) transform.position += dir * Mathf.Min(speed * dt, left);
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
