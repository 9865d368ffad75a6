namespace Kingdee.BOS.BizTipsInfo
{
    /// <summary>
    /// 一条业务提示信息
    /// </summary>
    public interface IBizTipsInfo
    {
        /// <summary>
        /// 提示编码
        /// </summary>
        string Number { get; set; }

        /// <summary>
        /// 提示消息
        /// </summary>
        LocaleValue Message { get; set; }

        /// <summary>
        /// 详细描述
        /// </summary>
        LocaleValue Description { get; set; }

        /// <summary>
        /// 消息框类型
        /// </summary>
        KDMesType MsgType { get; set; }

        /// <summary>
        /// 消息框按钮
        /// </summary>
        KDMesButtons MsgButtons { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        ExceptionInfo ExceptionInfo { get; set; }

        /// <summary>
        /// 是否未命中提示库
        /// </summary>
        bool IsUnhit { get; set; }

        /// <summary>
        /// 用消息参数填充提示内容（def为缺省提示）
        /// </summary>
        void LoadMsgArg(KDBizTipsMsgArgs arg, IBizTipsInfo def);

        /// <summary>
        /// 复制出一条新提示
        /// </summary>
        IBizTipsInfo Clone();

        /// <summary>
        /// 复制为指定类型
        /// </summary>
        T Clone<T>();
    }
}
