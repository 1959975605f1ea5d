/*
 * Writes a member's name into the assigned _name Text; RequireComponent also ensures a Text exists
 * on this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRooms
{
    [RequireComponent(typeof(Text))]
    public class MemberListItem : MonoBehaviour
    {
        [SerializeField] private Text _name;

        public void Set(string name)
        {
            _name.text = name;
        }
    }
}
