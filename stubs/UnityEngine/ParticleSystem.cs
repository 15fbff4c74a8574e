// Stand-in for the engine's ParticleSystem: remembers whether it was played and its duration; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float duration = 5f;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // A view onto the system, so setting a copy's duration changes the system, as in the engine.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }
        }
    }
}
