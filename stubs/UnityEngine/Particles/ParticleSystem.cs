// Stand-in for UnityEngine.ParticleSystem and its emission module (Unity particles: plain holder of its state, nothing is emitted or drawn).
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }

    /// <summary>No particles are simulated: a system is alive while it plays.</summary>
    public sealed class ParticleSystem : Component
    {
        private bool emissionEnabled = true;
        private float rateOverDistance;

        public bool isPlaying { get; private set; }

        public float startDelay { get; set; }

        /// <summary>A handle to this system's emission settings: writes through it change the system.</summary>
        public EmissionModule emission => new EmissionModule(this);

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren)) system.isPlaying = true;
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem system in Affected(withChildren)) system.isPlaying = false;
        }

        /// <summary>Nothing is drawn, so the particles are not kept.</summary>
        public void Emit(int count) { }

        public bool IsAlive() => isPlaying;

        private ParticleSystem[] Affected(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
            public float rateOverDistanceMultiplier { get => system.rateOverDistance; set => system.rateOverDistance = value; }
        }
    }
}
