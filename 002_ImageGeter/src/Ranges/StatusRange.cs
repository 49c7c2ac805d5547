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
        /// 対象のしきい値で、エラーでない場合はtrue
        /// </summary>
        public readonly bool IsValid;

        /// <summary>
        /// 対象のしきい値で、認証が必要な場合はtrue
        /// </summary>
        public readonly bool NeedsAuthorization;

        /// <summary>
        /// 対象のしきい値で、本体を取得できる場合はtrue
        /// </summary>
        public readonly bool IsSuccess;

        /// <summary>
        /// 対象のしきい値で、リダイレクトである場合はtrue
        /// </summary>
        public readonly bool IsRedirect;

        /// <summary>
        /// 対象のしきい値で、本体を受信しない場合はtrue
        /// </summary>
        public readonly bool SkipBody;

        /// <summary>
        /// 初期化する
        /// </summary>
        public StatusRange(int minStatus, int maxStatus, bool isValid, bool needsAuthorization, bool isSuccess, bool isRedirect, bool skipBody)
        {
            MinStatus = minStatus;
            MaxStatus = maxStatus;
            IsValid = isValid;
            NeedsAuthorization = needsAuthorization;
            IsSuccess = isSuccess;
            IsRedirect = isRedirect;
            SkipBody = skipBody;
        }
    }
}
