namespace Kingdee.BOS.Core.NetworkCtrl
{
    /// <summary>
    /// 网络控制类型
    /// </summary>
    public enum NetworkCtrlType
    {
        /// <summary>
        /// Monopolize values claim a scope exclusively. Mutex values block conflicting operations.
        /// </summary>
        None = 0,
        DataCenterMonopolize = 1,
        TopSystemMonopolize = 2,
        SubSystemMonopolize = 3,
        SubSystemMutex = 4,
        DetailsFunMutex = 5,
        BusinessObjOperateMutex = 6,
        /// <summary>
        /// 限制
        /// </summary>
        Restrict = 7,
        /// <summary>
        /// 业务控制
        /// </summary>
        BusinessControl = 8,
        AttachmentMaintenance = 9,
        AppLock = 10
    }
}
