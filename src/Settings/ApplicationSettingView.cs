/*
 * Settings screen for sound volumes, notifications and graphics quality. Show loads most controls
 * from the shared LocalUserSetting instance. The talk, large-mission and emergency-mission toggles
 * take their state from the caller. Handlers write changes back in two ways. Volumes, stamina, BP
 * and PVP notifications, voice download and quality are stored in LocalUserSetting. The three
 * caller-supplied notification toggles each send an UpdatePushNotificationEnableSettingRequest
 * with a fixed key. Each volume change also goes through UpdateAchievement, and the SE and voice
 * sliders play a sample after storing the new value.
 */
using GameKit;
using Lorderix.API;
using Lorderix.API.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Asset = GameKit.Asset;

// ReSharper disable once CheckNamespace
namespace Lorderix.Settings
{
    public class ApplicationSettingView : MonoBehaviour
    {
        [SerializeField]
        private Slider _bgmSlider = null;

        [SerializeField]
        private Slider _seSlider = null;

        [SerializeField]
        private Slider _voiceSlider = null;

        [SerializeField]
        private Toggle _talkNotificationToggle = null;

        [SerializeField]
        private Toggle _stRecoverNotificationToggle = null;

        [SerializeField]
        private Toggle _bpRecoverNotificationToggle = null;

        [SerializeField]
        private Toggle _pvpRecoverNotificationToggle = null;

        [SerializeField]
        private Toggle _largeMissionHelpNotificationToggle = null;

        [SerializeField]
        private Toggle _emergencyMissionHelpNotificationToggle = null;

        [SerializeField]
        private Toggle _lowPerformanceToggle = null;

        [SerializeField]
        private Toggle _middlePerformanceToggle = null;

        [SerializeField]
        private Toggle _highPerformanceToggle = null;

        public void Show(bool enableTalkNotification, bool enableLargeMissionHelpNotification, bool EnableEmergencyMissionHelpNotification)
        {
            // Unity raises a slider's or toggle's change event when value or isOn is set this way,
            // so any handlers bound to these controls may run during Show.
            _bgmSlider.value      = SingletonInstance<LocalUserSetting>.SharedInstance.BgmVolume;
            _seSlider.value       = SingletonInstance<LocalUserSetting>.SharedInstance.SEVolume;
            _voiceSlider.value    = SingletonInstance<LocalUserSetting>.SharedInstance.VoiceVolume;
            _talkNotificationToggle.isOn = enableTalkNotification;
            _stRecoverNotificationToggle.isOn = SingletonInstance<LocalUserSetting>.SharedInstance.StNotification;
            _bpRecoverNotificationToggle.isOn = SingletonInstance<LocalUserSetting>.SharedInstance.BpNotification;
            _pvpRecoverNotificationToggle.isOn = SingletonInstance<LocalUserSetting>.SharedInstance.PvpNotification;
            _largeMissionHelpNotificationToggle.isOn = enableLargeMissionHelpNotification;
            _emergencyMissionHelpNotificationToggle.isOn = EnableEmergencyMissionHelpNotification;
            // Each quality toggle is on only when the stored Quality equals its type, so at most
            // one of the three is on.
            _lowPerformanceToggle.isOn = LocalUserSetting.QualityType.Low == SingletonInstance<LocalUserSetting>.SharedInstance.Quality;
            _middlePerformanceToggle.isOn = LocalUserSetting.QualityType.Middle == SingletonInstance<LocalUserSetting>.SharedInstance.Quality;
            _highPerformanceToggle.isOn = LocalUserSetting.QualityType.High == SingletonInstance<LocalUserSetting>.SharedInstance.Quality;

            gameObject.SetActive(true);
        }

        // BGMスライダー操作
        public void OnChangedBgmSlider()
        {
            //　初回ならサーバーに送る
            UpdateAchievement();
            // UpdateAchievement only starts an asynchronous request, so the local volume is stored
            // without waiting for the server.
            SingletonInstance<LocalUserSetting>.SharedInstance.BgmVolume = _bgmSlider.value;
        }

        // SEスライダー操作
        public void OnChangedSeSlider()
        {
            //　初回ならサーバーに送る
            UpdateAchievement();

            SingletonInstance<LocalUserSetting>.SharedInstance.SEVolume = _seSlider.value;
            // Plays a short sound effect right after storing the volume so the new level can be
            // heard. 1f is the play call's volume argument.
            Asset asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset("sound/se/ok.wav.unity3d");
            CommonAudioPlayer.PlaySEAsync (asset, 1f);
        }

