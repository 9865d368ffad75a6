using Kingdee.BOS;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
	/// <summary>
	/// 一般通知类消息模板渠道类型
	/// </summary>
	[Serializable]
	public class PublicMessageTemplateChannelInfo:SimpleTextTemplateChannelInfo
	{		
		
	}
}
