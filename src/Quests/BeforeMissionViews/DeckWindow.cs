/*
 * Shows the deck that will fight the mission: its name, card images, the user's BP gauges, the
 * mission's deck-type badge and a power preview. Set stores the BeforeMission structure that SetBp
 * and Power read later. Update keeps the BP gauges in step with the user's current BP.
 */
using Lorderix.Structures;
using Lorderix.Structures.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Quests.BeforeMissionViews
{
    /// <summary>
    /// 依頼開始前のデッキウィンドウ
    /// </summary>
    public class DeckWindow : MonoBehaviour
    {
        #region members

        #region fields

        [SerializeField] AsyncTextureLoader[] _cardImages;
        [SerializeField] Image[] _bpGauges;
        [SerializeField] Text _poewr;
        [SerializeField] Text _deckName;

        [SerializeField] Image _deckTypeOffense;
        [SerializeField] Image _deckTypeDefense;
        [SerializeField] Image _deckTypeTotal;

        /// <summary>
        /// The last BP value drawn; it stays null until the first draw, which forces that draw to
        /// happen.
        /// </summary>
        int? _prevBP;

        Structures.Quests.BeforeMission _structure;

        #endregion

        #region properties

        #endregion

        #endregion

        #region interface

        public void Set(UserQuestSession session, Structures.Quests.BeforeMission structure)
        {
            gameObject.SetActive(true);
            _structure = structure;
            _deckName.text = structure.ViewDeck.UserDeck.Name;
            for (var i = 0; i < _cardImages.Length; i++)
            {
                // Slot i shows the card whose Id matches CardIds[i], so each of the first
                // _cardImages.Length ids must hold a value, or .Value throws.
                var cardId = structure.ViewDeck.UserDeck.CardIds[i].Value;
                var card = structure.ViewDeck.ViewCards.Find(a => a.Card.Id == cardId);
                _cardImages[i].RequestedAsset = card.SquareFrameImageAsset;
            }

            RefleshUserCurrentBp();

            // One badge is visible for each of the three power types, and none for any other type.
            var powerType = _structure.Mission.Mission.BattleDeckType.GetPowerType();
            _deckTypeOffense.gameObject.SetActive(powerType == BattleDeckPowerType.Offense);
            _deckTypeDefense.gameObject.SetActive(powerType == BattleDeckPowerType.Defense);
            _deckTypeTotal.gameObject.SetActive(powerType == BattleDeckPowerType.Total);
        }

        #endregion

        #region unity lifecycle

        void Update()
        {
            RefleshUserCurrentBp();
        }

        #endregion

        #region private members

        void RefleshUserCurrentBp()
        {
            // Redraws only when the BP differs from the last value drawn. Gauge i is on when i is
            // below BP, so BP 2 lights gauges 0 and 1.
            if (_prevBP == null || _prevBP != GameKit.SingletonInstance<UserService>.SharedInstance.User.Bp)
            {
                for (var i = 0; i < _bpGauges.Length; i++)
                {
                    _bpGauges[i].gameObject.SetActive(i < GameKit.SingletonInstance<UserService>.SharedInstance.User.Bp);
                }
                _prevBP = GameKit.SingletonInstance<UserService>.SharedInstance.User.Bp;
            }
        }

        /// <summary>
        /// 指定したBPでのパワーを表示する
        /// </summary>
        /// <param name="bp"></param>
        public void SetBp(int bp)
        {
            // Before Set there is no structure to compute from, so nothing is shown.
            if (_structure == null)
            {
                return;
            }

            // The preview is unboosted power times the multiplier for this BP cost times the
            // stamina boost, formatted with no decimals and group separators; 1000 × 2 × 1 shows
            // "2,000" in a comma-grouping culture.
            _poewr.text = ((Power * _structure.BpBoostMap[bp] * _structure.StaminaBoost)).ToString("N0");
        }

        /// <summary>
        /// ＢＰに補正が加わっていないパワー部分
        /// </summary>
        public int Power
        {
            get
            {
                return _structure.ViewDeck.GetPower(_structure.Mission.Mission.BattleDeckType.GetPowerType());
            }
        }

        #endregion
    }
}
