/*
 * Panel offering recommended deck compositions. Show stores the caller's callback and plays a
 * tutorial message that ends with a finger on the _atButton. The chosen option's number becomes a
 * power type sent to the server, and the returned cards go to the callback. Cancel only hides the
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameKit;
using Lorderix.API;
using Lorderix.API.Decks;
using Lorderix.Structures;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Decks {
    public class RecommendDeckView : MonoBehaviour {

        [SerializeField]
        private GameObject _atButton = null;
        [SerializeField]
        private TutorialRoot _tutorialRoot = null;
        private Action<List<ViewCardBattle>> _callback = null;

        public void Show(Action<List<ViewCardBattle>> callback) {
            var continueCallback = new System.Action(() => {
                _tutorialRoot.DisplayTutorialFinger(_atButton, TutorialFingerType.DOWN, new Vector3(0, 50, 0));
                _tutorialRoot.CreateTutorialButton(_atButton.GetComponent<Button>());
            });
            _callback = callback;
            _tutorialRoot.DestroyAll();
            _tutorialRoot.DisplayTutorialMessage(gameObject, new StringBuilder().AppendLine("おすすめ編成は３つのタイプがあるんだけど、").Append("今回は体力重視にしてみよう♪").ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.VERY_JOY, continueCallback);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Value comes from the tapped button and is cast to BattleDeckPowerType. The callback is
        /// cleared after use, so each Show serves one submission.
        /// </summary>
        public void OnClickedSubmitButton(int value) {
            _tutorialRoot.DestroyAll();
            var request = new GetRecommendedDeck((BattleDeckPowerType)value);
            AppSceneController.CommunicateServer<GetRecommendedDeckResponse>(request, reponse => {
                _callback(reponse.ViewCards);
                _callback = null;
                gameObject.SetActive(false);
            });
        }

        public void OnClickedCancelButton() {
            gameObject.SetActive(false);
        }
    }
}
