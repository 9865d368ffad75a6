/*
 * A template channel whose title and content are localized format strings; its variables are
 * whatever MessageVariableHelper parses out of those two strings, merged into one collection.
 */
using Kingdee.BOS.Core.MessageCenter.Variable;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter
{
    public class InformationCenterMsgTempChannelInfo : MessageTemplateChannelInfo
    {
        public LocaleValue Title_Format { get; set; }
        public LocaleValue Content_Format { get; set; }
        public int StyleType { get; set; }

        public override MessageVariableCollection GetMessageVariables()
        {
            MessageVariableCollection variables = new MessageVariableCollection();
            // Each LocaleValue is cast to string before parsing, and title variables are merged
            // before content variables.
            List<MessageVariable> lsttStitle = MessageVariableHelper.GetVeriableListFromString((string)Title_Format);
            variables.Merge(lsttStitle);
            List<MessageVariable> lsttContent = MessageVariableHelper.GetVeriableListFromString((string)Content_Format);
            variables.Merge(lsttContent);
            return variables;
        }
    }
}
