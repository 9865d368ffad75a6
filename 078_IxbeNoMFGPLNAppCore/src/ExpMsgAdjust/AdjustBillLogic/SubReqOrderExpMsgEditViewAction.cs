/*
 * Adjusts subcontract request orders from expected-message adjustment rows. GetBillAdjustRow
 * narrows the rows kept by the base class to orders that may still be changed. EditBillData writes
 * suggested quantities and plan dates into bill edit views that are already open, and returns
 * (bill id, entry id) pairs for entries whose suggested quantity is zero. SetBillStatus takes
 * those pairs, removes the entries, deletes orders left with no entries and saves the rest.
 * GetUnitRate supplies the conversion table that turns base-unit quantities into business-unit
 * quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    public class SubReqOrderExpMsgEditViewAction : AbstractExpMsgAdjToEditView
    {
        /// <summary>
        /// Lookup key made of material master id, base unit id and business unit id; for example
        /// 1001, 10 and 20 give "1001_10_20". EditBillData and GetUnitRate both use this format, so
        /// their keys match.
        /// </summary>
        private string keyStringFormat = "{0}_{1}_{2}";
        public SubReqOrderExpMsgEditViewAction(Context ctx) : base(ctx, "SUB_SUBREQORDER")
        {
        }

        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            List<DynamicObject> adjRowData = new List<DynamicObject>();
            // Only rows the base class already accepts are checked here; if there are none, the
            // empty list is returned.
            List<DynamicObject> lstRAdjEntryData = base.GetBillAdjustRow(adjEntryData);
            if (ListUtils.IsEmpty(lstRAdjEntryData))
            {
                return adjRowData;
            }

            // 转出来的委外订单
            List<SimpleBillType> unOrderTypes = AppServiceContext.BusinessDataService
                .GetBillTypeInfos(_context, "SUB_SUBREQORDER", "SubType", "2", "SubReqOrderParamSetting");
            // Only the status and bill type fields are loaded, which is all the two filters below
            // read, in one load for all distinct bill ids.
            var billMetaData = base.GetFormMetadataByFormId(BillFormId).BusinessInfo.GetSubBusinessInfo(new List<string>() { "FDocumentStatus", "FBillType" });
            var billIds = lstRAdjEntryData.Select(p => p["BillId"]).Distinct().ToArray();
            var billDatas = AppServiceContext.ViewService.Load(_context, billIds, billMetaData.GetDynamicObjectType());
            var billDataDic = billDatas.ToDictionary(p => p.GetDynamicValue("Id", 0L));
            foreach (var data in lstRAdjEntryData)
            {
                DynamicObject billData = null;
                long billId = data.GetDynamicValue("BillId", 0L);
                // The dictionary indexer throws if a row's bill id was not returned by the load.
                billData = billDataDic[billId];
                string billTypeId = billData.GetDynamicValue<string>("BillType_Id", null);
                // 作废的订单不能调单
                if (StringUtils.EqualsIgnoreCase(billData.GetDynamicValue<string>("DocumentStatus", null), "C")) { continue; }
                // Rows whose bill type is in the list fetched above are dropped as well.
                if (unOrderTypes.Any(p => StringUtils.EqualsIgnoreCase(p.Id, billTypeId))) { continue; }
                adjRowData.Add(data);
            }
            return adjRowData;
        }

        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView, List<DynamicObject> lstNeedSaveData)
        {
            List<KeyValuePair<object, object>> lstRemoveKeyPair = new List<KeyValuePair<object, object>>();
            if (ListUtils.IsEmpty(lstBillEditView))
            {
                return lstRemoveKeyPair;
            }

            foreach (var data in lstAjdRows)
            {
                long billId = data.GetDynamicValue("BillId", 0L);
                // Every row's bill must have an edit view keyed by the bill id as a string, or the
                // lookup throws.
                IDynamicFormView billView = lstBillEditView[billId.ToString()];
                DynamicObject model = billView.Model.DataObject;
                IBillViewService billViewService = billView as IBillViewService;
                // 明细表
                DynamicObjectCollection entryRows = model["TreeEntity"] as DynamicObjectCollection;
                // The rate table is rebuilt for each adjustment row from all entries of that row's
                // bill.
                var dicUnitConvert = GetUnitRate(entryRows.ToList());
                var dicEntryRow = entryRows.ToDictionary(p => p.GetDynamicValue("Id", 0L));
                // 如果建议修改调整量为0
                decimal baseSuggestQty = data.GetDynamicValue("BaseSuggestQty", 0M);
                long billEId = data.GetDynamicValue("BillEId", 0L);
                DynamicObject billEData = dicEntryRow[billEId];
                // A zero suggestion marks the entry for removal: the pair is returned for
                // SetBillStatus, and this row does not add the bill to the save list.
                if (baseSuggestQty == 0)
                {
                    lstRemoveKeyPair.Add(new KeyValuePair<object, object>(billId, billEId));
                    continue;
                }
                // 保存的数据
                if (!lstNeedSaveData.Contains(model))
                {
                    lstNeedSaveData.Add(model);
                }

                // 修改数量
                // 物料，计算使用主键
                DynamicObject diMaterial = data.GetDynamicValue<DynamicObject>("MaterialId", null);
                long materialMsterId = diMaterial.GetDynamicValue("msterID", 0L);
                // 基本单位/数量单位
                string keyString = string.Format(keyStringFormat, materialMsterId, billEData.GetDynamicValue("BaseUnitId_Id", 0L), billEData.GetDynamicValue("UnitId_Id", 0L));
                // The key is built exactly as in GetUnitRate from the same entry, so the entry's
                // own key is in the table.
                UnitConvert unitConvert = dicUnitConvert[keyString];
                int baseIndex = entryRows.IndexOf(billEData);
                decimal baseBusQty = data.GetDynamicValue("BaseBusinessQty", 0M);
                // Converts the suggested base-unit quantity into the entry's business unit.
                decimal qty = unitConvert.ConvertQty(baseSuggestQty);
                // FQty is set through the view's UpdateValue rather than on the model, so the
                // form's value-change handling runs. It changes only for a positive suggestion
                // that differs from the current base quantity; a negative suggestion keeps the
                // quantity, but dates still apply and the bill is still saved.
                if (baseSuggestQty > 0 && baseBusQty != baseSuggestQty)
                {
                    billViewService.UpdateValue("FQty", baseIndex, qty);
                }

                // 开始日期，结束日期
                DateTime adjPlanStartDate = data.GetDynamicValue("AdjPlanStartDate", new DateTime());
                // new DateTime() equals DateTime.MinValue, so an unset adjusted start date skips
                // all date changes, even when the finish date was adjusted.
                if (!adjPlanStartDate.Equals(DateTime.MinValue))
                {
                    DateTime basePlanStartDate = data.GetDynamicValue("PlanStartDate", new DateTime());
                    DateTime adjPlanFinishDate = data.GetDynamicValue("AdjPlanFinishDate", new DateTime());
                    DateTime basePlanFinishDate = data.GetDynamicValue("PlanFinishDate", new DateTime());
                    // 日期修改
                    if (adjPlanStartDate != basePlanStartDate || adjPlanFinishDate != basePlanFinishDate)
                    {
                        // The finish date is written straight to the entry after the start-date
                        // update, so any value that update left in PlanFinishDate is replaced by
                        // the adjusted one.
                        billViewService.UpdateValue("FPlanStartDate", baseIndex, adjPlanStartDate);
                        // 修改模型，结束日期
                        billEData["PlanFinishDate"] = adjPlanFinishDate;
                    }
                }
            }
            return lstRemoveKeyPair;
        }

        /// <summary>
        /// 根据单据明细获得单据换算率表
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData)
        {
            Dictionary<string, UnitConvert> dicToRet = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return dicToRet;
            }
            // Keys are de-duplicated so that one rate query covers every distinct material and
            // unit combination; empty input returns an empty table with no query.
            List<String> lstKeys = new List<String>();
            foreach (DynamicObject entryData in lstEntryData)
            {
                DynamicObject diMaterial = entryData.GetDynamicValue<DynamicObject>("MaterialId", null);
                long materialMsterId = diMaterial.GetDynamicValue("msterID", 0L);
                // 基本单位/数量单位
                string keyString = string.Format(keyStringFormat, materialMsterId, entryData.GetDynamicValue("BaseUnitId_Id", 0L), entryData.GetDynamicValue("UnitId_Id", 0L));
                if (!lstKeys.Contains(keyString))
                {
                    lstKeys.Add(keyString);
                }

            }
            dicToRet = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstKeys);
            return dicToRet;
        }


        /// <summary>
        /// Each pair is (bill id, entry id) as produced by EditBillData; both parts are turned back
        /// into long values with Convert.ToInt64.
        /// </summary>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            var result = new OperationResult();
            if (ListUtils.IsEmpty(kvp))
            {
                return result;
            }
            var deleted = new List<object>();
            var need = new List<DynamicObject>();
            var lstSaved = new List<DynamicObject>();
            var objs = kvp.Select(p => p.Key).Distinct().ToArray();
            // Full bills are loaded here, not the two-field subset, because they are saved again.
            var billData = AppServiceContext.ViewService.Load(_context, objs, billMetaData.BusinessInfo.GetDynamicObjectType()).ToList();

            foreach (var bill in billData)
            {
                var billId = bill.GetDynamicValue("Id", 0L);
                // For example, pairs (5, 51) and (5, 52) give bill 5 the removal list [51, 52]; if
                // those are its only entries, the bill goes to the delete list.
                var lstRemoveEntryPK = kvp.Where(p => Convert.ToInt64(p.Key) == billId).Select(d => Convert.ToInt64(d.Value)).ToList();
                var entryRows = bill["TreeEntity"] as DynamicObjectCollection;
                var lstRemoveEntryRows = entryRows.Where(p => lstRemoveEntryPK.Contains(p.GetDynamicValue("Id", 0L))).ToList();
                foreach (var removeRow in lstRemoveEntryRows)
                {
                    entryRows.Remove(removeRow);
                }
                // 明细全部删除，要删除单据.成功单据放在保存成功的集合
                if (ListUtils.IsEmpty(entryRows))
                {
                    deleted.Add(billId);
                }
                else
                {
                    need.Add(bill);
                }
            }

            if (!ListUtils.IsEmpty(deleted))
            {
                // Bills with no entries left are deleted in one call, and its messages are merged
                // into the result.
                var deleteResult = AppServiceContext.DeleteService.Delete(_context, billMetaData.BusinessInfo, deleted.ToArray());
                result.MergeResult(deleteResult);
            }

            // Saving runs only if deletion produced no validation errors; otherwise the remaining
            // bills are not saved and the result carries the delete errors.
            if (ListUtils.IsEmpty(result.ValidationErrors) && !ListUtils.IsEmpty(need))
            {
                var saveResult = SaveTargetBill(need, BillFormId);
                result.MergeResult(saveResult);
            }

            if (!ListUtils.IsEmpty(result.ValidationErrors))
            {
                // Every loaded bill, deleted or saved, counts as a success unless its id as a
                // string appears among the error BillPKID values.
                var errorBillIds = result.ValidationErrors.Select(p => p.BillPKID).ToList();
                foreach (var bill in billData)
                {
                    var billId = bill["Id"].ToString();
                    if (!errorBillIds.Contains(billId))
                    {
                        lstSaved.Add(bill);
                    }
                }
            }
            else
            {
                lstSaved.AddRange(billData);
            }
            // On success this list holds all loaded bills, including those that were deleted.
            result.SuccessDataEnity = lstSaved;
            return result;
        }
    }
}
