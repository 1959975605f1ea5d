/*
 * Carries the change in distance between fingers for one pinch step. FingerCount is read from the
 * given Pinch handler at the moment it is accessed, not at construction.
 */
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// ピンチ操作によって生じた指間のdeltaを返すためのクラス
    /// </summary>
    public class PinchEventData
    {
        readonly Pinch _handler;

        public PinchEventData(Pinch handler, float delta)
        {
            this._handler = handler;
            this.DeltaFingerDistance = delta;
        }

        public float DeltaFingerDistance { get; protected set; }

        public int FingerCount { get { return this._handler.FingersCount; } }
    }
}
