/*
 * Message template model with its own JSON round trip. ToJsonObject writes the scalar fields and
 * each channel's JSON, tagged with that channel's runtime type name. Convert parses the JSON back,
 * using the tag to create the matching MessageTemplateChannelInfo subclass and letting that
 * instance read its own fields. GetValue and ChangeType turn stored JSON values into typed
 * properties, with defaults.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter
{
	[Serializable]
	public class MessageTemplateInfo
	{
        public string Id { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// 消息分类
        /// </summary>
        public int MsgType { get; set; }
        /// <summary>
        /// 业务对象类型Id
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 消息渠道信息数组
        /// </summary>
        public List<MessageTemplateChannelInfo> ChannelInfos { get; set; }
		#region 序列化
		/// <summary>
		/// 转换为Json对象
		/// </summary>
		/// <returns></returns>
		public virtual JSONObject ToJsonObject()
		{
			JSONObject json = new JSONObject();
			json["Id"] = Id;
			json["Number"] = Number;
			json["MsgType"] = MsgType;
			
			json["ObjectTypeId"] = ObjectTypeId;
			
			// When ChannelInfos is null the key is left out, so Convert later leaves the list null
			// instead of empty.
			if(ChannelInfos != null)
			{
				JSONArray jsonArr = new JSONArray();
				foreach(MessageTemplateChannelInfo chan in ChannelInfos)
				{
					JSONObject tmpJson = chan.ToJsonObject();
					if(tmpJson != null)
					{
						// The full type name is the tag that CreateInstance resolves on the way
						// back; channels whose JSON is null are left out.
						tmpJson["ChannelInfo_Type"] = chan.GetType().FullName;
						jsonArr.Add(tmpJson);
					}
				}
				json["ChannelInfos"] = jsonArr;
			}			
			
			return json;
		}
		#endregion
		#region 反序列化
		public static MessageTemplateInfo Convert(string strJson)
		{
			if(strJson == null) {return null;}
            
            // Null or empty text gives null rather than an empty template.
            if(string.IsNullOrEmpty(strJson)){return null;}
			
			MessageTemplateInfo templateInfo = new MessageTemplateInfo();
			JSONObject jsonObj = (JSONObject)JSONObject.Parse(strJson);
			
			templateInfo.Id = GetValue<string>(jsonObj, "Id", String.Empty);
			templateInfo.Number = GetValue<string>(jsonObj, "Number", String.Empty);
			
			templateInfo.ObjectTypeId = GetValue<string>(jsonObj, "ObjectTypeId", String.Empty);			
			templateInfo.MsgType = GetValue<int>(jsonObj, "MsgType", 0);			
			
			// Only a JSON array is read; a missing key or any other value type leaves ChannelInfos
			// null.
			JSONArray channelInfos = jsonObj["ChannelInfos"] as JSONArray;
			if(channelInfos != null)
			{
				templateInfo.ChannelInfos = ConvertChannelInfoList(channelInfos);
			}
			return templateInfo;
			
		}
		
		
		
		/// <summary>
		/// An entry is dropped without error if it is not an object, has no type tag, names a type
		/// that cannot be created, or its Convert returns null. The returned list is never null.
		/// </summary>
		public static List<MessageTemplateChannelInfo> ConvertChannelInfoList(JSONArray jsArray)
		{
			List<MessageTemplateChannelInfo> channelInfos = new List<MessageTemplateChannelInfo>();
			if(jsArray == null)
			{
				return channelInfos;
			}
			
			foreach(object obj in jsArray)
			{
				JSONObject jsonObj = obj as JSONObject;
				if(jsonObj!= null)
				{
					string className = GetValue<string>(jsonObj, "ChannelInfo_Type", string.Empty);
					if(!string.IsNullOrEmpty(className))
					{
						MessageTemplateChannelInfo channelInfo = CreateInstance(className);
						if(channelInfo != null)
						{
							// The blank instance only selects the subclass; the object returned by
							// its Convert is the one kept.
							MessageTemplateChannelInfo instance = channelInfo.Convert(jsonObj);
							if(instance != null)
							{
								channelInfos.Add(instance);
							}
						}
					}
				}
			}
			
			return channelInfos;
		}
		
		/// <summary>
		/// 按类型获取json对象中的值，如果key不存在或者值为null则返回默认值
		/// </summary>
		/// <param name="jsObj"></param>
		/// <param name="key"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		private static T GetValue<T>(JSONObject jsObj, string key, T defaultValue)
		{
			// A missing key or a null value yields defaultValue; otherwise the value's text is
			// converted, e.g. MsgType 3 becomes "3" and then 3.
			if(jsObj.ContainsKey(key))
			{
				object value = jsObj[key];
				if(value == null)
				{
					return defaultValue;
				}
				else
				{
					object tmpValue = ChangeType(typeof(T), value.ToString());
					return (T)tmpValue;
				}
			}
			else
			{
				return defaultValue;
			}
		}
		
		/// <summary>
		/// 类型转换
		/// </summary>
		/// <param name="type"></param>
		/// <param name="strVal"></param>
		/// <returns></returns>
		public static object ChangeType(Type type, string strVal)
		{
			if (type == null)
			{
                //类型为null，返回原始值
				return strVal;
			}
			if (StringUtils.IsEmpty(strVal))
			{
				return null;
			}
			// Only the text "1" counts as true; "True" or "0" give false.
			if (typeof(bool) == type)
			{
				return StringUtils.EqualsIgnoreCase("1", strVal);
			}
			if (typeof(string) == type)
			{
				return strVal;
			}
			// Other types go through System.Convert.ChangeType with the current culture, which
			// throws on text it cannot parse.
			object result = System.Convert.ChangeType(strVal, type);
			return result;
		}
		
		/// <summary>
		/// 私有方法，根据类型名称创建对象
		/// </summary>
		/// <param name="typeName"></param>
		/// <returns></returns>
		private static MessageTemplateChannelInfo CreateInstance(string typeName)
		{
			// Type.GetType with a namespace-qualified name searches only the calling assembly and
			// mscorlib, so a channel type defined elsewhere resolves to null and is skipped.
			Type type = Type.GetType(typeName);
			if(type == null)
			{
				return null;
			}
			if(!typeof(MessageTemplateChannelInfo).IsAssignableFrom(type))
			{
				return null;
			}
			
			object baseType = type.Assembly.CreateInstance(type.FullName);
			return baseType as MessageTemplateChannelInfo;
		}
		#endregion
		
	}
}
