/*
 * Keeps device-local app settings in PrefUtil under "app_setting/" keys, as a singleton. Each
 * property reads its pref on first get and caches it in a nullable field, and each setter writes
 * the pref only when the value changes. The volume, quality and voice-download setters also call
 * Apply, which sends the three volumes to AudioPlayService and sets the frame rate from quality.
 * The notification and review flags are only stored. The constructor calls Apply, so creating the
 * instance applies the stored audio and quality settings.
 */
using GameKit;
using UnityEngine;

namespace Lorderix
{
	public sealed class LocalUserSetting : SingletonInstance<LocalUserSetting>
	{
		/// <summary>
		/// This value is used for each volume when no pref is stored.
		/// </summary>
		private const float SOUND_DEFAULT_VALUE = 0.5f;
		private static class ValueKey
		{
			public const string BgmVolume = "app_setting/bgm_volume";
			public const string SEVolume = "app_setting/se_volume";
			public const string VoiceVolume = "app_setting/voice_volume";
			public const string VolumeChanged = "app_setting/volume_changed";
			public const string Quality = "app_setting/quality";
			public const string DownloadVoice = "app_setting/download_voice";
			public const string StNotification = "app_setting/st_notification";
			public const string BpNotification = "app_setting/bp_notification";
			public const string PvpNotification = "app_setting/pvp_notification";
			public const string MissionCallNotification = "app_setting/mission_call_notification";
			public const string AppReviewLock = "app_setting/app_review_lock";
			public const string AppReview = "app_setting/app_review";
		}
		
		/// <summary>
		/// Null means the pref has not been read yet; it is not a setting value.
		/// </summary>
		private float? _bgmVolume;
		private float? _seVolume;
		private float? _voiceVolume;
		private QualityType? _quality;
		private bool? _downloadVoice;
		private bool? _stNotification;
		private bool? _bpNotification;
		private bool? _pvpNotification;
		private bool? _appReviewLock;
		private bool? _appReview;
		public float BgmVolume
		{
			get
			{
				if (_bgmVolume == null)
				{
					_bgmVolume = PrefUtil.GetFloat(ValueKey.BgmVolume, SOUND_DEFAULT_VALUE);
				}
				return _bgmVolume.Value;
			}
			set
			{
				// Inputs are clamped first: 1.3 becomes 1.0 and -0.2 becomes 0. If the field is
				// still null, null != val is true, so the first set always writes and applies.
				var val = Mathf.Clamp01(value);
				if (_bgmVolume != val)
				{
					_bgmVolume = val;
					PrefUtil.SetFloat(ValueKey.BgmVolume, _bgmVolume.Value);
					Apply();
				}
			}
		}

		public float SEVolume
		{
			get
			{
				if (_seVolume == null)
				{
					_seVolume = PrefUtil.GetFloat(ValueKey.SEVolume, SOUND_DEFAULT_VALUE);
				}
				return _seVolume.Value;
			}
			set
			{
				var val = Mathf.Clamp01(value);
				if (_seVolume != val)
				{
					_seVolume = val;
					PrefUtil.SetFloat(ValueKey.SEVolume, _seVolume.Value);
					Apply();
				}
			}
		}

		public float VoiceVolume
		{
			get
			{
				if (_voiceVolume == null)
				{
					_voiceVolume = PrefUtil.GetFloat(ValueKey.VoiceVolume, SOUND_DEFAULT_VALUE);
				}
				return _voiceVolume.Value;
			}
			set
			{
				var val = Mathf.Clamp01(value);
				if (_voiceVolume != val)
				{
					_voiceVolume = val;
					PrefUtil.SetFloat(ValueKey.VoiceVolume, _voiceVolume.Value);
					Apply();
				}
			}
		}

		/// <summary>
		/// This value is not cached: each get reads the pref. Setting it does not call Apply.
		/// </summary>
		public bool VolumeSettingExists
		{
			get { return PrefUtil.GetBool(ValueKey.VolumeChanged, false); }
			set { PrefUtil.SetBool(ValueKey.VolumeChanged, value); }
		}
		
		private static QualityType DefaultQuality
		{
			get { return QualityType.Middle; }
		}
		public QualityType Quality
		{
			get
			{
				if (_quality == null)
				{
					// The enum is stored as an int. An undefined stored number casts without error
					// and falls to the switch default in Apply.
					_quality = (QualityType)PrefUtil.GetInt(ValueKey.Quality, (int)DefaultQuality);
				}
				return _quality.Value;
			}
			set
			{
				if (_quality != value)
				{
					_quality = value;
					PrefUtil.SetInt(ValueKey.Quality, (int)_quality.Value);
					Apply();
				}
			}
		}

