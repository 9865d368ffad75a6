using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P061_AppMessageCenterTests
    {
        [Fact]
        public void BusinessNoticeTemplateRendersTheBillValuesIntoItsMessage()
        {
            // A stored business-notice template: its notice-centre row holds a title and a content with
            // {entity.field} variables; the other channels have no rows.
            DynamicObjectType rowType = new DynamicObjectType("BusNoticeRow");
            rowType.RegisterSimpleProperty("Id", typeof(string));
            rowType.RegisterSimpleProperty("FBusNoticeType", typeof(int));
            rowType.RegisterSimpleProperty("FBusNoticeTitle", typeof(string));
            rowType.RegisterSimpleProperty("FBusNoticeContent", typeof(string));
            DynamicObjectType templateType = new DynamicObjectType("BOS_MsgTemplate");
            foreach (string entry in new[] { "BAS_BUSNOTICENEWSENTRY", "BAS_LIGHTAPPENTRY", "BAS_MSGENTRY", "BAS_MAILENTRY" })
            {
                templateType.RegisterCollectionProperty(entry, rowType);
            }
            DynamicObject template = new DynamicObject(templateType);
            DynamicObject row = new DynamicObject(rowType);
            row["Id"] = "101";
            row["FBusNoticeType"] = 1;
            row["FBusNoticeTitle"] = "Order {SAL_SaleOrder.FBillNo} approved";
            row["FBusNoticeContent"] = "Customer {SAL_SaleOrder.FCustName}, order {SAL_SaleOrder.FBillNo}";
            ((DynamicObjectCollection)template["BAS_BUSNOTICENEWSENTRY"]).Add(row);

            MessageTemplateInfo info = new MessageTemplateInfo { Id = "T1", MsgType = 1, ChannelInfos = new List<MessageTemplateChannelInfo>() };
            info = new BusNoticeMessageTemplateService().GetMessageTemplateInfo(new Context(), info, template);

            var channel = (BusNoticeMessageTemplateChannelInfo)Assert.Single(info.ChannelInfos);
            Assert.Equal(1, channel.MessageChannel);
            Assert.True(channel.IsValidContent);
            // Each variable once, in the order it first appears (title before content).
            Assert.Equal(new[] { "FBillNo", "FCustName" }, channel.BusInfoMessageVariables.Select(v => v.FieldKey).ToArray());

            // The bill's values, keyed as the template found its variables, render the message.
            var bill = new Dictionary<string, string> { { "FBillNo", "SO-0042" }, { "FCustName", "Contoso" } };
            MessageVariableValueCollection values = new MessageVariableValueCollection();
            foreach (BusinessInfoMessageVariable variable in channel.BusInfoMessageVariables)
            {
                values.Add(variable.Key, bill[variable.FieldKey]);
            }
            Assert.Equal("Order SO-0042 approved", MessageVariableHelper.ReplaceByMessageVariableValue(channel.Title, values));
            Assert.Equal("Customer Contoso, order SO-0042", MessageVariableHelper.ReplaceByMessageVariableValue(channel.Content, values));
        }
    }
}
