using System;
using System.Reflection;

namespace Lorderix
{
    public static class RefrectionUtil
    {
        /// <summary>
        /// Returns null when none of the three lookups finds the type. The lookups run from
        /// cheapest to broadest.
        /// </summary>
        public static Type GetType(string TypeName)
        {
            // Try Type.GetType() first. This will work with types defined
            // by the Mono runtime, in the same assembly as the caller, etc.
            var type = Type.GetType(TypeName);
            if (type != null)
                return type;

            // If the TypeName is a full name, then we can try loading the defining assembly directly
            if (TypeName.Contains("."))
            {
                // Get the name of the assembly (Assumption is that we are using 
                // fully-qualified type names)
                var assemblyName = TypeName.Substring(0, TypeName.IndexOf('.'));

                // Attempt to load the indicated Assembly
                Assembly assembly = null;
                try
                {
                    assembly = Assembly.Load(assemblyName);
                }
                catch (Exception)
                {
                    // No assembly by that name; fall back to the referenced assemblies
                }

                // Ask that assembly to return the proper Type
                if (assembly != null)
                {
                    type = assembly.GetType(TypeName);
                    if (type != null)
                        return type;
                }
            }

            // If we still haven't found the proper type, we can enumerate all of the 
            // referenced assemblies and see if any of them define the type
            var currentAssembly = Assembly.GetExecutingAssembly();
            // Only assemblies referenced directly by this one are searched, not every loaded
            // assembly.
            var referencedAssemblies = currentAssembly.GetReferencedAssemblies();
            foreach (var assemblyName in referencedAssemblies)
            {
                // Load the referenced assembly
                var assembly = Assembly.Load(assemblyName);
                if (assembly != null)
                {
                    // See if that assembly defines the named type
                    type = assembly.GetType(TypeName);
                    if (type != null)
                        return type;
                }
            }

            // The type just couldn't be found...
            return null;
        }
    }
}
