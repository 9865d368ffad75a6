/*
 * Plain data holder for one plugin row read from T_BAS_MESSAGEPLUGIN. The provider fills it,
 * parsing channel and message type to integers, and the collection filters instances by PluginType
 * and IsEnabled.
 */
namespace Kingdee.BOS.App.MessageCenter.MessagePlugin
{
	public class MessagePluginInfo
	{
		public string Id
		{
			get;
			set;
		}

		public string Number
		{
			get;
			set;
		}

		/// <summary>
		/// 全类型
		/// 如Kingdee.BOS.MessageCenter.PlugIn.SMSPlugin.ReqCollectMobileNumberPlugIn, Kingdee.BOS.MessageCenter.PlugIn, Version=7.2.0.0, Culture=neutral, PublicKeyToken=null
		/// </summary>
		public string ClassType
		{
			get;
			set;
		}

		/// <summary>
		/// 消息渠道
		/// </summary>
		public int MessageChannel
		{
			get;
			set;
		}

		public int MsgType
		{
			get;
			set;
		}
		public string MsgHandle
		{
			get;
			set;
		}

		/// <summary>
		/// 是否启用
		/// </summary>
		public bool IsEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Compared against a MessagePluginType value cast to int.
		/// </summary>
		public int PluginType
		{
			get;
			set;
		}
	}
}
