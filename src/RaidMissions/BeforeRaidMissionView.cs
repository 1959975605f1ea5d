/*
 * Holds the BP amount chosen before a raid mission. Each change asks RaidMissionController to
 * recompute the deck's total power.
 */
using UnityEngine;

namespace Lorderix.RaidMissions
{
    public class BeforeRaidMissionView : MonoBehaviour
    {
        [SerializeField]
        private RaidMissionController _controller;

        [SerializeField]
        private GameObject[] _bpOnButtons;

        /// <summary>
        /// The default is 1, which matches the reset done in Show.
        /// </summary>
        private int _selectedBp = 1;

        public int SelectedBp
        {
            get
            {
                return _selectedBp;
            }
            set
            {
                _selectedBp = value;
            }
        }

        /// <summary>
        /// Every "on" button is turned off, then the first is turned on and BP is set to 1. This
        /// needs at least one entry in _bpOnButtons, or index 0 throws. The total power is
        /// refreshed before the panel is shown.
        /// </summary>
        public void Show()
        {
            for (int i = 0; i < _bpOnButtons.Length; i++)
            {
                _bpOnButtons[i].SetActive(false);
            }
            _bpOnButtons[0].SetActive(true);
            OnChangedSelectedBp(1);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Besides storing the value, this makes the controller recompute the deck total power.
        /// </summary>
        public void OnChangedSelectedBp(int bp)
        {
            SelectedBp = bp;
            _controller.RefreshDeckTotalPower();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
