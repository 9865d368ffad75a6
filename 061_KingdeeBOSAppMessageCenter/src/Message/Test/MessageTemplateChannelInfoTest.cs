/*
 * Test template channel with channel number 1 and template id "test". Its message variables are
 * fixed to the two business-info fields FBillNo and FMaterialId, returned as a new collection on
 * each call.
 */
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Message.Test
{
    public class MessageTemplateChannelInfoTest : MessageTemplateChannelInfo
    {
        public MessageTemplateChannelInfoTest()
        {
            this.MessageChannel = 1;
            this.TempId = "test";
        }
        public override MessageVariableCollection GetMessageVariables()
        {
            var rtn = new MessageVariableCollection();
            rtn.AddRange(new List<MessageVariable>() { 
            new BusinessInfoMessageVariable("FBillNo"),
            new BusinessInfoMessageVariable("FMaterialId")
            
            });
            return rtn;
        }
    }
}
