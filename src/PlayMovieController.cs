/*
 * Plays a full-screen movie whose file name comes from the transition parameter, then moves on.
 * onWillAppear only stores the name and completes at once, and onAppear starts the PlayMovie
 * coroutine. After playback the coroutine either reports the movie's end to the server for an
 * early tutorial user or switches to the title scene.
 */
using Lorderix.API;
using Lorderix.API.Tutorials;
using GameKit;
using System;
using System.Collections;
using UnityEngine;

namespace Lorderix
{
    public class PlayMovieController : AppSceneController
    {
        public static string SceneName { get { return "PlayMovie"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

        private string _movieFileName;

		public static ControllerParameter GenerateParameter(string movieFileName)
		{
			return new ControllerParameter()
            {
                { "movie_file_name", movieFileName }
            };
		}
        
        protected override void onWillAppear(
            ControllerParameter controllerParameter,
            Action<IControllerTransitionStatus> completion)
        {
			if (controllerParameter != null)
			{
                _movieFileName = controllerParameter.GetValue<string>("movie_file_name");
			}

			if (completion != null)
			{
		        completion(ControllerTransitionStatus.Completed);
			}
        }

		protected override void onAppear()
		{
			StartCoroutine(PlayMovie());
		}

        IEnumerator PlayMovie()
        {
            // During the tutorial the movie shows no controls and cannot be skipped; otherwise any
            // input cancels it.
            var movieControlMode = GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus)
                ? FullScreenMovieControlMode.Hidden
                : FullScreenMovieControlMode.CancelOnInput;
            Handheld.PlayFullScreenMovie(_movieFileName, Color.black, movieControlMode);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // Only a tutorial user with CurrentTutorialId below 2 sends the end-of-movie request,
            // and its response is ignored here; everyone else goes to the title scene.
            if (GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus) && SingletonInstance<UserService>.SharedInstance.User.CurrentTutorialId < 2)
            {
                var request = new SetParamForEndMovieRequest();
                CommunicateServer<EmptyResponse>(request, response =>
                {
                });
            }
            else
            {
                AppApplication.SwitchController<TitleController>();
            }
        }

        /// <summary>
        /// Empty override, so back does nothing in this scene.
        /// </summary>
        public override void OnClickedBackButton()
        { }
    }
}
