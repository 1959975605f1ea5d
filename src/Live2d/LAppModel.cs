using System;
using System.Collections.Generic;
using System.Linq;
using live2d;
using live2d.framework;
using UnityEngine;

namespace Lorderix.Live2d
{
    /// <summary>
    /// One Live2D model on a GameObject: loads it from a Live2dAsset, plays its motions and expressions, follows the drag
    /// point, holds parameter overrides and the lip-sync mouth, and draws it with the owner's transform.
    /// </summary>
    public class LAppModel : L2DBaseModel
    {
        private readonly GameObject _owner;
        private readonly LAppView _view;
        private readonly Dictionary<string, AMotion> _motions = new Dictionary<string, AMotion>();
        private readonly Dictionary<string, AMotion> _expressions = new Dictionary<string, AMotion>();
        private readonly Dictionary<string, float> _parameterValues = new Dictionary<string, float>();
        private List<Dictionary<string, string>> _hitAreas = new List<Dictionary<string, string>>();
        private Live2dMouth _mouth;
        private bool _released = false;

        public LAppModel(GameObject owner)
        {
            _owner = owner;
            _view = new LAppView(this, owner.transform);
        }

        public VowelType CurrentVowel { get; private set; } = VowelType.N;

        public bool MotionFinished
        {
            get
            {
                return mainMotionManager.isFinished();
            }
        }

        /// <summary>
        /// Builds the model once the asset has loaded, starts its opening motion and expression, then runs completion.
        /// </summary>
        public GameKit.AsyncTask LoadAsync(Live2dAsset asset, Action completion)
        {
            return asset.LoadAsync(() =>
            {
                if (_released)
                {
                    return;
                }
                loadModelData(asset.Moc);
                var model = GetLive2DModelUnity();
                if (asset.Textures != null)
                {
                    for (int i = 0; i < asset.Textures.Length; i++)
                    {
                        model.setTexture(i, asset.Textures[i]);
                    }
                }
                physics = asset.Physics;
                pose = asset.Pose;
                _hitAreas = asset.ModelSetting != null ? asset.ModelSetting.HitAreas : (asset.HitAreas ?? _hitAreas);
                _mouth = new Live2dMouth(live2DModel);
                if (asset.InitialMotion != null)
                {
                    _motions[asset.InitialMotionName] = asset.InitialMotion;
                    mainMotionManager.startMotionPrio(asset.InitialMotion, (int)MotionPriority.Idle);
                }
                if (asset.InitialExpression != null)
                {
                    _expressions[asset.InitialExpressionName] = asset.InitialExpression;
                    expressionManager.startMotionPrio(asset.InitialExpression, (int)MotionPriority.Force);
                }
                setInitialized(true);
                if (completion != null)
                {
                    completion();
                }
            });
        }

        public void Release()
        {
            _released = true;
            mainMotionManager.stopAllMotions();
            expressionManager.stopAllMotions();
            _motions.Clear();
            _expressions.Clear();
            live2DModel = null;
            setInitialized(false);
        }

        public Live2DModelUnity GetLive2DModelUnity()
        {
            return live2DModel as Live2DModelUnity;
        }

        public void Draw()
        {
            GetLive2DModelUnity().setMatrix(GetModelMatrix());
            live2DModel.draw();
        }

        /// <summary>
        /// Canvas units (x right, y down) to world space: the canvas width spans x from -1 to 1 of the owner's space, the
        /// canvas lies centred in its XZ plane with canvas up along +z (the box GetBounds gives), then the owner's transform.
        /// </summary>
        private Matrix4x4 GetModelMatrix()
        {
            var model = GetLive2DModelUnity();
            float scale = 2f / model.getCanvasWidth();
            float top = model.getCanvasHeight() * scale / 2f;
            Matrix4x4 local = _owner.transform.localToWorldMatrix;
            var matrix = new Matrix4x4();
            // local times the canvas-to-owner matrix, which takes (x, y, z) to (x * scale - 1, z * scale, top - y * scale).
            for (int row = 0; row < 4; row++)
            {
                matrix[row, 0] = local[row, 0] * scale;
                matrix[row, 1] = -local[row, 2] * scale;
                matrix[row, 2] = local[row, 1] * scale;
                matrix[row, 3] = local[row, 3] - local[row, 0] + local[row, 2] * top;
            }
            return matrix;
        }

        /// <summary>
        /// Applies motions, expression, the drag point, parameter overrides, the mouth, physics and pose, in that order.
        /// </summary>
        public void Update()
        {
            mainMotionManager.updateParam(live2DModel);
            expressionManager.updateParam(live2DModel);
            live2DModel.setParamFloat("PARAM_ANGLE_X", dragX * 30f);
            live2DModel.setParamFloat("PARAM_ANGLE_Y", dragY * 30f);
            live2DModel.setParamFloat("PARAM_BODY_ANGLE_X", dragX * 10f);
            live2DModel.setParamFloat("PARAM_EYE_BALL_X", dragX);
            live2DModel.setParamFloat("PARAM_EYE_BALL_Y", dragY);
            foreach (var parameter in _parameterValues)
            {
                live2DModel.setParamFloat(parameter.Key, parameter.Value);
            }
            if (_mouth != null)
            {
                _mouth.UpdateParam();
            }
            if (physics != null)
            {
                physics.updateParam(live2DModel);
            }
            if (pose != null)
            {
                pose.updateParam(live2DModel);
            }
            live2DModel.update();
        }

