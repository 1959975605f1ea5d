/*
 * Describes one Live2D model by asset code and loads its parts asynchronously: the model-setting
 * JSON, moc bytes, textures, physics, pose, and an initial expression and motion. Instances come
 * from CreateDefault, which adds fixed physics and pose files and the default hit areas, or
 * CreateMini, which adds neither. LoadAsync tracks every pending load as a count on one
 * MultiProcessObserver, and each completion callback decrements it. Init, run from the JSON
 * callback, adds the moc, texture, physics and pose loads that the JSON names before that callback
 * releases its own count. A second LoadAsync call joins the load already running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameKit;
using Lorderix.Live2d;
using UnityEngine;
using AsyncProcess = GameKit.MultiProcessObserver;
using live2d.framework;

namespace Lorderix
{
	public sealed class Live2dAsset
	{
		public string AssetCode => _assetCode;
		public string InitialExpressionName { get; private set; }
		public string InitialMotionName { get; private set; }
		public Texture2D[] Textures { get; private set; }
		public byte[] Moc { get; private set; }
		public ModelSettingJson ModelSetting { get; private set; }
		public L2DPose Pose { get; private set; }
		public L2DPhysics Physics { get; private set; }
		public live2d.AMotion InitialExpression { get; private set; }
		public live2d.AMotion InitialMotion { get; private set; }
		public List<Dictionary<string, string>> HitAreas { get; set; }

		private readonly string _assetCode;
		private readonly string _modelHomeDir;
		private string _poseName;
		private string _physicsName;
		private AsyncProcess _processObserver;
		private GameKit.AsyncTask _loadingTask;

		/// <summary>
		/// _modelHomeDir is the directory of the asset code plus "/": "live2d/chara/model.json"
		/// gives "live2d/chara/". Init prefixes every file named in the JSON with it.
		/// </summary>
		private Live2dAsset(string assetCode, string initialMotion = "idle_00", string initialExpression = "f01")
		{
			_assetCode = assetCode;
			_modelHomeDir = Path.GetDirectoryName(assetCode) + "/";
			InitialMotionName = initialMotion;
			InitialExpressionName = initialExpression;
		}
	
		/// <summary>
		/// Physics always uses the default file; the pose file depends only on whether the asset
		/// code contains "akuryou".
		/// </summary>
		public static Live2dAsset CreateDefault(string assetCode, string initialMotion, string initialExpression = null)
		{
			var asset = new Live2dAsset(assetCode, initialMotion, null);
			asset._physicsName = "live2d/physics/default_physics.json.unity3d";

			if (assetCode.Contains("akuryou"))
			{
				asset._poseName = "live2d/pose/akuryou_pose.json.unity3d";
			}
			else
			{
				asset._poseName = "live2d/pose/default_pose.json.unity3d";
			}

			asset.HitAreas = DefaultHitAreas;
			return asset;
		}
		/// <summary>
		/// Leaves the physics and pose names and HitAreas unset and passes no expression, so
		/// LoadAsync loads only the JSON, the motion, and whatever the JSON itself names.
		/// </summary>
		public static Live2dAsset CreateMini(string assetCode, string initialMotion)
		{
			var asset = new Live2dAsset(assetCode, initialMotion, null);

			return asset;
		}

		/// <summary>
		/// Several IDs share one name: all four arm IDs map to "arm".
		/// </summary>
		public static readonly Dictionary<string, string> IdNameMap = new Dictionary<string, string>
		{
			{ IdName.左二の腕, "arm" },
			{ IdName.左肘下  , "arm" },
			{ IdName.右二の腕, "arm" },
			{ IdName.右肘下  , "arm" },
			{ IdName.体      , "body" },
			{ IdName.胸      , "breast" },
			{ IdName.頭      , "head" },
		};

		/// <summary>
		/// IdNameMap and IdGroupMap must be declared above DefaultHitAreas and GroupNameMap,
		/// because static field initializers run in textual order.
		/// </summary>
		public static readonly Dictionary<string, string> IdGroupMap = new Dictionary<string, string>
		{
			{ IdName.左二の腕, "leftArm" },
			{ IdName.左肘下  , "leftArm" },
			{ IdName.右二の腕, "rightArm" },
			{ IdName.右肘下  , "rightArm" },
			{ IdName.体      , "body" },
			{ IdName.胸      , "breast" },
			{ IdName.頭      , "head" },
		};

		/// <summary>
		/// Holds one {"name", "id"} dictionary per IdNameMap entry. CreateDefault assigns this same
		/// list to every default asset.
		/// </summary>
		private static readonly List<Dictionary<string, string>> DefaultHitAreas = IdNameMap
			.Select(a => new Dictionary<string, string> { { "name", a.Value }, { "id", a.Key } })
			.ToList();

		/// <summary>
		/// Groups IdGroupMap entries by group, keeps the first ID of each group, and looks up that
		/// ID's name. For example, "leftArm" gets the first entry, D_REF.BODY1, whose name is
		/// "arm". Every ID in a group has the same name, so it does not matter which one is first.
		/// </summary>
		public static readonly Dictionary<string, string> GroupNameMap = IdGroupMap
			.GroupBy(a => a.Value)
			.Select(a => a.First())
			.ToDictionary(a => a.Value, a => IdNameMap[a.Key]);
		
		public static class IdName
		{
			public const string 左二の腕 = "D_REF.BODY1";
			public const string 左肘下   = "D_REF.ARM1";
			public const string 右二の腕 = "D_REF.BODY2";
			public const string 右肘下   = "D_REF.ARM2";
			public const string 体       = "D_REF.BODY";
			public const string 胸       = "D_REF.BREAST";
			public const string 頭       = "D_REF.HEAD";
		}
		public GameKit.AsyncTask LoadAsync(Action callback)
		{
			// A load has already started: this call only adds the callback and returns the task
			// from that first call.
			if (_processObserver != null)
			{
				_processObserver.AddListener(callback);
				return _loadingTask;
			}
			_processObserver = new AsyncProcess();
			if (callback != null)
			{
				_processObserver.AddListener(callback);
			}
			List<GameKit.AsyncTask> tasks = new List<GameKit.AsyncTask>();
			// Runs on completion. It empties the task list and disposes the loading task.
			_processObserver.AddListener(() =>
			{
				tasks.Clear();
				if (_loadingTask != null)
				{
					_loadingTask.Dispose();
				}
			});
			// One count is for the JSON load. The other is a guard, released only after all loads
			// are registered, so the count cannot reach zero partway through setup even if a
			// callback runs at once.
			_processObserver.IncreaseProcessCount();
			_processObserver.IncreaseProcessCount();
			var json = AssetManager.SharedInstance.GetAsset(_assetCode);
			// Init runs before the decrement, so its nested loads are counted while this
			// callback's count is still held. If the asset is null, Init is skipped and
			// ModelSetting stays null.
			tasks.Add(json.GetMainAssetAsync<TextAsset>(a =>
			{
				if (a != null)
				{
					Init(a.text);
				}
				_processObserver.DecreaseProcessCount();
			}));
			if (!string.IsNullOrEmpty(InitialExpressionName))
			{
				_processObserver.IncreaseProcessCount();
				tasks.Add(Live2dLoader.SharedInstance.LoadExpressionAsync(InitialExpressionName, expression =>
				{
					InitialExpression = expression;
					_processObserver.DecreaseProcessCount();
				}));
			}
			if (!string.IsNullOrEmpty(InitialMotionName))
			{
				_processObserver.IncreaseProcessCount();
				tasks.Add(Live2dLoader.SharedInstance.LoadMotionAsync(InitialMotionName, motion =>
				{
					InitialMotion = motion;
					_processObserver.DecreaseProcessCount();
				}));
			}
			if (!string.IsNullOrEmpty(_physicsName))
			{
				_processObserver.IncreaseProcessCount();
				tasks.Add(Live2dLoader.SharedInstance.LoadPhysicsAsync(_physicsName, physics =>
				{
					Physics = physics;
					_processObserver.DecreaseProcessCount();
				}));
			}
			if (!string.IsNullOrEmpty(_poseName))
			{
				_processObserver.IncreaseProcessCount();
				tasks.Add(Live2dLoader.SharedInstance.LoadPoseAsync(_poseName, pose =>
				{
					Pose = pose;
					_processObserver.DecreaseProcessCount();
				}));
			}
			// Releases the setup guard taken above.
			_processObserver.DecreaseProcessCount();
			// The delegate stops each child task still in the list. Once the completion listener
			// has cleared the list, it has nothing to stop.
			_loadingTask = new GameKit.AsyncTask(delegate()
			{
				if (tasks != null)
				{
					foreach (GameKit.AsyncTask task in tasks)
					{
						if (task != null)
						{
							task.Stop();
						}
					}
				}
			});
			return _loadingTask;
		}
		/// <summary>
		/// Looks for the moc first as an asset-bundle asset and otherwise as a local asset. With
		/// home "a/b/" and model file "m.moc", it tries "a/b/m.moc.bytes.unity3d" and then
		/// "a/b/m.moc".
		/// </summary>
		private void Init(string jsonString)
		{
			ModelSetting = new ModelSettingJson(jsonString);
			ModelSetting.OverrideHitAreas = HitAreas;
			if (ModelSetting.GetModelFile() != null)
			{
				string name = _modelHomeDir + ModelSetting.GetModelFile() + ".bytes.unity3d";
				Asset mocAsset = AssetManager.SharedInstance.TryGetAssetBundleAsset(name);
				if (mocAsset == null)
				{
					var localname = _modelHomeDir + ModelSetting.GetModelFile();
					mocAsset = AssetManager.SharedInstance.CreateLocalAsset(localname);
				}
				_processObserver.IncreaseProcessCount();
				mocAsset.GetMainAssetAsync<TextAsset>(delegate(TextAsset _text)
				{
					Moc = _text != null ? _text.bytes : null;
					_processObserver.DecreaseProcessCount();
				});
				int textureNum = ModelSetting.GetTextureNum();
				// The array is sized before any load starts, so each callback writes its own slot,
				// whatever order they finish in.
				Textures = new Texture2D[textureNum];
				for (int i = 0; i < textureNum; i++)
				{
					// The for-loop variable is shared by all iterations, so each closure captures
					// this copy; using i would write every texture to the slot after the loop
					// ends.
					int index = i;
					string textureFile = ModelSetting.GetTextureFile(i);
					string name2 = _modelHomeDir + textureFile + ".unity3d";
					Asset asset = AssetManager.SharedInstance.TryGetAssetBundleAsset(name2);
					if (asset == null)
					{
						// The local fallback drops the extension: "tex/t0.png" becomes "tex/t0."
						// and then "tex/t0" after TrimEnd.
						string localname = _modelHomeDir + Path.ChangeExtension(textureFile, string.Empty).TrimEnd(new char[]
						{
							'.'
						});
						asset = AssetManager.SharedInstance.CreateLocalAsset(localname);
					}
					_processObserver.IncreaseProcessCount();
					asset.GetMainAssetAsync<Texture2D>(delegate(Texture2D _texture)
					{
						Textures[index] = _texture;
						_processObserver.DecreaseProcessCount();
					});
				}
			}
			// These loads use the model directory. For a default asset they run alongside the
			// LoadAsync loads of the fixed files, and whichever callback finishes last sets
			// Physics or Pose.
			if (ModelSetting.GetPhysicsFile() != null)
			{
				_processObserver.IncreaseProcessCount();
				Live2dLoader.SharedInstance.LoadPhysicsAsync(_modelHomeDir + ModelSetting.GetPhysicsFile() + ".unity3d", delegate(L2DPhysics _physics)
				{
					Physics = _physics;
					_processObserver.DecreaseProcessCount();
				});
			}
			if (ModelSetting.GetPoseFile() != null)
			{
				_processObserver.IncreaseProcessCount();
				Live2dLoader.SharedInstance.LoadPoseAsync(_modelHomeDir + ModelSetting.GetPoseFile() + ".unity3d", delegate(L2DPose _pose)
				{
					Pose = _pose;
					_processObserver.DecreaseProcessCount();
				});
			}
		}
	}
}
