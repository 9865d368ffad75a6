namespace Kingdee.BOS.BizTipsInfo
{
    /// <summary>
    /// 提示层级（按查看者区分的详细程度）
    /// </summary>
    public enum KDStackTraceLevel
    {
        /// <summary>
        /// 业务人员
        /// </summary>
        Biz = 0,

        /// <summary>
        /// 开发人员
        /// </summary>
        Dev = 1,

        /// <summary>
        /// 调试
        /// </summary>
        DBG = 2
    }

    /// <summary>
    /// 提示框类型
    /// </summary>
    public enum KDMesType
    {
        /// <summary>
        /// 普通
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 一般信息
        /// </summary>
        General = 1,

        /// <summary>
        /// 提醒
        /// </summary>
        Remind = 2,

        /// <summary>
        /// 错误
        /// </summary>
        Error = 3,

        /// <summary>
        /// 成功
        /// </summary>
        OK = 4,

        /// <summary>
        /// 询问
        /// </summary>
        Question = 5
    }

    /// <summary>
    /// 提示框按钮
    /// </summary>
    public enum KDMesButtons
    {
        /// <summary>
        /// 无按钮
        /// </summary>
        None = 0,

        /// <summary>
        /// 确定
        /// </summary>
        OK = 1,

        /// <summary>
        /// 确定（同OK）
        /// </summary>
        Ok = OK,

        /// <summary>
        /// 确定、取消
        /// </summary>
        OKCancel = 2,

        /// <summary>
        /// 是、否
        /// </summary>
        YesNo = 3,

        /// <summary>
        /// 是、否、取消
        /// </summary>
        YesNoCancel = 4,

        /// <summary>
        /// 重试、取消
        /// </summary>
        RetryCancel = 5,

        /// <summary>
        /// 终止、重试、忽略
        /// </summary>
        AbortRetryIgnore = 6
    }

    /// <summary>
    /// 提示的适用范围
    /// </summary>
    public enum KDROUType
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 0,

        /// <summary>
        /// 应用服务器
        /// </summary>
        AppServer = 1,

        /// <summary>
        /// 客户端
        /// </summary>
        Client = 2
    }

    /// <summary>
    /// 提示的扩展方式
    /// </summary>
    public enum KDBizTipsExtendType
    {
        /// <summary>
        /// 默认（不扩展）
        /// </summary>
        Default = 0,

        /// <summary>
        /// 继承父提示
        /// </summary>
        Parent = 1,

        /// <summary>
        /// 覆盖
        /// </summary>
        Override = 2
    }
}
