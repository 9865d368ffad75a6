using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    /// <summary>
    /// 关联单据的参数缓存接口
    /// </summary>
    public interface IRuleObjectDataCache
    {
        /// <summary>
        /// 从缓存中是否已经设置了该关联单据是否启用预警
        /// </summary>
        /// <param name="isEnabledWarn">是否启用预警</param>
        bool TryGetIsEnabledRule(out bool isEnabledWarn);

        /// <summary>
        /// 该单据是否启用预警
        /// </summary>
        bool IsEnabledRule();

        /// <summary>
        /// 将该关联单据是否启用预警信息保存到缓存中
        /// </summary>
        /// <param name="isEnabledWarn">是否启用预警</param>
        void SetIsEnabledRule(bool isEnabledWarn);

        /// <summary>
        /// 从缓存中是否已经设置了该关联单据是否启用预警
        /// </summary>
        /// <param name="operactionCode">操作编码</param>
        /// <param name="operationEvent">操作动作</param>
        /// <param name="isEnabledWarn">是否启用预警</param>
        bool TryGetIsEnabledOnOpreaction(string operactionCode, OperationEvent operationEvent, out bool isEnabledWarn);

        /// <summary>
        /// 获取关联单据是否启用预警
        /// </summary>
        /// <param name="operactionCode">操作编码</param>
        /// <param name="operationEvent">操作动作</param>
        bool IsEnabledOnOpreaction(string operactionCode, OperationEvent operationEvent);

        /// <summary>
        /// 将该关联单据是否启用预警信息保存到缓存中
        /// </summary>
        /// <param name="operactionCode">操作编码</param>
        /// <param name="operationEvent">操作动作</param>
        /// <param name="isEnabledWarn">是否启用预警</param>
        void SetIsEnabledOnOpreaction(string operactionCode, OperationEvent operationEvent, bool isEnabledWarn);
    }
}
