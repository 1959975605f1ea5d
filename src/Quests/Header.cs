/*
 * Drives the quest header HUD. The public Set overloads feed tension, stamina, reputation and
 * found items into a shared private Set. That Set starts eased transitions, updates the reputation
 * and item icons at once, and starts a one-time load of the SpriteStudio animation prefabs. Update
 * then reads the eased tension and stamina every frame, so the slider, labels, arrows and icon
 * animations follow the values over DurationPerOneGaugeAnimation seconds. Animation controllers
 * stay null until their prefabs load, so each use is null-checked, and the loaders re-apply
 * reputation and turn textures set earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using Lorderix.Structures.Quests;
using System.Collections.Generic;
using System.Collections; // IEnumerator
using System;

namespace Lorderix.Quests
{
    public class Header : MonoBehaviour
    {
        /// <summary>
        /// Seconds each tension or stamina change takes to ease from the shown value to the new
        /// one; because Update samples the eased value every frame, a change from 40 to 80 fills
        /// the gauge over 0.4 s instead of jumping.
        /// </summary>
        const float DurationPerOneGaugeAnimation = 0.4f;

        [SerializeField] private GameObject _frontHeader;
        [SerializeField] private SpriteStudioLayer _spriteStudioLayer;
        [SerializeField] private GameObject _tensionMaxAnimationRoot;
        [SerializeField] private Slider _tensionGaugeSlider;
        [SerializeField] private Text _tensionLabel;
        [SerializeField] private GameObject _iconTenssionAnimationRoot;
        [SerializeField] private GameObject _turnCountAnimationRoot;
        [SerializeField] private Texture2D[] _remainingTurnCountTexture;
        [SerializeField] private GameObject _reputationGaugeRoot;
        [SerializeField] private Texture2D[] _reputationValueTexture;
        [SerializeField] private Image[] _reputationGaugeIcon;
        [SerializeField] private GameObject _iconReputationAnimationRoot;
        [SerializeField] private GameObject _chanceTimeAnimationRoot;
        [SerializeField] private Image _foundItemFrame;
        [SerializeField] private AsyncTextureLoader[] _foundItems;
        [SerializeField] private RectTransform _detailGroup;
        [SerializeField] private GameObject _iconGutsAnimationRoot;
        [SerializeField] private Image _gutsUpArrowImage;
        [SerializeField] private Image _gutsDownArrowImage;
        [SerializeField] private GameObject _gutsUpArrow;
        [SerializeField] private GameObject _gutsDownArrow;
        [SerializeField] private GameObject _gutsMaxAnimationRoot;
        [SerializeField] private GameObject _gutsMinAnimationRoot;
        [SerializeField] private Text _gutsValueLable;
        [SerializeField] private Text _gutsUpValueLable;
        [SerializeField] private Text _gutsDownValueLable;

        /// <summary>
        /// Latest reputation from Set, kept so the reputation icon loader in LoadAnimation can
        /// apply the matching texture if the icon finishes loading after Set ran.
        /// </summary>
        private int _reputation;
        /// <summary>
        /// Last remaining-turn count passed to SetRemainingTurnCount; null until the first call,
        /// which is how the first value gets stored without playing the countdown animation.
        /// </summary>
        private int? _prevTurn;

        /// <summary>
        /// SpriteStudio controllers created in LoadAnimation callbacks; each stays null until its
        /// prefab arrives, so every caller checks for null first.
        /// </summary>
        private SpriteStudio.Controller _tensionMaxAnimation;
        private SpriteStudio.Controller _chancetaimeAnimation;
        private SpriteStudio.Controller _gutsMinAnimation;
        private SpriteStudio.Controller _gutsMaxAnimation;
        private SpriteStudio.Controller _icoTenssionAnimation;
        private SpriteStudio.Controller _icoReputationAnimation;
        private SpriteStudio.Controller _icoGutsAnimation;
        private SpriteStudio.Controller _turnCountAnimation;


        // アニメーションは最初に表示する時に読み込む
        private bool _startedLoadingAnimation;
        
        /// <summary>
        /// Eased values that Update samples each frame; EaseTo in Set retargets them from wherever
        /// they currently are.
        /// </summary>
        private TimeEasingValue _tension = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
        private TimeEasingValue _stamina = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);

        /// <summary>
        /// Clip numbers last requested through PlayTenssionAnimation and PlayGutsAnimation, used to
        /// restart an icon animation only when the wanted clip changes.
        /// </summary>
        private int _currentTenssionAnimationNumber;
        private int _currentGutsAnimationNumber;

        private void Start()
        {
            // Sets the slider range to the server's tension maximum before any value is written,
            // so tension values map onto the full gauge.
            _tensionGaugeSlider.maxValue = ServerConsts.QuestTensionMax;
        }
        public void Set(ViewSessionStatus status)
        {
            // The status's luck becomes the reputation here, and Bp is read from the shared user
            // service rather than from the status.
            Set(status.Tension, status.Stamina, status.Luck, UserService.SharedInstance.User.Bp, status.ItemIds, status.ItemImageAssets);
        }
        public void Set(UserQuestSession session, List<Asset> itemImageAssets)
        {
            // Casts the session's tension and stamina to float for the easing values; the item
            // image assets come from the caller rather than from the session.
            Set((float)session.Tension, (float)session.Stamina, session.Luck, UserService.SharedInstance.User.Bp, session.ItemIds, itemImageAssets);
        }
        /// <summary>
        /// itemImageAssets must have at least as many entries as itemIds, since slot i reads
        /// itemImageAssets[i] for every i below itemIds.Count, and reputation must be a valid index
        /// into _reputationValueTexture.
        /// </summary>
        void Set(float tension, float stamina, int reputation, int bp, List<int> itemIds, List<Asset> itemImageAssets)
        {
            _tension.EaseTo(tension, DurationPerOneGaugeAnimation);
            _stamina.EaseTo(stamina, DurationPerOneGaugeAnimation);
            _reputation = reputation;

            // With reputation 3 and five icons, icons 0 to 2 are shown and icons 3 and 4 hidden.
            for (var i = 0; i < _reputationGaugeIcon.Length; ++i)
            {
                // reputationの数だけ信頼度を有効化
                _reputationGaugeIcon[i].gameObject.SetActive(i < _reputation);
            }

            // reputationのゲージの値を書き変える
            var texture = _reputationValueTexture[_reputation]; // reputationに合うテクスチャを選ぶ
            // On the first call the icon controller usually does not exist yet; its load callback
            // applies the same texture from _reputation instead.
            if (_icoReputationAnimation != null)
            {
                _icoReputationAnimation.Root.TextureChangeTableMaterial(0, texture);
            }
            // At reputation 5 the chance-time root replaces the reputation gauge; any other value
            // shows the gauge and hides chance time.
            _chanceTimeAnimationRoot.SetActive(reputation == 5);
            _reputationGaugeRoot.SetActive(reputation != 5);

            // ミッション報酬
            for (var i = 0; i < _foundItems.Length; i++)
            {
                // 一つでも報酬を持っていたら報酬アイテム土台を有効化
                if (0 < itemIds.Count && !_foundItemFrame.enabled)
                {
                    // Nothing in this class disables the frame again, so it stays on once any item
                    // has been reported.
                    _foundItemFrame.enabled = true;
                }
                if (i < itemIds.Count)
                {
                    // Copies i into a local so the asynchronous texture callback, which may run
                    // after the loop has moved on, uses this slot's index.
                    var index = i;
                    var asset = itemImageAssets[index];
                    // A null asset leaves the slot in whatever state it had; a slot with an asset
                    // becomes visible only when its texture callback runs.
                    if (asset != null)
                    {
                        asset.GetMainAssetAsync<Texture2D>(item_texture =>
                        {
                            // The aspect mode is fixed before the slot is activated and handed the
                            // asset to display.
                            fitItemTexture(index, asset, item_texture);
                            _foundItems[index].gameObject.SetActive(true);
                            _foundItems[index].RequestedAsset = asset;
                        });
                    }
                }
                else
                {
                    // 持っていないアイテムは非表示
                    _foundItems[i].gameObject.SetActive(false);
                }
            }

            // Does work only on the first Set; later calls return early inside LoadAnimation.
            LoadAnimation();
        }

     

        /// <summary>
        /// Picks the fitter mode from the image's orientation, taking the width from the chromapack
        /// type's GetImageWidth rather than the raw texture width. A result of 128 by 256 is taller
        /// than wide, so height drives width; a square or wider image lets width drive height.
        /// </summary>
        void fitItemTexture(int index, Asset asset, Texture2D item_texture)
        {
            var chromapackInfo = SingletonInstance<ChromapackDictionary>.SharedInstance.GetInfo(asset);
            // アスペクト比設定
            var subjectWidth = chromapackInfo.Type.GetImageWidth(item_texture.width);
            var subjectHeight = item_texture.height;
            if (subjectWidth < subjectHeight)
            {
                _foundItems[index].GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
            }
            else
            {
                _foundItems[index].GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            }
        }
        

        void LoadAnimation()
        {
            // The flag is set right after the loading coroutine starts, not when it finishes, so a
            // second Set while prefabs are still arriving does not request them again.
            if (_startedLoadingAnimation)
            {
                return;
            }
            // Each missing controller adds one prefab request; each callback creates the
            // controller on _spriteStudioLayer and parents it under its root with
            // worldPositionStays false, so it takes the root's local layout.
            var tasks = new List<AsyncTask>();
            if (_chancetaimeAnimation == null)
            {
                tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("chancetime_animation", "scene", prefab =>
                {
                    _chancetaimeAnimation = _spriteStudioLayer.Create(prefab);
                    _chancetaimeAnimation.transform.SetParent(_chanceTimeAnimationRoot.transform, false);
                    _chancetaimeAnimation.name = "chancetime_animation";
                }));
            }
            if (_tensionMaxAnimation == null)
            {
                tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("tenssion_max_animation", "scene", prefab =>
                {
                    _tensionMaxAnimation = _spriteStudioLayer.Create(prefab);
                    _tensionMaxAnimation.transform.SetParent(_tensionMaxAnimationRoot.transform, false);
                    _tensionMaxAnimation.name = "tenssion_max_animation";
                }));
            }
            if (_gutsMinAnimation == null)
            {
                tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("guts_min_animation", "scene", prefab =>
                {
                    _gutsMinAnimation = _spriteStudioLayer.Create(prefab);
                    _gutsMinAnimation.transform.SetParent(_gutsMinAnimationRoot.transform, false);
                    _gutsMinAnimation.name = "guts_min_animation";
                }));
            }
            if (_gutsMaxAnimation == null)
            {
                tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("guts_max_animation", "scene", prefab =>
                {
                    _gutsMaxAnimation = _spriteStudioLayer.Create(prefab);
                    _gutsMaxAnimation.transform.SetParent(_gutsMaxAnimationRoot.transform, false);
                    _gutsMaxAnimation.name = "guts_max_animation";
                }));
            }
            if (_icoTenssionAnimation == null)
            {
                tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("ico_tenssion_animation", "scene", prefab =>
                {
                    _icoTenssionAnimation = _spriteStudioLayer.Create(prefab);
                    _icoTenssionAnimation.transform.SetParent(_iconTenssionAnimationRoot.transform, false);
                    _icoTenssionAnimation.name = "ico_tenssion_animation";
                }));
            }
            if (_icoReputationAnimation == null)
            {
                tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("ico_reputation_animation", "scene", prefab =>
                {
                    _icoReputationAnimation = _spriteStudioLayer.Create(prefab);
                    _icoReputationAnimation.transform.SetParent(_iconReputationAnimationRoot.transform, false);
                    _icoReputationAnimation.name = "ico_reputation_animation";

                    // いい加減な初期化だ。
                    var texture = _reputationValueTexture[_reputation];
                    // Applies the reputation texture stored by the Set that started this load,
                    // because that Set skipped the icon while it was still null.
                    _icoReputationAnimation.Root.TextureChangeTableMaterial(0, texture);
                }));
            }
            if (_icoGutsAnimation == null)
            {
                tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("ico_guts_animation", "scene", prefab =>
                {
                    _icoGutsAnimation = _spriteStudioLayer.Create(prefab);
                    _icoGutsAnimation.transform.SetParent(_iconGutsAnimationRoot.transform, false);
                    _icoGutsAnimation.name = "ico_guts_animation";
                }));
            }
            if (_turnCountAnimation == null)
            {
                tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("turn_count_animation", "scene", prefab =>
                {
                    _turnCountAnimation = _spriteStudioLayer.Create(prefab);
                    _turnCountAnimation.transform.SetParent(_turnCountAnimationRoot.transform, false);
                    _turnCountAnimation.name = "turn_count_animation";
                    // If SetRemainingTurnCount already ran, puts the stored turn count's texture
                    // into both texture slots before clip 1 starts; otherwise clip 1 plays with
                    // its default textures.
                    if (_prevTurn != null)
                    {
                        var currentValueTexture = _remainingTurnCountTexture[_prevTurn.Value];
                        _turnCountAnimation.Root.TextureChangeTableMaterial(1, currentValueTexture);
                        var nextValueTexture = _remainingTurnCountTexture[_prevTurn.Value];
                        _turnCountAnimation.Root.TextureChangeTableMaterial(2, nextValueTexture);
                    }
                    _turnCountAnimation.Root.AnimationPlay(1, 1, -1);
                }));
            }

            // Waits on all queued tasks in a main-thread coroutine; nothing here waits for it, so
            // Update and SetRemainingTurnCount rely on their null checks until the controllers
            // exist.
            AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(tasks));
            _startedLoadingAnimation = true;
        }

        /// <summary>
        /// Called every frame from Update with the eased tension, so the slider and the floored
        /// label move together during an ease.
        /// </summary>
        void UpdateTension(float tensionValue)
        {
            _tensionGaugeSlider.value = tensionValue;
            _tensionLabel.text = Mathf.FloorToInt(tensionValue).ToString(); // アニメーションが戻るので表示される緊張度は少数切りすて整数に…

            // The rank decides both the max effect, shown only when it equals TensionRankMax, and
            // which icon clip plays.
            var rank = ServerConsts.GetTensionRank(tensionValue);

            // UI
            _tensionMaxAnimationRoot.SetActive(rank == ServerConsts.TensionRankMax);

            // アニメーション
            if (_icoTenssionAnimation != null)
            {
                // Rank 0 or 1 selects clip 2, rank 2 clip 1, and any other rank clip 0; the play
                // helper keeps a matching clip running instead of restarting it each frame.
                switch (rank)
                {
                    case 0:
                    case 1:
                        PlayTenssionAnimation(2);
                        break;
                    case 2:
                        PlayTenssionAnimation(1);
                        break;
                    default:
                        PlayTenssionAnimation(0);
                        break;
                }
            }
        }

        /// <summary>
        /// The rank comes from gutsValue but the shown number from _stamina.Value, which are the
        /// same value when called from Update; for stamina 63.4 the text is 63 - 50 = 13.
        /// </summary>
        void UpdateGuts(float gutsValue)
        {
            var rank = ServerConsts.GetGutsRank(gutsValue);
            var gutsText = (Mathf.FloorToInt(_stamina.Value) - 50).ToString(); // 今後の実装で50以外もあり得る
            // Ranks 0 to 2 show the down arrow with the number, rank 3 shows the plain number, and
            // ranks 4 to 6 show the up arrow; a rank outside 0 to 6 leaves the display as it was.
            switch (rank)
            {
                case 0:
                case 1:
                case 2:
                    // UI
                    _gutsMinAnimationRoot.SetActive(rank == 0);
                    // At rank 0 the min effect shows and the down-arrow image is hidden; ranks 1
                    // and 2 show the arrow image without the effect.
                    _gutsDownArrowImage.enabled = rank != 0;

                    // アニメーション
                    if (_icoGutsAnimation != null)
                    {
                        if (rank == 0 || rank == 1)
                        {
                            PlayGutsAnimation(4);
                        }
                        else
                        {
                            PlayGutsAnimation(3);
                        }
                    }

                    _gutsUpArrow.SetActive(false);
                    _gutsDownArrow.SetActive(true);

                    _gutsValueLable.gameObject.SetActive(false);
                    _gutsDownValueLable.text = gutsText;
                    break;

                case 3: // GutsRank3は通常画面なので数字だけだ。
                    // アニメーション
                    if (_icoGutsAnimation != null)
                    {
                        PlayGutsAnimation(2);
                    }

                    _gutsUpArrow.SetActive(false);
                    _gutsDownArrow.SetActive(false);

                    _gutsValueLable.gameObject.SetActive(true);
                    _gutsValueLable.text = gutsText;
                    break;

                case 4:
                case 5:
                case 6:
                    // UI
                    _gutsMaxAnimationRoot.SetActive(rank == ServerConsts.GutsRankMax);
                    // At GutsRankMax the max effect shows and the up-arrow image is hidden; below
                    // it only the arrow image shows.
                    _gutsUpArrowImage.enabled = rank != ServerConsts.GutsRankMax;

                    // アニメーション
                    if (_icoGutsAnimation != null)
                    {
                        if (rank == 4)
                        {
                            PlayGutsAnimation(1);
                        }
                        else
                        {
                            PlayGutsAnimation(0);
                        }
                    }

                    _gutsUpArrow.SetActive(true);
                    _gutsDownArrow.SetActive(false);

                    _gutsValueLable.gameObject.SetActive(false);
                    _gutsUpValueLable.text = gutsText;
                    break;
            }
        }

        /// <summary>
        /// Starts the clip if the icon is idle, stops and swaps it if a different clip is running,
        /// and leaves a running clip alone when the number matches, so calling this every frame
        /// does not restart the animation.
        /// </summary>
        void PlayTenssionAnimation(int number)
        {
            if (!_icoTenssionAnimation.Root.AnimationCheckPlay())
            {
                // 動いていないので再生
                _icoTenssionAnimation.Root.AnimationPlay(number, -1, -1);
            }
            else if (_currentTenssionAnimationNumber != number)
            {
                // 動いているので着替え
                _icoTenssionAnimation.Root.AnimationStop();
                _icoTenssionAnimation.Root.AnimationPlay(number, -1, -1);
            }
            _currentTenssionAnimationNumber = number;
        }       
        
        /// <summary>
        /// Same start-or-swap rule as PlayTenssionAnimation, applied to the guts icon.
        /// </summary>
        void PlayGutsAnimation(int number)
        {
            if (!_icoGutsAnimation.Root.AnimationCheckPlay())
            {
                // 動いていないので再生
                _icoGutsAnimation.Root.AnimationPlay(number, -1, -1);
            }
            else if (_currentGutsAnimationNumber != number)
            {
                // 動いているので着替え
                _icoGutsAnimation.Root.AnimationStop();
                _icoGutsAnimation.Root.AnimationPlay(number, -1, -1);
            }
            _currentGutsAnimationNumber = number;
        }

        /// <summary>
        /// Samples both eased values each frame, so the gauges move while an EaseTo from Set is in
        /// progress and hold still once it ends.
        /// </summary>
        void Update()
        {
            UpdateTension(_tension.Value);
            UpdateGuts(_stamina.Value);
        }

        /// <summary>
        /// The first call only records the value. Later, a drop such as 5 to 4 puts texture 5 in
        /// slot 1 and texture 4 in slot 2 and plays clip 0; an equal or higher value, or a call
        /// before the controller loads, only updates _prevTurn. Any value that reaches the lookup
        /// must be a valid index into _remainingTurnCountTexture.
        /// </summary>
        public void SetRemainingTurnCount(int value)
        {
            // 初めはアニメーションしない
            // nullじゃない && 前のターン数より小さかった時には値が減る時
            if (_prevTurn != null && value < _prevTurn && _turnCountAnimation != null)
            {
                var currentValueTexture = _remainingTurnCountTexture[_prevTurn.Value];
                _turnCountAnimation.Root.TextureChangeTableMaterial(1, currentValueTexture);
                var nextValueTexture = _remainingTurnCountTexture[value];
                _turnCountAnimation.Root.TextureChangeTableMaterial(2, nextValueTexture);
                _turnCountAnimation.Root.AnimationPlay(0, 1, -1);
            }

            _prevTurn = value;
        }

        /// <summary>
        /// Hides the front header and the detail group; ShowForSelectLocation and ShowAll both turn
        /// them back on.
        /// </summary>
        public void ShowForMission()
        {
            _frontHeader.SetActive(false);
            _detailGroup.gameObject.SetActive(false);
        }

        public void ShowForSelectLocation()
        {
            _frontHeader.SetActive(true);
            _detailGroup.gameObject.SetActive(true);
        }

        public void ShowAll()
        {
            _frontHeader.SetActive(true);
            _detailGroup.gameObject.SetActive(true);
        }
    }
}
