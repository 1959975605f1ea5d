/*
 * Builds the gacha selection screen from the server's index response, pairing each gacha panel
 * under _panelRoot with a tab. Gachas that are not ticket-only are ordered by OrderNum, and each
 * gets its own panel and tab. Ticket-only gachas share one panel. Tabs are tracked by position in
 * _gachaPanelTabs; each tab's click handler captures that position and passes it to SetCurrentTab.
 * An execute click is confirmed in a dialog and sent to the server, and the response's parameter
 * opens GachaAnimationController. onAppear chains tutorial messages that end by pointing at the
 * multi-execute button recorded during setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Lorderix.API.Gachas;
using Lorderix.Gachas;
using Lorderix.Tutorials;
using Lorderix.Structures;

namespace Lorderix
{
	public class GachaController : AppSceneController
	{
		#region Inspectors
		[SerializeField]
		private TutorialRoot _tutorialRoot = null;
		[SerializeField]
		private GameObject _gachaPanelPrefab = null;
		[SerializeField]
		private GameObject _pointGachaPanelPrefab = null;
		[SerializeField]
		private GameObject _ticketGachaPanelPrefab = null;
		[SerializeField]
		private CardsView _cardsView = null;
		[SerializeField]
		private GameObject _gachaTabPrefab = null;
		[SerializeField]
		private GameObject _ticketGachaTabPrefab = null;
		[SerializeField]
		private TabGroup _mainWindow = null;
		[SerializeField]
		private RectTransform _tabRoot = null;
		[SerializeField]
		private RectTransform _ticketTabRoot = null;
		[SerializeField]
		private RectTransform _panelRoot = null;
		#endregion

		#region Variables
		/// <summary>
		/// Set in onWillAppear only during the tutorial, from the panel of a gacha whose CostType
		/// is Tutorial; the last step of onAppear targets it.
		/// </summary>
		private Button _tutorialExecuteGachaButton = null;
		/// <summary>
		/// Holds the frame of the last accepted execute click, so a second click in that same frame
		/// is dropped.
		/// </summary>
		private int _lastClickedExecuteButtonFrameCount = 0;
		/// <summary>
		/// Kept in creation order: gacha tabs first, then the ticket tab, so a list position equals
		/// the index captured by that tab's handler.
		/// </summary>
		private List<GachaPanelTab> _gachaPanelTabs = new List<GachaPanelTab>();

		public static string SceneName
		{
			get { return "Gacha"; }
		}

		protected override BgmType BGM
		{
			get { return BgmType.MyPage2; }
		}
		#endregion

		#region MonoBehaviour
		#endregion

		#region SceneController
		/// <summary>
		/// onWillAppear reads "gacha_id" to choose which panel starts selected.
		/// </summary>
		public static GameKit.ControllerParameter GenerateParameter(int gachaId)
		{
			var controllerParameter = new GameKit.ControllerParameter()
			{
				{ "gacha_id", gachaId },
			};

			return controllerParameter;
		}

		public override void OnClickedBackButton()
		{
			// While the tutorial is active the back button returns early and the user stays on
			// this screen.
			if (GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial())
			{
				// 戻るボタンを押せない
				return;
			}

			AppApplication.SwitchController<MypageController>(new GameKit.ControllerParameter(), default(Action<GameKit.IController>), default(Action<GameKit.IControllerTransitionStatus>), Loading.LoadingViewType.FullScreen);
		}

		protected override void onWillAppear(GameKit.ControllerParameter controllerParameter, Action<GameKit.IControllerTransitionStatus> completion)
		{
			// Stays 0 when no parameter is given, and then the first panel is selected unless a
			// later match overrides it.
			int selectGachaId = 0;
			if (controllerParameter != null)
			{
				selectGachaId = controllerParameter.GetValue("gacha_id", selectGachaId);
			}

			var request = new Lorderix.API.Gachas.IndexRequest();
			this.CommunicateServerOnWillAppear(request, (IndexResponse response) =>
			{
				int selectButtonIndex = 0;

				// Ticket-only gachas are skipped here and handled as one group below; the rest are
				// visited in ascending OrderNum.
				foreach (var viewGacha in response.ViewGachas.Where(a => a.Gacha.TicketOnly == false).OrderBy(a => a.Gacha.OrderNum))
				{
					// childCount before this panel is added is the index the new panel will get.
					// With panels A, B, C and selectGachaId set to B's id, childCount is 1 when B
					// is visited, so the index is 1. A later match overwrites an earlier one;
					// during the tutorial a gacha with CostTypeId 2 also matches.
					if (selectGachaId == viewGacha.Gacha.Id || (viewGacha.Gacha.CostTypeId == 2 && GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial()))
					{
						selectButtonIndex = _panelRoot.childCount;
					}

					if ((GachaCostType)viewGacha.Gacha.CostType == GachaCostType.Point)
					{
						var pointPanel = Instantiate<GameObject>(_pointGachaPanelPrefab);
						pointPanel.transform.SetParent(_panelRoot, false);
						this.AddTabObject(pointPanel, viewGacha.Gacha, viewGacha.ShouldShowNewBadge);

						var pointGachaPanel = pointPanel.GetComponent<PointGachaPanel>();
						// The user's points are shown with a "Pt" suffix, so 120 becomes "120Pt".
						var pointString = GameKit.SingletonInstance<UserService>.SharedInstance.User.GachaPt + "Pt";
						pointGachaPanel.Show(viewGacha, pointString, this.OnClickedExecuteButton, this.OnClickedCardsButton, OnClickedDescriptionButton);
					}
					else
					{
						var gachaPanel = Instantiate<GameObject>(_gachaPanelPrefab);
						gachaPanel.transform.SetParent(_panelRoot, false);
						this.AddTabObject(gachaPanel, viewGacha.Gacha, viewGacha.ShouldShowNewBadge);
						var panel = gachaPanel.GetComponent<GachaPanel>();
						// Records the button that the final tutorial step in onAppear highlights.
						if (GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial() && viewGacha.Gacha.CostType == GachaCostType.Tutorial)
						{
							this._tutorialExecuteGachaButton = panel.GetMultiExecuteGachaButton();
						}
						panel.Show(viewGacha, this.OnClickedExecuteButton, this.OnClickedCardsButton, OnClickedDescriptionButton);
					}
				}

				// The ticket panel is parented even when the ticket total is zero; the tab and the
				// panel contents are added only when it is positive.
				if (response.TicketOnlyGachas.Count > 0)
				{
					var ticketPanel = Instantiate<GameObject>(_ticketGachaPanelPrefab);
					ticketPanel.transform.SetParent(_panelRoot, false);

					var ticketAmount = response.TicketOnlyGachas.Select(a => a.TicketAmount).Sum();
					if (ticketAmount > 0)
					{
						// The first ticket-only gacha supplies the data for the shared ticket tab.
						var gacha = response.TicketOnlyGachas.First().Gacha;
						this.AddTicketTabObject(ticketPanel, gacha);

						var ticketGachaPanel = ticketPanel.GetComponent<TicketGachaPanel>();
						ticketGachaPanel.Show(response.TicketOnlyGachas, this.OnClickedExecuteButton, this.OnClickedCardsButton);
					}
				}

				// Only the selected panel stays active; every other child of _panelRoot is
				// deactivated.
				var targetTransform = _panelRoot.GetChild(selectButtonIndex);
				foreach (Transform childTransform in _panelRoot.transform)
				{
					childTransform.gameObject.SetActive(childTransform == targetTransform);
				}
				// Highlights the tab at the same index as the panel left active.
				this.SetCurrentTab(selectButtonIndex);

				// completion may be null, so it is checked before the call.
				if (completion != null)
				{
					completion(GameKit.ControllerTransitionStatus.Completed);
				}
			}, completion);
		}

		protected override void onAppear()
		{
			// チュートリアルガチャ限定の処理
			Action callback2 = () =>
			{
				_tutorialRoot.DisplayTutorialFinger(_tutorialExecuteGachaButton.gameObject, TutorialFingerType.DOWN, new Vector3(0, 70));
				_tutorialRoot.CreateTutorialButton(_tutorialExecuteGachaButton);
			};
			// The steps are chained through the last argument of DisplayTutorialMessage. The
			// message in sb2 is shown with callback1, and callback1's message passes callback2,
			// which places the finger and a tutorial button on the recorded execute button.
			Action callback1 = () =>
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("今回ははじめてだから、");
				sb.AppendLine();
				sb.Append("無料で<color=#fe4e46>プレミアガチャ</color>が引けるよ♪");
				sb.AppendLine();
				sb.Append("<color=#fe4e46>10回引く</color>を押してみて☆");
				_tutorialRoot.DisplayTutorialMessage(_mainWindow.gameObject, sb.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.DEFAULT, callback2);
			};

			System.Text.StringBuilder sb2 = new System.Text.StringBuilder();
			sb2.Append("<color=#fe4e46>ガチャ</color>では生徒たちの<color=#fe4e46>カード</color>が手に入るよ");
			sb2.AppendLine();
			sb2.Append("いろんな思い出が詰まってるから、");
			sb2.AppendLine();
			sb2.Append("集めてみてね♪");
			_tutorialRoot.DisplayTutorialMessage(_mainWindow.gameObject, sb2.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.DEFAULT, callback1);
		}

		private void AddTabObject(GameObject panel, Gacha gacha, bool isNew)
		{
			var tabObj = Instantiate<GameObject>(_gachaTabPrefab);
			tabObj.transform.SetParent(_tabRoot, false);

			// The index is read before Add, so it equals this tab's position in the list; for
			// example, the third tab captures 2.
			var index = _gachaPanelTabs.Count;
			var tabPanel = tabObj.GetComponent<GachaPanelTab>();
			tabPanel.Show(gacha, isNew, () =>
			{
				this.OnClickedTab(index);
			});
			_gachaPanelTabs.Add(tabPanel);
			// Registers the panel together with its tab on the main window.
			_mainWindow.AddOtherHideTabObject(panel, tabPanel.gameObject);
		}

		private void AddTicketTabObject(GameObject panel, Gacha gacha)
		{
			var tabObj = Instantiate<GameObject>(_ticketGachaTabPrefab);
			tabObj.transform.SetParent(_ticketTabRoot, false);

			// The ticket tab uses the same list, so its index follows all the gacha tabs.
			var index = _gachaPanelTabs.Count;
			var tabPanel = tabObj.GetComponent<GachaPanelTab>();
			tabPanel.Show(gacha, false, () =>
			{
				this.OnClickedTab(index);
			});
			_gachaPanelTabs.Add(tabPanel);
			_mainWindow.AddOtherHideTabObject(panel, tabPanel.gameObject);
		}

		private void OnClickedTab(int index)
		{
			this.SetCurrentTab(index);
		}
		/// <summary>
		/// Marks only the tab at index as current and clears all others; an index outside the list
		/// leaves none current.
		/// </summary>
		private void SetCurrentTab(int index)
		{
			for (var i = 0; i < _gachaPanelTabs.Count; i++)
			{
				_gachaPanelTabs[i].SetCurrent(i == index);
			}
		}

		private void OnClickedExecuteButton(ViewGacha viewGacha, int executeCount)
		{
			// 二重タップを防ぐために弾く
			if (this._lastClickedExecuteButtonFrameCount == Time.frameCount)
			{
				return;
			}

			this._lastClickedExecuteButtonFrameCount = Time.frameCount;
			// The confirmation text is looked up by executeCount in the map the server sent with
			// this gacha's view data.
			var message = viewGacha.ExecuteCountConfirmMap[executeCount];

			ModalDialog.ShowYesNo("確認", message, submitted =>
			{
				if (submitted)
				{
					// ByTicket from the view data tells the request whether this draw uses
					// tickets.
					var request = new Lorderix.API.Gachas.ExecuteRequest(viewGacha.Gacha.Id, executeCount, viewGacha.ByTicket);

					CommunicateServer(request, (ExecuteResponse response) =>
					{
						// The server response supplies the full parameter for the animation scene,
						// including the scene to return to.
						AppApplication.SwitchController<GachaAnimationController>(response.GachaAnimationControllerParameter);
					});
				}
			}, ModalDialog.SizeType.S);
		}

		private void OnClickedCardsButton(int gachaId)
		{
			var request = new GetBallCardsIndexRequest(gachaId);
			CommunicateServer<GetBallCardsIndexResponse>(request, (GetBallCardsIndexResponse response) =>
			{
				this._cardsView.Show(gachaId, response);
			});
		}

		private void OnClickedDescriptionButton(int gachaId)
		{
			// The gacha id is appended as the id query value of the help page under the API base
			// URL.
			NativeUtil.OpenURL(GameKit.UrlUtil.Combine(AppConfig.APIBaseURL, "/web_browser/gachas/help?id=" + gachaId));
		}
		#endregion
	}
}