        /// <summary>
        /// The model's canvas as a box in the owner's space: x and z from -1 to 1, as LAppView maps it.
        /// </summary>
        public Bounds GetBounds()
        {
            return new Bounds(Vector3.zero, new Vector3(2f, 0f, 2f));
        }

        public Vector2 ConvertScreenToCanvasPosition(Vector2 screenPos)
        {
            return _view.ConvertScreenToCanvasPosition(screenPos);
        }

        public string[] GetHitAreaNames()
        {
            return _hitAreas.Select(a => a["name"]).Distinct().ToArray();
        }

        public bool HasHitArea(string name)
        {
            return _hitAreas.Any(a => a["name"] == name);
        }

        /// <summary>
        /// World rects of the hit areas by id: the x-y bounds of the hit area's drawable, its points taken through the
        /// model matrix. An id the model has no drawable for has no rect.
        /// </summary>
        public Dictionary<string, Rect> GetHitAreas()
        {
            var rects = new Dictionary<string, Rect>();
            var model = GetLive2DModelUnity();
            Matrix4x4 matrix = GetModelMatrix();
            foreach (var area in _hitAreas)
            {
                int index = model.getDrawDataIndex(area["id"]);
                if (index < 0)
                {
                    continue;
                }
                float[] points = model.getTransformedPoints(index);
                float left = float.MaxValue, bottom = float.MaxValue, right = float.MinValue, top = float.MinValue;
                for (int i = 0; i + 1 < points.Length; i += 2)
                {
                    Vector3 world = matrix.MultiplyPoint(new Vector3(points[i], points[i + 1], 0f));
                    left = Math.Min(left, world.x);
                    right = Math.Max(right, world.x);
                    bottom = Math.Min(bottom, world.y);
                    top = Math.Max(top, world.y);
                }
                rects[area["id"]] = new Rect(left, bottom, right - left, top - bottom);
            }
            return rects;
        }

        /// <summary>
        /// Names of the hit areas whose rect holds the screen point.
        /// </summary>
        public List<string> FindHitAreaNames(Vector2 screenPos)
        {
            var rects = GetHitAreas();
            if (rects.Count == 0)
            {
                return new List<string>();
            }
            var camera = _owner.GetComponentInParent<Live2dLayer>().Camera;
            Vector2 world = camera.ScreenToWorldPoint(screenPos);
            return _hitAreas
                .Where(a => rects.ContainsKey(a["id"]) && rects[a["id"]].Contains(world))
                .Select(a => a["name"])
                .Distinct()
                .ToList();
        }

        public string FindHitAreaName(Vector2 screenPos)
        {
            return FindHitAreaNames(screenPos).FirstOrDefault();
        }

        public GameKit.AsyncTask LoadMotionAdditiveAsync(string name, Action completion)
        {
            if (_motions.ContainsKey(name))
            {
                if (completion != null)
                {
                    completion();
                }
                return null;
            }
            return Live2dLoader.SharedInstance.LoadMotionAsync(name, motion =>
            {
                if (motion != null)
                {
                    _motions[name] = motion;
                }
                if (completion != null)
                {
                    completion();
                }
            });
        }

        /// <summary>
        /// Starts a loaded motion; one not loaded, or lower in priority than the playing one, is not started.
        /// </summary>
        public void StartMotion(string name, MotionPriority priority)
        {
            AMotion motion;
            if (_motions.TryGetValue(name, out motion))
            {
                if (priority == MotionPriority.Force)
                {
                    mainMotionManager.stopAllMotions();
                }
                mainMotionManager.startMotionPrio(motion, (int)priority);
            }
        }

        public GameKit.AsyncTask LoadExpressionAdditiveAsync(string name, Action completion)
        {
            if (_expressions.ContainsKey(name))
            {
                if (completion != null)
                {
                    completion();
                }
                return null;
            }
            return Live2dLoader.SharedInstance.LoadExpressionAsync(name, expression =>
            {
                if (expression != null)
                {
                    _expressions[name] = expression;
                }
                if (completion != null)
                {
                    completion();
                }
            });
        }

        public void SetExpression(string name)
        {
            AMotion expression;
            if (_expressions.TryGetValue(name, out expression))
            {
                expressionManager.startMotionPrio(expression, (int)MotionPriority.Force);
            }
        }

        /// <summary>
        /// Holds the parameter at the value on every update until RemoveParameterValue.
        /// </summary>
        public void SetParameterValue(string id, float value)
        {
            _parameterValues[id] = value;
        }

        public void RemoveParameterValue(string id)
        {
            _parameterValues.Remove(id);
        }

        public void SetVowel(VowelType vowel)
        {
            CurrentVowel = vowel;
            if (_mouth != null)
            {
                _mouth.ChangeTargetValue(vowel.GetMouthOpenRate());
            }
        }
    }
}
