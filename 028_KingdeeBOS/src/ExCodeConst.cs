namespace Kingdee.BOS
{
    /// <summary>
    /// 公共错误代码(单号长度还有可定制）
    /// </summary>
    public class ExCodeConst
    {
        /// <summary>
        /// The codes are static readonly rather than const, so callers read them at runtime instead
        /// of compiling the values in.
        /// </summary>
        public ExCodeConst()
        { }
        /// <summary>
        /// 网控冲突
        /// </summary>
        public readonly static string CODE_NetCtrlConflict = "KDCE100001"; //最大长度10
        
        /// <summary>
        /// 验证失败
        /// </summary>
        public readonly static string CODE_ValidateFailed = "KDCE100002"; //最大长度10
    }
}
