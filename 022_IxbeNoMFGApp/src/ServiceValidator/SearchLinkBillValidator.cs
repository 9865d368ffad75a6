/*
 * Blocks an operation when the selected bills already have downstream bills created from them
 * through a conversion rule. Validate loads the conversion rules for the current form and skips
 * rules whose target form is in the ignore list. For each remaining rule, CheckDataEntityLinkBills
 * builds one SELECT over the target form's link table, and the pieces are joined with UNION ALL
 * and run once with the bill IDs as the integer-table parameter @FSrcId. CreateValidationResult
 * maps each returned row back to its source bill and adds at most one error per bill. With
 * ShowDetailMessage set, CreateDetailMessageModel runs before the query so each downstream form
 * and bill number can be added to the result's custom message model.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 业务服务校验执行器，校验业务单据是否存在关联单据
    /// </summary>
    public class SearchLinkBillValidator : AbstractMfgServiceValidator
    {
        #region 属性

        /// <summary>
        /// 错误结果
        /// </summary>
        protected IOperationResult OperationResult { get; set; }

        /// <summary>
        /// 错误弹出框
        /// </summary>
        protected IInteractionResult InteractionResult { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        protected OperateOption Option { get; set; }

        /// <summary>
        /// 需忽略校验的目标单据标识集合
        /// </summary>
        private IEnumerable<string> IgnoreTargetFormIds { get; set; }

        /// <summary>
        /// 是否显示详细消息
        /// </summary>
        public bool ShowDetailMessage { get; set; }

        #endregion 属性

        /// <summary>
        /// The same result object is stored as both OperationResult and InteractionResult. A null
        /// ignore list is replaced by an empty list, so later Contains checks never see null.
        /// </summary>
        public SearchLinkBillValidator(IOperationResult result, OperateOption option, IEnumerable<string> ignoreTargetBills = null)
        {
            this.OperationResult = result;
            this.InteractionResult = result;
            this.Option = option;
            if (ignoreTargetBills == null)
            {
                ignoreTargetBills = new List<string>();
            }
            this.IgnoreTargetFormIds = ignoreTargetBills;
        }

        #region 重写
        /// <summary>
        /// 自定义校验逻辑
        /// </summary>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // The base call runs before the early exits, so it also runs for an empty bill array.
            base.Validate(dataEntities, validateContext, ctx);
            if (dataEntities == null || dataEntities.Length <= 0)
            {
                return;
            }
            //当前业务流对象标识
            string curFormId = validateContext.BusinessInfo.GetForm().Id;
            //转换规则集合
            List<ConvertRuleElement> rules = AppServiceContext.GetService<IConvertService>().GetConvertRules(ctx, curFormId);
            //不存在转换规则
            if (rules == null || rules.Count <= 0)
            {
                // Without a conversion rule, no downstream bill can be linked, so there is nothing
                // to check.
                return;
            }

            //显示详细信息
            if (this.ShowDetailMessage)
            {
                // The message model must exist before CreateValidationResult adds detail lines to
                // it.
                this.CreateDetailMessageModel();
            }
            StringBuilder unionSql = new StringBuilder();
            //必须先获取主键，再访问扩展属性，否则会导致主键跟随订单取值
            List<long> srcPkId = dataEntities.Select(s => Convert.ToInt64(s.DataEntity["ID"])).ToList();
            // Each rule that is not ignored may add one SELECT to the union.
            foreach (ConvertRuleElement rule in rules)
            {
                //忽略某些业务流
                if (ListUtils.IsEmpty<string>(this.IgnoreTargetFormIds) || !this.IgnoreTargetFormIds.Contains(rule.TargetFormId))
                {
                    // The metadata is stored on the rule because CheckDataEntityLinkBills reads
                    // the link entities, bill-number field and form-id field from it.
                    rule.SourceFormMetadata = AppServiceContext.MetadataService.Load(base.Context, rule.SourceFormId) as FormMetadata;
                    rule.TargetFormMetadata = AppServiceContext.MetadataService.Load(base.Context, rule.TargetFormId) as FormMetadata;
                    // An empty string means this rule's target has no usable link table, or there
                    // are no IDs, so the rule adds nothing.
                    string str = this.CheckDataEntityLinkBills(rule, srcPkId);
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        // UNION ALL goes only between pieces, so a single rule gives a plain
                        // SELECT. Every piece returns the same three columns: FFormId, FBillNo and
                        // FSrcPkId.
                        if (unionSql.Length > 0)
                        {
                            unionSql.AppendLine(" UNION ALL ");
                        }
                        unionSql.AppendLine(str);
                    }
                }
            }
            if (unionSql.Length>0)
            {
                List<SqlParam> sqlParams = new List<SqlParam>();
                // Each ID is passed once. Every SELECT in the union reads this one parameter as
                // table TT.
                sqlParams.Add(new SqlParam("@FSrcId", KDDbType.udt_inttable, srcPkId.Distinct().ToArray()));
                DynamicObjectCollection dycLinkBillRows = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, unionSql.ToString(), sqlParams.ToArray());

                this.CreateValidationResult(validateContext, dycLinkBillRows, dataEntities);
            }
            
        }
        #endregion 重写

        #region 方法
        private void CreateDetailMessageModel()
        {
            // Rows added later use the same "~|~" separator as this header, so form and bill
            // number fall into the two columns.
            this.OperationResult.CustomMessageFormId = "BOS_K3Displayer";
            this.OperationResult.CustomMessageModel = K3DisplayerModel.Create(base.Context,
                string.Format(ResManager.LoadKDString("单据类型{0}单据编号", "015064000002275", SubSystemType.MFG), "~|~"));
            this.OperationResult.CustomMessageModel.SummaryMessage = string.Format(ResManager.LoadKDString("{0}操作失败:已经存在下游单据,明细信息如下!", "015064000002276", SubSystemType.MFG), this.OperationName);
        }
        /// <summary>
        /// 检查关联单据是否存在关联
        /// </summary>
        /// <param name="rule">生单转换规则</param>
        /// <param name="srcPkId">当前业务表单内码集合</param>
        private string CheckDataEntityLinkBills(ConvertRuleElement rule,List<long> srcPkId)
        {
            // The metadata is loaded with an "as" cast, so a target form that did not load as
            // FormMetadata yields null and contributes no SQL.
            if (rule.TargetFormMetadata == null)
            {
                return string.Empty;
            }
            StringBuilder sbSQL = new StringBuilder();
            // Only the first link entity of each form is used. When the source form has no link
            // entity, srcEnt stays null.
            LinkEntity targetLinkEntity = rule.TargetFormMetadata.BusinessInfo.GetForm().LinkSet.LinkEntitys.FirstOrDefault();
            LinkEntity srcLinkEntity = rule.SourceFormMetadata.BusinessInfo.GetForm().LinkSet.LinkEntitys.FirstOrDefault();
            Entity srcEnt = srcLinkEntity == null ? null : rule.SourceFormMetadata.BusinessInfo.GetEntity(srcLinkEntity.ParentEntityKey);
            // The target needs a link entity with both a parent entity key and a table name.
            // Otherwise the method returns an empty string and the rule is left out of the union.
            if (targetLinkEntity != null
               && !string.IsNullOrWhiteSpace(targetLinkEntity.ParentEntityKey)
               && !string.IsNullOrWhiteSpace(targetLinkEntity.TableName))
            {
                //无传入来源单据内码
                if (ListUtils.IsEmpty<long>(srcPkId))
                {
                    return string.Empty;
                }

                // targetEnt is the entity the link rows belong to. The form-id and bill-number
                // columns are read from targetEntryEnt instead.
                Entity targetEnt = rule.TargetFormMetadata.BusinessInfo.GetEntity(targetLinkEntity.ParentEntityKey);
                Entity targetEntryEnt = targetEnt;//目标关联实体的实体逻辑主键
                if (targetEnt is EntryEntity)//分录没有物理主键
                {
                    targetEntryEnt = rule.TargetFormMetadata.BusinessInfo.Entrys[0];
                }
                // FFormId is the form-id column when the form has a dynamic form-id property,
                // otherwise a literal of the form Id. FBillNo is the bill-number column, or '' if
                // the form has no bill-number field. FSrcPkId is the matched source ID from TT.
                sbSQL.AppendFormat(" select {0} as FFormId,{1} as FBillNo,TT.FID as FSrcPkId \r\n",
                   rule.TargetFormMetadata.BusinessInfo.GetForm().FormIdDynamicProperty != null ?
                          string.Format("{0}.{1}", targetEntryEnt.TableName, rule.TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName) :
                          "'" + rule.TargetFormMetadata.BusinessInfo.GetForm().Id + "'",
                      rule.TargetFormMetadata.BusinessInfo.GetBillNoField() != null ? string.Format("{0}.{1}", targetEntryEnt.TableName, rule.TargetFormMetadata.BusinessInfo.GetBillNoField().FieldName) : "''"
                  );
                sbSQL.AppendFormat(" from {0} \r\n", targetLinkEntity.TableName);
                // When the link hangs off an entry, the link table is joined to the entry table
                // and then to the table of Entrys[0]. Otherwise a single join on that entity's key
                // is enough.
                if (!StringUtils.EqualsIgnoreCase(targetEnt.Key, targetEntryEnt.Key))
                {
                    sbSQL.AppendFormat(" inner join {0} on {0}.{1}={2}.{1} \r\n", targetEnt.TableName, targetEnt.EntryPkFieldName, targetLinkEntity.TableName);
                    sbSQL.AppendFormat(" inner join {0} on {0}.{1}={2}.{1} \r\n", targetEntryEnt.TableName, targetEntryEnt.EntryPkFieldName, targetEnt.TableName);
                }
                else
                {
                    sbSQL.AppendFormat(" inner join {0} on {0}.{1}={2}.{1} \r\n", targetEntryEnt.TableName, targetEntryEnt.EntryPkFieldName, targetLinkEntity.TableName);
                }
                // Link rows must point to one of the passed source IDs and carry this rule's Id.
                // Links created by other rules are therefore not counted here.
                sbSQL.AppendFormat(" INNER JOIN TABLE(fn_StrSplit(@FSrcId,',',1)) TT ON {0}.FSBillId=TT.FID AND {0}.FRULEID='{1}' ", targetLinkEntity.TableName, rule.Id);
                List<Field> targetFields = rule.TargetFormMetadata.BusinessInfo.GetFieldList();
                // Rows of the joined table with FDOCUMENTSTATUS 'Z' are not counted as downstream
                // bills.
                sbSQL.AppendFormat("AND {0}.FDOCUMENTSTATUS NOT  IN ('Z') ", targetEntryEnt.TableName);
                Field fieldClosedStatus = targetFields.FirstOrDefault(w => StringUtils.EqualsIgnoreCase(w.FieldName, "FCANCELSTATUS"));
                // The FCANCELSTATUS condition is added only when the target form defines a field
                // with that name, compared case-insensitively.
                if (fieldClosedStatus != null)
                {
                    sbSQL.AppendFormat("AND {0}.FCANCELSTATUS NOT IN ('B') ", targetEntryEnt.TableName);
                }
            }
            return sbSQL.ToString();
        }

        private void CreateValidationResult(ValidateContext validateContext, IEnumerable<DynamicObject> linkBillRows, ExtendedDataEntity[] dataEntities)
        {
            if (ListUtils.IsEmpty<DynamicObject>(linkBillRows))
            {
                return;
            }
            //同一订单错误消息只记录一次
            List<long> gropError = new List<long>();
            // One row is returned per link found. A source bill with several downstream bills
            // therefore appears in several rows.
            foreach (var linkRow in linkBillRows)
            {
                // Bills are matched to rows by comparing the string forms of Id and FSrcPkId.
                ExtendedDataEntity curDataEntity = dataEntities.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(Convert.ToString(o["Id"]), Convert.ToString(linkRow["FSrcPkId"])));
                if (curDataEntity.DataEntity != null)
                {
                    long srcPkId = Convert.ToInt32(this.GetBillDataObject(curDataEntity)["Id"]);

                    // A detail line is added for every row, including repeated rows for the same
                    // bill.
                    if (ShowDetailMessage)
                    {
                        this.OperationResult.CustomMessageModel.AddMessage(string.Format("{0}{1}{2}", linkRow["FFormId"], "~|~", linkRow["FBillNo"]));
                    }

                    //没有记录过错误消息
                    if (!gropError.Contains(srcPkId))
                    {
                        gropError.Add(srcPkId);
                        SysBclExtend.AddError(validateContext, this.GetBillDataObject(curDataEntity), curDataEntity.DataEntityIndex,
                            string.Format(ResManager.LoadKDString("单据已存在关联的下游单据，不能{0}！", "015064000002277", SubSystemType.MFG), this.OperationName),
                            "", "");
                    }
                }
            }
        }
        #endregion

    }
}
