namespace Kingdee.BOS.Workflow.Models.EnumStatus.ShareCenter
{
    /// <summary>
    /// 流程状态
    /// </summary>
    public enum ASCProcInstState
    {
        /// <summary>
        /// 等待回收
        /// </summary>
        WaitReceive = 0,
        /// <summary>
        /// 等待扫描
        /// </summary>
        WaitScan = 1,
        /// <summary>
        /// 完成扫描
        /// </summary>
        ScanCompleted = 2,
        /// <summary>
        /// 等待重新扫描
        /// </summary>
        WaitReScan = 3,
        /// <summary>
        /// 完成重新扫描
        /// </summary>
        ReScanCompleted = 4,
        /// <summary>
        /// 扫描被取消
        /// </summary>
        ScanCanceled = 5,
        /// <summary>
        /// 影像被锁定
        /// </summary>
        ImageLocked = 6,
        /// <summary>
        /// 等待更新
        /// </summary>
        WaitUpdate = 7,
        /// <summary>
        /// 影像被更新
        /// </summary>
        ImageUpdated = 8,
        /// <summary>
        /// 等待签收
        /// </summary>
        WaitPost = 9,
        /// <summary>
        /// 影像被签收
        /// </summary>
        ImageReceived = 10,
        /// <summary>
        /// 影像正在审核中
        /// </summary>
        ImageAudit = 11,
        /// <summary>
        /// Not yet submitted to the shared center, so it has no images (062 ASCGetImagePageHelper
        /// skips such bills). Value: the next free number, chosen without evidence.
        /// </summary>
        UN_SUBMIT_STATUS = 12

    }
}
