/*
 * Holds the BP cost, limited to 0 to 3 in the inspector, that one BP toggle stands for, and gives
 * cached access to the Toggle it requires.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Quests
{
    [RequireComponent(typeof(Toggle))]
    public class BpToggle : MonoBehaviour
    {
        Toggle _toggle;

        [SerializeField, Range(0, 3)]
        int _bpCost;
        
        public Toggle Toggle
        {
            get
            {
                return  _toggle ?? (_toggle = GetComponent<Toggle>());
            }
        }
        
        public int BpCost { get { return _bpCost; }}
    }
}
