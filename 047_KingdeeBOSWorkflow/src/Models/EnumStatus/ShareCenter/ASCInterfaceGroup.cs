namespace Kingdee.BOS.Workflow.Models.EnumStatus.ShareCenter
{
    /// <summary>
    /// 影像中心接口组
    /// </summary>
    public enum ASCInterfaceGroup
    {
        /// <summary>
        /// 没用到
        /// </summary>
        None = 0,
        /// <summary>
        /// 调用影像
        /// </summary>
        InvokeImageInterface = 1,
        /// <summary>
        /// 外部调用影像中心
        /// </summary>
        ExterInvokeShareCenter = 2

    }
}
