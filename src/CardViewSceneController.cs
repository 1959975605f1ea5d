/*
 * Shows one card after fetching its properties from the server, using the id passed through
 * GenerateParameter. The response picks the view: the album view when it holds no card, otherwise
 * the card view, and the unused view is hidden. Changes reported by the card view are kept in
 * _modifiedAlbum and passed to the caller's callback when the back button is pressed. Once the
 * scene appears, ShowTutorial starts a chain of tutorial steps in which each message is given the
 * next step as its action argument.
 */
using System;
using UnityEngine;
using Lorderix.API.Cards;
using Lorderix.Structures;
using Lorderix.CardViews;
using Lorderix.Tutorials;
using GameKit;

namespace Lorderix
{
	public class CardViewSceneController : AppSceneSubController
	{
		//=====================================================
		// Static.
		//=====================================================
		public static string SceneName { get { return "CardViewScene"; } }
		protected override BgmType BGM { get { return BgmType.None; } }
		/// <summary>
		/// The keys here must match the ones read in onWillAppear; a null callback means back
		/// navigation reports nothing.
		/// </summary>
		public static ControllerParameter GenerateParameter(int cardId, Action<ViewAlbum> onModifiedCallback = null)
		{
			return new ControllerParameter {
				{ "card_id", cardId },
				{ "on_modified_callback", onModifiedCallback },
			};
		}



		//=====================================================
		// Value.
		//=====================================================
		[SerializeField] CardView _cardView;
		[SerializeField] AlbumView _albumView;
		[SerializeField] TutorialRoot _tutorialRoot;

		/// <summary>
		/// Comes from the "on_modified_callback" parameter; read again only in OnClickedBackButton.
		/// </summary>
		Action< ViewAlbum > _onModifiedCallback;
		/// <summary>
		/// Stays null until the card view reports a change, and each report replaces the previous
		/// one.
		/// </summary>
		ViewAlbum _modifiedAlbum;


		//=====================================================
		// Implement AppSceneSubController.
		//=====================================================
		protected override void onWillAppear(ControllerParameter controllerParameter, Action< IControllerTransitionStatus > completion)
		{
			// Without a card id the transition is canceled and no request is sent.
			if (controllerParameter != null && controllerParameter.ContainsKey("card_id")){
				int cardId = controllerParameter.GetValue<int>("card_id");

				_onModifiedCallback = controllerParameter.GetValue<Action<ViewAlbum>>("on_modified_callback", null);

				var request = new GetCardPropertiesRequest(cardId);
				CommunicateServerOnWillAppear<GetCardPropertiesResponse>(request, response => {
					// Completion is reported at the start of the response handler, before either
					// view is filled.
					completion(ControllerTransitionStatus.Completed);

					// A missing card means the album view is shown on its own.
					if (response.ViewAlbum.ViewCard == null) {
						_albumView.Show(response);
						_cardView.gameObject.SetActive(false);
					} else {
						_cardView.Show(response, (ViewAlbum modifiedAlbum) => {
							_modifiedAlbum = modifiedAlbum;
						});
						_albumView.gameObject.SetActive(false);
					}
				}, completion);
			}else{
				completion(ControllerTransitionStatus.Canceled);
			}
		}

		protected override void onAppear()
		{
			ShowTutorial();
		}

		public override void OnClickedBackButton()
		{
			// Both checks are needed: the callback may be absent and an unchanged card leaves
			// _modifiedAlbum null.
			if(_onModifiedCallback != null && _modifiedAlbum != null){
				_onModifiedCallback(_modifiedAlbum);
			}
			base.OnClickedBackButton();
		}

		private void ShowTutorial()
		{
			Action showNextTutorialMessage = () => {
				// The finger points at the card view's training button with an offset of 50 on the
				// y axis.
				_tutorialRoot.DisplayTutorialFinger(_cardView.TrainingButton.gameObject, TutorialFingerType.DOWN, new Vector3(0f , 50f ,0f ));

				_tutorialRoot.CreateTutorialButton(_cardView.TrainingButton , true);
			};
			Action firstMessage = () => {
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("せっかくだから");
				sb.AppendLine();
				sb.Append("この<color=#fe4e46>カード</color>を育成してみてくれる？");
				sb.AppendLine();
				sb.Append("<color=#fe4e46>育成</color>ボタンを押して<color=#fe4e46>育成pt</color>を振りわけよう");
				_tutorialRoot.DisplayTutorialMessage(_cardView.gameObject, sb.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, showNextTutorialMessage , false);
			};
			var builder = new System.Text.StringBuilder();
			builder.Append("えへへ……");
			builder.AppendLine();
			builder.Append("自分の<color=#fe4e46>カード</color>を見るのは恥ずかしいかも♪");
			// Clears any earlier tutorial objects before the first message of the chain is
			// displayed.
			_tutorialRoot.DestroyAll();
			_tutorialRoot.DisplayTutorialMessage(_cardView.gameObject, builder.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SHY, firstMessage , false);
		}
	}
}
