/*
 * Holds a SpriteStudio root and looks up its parts by id, returning null when the id is unknown.
 */
using UnityEngine;

namespace Lorderix.SpriteStudio
{
    public class Controller : MonoBehaviour
    {
        public Script_SpriteStudio_Root Root { get; set; }


        public Library_SpriteStudio.Control.Parts FindParts( string id )
        {
            var partIndex   = Root.IDGetParts( id );
            if ( partIndex < 0 )
            {
                return null;
            }

            // Reached only with a non-negative index from IDGetParts.
            return Root.ControlGetParts( partIndex );
        }
    }
}