		public bool DownloadVoice
		{
			get
			{
				if (_downloadVoice == null)
				{
					// Each bool setting defaults to true when no pref is stored.
					_downloadVoice = PrefUtil.GetBool(ValueKey.DownloadVoice, true);
				}
				return _downloadVoice.Value;
			}
			set
			{
				if (_downloadVoice != value)
				{
					_downloadVoice = value;
					PrefUtil.SetBool(ValueKey.DownloadVoice, _downloadVoice.Value);
					Apply();
				}
			}
		}

		public bool StNotification
		{
			get
			{
				if (_stNotification == null)
				{
					_stNotification = PrefUtil.GetBool(ValueKey.StNotification, true);
				}
				return _stNotification.Value;
			}
			set
			{
				// This setter stores the value but does not call Apply.
				if (_stNotification != value)
				{
					_stNotification = value;
					PrefUtil.SetBool(ValueKey.StNotification, _stNotification.Value);
				}
			}
		}

		public bool BpNotification
		{
			get
			{
				if (_bpNotification == null)
				{
					_bpNotification = PrefUtil.GetBool(ValueKey.BpNotification, true);
				}
				return _bpNotification.Value;
			}
			set
			{
				if (_bpNotification != value)
				{
					_bpNotification = value;
					PrefUtil.SetBool(ValueKey.BpNotification, _bpNotification.Value);
				}
			}
		}

		public bool PvpNotification
		{
			get
			{
				if (_pvpNotification == null)
				{
					_pvpNotification = PrefUtil.GetBool(ValueKey.PvpNotification, true);
				}
				return _pvpNotification.Value;
			}
			set
			{
				if (_pvpNotification != value)
				{
					_pvpNotification = value;
					PrefUtil.SetBool(ValueKey.PvpNotification, _pvpNotification.Value);
				}
			}
		}

		public bool AppReviewLock
		{
			get
			{
				if (_appReviewLock == null)
				{
					_appReviewLock = PrefUtil.GetBool(ValueKey.AppReviewLock, true);
				}
				return _appReviewLock.Value;
			}
			set
			{
				if (_appReviewLock != value)
				{
					_appReviewLock = value;
					PrefUtil.SetBool(ValueKey.AppReviewLock, _appReviewLock.Value);
				}
			}
		}

		public bool AppReview
		{
			get
			{
				if (_appReview == null)
				{
					_appReview = PrefUtil.GetBool(ValueKey.AppReview, true);
				}
				return _appReview.Value;
			}
			set
			{
				if (_appReview != value)
				{
					_appReview = value;
					PrefUtil.SetBool(ValueKey.AppReview, _appReview.Value);
				}
			}
		}
		public LocalUserSetting()
		{
			Apply();
		}

		public void Create()
		{
		}

		/// <summary>
		/// Reads through the getters, so any field not yet cached is loaded from prefs here.
		/// </summary>
		void Apply()
		{
			Service<AudioPlayService>.SharedInstance.ChangeVolume(AudioPlayService.AudioLayerType.BGM,   BgmVolume);
			Service<AudioPlayService>.SharedInstance.ChangeVolume(AudioPlayService.AudioLayerType.SE,    SEVolume);
			Service<AudioPlayService>.SharedInstance.ChangeVolume(AudioPlayService.AudioLayerType.Voice, VoiceVolume);
			// The preset of 30 stands when Quality holds an undefined value, since the default
			// branch leaves it unchanged.
			int targetFrameRate = 30;
			// Low gives 15 fps, Middle 30 and High 60.
			switch (Quality)	
			{
			case QualityType.Low:
				targetFrameRate = 15;
				break;
			case QualityType.Middle:
				targetFrameRate = 30;
				break;
			case QualityType.High:
				targetFrameRate = 60;
				break;
			default:
				break;
			}
			Application.targetFrameRate = targetFrameRate;
		}
		
		/// <summary>
		/// The values 0, 1 and 2 are what the Quality pref stores. Reordering or inserting members
		/// would change how saved prefs are read.
		/// </summary>
		public enum QualityType
		{
			Low,
			Middle,
			High,
		}
	}
}
