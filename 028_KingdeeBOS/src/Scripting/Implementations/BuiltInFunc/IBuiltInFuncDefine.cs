namespace Kingdee.BOS.Scripting.Implementations.BuiltInFunc
{
    /// <summary>
    /// Internal contract; GetFuncDelegate returns object, so callers must cast to the concrete
    /// delegate type themselves.
    /// </summary>
    internal interface IBuiltInFuncDefine
    {
        /// <summary>
        /// 内置函数类型
        /// </summary>
        /// <returns></returns>
        BuiltInType GetBuiltInType();

        /// <summary>
        /// 内置函数名称
        /// </summary>
        /// <returns></returns>
        string GetFuncKey();

        /// <summary>
        /// 内置函数信息获取器
        /// </summary>
        /// <returns></returns>
        BuiltInFuncExecutor GetFuncExecutor();

        /// <summary>
        /// 获取内置委托函数
        /// </summary>
        /// <returns></returns>
        object GetFuncDelegate();
    }
}
