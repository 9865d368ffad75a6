/*
 * Turns optimization-suggestion adjustment rows into change bills for the bill type held in
 * ChangeBillFormdId, then saves, submits and audits those change bills. Excute filters the rows,
 * pushes them through the first conversion rule between the two form ids, and lets subclasses edit
 * the converted data. It then runs save, submit and audit once per organization group, and finally
 * hands the rows and a per-entry status map to RecordRelation. Each step adds its errors to one
 * shared IOperationResult, and a step stops when an earlier step for the same data failed.
 * Parameter-driven "A"/"B" statuses are keyed as "billId_entryId" and passed from the save step to
 * RecordRelation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// 优化建议调整至变更单描述表
    /// </summary>
    public class AbstractExpMsgAdjToChange : AbstractExpMsgAdjustAction
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billFormId">单据标识</param>
        /// <param name="changeBillFormId">变更单单据标识</param>
        public AbstractExpMsgAdjToChange(Context ctx, string billFormId, string changeBillFormId) : base(ctx, billFormId)
        {
            // The source form id goes to the base class as BillFormId; this id names the
            // change-bill form that the conversion targets and that every save, submit and audit
            // call uses.
            this.ChangeBillFormdId = changeBillFormId;
        }

        /// <summary>
        /// 变更单标识
        /// </summary>
        public string ChangeBillFormdId { get; set; }

        /// <summary>
        /// 执行入口
        /// </summary>
        /// <param name="cascadeAjdBillData">级联的调整单据</param>
        /// <param name="lstAdjRows">待调整行</param>
        /// <returns>调整结果</returns>
        public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
        {
            // One result object gathers every step's errors and is returned whether the steps
            // succeed or not.
            IOperationResult operationResult = new OperationResult();

            // 筛选要推单据的行
            List<DynamicObject> lstBillAdjustRow = this.GetBillAdjustRow(lstAdjRows);
            // If filtering leaves no rows, only the subclass hook runs and an empty result is
            // returned, so no conversion rule is looked up.
            if (ListUtils.IsEmpty(lstBillAdjustRow))
            {
                // 无需下推的数据只是要执行一些业务逻辑时做的特殊处理
                this.ProcessNoPushDataBeforeReturn(operationResult);
                return operationResult;
            }

            // 2 筛选 ListSelectRow
            List<ListSelectedRow> lstSelectRows = this.CreateBillSelectRow(lstBillAdjustRow);

            // 3.下推目标单据数据
            List<ConvertRuleElement> convertRuleElements = this.GetConvertRuleByFormId(this.BillFormId, this.ChangeBillFormdId);

            // Only the first conversion rule found for the source/target pair is used, together
            // with the default target bill type from the base class.
            ConvertOperationResult convertOperationResult = this.GetConvertTargetBillData(convertRuleElements.First(), lstSelectRows, this.TargetDefaultBillType);

            // Conversion errors are copied but do not stop the method; any target entities that
            // did convert are still edited and saved below.
            if (!ListUtils.IsEmpty(convertOperationResult.ValidationErrors))
            {
                operationResult.ValidationErrors.AddRange(convertOperationResult.ValidationErrors);
            }

            // 记录数据可能会有不同组织因参数配置不同而状态不同
            Dictionary<string,string> billIdBillEIdStatus = new Dictionary<string, string>();

            // When nothing converted, editing and saving are skipped, but RecordRelation still
            // runs below with an empty status map.
            if (!ListUtils.IsEmpty(convertOperationResult.TargetDataEntities))
            {
                // The converted wrappers are unwrapped to their DynamicObject data, which are the
                // objects the edit hook changes and the save step stores.
                List<DynamicObject> lstTargetBillData = convertOperationResult.TargetDataEntities.Select(d => d.DataEntity).ToList();

                // 4 编辑变更单数据 具体动作由客户重载来实现
                this.EditChangeBillData(lstBillAdjustRow, lstTargetBillData);

                // 5 保存、提交、审核变更单
                this.SaveAndAutditChangeBill(lstTargetBillData, operationResult,ref billIdBillEIdStatus);
            }

            // 6、记录关联关系
            this.RecordRelation(lstBillAdjustRow, operationResult,billIdBillEIdStatus);

            // The ref overload of SaveAndAutditChangeBill has filled billIdBillEIdStatus by this
            // point, so RecordRelation sees one "A" or "B" status for each source entry it
            // processed.
            return operationResult;
        }

        /// <summary>
        /// 保存、提交、审核变更单
        /// </summary>
        /// <param name="lstTargetBillData">目标单据数据列表</param>
        /// <param name="operationResult">结果集</param>
        public virtual void SaveAndAutditChangeBill(List<DynamicObject> lstTargetBillData,IOperationResult operationResult)
        {
            // 1 保存变更单
            IOperationResult saveOpeationResult = this.SaveTargetBill(lstTargetBillData, this.ChangeBillFormdId);
            // The save result is merged in full. The submit and audit steps below only copy their
            // ValidationErrors.
            operationResult.MergeResult(saveOpeationResult);
            // The bills that were saved become the result's success data. Their "Id" values are
            // the primary keys that submit and audit use.
            operationResult.SuccessDataEnity = saveOpeationResult.SuccessDataEnity;

            // If the save has any error, submit and audit are skipped for the whole batch.
            if (!ListUtils.IsEmpty(saveOpeationResult.ValidationErrors))
            {
                // 后续操作依赖前一步的结果 前一步错误则直接返回
                return;
            }

            // 2.提交变更单
            object[] pkIds = saveOpeationResult.SuccessDataEnity.Select(p => p["Id"]).ToArray();
            // Submit covers every saved bill at once; any submit error cancels the audit for all
            // of them.
            IOperationResult submitOperationResult = this.SubmitBill(pkIds, this.ChangeBillFormdId);
            operationResult.ValidationErrors.AddRange(submitOperationResult.ValidationErrors);

            if (!ListUtils.IsEmpty(submitOperationResult.ValidationErrors))
            {
                // 后续操作依赖前一步的结果 前一步错误则直接返回
                return;
            }

            // 3.1 审核变更单
            IOperationResult auditOperationResult = this.AuditBill(pkIds, this.ChangeBillFormdId, this.GetAuditOperateOption());
            // Audit errors are copied whatever the outcome. IsSuccess then decides whether
            // AfterAudit runs or the failure gets turned into errors.
            operationResult.ValidationErrors.AddRange(auditOperationResult.ValidationErrors);

            // AfterAudit receives the saved entities, not the audit result. Its errors are added
            // as well.
            if (auditOperationResult.IsSuccess)
            {
                // 3.2 处理数据 如调整出库数量
                IOperationResult afterAuditOperationResult = this.AfterAudit(saveOpeationResult.SuccessDataEnity);
                operationResult.ValidationErrors.AddRange(afterAuditOperationResult.ValidationErrors);
            }
            else
            {
                // Failure details are built only when the audit failed and gave no validation
                // errors, so the caller always gets at least one reason where one can be found.
                if (ListUtils.IsEmpty(auditOperationResult.ValidationErrors))
                {
                    OperateResultCollection result = auditOperationResult.OperateResult;
                    if (!ListUtils.IsEmpty(result))
                    {
                        foreach (OperateResult item in result)
                        {
                            // Each operate result becomes an error row. Its primary key, as a
                            // string, is used both as the id and as the number, and the entity and
                            // row indexes are kept.
                            ValidationErrorInfo error = new ValidationErrorInfo("",
                            Convert.ToString(item.PKValue),
                            item.DataEntityIndex,
                            item.RowIndex,
                            Convert.ToString(item.PKValue),
                            item.Message,
                            item.Name, ErrorLevel.Error);

                            operationResult.ValidationErrors.Add(error);
                        }
                    }
                    else if (auditOperationResult.SuccessDataEnity == null && StringUtils.EqualsIgnoreCase(this.ChangeBillFormdId, "SAL_SaleOrderChange"))
                    {
                        // 销售订单审核失败不会产生OperateResult
                        ValidationErrorInfo error = new ValidationErrorInfo("",
                        Convert.ToString("0"),
                        0,
                        0,
                        Convert.ToString("0"),
                        "销售订单变更失败,请检查是否存在交互式校验!",
                        "变更失败", ErrorLevel.Error);

                        // A fixed error with id "0" is added when a sales order change audit fails
                        // with no operate results and no success data.
                        operationResult.ValidationErrors.Add(error);
                    }
                }
            }
        }

        /// <summary>
        /// 保存、提交、审核变更单--区分采购订单、生产订单、委外申请单；处理每个组织采购订单生成
        /// </summary>
        /// <param name="lstTargetBillData">目标单据数据列表</param>
        /// <param name="operationResult">结果集</param>
        public virtual void SaveAndAutditChangeBill(List<DynamicObject> lstTargetBillData, IOperationResult operationResult,ref Dictionary<string,string> dicBillIdBillEIdStatus)
        {
            // An empty list returns before any grouping, leaving the status dictionary unchanged.
            if (ListUtils.IsEmpty(lstTargetBillData))
            {
                return ;
            }

            // Converted bills are grouped by organization so that each group is saved with its own
            // organization's parameter. A bill with no organization value is grouped under key 0.
            Dictionary<long, List<DynamicObject>> diceachOrgDynamic = new Dictionary<long, List<DynamicObject>>();
            // Only the purchase, production and outsourcing change forms are grouped. Any other
            // form id leaves the dictionary empty, and the method then returns without saving.
            switch (this.ChangeBillFormdId)
            {
                case "PUR_POChange":
                    // 采购
                    diceachOrgDynamic = lstTargetBillData.GroupBy(i => i.GetDynamicValue<long>("PurchaseOrgId_Id",0)).ToDictionary(k => k.Key, v => v.ToList());
                    break;
                case "PRD_MOChange":
                    // 生产
                    diceachOrgDynamic = lstTargetBillData.GroupBy(i => i.GetDynamicValue<long>("PrdOrgId_Id", 0)).ToDictionary(k => k.Key, v => v.ToList());
                    break;
                case "SUB_ReqChange":
                    // 委外
                    diceachOrgDynamic = lstTargetBillData.GroupBy(i => i.GetDynamicValue<long>("SubOrgId_Id", 0)).ToDictionary(k => k.Key, v => v.ToList());
                    break;
                default:
                    break;
            }
            // An empty grouping means nothing is saved, submitted or audited for this batch.
            if (ListUtils.IsEmpty(diceachOrgDynamic))
            {
                return;
            }
            // Each organization group is handled on its own. A save or submit error in one group
            // moves on to the next group and does not stop the later groups.
            foreach (KeyValuePair<long,List<DynamicObject>> items in diceachOrgDynamic)
            {
                // 1 保存变更单
                IOperationResult saveOpeationResult = this.SaveTargetBill(items.Value, this.ChangeBillFormdId);
                operationResult.MergeResult(saveOpeationResult);
                // This is assigned once per group, so after the loop it holds the saved entities
                // of the last group handled.
                operationResult.SuccessDataEnity = saveOpeationResult.SuccessDataEnity;

                // 记录 生成变更单 生成状态 "B" "A"
                string GenerateChangeOrderStatus = this.GetGenerateChangeOrderStatus(items.Key);
                // Statuses are gathered from the unsaved group data whatever the save outcome. So
                // entries from a group whose save failed are still recorded.
                Dictionary<string, string>  billIdBillEIdStatus = this.CollBillIdBillEIdStatus(items.Value, GenerateChangeOrderStatus);
                if (!ListUtils.IsEmpty(billIdBillEIdStatus))
                {
                    foreach (KeyValuePair<string,string> kv in billIdBillEIdStatus)
                    {
                        // Indexer assignment lets a later group overwrite an existing
                        // "billId_entryId" key instead of throwing on a duplicate.
                        dicBillIdBillEIdStatus[kv.Key] = kv.Value;
                    }
                }

                // Status "A" skips submit and audit for the group, but the save above has already
                // run for it.
                if (StringUtils.EqualsIgnoreCase(GenerateChangeOrderStatus, "A"))
                {
                    // 参数为不生成变更单 后续2、3步可以不执行
                    continue;
                }

                // A save error skips submit and audit for this group only.
                if (!ListUtils.IsEmpty(saveOpeationResult.ValidationErrors))
                {
                    // 处理下一个
                    continue;
                }

                // 2.提交变更单
                object[] pkIds = saveOpeationResult.SuccessDataEnity.Select(p => p["Id"]).ToArray();
                // Submit uses the primary keys of this group's saved bills only.
                IOperationResult submitOperationResult = this.SubmitBill(pkIds, this.ChangeBillFormdId);
                operationResult.ValidationErrors.AddRange(submitOperationResult.ValidationErrors);

                // A submit error skips the audit for this group only.
                if (!ListUtils.IsEmpty(submitOperationResult.ValidationErrors))
                {
                    // 处理下一个
                    continue;
                }
                // 3.1 审核变更单
                IOperationResult auditOperationResult = this.AuditBill(pkIds, this.ChangeBillFormdId, this.GetAuditOperateOption());
                // Audit uses the overridable operate option. Its errors are copied before the
                // outcome is checked.
                operationResult.ValidationErrors.AddRange(auditOperationResult.ValidationErrors);

                // After a successful audit, AfterAudit gets this group's saved entities.
                if (auditOperationResult.IsSuccess)
                {
                    // 3.2 处理数据 如调整出库数量
                    IOperationResult afterAuditOperationResult = this.AfterAudit(saveOpeationResult.SuccessDataEnity);
                    operationResult.ValidationErrors.AddRange(afterAuditOperationResult.ValidationErrors);
                }
                else
                {
                    // The failure-to-error conversion works as in the two-argument overload, but
                    // for each organization group.
                    if (ListUtils.IsEmpty(auditOperationResult.ValidationErrors))
                    {
                        OperateResultCollection result = auditOperationResult.OperateResult;
                        if (!ListUtils.IsEmpty(result))
                        {
                            foreach (OperateResult item in result)
                            {
                                // The operate result's primary key fills both the id and the
                                // number of the error row.
                                ValidationErrorInfo error = new ValidationErrorInfo("",
                                Convert.ToString(item.PKValue),
                                item.DataEntityIndex,
                                item.RowIndex,
                                Convert.ToString(item.PKValue),
                                item.Message,
                                item.Name, ErrorLevel.Error);

                                operationResult.ValidationErrors.Add(error);
                            }
                        }
                        else if (auditOperationResult.SuccessDataEnity == null && StringUtils.EqualsIgnoreCase(this.ChangeBillFormdId, "SAL_SaleOrderChange"))
                        {
                            // 销售订单审核失败不会产生OperateResult
                            ValidationErrorInfo error = new ValidationErrorInfo("",
                            Convert.ToString("0"),
                            0,
                            0,
                            Convert.ToString("0"),
                            "销售订单变更失败,请检查是否存在交互式校验!",
                            "变更失败", ErrorLevel.Error);

                            // This adds the same fixed sales-order-change error as the
                            // two-argument overload.
                            operationResult.ValidationErrors.Add(error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 编辑变更单数据，如：计划策略等
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="lstChangeBillData"></param>
        public virtual void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
        {

        }

        /// <summary>
        /// 在结束操作前额外处理无需下推的数据
        /// </summary>
        /// <param name="operationResult"></param>
        public virtual void ProcessNoPushDataBeforeReturn(IOperationResult operationResult)
        {

        }

        /// <summary>
        /// 记录订单变更的字段信息
        /// 格式 "BillId_EntryId_UserDefClassId_UserDefBoxId","BillId_EntryId_UserDefClassId_UserDefBoxId"
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="operationResult"></param>
        public virtual void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {

        }

        /// <summary>
        /// 记录订单变更的字段信息
        /// 格式 "BillId_EntryId_UserDefClassId_UserDefBoxId","BillId_EntryId_UserDefClassId_UserDefBoxId"
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="operationResult"></param>
        public virtual void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult,Dictionary<string,string> billIdBillEIdStatus)
        {

        }
        /// <summary>
        /// 采购订单变更、生产订单变更、委外订单变更在下推变更单后，操作的参数
        /// </summary>
        /// <param name="lstChangeBillData">变更单数据</param>
        /// <returns></returns>
        public virtual IOperationResult AfterAudit(IEnumerable<DynamicObject> lstChangeBillData)
        {
            // The default does nothing after the audit and returns an empty result with no errors.
            return new OperationResult();
        }

        /// <summary>
        /// 审核参数设置
        /// </summary>
        /// <returns></returns>
        public virtual OperateOption GetAuditOperateOption()
        {
            // The default audit option carries no extra settings. Subclasses override this method
            // to pass flags into AuditBill.
            return OperateOption.Create();
        }

        /// <summary>
        /// 获取参数-生成变更单状态 "B"-生成变更单 “A”-不生成变更单
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public virtual string GetGenerateChangeOrderStatus(long orgId)
        {
            // "B" (generate change bill) is the fallback. It is used for unlisted form ids, for a
            // null parameter and for a blank parameter.
            string generateStatus = "B";
            object intorderpar = null;
            // Each change form reads its own MFG_PLNParam key for the given organization.
            switch (this.ChangeBillFormdId)
            {
                case "PUR_POChange":
                    intorderpar = AppServiceContext.SystemParameterService.GetParamter(this._context, orgId, 0, "MFG_PLNParam", "GenerPoChangeStatus", 0);
                    break;
                case "PRD_MOChange":
                    intorderpar = AppServiceContext.SystemParameterService.GetParamter(this._context, orgId, 0, "MFG_PLNParam", "GenerMoChangeStatus", 0);
                    break;
                case "SUB_ReqChange":
                    intorderpar = AppServiceContext.SystemParameterService.GetParamter(this._context, orgId, 0, "MFG_PLNParam", "GenerSubChangeStatus", 0);
                    break;
                default:
                    break;
            }
            if (intorderpar != null)
            {
                // Any non-blank parameter value is returned as its string form; for example "A"
                // tells the caller to skip submit and audit.
                generateStatus = string.IsNullOrWhiteSpace(intorderpar.ToString())? "B": intorderpar.ToString();
            }
            return generateStatus;
        }


        /// <summary>
        /// 收集拆分的下单类型值的分录数据状态 格式-billId_entryId
        /// </summary>
        /// <param name="billDatas">一组数据</param>
        /// <param name="generateStatus">生成变更单状态</param>
        public virtual Dictionary<string, string> CollBillIdBillEIdStatus(List<DynamicObject> billDatas, string generateStatus)
        {
            // The dictionary maps "sourceBillId_sourceEntryId" keys to the one status given for
            // the whole group.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (ListUtils.IsEmpty(billDatas))
            {
                // Empty input gives an empty dictionary, so the caller merges nothing.
                return dic;
            }
            string entryName = string.Empty;
            string billIdFName = string.Empty;
            string billEIdFName = string.Empty;

            // Purchase order change bills reach their source ids through link rows. The production
            // and outsourcing changes carry the ids directly on the entry.
            if (StringUtils.EqualsIgnoreCase(this.ChangeBillFormdId, "PUR_POChange"))
            {
                // 采购订单变更
                foreach (DynamicObject obj in billDatas)
                {
                    DynamicObjectCollection changSourceBillDatas = obj.GetDynamicValue<DynamicObjectCollection>("POChangeEntry", null);
                    if (!ListUtils.IsEmpty(changSourceBillDatas))
                    {
                        foreach (DynamicObject source in changSourceBillDatas)
                        {
                            var sourceChildEntrys = source.GetDynamicValue<DynamicObjectCollection>("FEntity_Link", null);
                            if (!ListUtils.IsEmpty(sourceChildEntrys))
                            {
                                foreach (DynamicObject sourceChildEntry in sourceChildEntrys)
                                {
                                    // For a link with SBillId 1001 and SId 2001 the key is
                                    // "1001_2001". A missing id gives 0, and a repeated key keeps
                                    // the same status.
                                    dic[$"{sourceChildEntry.GetDynamicValue<long>("SBillId", 0)}_{sourceChildEntry.GetDynamicValue<long>("SId", 0)}"] = generateStatus;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Only the field names are chosen here; the loop below reads them from each change
                // bill's entries.
                switch (this.ChangeBillFormdId)
                {
                    case "PRD_MOChange":
                        // 生产订单变更
                        entryName = "Entity";
                        billIdFName = "MoId";
                        billEIdFName = "MoEntryId";
                        break;
                    case "SUB_ReqChange":
                        // 委外申请单变更
                        entryName = "Entity";
                        billIdFName = "SubReqId";
                        billEIdFName = "SubReqEntryId";
                        break;
                    default:
                        break;
                }
                foreach (DynamicObject obj in billDatas)
                {
                    DynamicObjectCollection changeBillDatas = obj.GetDynamicValue<DynamicObjectCollection>(entryName, null);
                    if (!ListUtils.IsEmpty(changeBillDatas))
                    {
                        foreach (DynamicObject billEIdDynmaic in changeBillDatas)
                        {
                            // For a production change entry with MoId 5 and MoEntryId 7 the key is
                            // "5_7". Missing values become 0.
                            dic[$"{billEIdDynmaic.GetDynamicValue<long>(billIdFName, 0)}_{billEIdDynmaic.GetDynamicValue<long>(billEIdFName, 0)}"] = generateStatus;
                        }
                    }
                }
            }

            // The dictionary is returned, and the caller copies it into the shared status map with
            // indexer assignment.
            return dic;
        }
    }
}
