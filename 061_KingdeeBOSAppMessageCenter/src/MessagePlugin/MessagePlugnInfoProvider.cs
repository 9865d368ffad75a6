/*
 * Gives process-wide access, through one static instance, to the enabled message plugins of a
 * context. Both lookups first ask the container for the collection cached under the context. On a
 * miss, they load every row of T_BAS_MESSAGEPLUGIN whose enabled status is '1', store the result
 * and return it. The typed overload then filters that result to one plugin type.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.DataCenterContainer;
using Kingdee.BOS.Util;
using System.Text;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin
{
	/// <summary>
	/// MessagePlugnInfo的静态访问入口
	/// </summary>
	public class MessagePlugnInfoProvider
	{
		public static MessagePlugnInfoProvider Instance { get; private set; }


		private MessagePluginInfoContainer _container = new MessagePluginInfoContainer();

		static MessagePlugnInfoProvider()
		{
			Instance = new MessagePlugnInfoProvider();
		}

		/// <summary>
		/// 获取MessagePluginInfoCollecttion
		/// </summary>
		/// <returns></returns>
		public MessagePluginInfoCollecttion GetMessagePluginInfoCollection(Context ctx)
		{
			var messagePluginInfos = _container.Get(ctx);
			if (messagePluginInfos == null)
			{
				messagePluginInfos = GetFromDB(ctx);
				_container.AddOrUpdate(ctx, messagePluginInfos);
			}
			// Returns the cached collection itself, so every caller of this overload shares the
			// same list object.
			return messagePluginInfos;
		}
		/// <summary>
		/// 获取MessagePluginInfoCollecttion
		/// </summary>
		/// <returns></returns>
		public MessagePluginInfoCollecttion GetMessagePluginInfoCollection(Context ctx, MessagePluginType messagePluginType)
		{
			var messagePluginInfos = _container.Get(ctx);
			if (messagePluginInfos == null)
			{
				messagePluginInfos = GetFromDB(ctx);
				_container.AddOrUpdate(ctx, messagePluginInfos);
			}
			// The filter builds a new list, so changes to the returned list do not reach the
			// cached collection.
			return messagePluginInfos.GetMessagePluginInfoCollecttion(messagePluginType);
		}


		private MessagePluginInfoCollecttion GetFromDB(Context ctx)
		{
			var plugList = new MessagePluginInfoCollecttion();

			string strSql = @"SELECT FID,FNUMBER,FCLASSTYPE,FCREATETIME,FENABLEDSTATUS,FMSGCHANNEL,FMSGTYPE,FPLUGINTYPE,FMSGHANDLE FROM T_BAS_MESSAGEPLUGIN WHERE FENABLEDSTATUS ='1' ";
			using (var reader = DBUtils.ExecuteReader(ctx, strSql))
			{
				while (reader.Read())
				{
					var Id = DBReaderUtils.GetString(reader, "FID");
					var Number = DBReaderUtils.GetString(reader, "FNUMBER");
					var ClassType = DBReaderUtils.GetString(reader, "FCLASSTYPE");
					DBReaderUtils.GetDateTime(reader, "FCREATETIME");
					var enabledStatus = DBReaderUtils.GetString(reader, "FENABLEDSTATUS");
					var MessageChannel = DBReaderUtils.GetString(reader, "FMSGCHANNEL");
					var MsgHandle = DBReaderUtils.GetString(reader, "FMSGHANDLE");
					int MessageChannel1 = 0;
					// TryParse leaves 0 when the text is empty or not a number. For example, "3"
					// gives 3, while "" gives 0.
					int.TryParse(MessageChannel, out MessageChannel1);

					var MsgType = DBReaderUtils.GetString(reader, "FMSGTYPE");
					int MsgType1 = 0;
					int.TryParse(MsgType, out MsgType1);

					var PluginType = DBReaderUtils.GetInt(reader, "FPLUGINTYPE");

					plugList.Add(new MessagePluginInfo()
					{
						Id = Id,
						Number = Number,
						ClassType = ClassType,
						MessageChannel = MessageChannel1,
						MsgType = MsgType1,
						IsEnabled = (enabledStatus == "1"),
						PluginType = PluginType,
						MsgHandle = MsgHandle
					});
				}
			}
			return plugList;
		}
	}
}
