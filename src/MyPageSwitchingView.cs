/*
 * Holds inspector-assigned references for a switching view: four card images, lists of banner
 * texts and images, and left and right buttons. The static Prefab property loads the view's prefab
 * from Resources.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
	public class MypageSwitchingView : AbstractSwitchingView
	{
		[SerializeField]
		public Image card1;

		[SerializeField]
		public Image card2;

		[SerializeField]
		public Image card3;

		[SerializeField]
		public Image card4;

		[SerializeField]
		public List<Text> bannerText;

		[SerializeField]
		public List<Image> banner;

		[SerializeField]
		public Button rightButton;
		
		[SerializeField]
		public Button leftButton;

		public static GameObject Prefab
		{
			get
			{
				// The prefab is loaded from Resources on every read of the property and comes back
				// null if nothing exists at this path.
				return Resources.Load<GameObject>("Prefabs/Mypage/MypageSwitchingSpace");
			}
		}
	}
}
