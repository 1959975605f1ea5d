/*
 * Confirmation step after a tutorial character is picked. Show stores the character id, asks
 * whether to choose that character, and loads the character's default talk body image. No returns
 * to the profile view. Yes sends the id to the server as the room character; once the server
 * replies, it hides this view, shows a tutorial message on the frontend canvas, and switches to
 * the main view of MypageController in that message's callback.
 */
using Lorderix.API.CharacterRooms;
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.Tutorials
{
    /// <summary>
    /// チュートリアル-キャラクター選択-キャラ選択確認画面
    /// </summary>
    public class ConfirmView : MonoBehaviour
    {
        /// <summary>
        /// キャラクターのテキスト
        /// </summary>
        [SerializeField]
        private Text _text;
        /// <summary>
        /// キャラクター
        /// </summary>
        [SerializeField]
        private AsyncTextureLoader _characterImage;
        /// <summary>
        /// プロフィール画面
        /// </summary>
        [SerializeField]
        private ProfileView _profileView;
        /// <summary>
        /// フロントエンドレイヤー
        /// </summary>
        [SerializeField]
        private CameraCanvasLayer _frontendLayer;
        /// <summary>
        /// チュートリアル用ルートクラス
        /// </summary>
        [SerializeField]
        private TutorialRoot _tutorialRoot;
        /// <summary>
        /// Set only by Show, so Yes sends the id of the character shown most recently.
        /// </summary>
        private int _characterId;
        public void Show(Character character)
        {
            _characterId = character.Id;
            _text.text = $"「{character.Name}」を選択するの？";
            _characterImage.RequestedAsset = Character.GetDefaultTalkBodyAsset(character.Id.ToString());
            gameObject.SetActive(true);
        }
        public void OnClickedNoButton()
        {
            gameObject.SetActive(false);
            _profileView.gameObject.SetActive(true);
        }
        public void OnClickedYesButton()
        {
            var request = new UpdateRoomCharacterRequest(_characterId);
            // Nothing on screen changes until the server replies.
            AppSceneController.CommunicateServer<UpdateRoomCharacterResponse>(request, response =>
            {
                gameObject.SetActive(false);
                _tutorialRoot.DisplayTutorialMessage(_frontendLayer.Canvas.gameObject, "オッケー♪それじゃあ<color=#fe4e46>ルーム</color>に行こっか", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.VERY_JOY, () =>
                {
                    var parameter_main = MypageController.GenerateParameter(MypageController.ViewType.Main);
                    AppApplication.SwitchController<MypageController>(parameter_main);
                });
            });
        }
    }
}
