/*
 * Fills one raid mission row, showing the card image, deck role icon, ribbon, name, level and
 * message. The role icon and the ribbon texture are both chosen by switching on an enum value. One
 * reward sub-item is created per view content, and a separator is turned on from the third
 * sub-item onward, every second one.
 */
using System.Collections.Generic;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

using Lorderix.Structures;

namespace Lorderix.RaidMissionRewards
{
    /// <summary>
    /// レイドミッション報酬一覧画面の1要素の処理を担うクラス
    /// </summary>
    public class RewardItem : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField]
        private AsyncTextureLoader _characterImage; // 全身
        [SerializeField]
        private RawImage _deckTypeImage; // 役割
        [SerializeField]
        private Text _name; // 名前
        [SerializeField]
        private Text _lv; // Lv
        [SerializeField]
        private Text _message; // メッセージ

        [SerializeField]
        private RawImage _raidRibbonImage; // 絶対決戦or常設決戦

        [SerializeField]
        private GameObject _rewardObjectItemPrefab; // 報酬アイテム
        [SerializeField]
        private GameObject _rewardObjectItemParent; // 報酬アイテム親

        // SpriteSheet の画像を代入
        [SerializeField]
        private Texture _offensePowerTexture;
        /// <summary>
        /// The role textures are set in the editor, and SetBattleDeckTypeTexture assigns one of
        /// these three.
        /// </summary>
        [SerializeField]
        private Texture _defensePowerTexture;
        [SerializeField]
        private Texture _totalPowerTexture;

        /// <summary>
        /// These two ribbons cover the Large and Emergency mission types. Normal missions hide the
        /// ribbon instead.
        /// </summary>
        [SerializeField]
        private Texture _largeRaidRibbonTexture;
        [SerializeField]
        private Texture _emergencyRaidRibbonTexture;
        #endregion

        #region Methods

        /// <summary>
        /// レイドミッションを一覧の1要素の見た目を設定して表示する
        /// </summary>
        /// <param name="questMission">レイドミッション クエスト</param>
        /// <param name="missionLevel">レイドミッション レベル</param>
        /// <param name="missionType">レイドミッション タイプ</param>
        /// <param name="viewContents">レイドミッション報酬の表示物コレクション</param>
        public void Show(QuestMission questMission, int missionLevel, int missionType, List<ViewContent> viewContents)
        {
            // The square card image is requested through the async loader, so it appears once
            // loading finishes.
            _characterImage.RequestedAsset = Card.GetSquareFrameImageAsset(questMission.DisplayCardId, questMission.DisplayCardEvolved, false);
            SetBattleDeckTypeTexture(_deckTypeImage, questMission.BattleDeckType);
            // The integer mission type from the response is cast to RaidMissionType. A value with
            // no case leaves the ribbon as it was.
            SetRaidRibbonTexture(_raidRibbonImage, (RaidMissionType)missionType);

            _name.text = questMission.Name;
            // The level is prefixed with "Lv.", so level 12 reads "Lv.12".
            _lv.text = "Lv." + missionLevel;
            _message.text = questMission.DisplayMessage;

            // count is the zero-based index of the reward sub-item being created.
            int count = 0;
            foreach (var viewContent in viewContents) {
                var obj = Instantiate(_rewardObjectItemPrefab);
                obj.transform.SetParent(_rewardObjectItemParent.transform, false);
                var rewardObjectItemView = obj.GetComponent<RewardObjectItem>();
                rewardObjectItemView.Show(viewContent.DisplayName, viewContent.ImageAsset);

                // 二個ずつ一列に並べるため、二個ごとに区切り線を表示する
                if (count > 0 && count % 2 == 0) {
                    // Sub-items at index 2, 4, 6 and so on get a separator, meaning the 3rd, 5th
                    // and 7th. Other sub-items keep whatever separator state the prefab has.
                    rewardObjectItemView.SetSeparator(true);
                }
                // The count is incremented after the check, so the first item, at index 0, never
                // gets a separator.
                count++;
            }
        }

        /// <summary>
        /// 役割のアイコンを設定する
        /// </summary>
        /// <param name="rawImage">役割のアイコンの描画を制御する Unity 内部クラスの RawImage へのアクセス</param>
        /// <param name="battleDeckType">出撃デッキの種類</param>
        private void SetBattleDeckTypeTexture(RawImage rawImage, BattleDeckType battleDeckType)
        {
            // A deck type with no case leaves the texture it already had.
            switch (battleDeckType) {
                case BattleDeckType.PveOffense:
                    rawImage.texture = _offensePowerTexture;
                    break;
                case BattleDeckType.PveDefense:
                    rawImage.texture = _defensePowerTexture;
                    break;
                case BattleDeckType.PveTotal:
                    rawImage.texture = _totalPowerTexture;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 絶対決戦 or 常設決戦 or 通常 のリボンを表示する
        /// </summary>
        /// <param name="rawImage">絶対決戦 or 常設決戦 or 通常 のリボンの描画を制御する Unity 内部クラスの RawImage へのアクセス</param>
        /// <param name="raidMissionType">レイドミッションの種類</param>
        private void SetRaidRibbonTexture(RawImage rawImage, RaidMissionType raidMissionType)
        {
            // Normal clears the texture and hides the ribbon, while Large and Emergency set their
            // texture and show it.
            switch (raidMissionType) {
                case RaidMissionType.Normal:
                    _raidRibbonImage.texture = null;
                    _raidRibbonImage.gameObject.SetActive(false);
                    break;
                case RaidMissionType.Large:
                    _raidRibbonImage.texture = _largeRaidRibbonTexture;
                    _raidRibbonImage.gameObject.SetActive(true);
                    break;
                case RaidMissionType.Emergency:
                    _raidRibbonImage.texture = _emergencyRaidRibbonTexture;
                    _raidRibbonImage.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
