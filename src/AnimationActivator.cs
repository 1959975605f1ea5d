/*
 * Forces the inspector-assigned Animator to jump straight to a named state, bypassing its
 * transitions.
 */
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// Animatorの指定したステートを強制的に再生するコンポーネント
    /// </summary>
    public class AnimationActivator : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector.
        /// </summary>
        [SerializeField]
        private Animator _child = null;

        public void Play(string stateName)
        {
            _child.Play(stateName);
        }
    }
}
