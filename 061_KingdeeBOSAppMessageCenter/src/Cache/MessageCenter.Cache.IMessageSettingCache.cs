using Kingdee.BOS.MessageCenter.Model;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    /// <summary>
    /// 用户消息设置缓存接口
    /// </summary>
    public interface IMessageSettingCache
    {
        /// <summary>
        /// 从缓存中获取用户消息设置实体
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        BusinessEntity.MessageCenter.Setting.MessageSetting GetSetting(long userId);

        /// <summary>
        /// 向缓存中设置用户消息设置实体
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="msgSetting">消息设置实体</param>
        void SetSetting(long userId, BusinessEntity.MessageCenter.Setting.MessageSetting msgSetting);

        /// <summary>
        /// 从缓存中获取用户的预设接收消息类型设置，先从User中获取，
        /// 没有就从User所属角色中获取所有角色中获取到第一个设置
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        MessageSourceReceiveSettingCollection GetSourceReceiveSetting(long userId);

        /// <summary>
        /// 向缓存中设置用户的预设接收消息类型
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="sourceReceiveSetting">预设预警类型</param>
        void SetSourceReceiveSetting(long userId, MessageSourceReceiveSettingCollection sourceReceiveSetting);

        /// <summary>
        /// 从缓存中获取用户的预设提醒消息类型设置，先从User中获取，
        /// 没有就从User所属角色中获取所有角色中获取到第一个设置
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns>消息类型和提醒方式列表</returns>
        MessageSourceRemindSettingCollection GetSourceRemindSetting(long userId);

        /// <summary>
        /// 向缓存中设置用户的预设提醒消息类型
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="sourceRemindSetting">消息类型和提醒方式列表</param>
        void SetSourceRemindSetting(long userId, MessageSourceRemindSettingCollection sourceRemindSetting);
    }
}
