/*
 * Carries out the push-style cascade step: adjustment rows for BillFormId are pushed through the
 * first conversion rule into change bills of ChangeBillFormdId. Subclasses edit the converted
 * bills, which are then saved, submitted, audited and passed to AfterAudit. Each step runs only
 * when the one before it added no validation errors. All errors are collected into one result.
 * Empty input, relation recording and audit options are virtual hooks with empty defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 级联调整之推式变更
    /// </summary>
    public class AbstractCascadeToChange : AbstractCascadeAdjustAction
    {
        /// <summary>
        /// Form id of the change bill produced by the push.
        /// </summary>
        string changeBillFormdId;

        public string ChangeBillFormdId { get => changeBillFormdId; set => changeBillFormdId = value; }

        public AbstractCascadeToChange(Context ctx, string billFormId, string changeBillFormId) : base(ctx, billFormId)
        {
            ChangeBillFormdId = changeBillFormId;
        }

        /// <summary>
        /// 根据选中的数据转换出变更调整单 
        /// 转换是否可以批量转换，优先应用批量转换
        /// 并且保存 到数据库
        /// </summary>
        /// <param name="cascadeAjdBillData">上游调整数据</param>
        /// <param name="lstAdjRows"></param>
        /// <returns></returns>
        public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
        {
            IOperationResult operationResult = new OperationResult();
            // With no matching rows, only ProcessNoPushDataBeforeReturn runs, and RecordRelation
            // is skipped.
            var lstAdjRowItems = GetBillAdjustRow(lstAdjRows);
            if (ListUtils.IsEmpty(lstAdjRowItems))
            {
                ProcessNoPushDataBeforeReturn(operationResult);
                return operationResult;
            }

            //所有需要转换的数据
            List<ListSelectedRow> lstRow = CreateBillSelectRow(lstAdjRowItems);
            //源单到目标单的搜索转换规则
            var convertRuleResult = GetConvertRuleByFormId(BillFormId, ChangeBillFormdId);
            // Only the first rule is used, and First() throws InvalidOperationException when no
            // rule links the two forms.
            ConvertOperationResult convertResult = GetConvertTargetBillData(convertRuleResult.First(), lstRow, TargetDefaultBillType);
            // Push errors are recorded but do not stop processing, so any targets that were
            // produced are still edited and saved.
            if (!ListUtils.IsEmpty(convertResult.ValidationErrors))
            {
                operationResult.ValidationErrors.AddRange(convertResult.ValidationErrors);
            }
            if (!ListUtils.IsEmpty(convertResult.TargetDataEntities))
            {
                //级联返回的目标单数据
                var lstTargetBillData = convertResult.TargetDataEntities.Select(d => d.DataEntity).ToList();
                //对转换后的目标单进行数据修改，按自己需求修改，如用户可能选择按规格罕用量调整，这里就需要修改变更单的数量，其他类似
                EditChangeBillData(lstAdjRowItems, lstTargetBillData);
                SaveAndAutditChangeBill(lstTargetBillData, operationResult);
            }
            //记录上游数据和变更的关系
            RecordRelation(lstAdjRowItems, operationResult);
            return operationResult;
        }

        public virtual void SaveAndAutditChangeBill(List<DynamicObject> lstTargetBillData, IOperationResult operationResult)
        {
            var saveResult = SaveTargetBill(lstTargetBillData, ChangeBillFormdId);
            operationResult.MergeResult(saveResult);
            // Replaces whatever success data was merged in with the save's own list of saved
            // bills.
            operationResult.SuccessDataEnity = saveResult.SuccessDataEnity;
            if (ListUtils.IsEmpty(saveResult.ValidationErrors) )
            {
                // Submit and audit work on the Id values of the bills that were actually saved.
                object[] lstPkId = saveResult.SuccessDataEnity.Select(p => p["Id"]).ToArray();
                var submitResult = SubmitBill(lstPkId, ChangeBillFormdId);
                operationResult.ValidationErrors.AddRange(submitResult.ValidationErrors);
                if (ListUtils.IsEmpty(submitResult.ValidationErrors))
                {
                    // The audit option comes from the GetAuditOperateOption hook, and AuditBill
                    // adds its own flags to it.
                    var auditResult = AuditBill(lstPkId, ChangeBillFormdId, GetAuditOperateOption());
                    operationResult.ValidationErrors.AddRange(auditResult.ValidationErrors);
                    // AfterAudit runs only after a successful audit and gets the saved bill
                    // entities.
                    if (auditResult.IsSuccess)
                    {
                        var aftAudRes = AfterAudit(saveResult.SuccessDataEnity);
                        operationResult.ValidationErrors.AddRange(aftAudRes.ValidationErrors);
                    }
                    else if (ListUtils.IsEmpty(auditResult.ValidationErrors))
                    {
                        var ores = auditResult.OperateResult;

                        if (!ListUtils.IsEmpty(ores))
                        {
                            foreach (OperateResult res in ores)
                            {
                                var newErr = new ValidationErrorInfo("", Convert.ToString(res.PKValue), res.DataEntityIndex, res.RowIndex, Convert.ToString(res.PKValue), res.Message, res.Name);
                                operationResult.ValidationErrors.Add(newErr);
                            }
                        }
                        else if (auditResult.SuccessDataEnity == null && StringUtils.EqualsIgnoreCase(ChangeBillFormdId, "SAL_SaleOrderChange"))
                        {
                            var dataValidationErr = new ValidationErrorInfo("", "0", 0, 0, "0", "销售订单变更失败,请检查是否存在交互式校验!", "变更失败");
                            operationResult.ValidationErrors.Add(dataValidationErr);
                        }
                     }
                }
            }
        }

        /// <summary>
        /// 编辑变更数据
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="lstChangeBillData"></param>
        public virtual void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
        {
        }

      

        /// <summary>
        /// 当没法生成下游单据，即生成的行数未0，提供一个扩展处理
        /// </summary>
        /// <param name="operationResult"></param>
        public virtual void ProcessNoPushDataBeforeReturn(IOperationResult operationResult)
        {
            
        }

        /// <summary>
        /// 记录关系，部分单据设计了，上下游单据数据关系，(上游直接修改，或则是变更)下游单据时，记录之间的关系便于追溯
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <returns></returns>
        public virtual void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            
        }

        /// <summary>
        /// 变更单审核后处理
        /// </summary>
        /// <param name="lstChangeBillData"></param>
        /// <returns></returns>
        public virtual IOperationResult AfterAudit(IEnumerable<DynamicObject> lstChangeBillData)
        {
            // The default returns an empty result, which adds no errors.
            return new OperationResult();
        }

        /// <summary>
        /// 变更后的审核参数
        /// </summary>
        /// <returns></returns>
        public virtual OperateOption GetAuditOperateOption()
        {
            // The default is a fresh option; AuditBill then sets warning and cascade flags on it.
            return OperateOption.Create();
        }
    }
}
