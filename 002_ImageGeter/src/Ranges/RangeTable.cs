/*
 * Maps an HTTP status code to the StatusRange that describes how to treat it. Ranges are checked
 * in the order they were added, and the first inclusive match wins. When none match, the range
 * given to the constructor is returned.
 */
using System;
using System.Collections.Generic;

namespace Ranges
{
    /// <summary>
    /// HTTPの戻りを見てOKの判定をする
    /// </summary>
    class RangeTable
    {
        /// <summary>
        /// ディフォルトのしきい値
        /// </summary>
        private StatusRange defaultRange;

        /// <summary>
        /// オーバーライド用のしきい値群
        /// </summary>
        private List<StatusRange> ranges;

        /// <summary>
        /// ディフォルトを指定して初期化
        /// </summary>
        /// <param name="range">ディフォルトのしきい値</param>
        public RangeTable(StatusRange range)
        {
            defaultRange = range;
            ranges = new List<StatusRange>();
        }

        /// <summary>
        /// しきい値を登録する
        /// </summary>
        /// <param name="range">しきい値</param>
        public void AddRange(StatusRange range)
        {
            ranges.Add(range);
        }

        /// <summary>
        /// HTTP通信の戻りのしきい値情報を見る
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Range")]
        public StatusRange this[int status]
        {
            get
            {
                // Because of the ordered scan, an earlier narrow range shadows a later wide one:
                // with 401 added before 400–499, status 401 gets its own entry and 404 the wide
                // one.
                foreach (StatusRange range in ranges)
                {
                    if (range.MinStatus <= status && status <= range.MaxStatus)
                    {
                        return range;
                    }
                }
                // A status in no range, such as 500, gets the default range.
                return defaultRange;
            }
        }

    }
}
