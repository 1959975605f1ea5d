using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// Something the back key can trigger. BackKeyService orders the candidates by their
    /// transform's place in the hierarchy and executes the topmost one.
    /// </summary>
    public interface IBackKeyBind
    {
        Transform transform { get; }

        void Execute();
    }
}
