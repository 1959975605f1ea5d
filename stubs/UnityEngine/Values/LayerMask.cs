// Stand-in of UnityEngine.LayerMask (engine stand-in): the engine's built-in layers, and the project's
// own layer names (from the missing project settings) numbered from 8 in the order they are first asked.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (Layers)
            {
                if (!Layers.Contains(layerName))
                {
                    Layers.Add(layerName);
                }
                return Layers.IndexOf(layerName);
            }
        }
    }
}
