namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    /// <summary>
    /// 调用云之家API返回的错误码
    /// </summary>
    public enum ReturnCode
    {
        /// <summary>
        /// 错误
        /// </summary>
        Error=-1,
        /// <summary>
        /// 成功
        /// </summary>
        Success=0,
        /// <summary>
        /// 参数异常
        /// </summary>
        PARAM_EXCEPTION=3001,
        /// <summary>
        /// 应用不存在
        /// </summary>
        APP_NOT_EXIST=3002,
        /// <summary>
        /// 数据加密错误
        /// </summary>
        DATA_ENCRYPTION_ERROR=3003,
        /// <summary>
        /// 非法操作
        /// </summary>
        ILLEGAL_ACCESS=3005,
        /// <summary>
        /// 非授权的资源
        /// </summary>
        RESOURCE_NOT_AUTHORIZED=3006,
        /// <summary>
        /// TOKEN已失效
        /// </summary>
        TOKEN_INVALIDATION=3007,
        /// <summary>
        /// TOKEN非法
        /// </summary>
        TOKEN_ILLEGAL=3008,
        /// <summary>
        /// 调用云之家接口成功
        /// </summary>
        SuccessFul = 100
    }
}
