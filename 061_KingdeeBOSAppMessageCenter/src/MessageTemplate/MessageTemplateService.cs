/*
 * Reads message templates stored as BAS_MSGTEMPLATE records and turns them into
 * MessageTemplateInfo objects with their channel details. GetMessageTemplateInfo loads the form
 * metadata and the record, fills the common fields, then hands the result to a per-type template
 * service chosen by the record's FType. Every channel lookup goes through that loader: the
 * single-channel lookup reloads the template on each call, and the all-channels path loads it once
 * for the ids and again for each id. Protected helpers pull {entity.field} placeholders out of
 * text and table-column variables out of entry rows. The virtual SetMsgChannel methods build
 * per-channel info from the record's entry collections.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 消息模板服务
    /// </summary>
    public class MessageTemplateService: IMessageTemplateService
    {
        /// <summary>
        /// 获取消息模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mssageTempleateId"></param>
        /// <returns></returns>
        public MessageTemplateInfo GetMessageTemplateInfo(Context ctx, string mssageTempleateId)
        {
            // An empty id, or an id with no stored record, returns this fresh instance without any
            // fields filled in.
            MessageTemplateInfo messagetTemplateInfo = new MessageTemplateInfo();
            if (string.IsNullOrEmpty(mssageTempleateId))
            {
                return messagetTemplateInfo;
            }
            //消息模板meatadata
            string formId = "BAS_MSGTEMPLATE";
            // Loads the template form metadata so its BusinessInfo can supply the dynamic object
            // type needed to read the record by id.
            FormMetadata meta = ServiceHelper.GetService<IMetaDataService>().Load(ctx, formId, true) as FormMetadata;
            BusinessInfo templeteBusinessInfo = meta.BusinessInfo;
            //消息模板实体
            DynamicObject objData = ServiceHelper.GetService<IViewService>().LoadSingle(ctx, mssageTempleateId, templeteBusinessInfo.GetDynamicObjectType());
            if (objData == null)
            {
                return messagetTemplateInfo;
            }
            messagetTemplateInfo.Id = Convert.ToString(objData["Id"]);
            messagetTemplateInfo.Number = Convert.ToString(objData["Number"]);
            // ObjectTypeId is overwritten only when the record references an object type;
            // otherwise it keeps whatever the new instance holds.
            string objTypeId = Convert.ToString(objData["FObjectId_Id"]);
            if (!string.IsNullOrEmpty(objTypeId))
            {
                messagetTemplateInfo.ObjectTypeId = objTypeId;
            }
            messagetTemplateInfo.MsgType = Convert.ToInt32(objData["FType"]);
            // Channels start as an empty list, so a template whose type matches no case still has
            // a countable channel collection.
            messagetTemplateInfo.ChannelInfos = new List<MessageTemplateChannelInfo>();

            // Each case replaces the info with what the per-type service returns when given the
            // partly filled info and the raw record. Operation notice and operation warn share one
            // service. Unknown types return only the common fields, with no channels.
            switch (messagetTemplateInfo.MsgType)
            {
                case (int)MessageTemplateType.MsgTemplateType_BusinessNotice:
                    BusNoticeMessageTemplateService busRemindService = new BusNoticeMessageTemplateService();
                    messagetTemplateInfo = busRemindService.GetMessageTemplateInfo(ctx, messagetTemplateInfo, objData);
                    break;
                case (int)MessageTemplateType.MsgTemplateType_BusinessWarn:
                    WarnMessageTemplateService warnService = new WarnMessageTemplateService();
                    messagetTemplateInfo = warnService.GetMessageTemplateInfo(ctx, messagetTemplateInfo, objData);
                    break;
                case (int)MessageTemplateType.MsgTemplateType_OperaNotice:
                case (int)MessageTemplateType.MsgTemplateType_OperaWarn:
                    OperateMessageTemplateService operService = new OperateMessageTemplateService();
                    messagetTemplateInfo = operService.GetMessageTemplateInfo(ctx, messagetTemplateInfo, objData);
                    break;
                case (int)MessageTemplateType.MsgTemplateType_Public:
                    PublicMessageTemplateService pubService = new PublicMessageTemplateService();
                    messagetTemplateInfo = pubService.GetMessageTemplateInfo(ctx, messagetTemplateInfo, objData);
                    break;
                default:
                    break;
            }
            return messagetTemplateInfo;
        }


        /// <summary>
        /// The base hook returns the info unchanged; it has the same shape as the call the type
        /// switch makes on each per-type service.
        /// </summary>
        public virtual MessageTemplateInfo GetMessageTemplateInfo(Context ctx,MessageTemplateInfo messageTemplateInfo,DynamicObject objData)
        {

            return messageTemplateInfo;
        }

        /// <summary>
        /// 根据消息模板id和消息发送渠道id，获取消息模板渠道id
        /// </summary>
        public MessageTemplateChannelInfo GetMessageTemplateChannelInfo(Context ctx, string mssageTempleateId, int msgChannel)
        {
            MessageTemplateChannelInfo mssageTempleateChannel = null;
            // Loads the whole template on every call, so looking up several channels repeats the
            // metadata and record load each time.
            MessageTemplateInfo mssageTempleateInfo = this.GetMessageTemplateInfo(ctx, mssageTempleateId);
            if (mssageTempleateInfo.ChannelInfos.Count <= 0)
            {
                return mssageTempleateChannel;
            }

            foreach (var itemLocal in mssageTempleateInfo.ChannelInfos)
            {
                // Channel ids are compared as strings: msgChannel 2 matches a channel whose Id is
                // "2" but not "02". The loaded template Id must also equal the requested id
                // exactly. The first match is returned, or null if none matches.
                if (mssageTempleateInfo.Id.Equals(mssageTempleateId) && itemLocal.Id.Equals(msgChannel.ToString()))
                {
                    mssageTempleateChannel = itemLocal;
                    break;
                }
            }

            return mssageTempleateChannel;
        }

        /// <summary>
        /// 获取消息模板渠道
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mssageTempleateId"></param>
        /// <param name="msgChannels"></param>
        /// <returns></returns>
        public List<MessageTemplateChannelInfo> GetMessageTemplateChannelInfos(Context ctx, string mssageTempleateId,int[] msgChannels)
        {
            List<MessageTemplateChannelInfo> mssageTempleateChannels = new List<MessageTemplateChannelInfo>();

            // An empty channel array, as judged by ListUtils.IsEmpty, returns an empty list
            // without loading the template.
            if (ListUtils.IsEmpty(msgChannels))
            {
                return mssageTempleateChannels;
            }

            MessageTemplateChannelInfo mssageTempleateChannel;

            // Result order follows msgChannels. Channels with no match are skipped, and an id
            // repeated in the array is added once per occurrence.
            foreach (var itemChan in msgChannels)
            {
                mssageTempleateChannel = GetMessageTemplateChannelInfo(ctx, mssageTempleateId, itemChan);
                if (mssageTempleateChannel!=null)
                {
                    mssageTempleateChannels.Add(mssageTempleateChannel);
                }                
            }
            return mssageTempleateChannels;
        }

        /// <summary>
        /// 获取消息模板的，所有消息渠道
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mssageTempleateId"></param>
        /// <returns></returns>
        public List<MessageTemplateChannelInfo> GetAllMessageTemplateChannelInfos(Context ctx, string mssageTempleateId)
        {
            List<MessageTemplateChannelInfo> mssageTempleateChannels = new List<MessageTemplateChannelInfo>();
            // A blank id returns an empty list before any template load.
            if (StringUtils.IsEmpty(mssageTempleateId))
            {
                return mssageTempleateChannels;
            }
            // The ids come from one template load, and each id then triggers another load through
            // GetMessageTemplateChannelInfo. For example, a template with 3 channels is loaded 4
            // times.
            int[] msgChannelIds = this.GetGetAllMessageTemplateChannelIds(ctx, mssageTempleateId);
            return this.GetMessageTemplateChannelInfos(ctx, mssageTempleateId, msgChannelIds);
        }

        /// <summary>
        /// 获取消息模板的，所有消息渠道IDs
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mssageTempleateId"></param>
        /// <returns></returns>
        protected int[] GetGetAllMessageTemplateChannelIds(Context ctx, string mssageTempleateId)
        {
            List<int> msgChannelIds = new List<int>();
            MessageTemplateInfo mssageTempleateInfo = this.GetMessageTemplateInfo(ctx, mssageTempleateId);
            if (mssageTempleateInfo.ChannelInfos.Count <= 0)
            {
                return msgChannelIds.ToArray();
            }

            foreach (var itemLocal in mssageTempleateInfo.ChannelInfos)
            {
                // Channel Ids are held as strings; Convert.ToInt32 turns "3" into 3 and throws
                // FormatException for a non-numeric Id.
                msgChannelIds.Add(Convert.ToInt32(itemLocal.Id));
            }

            return msgChannelIds.ToArray();
        }

        /// <summary>
        /// 解析字段变量
        /// </summary>
        /// <param name="contenList"></param>
        /// <param name="isRepeat">是否允许重复</param>
        /// <returns></returns>
        protected List<BusinessInfoMessageVariable> ParseFieldVariable(IList<string> contenList,bool isRepeat = false)
        {
            //提取格式
            List<BusinessInfoMessageVariable> variables = new List<BusinessInfoMessageVariable>();
            if (contenList.Count <=0)
            {
                return variables;
            }
            //普通替换变量(实体.字段)
            //字符串提取正则表达式
            Regex reg = new Regex(@"(\{\w+\.\w+\})");
            MatchCollection mcs;
            string varLocal;
            string fieldKeyLocal;
            BusinessInfoMessageVariable varTemp;

            foreach (var item in contenList)
            {
                // Null, empty or whitespace-only strings are skipped. contenList itself must not
                // be null, since its Count is read first.
                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }

                mcs = reg.Matches(item);
                foreach (var itemMc in mcs)
                {
                    //正则取出来的{FMESSAGECONTENT1.106006481212675210}
                    //自定义的变量Key @N001.156006481212675210

                   varLocal = itemMc.ToString();
                   // Keeps the text after the last dot and then drops the closing brace:
                   // {HEAD.FNAME} gives "FNAME}" and then "FNAME". Key keeps the full braced text.
                   fieldKeyLocal = varLocal.Substring(varLocal.LastIndexOf('.') + 1);
                   fieldKeyLocal = fieldKeyLocal.Substring(0, fieldKeyLocal.Length - 1);

                    varTemp = new BusinessInfoMessageVariable(varLocal)
                    {
                        Key=varLocal,
                        FieldKey= fieldKeyLocal
                    };

                    // Without isRepeat, a variable is added only if no earlier one has the same
                    // Key and FieldKey. Since FieldKey is derived from Key, this leaves one entry
                    // per distinct placeholder text, in first-seen order.
                    if (!isRepeat)
                    {
                        BusinessInfoMessageVariable variable = variables.FirstOrDefault(a => a.Key == varTemp.Key && a.FieldKey == varTemp.FieldKey);
                        if (variable == null)
                        {
                            variables.Add(varTemp);
                        }
                    }
                    else
                    {
                        variables.Add(varTemp);
                    }
                }
            }
            return variables;
        }

        /// <summary>
        /// 解析表格字段变量
        /// </summary>
        /// <param name="dyObjs"></param>
        /// <param name="entryFieldKey"></param>
        /// <param name="SumTypeKey"></param>
        /// <param name="ColumnWidthKey"></param>
        /// <param name="isRepeat"></param>
        /// <returns></returns>
        protected List<BusinessInfoMessageVariable> ParseTabListFieldVariable(DynamicObjectCollection dyObjs,string entryFieldKey,
            string SumTypeKey,string ColumnWidthKey,bool isRepeat = false)
        {
            //结果格式
            List<BusinessInfoMessageVariable> variables = new List<BusinessInfoMessageVariable>();
            // dyObjs must not be null; an empty collection yields an empty list.
            if (dyObjs.Count <= 0)
            {
                return variables;
            }

            string sumType;
            string widthTemp;
            int columnWidth;
            DynamicObject msgMessageEntityItemFieldEntityData;
            string fieldEntityKeyTemp;
            string fieldKeyTemp;
            foreach (var item in dyObjs)
            {
                sumType = Convert.ToString(item[SumTypeKey]);
                widthTemp = Convert.ToString(item[ColumnWidthKey]);
                columnWidth = 0;
                // A width that is empty or not an integer leaves columnWidth at 0: "120" gives
                // 120, and "abc" gives 0.
                int.TryParse(widthTemp, out columnWidth);
                // Each row holds a field reference object under entryFieldKey, whose
                // FFieldEntityKey and FFieldKey name the entity and the field. Rows missing either
                // key are skipped.
                msgMessageEntityItemFieldEntityData = (DynamicObject)item[entryFieldKey];
                fieldEntityKeyTemp = Convert.ToString(msgMessageEntityItemFieldEntityData["FFieldEntityKey"]);
                fieldKeyTemp = Convert.ToString(msgMessageEntityItemFieldEntityData["FFieldKey"]);
                if (string.IsNullOrWhiteSpace(fieldEntityKeyTemp) || string.IsNullOrWhiteSpace(fieldKeyTemp))
                {
                    continue;
                }
                // Unlike ParseFieldVariable, Key here is the bare entity key and the column's
                // field goes into FieldKey; the variable is marked for table application with the
                // parsed width.
                var varTemp = new BusinessInfoMessageVariable(fieldEntityKeyTemp)
                {
                    Key = fieldEntityKeyTemp,
                    FieldKey=fieldKeyTemp,
                    ColumnWidth= columnWidth,
                    ApplyMode= MessageVariableApplyMode.Table,
                };
                //汇总方式
                switch (sumType)
                {
                    // An empty or null sum type maps to UnKnow, because Convert.ToString of null
                    // gives "". The five listed names map to their summary categories, and each of
                    // these cases sets Category to Table. Matching is case-sensitive, so "sum" or
                    // any other text leaves SummaryCategory and Category as the constructor set
                    // them.
                    case "": varTemp.SummaryCategory = SummaryCategory.UnKnow;
                        varTemp.Category = MessageVariableCategory.Table;
                        break;
                    case "Sum":varTemp.SummaryCategory = SummaryCategory.Sum;
                        varTemp.Category = MessageVariableCategory.Table;
                        break;
                    case "Count": varTemp.SummaryCategory = SummaryCategory.Count;
                        varTemp.Category = MessageVariableCategory.Table;
                        break;
                    case "Max": varTemp.SummaryCategory = SummaryCategory.Max;
                        varTemp.Category = MessageVariableCategory.Table;
                        break;
                    case "Min":varTemp.SummaryCategory = SummaryCategory.Min;
                        varTemp.Category = MessageVariableCategory.Table;
                        break;
                    case "Avg": varTemp.SummaryCategory = SummaryCategory.Avg;
                        varTemp.Category = MessageVariableCategory.Table;
                        break;
                    default:
                        break;
                }
                // Without isRepeat, duplicates are judged on entity key plus field key. Two rows
                // for the same entity and field then collapse to the first row, keeping its width
                // and summary type.
                if (!isRepeat)
                {
                    BusinessInfoMessageVariable variable = variables.FirstOrDefault(a => a.Key == varTemp.Key && a.FieldKey == varTemp.FieldKey);
                    if (variable == null)
                    {
                        variables.Add(varTemp);
                    }
                }
                else
                {
                    variables.Add(varTemp);
                }
            }
            return variables;
        }


        /// <summary>
        /// 设置消息中心渠道
        /// </summary>
        /// <param name="msgTemplateInfo"></param>
        /// <param name="objData"></param>
        /// <returns></returns>
        protected virtual MessageTemplateChannelInfo SetMsgChannelByNoticeCenter(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            // The base returns null; as a virtual method it can be overridden to supply a
            // message-center channel.
            MessageTemplateChannelInfo templeteChannel = null;


            return templeteChannel;
        }

        /// <summary>
        /// 设置短信通道信息
        /// </summary>
        /// <param name="msgTemplateInfo"></param>
        /// <param name="objData"></param>
        /// <returns></returns>
        protected virtual MessageTemplateChannelInfo SetMsgChannelByMsg(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            ShortMsgTemplateChannelInfo templeteChannel = null;
            //短信模板
            DynamicObjectCollection dyObjsMsgs = (DynamicObjectCollection)objData["BAS_MSGENTRY"];

            // Only the first BAS_MSGENTRY row is used. When there are no rows, there is no SMS
            // channel and null is returned.
            if (dyObjsMsgs.Count <= 0)
            {
                return templeteChannel;
            }
            DynamicObject msgMessageEntityItemFieldEntityData = dyObjsMsgs[0];
            templeteChannel = new ShortMsgTemplateChannelInfo();
            // The channel Id is the entry row's Id, which GetMessageTemplateChannelInfo later
            // compares as a string with the requested channel number.
            templeteChannel.Id = Convert.ToString(msgMessageEntityItemFieldEntityData["Id"]);
            templeteChannel.TempId = msgTemplateInfo.Id;
            templeteChannel.MessageChannel = 2;
            //内容
            templeteChannel.MsgContent = Convert.ToString(msgMessageEntityItemFieldEntityData["FMsgContent"]);

            //格式化内容模板中的变量
            List<string> vars = new List<string>();
            vars.Add(templeteChannel.MsgContent);
            //取消息模板变量
            List<BusinessInfoMessageVariable> busVars = ParseFieldVariable(vars, false);
            templeteChannel.BusInfoMessageVariables = busVars;


            return templeteChannel;
        }

        /// <summary>
        /// 设置邮箱模板信道
        /// </summary>
        /// <param name="msgTemplateInfo"></param>
        /// <param name="objData"></param>
        /// <returns></returns>
        protected virtual MessageTemplateChannelInfo SetMsgChannelByMail(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MailMsgTemplateChannelInfo templeteChannel = null;
            //邮件
            DynamicObjectCollection dyObjMails = (DynamicObjectCollection)objData["BAS_MAILENTRY"];
            // As with SMS, only the first BAS_MAILENTRY row counts, and an empty collection
            // returns null.
            if (dyObjMails.Count <= 0)
            {
                return templeteChannel;
            }
            DynamicObject msgMessageEntityItemFieldEntityData = dyObjMails[0];
            templeteChannel = new MailMsgTemplateChannelInfo();
            templeteChannel.Id = Convert.ToString(msgMessageEntityItemFieldEntityData["Id"]);
            templeteChannel.TempId = msgTemplateInfo.Id;
            templeteChannel.MessageChannel = 2;
            templeteChannel.MailTitle = Convert.ToString(msgMessageEntityItemFieldEntityData["FMailTitle"]);
            templeteChannel.MailContent = Convert.ToString(msgMessageEntityItemFieldEntityData["FMailContent"]);

            //格式化内容模板中的变量
            List<string> vars = new List<string>();
            // Only the mail body is scanned for variables; placeholders in MailTitle are not
            // collected here.
            vars.Add(templeteChannel.MailContent);
            //取消息模板变量
            List<BusinessInfoMessageVariable> busVars = ParseFieldVariable(vars, false);
            templeteChannel.BusInfoMessageVariables = busVars;

            return templeteChannel;
        }

        /// <summary>
        /// 设置轻应用的信道
        /// </summary>
        /// <param name="msgTemplateInfo"></param>
        /// <param name="objData"></param>
        /// <returns></returns>
        protected virtual MessageTemplateChannelInfo SetMsgChannelByLightApp(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            // The base returns null; an override can supply the light-app channel.
            MessageTemplateChannelInfo templeteChannel = null;



            return templeteChannel;

        }
    }




}
