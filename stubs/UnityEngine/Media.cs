// Stand-in for the Unity engine, not Unity itself: animation states, sound, particle effects and
// sphere colliders. Sounds and effects show as lines on the console.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) => this.state = state;

        public bool IsName(string name) => name == state;
    }

    public class Animator : Behaviour
    {
        // The controller's data, set by the scene: the state it starts in, and an optional next
        // state taken after nextAfter seconds in it while the object is active.
        public string state;
        public string nextState;
        public float nextAfter;
        float timeInState;

        public void Play(string stateName, int layer)
        {
            if (stateName != state)
                Console.WriteLine($"({gameObject.name}: {stateName})");
            state = stateName;
            timeInState = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(state);

        void Awake() => Console.WriteLine($"({gameObject.name}: {state})");

        void Update()
        {
            timeInState += Time.deltaTime;
            if (nextState != null && timeInState >= nextAfter)
            {
                Play(nextState, 0);
                nextState = null;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        // The clip's length in seconds, set by the scene.
        public float clipLength = 1;
        public bool loop;
        public bool playOnAwake;
        public float volume = 1;
        bool playing, paused;

        /// <summary>Seconds played into the clip.</summary>
        public float time { get; private set; }

        public bool isPlaying => playing && !paused;

        /// <summary>Disabling the source stops it.</summary>
        public override bool enabled
        {
            get => base.enabled;
            set
            {
                base.enabled = value;
                if (!value)
                    Stop();
            }
        }

        /// <summary>Plays from the start, even when paused.</summary>
        public void Play()
        {
            playing = true;
            paused = false;
            time = 0;
            Console.WriteLine($"[sound] {gameObject.name}");
        }

        public void Stop() => playing = paused = false;

        public void Pause() => paused = playing;

        public void UnPause() => paused = false;

        void Awake()
        {
            if (playOnAwake)
                Play();
        }

        void Update()
        {
            if (isPlaying && (time += Time.deltaTime) >= clipLength)
            {
                if (loop)
                    time -= clipLength;
                else
                    playing = false;
            }
        }
    }

    public class ParticleSystem : Component
    {
        // How long the effect lives after its object becomes active, set by the scene.
        public float duration = 1;
        float startTime;

        public bool IsAlive() => Time.time - startTime < duration;

        void Awake()
        {
            startTime = Time.time;
            Console.WriteLine($"[effect] {gameObject.name}");
        }
    }

    /// <summary>A sphere about its object's position, its radius scaled with the object.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;

        internal Vector3 Center => transform.position;

        internal float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal bool Overlaps(Vector3 center, float r) => Vector3.Distance(Center, center) <= WorldRadius + r;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius) => Engine.objects
            .Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider>())
            .Where(c => c.Overlaps(position, radius))
            .ToArray();
    }
}
