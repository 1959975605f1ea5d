/*
 * Lists the player's characters fetched from the server and, when back is pressed, switches to a
 * controller chosen by the caller. The target type travels as its full name string and is turned
 * back into a Type with Type.GetType in onWillAppear, with an optional parameter set alongside.
 * With no parameter at all the back target falls back to MypageController.
 */
using System;
using UnityEngine;

using GameKit;
using Lorderix.API.CharacterRoomIndices;
using Lorderix.CharacterRoomIndices;

namespace Lorderix
{
	public class CharacterRoomIndexController : AppSceneController
	{
		//=====================================================
		// Static.
		//=====================================================
		public static string SceneName{ get { return "CharacterRoomIndex"; } }
		protected override BgmType BGM { get { return BgmType.None; } }

		/// <summary>
		/// Only FullName is stored; Type.GetType resolves such a name only for types in the calling
		/// assembly or mscorlib and returns null otherwise.
		/// </summary>
		public static ControllerParameter GenerateParameter(Type nextControlType)
		{
			return new ControllerParameter(){
				{ "next_controller_type", nextControlType.FullName },
			};
		}
		/// <summary>
		/// Builds on the single-argument overload and adds the parameter set the next controller
		/// receives.
		/// </summary>
		public static ControllerParameter GenerateParameter(Type nextControlType, ControllerParameter nextControllerParameter)
		{
			var parameter = GenerateParameter(nextControlType);
			parameter.Add("next_controller_parameter", nextControllerParameter);
			return parameter;
		}


		//=====================================================
		// Value.
		//=====================================================
		[SerializeField] CharacterListView _characterListView;

		Type _nextControllerType;
		ControllerParameter _nextControllerParameter;



		//=====================================================
		// Implement AppSceneController.
		//=====================================================
		protected override void onWillAppear(ControllerParameter controllerParameter, Action< IControllerTransitionStatus > completion)
		{
			if (controllerParameter != null) {
				// A parameter set without this key leaves _nextControllerType null.
				_nextControllerType = controllerParameter.ContainsKey("next_controller_type")
					? Type.GetType(controllerParameter.GetValue<string>("next_controller_type"))
					: null;
				if(controllerParameter.ContainsKey("next_controller_parameter")){
					_nextControllerParameter = controllerParameter.GetValue<ControllerParameter>("next_controller_parameter");
				}else{
					// An empty set stands in so the switch on back always receives a parameter
					// object here.
					_nextControllerParameter = new ControllerParameter();
				}
			} else {
				// _nextControllerParameter is not assigned on this path and keeps its previous
				// value, null on the first appearance.
				_nextControllerType = typeof(MypageController);
			}

			var request = new GetCharactersRequest();
			CommunicateServerOnWillAppear<GetCharactersResponse>(request, response => {
				_characterListView.Show(response);
				// Unlike the card view scene, the list is shown before completion is reported.
				completion(ControllerTransitionStatus.Completed);
			}, completion);
		}

		public override void OnClickedBackButton()
		{
			AppApplication.SwitchController(_nextControllerType, _nextControllerParameter);
		}
	}
}
