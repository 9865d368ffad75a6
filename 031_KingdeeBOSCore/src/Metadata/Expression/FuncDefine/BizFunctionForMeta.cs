namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    /// <summary>
    /// 函数授权标识的常量
    /// </summary>
    public static class BizFunctionForMeta
    {
        /// <summary>免费授权的标识（不需要授权检查的函数所带的标识）</summary>
        public const string OBFUCAT_FREE_KEY = "sbs:free";
    }
}
