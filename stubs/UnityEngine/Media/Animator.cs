// Stand-in of UnityEngine.Animator (engine stand-in): holds the state asked for; every state reports itself finished.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly int _hash;

        internal AnimatorStateInfo(string name, int hash)
        {
            _name = name;
            _hash = hash;
        }

        // Nothing is animated, so the state has always run to its end.
        public float normalizedTime { get { return 1f; } }
    }

    public class Animator : Behaviour
    {
        private string _stateName;
        private int _stateHash;

        internal static int StringToHash(string name) { return (name ?? "").GetHashCode(); }

        public void Play(string stateName)
        {
            _stateName = stateName;
            _stateHash = StringToHash(stateName);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            // Hash 0 replays the current state.
            if (stateNameHash != 0)
            {
                _stateName = null;
                _stateHash = stateNameHash;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_stateName, _stateHash);
        }
    }
}
