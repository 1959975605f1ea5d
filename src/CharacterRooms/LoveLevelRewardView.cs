/*
 * Plays the love-level-up effect and then shows the reward list. Show loads the effect prefab and
 * the level-up sound together. When both have loaded, it places the effect under the layer's
 * canvas, puts the reward window inside the effect's "popup" child, plays the sound after 0.2
 * seconds and fills the window. Update keeps the window visible only while the popup image is
 * enabled, and closing destroys this view before calling the finish callback once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRooms
{
	[RequireComponent(typeof(CameraCanvasLayer))]
	public class LoveLevelRewardView : MonoBehaviour
	{
		[SerializeField] private GameObject _windowPrefab;
		[SerializeField] private Button _modal;

		private CameraCanvasLayer layer;
		/// <summary>
		/// Fetched on first use and cached; RequireComponent ensures the component exists.
		/// </summary>
		private CameraCanvasLayer Layer => this.layer ?? (this.layer = base.GetComponent<CameraCanvasLayer>());
		private Image _popup;
		private GameObject _window;
			
		private Action _onFinishedCallback;

		public void Show(List<ViewContent> contents, Action onFinishedCallback)
		{
			this._onFinishedCallback = onFinishedCallback;

			var asyncTaskList = new List<AsyncTask>();

			GameObject prefab = null;
			asyncTaskList.Add(LorderixAnimationUtil.LoadAsync("characterroomlovelevelup", x => prefab = x));
			
			var soundEffect = AssetDictionary.GetSoundEffect("level_up");
			asyncTaskList.Add(soundEffect.GetMainAssetAsync<AudioClip>(null));

			AsyncTaskRunner.RunMainThreadCoroutine(LorderixAnimationUtil.WaitLoadingCoroutine(asyncTaskList), () => {
				GameObject obj = UnityEngine.Object.Instantiate<GameObject>(prefab);
				obj.transform.SetParent(this.Layer.Canvas.transform, false);
				// Index 0 draws the effect behind this view's other children, such as the modal
				// button.
				obj.transform.SetSiblingIndex(0);
				obj.transform.localPosition = Vector3.zero;

				var popup = obj.transform.Find("popup");
				this._popup = popup.GetComponent<Image>();

				this._window = UnityEngine.Object.Instantiate<GameObject>(this._windowPrefab);
				this._window.transform.SetParent(popup, false);
				this._window.SetActive(false);
	
				ActionChainManager.Create().Wait(0.2f).Add(() => {
					CommonAudioPlayer.PlaySEAsync(soundEffect, 1f);
				}).Execute();
				
				LoveLevelRewardWindow loveLevelRewardWindow = this._window.GetComponent<LoveLevelRewardWindow>();
				// The full-screen modal button is active only when there are no rewards to list.
				this._modal.gameObject.SetActive(!contents.Any());
				loveLevelRewardWindow.Show(contents, this.OnCanceled);
			});
		}
		
		private void Update() {
			// Unity's bool conversion is false for destroyed objects. The window follows the popup
			// image's enabled flag, so it appears together with the popup.
			if ((bool)_window)
				this._window.SetActive((bool)this._popup && this._popup.enabled);
		}

		public void OnCanceled()
		{
			Destroy(gameObject);

			if (_onFinishedCallback != null)
			{
				_onFinishedCallback();
				_onFinishedCallback = null;
			}
		}
	}
}
