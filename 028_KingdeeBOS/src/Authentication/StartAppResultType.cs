namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 程序启动结果状态
    /// </summary>
    public enum StartAppResultType
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// 失败
        /// </summary>
        Failure = 1,

        /// <summary>
        /// 重定向到RedirectUrl
        /// </summary>
        Redirect = 2,

        /// <summary>
        /// 退出
        /// </summary>
        Exit = 3
    }

    /// <summary>
    /// 程序启动不成功时的回调方式
    /// </summary>
    public enum StartAppResultCallBackType
    {
        /// <summary>
        /// 不回调
        /// </summary>
        None = 0,

        /// <summary>
        /// 回到登录界面
        /// </summary>
        Login = 1,

        /// <summary>
        /// 关闭程序
        /// </summary>
        Close = 2
    }

    /// <summary>
    /// 程序退出类型
    /// </summary>
    public enum StartAppResultExitType
    {
        /// <summary>
        /// 不退出
        /// </summary>
        NotExit = 0,

        /// <summary>
        /// 退出程序
        /// </summary>
        Exit = 1,

        /// <summary>
        /// 注销后回到登录界面
        /// </summary>
        Logout = 2
    }
}
