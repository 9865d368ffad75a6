namespace Kingdee.BOS.BusinessEntity.VelvaLia.Crad
{
    /// <summary>
    /// 接口返回代码
    /// </summary>
    public enum XTCardApiErrCode
    {
        /// <summary>
        /// 0, the default. Real codes start at 10001.
        /// </summary>
        None,
        /// <summary>
        /// 与统一开发平台的连接已经丢失，请重新发送消息前尝试从统一开发平台获取应用的access_token 
        /// </summary>
        LoginFailed=10001,
        /// <summary>
        /// 公共异常
        /// </summary>
        GeneralException=90001,
        /// <summary>
        /// 输入的验证异常
        /// </summary>
        ValidationException=90002
    }
}
