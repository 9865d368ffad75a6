namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 普通运行状态消息
        /// </summary>
        Normal = -1,
        /// <summary>
        /// 致命错误，需要立即返回
        /// </summary>
        FatalError = 0,
        /// <summary>
        /// 警告信息
        /// </summary>
        Warning = 1,
        /// <summary>
        /// 错误信息
        /// </summary>
        Error = 2,
        Attention = 3,
        NoPermission = 4,
        Strip = 5,
        Tips = 6,
        Window = 7,
        NonPrompt = 8,
        What = 9,
        Message = 10,
        /// <summary>
        /// 无特定消息类型：同Normal（K3DisplayerMessage's default kind）
        /// </summary>
        None = Normal,
        /// <summary>
        /// 默认：同Normal（K3DisplayerMessage's default kind）
        /// </summary>
        Default = Normal,
        /// <summary>提示. 11 is the next free number, chosen without evidence.</summary>
        Prompt = 11,
        /// <summary>成功. 12 is the next free number, chosen without evidence.</summary>
        Success = 12,
        /// <summary>信息. 13 is the next free number, chosen without evidence.</summary>
        Info = 13,
        /// <summary>通知. 14 is the next free number, chosen without evidence.</summary>
        Notice = 14,
        /// <summary>可忽略. 15 is the next free number, chosen without evidence.</summary>
        CanIgnore = 15,
        /// <summary>全部. 16 is the next free number, chosen without evidence.</summary>
        All = 16,
        /// <summary>明细. 17 is the next free number, chosen without evidence.</summary>
        Detail = 17,
        /// <summary>高亮. 18 is the next free number, chosen without evidence.</summary>
        Highlight = 18,
        /// <summary>无消息. 19 is the next free number, chosen without evidence.</summary>
        NoMessage = 19,
        /// <summary>信息（同Info）</summary>
        Information = Info,
        // Named by 053's callers; the next free numbers, chosen without evidence.
        Memo = 20,
        Hit = 21,
        InstantMessage = 22,
        OnlyReferral = 23,
        /// <summary>下达成功（同Success; 078's plan-order release)</summary>
        ReleaseSucceed = Success
    }
}
