/*
 * Decides whether one business record meets the send condition of a message setting. Parse looks
 * up the setting by the warn rule's ID. Only when the setting has a number and an object ID does
 * Parse call CheckIsSatisfySendCondition, which loads the form's business metadata and turns the
 * setting's SendConditionId into a data-rule filter through the permission service.
 * CheckIsExistDataSatisfyComCdt then runs a list query limited to the record's primary key plus
 * that filter, and the record matches when the query returns any row.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.App.MessageCenter.Log;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    public class MsgRuleParser : IMsgRuleParser
    {
        /// <summary>
        /// 解析器
        /// </summary>
        public MsgRuleParserResult Parse(Context ctx, MsgWarnRuleParseInfo warnRuleParseInfo)
        {
            string strRuleId = ObjectUtils.GetString(warnRuleParseInfo.WarnRule.Id);
            // int.TryParse overwrites the initial 1: a Level of "3" gives 3, but a Level that does
            // not parse gives 0.
            int level = 1;
            int.TryParse(warnRuleParseInfo.WarnRule.Level, out level);

            MsgRuleParserResult result = new MsgRuleParserResult()
            {
                IsWarning = false,
                Levle = level,
                RuleId = strRuleId
            };
            //获取消息配置
            IMessageSetService messageSetService = ServiceFactory.GetService<IMessageSetService>(ctx);
            MessageSetModel msgSetModel = messageSetService.GetMsgSetModel(ctx, strRuleId);
            // Any exception during the check is logged with the rule ID and the condition ID, and
            // the result is returned with IsWarning false. Exceptions from GetMsgSetModel, which
            // runs outside the try, reach the caller.
            try
            {
                if (msgSetModel != null && !ObjectUtils.IsNullOrEmpty(msgSetModel.MsgSetNumber) && !ObjectUtils.IsNullOrEmpty(msgSetModel.ObjectId))
                {
                    bool result0 = this.CheckIsSatisfySendCondition(ctx, warnRuleParseInfo, msgSetModel);
                    if (result0)
                    {
                        result.IsWarning = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BAS", string.Format("规则解析MsgRuleParser.Parse异常，消息设置ID:{0}，规则条件ID：{1}", strRuleId, msgSetModel.SendConditionId), ex);
            }
            return result;
        }

        /// <summary>
        /// Returns false without querying when WarnData has no "Id" entry. Otherwise it resolves
        /// the send condition and checks that record against it.
        /// </summary>
        public bool CheckIsSatisfySendCondition(Context ctx, MsgWarnRuleParseInfo warnRuleParseInfo, MessageSetModel msgSetModel)
        {
            bool result = false;
            //如果该单据是符合条件的，那么返回true
            BusinessInfo businessInfo = GetFormMetadataBusinessInfo(ctx, warnRuleParseInfo.ObjectTypeId);
            businessInfo.GetForm();
            string pkName = "Id";
            if (!warnRuleParseInfo.WarnData.TryGetValue(pkName, out object pkId))
            {
                return result;
            }

            // The send condition is stored as a data rule keyed by FID in T_BAS_MSGSENDCONDITION.
            // Only the FilterString of the rule returned by GetDataRule is used.
            var dataRuleParam = new DataRule
            {
                Id = msgSetModel.SendConditionId,
                DataRuleFormId = "BAS_MsgSendCdt",
                DataRuleTable = "T_BAS_MSGSENDCONDITION",
                PrimaryKey = "FID"
            };
            dataRuleParam = ServiceFactory.GetPermissionService(ctx).GetDataRule(ctx, dataRuleParam);
            result = this.CheckIsExistDataSatisfyComCdt(ctx, businessInfo, dataRuleParam.FilterString, pkId);//发送场景暂时不支持拼接普通过滤条件

            return result;
        }

        /// <summary>
        /// Builds a filter on the form's primary key: single quotes in the value are doubled, and
        /// the value is quoted for string keys. For any other key type, a value that does not parse
        /// as a long returns false before any query. For example, pk 1001 on a numeric key gives "
        /// pkName = 1001 ".
        /// </summary>
        private bool CheckIsExistDataSatisfyComCdt(Context ctx, BusinessInfo businessInfo, string filter, object pk)
        {
            string pkName = string.Empty;
            Form form = businessInfo.GetForm();
            pkName = form.PkFieldName;
            string pkValue = ObjectUtils.GetString(pk).Replace("'", "''");
            string primaryKeyFilter = $" {pkName} = {pkValue} ";
            if (form.PkFieldType == EnumPkFieldType.STRING)
            {
                primaryKeyFilter = $" {pkName} = '{pkValue}' ";
            }
            else if (!long.TryParse(pkValue, out long numericPk))
            {
                return false;
            }
            // Joins the key filter and the data-rule filter with AND, so a row must be this record
            // and also satisfy the condition.
            primaryKeyFilter = StringUtils.JoinFilterString(primaryKeyFilter, filter, "AND");

            QueryInfo queryInfo = new QueryInfo(businessInfo);

            SqlBuilderParameter parameter = new SqlBuilderParameter();
            // Only the key field is selected, because the query only tests for a match. The SQL is
            // written to the debug log before it runs.
            parameter.SelectedFieldKeys = new List<string>() { pkName };
            parameter.FilterClauseWihtKey = primaryKeyFilter;

            ListSqlBuilderDT listSqlBuilderDT = new ListSqlBuilderDT(ctx, queryInfo, parameter, "");
            string strSQl = listSqlBuilderDT.BuildSqlForQuery();

            LogHelper.Debug($"消息配置-发送条件SQL：{strSQl}");
            var dycCollection = DBUtils.ExecuteDynamicObject(ctx, strSQl, listSqlBuilderDT.DynamicObjectType);
            // Any returned row means the record satisfies the condition; a null or empty
            // collection means it does not.
            if (dycCollection != null && dycCollection.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the form metadata for the object type ID through IMetaDataService and returns its
        /// BusinessInfo, which supplies the key field and query info used above.
        /// </summary>
        public BusinessInfo GetFormMetadataBusinessInfo(Context ctx, string strObjectTypeId)
        {
            IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
            var formMetaData = service.Load(ctx, strObjectTypeId, true) as FormMetadata;
            return formMetaData.BusinessInfo;
        }
    }
}
