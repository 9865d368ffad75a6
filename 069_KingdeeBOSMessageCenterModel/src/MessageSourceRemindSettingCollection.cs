/*
 * Holds per-source reminder switches and filters reminder types down to those enabled for a
 * source. Each MessageSourceRemindSetting stores one string value per MessageRemindType in its
 * SettingItemCollection, keyed by the enum member's name. The collection keys those settings by
 * source id, case-insensitively. The default is on everywhere: an empty id, an unknown source or a
 * type with no stored value all count as enabled. Only an explicit value that converts to false
 * turns a reminder off.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// 通用业务信息的消息源提醒设置实体
    /// </summary>
    [Serializable]
    public class MessageSourceRemindSetting : List<MessageRemindType>
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string Id { get; set; }


        /// <summary>
        /// Holds the switches read and written by IsEnabledRemind and SetIsEnabledRemind; those
        /// methods do not consult the list elements this class inherits.
        /// </summary>
        public SettingItemCollection SettingItemCollection { get; set; }

        public MessageSourceRemindSetting()
        {
            SettingItemCollection = new SettingItemCollection();
        }

        /// <summary>
        /// 是否启用提醒
        /// </summary>
        public bool IsEnabledRemind(MessageRemindType messageRemindType)
        {
            // The key is the enum name from ToString, so renaming a MessageRemindType member
            // orphans values stored under the old name, which then read as enabled.
            var isRemindStr = SettingItemCollection.GetKeyStringValue(messageRemindType.ToString());
            if (string.IsNullOrEmpty(isRemindStr))
            {
                return true;
            }
            return SettingValueConvertorUtils.Convert<bool>(isRemindStr);
        }

        /// <summary>
        /// 设置是否启用提醒
        /// </summary>
        public void SetIsEnabledRemind(MessageRemindType messageRemindType, bool isRemind)
        {
            // Stores the value under the same enum-name key that IsEnabledRemind reads.
            SettingItemCollection.SetKeyValue<bool>(messageRemindType.ToString(), isRemind);
        }
    }


    /// <summary>
    /// 通用业务信息消息源提醒设置项的集合
    /// </summary>
    [Serializable]
    public class MessageSourceRemindSettingCollection
    {
        public MessageSourceRemindSettingCollection()
        {
            Items = new Dictionary<string, MessageSourceRemindSetting>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 设置标识
        /// </summary>
        public string SettingId { get; set; }

        public Dictionary<string, MessageSourceRemindSetting> Items { get; set; }


        /// <summary>
        /// 添加通用业务信息提醒设置
        /// </summary>
        /// <param name="messageSourceRemindSetting"></param>
        public void AddMessageSourceRemindSetting(MessageSourceRemindSetting messageSourceRemindSetting)
        {
            if (messageSourceRemindSetting == null || string.IsNullOrEmpty(messageSourceRemindSetting.Id))
            {
                return;
            }

            MessageSourceRemindSetting val = null;
            // Uses the same first-wins rule as the receive settings, so a duplicate id is ignored.
            if (!Items.TryGetValue(messageSourceRemindSetting.Id, out val))
            {
                Items.Add(messageSourceRemindSetting.Id, messageSourceRemindSetting);
            }
        }

        /// <summary>
        /// 是否启用提醒
        /// </summary>
        public bool IsEnabledRemind(string id, MessageRemindType messageRemindType)
        {
            if (string.IsNullOrEmpty(id))
            {
                return true;
            }
            MessageSourceRemindSetting val = null;
            if (Items.TryGetValue(id, out val))
            {
                return val.IsEnabledRemind(messageRemindType);
            }
            else//当没有此设置项则默认开启
            {
                return true;
            }
        }

        /// <summary>
        /// 是否启用提醒
        /// </summary>
        public MessageRemindType[] GetIsEnabledRemindTypes(string id)
        {
            // Checks every reminder type that MessageHelper reports.
            var messageRemindTypes = MessageHelper.GetAllMessageRemindTypes();
            return GetIsEnabledRemindTypes(id, messageRemindTypes);
        }

        /// <summary>
        /// 是否启用提醒
        /// </summary>
        public MessageRemindType[] GetIsEnabledRemindTypes(string id, MessageRemindType[] messageRemindTypes)
        {
            // A null array throws here in ToList. The result is always a new array, even when
            // nothing is filtered.
            var list = messageRemindTypes.ToList();
            var result = GetIsEnabledRemindTypes(id, list);
            return result.ToArray();
        }

        /// <summary>
        /// 是否启用提醒
        /// </summary>
        public List<MessageRemindType> GetIsEnabledRemindTypes(string id, List<MessageRemindType> messageRemindTypes)
        {
            if (string.IsNullOrEmpty(id))
            {
                // Returns the caller's own list instance here and in the unknown-id branch, but a
                // new list when a setting exists. Changing the result may therefore change the
                // argument.
                return messageRemindTypes;
            }

            var result = new List<MessageRemindType>();
            MessageSourceRemindSetting val = null;
            if (Items.TryGetValue(id, out val))
            {
                // Keeps the input order. Example: for input [PopupDialogReminder, VoiceReminder],
                // where VoiceReminder is stored as a value that converts to false, the result is
                // [PopupDialogReminder].
                foreach (var type in messageRemindTypes)
                {
                    var isEnabledRemind = val.IsEnabledRemind(type);
                    if (isEnabledRemind)
                    {
                        result.Add(type);
                    }
                }
            }
            else
            {
                return messageRemindTypes;
            }

            return result;
        }
    }
}
