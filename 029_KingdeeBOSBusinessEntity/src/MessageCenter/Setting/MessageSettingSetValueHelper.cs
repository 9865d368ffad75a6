/*
 * Provides the write and read paths for two per-type lists on a MessageSetting: InfoCenters, keyed
 * by info type, and ClientMiniReminds, keyed by message level. The setters flag the setting as
 * updated and pass the value to the collection, which creates the type or level entry on the first
 * write and stores the value as a string. The getters read the stored string. When it is empty
 * they fall back to a freshly built default setting, and otherwise they convert the string to T.
 */
using System;
using System.Text;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    public static class MessageSettingSetValueHelper
    {
        /// <summary>
        /// 设置-信息中心设置值
        /// </summary>
        /// <param name="infoType"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SetInfoCenterTypeValue(MessageSetting messageSetting, int infoType, String key, object val)
        {
            // The flag is set without comparing values, so writing a value equal to the current
            // one still marks the setting as changed.
            messageSetting._isUpdated = true;
            string value = SettingValueConvertorUtils.ConvertToString(val);

            // The value goes in as object, and the conversion to its stored string happens inside
            // SettingItemCollection.SetKeyValue.
            messageSetting.InfoCenters.SetKeyValue<object>(infoType, key, val);
        }

        /// <summary>
        /// 获取-信息中心设置值，无值时取默认设置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="messageSetting"></param>
        /// <param name="infoType"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T GetInfoCenterTypeValue<T>(MessageSetting messageSetting, int infoType, String key)
        {
            //如果没有值，获取默认设置
            string val = messageSetting.InfoCenters.GetKeyStringValue(infoType, key);
            // When the stored value is empty, every call creates a new MessageSettingBuilder and a
            // full default setting. It then reads from them, which gives default(T) if that
            // default has no entry for the type.
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(val))
            {
                MessageSettingBuilder builder = new MessageSettingBuilder();
                MessageSetting defaultSetting = builder.CreateDefaultSetting();
                return defaultSetting.InfoCenters.GetKeyValue<T>(infoType, key);
            }

            // A non-empty stored string is converted to T, so a value that was set takes priority
            // over the defaults.
            return SettingValueConvertorUtils.Convert<T>(val);
        }

        /// <summary>
        /// Works like SetInfoCenterTypeValue, but targets ClientMiniReminds and uses msgLevel to
        /// find or create the entry.
        /// </summary>
        public static void SetClientMiniMsgLevelValue(MessageSetting messageSetting, int msgLevel, String key, object val)
        {
            messageSetting._isUpdated = true;
            string value = SettingValueConvertorUtils.ConvertToString(val);
            messageSetting.ClientMiniReminds.SetKeyValue<object>(msgLevel, key, val);
        }

        /// <summary>
        /// Works like GetInfoCenterTypeValue over ClientMiniReminds. An empty stored value is read
        /// from a newly built default setting at the same level.
        /// </summary>
        public static T GetClientMiniMsgLevelValue<T>(MessageSetting messageSetting, int msgLevel, String key)
        {
            string val = messageSetting.ClientMiniReminds.GetKeyStringValue(msgLevel, key);
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(val))
            {
                MessageSettingBuilder builder = new MessageSettingBuilder();
                MessageSetting defaultSetting = builder.CreateDefaultSetting();
                return defaultSetting.ClientMiniReminds.GetKeyValue<T>(msgLevel, key);
            }

            return SettingValueConvertorUtils.Convert<T>(val);
        }
    }
}
