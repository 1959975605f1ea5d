/*
 * Edits one deck fetched from the server and returns to the controller that opened it.
 * onWillAppear reads the deck id and back target from the parameters, loads the deck and shows it.
 * onAppear starts a tutorial message aimed at the recommend button, shows a rules panel outside
 * the tutorial until its read flag is saved, and stores whether the game is in tutorial. The back
 * button uses that flag and the deck view's modified state: during the tutorial it does nothing,
 * otherwise a modified deck goes through a save confirmation dialog before switching to
 * QuestIndexController with the deck id, to the stored type, or to CardMenuController when no type
 * resolved.
 */
using Lorderix.API.Decks;
using System;
using UnityEngine;
using System.Collections.Generic;

using GameKit;
using Lorderix.Decks;
using Lorderix.Tutorials;

namespace Lorderix
{
	public class DeckController : AppSceneController
	{
		//=====================================================
		// Static.
		//=====================================================
		public static string SceneName { get { return "Deck"; } }
		protected override BgmType BGM { get { return BgmType.MyPage2; } }
		/// <summary>
		/// backControllerType must not be null, because its FullName is read here.
		/// </summary>
		public static ControllerParameter GenerateParameter(int deckId, Type backControllerType, Dictionary<string,object> backControllerParameter)
		{
			return new ControllerParameter{
				{ "deck_id", deckId },
				{ "back_controller_type", backControllerType.FullName },
				{ "back_controller_parameter", backControllerParameter},
			};
		}

		//=====================================================
		// Value.
		//=====================================================
		[SerializeField] DeckView _deckView;
		[SerializeField] GameObject _ruleViewPrefab;
		[SerializeField] GameObject _canvas;
		[SerializeField] TutorialRoot _tutorialRoot;

		Type _nextControllerType;
		Dictionary<string, object> _nextControllerParameter;
		bool _isTutorial;



		//=====================================================
		// Implement AppSceneController.
		//=====================================================
		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			// Deck 1 is loaded when no parameter is given, and the back target then stays unset.
			var deckId = 1;
			if (controllerParameter != null) {
				deckId = controllerParameter.GetValue("deck_id", deckId);
				// A name that Type.GetType cannot resolve leaves this null, which sends back
				// navigation to CardMenuController.
				_nextControllerType = Type.GetType(controllerParameter.GetValue<string>("back_controller_type"));
				_nextControllerParameter = controllerParameter.GetValue<Dictionary<string, object>>("back_controller_parameter");
			}

			var request = new ShowRequest (deckId);
			CommunicateServerOnWillAppear<ShowResponse>(request, response => {
				_deckView.Show(response);
				completion(ControllerTransitionStatus.Completed);
			}, completion);
		}

		protected override void onAppear()
		{
			// Second tutorial step: points at the recommend button and creates a tutorial button
			// for it.
			Action nextMessage = () => {
				_tutorialRoot.DisplayTutorialFinger(_deckView.RecommendButton.gameObject, TutorialFingerType.DOWN, new Vector3(0f , 50f ,0f ));

				_tutorialRoot.CreateTutorialButton(_deckView.RecommendButton , true);
			};

			_tutorialRoot.DisplayTutorialMessage(_deckView.gameObject, "それじゃあ、<color=#fe4e46>おすすめ編成</color>を選んでみようか", TutorialMessagePositionType.CENTER , TutorialMessageCharacterExpressionType.DEFAULT, nextMessage , false);

			// The rules panel appears only outside the tutorial and only while the saved flag is
			// false, so after its close action has run it is not shown again.
			if (GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus) == false && PrefUtil.GetBool("ReadDeckControllerRule" , false) == false)
			{
				var ruleView = GameObject.Instantiate(_ruleViewPrefab);
				ruleView.transform.SetParent(_canvas.transform , false);
				// The close action saves the read flag first and then destroys the panel instance
				// created above.
				ruleView.GetComponent<RuleView>().Show(Tutorial.Type.Deck , 4 , () => {
					// 見たことを記録する。
					PrefUtil.SetBool("ReadDeckControllerRule" , true);
					// 子のルール画面を消す。
					GameObject.Destroy(ruleView);
				});
			}

			// Set at the end of onAppear, so until onAppear runs the flag is false and the back
			// button works.
			_isTutorial = GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus);
		}

		public override void OnClickedBackButton()
		{
			// During the tutorial the back button is ignored.
			if (_isTutorial) {
				return;
			}

			// QuestIndexController receives a parameter rebuilt from the stored set and the
			// current deck id rather than the stored set as it is.
			if(_nextControllerType == typeof(QuestIndexController)) {
				if(_deckView.IsDeckModified()){
					// For a modified deck the switch runs inside the callback given to the save
					// confirmation dialog.
					_deckView.ShowSaveDeckConfirmDialog(()=>{
						var go = QuestIndexController.GenerateParameterFromDeck(_nextControllerParameter, _deckView.DeckId);
						AppApplication.SwitchController<QuestIndexController>(go);
					});
				}else{
					var go = QuestIndexController.GenerateParameterFromDeck(_nextControllerParameter, _deckView.DeckId);
					AppApplication.SwitchController<QuestIndexController>(go);
				}

			}else if (_nextControllerType != null) {
				if(_deckView.IsDeckModified()){
					_deckView.ShowSaveDeckConfirmDialog(()=>{
						// The stored dictionary is wrapped in a new ControllerParameter before
						// switching.
						AppApplication.SwitchController(_nextControllerType, new ControllerParameter (_nextControllerParameter));
					});
				}else{
					AppApplication.SwitchController(_nextControllerType, new ControllerParameter (_nextControllerParameter));
				}
			} else {
				if(_deckView.IsDeckModified()){
					_deckView.ShowSaveDeckConfirmDialog(()=>{
						AppApplication.SwitchController<CardMenuController>(new ControllerParameter());
					});
				}else{
					AppApplication.SwitchController<CardMenuController>(new ControllerParameter());
				}
			}
		}

		//=====================================================
		// Public.
		//=====================================================
		public void SwitchNextController(){
			// Skips both the tutorial check and the save confirmation that OnClickedBackButton
			// applies.
			AppApplication.SwitchController(_nextControllerType, new ControllerParameter (_nextControllerParameter));
		}
	}
}
