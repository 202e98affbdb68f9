// Stand-in for Unity's Animator (the engine is not available here).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; private set; }
        public int fullPathHash { get; private set; }
        public float normalizedTime { get; private set; }

        internal AnimatorStateInfo(int shortNameHash, int fullPathHash, float normalizedTime)
        {
            this.shortNameHash = shortNameHash;
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == shortNameHash || hash == fullPathHash;
        }
    }

    // No state machine: the state changes only through Play, and its time runs with speed.
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public float speed = 1f;
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
        private string state = "";
        private int stateHash;
        private float normalizedTime;

        public string CurrentState
        {
            get { return state; }
        }

        public bool isInitialized
        {
            get { return gameObject.activeInHierarchy; }
        }

        // Unity hashes state and parameter names with CRC32.
        public static int StringToHash(string name)
        {
            int hash = (int)Texture2D.Crc32(Encoding.UTF8.GetBytes(name));
            names[hash] = name;
            return hash;
        }

        public void SetStateLength(string stateName, float seconds)
        {
            lengths[stateName] = seconds;
        }

        private float StateLength()
        {
            float length;
            return lengths.TryGetValue(state, out length) ? length : 1f;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The layer argument is ignored, whereas Unity plays the state on the given layer.
            Enter(StringToHash(stateName), normalizedTime);
        }

        // Hash 0 keeps the current state and only moves its time, as in Unity.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Enter(stateNameHash, normalizedTime);
        }

        private void Enter(int hash, float time)
        {
            bool sameState = hash == 0 || hash == stateHash;
            if (hash != 0)
            {
                string name;
                stateHash = hash;
                state = names.TryGetValue(hash, out name) ? name : hash.ToString();
            }
            if (!float.IsNegativeInfinity(time))
            {
                normalizedTime = time;
            }
            else if (!sameState)
            {
                normalizedTime = 0f;
            }
        }

        public void SetTime(double time)
        {
            normalizedTime = (float)(time / StateLength());
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored, so every layer reports this one state under a "Base Layer."
            // path. Unity reads the requested layer.
            return new AnimatorStateInfo(stateHash, StringToHash("Base Layer." + state), normalizedTime);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return RenderSupport.Read(floats, name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return RenderSupport.Read(bools, name);
        }

        // Without transitions to use them up, triggers stay set.
        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        internal static void StepAll(float dt)
        {
            foreach (Animator animator in RenderSupport.Live<Animator>())
            {
                if (animator.enabled && animator.stateHash != 0)
                {
                    animator.normalizedTime += dt * animator.speed / animator.StateLength();
                }
            }
        }
    }
}
