namespace Kingdee.BOS.App.MessageCenter.Cache
{
    /// <summary>
    /// 消息参数的缓存实体
    /// </summary>
    public interface IMessageParameterCache
    {
        /// <summary>
        ///  获取参数
        /// </summary>
        /// <param name="userId">参数的拥有者</param>
        /// <param name="parameterName">参数名称</param>
        string GetParameterValue(long userId, string parameterName);

        /// <summary>
        /// 设置/添加参数
        /// </summary>
        /// <param name="userId">参数的拥有者</param>
        /// <param name="parameterName">参数名称</param>
        /// <param name="parameterValue">参数值</param>
        void SetParamter(long userId, string parameterName, string parameterValue);

        /// <summary>
        /// 清除某个指定参数
        /// </summary>
        /// <param name="userId">参数的拥有者</param>
        /// <param name="parameterName">参数名称</param>
        void ClearParamter(long userId, string parameterName);


        /// <summary>
        /// 清空所有参数
        /// </summary>
        void ClearAllParamter();
    }
}
