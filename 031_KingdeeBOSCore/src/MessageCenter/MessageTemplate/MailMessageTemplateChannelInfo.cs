/*
 * A simple text template channel that adds an integer mail style.
 */
namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
    using System;

    [Serializable]
    public class MailMessageTemplateChannelInfo : SimpleTextTemplateChannelInfo
    {
        public int MailStyle { get; set; }
    }
}
