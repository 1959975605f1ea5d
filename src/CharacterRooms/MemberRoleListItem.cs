/*
 * Shows a role name and a person's name in two separately assigned Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRooms
{
    public class MemberRoleListItem : MonoBehaviour
    {
        [SerializeField] private Text _roleName;
        [SerializeField] private Text _name;

        public void Set(string roleName, string name)
        {
            _roleName.text = roleName;
            _name.text = name;
        }
    }
}
