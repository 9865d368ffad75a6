/*
 * Reads and writes a user's message settings, stored as the JSON user parameter "MessageSetting"
 * and fronted by the message setting cache. GetSetting serves from the cache when allowed. On a
 * miss it reads the parameter, falls back to MessageSetting.GetDefault when the value is empty,
 * and writes the result back to the cache. SetSetting persists the JSON first and then overwrites
 * the cache. The remind-setting methods convert between UserMessageRemindSetting and the full
 * MessageSetting through GetSetting and SetSetting. ClearMessageSettingCache uses the uncached
 * read path to reload the stored value.
 */
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter
{
    public class MessageSettingService : IMessageSettingService
    {
        public MessageSetting GetSetting(Context ctx, long userId)
        {
            return GetSetting(ctx, userId, true);
        }

        public MessageSetting GetSetting(Context ctx, long userId, bool isCache)
        {
            IMessageSettingCache msgCache = MessageCacheProvider.Current.GetMessageSettingCache(ctx);
            // A cached hit returns early. A miss, or isCache false, falls through to the parameter
            // store.
            MessageSetting msgSetting = null;
            if (isCache)
            {
                msgSetting = msgCache.GetSetting(userId);
                if (msgSetting != null)
                    return msgSetting;
            }

            IMessageParameterService msgParaService = ServiceFactory.GetService<IMessageParameterService>(ctx);
            var value = msgParaService.GetParameter(ctx, userId, "MessageSetting");
            // An empty stored value yields the default setting, and that default is also put into
            // the cache below.
            if (!StringUtils.IsEmpty(value))
            {
                msgSetting = MessageSetting.Deserialize(value);
            }
            else
            {
                msgSetting = MessageSetting.GetDefault();
            }

            // The cache is written even when isCache is false, so a bypassing read also refreshes
            // the cached copy.
            msgCache.SetSetting(userId, msgSetting);
            return msgSetting;
        }

        public Kingdee.BOS.BusinessEntity.ResultInfo SetSetting(Context ctx, long userId, MessageSetting messageSetting)
        {
            Kingdee.BOS.BusinessEntity.ResultInfo resultInfo = new BusinessEntity.ResultInfo();
            string msgSetting = messageSetting.ToJsonString();
            IMessageParameterService msgParaService = ServiceFactory.GetService<IMessageParameterService>(ctx);
            // The parameter store is written before the cache, so the persisted value and the
            // cached value end up matching.
            msgParaService.SetParameter(ctx, userId, "MessageSetting", msgSetting);

            IMessageSettingCache msgCache = MessageCacheProvider.Current.GetMessageSettingCache(ctx);
            msgCache.SetSetting(userId, messageSetting);

            resultInfo.Successful = true;
            return resultInfo;
        }

        public Kingdee.BOS.BusinessEntity.MessageCenter.Setting.UserMessageRemindSetting GetUserMessageRemindSetting(Context ctx, long userId)
        {
            MessageSetting msgSetting = this.GetSetting(ctx, userId);
            if (msgSetting != null)
            {
                // Only the message types and channels of the stored setting are carried into the
                // remind view.
                UserMessageRemindSetting remindSetting = new UserMessageRemindSetting(msgSetting.MessageTypes, msgSetting.Channels);
                return remindSetting;
            }
            return new UserMessageRemindSetting();
        }

        public Kingdee.BOS.BusinessEntity.ResultInfo SetUserMessageRemindSetting(Context ctx, long userId, Kingdee.BOS.BusinessEntity.MessageCenter.Setting.UserMessageRemindSetting userMessageRemindSetting)
        {
            MessageSetting msgSetting = this.GetSetting(ctx, userId);
            if (msgSetting != null)
            {
                // Every message type is combined with every remind-type key. For example, 3 types
                // and 2 keys give 6 SetMsgTypeValue calls, each writing the flag reported by
                // IsEnabledInMsgType.
                int[] msgTypes = Kingdee.BOS.BusinessEntity.MessageCenter.MessageHelper.GetAllMessageTypes();
                if (!ListUtils.IsEmpty(msgTypes))
                {
                    foreach (int msgType in msgTypes)
                    {
                        Dictionary<MessageRemindType, string> keys = userMessageRemindSetting.GetMessageRemindTypeKeys();
                        foreach (var item in keys)
                        {
                            MessageRemindType remindType = item.Key;
                            string key = item.Value;
                            bool value = userMessageRemindSetting.IsEnabledInMsgType(msgType, remindType);
                            msgSetting.SetMsgTypeValue(msgType, key, value);
                        }
                    }
                }
            }

            // Persisting through SetSetting also refreshes the cache with the updated object.
            this.SetSetting(ctx, userId, msgSetting);
            return new Kingdee.BOS.BusinessEntity.ResultInfo()
            {
                Successful = true
            };
        }

        /// <summary>
        /// Clears the parameter-level cache for "MessageSetting", then rereads the stored setting so
        /// the message setting cache filled by GetSetting is refreshed.
        /// </summary>
        public void ClearMessageSettingCache(Context ctx, long userId)
        {
            IMessageParameterService msgParaService = ServiceFactory.GetService<IMessageParameterService>(ctx);
            msgParaService.ClearParameterCache(ctx, userId, "MessageSetting");
            // Passing false skips the cached copy, so the value is reread from the parameter store
            // and the cache is overwritten with it.
            this.GetSetting(ctx, userId, false);
        }

        public bool IsEnabledKingdeeYunYing(Context ctx, bool isSetting)
        {
            // isSetting selects which of the two app settings is checked. A null
            // KDConfiguration.Current, or any value other than "true", gives false.
            if (isSetting)
            {
                return KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_msgCenterKingdeeYYSettingIsEnabled") == "true";
            }
            return KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_msgCenterKingdeeYYIsEnabled") == "true";
        }
    }
}
