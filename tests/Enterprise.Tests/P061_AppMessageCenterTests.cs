/*
 * Exercises the message centre end to end. Template services turn stored template rows into
 * channel infos whose variables render bill values. The notify service and session containers
 * deliver and hand out messages, and a memory-queue sender enqueues items. A timer survives a
 * failing handler, and a mail builder lays out table columns in template order. Two tests run in a
 * fresh domain against the local PostgreSQL database, create the tables they need and drop them
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.MessageCenter;
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.App.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;
using Kingdee.BOS.App.MessageCenter.Container;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;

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
            // All four channel entries are registered so each can be read, but only one is filled,
            // so exactly one channel is expected back.
            foreach (string entry in new[] { "BAS_BUSNOTICENEWSENTRY", "BAS_LIGHTAPPENTRY", "BAS_MSGENTRY", "BAS_MAILENTRY" })
            {
                templateType.RegisterCollectionProperty(entry, rowType);
            }
            DynamicObject template = new DynamicObject(templateType);
            DynamicObject row = new DynamicObject(rowType);
            row["Id"] = "101";
            // Notice type 1 is expected to surface as the channel's MessageChannel.
            row["FBusNoticeType"] = 1;
            row["FBusNoticeTitle"] = "Order {SAL_SaleOrder.FBillNo} approved";
            row["FBusNoticeContent"] = "Customer {SAL_SaleOrder.FCustName}, order {SAL_SaleOrder.FBillNo}";
            ((DynamicObjectCollection)template["BAS_BUSNOTICENEWSENTRY"]).Add(row);

            MessageTemplateInfo info = new MessageTemplateInfo { Id = "T1", MsgType = 1, ChannelInfos = new List<MessageTemplateChannelInfo>() };
            // The returned info is kept rather than relying on the argument being filled in place.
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
                // Values are keyed by the variable's Key but looked up in the bill by FieldKey; a
                // FieldKey missing from the bill would throw KeyNotFoundException.
                values.Add(variable.Key, bill[variable.FieldKey]);
            }
            Assert.Equal("Order SO-0042 approved", MessageVariableHelper.ReplaceByMessageVariableValue(channel.Title, values));
            // The content holds two different variables, so both must be substituted from the same
            // value collection.
            Assert.Equal("Customer Contoso, order SO-0042", MessageVariableHelper.ReplaceByMessageVariableValue(channel.Content, values));
        }

        [Fact]
        public void WarningMailTemplateOfTheTableStyleKeepsItsTableColumns()
        {
            // A stored business-warning template whose mail row is of the table style (FMAILTYPE 2) and lists one
            // table column: the order entry's amount, summed, 120 wide.
            DynamicObjectType fieldType = new DynamicObjectType("MailColumnField");
            fieldType.RegisterSimpleProperty("FFieldEntityKey", typeof(string));
            fieldType.RegisterSimpleProperty("FFieldKey", typeof(string));
            DynamicObjectType columnType = new DynamicObjectType("MailColumnRow");
            // The field reference is a nested complex object, so entity key and field key reach
            // the column together.
            columnType.RegisterComplexProperty("FFieldId", fieldType);
            columnType.RegisterSimpleProperty("FMailSumType", typeof(string));
            // Summary type and width are stored as strings; the test expects them turned into
            // SummaryCategory.Sum and the integer 120.
            columnType.RegisterSimpleProperty("FMailColumnWidth", typeof(string));
            DynamicObjectType mailType = new DynamicObjectType("MailRow");
            mailType.RegisterSimpleProperty("Id", typeof(string));
            mailType.RegisterSimpleProperty("FMAILTYPE", typeof(string));
            mailType.RegisterSimpleProperty("FMailTitle", typeof(string));
            mailType.RegisterSimpleProperty("FMailContent", typeof(string));
            DynamicObjectType templateType = new DynamicObjectType("BOS_MsgTemplate");
            foreach (string entry in new[] { "BAS_WARNNEWSENTRY", "BAS_LIGHTAPPENTRY", "BAS_MSGENTRY" })
            {
                // The other channel entries each get their own empty row type; left empty, they
                // yield no channel, so only the mail channel comes back.
                templateType.RegisterCollectionProperty(entry, new DynamicObjectType(entry + "Row"));
            }
            templateType.RegisterCollectionProperty("BAS_MAILENTRY", mailType);
            // Mail rows and table-column rows live in separate collections on the template; the
            // column row carries no link to the mail row's Id.
            templateType.RegisterCollectionProperty("BAS_MAILENTRYENTITY", columnType);
            DynamicObject template = new DynamicObject(templateType);
            DynamicObject mail = new DynamicObject(mailType);
            mail["Id"] = "4";
            // The string "2" is expected to become MailStyle 2, the table style.
            mail["FMAILTYPE"] = "2";
            mail["FMailTitle"] = "Overdue sales orders";
            mail["FMailContent"] = "These orders are past their delivery date:";
            ((DynamicObjectCollection)template["BAS_MAILENTRY"]).Add(mail);
            DynamicObject field = new DynamicObject(fieldType);
            field["FFieldEntityKey"] = "FSaleOrderEntry";
            field["FFieldKey"] = "FAmount";
            DynamicObject column = new DynamicObject(columnType);
            column["FFieldId"] = field;
            column["FMailSumType"] = "Sum";
            column["FMailColumnWidth"] = "120";
            ((DynamicObjectCollection)template["BAS_MAILENTRYENTITY"]).Add(column);

            MessageTemplateInfo info = new MessageTemplateInfo { Id = "W1", MsgType = 2, ChannelInfos = new List<MessageTemplateChannelInfo>() };
            info = new WarnMessageTemplateService().GetMessageTemplateInfo(new Context(), info, template);

            var channel = (MailMessageTemplateChannelInfo)Assert.Single(info.ChannelInfos);
            Assert.Equal(2, channel.MailStyle);
            var tableColumn = Assert.Single(channel.TabListBusInfoMessageVariables);
            // The table column's Key is the entity key and its FieldKey is the field, both taken
            // from the nested field object.
            Assert.Equal("FSaleOrderEntry", tableColumn.Key);
            Assert.Equal("FAmount", tableColumn.FieldKey);
            Assert.Equal(SummaryCategory.Sum, tableColumn.SummaryCategory);
            Assert.Equal(120, tableColumn.ColumnWidth);
        }

        [Fact]
        public void EveryMessageOfABatchReachesTheReceiversMessageBox()
        {
            // User 7 is signed in with one session; two messages for that user arrive in one batch.
            var ctx = new Context { DBId = "P061-notify", UserId = 7 };
            var notifyService = new MessageNotifyService();
            // The container for session token-7 and user 7 is returned, so the test can read back
            // what the service delivers to it.
            IMessageContainer box = notifyService.AddContainer(ctx, "token-7", 7);

            // Both items carry ReceiverId 7, the user the container was added for.
            notifyService.AddMessage(ctx, new List<MessageItem>
            {
                new MessageItem { Id = "m1", ReceiverId = 7, Title = "Order SO-0041 approved" },
                new MessageItem { Id = "m2", ReceiverId = 7, Title = "Order SO-0042 approved" }
            });

            // Ids are sorted before comparing, so the test does not depend on delivery order.
            Assert.Equal(new[] { "m1", "m2" }, box.GetAndRemove().Select(m => m.Id).OrderBy(id => id).ToArray());
        }

        [Fact]
        public void MessageSettingWithoutANameInTheUsersLanguageStillLoads()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database.
            FreshDomain.Run(MessageSettingNamedInAnotherLanguage);
        }

        static void MessageSettingNamedInAnotherLanguage()
        {
            // The user works in English (1033); the message setting MS001 has its name only in Chinese (2052).
            var ctx = new Context { UserLocale = new CultureInfo(1033) };
            // CREATE TABLE has no IF NOT EXISTS, so the finally block must drop the tables even
            // after a failed assertion, or the next run could not create them.
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_BAS_MESSAGESETTING (FID VARCHAR(36), FMSGNUMBER VARCHAR(80), FOBJECTID VARCHAR(36), FSENDCONDITIONID VARCHAR(36), FMSGLEVEL INT, FMSGTYPE INT, FMSGMODELID VARCHAR(36), FMSGRECEIVERID VARCHAR(36), FSENDTIME TIMESTAMP, FISSENDCENTERMSG CHAR(1), FISSENDMOBILEMSG CHAR(1), FISSENDMAILMSG CHAR(1), FISSENDLIGHTAPPMSG CHAR(1), FSENDONCE CHAR(1), FOPENMSGOBJECT CHAR(1), FOPENMSGCUSTOM CHAR(1), FOPENINDETAILFORM CHAR(1), FOPENINPOPFORM CHAR(1), FOPENMSGPLUGIN VARCHAR(255))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BAS_MESSAGESETTING_L (FPKID VARCHAR(36), FID VARCHAR(36), FLOCALEID INT, FNAME VARCHAR(255))");
                // The receiver table is created but left empty, so the setting must load with no
                // receiver row.
                DBUtils.Execute(ctx, "CREATE TABLE T_BAS_MESSAGERECEIVER (FID VARCHAR(36), FRECEIVER VARCHAR(2000), FOTHERRECEIVERID VARCHAR(36))");
                // By column order, FMSGLEVEL 2 should become Level, FISSENDCENTERMSG '1'
                // IsSendCenterMsg, and FOPENINPOPFORM '1' MsgViewSet.OpenInPopForm.
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_MESSAGESETTING VALUES ('ms1', 'MS001', 'SAL_SaleOrder', '', 2, 1, '', '', NULL, '1', '0', '0', '0', '0', '1', '0', '0', '1', '')");
                // The name row points at setting ms1 through FID.
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_MESSAGESETTING_L VALUES ('l1', 'ms1', 2052, 'Order approved')");

                var messageSetService = new MessageSetService();
                MessageSetModel byId = messageSetService.GetMsgSetModel(ctx, "ms1");
                Assert.Equal("MS001", byId.MsgSetNumber);
                Assert.Equal("SAL_SaleOrder", byId.ObjectId);
                Assert.Equal(2, byId.Level);
                Assert.True(byId.IsSendCenterMsg);
                Assert.True(byId.MsgViewSet.OpenInPopForm);

                // Looking up by number must reach the same row as the lookup by id.
                MessageSetModel byNumber = messageSetService.GetMsgSetModelByNumber(ctx, "MS001");
                Assert.Equal("ms1", byNumber.Id);
            }
            finally
            {
                foreach (string table in new[] { "T_BAS_MESSAGESETTING", "T_BAS_MESSAGESETTING_L", "T_BAS_MESSAGERECEIVER" })
                {
                    // IF EXISTS keeps the cleanup from throwing when a table was never created,
                    // which would otherwise hide the first failure.
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
            }
        }

        [Fact]
        public void TimerStillFiresAfterItsHandlerFailedOnce()
        {
            // A timer that is always due; its handler fails on the first run only.
            var timer = new TimerHandler("P061", TimeSpan.Zero);
            int runs = 0;
            timer.Handle += () =>
            {
                runs++;
                // Only the first run throws; later runs complete normally.
                if (runs == 1)
                {
                    throw new InvalidOperationException("the sweep failed");
                }
            };

            // The short sleeps let time pass before each Call, so the zero interval has elapsed.
            System.Threading.Thread.Sleep(20);
            // The handler's exception is expected to come out of Call rather than be swallowed.
            Assert.Throws<InvalidOperationException>(() => timer.Call());
            System.Threading.Thread.Sleep(20);
            timer.Call();

            // A count of 2 shows the second Call still ran the handler after the first run failed.
            Assert.Equal(2, runs);
        }

        [Fact]
        public void NotifyContainerHandsOutEachMessageOnce()
        {
            // A session's container as the notify service makes it; the observer adds the user's new messages.
            IMessageContainer container = MessageContainerFactory.CreateMessageContainer(new Context(), "token-1");
            // The cast requires the factory's container to implement IMessageNotifyContainer as
            // well; messages go in through that interface and come out through IMessageContainer.
            var notify = (IMessageNotifyContainer)container;
            notify.Add(new MessageItem { Id = "m1", ReceiverId = 100, Title = "Order approved" });
            notify.Add(new MessageItem { Id = "m2", ReceiverId = 100, Title = "Order rejected" });

            // The client polls for up to 10 messages: it gets both, and the next poll gets none again.
            Assert.Equal(new[] { "m1", "m2" }, container.GetAndRemove(10).Select(m => m.Id).OrderBy(id => id).ToArray());
            // The empty second poll shows that GetAndRemove removes what it returns.
            Assert.Empty(container.GetAndRemove(10));
        }

        [Fact]
        public void MemoryQueueSenderPutsTheMessageOnTheQueue()
        {
            // The sender of the "MemoryQueue" send mode, built by its factory over the process's message queue.
            var queue = new Kingdee.BOS.App.MessageCenter.MQ.MessageQueueProvider().GetQueue();
            // The queue is shared by the process, so it is drained first; the later Dequeue then
            // returns only what this test sent.
            while (queue.Count > 0)
            {
                queue.Dequeue();
            }
            var sender = new Kingdee.BOS.App.MessageCenter.MQ.MessageSenderFactory().Create(new Context());
            var item = new Kingdee.BOS.App.MessageCenter.MQ.SendMessageMQMessageItem { ItemType = 1 };

            sender.Send(item);

            // Assert.Same expects the very instance that was sent, not a copy.
            Assert.Same(item, queue.Dequeue());
        }

        [Fact]
        public void TableMailPutsEachValueUnderItsTemplateColumn()
        {
            // A table-style mail template: material, then quantity, of the detail entity.
            var template = new MailMessageTemplateChannelInfo { MailStyle = 2 };
            // Both variables belong to FEntity; their order, material then quantity, is the column
            // order the mail should use.
            template.TabListBusInfoMessageVariables.Add(new BusinessInfoMessageVariable("FEntity") { Key = "FEntity", FieldKey = "FMaterial" });
            template.TabListBusInfoMessageVariables.Add(new BusinessInfoMessageVariable("FEntity") { Key = "FEntity", FieldKey = "FQty" });
            // The message's table data lists its captions in another order and also holds a price column.
            var data = new DataTableKeyValueCollection();
            // Captions are added as Qty, Price, Material, unlike the template order, and Price has
            // no template column.
            data.TryAddColumnName("FEntity.FQty", "Qty");
            data.TryAddColumnName("FEntity.FPrice", "Price");
            data.TryAddColumnName("FEntity.FMaterial", "Material");
            var row = new DataRowKeyValue();
            // Row values are keyed "entity.field", matching the caption keys.
            row.Add("FEntity.FMaterial", "M-01");
            row.Add("FEntity.FQty", 5);
            row.Add("FEntity.FPrice", 9.5);
            data.Add(row);

            string html = new MailFormBuilder(template, new SendMessageItemInfo { DataTableKeyValueCollection = data }).CreatMailContent();

            // Headers follow the template order at 150px each, and Price is left out.
            Assert.Contains("<th width=150px>Material</th><th width=150px>Qty</th></tr>", html);
            // The first cell holds the row number, 1 for the only row.
            Assert.Contains("<tr><td>1</td><td>M-01</td><td>5</td></tr>", html);
        }

        [Fact]
        public void UserMessageCountCountsTheUsersMessages()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database.
            FreshDomain.Run(CountUserMessages);
        }

        static void CountUserMessages()
        {
            var ctx = new Context();
            // Tables left over from an earlier run are dropped before being created again.
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BAS_MESSAGERECENT, T_BAS_MESSAGECONTENT");
            DBUtils.Execute(ctx, "CREATE TABLE T_BAS_MESSAGERECENT (FID BIGINT, FRECEIVERID BIGINT, FCONTENTID BIGINT, FVIEWSTATUS CHAR(1))");
            DBUtils.Execute(ctx, "CREATE TABLE T_BAS_MESSAGECONTENT (FID BIGINT, FKEYVALUE TEXT)");
            try
            {
                // User 100 has two unread messages and a read one; user 200 has one unread message.
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_MESSAGECONTENT VALUES (1, '{}')");
                // Rows 11 and 12 are unread for user 100, row 13 is read for user 100, and row 14
                // is unread for user 200; all share content 1.
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_MESSAGERECENT VALUES (11, 100, 1, '0'), (12, 100, 1, '0'), (13, 100, 1, '1'), (14, 200, 1, '0')");

                // ViewStatus "0" selects unread messages: rows 11 and 12 count, while 13 (read)
                // and 14 (user 200) do not, giving 2.
                Assert.Equal(2, new MessageQueryService().GetUserMessagItemCount(ctx, 100, new MessageQueryInfo { ViewStatus = "0" }));
            }
            finally
            {
                // The tables are dropped whether or not the assertion passed.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BAS_MESSAGERECENT, T_BAS_MESSAGECONTENT");
            }
        }
    }
}
