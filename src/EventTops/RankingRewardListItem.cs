/*
 * Fills one row of the ranking reward list. The row shows the reward's name, amount and image,
 * plus a message that includes the final rank, such as "3" followed by the rank-reward text.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventTops
{
    public class RankingRewardListItem : MonoBehaviour
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Text _amount;
        [SerializeField]
        private AsyncTextureLoader _textureLoader;

        public void Set(int finalRank,ViewContent viewContent)
        {
            _name.text = viewContent.DisplayName;
            _message.text = finalRank.ToString()+"位のランキング報酬です";
            _amount.text = viewContent.AmountWithSuffix;
            _textureLoader.RequestedAsset = viewContent.ImageAsset;
        }
    }
}
