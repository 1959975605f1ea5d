// Stand-in helper for the UI components' references that the missing scenes would have set (scroll content, scrollbars, labels).
namespace UnityEngine.UI
{
    internal static class UIParts
    {
        // The child at the path, with its T. A placeholder makes the child as asked; on an object the code built, a missing child gives null.
        internal static T Find<T>(Component owner, string path) where T : Component
        {
            var child = owner.transform.Find(path);
            return child == null ? null : child.GetComponent<T>();
        }
    }
}
