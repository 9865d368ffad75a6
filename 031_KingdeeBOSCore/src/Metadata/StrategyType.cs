namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// Values of a business form's StrategyType (Form.StrategyType) for field permission.
    /// </summary>
    public static class StrategyType
    {
        /// <summary>
        /// Deny first: a field is allowed only when no permission result denies it (FieldAuthResult.FieldIsAllowAndDenyFirst);
        /// the value MetadataUtil.IsFieldAllow tests for it (form1.StrategyType == 1).
        /// </summary>
        public const int LimitMode = 1;
    }
}
