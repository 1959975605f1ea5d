/*
 * Presents quest events of several kinds and acts as the IContext that script commands drive.
 * TryShow matches the incoming structure against five event types and hands it to the matching
 * Show overload. Most of these run the structure's commands through
 * ScriptProcessor.ProcessCoroutine, which calls back into Talk, Select, Touch, UpdateLive2d and
 * the other context methods. They finish by calling the inherited Callback, with the server's
 * response when a choice or tap was sent. Live2D models live in one dictionary keyed by script id,
 * shared by talk, touch and lip sync and cleared on disable. The screen-wide click target is
 * reused by Talk and Touch, which add listeners and remove them all when done.
 */
using Lorderix.API;
using Lorderix.API.Quests;
using Lorderix.Animation;
using Lorderix.Scripts;
using static Lorderix.Scripts.Commands.Talk;
using Lorderix.Structures.Quests;
using Lorderix.Tutorials;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lorderix.Quests
{
    /// <summary>
    /// キャラクターイベントの表示を制御する
    /// </summary>
    public class CharacterEventView : QuestEventView, IContext
    {
        /// <summary>
        /// 選択肢ビュー
        /// </summary>
        [SerializeField] RectTransform _selectView = default;

        /// <summary>
        /// 選択肢のウィンドウリスト
        /// </summary>
        [SerializeField] private SelectionWindow[] _selectionWindows = default;

        /// <summary>
        /// Shows speaker and text for Talk, and is the anchor for tutorial messages.
        /// </summary>
        [SerializeField] TalkWindow _talkWindow = default;

        [SerializeField] Live2dLayer _live2dLayer = default;
        [SerializeField] Button _screenClickTarget = default;
        [SerializeField] RawImage _stillImage = default;
        [SerializeField]  PointHitArea _pointHitArea = default;
        /// <summary>
        /// キャラクターに表示するライブ2d
        /// </summary>
        Dictionary<string, Lorderix.Live2d.Live2dController> _live2dControllers = new Dictionary<string, Live2d.Live2dController>();

        [SerializeField] SpriteStudioLayer _spriteStudioLayer = default;
        [SerializeField] TutorialRoot _tutorialRoot = default;

        /// <summary>
        /// Instance of the item-get animation from the last GetItemAnimation event. It is destroyed
        /// at the start of the next TryShow, and the pending texture callback compares against it
        /// to tell whether its instance is still current.
        /// </summary>
        GameObject _getItemObject = default;
        /// <summary>
        /// Clears any leftover item-get animation, then tries each supported event type in a fixed
        /// order; the first successful cast wins and the method returns true. For any other
        /// structure the talk window is hidden and false is returned.
        /// </summary>
        protected override bool TryShow(UserQuestSession session, Structure structure)
        {
            //直前のイベントが難った時点で終了(取得したアイテム)
            if (_getItemObject != null)
            {
                GameObject.Destroy(_getItemObject);
                this._getItemObject = null;
            }

            // The as cast yields null for a structure of another type, so each check falls through
            // to the next.
            var character = structure as CharacterEvent;
            if (character != null)
            {
                Show(session, character);
                return true;
            }

            var runScript = structure as RunScript;
            if (runScript != null)
            {
                Show(session, runScript);
                return true;
            }

            var beforeConfirmR = structure as BeforeConfirmRiskyEvent;
            if (beforeConfirmR != null)
            {
                Show(session, beforeConfirmR);
                return true;
            }

            var getItemAnimation = structure as GetItemAnimation;
            if(getItemAnimation != null)
            {
                Show(session, getItemAnimation);
                return true;
            }

            var simpleAnimation = structure as SimpleAnimation;
            if(simpleAnimation != null)
            {
                Show(simpleAnimation);
                return true;
            }

            _talkWindow.gameObject.SetActive(false);
            return false;
        }

        /// <summary>
        /// 会話ビューを表示する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="structure"></param>
        void Show(UserQuestSession session, CharacterEvent structure)
        {
            // The GameObject is activated before StartCoroutine because Unity cannot start a
            // coroutine on an inactive object. When the commands finish, Callback ends the event.
            _selectView.gameObject.SetActive(false);

            this.gameObject.SetActive(true);
            this.StartCoroutine(
                ScriptProcessor.ProcessCoroutine(this, structure.Commands, () =>
                {
                    Callback();
                })
            );
        }

        void Show(UserQuestSession session, RunScript structure)
        {
            // A script with no commands ends the event at once, without activating this view or
            // hiding the choices.
            if (structure.Commands.Count == 0)
            {
                this.Callback();
                return;
            }
            _selectView.gameObject.SetActive(false);

            this.gameObject.SetActive(true);
            this.StartCoroutine(
                ScriptProcessor.ProcessCoroutine(this, structure.Commands, () =>
                {
                    Callback();
                })
            );
        }
        /// <summary>
        /// 会話ビューを表示する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="structure"></param>
        void Show(UserQuestSession session, BeforeConfirmRiskyEvent structure)
        {

            // After the commands play, an optional tutorial runs and the choices are laid out. The
            // player's pick is sent to the server and the response is passed to Callback.
            this.gameObject.SetActive(true);
            _selectView.gameObject.SetActive(false);

            this.StartCoroutine(
                ScriptProcessor.ProcessCoroutine(this, structure.Commands, () =>
                {
                    // Tutorial prompts appear only while the user's game status counts as
                    // tutorial. They start before the choice windows are activated, within the
                    // same callback.
                    if (GameStatusExtentions.IsTutorial(UserService.SharedInstance.User.GameStatus))
                    {
                        ShowTutorial();
                    }

                    _selectView.gameObject.SetActive(true);
                    string[] selections = structure.Selections.Keys.ToArray();

                    // All windows are hidden first so that windows left over from an earlier,
                    // longer choice list do not stay visible.
                    foreach (var window in _selectionWindows)
                    {
                        window.gameObject.SetActive(false);
                    }

                    // Windows are indexed by selection position, so there must be at least as many
                    // windows as selections; more selections throw IndexOutOfRangeException.
                    for (int i = 0; i < structure.Selections.Count; i++)
                    {
                        // ElementAt walks the dictionary's enumeration order. pair is declared
                        // inside the loop, so each click handler keeps its own key.
                        var pair = structure.Selections.ElementAt(i);
                        _selectionWindows[i].gameObject.SetActive(true);
                        _selectionWindows[i].Set(pair.Value, () =>
                        {
                            // The server receives the selection's key, not its shown text.
                            var request = UpdateSessionRequest.CreateForRiskyEvent(pair.Key);

                            AppSceneController.CommunicateServer(
                                request,
                                (UpdateSessionResponse response) =>
                                 {
                                     Callback(response);
                                 }
                            );

                        });
                    }
                })
            );
        }

        /// <summary>
        /// Loads the item-get prefab, ends the event at once, then shows the animation while the
        /// quest goes on. The item texture loads asynchronously, so the instance may be gone by the
        /// time the texture arrives.
        /// </summary>
        void Show(UserQuestSession session, GetItemAnimation structure)
        {
            _selectView.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
            LorderixAnimationUtil.LoadAsync("questitemget", (GameObject prefab) =>
            {
                // Callback is invoked before the new instance is created and stored in
                // _getItemObject.
                this.Callback();
                this._getItemObject = GameObject.Instantiate(prefab);
                // Local copy kept so the texture callback can check that this instance is still
                // the current one.
                var itemObject = this._getItemObject;
                // The prefab must contain an "itemget/item" child; otherwise Find returns null and
                // reading gameObject throws.
                var image = this._getItemObject.transform.Find("itemget/item").gameObject;
                var asset = structure.ItemImageAsset;
                //読み込んでビューに当てる
                asset.GetMainAssetAsync((Texture2D tex) =>
                {
                    // While the user is on tutorial 2, two tutorial messages play in sequence, the
                    // second shown from the first's completion action.
                    if(UserService.SharedInstance.User.CurrentTutorialId== 2)
                    {
                        Action taplDone = () =>
                        {
                            var builder = new StringBuilder();
                            builder.Append("手に入れたものは<color=#fe4e46>クエスト</color>をクリアしたとき");
                            builder.AppendLine();
                            builder.Append("まとめて自分のものになるから覚えておいて");
                            _tutorialRoot.DisplayTutorialMessage(_talkWindow.gameObject, builder.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY);
                        };
                        _tutorialRoot.DisplayTutorialMessage(_talkWindow.gameObject, "たまに<color=#fe4e46>アイテム</color>を手に入れることができるよ", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, taplDone);
                    }

                    // Unity's overloaded null check is true for a destroyed object, so decoration
                    // is skipped when the instance was destroyed or replaced by a later event
                    // while the texture loaded.
                    if (itemObject != null && _getItemObject == itemObject)
                    {
                        // Loader, image setter and size fitter are added at run time on the item
                        // child; the fitter sizes it to its preferred width and height.
                        var texLoader = image.AddComponent<AsyncTextureLoader>();
                        var imageSetter = image.AddComponent<LoadedImageSetter>();
                        var sizeFitter = image.AddComponent<ContentSizeFitter>();
                        sizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                        sizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

                        texLoader.RequestedAsset = asset;

                        // The prefab root must also carry an AnimationStarter.
                        this._getItemObject.GetComponent<AnimationStarter>().Play();
                        CommonAudioPlayer.PlaySEAsync(AssetDictionary.GetSoundEffect("quest_item_get"));
                    }
                });
            });
        }
        /// <summary>
        /// Runs a SimpleAnimationController as a sub-controller. It passes the structure's
        /// dictionary plus a "callback" entry that ends the event when the animation reports
        /// completion.
        /// </summary>
        void Show(SimpleAnimation structure)
        {
            this.gameObject.SetActive(true);
            _selectView.gameObject.SetActive(false);
            //simple animation表示
            System.Action onFinish = () =>
            {
                Callback();
                GameKit.LogUtil.DebugLog("simple animation callback");
            };

            AppApplication.AddSubController<SimpleAnimationController>(new GameKit.ControllerParameter(structure.Dictionary){
                {"callback", onFinish}
            });
        }
        /// <summary>
        /// Shows one line in the talk window and waits for taps. With a non-empty speaker and at
        /// least one Live2D model loaded, the mouth of whichever model the dictionary enumerates
        /// first moves while text advances. It stops when the window finishes or the text is
        /// skipped. The first tap while text is still advancing completes it; a tap after it has
        /// finished removes every click listener, hides the target and invokes callback. Lines with
        /// an empty speaker play no mouth animation.
        /// </summary>
        public void Talk(string speaker, string text, BalloonType balloon, SlideAnimationType slide, Action callback)
        {

            _talkWindow.Set(speaker, text, balloon, slide, () =>
            {
                if(!string.IsNullOrEmpty(speaker) && _live2dControllers.Count > 0)
                {
                    var ctrl = _live2dControllers.First().Value;
                    ctrl.StopRandomMouth();
                }
            });
            if (!string.IsNullOrEmpty(speaker) && _live2dControllers.Count > 0)
            {
                    var ctrl = _live2dControllers.First().Value;
                    ctrl.PlayRandomMouth();
            }
            _screenClickTarget.gameObject.SetActive(true);
            // Each call adds one listener; they are all removed together once a finished line is
            // tapped.
            _screenClickTarget.onClick.AddListener(() =>
            {
                //文字が送られきっていない状態だったら送らせ切る
                if (_talkWindow.Finished)
                {
                    //操作を解除する
                    _screenClickTarget.onClick.RemoveAllListeners();
                    _screenClickTarget.gameObject.SetActive(false);

                    callback();
                }
                else
                {
                    _talkWindow.Finish();
                    if (!string.IsNullOrEmpty(speaker) && _live2dControllers.Count > 0)
                    {
                        var ctrl = _live2dControllers.First().Value;
                        ctrl.StopRandomMouth();
                    }
                }
            });
        }

        /// <summary>
        /// Lays out a choice list whose values must be dictionaries with a "text" entry; a value of
        /// another type makes the cast throw. The picked key goes to the server and the response
        /// ends the event through Callback. As with the risky event, selections must not outnumber
        /// the windows.
        /// </summary>
        public void Select(Dictionary<string, object> selections, Action completion)
        {
            _selectView.gameObject.SetActive(true);
            foreach (var window in _selectionWindows)
            {
                window.gameObject.SetActive(false);
            }
            for (int i = 0; i < selections.Count; i++)
            {
                _selectionWindows[i].gameObject.SetActive(true);

                var pair = selections.ElementAt(i);

                //呼び出し時の情報をクロージャで補足しておく
                string selectionKey = pair.Key;
                string text = ((Dictionary<string, object>)pair.Value).GetValue<string>("text");

                _selectionWindows[i].Set(text, () =>
                {
                    ServerRequest request;

                    // In sample debug mode a debug request carrying QuestController.DebugEventId
                    // is built instead of a session update.
                    if (QuestController.IsSampleDebug)
                    {
                        request = new API.Debug.UpdateQuestCharacterEventRequest(
                            QuestController.DebugEventId,
                            selectionKey
                        );
                    }
                    else
                    {
                        request = UpdateSessionRequest.CreateForCharacterEvent(selectionKey);
                    }

                    AppSceneController.CommunicateServer(
                        request,
                        (UpdateSessionResponse response) =>
                        {
                            _selectView.gameObject.SetActive(false);
                            Callback(response);
                        }
                    );

                });
            }
        }

        /// <summary>
        /// Waits for a tap on one of the touchable parts of a Live2D model. At least one model must
        /// be loaded, since First throws InvalidOperationException on an empty dictionary. Taps
        /// that hit no area are ignored and the listener stays. A hit plays a sound and sends the
        /// area name to the server. Once the response arrives, it hides the hit areas, removes the
        /// click listeners and ends the event through Callback.
        /// </summary>
        public void Touch(Dictionary<string, object> touchableParts, Action completion)
        {
            _screenClickTarget.gameObject.SetActive(true);
            _talkWindow.gameObject.SetActive(false);
            
            // Hit areas are set on whichever model the dictionary enumerates first and limited to
            // the keys of touchableParts.
            _pointHitArea.Set(_live2dControllers.First().Value, touchableParts.Keys.ToArray());

            //タップを受け付ける
            _screenClickTarget.onClick.AddListener(() =>
            {
                //タップ位置
                var position = Input.mousePosition;
                //キャラクターの位置
                var live2dController = _live2dControllers.First().Value;

                var hitAreaName = _pointHitArea.GetNearestHitAreaName(position);

                if (!string.IsNullOrEmpty(hitAreaName))
                {
                    CommonAudioPlayer.PlaySEAsync(AssetDictionary.GetSoundEffect("quest_friendship_tap"));

                    ServerRequest request;

                    // Same debug switch as in Select, sending the hit area name instead of a
                    // choice key.
                    if (QuestController.IsSampleDebug)
                    {
                        request = new API.Debug.UpdateQuestTouchEventRequest(
                            QuestController.DebugEventId,
                            hitAreaName
                        );

                    }
                    else
                    {
                        request = UpdateSessionRequest.CreateForTouchEvent(hitAreaName);
                    }

                    AppSceneController.CommunicateServer(
                        request,
                        (UpdateSessionResponse response) =>
                        {
                            _pointHitArea.Hide();
                            _screenClickTarget.onClick.RemoveAllListeners();
                            _screenClickTarget.gameObject.SetActive(false);
                            Callback(response);
                        }
                    );

                }
            });
        }

        /// <summary>
        /// Creates, replaces or updates the Live2D model kept under id. When an asset is given and
        /// the stored model has another AssetCode, the old model is destroyed and removed, so the
        /// code below creates a new one. For an existing model, motion and expression start only
        /// when non-empty, position moves only when pos has a value, and complete runs at once. For
        /// a new model, complete is handed to CreateAsync, and a missing pos places it at 0.5.
        /// </summary>
        public void UpdateLive2d(string id, Live2dAsset asset, string motion, string expression, float? pos, float positionY, Action complete)
        {
            //もし既存のIDにアセットが設定された時に、
            //すでに取得済みのアセットが違うものだったら
            //それを削除する
            if (asset != null)
            {
                Lorderix.Live2d.Live2dController ctrl;
                if (_live2dControllers.TryGetValue(id, out ctrl))
                {
                    if (ctrl.AssetCode != asset.AssetCode)
                    {
                        Destroy(ctrl.gameObject);
                        ctrl = null;
                        _live2dControllers.Remove(id);
                    }
                }
            }

            // The id is still present here only when no asset was given or its AssetCode matches
            // the stored model.
            if (_live2dControllers.ContainsKey(id))
            {
                if (!string.IsNullOrEmpty(motion))
                {
                    _live2dControllers[id].StartMotionAsync(motion);
                }

                if (!string.IsNullOrEmpty(expression))
                {
                    _live2dControllers[id].SetExpressionAsync(expression);
                }

                if (pos.HasValue)
                {
                    _live2dControllers[id].transform.position =
                        _live2dLayer.GetPosition(pos.Value, positionY);
                }

                if (complete != null) complete();
            }
            else
            {
                //新規追加
                _live2dControllers[id] =
                    _live2dLayer.CreateAsync(asset, complete);


                //座標の反映
                if (pos.HasValue)
                {
                    // The controller is stored and positioned straight away, before CreateAsync
                    // reports completion through complete.
                    _live2dControllers[id].transform.position =
                        _live2dLayer.GetPosition(pos.Value, positionY);
                }
                else
                {
                    _live2dControllers[id].transform.position =
                        _live2dLayer.GetPosition(0.5f, positionY);
                }
            }
        }

        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        public void DeleteLive2d(string id)
        {
            if (_live2dControllers.ContainsKey(id))
            {
                Destroy(_live2dControllers[id].gameObject);
                _live2dControllers.Remove(id);
            }
        }

        /// <summary>
        /// Turns a status diff into messages and shows them one at a time in the talk window, then
        /// invokes callback. The "character_score" entry maps character ids to increases: {"3": 5}
        /// yields the cached character 3's name followed by a trust increase of 5. Any other key is
        /// shown as key, value and the increase suffix. An empty map calls callback immediately.
        /// </summary>
        public void PlayModifyStatusEffect(Dictionary<string, object> statusDiffMap, Action callback)
        {
            List<string> messages = new List<string>();

            //ステータスの差分は、
            //ゲーム内パラメーターなら文言にしてメッセージキューにつっこむ
            //キャラクターの信頼度なら、キャラクターの名前に変換してからつっこむ
            //それ以外ならスルー
            foreach (var diff in statusDiffMap)
            {
                //キャラクターの信頼度なら
                if (diff.Key == "character_score")
                {
                    foreach (var scoreDiff in (Dictionary<string, object>)diff.Value)
                    {
                        // The id key must parse as an integer, or Convert throws FormatException.
                        var character = EntityCache.SharedInstance.Get<Character>(Convert.ToInt32(scoreDiff.Key));
                        var message = character.Name + "の信頼度が" + scoreDiff.Value + "アップ！";

                        messages.Add(message);
                    }
                }
                else
                {
                    var message = diff.Key + "が" + diff.Value.ToString() + "アップ！";
                    messages.Add(message);
                }
            }

            //再帰呼び出しを作るために、ラムダを利用
            System.Action act = null;
            // Each message is shown with act as its Talk callback, so the next message starts only
            // after the player taps past the previous one.
            act = () =>
            {
                //メッセージが格納されていなかったら終わり
                if (messages.Count == 0)
                {
                    callback();
                    return;
                }

                var message = messages[0];
                messages.RemoveAt(0);
                // The empty speaker keeps Live2D mouth animation off for these messages.
                this.Talk(string.Empty, message, BalloonType.Default, SlideAnimationType.None, act);
            };
            act();
        }
        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        public void LipSync(string live2dId)
        {
            if (_live2dControllers.ContainsKey(live2dId))
            {
                    _live2dControllers[live2dId].SyncVoice();
            }
        }

        public void SetStillImage(Texture texture)
        {
            // A null texture hides the still image.
            this._stillImage.gameObject.SetActive(texture != null);
            this._stillImage.texture = texture;
        }

        public void UpdateCharacter(
            string id,
            Asset texture,
            Asset expression,
            float? position,
            bool active,
            Vector2? expressionPosition
        )
        {
        }

        public void SetBackground(Texture texture, string displayName)
        {
        }

        public void Quake()
        {
        }

        /// <summary>
        /// Only the "sprite_studio" effect is handled; other names do nothing. asset, prefab and
        /// motion are read without defaults, while the sound code defaults to null and the sound
        /// frame to 0.
        /// </summary>
        public void PlayOneShotEffect(string effectName, Dictionary<string, object> statement)
        {

            if (effectName == "sprite_studio")
            {
                var asset = statement.GetValue<string>("asset");
                var prefab = statement.GetValue<string>("prefab");
                var motion = statement.GetValue<string>("motion");

                var soundAsset = statement.GetValue<string>("sound_asset_code", null);
                var soundFrame = statement.GetValue<int>("sound_frame", 0);

                QuestAnimations.Scene.Play(asset, prefab, motion, this._spriteStudioLayer, soundAsset, soundFrame);
            }
        }

        public void PlayEmotionEffect(string id, string name, Vector2 position)
        {
        }

        /// <summary>
        /// Destroys every Live2D model when the view is disabled, so after re-enabling, Touch and
        /// Talk's mouth animation have no model until UpdateLive2d adds one.
        /// </summary>
        private void OnDisable()
        {
            foreach (var ctrl in _live2dControllers)
            {
                Destroy(ctrl.Value.gameObject);
            }
            _live2dControllers.Clear();
        }
        /// <summary>
        /// チュートリアル表示
        /// </summary>
        void ShowTutorial()
        {
            // The risky-event tutorial runs as a chain. The surprise message comes first; its
            // completion shows msgDone2, which shows msgDone1, which finally runs showYearsold to
            // point a finger at the first choice window and turn it into a tutorial button. The
            // actions are declared in reverse order because each must exist before the one that
            // uses it.
            Action showYearsold = () =>
            {
                _tutorialRoot.DisplayTutorialFinger(_selectionWindows[0].gameObject, TutorialFingerType.DOWN, new Vector3(0, 50, 0));
                _tutorialRoot.CreateTutorialButton(_selectionWindows[0].gameObject.GetComponent<Button>(), true);
            };

            Action msgDone1 = () =>
            {
                var builder = new StringBuilder();
                builder.Append("とりあえずここは<color=#fe4e46>「はい」</color>を選択してみよう");
                builder.AppendLine();
                builder.Append("ふふ、どんな結果がでるか楽しみだね♪");
                _tutorialRoot.DisplayTutorialMessage(_talkWindow.gameObject, builder.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, showYearsold);
            };

            Action msgDone2 = () =>
            {
                var builder = new StringBuilder();
                builder.Append("でも、これはチャンスだよ転校生くん！");
                builder.AppendLine();
                builder.Append("運がよければ、色々な<color=#fe4e46>パラメーター</color>が");
                builder.AppendLine();
                builder.Append("上がるんだ☆");
                _tutorialRoot.DisplayTutorialMessage(_talkWindow.gameObject, builder.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.VERY_JOY, msgDone1);
            };

            _tutorialRoot.DisplayTutorialMessage(_talkWindow.gameObject, "うわあっ！な、何かでてきたっ⁉", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SURPRISE, msgDone2);
        }
    }
}
