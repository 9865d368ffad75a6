namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 同步云之家待办异常枚举类
    /// </summary>
    public class SyncQUAVOVANErrorCode
    {
        /// <summary>
        /// 个性化参数设置没有没有设置读写权限
        /// </summary>
        public const int NOT_SETTING_QUAVOVAN_READANDWRITE_KEY = 1686;

    } 
}
