using System;
using System.Timers;

namespace Throughput
{
    /// <summary>
    /// 速度計測メソッドの機能を提要します。
    /// </summary>
    class SpeedMeter
    {
        #region フィールド

        /// <summary>
        /// 一定間隔ごとに経過するイベントを発生させるためのオブジェクト。
        /// </summary>
        Timer _timer = new Timer();

        /// <summary>
        /// オブジェクトをロックするためのオブジェクト。
        /// </summary>
        object _lock = new object();

        /// <summary>
        /// 前回の計測以降に受信したバイト数。
        /// </summary>
        long _pendingBytes;

        /// <summary>
        /// 受信したバイト数の合計。
        /// </summary>
        long _totalBytes;

        /// <summary>
        /// バイトレート。
        /// </summary>
        float _speed;

        /// <summary>
        /// 計測を開始した日時。
        /// </summary>
        DateTime _startTime;

        #endregion

        /// <summary>
        /// シングルトンであることを保証するためのコンストラクタ。
        /// </summary>
        private SpeedMeter()
        {
            // Timing starts when the single instance is created, not on first AddBytes.
            _startTime = DateTime.Now;
            _timer.Interval = 500;
            _timer.Enabled = true;
            _timer.Elapsed += new ElapsedEventHandler(OnElapsed);
        }

        /// <summary>
        /// シングルトンであることを保証するためのクラス。
        /// </summary>
        class SingletonHolder
        {
            public SingletonHolder() { }
            /// <summary>
            /// このクラスのオブジェクト。
            /// </summary>
            public static readonly SpeedMeter SharedInstance = new SpeedMeter();
        }

        /// <summary>
        /// シングルトンのインスタンスを取得します。初回に限りインスタンスを生成します。
        /// </summary>
        public static SpeedMeter Instance { get { return SingletonHolder.SharedInstance; } }

        /// <summary>
        /// タイマーから呼び出される度にバイトレートを更新します。
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="e"><see cref="System.Timers.Timer.Elapsed"/> イベントのイベントデータを格納している <see cref="ElapsedEventArgs"/> オブジェクト。</param>
        void OnElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the counters share a lock with AddBytes
            // and ResetAverage.
            lock (_lock)
            {
                // Moving average that keeps 70% of the previous rate and adds 30% of this tick's
                // rate. With a 500 ms interval and 1000 pending bytes, the tick rate is 2000 B/s,
                // so a rate of 0 becomes 600.
                _speed = _speed * 0.7f + _pendingBytes / ((float)_timer.Interval / 1000f) * 0.3f;
                _totalBytes += _pendingBytes;
                _pendingBytes = 0;
            }
        }

        /// <summary>
        /// <see cref="_pendingBytes"/> を増やします。
        /// </summary>
        /// <param name="bytes">増やす分のバイト数。</param>
        public void AddBytes(long bytes)
        {
            lock (_lock) _pendingBytes += bytes;
        }

        /// <summary>
        /// バイトレートを取得します。
        /// </summary>
        public float CurrentSpeed { get { return _speed; } }

        /// <summary>
        /// 受信したバイト数の合計を取得します。
        /// </summary>
        public long TotalBytes { get { return _totalBytes; } }

        /// <summary>
        /// 計測を始めてからの平均バイトレートを取得します。
        /// </summary>
        public float AverageSpeed
        {
            get
            {
                // Counts only bytes already flushed by a tick. Right after start or reset the
                // divisor is near zero, so the value can be huge, and at exactly zero it gives
                // infinity or NaN.
                return _totalBytes / (float)(DateTime.Now - _startTime).TotalSeconds;
            }
        }

        /// <summary>
        /// 保持しているパラメータを初期化します。
        /// </summary>
        public void ResetAverage()
        {
            lock (_lock)
            {
                // _pendingBytes is not cleared, so bytes received before the reset still count
                // toward the new average.
                _totalBytes = 0;
                _startTime = DateTime.Now;
            }
        }
    }
}
