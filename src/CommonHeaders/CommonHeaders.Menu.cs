/*
 * Handles the header menu's navigation buttons. Most follow one rule: if the target controller is
 * already loaded the menu just closes, otherwise the app switches to that controller. Info and
 * mail add a sub controller on top instead, help opens a web page, and the character room reuses a
 * loaded Mypage.
 */
using UnityEngine;

namespace Lorderix.CommonHeaders
{
	[AddComponentMenu("Scripts/Lorderix.CommonHeaders/CommonHeaders.Menu")]
	public class Menu : MonoBehaviour
	{
		[SerializeField] private GameObject _cardButton;

		/// <summary>
		/// GetComponentInParent also checks this object, so a CommonHeaderMenuObjects on the menu
		/// itself or on any ancestor is destroyed whole; without one only this object is destroyed.
		/// </summary>
		private void CloseMenu()
		{
			var commonHeaderMenuObjects = gameObject.GetComponentInParent<CommonHeaderMenuObjects>();
			if (commonHeaderMenuObjects != null)
			{
				commonHeaderMenuObjects.OnClickedCloseButton();
			}
			else
			{
				Destroy(gameObject);
			}
		}

		public void OnClickedStoryIndexButton()
		{
			if (AppApplication.IsLoadedController<StoryIndexController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<StoryIndexController>();
			}
		}

		public void OnClickedQuestIndexButton()
		{
			if (AppApplication.IsLoadedController<QuestIndexController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<QuestIndexController>();
			}
		}

		public void OnClickedGachaButton()
		{
			if (AppApplication.IsLoadedController<GachaController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<GachaController>();
			}
		}

		public void OnClickedCharacterRoomButton()
		{
			// Unlike the other screens, a loaded Mypage stays in place and is told to show its
			// room view after the menu closes.
			if (AppApplication.IsLoadedController<MypageController>())
			{
				CloseMenu();
				var mypage = FindObjectOfType<MypageController>();
				mypage.OnClickedRoomButton();
			}
			else
			{
				// When Mypage is not loaded, the requested view travels in the switch parameter
				// instead.
				var parameter = MypageController.GenerateParameter(MypageController.ViewType.CharacterRoom);
				AppApplication.SwitchController<MypageController>(parameter);
			}
		}

		public void OnClickedCardMenuButton()
		{
			if (AppApplication.IsLoadedController<CardMenuController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<CardMenuController>();
			}
		}

		public void OnClickedTalkButton()
		{
			if (AppApplication.IsLoadedController<TalkController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<TalkController>();
			}
		}

		public void OnClickedCharacterRoomIndexButton()
		{
			if (AppApplication.IsLoadedController<CharacterRoomIndexController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<CharacterRoomIndexController>();
			}
		}

		public void OnClickedItemButton()
		{
			if (AppApplication.IsLoadedController<ItemController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<ItemController>();
			}
		}

		public void OnClickedPurchaseButton()
		{
			if (AppApplication.IsLoadedController<PurchaseController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<PurchaseController>();
			}
		}

		public void OnClickedSettingButton()
		{
			if (AppApplication.IsLoadedController<SettingController>())
			{
				CloseMenu();
			}
			else
			{
				AppApplication.SwitchController<SettingController>();
			}
		}

		public void OnClickedInfoButton()
		{
			// Adds a sub controller without closing the menu or checking whether one is already
			// loaded.
			AppApplication.AddSubController<InfosController>();
		}

		public void OnClickedHelpButton()
		{
			// The help address is the API base URL with help/index.html joined on, opened through
			// NativeUtil rather than Application.OpenURL.
			var helpUrl = GameKit.UrlUtil.Combine(AppConfig.APIBaseURL, "help/index.html");
			NativeUtil.OpenURL(helpUrl);
		}

		public void OnClickedMailpageButton()
		{
			AppApplication.AddSubController<MailpageController>();
		}
	}
}
