namespace IxbeNo.Core.PAT.Model
{
    /// <summary>
    /// 巡检结果 (texts in CheckResultConst; EnumDescription maps the member names to them)
    /// </summary>
    public enum CheckResult
    {
        /// <summary>未检查</summary>
        Default = 0,
        /// <summary>通过</summary>
        Pass = 1,
        /// <summary>不通过</summary>
        NotPass = 2,
        /// <summary>警告</summary>
        Warning = 3,
        /// <summary>出错</summary>
        Error = 4,
        // Names 058's patrol checks use.
        OK = Pass,
        fault = NotPass,
        // Names 049's patrol checks use, by the meaning their comments give.
        Normal = Pass,
        NORMAL = Pass,
        ERROR = Error,
        Fail = NotPass,
        Abort = NotPass,
        Severety = Error,
        RiskAlert = Warning,
        // A finding that was repaired: no evidence for its value, the next free number.
        RepairOK = 5,
        Repaired = RepairOK
    }

    /// <summary>
    /// 巡检状态 (texts in ChkStatus)
    /// </summary>
    public enum PatrolCheckStatus
    {
        /// <summary>准备</summary>
        Ready = 0,
        /// <summary>正在进行</summary>
        Doing = 1,
        /// <summary>已完成</summary>
        Over = 2,
        /// <summary>禁用</summary>
        Disable = 3,
        /// <summary>修复中</summary>
        InRepair = 4,
        /// <summary>已修复</summary>
        Repaired = 5,
        /// <summary>未修复</summary>
        RepairFailed = 6
    }
}
