/*
 * Builds bills of the form named by TargetFormId from selected source rows and then stores them in
 * one of three ways. GetTargetBillData pushes the rows through a named convert rule and returns
 * the generated entities. The caller then passes that list to DraftTargetBill, SaveTargetBill or
 * SubmitAndAuditTargetBill. Each helper reloads the target form metadata itself. Each falls back
 * to a new OperateOption when the option carries none, so the helpers need no shared state and can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;


namespace IxbeNo.MFG.PLN.App.Core.MTOINVAdjust
{
    public abstract class AstractBuildDataAction
    {
        /// <summary>
        /// The tuple holds the source form id, the convert rule id, the selected rows and two entry
        /// lists. The result is empty when the rule id matches no rule or no rows are selected.
        /// </summary>
        protected List<DynamicObject> GetTargetBillData(Context ctx, MTOINVOption miOption, Tuple<string, string, List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>> convertInfo)
        {
            List<DynamicObject> targetBill = new List<DynamicObject>();
            IConvertService service = AppServiceContext.ConvertService;
            List<ConvertRuleElement> convertRules = service.GetConvertRules(ctx, convertInfo.Item1, miOption.TargetFormId);
            // The rule id is matched ignoring case. When nothing matches, the rule is null and the
            // push is skipped.
            ConvertRuleElement rule = convertRules.Where(e => e.Id.EqualsIgnoreCase(convertInfo.Item2)).FirstOrDefault();
            FormMetadata targetFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, miOption.TargetFormId, true);

            if(rule != null && !convertInfo.Item3.IsEmpty())
            {
                PushArgs convertRules_p = new PushArgs(rule, convertInfo.Item3.ToArray());

                OperateOption convertOption = OperateOption.Create();
                convertOption.SetVariableValue("ValidatePermission", true);
                // The second entry list is passed only when the first has entries. Under these
                // variable names, both lists can be read by code running inside the push.
                if(!convertInfo.Item4.IsEmpty())
                {
                    convertOption.SetVariableValue("FromMTOINVEntrys", convertInfo.Item4);
                    convertOption.SetVariableValue("FromMTOINVDBEntrys", convertInfo.Item5);

                }

                // The target bill type is chosen in order. The map whose source type is "(All)"
                // comes first. Failing that, a sole map is used. Otherwise the rule decides. For
                // example, maps A→X and B→Y with no "(All)" entry set no target type.
                var policiesOfBillTypeMap = rule.Policies.Where(x => x is BillTypeMapPolicyElement).FirstOrDefault() as BillTypeMapPolicyElement;
                if(!policiesOfBillTypeMap.IsNullOrEmpty())
                {
                    BillTypeMapElement _billTypeMap = policiesOfBillTypeMap.BillTypeMaps.FirstOrDefault(x => x.SourceBillTypeId == "(All)");
                    if(_billTypeMap.IsNullOrEmpty() && policiesOfBillTypeMap.BillTypeMaps.Count == 1)
                    {
                        _billTypeMap = policiesOfBillTypeMap.BillTypeMaps.FirstOrDefault();
                    }
                    if(!_billTypeMap.IsNullOrEmpty())
                    {
                        convertRules_p.TargetBillTypeId = _billTypeMap.TargetBillTypeId;
                    }
                }

                // Every generated data entity is returned in the order the push produced it.
                ConvertOperationResult convertResult = service.Push(ctx, convertRules_p, convertOption, true);
                DynamicObject[] targetBillObjs = convertResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();
                foreach(var itemObj in targetBillObjs)
                {
                    targetBill.Add(itemObj);
                }

            }
            return targetBill;
        }

        /// <summary>
        /// Only bills whose DocumentStatus is "Z", compared ignoring case, are numbered and
        /// drafted. Other bills are left out of the call. An empty OperationResult is returned when
        /// none qualify.
        /// </summary>
        protected IOperationResult DraftTargetBill(Context ctx, MTOINVOption miOption, List<DynamicObject> targetBills) 
        {
            
            List<DynamicObject> targetBillList = new List<DynamicObject>();
            foreach(var billItem in targetBills)
            {
                var _documentstatus = billItem.GetDynamicValue<string>("DocumentStatus", null );
                if(_documentstatus.EqualsIgnoreCase("Z"))
                {
                    targetBillList.Add(billItem);
                }
            }
            if(targetBillList.IsEmpty())
            {
                return new OperationResult();
            }
            FormMetadata targetFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, miOption.TargetFormId, true);
            OperateOption draftOption = miOption.Option;
            if(draftOption.IsNullOrEmpty())
            {
                draftOption = OperateOption.Create();
            }
            Field billnoField = targetFormMeta.BusinessInfo.GetBillNoField();
            BillTypeField billTypeField = targetFormMeta.BusinessInfo.GetBillTypeField();
            var variableValue = new Dictionary<string, object>();
            // One dictionary is reused for every group. CodeTime stays 0, and UpdateMaxNum is
            // overwritten with each group's count before its numbers are requested.
            variableValue["CodeTime"] = 0;
            // Bills are grouped by bill type id so that each group gets numbers from its own bill
            // type's code rule.
            var targetBillTypeGroup = targetBillList.GroupBy(g=> g.GetDynamicValue<string>(billTypeField.PropertyName + "_Id", null)
            ).ToList();
            foreach(var targetBillGroup in targetBillTypeGroup)
            {

                // Only bills with a blank or whitespace number get a new one. Numbers already
                // present are kept.
                var updateBillNoList = targetBillGroup.Where(x => billnoField.DynamicProperty.GetValue<string>(x).IsNullOrEmptyOrWhiteSpace()).ToList();
                if(!updateBillNoList.IsEmpty())
                {
                    string ruleId = string.Empty;
                    variableValue["UpdateMaxNum"] = updateBillNoList.Count;
                    // ruleId stays empty when the group's bill type is not found or has no code
                    // rule, and GetBillNo is then called with that empty id.
                    var _billTypeRow = billTypeField.BillTypeInfo.FirstOrDefault(p => Convert.ToString(p["Id"]).Equals(targetBillGroup.Key));
                    if (_billTypeRow != null)
                    {
                        BillType billType = (BillType)_billTypeRow;
                        if (billType.BillCodeRuleID != null && billType.BillCodeRuleID["Id"] != null)
                            ruleId = billType.BillCodeRuleID["Id"].ToString();
                    }

                    var billNoInfoLst = AppServiceContext.BusinessDataService.GetBillNo(ctx, miOption.TargetFormId, updateBillNoList.ToArray(), variableValue, ruleId);
                    int i = 0;
                    // Numbers are assigned by position. The check after each assignment stops the
                    // loop once the returned numbers run out. For example, with 3 bills and 2
                    // numbers, the third bill stays blank.
                    foreach(var updatebilling in updateBillNoList)
                    {
                        billnoField.DynamicProperty.SetValue(updatebilling, billNoInfoLst[i].BillNo);
                        i++;
                        if(i >= billNoInfoLst.Count)
                        {
                            break;
                        }
                    }
                }
            }
            IDraftService service = AppServiceContext.GetService<IDraftService>();
            // The draft covers every status "Z" bill, including those that already had a number.
            return service.Draft(ctx, targetFormMeta.BusinessInfo, targetBillList.ToArray(), draftOption, "Draft");
        }

        /// <summary>
        /// Saves every given bill, whatever its status, in one call with an empty operation number.
        /// </summary>
        protected  IOperationResult SaveTargetBill(Context ctx, MTOINVOption miOption, List<DynamicObject> targetBills)
        {
            FormMetadata targetFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, miOption.TargetFormId, true);
            OperateOption saveoption = miOption.Option;
            if(saveoption.IsNullOrEmpty())
            {
                saveoption = OperateOption.Create();
            }

            return AppServiceContext.SaveService.Save(ctx, targetFormMeta.BusinessInfo, targetBills.ToArray(), saveoption, "");
        }

        /// <summary>
        /// Submits the bills by Id and audits them only if the submit succeeds. The submit result
        /// is returned when it fails.
        /// </summary>
        protected IOperationResult SubmitAndAuditTargetBill(Context ctx, MTOINVOption miOption, List<DynamicObject> targetBills)
        {
            IOperationResult submitresult = new OperationResult();
            FormMetadata targetFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, miOption.TargetFormId, true);
            OperateOption option = miOption.Option;
            if(option.IsNullOrEmpty())
            {
                option = OperateOption.Create();
            }

            // These flags are set on the same option object the caller supplied in miOption, so
            // they remain on it after this call.
            option.AddInteractionFlag("IxbeNo.SCM.App.Core.AppBusinessService.UpdateStockService,IxbeNo.SCM.App.Core");
            option.SetIgnoreInteractionFlag(true);

            List<object> targetBillIdLst = new List<object>();
            List<KeyValuePair<object, object>> targetBillList = new List<KeyValuePair<object, object>>();
            foreach (var billObj in targetBills)
            {
                targetBillIdLst.Add(billObj["Id"]);
                // SetBillStatus takes Id pairs, each with an empty second value, while Submit
                // takes the plain Id list built alongside.
                targetBillList.Add(new KeyValuePair<object, object>(billObj["Id"],""));
            }

            // 提交单据
            submitresult = AppServiceContext.SubmitService.Submit(ctx,targetFormMeta.BusinessInfo,targetBillIdLst.ToArray(),"Submit",option);
            if(submitresult.IsSuccess == false)
            {
                return submitresult;
            }
            else
            {
                List<object> parameters = new List<object>();
                parameters.Add("1");
                parameters.Add("");
                // 提交审核
                submitresult = AppServiceContext.SetStatusService.SetBillStatus(ctx, targetFormMeta.BusinessInfo, targetBillList, parameters, "Audit",option);

                // On success, only the audit result is returned. The submit result is replaced.
                return submitresult;
            }
        }
    }
}
