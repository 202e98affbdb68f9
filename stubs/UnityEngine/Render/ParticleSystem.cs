// Stand-in for Unity's ParticleSystem (the engine is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    // Particles are counted and aged, not drawn; stopped once it no longer emits and its last
    // particle is gone. Its renderer is a separate ParticleSystemRenderer the scene adds.
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
        }

        // Like Unity's modules, these are views: setting a property through a copy changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration { set { system.duration = value; } }
            public bool loop { set { system.loop = value; } }
            public bool playOnAwake { set { system.playOnAwake = value; } }
            public MinMaxCurve startSpeed { set { system.startSpeed = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled { set { system.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
        }

        private float duration = 5f;
        private bool loop = true;
        private bool playOnAwake = true;
        private MinMaxCurve startLifetime = 5f;
        private MinMaxCurve startSpeed = 5f;
        private int maxParticles = 1000;
        private bool emissionEnabled = true;
        private MinMaxCurve rateOverTime = 10f;

        private List<Particle> particles = new List<Particle>();
        private bool playing;
        private bool wasActive;
        private int lastStep;
        private float emitDebt;
        private static int steps;

        public float time { get; set; }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public int particleCount
        {
            get
            {
                Awaken();
                return particles.Count;
            }
        }

        public bool isPlaying
        {
            get { return !isStopped; }
        }

        public bool isStopped
        {
            get
            {
                Awaken();
                return !playing && particles.Count == 0;
            }
        }

        // Becoming active again restarts the system, playing it when playOnAwake is set. Noticed on
        // first use or step; a system that missed the last step was inactive then.
        private void Awaken()
        {
            bool active = gameObject.activeInHierarchy;
            if (active)
            {
                if (lastStep < steps)
                {
                    wasActive = false;
                }
                lastStep = steps;
            }
            if (active && !wasActive)
            {
                wasActive = true;
                particles.Clear();
                playing = false;
                if (playOnAwake)
                {
                    Play(false);
                }
            }
            wasActive = active;
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                system.Awaken();
                if (!system.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!system.playing)
                {
                    system.time = 0f;
                    system.emitDebt = 0f;
                    system.playing = true;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                system.playing = false;
            }
        }

        private ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
        }

        public void Emit(int count)
        {
            Awaken();
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                Particle particle = new Particle();
                particle.position = transform.position;
                particle.velocity = transform.forward * startSpeed.constant;
                particle.remainingLifetime = startLifetime.constant;
                particles.Add(particle);
            }
        }

        public int GetParticles(Particle[] destination)
        {
            Awaken();
            int count = Mathf.Min(particles.Count, destination.Length);
            particles.CopyTo(0, destination, 0, count);
            return count;
        }

        public void SetParticles(Particle[] source, int size)
        {
            particles = new List<Particle>(source);
            particles.RemoveRange(size, particles.Count - size);
        }

        private void Step(float dt)
        {
            Awaken();
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle particle = particles[i];
                particle.remainingLifetime -= dt;
                particle.position += particle.velocity * dt;
                if (particle.remainingLifetime <= 0f)
                {
                    particles.RemoveAt(i);
                }
                else
                {
                    particles[i] = particle;
                }
            }
            if (!playing)
            {
                return;
            }
            float emitTime = loop ? dt : Mathf.Min(dt, duration - time);
            time += dt;
            if (emissionEnabled && emitTime > 0f)
            {
                emitDebt += rateOverTime.constant * emitTime;
                int count = Mathf.FloorToInt(emitDebt);
                emitDebt -= count;
                Emit(count);
            }
            if (time >= duration)
            {
                if (loop)
                {
                    time %= duration;
                }
                else
                {
                    playing = false;
                }
            }
        }

        internal static void StepAll(float dt)
        {
            foreach (ParticleSystem system in RenderSupport.Live<ParticleSystem>())
            {
                system.Step(dt);
                system.lastStep = steps + 1;
            }
            steps++;
        }
    }
}
