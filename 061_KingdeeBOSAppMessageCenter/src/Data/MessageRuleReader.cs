/*
 * Loads the enabled, unforbidden message settings for one business object type and trigger time,
 * and turns them into MessageRule objects that carry their receiver user IDs. GetAllRules reads
 * the joined rows in one query, merges rows that share an FID into one rule while collecting each
 * trigger action, and groups the rules by receiver code through GetReceivercodeAndRuleDic. After
 * the reader is closed, SetReceiverIdsByReceivercode resolves each distinct code once through
 * GetReceiverUserId and the warn variable service. It then copies the IDs to every rule in that
 * group and marks rules whose receivers include variable members.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Core.Warn;
using Kingdee.BOS.App.Core.Warn.Parser;
using Kingdee.BOS.Workflow.Models.Members;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息规则读取器
    /// </summary>
    public class MessageRuleReader : AbstractWriter
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        public MessageRuleReader(Context ctx):base(ctx)
        {
        }

        /// <summary>
        /// 获取所有消息规则信息
        /// </summary>
        public List<MessageRule> GetAllRules(string strObjectTypeId, OperationEvent OperationEvent = OperationEvent.Save)
        {
            List<MessageRule> allruleList = new List<MessageRule>();
            // Keyed by FID. The trigger join yields one row per trigger action, so a rule with two
            // actions arrives twice and must become one MessageRule that holds both codes.
            Dictionary<string, MessageRule> dicResult = new Dictionary<string, MessageRule>();
            //根据格式化条件获取匹配规则信息
            string strSql = @"SELECT T0.FID, T0.FMSGNUMBER, T0.FMSGTYPE, T0.FOBJECTID, T0.FSENDCONDITIONID, T0.FMSGLEVEL , T0.FMSGMODELID, T0.FMSGRECEIVERID, T0.FSENDTIME, T0.FISSENDCENTERMSG, T0.FISSENDMOBILEMSG, T0.FISSENDMAILMSG, T0.FISSENDLIGHTAPPMSG, T0.FSENDONCE, T0.FTRIGGERTIME, T1.FTRIGGERACTION, T2.FNAME, T3.FRECEIVER FROM T_BAS_MESSAGESETTING T0
LEFT JOIN T_BAS_MSGTRIGGERSELECT T1 ON T0.FID=T1.FMSGSETID 
LEFT JOIN T_BAS_MESSAGESETTING_L T2 ON T0.FID=T2.FID AND T2.FLOCALEID=@FLOCALEID 
LEFT JOIN T_BAS_MESSAGERECEIVER T3 ON T0.FMSGRECEIVERID=T3.FID
WHERE T0.FSTATUS='1' 
AND T0.FFORBIDSTATUS='A' 
AND T0.FOBJECTID=@FOBJECTTYPEID 
AND T0.FTRIGGERTIME=@FTRIGGERTIME";
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, this.Context.UserLocale.LCID));
            paras.Add(new SqlParam("@FOBJECTTYPEID", KDDbType.AnsiString, strObjectTypeId));
            // The trigger time column is matched against the enum's integer value as text, so the
            // event passed in selects only settings stored with that same number.
            paras.Add(new SqlParam("@FTRIGGERTIME", KDDbType.AnsiString, Kingdee.BOS.Util.ObjectUtils.GetString((int)OperationEvent)));
            // 按照接收人 code 存放相应的消息规则，后续通过 code 查询实际的接收人Id，最后组装到消息规则
            Dictionary<string, List<MessageRule>> receivercodeAndRuleDic = new Dictionary<string, List<MessageRule>>();
            // Receiver resolution waits until after this block, once the reader is disposed,
            // instead of running a lookup per row.
            using (var resultSet = DBUtils.ExecuteReader(Context, strSql, paras))
            {
                while (resultSet.Read())
                {
                    string matchRuleId = DBReaderUtils.GetString(resultSet, "FID");
                    string operationCode = DBReaderUtils.GetString(resultSet, "FTRIGGERACTION");
                    //避免重复构造消息规则，导致执行多次
                    MessageRule mRule = null; 
                    // The first row for an FID builds the rule from that row. Later rows of the
                    // same FID add only their trigger action, so the setting columns and the
                    // receiver code come from the first row alone.
                    if (!dicResult.TryGetValue(matchRuleId, out mRule))//不存在
                    {
                        mRule = new MessageRule();
                        mRule.Id = matchRuleId;
                        mRule.OperationEvent = OperationEvent;
                        mRule.OperationCodes = new List<string>();
                        mRule.OperationCodes.Add(operationCode);
                        int intLevel = 0;
                        int intMsgType = 0;
                        // A value that fails int.TryParse leaves 0, so both the string Level and
                        // MsgSetModel.Level become 0 for a non-numeric level.
                        int.TryParse(Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FMSGLEVEL"]),out intLevel);
                        int.TryParse(Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FMSGTYPE"]), out intMsgType);
                        mRule.Level = Kingdee.BOS.Util.ObjectUtils.GetString(intLevel);
                        mRule.MsgSetModel = new MessageSetModel();
                        mRule.MsgSetModel.Id = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FID"]);
                        mRule.MsgSetModel.MsgSetNumber = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FMSGNUMBER"]);
                        mRule.MsgSetModel.MsgSetName = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FNAME"]);
                        mRule.MsgSetModel.ObjectId = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FOBJECTID"]);
                        mRule.MsgSetModel.SendConditionId = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FSENDCONDITIONID"]);
                        mRule.MsgSetModel.Level = intLevel;
                        mRule.MsgSetModel.MsgType = intMsgType;
                        mRule.MsgSetModel.MsgModelId = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FMSGMODELID"]);
                        mRule.MsgSetModel.MsgReceiverId = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FMSGRECEIVERID"]);
                        // Only the exact text "1" turns a channel flag on. Any other stored value
                        // leaves it false.
                        mRule.MsgSetModel.IsSendCenterMsg = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FISSENDCENTERMSG"]) == "1" ? true : false;
                        mRule.MsgSetModel.IsSendMobileMsg = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FISSENDMOBILEMSG"]) == "1" ? true : false;
                        mRule.MsgSetModel.IsSendMailMsg = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FISSENDMAILMSG"]) == "1" ? true : false;
                        mRule.MsgSetModel.IsSendLightAppMsg = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FISSENDLIGHTAPPMSG"]) == "1" ? true : false;
                        mRule.MsgSetModel.IsSendOnce = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FSENDONCE"]) == "1" ? true : false;
                        // 取出消息规则的接收人 code，如果存在多条，根据 code 重复利用查库结果，避免反复查库影响性能
                        string receiverCode = Kingdee.BOS.Util.ObjectUtils.GetString(resultSet["FRECEIVER"]);
                        // Called once per rule. A rule with a non-null code lands in one code
                        // group; a rule with a null code gets an empty receiver array straight
                        // away.
                        GetReceivercodeAndRuleDic(receivercodeAndRuleDic, mRule, receiverCode);
                        dicResult.Add(matchRuleId, mRule);
                    }
                    else
                    {
                        // Appends to the rule built from the earlier row, so OperationCodes ends
                        // up with every trigger action joined to this setting.
                        mRule.OperationCodes.Add(operationCode);
                    }
                }
            }
            //根据消息规则中接收人code，查询接收人业务对象的实际人员Id赋值给消息规则
            SetReceiverIdsByReceivercode(receivercodeAndRuleDic);
            // One rule per distinct FID, with receivers already filled in by the call above.
            allruleList = dicResult.Select(c => c.Value).ToList();
            return allruleList;
        }

        /// <summary>
        /// 根据 code 存放相应的消息规则，后续通过 code 查询实际的接收人 Id
        /// </summary>
        private void GetReceivercodeAndRuleDic(Dictionary<string,List<MessageRule>> receivercodeAndRuleDic,MessageRule mRule,string receivercode)
        {
            // receiver 可能会为空，根据 code 查询接收人 Id 的时候，接收人 Id 会设置为空数组
            if (receivercode != null)
            {
                List<MessageRule> mRules = null;
                // Rules that share a receiver code share one list, so the code is resolved once no
                // matter how many rules use it.
                if(!receivercodeAndRuleDic.TryGetValue(receivercode,out mRules))
                {
                    mRules = new List<MessageRule>();
                    receivercodeAndRuleDic.Add(receivercode, mRules);
                }
                mRules.Add(mRule);
            }
            else
            {
                // A rule with a null code never enters the dictionary, so
                // SetReceiverIdsByReceivercode will not overwrite this empty array.
                mRule.MsgSetModel.ReceiverIds = new long[] { };
            }
        }

        /// <summary>
        /// 根据消息规则中的接收人 code 查询消息接收人业务对象的实际人员 Id
        /// </summary>
        private void SetReceiverIdsByReceivercode(Dictionary<string,List<MessageRule>> receivercodeAndRuleDic)
        {
            foreach (var pair in receivercodeAndRuleDic)
            {
                // 一个接收人 code 对多个消息规则，receiverIds 可以重复利用
                string receivercode = pair.Key;
                List<MessageRule> mRules = pair.Value;
                // Resolved once per code. An empty or whitespace code yields an empty array
                // without any service call.
                long[] receiverIds = GetReceiverUserId(receivercode).ToArray();
                IWarnVeriableService warnVeriableService = ServiceHelper.GetService<IWarnVeriableService>();
                foreach (MessageRule rule in mRules)
                {
                    // Each rule gets its own copy through ToArray, so changing one rule's array
                    // leaves the others in the group untouched.
                    rule.MsgSetModel.ReceiverIds = receiverIds.ToArray();
                    // 记录消息规则的接收人是否是变量动态取值的，如果是的话，在接下来查询的时候需要用到
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
                    {
                        // Looked up per rule with the same code used above. A null result or a
                        // null receiver list leaves the flag as it was.
                        WarnMessageMembers warnMessageMembers = warnVeriableService.GetWarnMessageMembers(this.Context, receivercode);
                        if (warnMessageMembers != null && warnMessageMembers.Receivers != null)
                        {
                            bool phoneMessageVariable = warnMessageMembers.Receivers.Exists(x => x is VariableMemberForPhoneMSG);
                            bool vararible = warnMessageMembers.Receivers.Exists(x => x is VariableMember);
                            bool mailMessageVariable = warnMessageMembers.Receivers.Exists(x => x is VariableMemberForMailMSG);
                            // Any one of the three variable member kinds is enough. The flag is
                            // only set to true here and is never cleared.
                            if (phoneMessageVariable || vararible || mailMessageVariable)
                            {
                                rule.IsContainVariableReceiver = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 查询消息接收人的Id
        /// </summary>
        private List<long> GetReceiverUserId(string receivercode)
        {
            List<long> receiverIds = new List<long>();
            // Empty or whitespace codes return the empty list created above, before the warn
            // service is requested.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
            {
                return receiverIds;
            }
            IWarnVeriableService warnVeriableService = ServiceHelper.GetService<IWarnVeriableService>();
            // The code is first expanded into receiver members. WarnMessageReceiverService then
            // turns those members into a user collection, and its user IDs are returned.
            WarnMessageMembers warnMessageMembers = warnVeriableService.GetWarnMessageMembers(this.Context, receivercode);
            WarnMessageReceiverService warnMessageReceiverService = new WarnMessageReceiverService();
            UserMemberReceiverCollection userMemberReceiverCollection = warnMessageReceiverService.GeUserMemberReceiverCollection(this.Context, warnMessageMembers.Receivers);
            receiverIds = userMemberReceiverCollection.GetAllUserId();
            return receiverIds;
        }
    }
}
