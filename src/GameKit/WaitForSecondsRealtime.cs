using UnityEngine;

namespace GameKit {
    /// <summary>
    ///     <para>@ja WaitForSecondsRealtimeのクラスです。</para>
    ///     <para>@en Class of WaitForSecondsRealtime.</para>
    /// </summary>
    /// <remarks>
    ///     <para>@ja 指定された秒数後に再開します。</para>
    ///     <para>@en Resume after the specified number of seconds.</para>
    /// </remarks>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitTime;

        /// <summary>
        ///     <para>@ja 待機する時間を変数 time へ設定する</para>
        ///     <para>@en Set the waiting time to variable time</para>
        /// </summary>
        public WaitForSecondsRealtime (float time) {
            // The deadline is fixed at construction, so an instance created early waits less; a
            // zero or negative time ends on the first check.
            waitTime = Time.realtimeSinceStartup + time;
        }

        /// <summary>
        ///     <para>@ja 経過時間waitTimeがRealtimeで表した起動してからの秒数を超えるかどうか</para>
        ///     <para>@en If the elapsed time waitTime exceeds the number of seconds since starting, expressed in Realtime</para>
        /// </summary>
        /// <value> @ja falseが返ってきた場合 経過時間が waitTime を超えた場合<para>@en When false is returned When the elapsed time exceeds waitTime</para></value>
        public override bool keepWaiting {
            get {
                // Uses unscaled real time, so pausing with Time.timeScale does not stretch the
                // wait.
                return Time.realtimeSinceStartup < waitTime;
            }
        }
    }
}
