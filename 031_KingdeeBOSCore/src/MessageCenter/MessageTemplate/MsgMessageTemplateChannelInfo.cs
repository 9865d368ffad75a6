/*
 * A simple text template channel type that adds no members of its own.
 */
using System;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
    [Serializable]
    public class MsgMessageTemplateChannelInfo : SimpleTextTemplateChannelInfo
    {
    }
}
