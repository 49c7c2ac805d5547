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
        /// <param name="e">ディフォルトのしきい値</param>
        public RangeTable(StatusRange e)
        {
            defaultRange = e;
            ranges = new List<StatusRange>();
        }

        /// <summary>
        /// しきい値を登録する
        /// </summary>
        /// <param name="e">しきい値</param>
        public void AddRange(StatusRange e)
        {
            ranges.Add(e);
        }

        /// <summary>
        /// HTTP通信の戻りのしきい値情報を見る
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Range")]
        public StatusRange this[int e]
        {
            get
            {
                foreach (StatusRange x in ranges)
                {
                    if (x.MinStatus <= e && e <= x.MaxStatus)
                    {
                        return x;
                    }
                }
                return defaultRange;
            }
        }

    }
}
