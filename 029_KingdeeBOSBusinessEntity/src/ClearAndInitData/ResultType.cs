namespace Kingdee.BOS.BusinessEntity.ClearAndInitData
{
    /// <summary>
    /// Fail is 0, so an uninitialised result reads as failure.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// 失败
        /// </summary>
        Fail = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 部分成功
        /// </summary>
        PartlySuccess = 2,
    }
}
