using UnityEngine;

namespace Lorderix.Live2d
{
    /// <summary>
    /// One-shot timer on real time, unaffected by the time scale.
    /// </summary>
    public class RealTimer
    {
        private float _endTime = 0f;
        private bool _enabled = false;

        public void Enable(float seconds)
        {
            _endTime = Time.realtimeSinceStartup + seconds;
            _enabled = true;
        }

        public bool IsActive()
        {
            if (_enabled && Time.realtimeSinceStartup >= _endTime)
            {
                _enabled = false;
            }
            return _enabled;
        }
    }
}
