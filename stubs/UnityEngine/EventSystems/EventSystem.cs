// Stand-in of UnityEngine.EventSystems.EventSystem and BaseInputModule: the current event system is the first one enabled.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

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
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
            base.OnDisable();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public virtual void DeactivateModule() { }
    }
}
