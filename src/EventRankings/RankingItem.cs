/*
 * Fills one ranking row with rank, name, score and the small image of the user's icon card. The
 * logged-in user's own row gets a distinct frame.
 */
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventRankings {
    public class RankingItem : MonoBehaviour {
        [SerializeField]
        private GameObject _frame;
        [SerializeField]
        private GameObject _selfFrame;
        [SerializeField]
        private Text _rank;
        [SerializeField]
        private AsyncTextureLoader _cardIcon;
        [SerializeField]
        private Text _userName;
        [SerializeField]
        private Text _score;

        public void Show(int rank, string userName, int score, int iconCardId, string user_id) {
            this._rank.text = rank.ToString();
            this._userName.text = userName;
            this._score.text = score.ToString();
            this._cardIcon.RequestedAsset = Character.GetSmallImageAsset(iconCardId);

            // The row is matched against the current user's id from UserService, and exactly one
            // of the two frames ends up active.
            bool isSelf = UserService.SharedInstance.User.Id == user_id;
            this._frame.SetActive(!isSelf);
            this._selfFrame.SetActive(isSelf);
        }
    }
}
