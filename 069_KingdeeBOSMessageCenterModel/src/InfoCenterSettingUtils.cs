/*
 * Turns a MessageSetting into receive and reminder settings for the six info-center types, and
 * answers receive and reminder questions for a message source id. Each query first maps the source
 * id to an info-center type through MessageCenterInfoCenterTypeMaper. It then looks that type up
 * in a collection built by one of the two Get...Collection methods. If the source id is null,
 * empty or not one of the five mapped keys, or the type is missing from the collection, the
 * receive checks answer true and GetRemindTypes answers null. The mapper is a static
 * case-insensitive dictionary that the code here only reads.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;

namespace Kingdee.BOS.MessageCenter.Model
{
    public static class InfoCenterSettingUtils
    {
        /// <summary>
        /// 获取信息中心的设置
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static InfoCenterSettingCollection GetInfoCenterSettingCollection(this BusinessEntity.MessageCenter.Setting.MessageSetting setting)
        {
            InfoCenterSettingCollection settingCollection = new InfoCenterSettingCollection();
            // The same six types are listed in GetInfoCenterRemindSettingCollection. A type added
            // here but not there gets receive settings without reminder settings.
            MessageCenterInfoCenterType[] infoCenterTypes = new MessageCenterInfoCenterType[]
            {
                MessageCenterInfoCenterType.BusNotice,
                MessageCenterInfoCenterType.NormalMessage,
                MessageCenterInfoCenterType.MonitorMessage,
                MessageCenterInfoCenterType.Operate,
                MessageCenterInfoCenterType.LightApp,
                MessageCenterInfoCenterType.Check
            };
            foreach (var infoCenterType in infoCenterTypes)
            {
                // The three true constructor arguments are overwritten by the assignments below,
                // so the stored flags come wholly from what MessageSettingSetValueHelper returns
                // for each key.
                var setItem = new BusinessEntity.MessageCenter.Setting.InfoCenterSetting((int)infoCenterType, true, true, true);
                // Each flag is read by the type's integer value and a key string named after the
                // property it fills.
                var isCanReceive = MessageSettingSetValueHelper.GetInfoCenterTypeValue<bool>(setting, (int)infoCenterType, "IsCanReceive");
                var isCanReceiveForPC = MessageSettingSetValueHelper.GetInfoCenterTypeValue<bool>(setting, (int)infoCenterType, "IsCanReceiveForPC");
                var isCanReceiveForApp = MessageSettingSetValueHelper.GetInfoCenterTypeValue<bool>(setting, (int)infoCenterType, "IsCanReceiveForApp");

                setItem.IsCanReceive = isCanReceive;
                setItem.IsCanReceiveForPC = isCanReceiveForPC;
                setItem.IsCanReceiveForApp = isCanReceiveForApp;
                // The array holds each type once, so each pass adds a distinct type.
                settingCollection.TryAdd(setItem);
            }

            return settingCollection;
        }

        /// <summary>
        /// 获取信息中心提醒的设置
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static InfoCenterRemindSettingCollection GetInfoCenterRemindSettingCollection(this BusinessEntity.MessageCenter.Setting.MessageSetting setting)
        {
            InfoCenterRemindSettingCollection settingCollection = new InfoCenterRemindSettingCollection();
            MessageCenterInfoCenterType[] infoCenterTypes = new MessageCenterInfoCenterType[]
            {
                MessageCenterInfoCenterType.BusNotice,
                MessageCenterInfoCenterType.NormalMessage,
                MessageCenterInfoCenterType.MonitorMessage,
                MessageCenterInfoCenterType.Operate,
                MessageCenterInfoCenterType.LightApp,
                MessageCenterInfoCenterType.Check
            };
            foreach (var infoCenterType in infoCenterTypes)
            {
                // The four true constructor arguments are replaced by the four values read below,
                // one per reminder channel.
                var setItem = new InfoCenterRemindSetting((int)infoCenterType, true, true, true, true);
                var isRedDotReminder = MessageSettingSetValueHelper.GetInfoCenterTypeValue<bool>(setting, (int)infoCenterType, "IsRedDotReminder");
                var isPopupDialogReminder = MessageSettingSetValueHelper.GetInfoCenterTypeValue<bool>(setting, (int)infoCenterType, "IsPopupDialogReminder");
                var isJitterReminder = MessageSettingSetValueHelper.GetInfoCenterTypeValue<bool>(setting, (int)infoCenterType, "IsJitterReminder");
                var isVoiceReminder = MessageSettingSetValueHelper.GetInfoCenterTypeValue<bool>(setting, (int)infoCenterType, "IsVoiceReminder");

                setItem.IsRedDotReminder = isRedDotReminder;
                setItem.IsPopupDialogReminder = isPopupDialogReminder;
                setItem.IsJitterReminder = isJitterReminder;
                setItem.IsVoiceReminder = isVoiceReminder;
                settingCollection.TryAdd(setItem);
            }
            return settingCollection;
        }


        /// <summary>
        /// Answers whether messages from the given source may be received at all. For example, a
        /// null source id fails the mapper and gives true without touching the collection. A mapped
        /// id whose entry has IsCanReceive false gives false.
        /// </summary>
        public static bool IsCanReceive(this InfoCenterSettingCollection settingCollection, string soruceId)
        {
            MessageCenterInfoCenterType messageCenterInfoCenterType = MessageCenterInfoCenterType.Check;
            // The initial Check value is never read, since the method returns before using it when
            // TryGet fails.
            var result = MessageCenterInfoCenterTypeMaper.TryGet(soruceId, out messageCenterInfoCenterType);
            if (!result)
            {
                // Sources with no mapped type are not filtered; the default is to receive.
                return true;
            }

            BusinessEntity.MessageCenter.Setting.InfoCenterSetting infoCenterSetting = null;
            result = settingCollection.TryGet(messageCenterInfoCenterType, out infoCenterSetting);

            if (!result)
            {
                // A mapped type missing from the collection also defaults to receiving, for
                // example in a collection not built by GetInfoCenterSettingCollection.
                return true;
            }

            return infoCenterSetting.IsCanReceive;
        }

        /// <summary>
        /// Uses the same lookup and the same true defaults as IsCanReceive, but returns the PC
        /// flag. The flags are read independently, so a false IsCanReceive does not make this
        /// return false.
        /// </summary>
        public static bool IsCanReceiveForPC(this InfoCenterSettingCollection settingCollection, string soruceId)
        {
            MessageCenterInfoCenterType messageCenterInfoCenterType = MessageCenterInfoCenterType.Check;
            var result = MessageCenterInfoCenterTypeMaper.TryGet(soruceId, out messageCenterInfoCenterType);
            if (!result)
            {
                return true;
            }

            BusinessEntity.MessageCenter.Setting.InfoCenterSetting infoCenterSetting = null;
            result = settingCollection.TryGet(messageCenterInfoCenterType, out infoCenterSetting);

            if (!result)
            {
                return true;
            }

            return infoCenterSetting.IsCanReceiveForPC;
        }

        /// <summary>
        /// Same lookup and defaults as IsCanReceiveForPC, returning the app flag instead.
        /// </summary>
        public static bool IsCanReceiveForApp(this InfoCenterSettingCollection settingCollection, string soruceId)
        {
            MessageCenterInfoCenterType messageCenterInfoCenterType = MessageCenterInfoCenterType.Check;
            var result = MessageCenterInfoCenterTypeMaper.TryGet(soruceId, out messageCenterInfoCenterType);
            if (!result)
            {
                return true;
            }

            BusinessEntity.MessageCenter.Setting.InfoCenterSetting infoCenterSetting = null;
            result = settingCollection.TryGet(messageCenterInfoCenterType, out infoCenterSetting);

            if (!result)
            {
                return true;
            }

            return infoCenterSetting.IsCanReceiveForApp;
        }

        /// <summary>
        /// Returns the reminder channels enabled for the source's info-center type. Unlike the
        /// receive checks, an unmapped source or a type missing from the collection gives null, not
        /// a default list, so callers must check for null. A type with every reminder off gives an
        /// empty list.
        /// </summary>
        public static List<MessageRemindType> GetRemindTypes(this InfoCenterRemindSettingCollection remindSettingCollection, string soruceId)
        {
            MessageCenterInfoCenterType messageCenterInfoCenterType = MessageCenterInfoCenterType.Check;
            var result = MessageCenterInfoCenterTypeMaper.TryGet(soruceId, out messageCenterInfoCenterType);
            if (!result)
            {
                return null;
            }

            InfoCenterRemindSetting infoCenterRemindSetting = null;
            result = remindSettingCollection.TryGet(messageCenterInfoCenterType, out infoCenterRemindSetting);

            if (!result)
            {
                return null;
            }

            // Starts from all four channels and removes the disabled ones, so the result keeps
            // this order. Example: with only IsRedDotReminder and IsVoiceReminder true, the result
            // is [RedDotReminder, VoiceReminder].
            List<MessageRemindType> remindTypeList = new List<MessageRemindType> { MessageRemindType.JitterReminder, MessageRemindType.PopupDialogReminder, MessageRemindType.RedDotReminder, MessageRemindType.VoiceReminder };

            if (!infoCenterRemindSetting.IsJitterReminder)
            {
                remindTypeList.Remove(MessageRemindType.JitterReminder);
            }

            if (!infoCenterRemindSetting.IsPopupDialogReminder)
            {
                remindTypeList.Remove(MessageRemindType.PopupDialogReminder);
            }

            if (!infoCenterRemindSetting.IsRedDotReminder)
            {
                remindTypeList.Remove(MessageRemindType.RedDotReminder);
            }

            if (!infoCenterRemindSetting.IsVoiceReminder)
            {
                remindTypeList.Remove(MessageRemindType.VoiceReminder);
            }

            return remindTypeList;

        }
    }

    /// <summary>
    /// Maps the five source id keys below to info-center types. Check has no key, so the Check
    /// entries built by InfoCenterSettingUtils are never reached through a source id.
    /// </summary>
    public static class MessageCenterInfoCenterTypeMaper
    {
        /// <summary>
        /// Keys compare with InvariantCultureIgnoreCase, so letter case in a source id does not
        /// affect the match.
        /// </summary>
        static Dictionary<string, BusinessEntity.MessageCenter.MessageCenterInfoCenterType> _sourceMapTypes = new Dictionary<string, BusinessEntity.MessageCenter.MessageCenterInfoCenterType>(StringComparer.InvariantCultureIgnoreCase)
        {
           {"62985c34fb8f60" ,BusinessEntity.MessageCenter.MessageCenterInfoCenterType.MonitorMessage },// "62985c34fb8f60"	预警
           {"62985c47fb8f62" ,BusinessEntity.MessageCenter.MessageCenterInfoCenterType.Operate },// "62985c47fb8f62"	操作型通知
           {"62985cbcfb8f64" ,BusinessEntity.MessageCenter.MessageCenterInfoCenterType.BusNotice },// "62985cbcfb8f64"	业务通知
           {"62985cbcfb8f68" ,BusinessEntity.MessageCenter.MessageCenterInfoCenterType.NormalMessage },//   "62985cbcfb8f68"	消息
           {"62985cbcfb8f66" ,BusinessEntity.MessageCenter.MessageCenterInfoCenterType.LightApp },// "62985cbcfb8f66"	轻应用
        };

        public static bool TryGet(string sourceId, out BusinessEntity.MessageCenter.MessageCenterInfoCenterType messageCenterInfoCenterType)
        {
            // The out value is Check whenever the method returns false, so callers should go by
            // the bool result.
            messageCenterInfoCenterType = BusinessEntity.MessageCenter.MessageCenterInfoCenterType.Check;
            if (string.IsNullOrEmpty(sourceId))
            {
                return false;
            }

            BusinessEntity.MessageCenter.MessageCenterInfoCenterType val = BusinessEntity.MessageCenter.MessageCenterInfoCenterType.MonitorMessage;
            if (_sourceMapTypes.TryGetValue(sourceId, out val))
            {
                messageCenterInfoCenterType = val;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does the same lookup as TryGet without returning the type, for callers that only need to
        /// know whether a source id is mapped.
        /// </summary>
        public static bool IsMapInfoCenterType(string sourceId)
        {
            if (string.IsNullOrEmpty(sourceId))
            {
                return false;
            }

            BusinessEntity.MessageCenter.MessageCenterInfoCenterType val = BusinessEntity.MessageCenter.MessageCenterInfoCenterType.MonitorMessage;
            if (_sourceMapTypes.TryGetValue(sourceId, out val))
            {
                return true;
            }

            return false;
        }
    }
}