        // ボイススライダー操作
        public void OnChangedVoiceSlider()
        {
            //　初回ならサーバーに送る
            UpdateAchievement();

            SingletonInstance<LocalUserSetting>.SharedInstance.VoiceVolume = _voiceSlider.value;
            // Plays a fixed voice line as a sample right after the new voice volume is stored.
            Asset voiceAsset = Lorderix.Character.GetVoiceAsset (1, "appli_title-1");
            CommonAudioPlayer.PlayVoiceAsync (voiceAsset, 1f, null);
        }

        // トーク通知トグル
        public void OnChangedTalkToggle()
        {
            var key = "enable_talk_notification";
            var request = new UpdatePushNotificationEnableSettingRequest(key, _talkNotificationToggle.isOn);
            // The response callback is empty, so nothing local records the new state. The next
            // Show relies on the value the caller passes in.
            AppSceneController.CommunicateServer(request, (UpdatePushNotificationEnableSettingResponse respone) =>
            {
            });
        }
        
        // スタミナ回復通知トグル
        public void OnChangedStToggle()
        {
            SingletonInstance<LocalUserSetting>.SharedInstance.StNotification = _stRecoverNotificationToggle.isOn;
        }

        // BP回復通知トグル
        public void OnChangedBpToggle()
        {
            SingletonInstance<LocalUserSetting>.SharedInstance.BpNotification = _bpRecoverNotificationToggle.isOn;
        }

        // PVP回復通知トグル
        public void OnChangedPvpToggle()
        {
            SingletonInstance<LocalUserSetting>.SharedInstance.PvpNotification = _pvpRecoverNotificationToggle.isOn;
        }

        // 大型依頼通知トグル
        public void OnChangedLargeMissionToggle()
        {
            var key = "enable_large_mission_help_notification";
            var request = new UpdatePushNotificationEnableSettingRequest(key, _largeMissionHelpNotificationToggle.isOn);
            AppSceneController.CommunicateServer(request, (UpdatePushNotificationEnableSettingResponse respone) =>
            {
            });
        }

        // 緊急依頼通知トグル
        public void OnChangedEmergencyMissionToggle()
        {
            var key = "enable_emergency_mission_help_notification";
            var request = new UpdatePushNotificationEnableSettingRequest(key, _emergencyMissionHelpNotificationToggle.isOn);
            AppSceneController.CommunicateServer(request, (UpdatePushNotificationEnableSettingResponse respone) =>
            {
            });
        }

        // ボイスダウンロードトグル操作
        public void OnClickedDownloadVoiceToggle(bool value)
        {
            // Receives the new toggle state directly as the event argument instead of reading a
            // serialized toggle field.
            SingletonInstance<LocalUserSetting>.SharedInstance.DownloadVoice = value;
        }

        // パフォーマンストグル操作
        public void OnChangedLowPerformanceToggle(bool value)
        {
            // Only a toggle turning on writes Quality. The previous toggle's off event changes
            // nothing, so Quality ends as whichever toggle was last switched on.
            if (value)
            {
                SingletonInstance<LocalUserSetting>.SharedInstance.Quality = LocalUserSetting.QualityType.Low;
            }
        }
        public void OnChangedMiddlePerformanceToggle(bool value)
        {
            if (value)
            {
                SingletonInstance<LocalUserSetting>.SharedInstance.Quality = LocalUserSetting.QualityType.Middle;
            }   
        }
        public void OnChangedHighPerformanceToggle(bool value)
        {
            if (value)
            {
                SingletonInstance<LocalUserSetting>.SharedInstance.Quality = LocalUserSetting.QualityType.High;
            }
        }

        // サーバーに送る
        private void UpdateAchievement()
        {
            // VolumeSettingExists becomes true only inside the response callback. Until a response
            // arrives, every volume change sends another UpdateSoundSettingRequest. After that, no
            // more are sent.
            if (!SingletonInstance<LocalUserSetting>.SharedInstance.VolumeSettingExists)
            {
                UpdateSoundSettingRequest request = new UpdateSoundSettingRequest();
                AppSceneController.CommunicateServer (request, delegate (UpdateSoundSettingResponse respone) {
                    SingletonInstance<LocalUserSetting>.SharedInstance.VolumeSettingExists = true;
                });
            }
        }
    }
}
