using System;
using UnityEngine;

namespace GameKit {

  /// <summary>
  ///     <para>@ja 時間経過で目標値へ変化する値</para>
  ///     <para>@en A value that eases toward a target over time</para>
  /// </summary>
  /// <remarks>
  ///     Pull-based: Value is computed from the clock each time it is read, so nothing needs to be updated.
  /// </remarks>
  public class TimeEasingValue {

    public enum TimeType {
      /// <summary>Time.time, which follows the time scale</summary>
      DefaultTime,
      /// <summary>Time.realtimeSinceStartup</summary>
      RealTime,
    }

    readonly TimeType _timeType;
    float _from;
    float _to;
    float _startTime;
    float _duration;

    /// <summary>
    ///     <para>@ja (開始値, 終了値, 進み具合 0〜1) から値を返す関数。既定は線形</para>
    ///     <para>@en Gives the value from (start, end, progress 0 to 1); linear unless set</para>
    /// </summary>
    public Func<float, float, float, float> EasingFunction { get; set; }

    public TimeEasingValue(TimeType timeType) {
      _timeType = timeType;
      EasingFunction = (start, end, value) => Mathf.Lerp(start, end, value);
    }

    float Now {
      get { return _timeType == TimeType.RealTime ? Time.realtimeSinceStartup : Time.time; }
    }

    float Progress {
      get {
        if (_duration <= 0f) {
          return 1f;
        }
        return Mathf.Clamp01((Now - _startTime) / _duration);
      }
    }

    public float Value {
      get {
        var progress = Progress;
        if (progress >= 1f) {
          return _to;
        }
        return EasingFunction(_from, _to, progress);
      }
    }

    public float ToValue {
      get { return _to; }
    }

    public bool Completed {
      get { return Progress >= 1f; }
    }

    public void Ease(float from, float to, float duration) {
      _from = from;
      _to = to;
      _startTime = Now;
      _duration = duration;
    }

    /// <summary>
    ///     <para>@ja 現在値から目標値へ変化させる</para>
    ///     <para>@en Eases from the current value to the target</para>
    /// </summary>
    public void EaseTo(float to, float duration) {
      Ease(Value, to, duration);
    }

    public void JumpTo(float value) {
      Ease(value, value, 0f);
    }
  }
}
