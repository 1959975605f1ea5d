/*
 * Moves PARAM_MOUTH_OPEN_Y from its last value toward a target over mouseOpenMsec milliseconds,
 * blended in by an eased weight. ChangeTargetValue starts a transition and eases the weight toward
 * 1; UpdateParam must be called each frame to interpolate and, once the transition ends, ease the
 * weight back to 0.
 */
using GameKit;
using UnityEngine;

namespace Lorderix.Live2d
{
    public class Live2dMouth
    {
        private live2d.ALive2DModel _model;
        private static readonly int mouseOpenMsec = 120;
        private long _stateStartTime;
        private float _initialOpenValue;
        private float _goalOpenValue;
        /// <summary>
        /// Starts at 0 through JumpTo, so UpdateParam does nothing until the first
        /// ChangeTargetValue.
        /// </summary>
        private TimeEasingValue _weight = new TimeEasingValue(TimeEasingValue.TimeType.RealTime);

        public Live2dMouth(live2d.ALive2DModel model)
        {
            _model = model;
            _weight.JumpTo(0);
        }

        public void ChangeTargetValue(float openValue)
        {
            _stateStartTime = live2d.UtSystem.getUserTimeMSec();
            _initialOpenValue = _model.getParamFloat("PARAM_MOUTH_OPEN_Y");//前回設定された値
            _goalOpenValue = openValue;
            if (_weight.ToValue != 1.0f)
            {
                _weight.EaseTo(1, 0.1f);
            }
        }

        public void UpdateParam()
        {
            if (_weight.Value == 0)
            {
                return;
            }

            // mouth open timing (time[milisec])
            var stateTransitedTime = live2d.UtSystem.getUserTimeMSec() - _stateStartTime;

            // mouth open transition parameter (0~1)
            float open = (float)stateTransitedTime / (float)mouseOpenMsec;
            // Example: 60 ms in gives open 0.5, halfway between initial and goal; from 120 ms on
            // it clamps to 1 and the weight eases out over 0.1.
            if (open >= 1.0f)
            {
                open = 1.0f;
                if (_weight.ToValue != 0.0f)
                {
                    _weight.EaseTo(0, 0.1f);
                }
            }

            float v = Mathf.Lerp(_initialOpenValue, _goalOpenValue, open);
            // The weight is passed as the third argument, so it scales how much this value takes
            // effect.
            _model.setParamFloat("PARAM_MOUTH_OPEN_Y", v, _weight.Value);
        }
    }
}
