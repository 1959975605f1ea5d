/*
 * Mixer gacha screen. It shows a card list whose result callback displays the drawn cards, the
 * bonus contents and the card-change animation chain. Outside the tutorial, a rule view appears
 * the first time, and a flag saved in prefs keeps it from appearing again. The back button closes
 * the result views before leaving for CardMenuController.
 */
using System;
using System.Linq;
using UnityEngine;
using GameKit;
using Lorderix.MixerGachas;
using Lorderix.Tutorials;

namespace Lorderix
{
    public class MixerGachaController : AppSceneController
    {
        [SerializeField] AsyncTextureLoader _background = null;
        [SerializeField] CardListView _cardListView = null;
        [SerializeField] GachaBonusResultView _bonusResultView = null;
        [SerializeField] CardResultView _cardResultView = null;
        [SerializeField] GameObject _ruleViewPrefab = null;
        [SerializeField] GameObject _canvas = null;

        /// <summary>
        /// Set for each result and read by the back button, which keeps the card result view open
        /// while bonus contents are pending.
        /// </summary>
        private bool _existAdditionalContents = false;

        public static string SceneName { get { return "MixerGacha"; } }
        protected override BgmType BGM { get { return BgmType.MyPage2; } }

        protected override void onWillAppear(ControllerParameter controllerParameter, System.Action<IControllerTransitionStatus> completion)
        {
            _background.RequestedAsset = AssetDictionary.GetFunctionBackgroundImage("mixer_gacha_index");

            _cardListView.Show(ShowResult);

            if (completion != null)
            {
                completion(ControllerTransitionStatus.Completed);
            }
        }

        protected override void onAppear()
        {
            // The rule view is skipped during the tutorial and once the
            // "ReadMixerGachaControllerRule" pref is true.
            if (!SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial() &&
                !PrefUtil.GetBool("ReadMixerGachaControllerRule"))
            {
                var ruleViewObject = Instantiate(_ruleViewPrefab);
                ruleViewObject.transform.SetParent(_canvas.transform, false);
                ruleViewObject.GetComponent<RuleView>().Show(Tutorial.Type.MixerGacha, 3, () =>
                {
                    // The flag is saved only when the rule view's callback fires, so closing the
                    // app earlier shows it again.
                    PrefUtil.SetBool("ReadMixerGachaControllerRule", true);
                    Destroy(ruleViewObject);
                });
            }
        }

        void ShowResult(Gachas.Result result, UserModification modification)
        {
            // Re-shows the list with the same callback so it is ready for the next mix.
            _cardListView.Show(ShowResult);
            // Null-safe: a null or empty bonus list both count as no bonus.
            _existAdditionalContents = null != result.AdditionalContents && result.AdditionalContents.Any();
            if(result.Cards.Any()){
                // Finds each result card's diff by card id and takes its new limit-broken count.
                // For cards [A, B], this gives [diffA.NewLimitBrokenCount,
                // diffB.NewLimitBrokenCount]. Each card must have a matching diff in modification.
                // A repeated card id gets the first matching diff each time.
                var levelBrokenCounts = result.Cards.Select(card => modification.CardDiffs.Find(a => a.Card.Id == card.Id).NewLimitBrokenCount).ToList();
                // With bonus contents, the bonus view opens from the card result view's close
                // callback, so the two are shown one after the other.
                if (_existAdditionalContents) {
                    _cardResultView.Show(result.Cards.Select(x => x.Id).ToList(),
                                         result.NewCardIds,
                                         result.AlbumCardIds,
                                         result.Specials,
                                         levelBrokenCounts, () => _bonusResultView.Show(result.AdditionalContents));

                } else {
                    _cardResultView.Show(result.Cards.Select(x => x.Id).ToList(),
                                         result.NewCardIds,
                                         result.AlbumCardIds,
                                         result.Specials,
                                         levelBrokenCounts);

                }
            
            } else if (_existAdditionalContents) {
                // No cards but some bonus contents: the bonus view is shown directly.
                _bonusResultView.Show(result.AdditionalContents);
            }

            // The animation and unlocked-story chain is added separately from the result views.
            // Here the story controller gets no completion callback.
            if (modification != null && modification.CardDiffs.Count > 0)
            {
                Action complete = () =>
                {
                    var param = UnlockedStoryController.GenerateParameter(modification.UnlockedStories);
                    AppApplication.AddSubController<UnlockedStoryController>(param);
                };
                var parameter = CardModificationAnimationSubController.GenerateParameter(modification, complete);
                AppApplication.AddSubController<CardModificationAnimationSubController>(parameter);
            }
        }

        /// <summary>
        /// Back first closes the bonus view, then the card result view, then leaves the screen. It
        /// does nothing while the card result view is open and bonus contents exist, because that
        /// view's close callback opens the bonus view.
        /// </summary>
        public override void OnClickedBackButton()
        {
            if (_bonusResultView.isActiveAndEnabled)
            {
                _bonusResultView.Hide();
            }
            else if (_cardResultView.isActiveAndEnabled)
            {
                if (_existAdditionalContents)
                {
                    return;
                }
                _cardResultView.Hide();
            }
            else
            {
                AppApplication.SwitchController<CardMenuController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
            }
        }
    }
}
