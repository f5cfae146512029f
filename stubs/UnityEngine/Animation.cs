// Stand-in for the Unity engine: an Animator with parameters and a current state set by the host (the
// controller asset is missing), and the StateMachineBehaviour that an animator's states call.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        int state;

        /// <summary>FNV-1a over the name: stable from run to run.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>On a trigger, says whether it is set.</summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;

        /// <summary>Makes the named state of the base layer current, as the missing controller would.</summary>
        public void Play(string stateName) => state = StringToHash("Base Layer." + stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = state };
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
