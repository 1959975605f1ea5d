// Stand-in of UnityEngine.EventSystems.EventSystem and BaseInputModule: the current event system is the first
// enabled one; setting current moves an enabled one to the front, and setting anything else changes nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> Enabled = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                Enabled.RemoveAll(e => e == null);
                return Enabled.Count > 0 ? Enabled[0] : null;
            }
            set
            {
                if (Enabled.Remove(value))
                {
                    Enabled.Insert(0, value);
                }
            }
        }

        public BaseInputModule currentInputModule
        {
            get
            {
                var modules = GetComponents<BaseInputModule>();
                foreach (var module in modules)
                {
                    if (module.IsActive())
                    {
                        return module;
                    }
                }
                return null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            Enabled.Remove(this);
            base.OnDisable();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public virtual void DeactivateModule() { }
    }
}
