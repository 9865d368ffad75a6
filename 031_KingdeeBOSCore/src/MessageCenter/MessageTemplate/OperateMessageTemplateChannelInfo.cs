using Kingdee.BOS;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
	/// <summary>
	/// 操作类消息模板渠道类型
	/// </summary>
	[Serializable]
	public class OperateMessageTemplateChannelInfo : SimpleTextTemplateChannelInfo
	{
		/// <summary>
		/// 操作类消息消息类型：1、审批类消息、2、操作确认类消息、3、授权类消息
		/// </summary>
		public int OperateNewsType { get; set; }
		/// <summary>
		/// 图片（操作类消息专有）
		/// </summary>
		public byte[] ImageBytes { get; set; }
	}
}
