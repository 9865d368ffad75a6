namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 填充方式
    /// </summary>
    public enum FillModelType : ushort
    {
        /// <summary>
        /// 追加
        /// </summary>
        Append = 1,
        /// <summary>
        /// 覆盖
        /// </summary>
        Cover = 2,
    }
}
