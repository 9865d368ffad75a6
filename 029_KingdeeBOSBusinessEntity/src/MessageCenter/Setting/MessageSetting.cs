/*
 * Holds all message center settings as string values in five groups: per message type (optionally
 * per channel), per channel, per information center type, for minimized-client reminders, and
 * general items. The settings are saved as JSON. Setters turn any value into a string with
 * SettingValueConvertorUtils and raise an updated flag. Typed getters convert the stored string
 * back; when nothing is stored, they either fall back to a freshly built default setting or return
 * a default the caller supplies. Deserialize returns an empty setting for empty input and the full
 * default setting when the JSON cannot be read.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息设置,存储在参数表中,使用Json序列化.MessageType对应每个消息类型的具体设置.
    /// </summary>
    [Serializable]
    public class MessageSetting
    {
        /// <summary>
        /// The key under which the serialized setting is stored in the parameter table.
        /// </summary>
        public const string Parameterkey = "MessageSetting";

        /// <summary>
        /// Set to true by each Set method below, and cleared only by ResetUpdateState.
        /// </summary>
        public bool _isUpdated;

        static MessageSetting()
        {
            // Runs once, before the type is first used; the builder it creates is discarded.
            new MessageSettingBuilder();

        }

        /// <summary>
        /// 不同消息设置的类型
        /// </summary>
        public MessageSetting()
        {
            // All five groups start empty and non-null, so the getters can query a newly
            // constructed instance.
            MessageTypes = new MessageSettingMsgTypeCollection();
            Channels = new MessageSettingChannelCollection();
            InfoCenters = new MessageSettingInfoCenterCollection();
            ClientMiniReminds = new MessageSettingClientMiniCollection();

            Items = new MessageSettingKeyValueItemColection();
        }

        /// <summary>
        /// id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 消息的类型设置
        /// </summary>
        public MessageSettingMsgTypeCollection MessageTypes { get; set; }

        /// <summary>
        /// 消息消息通道
        /// </summary>
        public MessageSettingChannelCollection Channels { get; set; }

        /// <summary>
        /// 其他设置项
        /// </summary>
        public MessageSettingKeyValueItemColection Items { get; set; }

        /// <summary>
        /// 消息中心查看方式
        /// </summary>
        public MessageSettingInfoCenterCollection InfoCenters { get; set; }

        /// <summary>
        /// 消息中心程序最小化时提醒
        /// </summary>
        public MessageSettingClientMiniCollection ClientMiniReminds { get; set; }

        /// <summary>
        /// 序列化
        /// </summary>
        public string ToJsonString()
        {
            string strJson = KDObjectConverter.SerializeObject(this);
            return strJson;
        }


        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="strJson">需要转换的字符串</param>
        /// <returns>MessageSetting类型的设置对象</returns>
        public static MessageSetting Deserialize(string strJson)
        {
            var messageSetting = new MessageSetting();
            try
            {
                // Empty input gives a setting with no stored values; the typed getters then fill
                // each gap from GetDefault.
                if (string.IsNullOrEmpty(strJson))
                {
                    return messageSetting;
                }
                messageSetting = KDObjectConverter.DeserializeObject<MessageSetting>(strJson);
                return messageSetting;
            }
            catch (Exception ex)
            {

                Kingdee.BOS.Log.Logger.Error("MSGC",
                    String.Format("MessageSetting Deserialize Error msg:{0}", ex.Message), ex);
                // Unlike empty input, a parse failure returns the fully initialized default
                // setting, with its updated flag already cleared.
                messageSetting = GetDefault();
                return messageSetting;
            }
        }
        /// <summary>
        /// 获取的默认的设置对象
        /// </summary>
        /// <returns>MessageSetting</returns>
        public static MessageSetting GetDefault()
        {
            // Nothing is cached: each call builds a new setting and runs every initializer again,
            // and this includes each fallback lookup in the getters below.
            MessageSettingBuilder builder = new MessageSettingBuilder();
            MessageSetting defaultSetting = builder.CreateDefaultSetting();
            return defaultSetting;
        }

        /// <summary>
        /// 消息相关的key值
        /// </summary>
        public static string[] GetKeys(int msgType, int channel)
        {
            return new string[] { };
        }

        public static string[] GetKeys()
        {
            return new string[] { };
        }

        public string GetMsgTypeStringValue(int msgType, int channel, string key)
        {
            string strValue = MessageTypes.GetKeyStringValue(msgType, channel, key);
            return strValue;
        }
        public T GetMsgTypeValue<T>(int msgType, int channel, string key)
        {
            string strValue = GetMsgTypeStringValue(msgType, channel, key);
            // Nothing is stored for this type, channel and key, so the answer comes from a freshly
            // built default setting, read with the same three arguments.
            if (StringUtils.IsEmpty(strValue))
            {
                MessageSetting msgSetting = MessageSetting.GetDefault();

                //默认的消息类型中的Key的Value
                return msgSetting.MessageTypes.GetKeyValue<T>(msgType, channel, key);
            }

            //服务端传入的参数序列化回来后转换的值肯定是string (即jsonAction将id转换成string)
            return SettingValueConvertorUtils.Convert<T>(strValue);
        }

        public T GetMsgTypeValue<T>(int msgType, int channel, string key, T defaultValue)
        {
            string strValue = GetMsgTypeStringValue(msgType, channel, key);
            // Unlike the overload above, an empty value returns the caller's default without
            // building a default setting.
            if (StringUtils.IsEmpty(strValue))
            {
                //默认的消息类型中的Key的Value
                return defaultValue;
            }
            //服务端传入的参数序列化回来后转换的值肯定是string (即jsonAction将id转换成string)
            return SettingValueConvertorUtils.Convert<T>(strValue);
        }

        /// <summary>
        /// 获取与消息类型有关的某个设置项
        /// </summary>
        /// <param name="msgType">(MsgType)消息类型</param>
        /// <param name="key">设置项Key(消息类型中统一)</param>
        /// <returns></returns>
        public string GetMsgTypeStringValue(int msgType, string key)
        {
            // Reads the value stored for the message type without a channel; this is the form the
            // initializers write.
            string strValue = MessageTypes.GetKeyStringValue(msgType, key);
            return strValue;
        }

        /// <summary>
        /// 获取与消息类型有关的某个设置项,如果设置中不存在,则从默认设置中获取
        /// </summary>
        /// <param name="msgType">(MsgType)消息类型</param>
        /// <param name="key">设置项Key(消息类型中统一)</param>
        /// <returns></returns>
        public T GetMsgTypeValue<T>(int msgType, string key)
        {
            string strValue = GetMsgTypeStringValue(msgType, key);
            // Example: a setting restored from empty JSON has no stored values, so asking for
            // "IsCanReceive" on the Notice type reads the default built with
            // NoticeSettingInitializer, which stores true.
            if (StringUtils.IsEmpty(strValue))
            {
                MessageSetting msgSetting = MessageSetting.GetDefault();

                //默认的消息类型中的Key的Value

                return msgSetting.MessageTypes.GetKeyValue<T>(msgType, key);
            }
            return SettingValueConvertorUtils.Convert<T>(strValue);
        }


        public T GetMsgTypeValue<T>(int msgType, string key, T defaultValue)
        {
            string strValue = GetMsgTypeStringValue(msgType, key);
            // An empty value returns the caller's default directly, so no default setting is
            // built.
            if (StringUtils.IsEmpty(strValue))
            {
                //默认的消息类型中的Key的Value
                return defaultValue;
            }
            return SettingValueConvertorUtils.Convert<T>(strValue);
        }

        /// <summary>
        /// 获取与消息通道有关的设置项
        /// </summary>
        /// <param name="channel">(MsgChannel)消息通道</param>
        /// <param name="key">设置项Key(消息类型中统一)</param>
        /// <returns></returns>
        public string GetChannelStringValue(int channel, string key)
        {
            string strValue = Channels.GetKeyStringValue(channel, key);
            return strValue;
        }

        /// <summary>
        /// 获取与消息通道有关的设置项,如果设置中不存在,则从默认设置中获取
        /// </summary>
        /// <param name="channel">(MsgChannel)消息通道</param>
        /// <param name="key">设置项Key(消息类型中统一)</param>
        /// <returns></returns>
        public T GetChannelValue<T>(int channel, string key)
        {
            string strValue = GetChannelStringValue(channel, key);
            // The fallback reads the default's channel group; for example, the MessageCenter
            // channel's four reminder flags come from MessageCenterSettingInitializer.
            if (StringUtils.IsEmpty(strValue))
            {
                MessageSetting msgSetting = MessageSetting.GetDefault();

                //默认的消息类型中的Key的Value

                return msgSetting.Channels.GetKeyValue<T>(channel, key);
            }
            return SettingValueConvertorUtils.Convert<T>(strValue);
        }


        /// <summary>
        /// 获取与信息中心类型有关的设置项,如果设置中不存在,则从默认设置中获取
        /// </summary>
        /// <param name="infoType">信息中心类型</param>
        /// <param name="key">设置项Key</param>
        public T GetInfoCenterTypeValue<T>(int infoType, string key)
        {
            // No Set method here writes InfoCenters. Values not supplied by deserialization or by
            // direct use of the collection are read from the default setting.
            string strValue = InfoCenters.GetKeyStringValue(infoType, key);
            if (StringUtils.IsEmpty(strValue))
            {
                MessageSetting msgSetting = MessageSetting.GetDefault();
                return msgSetting.InfoCenters.GetKeyValue<T>(infoType, key);
            }
            return SettingValueConvertorUtils.Convert<T>(strValue);
        }

        /// <summary>
        /// 获取与消息类型无有关的设置项
        /// </summary>
        /// <param name="key">设置项Key</param>
        /// <returns></returns>
        public string GetStringValue(string key)
        {
            string strValue = Items.GetKeyStringValue(key);
            return strValue;
        }

        /// <summary>
        /// 获取与消息类型无有关的设置项值,如果设置中不存在,则从默认设置中获取
        /// </summary>
        /// <param name="key">设置项Key(消息类型中统一)</param>
        /// <returns></returns>
        public T GetValue<T>(string key)
        {
            // General-item fallback: for example, CleanupDay read from an empty setting returns
            // the builder's 7, and HisCleanupDay returns 30.
            string strValue = GetStringValue(key);
            if (StringUtils.IsEmpty(strValue))
            {
                MessageSetting msgSetting = MessageSetting.GetDefault();

                //默认的消息类型中的Key的Value

                return msgSetting.Items.GetKeyValue<T>(key);
            }
            return SettingValueConvertorUtils.Convert<T>(strValue);
        }

        public void SetMsgTypeValue(int msgType, int channel, string key, object val)
        {
            // The flag is raised first, then the value is stored as a string; ConvertToString
            // decides the text form of values such as true or 7, and the typed getters convert
            // that text back.
            _isUpdated = true;
            string strValue = SettingValueConvertorUtils.ConvertToString(val);
            this.MessageTypes.SetKeyValue<string>(msgType, channel, key, strValue);
        }

        public void SetMsgTypeValue(int msgType, string key, object val)
        {
            _isUpdated = true;
            string strValue = SettingValueConvertorUtils.ConvertToString(val);
            // The type-level form, without a channel; each initializer in these files calls this
            // overload.
            this.MessageTypes.SetKeyValue<string>(msgType, key, strValue);
        }

        /// <summary>
        /// 设置与消息通道有关的设置项
        /// </summary>
        /// <param name="channel">(MsgChannel)消息通道</param>
        /// <param name="key">设置项Key(消息类型中统一)</param>
        /// <param name="val">设置的值,如果不是string类型则需要commonspring.net支持的类型和自定义类型</param>
        public void SetChannelValue(int channel, string key, object val)
        {
            _isUpdated = true;
            string strValue = SettingValueConvertorUtils.ConvertToString(val);
            this.Channels.SetKeyStringValue(channel, key, strValue);
        }

        /// <summary>
        /// 设置存储无关的设置项 
        /// </summary>
        /// <param name="key">设置项Key(消息类型中统一)</param>
        /// <param name="val">设置的值,如果不是string类型则需要commonspring.net支持的类型和自定义类型</param>
        public void SetValue(string key, object val)
        {
            _isUpdated = true;
            string strValue = SettingValueConvertorUtils.ConvertToString(val);
            // General items written here, such as the builder's CleanupDay and IsMinimiseRemind,
            // are read back through GetValue.
            this.Items.SetKyeStringValue(key, strValue);
        }

        public bool IsUpdated()
        {
            return _isUpdated;
        }

        /// <summary>
        /// 将设置修改为没有修改
        /// </summary>
        public void ResetUpdateState()
        {
            // The builder calls this after seeding the defaults, so a fresh default reports
            // IsUpdated() as false.
            _isUpdated = false;
        }
    }
}
