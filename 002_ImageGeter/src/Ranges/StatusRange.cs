namespace Ranges
{
    /// <summary>
    /// しきい値を格納する
    /// </summary>
    class StatusRange
    {
        /// <summary>
        /// しきい下限
        /// </summary>
        public readonly int MinStatus;

        /// <summary>
        /// しきい上限
        /// </summary>
        public readonly int MaxStatus;

        /// <summary>
        /// 対象のしきい値で、HTTPのとおりに取得できるのならばtrue
        /// </summary>
        public readonly bool Cacheable;

        /// <summary>
        /// 対象のしきい値で、やり直しを行いたい場合はtrue
        /// </summary>
        public readonly bool Secure;

        /// <summary>
        /// 対象のしきい値で、内部的に取得できた場合はtrue
        /// </summary>
        public readonly bool Followable;

        /// <summary>
        /// 対象のしきい値で、有効である場合はtrue
        /// </summary>
        public readonly bool Retryable;

        /// <summary>
        /// 対象のしきい値で、ブックマークに取得できる場合はtrue
        /// </summary>
        public readonly bool Fallback;

        /// <summary>
        /// 初期化する
        /// </summary>
        public StatusRange(int minStatus, int maxStatus, bool cacheable, bool secure, bool followable, bool retryable, bool fallback)
        {
            MinStatus = minStatus;
            MaxStatus = maxStatus;
            Cacheable = cacheable;
            Secure = secure;
            Followable = followable;
            Retryable = retryable;
            Fallback = fallback;
        }
    }
}
