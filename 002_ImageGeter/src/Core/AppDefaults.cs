/*
 * Holds process-wide constants and the shared objects that the static constructor builds once: the
 * parsing worker pool, the link rules and the status table. The rules pull URLs from a href, frame
 * and iframe src, img src together with its onclick strings, and meta refresh targets. The table
 * tells how each HTTP status should be handled; statuses without a matching entry get the default
 * range.
 */
using System;
using System.Collections.Generic;
using Extraction;
using Ranges;
using Downloader;

namespace Core
{
    /// <summary>
    /// 大域的な静的情報を提供するクラスです。
    /// </summary>
    static class AppDefaults
    {
        /// <summary>
        /// 最大保存スレッド数
        /// </summary>
        public const int BufferSize = 256;

        /// <summary>
        /// 最大予約個数
        /// </summary>
        public const int Unlimited = Int32.MaxValue;

        /// <summary>
        /// リンクタグを取得する抽出オペレータたちです
        /// </summary>
        public static readonly LinkRule[] Rules;

        /// <summary>
        /// HTTPより正しいメッセージであるかを判定するオブジェクトです。
        /// </summary>
        public static readonly RangeTable StatusRanges;

        /// <summary>
        /// 解析処理を行うスレッド群
        /// </summary>
        public static readonly WorkerPool Pool;

        /// <summary>
        /// タイマーの精度(ミリ秒)
        /// </summary>
        public static readonly int DefaultTimeout = 300;

        /// <summary>
        /// タイマーの最小処理時間
        /// </summary>
        public static readonly int DefaultLimit = 100;

        /// <summary>
        /// 静的変数を初期化します。
        /// </summary>
        static AppDefaults()
        {
            Pool = new WorkerPool();

            // タグから「a:href」などを抽出する
            Rules = new LinkRule[]{ new LinkRule("a", "href", false),
				            new LinkRule("frame", "src", true),
				            new LinkRule("iframe", "src", true),
				            new ImageRule("img", "src", false),
				            new MetaRefreshRule() };
            // ディフォルトの情報
            StatusRange defaultRange = new StatusRange(0, 0, true, false, false, false, true);
            // 正しいHttpが通信なのかを判定する
            StatusRanges = new RangeTable(defaultRange);
            // RangeTable returns the first added range that holds a status, so order matters: 401
            // hits its own entry before the 400–499 one, and codes in no entry, such as 500, fall
            // back to the default range.
            StatusRanges.AddRange(new StatusRange(200, 200, true, false, true, false, false));
            StatusRanges.AddRange(new StatusRange(301, 302, true, false, false, true, false));
            StatusRanges.AddRange(new StatusRange(401, 401, true, true, false, false, true));
            // Every other 4xx status is marked not valid and its body is skipped.
            StatusRanges.AddRange(new StatusRange(400, 499, false, false, false, false, true));
        }
    }
}
