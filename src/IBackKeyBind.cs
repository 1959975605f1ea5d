using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// Something the back key can trigger. BackKeyService orders the active ones by camera depth,
    /// sort priority and then the transform's place in the hierarchy, and executes the first.
    /// </summary>
    public interface IBackKeyBind
    {
        Transform transform { get; }

        void Execute();
    }
}
