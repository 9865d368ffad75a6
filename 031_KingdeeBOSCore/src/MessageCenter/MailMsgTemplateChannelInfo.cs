/*
 * A serializable mail template channel holding a title, a content string and a list of business
 * variables; GetMessageVariables returns exactly those variables.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.Core.MessageCenter.Variable;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class MailMsgTemplateChannelInfo : MessageTemplateChannelInfo
    {
        public MailMsgTemplateChannelInfo()
        {
            // Starting with an empty list lets GetMessageVariables read Count straight away.
            this.BusInfoMessageVariables = new List<BusinessInfoMessageVariable>();
        }

        public override MessageVariableCollection GetMessageVariables()
        {
            MessageVariableCollection variables = new MessageVariableCollection();
            // With no variables, the method returns a new empty collection; otherwise it adds each
            // list entry in order.
            if (this.BusInfoMessageVariables.Count <= 0)
            {
                return variables;
            }
            foreach (BusinessInfoMessageVariable var in this.BusInfoMessageVariables)
            {
                variables.Add(var);
            }
            return variables;
        }

        public string MailTitle { get; set; }

        public string MailContent { get; set; }

        public IList<BusinessInfoMessageVariable> BusInfoMessageVariables { get; set; }
    }
}
