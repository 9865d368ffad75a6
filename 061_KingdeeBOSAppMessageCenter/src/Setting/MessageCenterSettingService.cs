/*
 * Reads and writes message center settings, with user id -1 standing for the system-wide setting.
 * Settings are stored as JSON through IMessageParameterService under the name "MessageSetting" and
 * kept in the per-context message setting cache. Reads prefer the cache, and every write or forced
 * reload replaces the cached copy. The remind-setting methods translate between a MessageSetting
 * and a UserMessageRemindSetting. The remaining methods answer feature switches from app settings
 * in KDConfiguration and from flags inside the system setting.
 */
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.MessageCenter.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Setting
{
    /// <summary>
    /// 消息设置服务
    /// </summary>
    public class MessageCenterSettingService : IMessageCenterSettingService
    {
        /// <summary>
        /// 获取系统设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public MessageSetting GetSystemSetting(Context ctx)
        {
            // -1 is the user id under which the system setting is stored and cached.
            return GetSetting(ctx, -1);
        }

        /// <summary>
        /// 获取个人的设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public MessageSetting GetSetting(Context ctx, long userId)
        {
            return GetSetting(ctx, userId, true);
        }

        /// <summary>
        /// 获取个人的设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="isCache"></param>
        /// <returns></returns>
        public MessageSetting GetSetting(Context ctx, long userId, bool isCache)
        {
            IMessageSettingCache cache = MessageCacheProvider.Current.GetMessageSettingCache(ctx);
            //检查是缓存
            MessageSetting setting = null;
            // With isCache false the cache is bypassed for reading but still overwritten at the
            // end, which is how ClearMessageSettingCache refreshes it.
            if (isCache)
            {
                setting = cache.GetSetting(userId);
                if (setting != null)
                {
                    return setting;
                }
            }

            IMessageParameterService messParamertService = ServiceFactory.GetService<IMessageParameterService>(ctx);
            Dictionary<string, string> dataDic = messParamertService.GetParameterIdAndValue(ctx, userId, "MessageSetting");
            // A stored parameter supplies the JSON under "FVAULE" and the record id under "FID".
            // With no stored parameter the default setting is used, and that default is cached
            // too, so later calls for the same user get it from the cache until it is refreshed.
            if (dataDic.Count > 0)
            {
                setting = MessageSetting.Deserialize(dataDic["FVAULE"]);
                setting.Id = (string)dataDic["FID"];
            }
            else
            {
                setting = MessageSetting.GetDefault();
            }
            cache.SetSetting(userId, setting);
            return setting;
        }

        /// <summary>
        /// 设置个人的设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="messageSetting"></param>
        /// <returns></returns>
        public ResultInfo SetSetting(Context ctx, long userId, MessageSetting messageSetting)
        {
            ResultInfo result = new ResultInfo();
            // The setting is persisted before the cache is updated, and the result is marked
            // successful once both calls return without an exception.
            string strJson = messageSetting.ToJsonString();
            IMessageParameterService messParamertService = ServiceFactory.GetService<IMessageParameterService>(ctx);
            messParamertService.SetParameter(ctx, userId, "MessageSetting", strJson);
            IMessageSettingCache cache = MessageCacheProvider.Current.GetMessageSettingCache(ctx);
            cache.SetSetting(userId, messageSetting);
            result.Successful = true;
            return result;
        }


        /// <summary>
        /// 获取消息通知类型设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public UserMessageRemindSetting GetUserMessageRemindSetting(Context ctx, long userId)
        {
            var messageSetting = GetSetting(ctx, userId);
            if (messageSetting != null)
            {
                // Only the message types and channels are carried over into the remind setting;
                // with no setting, an empty remind setting is returned.
                return new UserMessageRemindSetting(messageSetting.MessageTypes, messageSetting.Channels);
            }

            return new UserMessageRemindSetting();
        }

        /// <summary>
        /// 设置消息通知类型设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="userMessageRemindSetting"></param>
        /// <returns></returns>
        public ResultInfo SetUserMessageRemindSetting(Context ctx, long userId, UserMessageRemindSetting userMessageRemindSetting)
        {
            var defaulSetting = GetSetting(ctx, userId);

            if (defaulSetting != null)
            {
                // For every message type and every remind key pair, the flag the remind setting
                // reports for that type and identifier is written into the stored setting under
                // the pair's property key; e.g. 3 types and 2 pairs give 6 writes.
                int[] msgTypes = MessageHelper.GetAllMessageTypes();
                if (!ListUtils.IsEmpty(msgTypes))
                {
                    foreach (int item in msgTypes)
                    {
                        var pairs = userMessageRemindSetting.GetMessageRemindTypeKeys();
                        foreach (var pair in pairs)
                        {
                            //标识
                            var value = pair.Key;
                            //属性键
                            var key = pair.Value;

                            //是否启用
                            var isEnabled = userMessageRemindSetting.IsEnabledInMsgType(item, pair.Key);

                            //用户提交设置修改信息
                            //进行用户单据类型属性修改
                            defaulSetting.SetMsgTypeValue(item, key, isEnabled);
                        }
                    }
                }
            }

            // Saving through SetSetting updates both the stored parameter and the cache; the
            // returned result is a new one marked successful, and the ResultInfo from SetSetting
            // is not consulted.
            SetSetting(ctx, userId, defaulSetting);
            //设置成功
            ResultInfo result = new ResultInfo()
            {
                Successful = true
            };

            return result;
        }

        /// <summary>
        /// 清除指定用户消息中心设置参数缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        public void ClearMessageSettingCache(Context ctx, long userId)
        {
            IMessageParameterService messParamertService = ServiceFactory.GetService<IMessageParameterService>(ctx);
            // This clears the parameter service's cache, then rereads the stored setting so the
            // message setting cache filled by GetSetting is refreshed.
            messParamertService.ClearParameterCache(ctx, userId, "MessageSetting");
            GetSetting(ctx, userId, false);
        }

        /// <summary>
        /// 是否允许使用云服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isSetting"> true 获取云服务设置相关的信息 false：获取云服务地址相关的信息</param>
        /// <returns></returns>
        public bool IsEnabledKingdeeYunYing(Context ctx, bool isSetting)
        {
            // Both switches must equal the exact text "true"; a missing item, another spelling
            // such as "True", or no configuration at all yields false.
            if (isSetting)
            {
                return KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_msgCenterKingdeeYYSettingIsEnabled") == "true";
            }
            return KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_msgCenterKingdeeYYIsEnabled") == "true";
        }

        /// <summary>
        /// 获取系统参数中是否允许启用业务对象后台服务行为
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public bool IsEnabledOperationAction(Context ctx)
        {
            MessageSetting systemSetting = GetSystemSetting(ctx);
            if (systemSetting == null)
            {
                return false;
            }

            // The app setting can only turn the feature off, and only with the exact text "false";
            // otherwise the system setting's IsOperationServiceAction flag decides.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_isEnabledOperationActionInMsgCenter") == "false")
            {
                return false;
            }

            bool isEnabled = systemSetting.GetValue<bool>("IsOperationServiceAction");
            return isEnabled;
        }

        /// <summary>
        /// 获取信息中心消息设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="infoType">消息类型</param>
        /// <returns></returns>
        public InfoCenterSetting GetInfoCenterSetting(Context ctx, MessageCenterInfoCenterType infoType)
        {
            // All three receive flags start as true and stay true when there is no system setting;
            // otherwise each is replaced by the value stored for this info type.
            InfoCenterSetting result = new InfoCenterSetting((int)infoType, true, true, true);
            MessageSetting systemSetting = GetSystemSetting(ctx);
            if (systemSetting == null)
            {
                return result;
            }

            //从系统参数获取
            bool isCanReceive = systemSetting.GetInfoCenterTypeValue<bool>((int)infoType, "IsCanReceive");
            bool isCanReceiveForPC = systemSetting.GetInfoCenterTypeValue<bool>((int)infoType, "IsCanReceiveForPC");
            bool isCanReceiveForApp = systemSetting.GetInfoCenterTypeValue<bool>((int)infoType, "IsCanReceiveForApp");

            result.IsCanReceive = isCanReceive;
            result.IsCanReceiveForPC = isCanReceiveForPC;
            result.IsCanReceiveForApp = isCanReceiveForApp;
            return result;
        }
    }
}
