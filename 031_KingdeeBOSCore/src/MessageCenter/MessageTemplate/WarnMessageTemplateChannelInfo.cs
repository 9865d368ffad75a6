using Kingdee.BOS;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
	/// <summary>
	/// 预警类消息模板渠道类型
	/// </summary>
	[Serializable]
	public class WarnMessageTemplateChannelInfo : SimpleTextTemplateChannelInfo
	{
		/// <summary>
		/// 预警类消息类型：1、常规预警类消息、2、预测类消息、3、报警类消息
		/// </summary>
		public int WarnNewsType { get; set; }
	}
}
