namespace Kingdee.BOS.Core.Validation
{
    /// <summary>
    /// 校验时机点
    /// </summary>
    public enum Enum_TimingPoint
    {
        /// <summary>
        /// 暂存
        /// </summary>
        TempSave,
        /// <summary>
        /// 保存
        /// </summary>
        Save,
        /// <summary>
        /// 删除
        /// </summary>
        Delete,
        /// <summary>
        /// 提交
        /// </summary>
        Submit,
        /// <summary>
        /// 其它
        /// </summary>
        Other,
        /// <summary>
        /// 导入
        /// </summary>
        ImportData,
        /// <summary>
        /// 状态转换
        /// </summary>
        StatusConvert,
        /// <summary>
        /// 操作之后
        /// </summary>
        AFTER,
        /// <summary>
        /// 客户端
        /// </summary>
        Client,
        BeforeCommit = 9,
        BeforeOperation = 10,
        BeforeSave = 11,
        BusOperation = 12,
        Check = 13,
        OPERATE_BEFORE = 14,
        OP_STATUS = 15,
        View = 16,
        /// <summary>反审核. 17 is the next free number, chosen without evidence.</summary>
        UnAudit = 17,
        /// <summary>操作校验. 18 is the next free number, chosen without evidence.</summary>
        OperateValidate = 18,
        /// <summary>提交之后 (078). 19 is the next free number, chosen without evidence.</summary>
        AfterSubmit = 19
    }
}
