// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity animation: plain holder of the parameters set, nothing is animated).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>Parameters are kept by id (StringToHash), so a name and its id reach the same value; a parameter
    /// never set reads as zero or false. There is no state machine: no state is current and time moves nothing.</summary>
    public sealed class Animator : Behaviour
    {
        // Readonly: a clone of the object starts with fresh parameters, as an instantiated animator does.
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public static int StringToHash(string name) => (int)Crc32.Compute(Encoding.UTF8.GetBytes(name));

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0f;

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => integers[id] = value;

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;

        /// <summary>A trigger is a bool that stays set: no transition consumes it here.</summary>
        public void SetTrigger(string name) => SetBool(name, true);
        public void SetTrigger(int id) => SetBool(id, true);

        /// <summary>Layer 0 weighs 1 and the others 0 until set, as in the engine.</summary>
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f);

        /// <summary>No state machine: the state has no name.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;

        /// <summary>Nothing to evaluate.</summary>
        public void Update(float deltaTime) { }
    }

    public struct AnimatorStateInfo
    {
        private int fullPathHash;
        private int shortNameHash;

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash != 0 && (hash == fullPathHash || hash == shortNameHash);
        }
    }
}
