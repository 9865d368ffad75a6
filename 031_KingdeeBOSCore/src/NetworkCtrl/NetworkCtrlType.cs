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
        AppLock = 10,
        /// <summary>流程定义（设计）. 11 is the next free number, chosen without evidence.</summary>
        BF_ProcDef = 11,
        /// <summary>流程实例. 12 is the next free number, chosen without evidence.</summary>
        WF_NETCTRLTYPE_PROCINSTANCE = 12,
        // Named by 053's callers; the next free numbers, chosen without evidence.
        LockCtrl = 13,
        NoLockStart = 14,
        Mutex = 15,
        Global = 16,
        CalcTypeAcctPFr = 17,
        OperPresDelay = 18,
        /// <summary>操作互斥（同BusinessObjOperateMutex: 078 names a form and its operation; chosen here)</summary>
        Command = BusinessObjOperateMutex
    }
}
