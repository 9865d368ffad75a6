namespace Kingdee.BOS.AI.NLP
{
    /// <summary>
    /// Codes of the KDUserFriendlyException that the NLP chat raises (its int code parameter).
    /// </summary>
    public static class ErrorCode
    {
        /// <summary>
        /// The login, session or platform needed for the chat is missing.
        /// </summary>
        public const int OpenIdNotFound = 1001;

        /// <summary>
        /// The NLP service failed or its reply could not be resolved.
        /// </summary>
        public const int NLPOperateFaild = 1002;
    }
}
