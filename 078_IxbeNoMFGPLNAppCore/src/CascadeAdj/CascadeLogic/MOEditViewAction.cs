/*
 * Applies cascade adjustments directly to production orders that are not yet audited, through open
 * bill views. GetBillAdjustRow keeps rows whose order status is not C and whose bill type is
 * outside the excluded list. EditBillData updates quantity and dates on the matching order entries
 * in their views, and collects AdjType "C" rows as order id and entry id pairs instead of editing
 * them. SetBillStatus takes those pairs, reloads the orders, strips the listed entries, deletes
 * orders left with no entries and saves the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using Kingdee.BOS.Util;
using Kingdee.BOS.BusinessEntity.BillType;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 生产订单级联修改订单
    /// </summary>
    public class MOEditViewAction : AbstractCascadeToEditView
    {

        public MOEditViewAction(Kingdee.BOS.Context ctx)
            : base(ctx, "PRD_MO")
        {
        }

        /// <summary>
        /// 获取有效保存的订单（订单层）
        /// </summary>
        /// <param name="adjEntryData">级联出来的数据</param>
        /// <returns>可以保存的数据</returns>
        public override List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetBillAdjustRow(IEnumerable<Kingdee.BOS.Orm.DataEntity.DynamicObject> adjEntryData)
        {
            List<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstData = new List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();
            var lstAjdRows = base.GetBillAdjustRow(adjEntryData);
            // An empty base result returns at once, before any bill types or orders are loaded.
            if (lstAjdRows.IsEmpty()) return lstData;
            //获取变更生成的生产订单的单据类型ID
            var lstBillType = AppServiceContext.BusinessDataService.GetBillTypeInfos(
                this._context,
                "PRD_MO",
                "ProductType",
                "2",
                "MoBillTypeParaSetting");


            // Only document status and bill type are loaded, which is all the filter below reads.
            BusinessInfo oldOrderMeta = this.billMetaData.BusinessInfo.GetSubBusinessInfo(
                    new List<string>() { "FDocumentStatus", "FBillType" });
            var lstARelationInterId = lstAjdRows.Select(p => p["ARelationInterId"]).Distinct().ToArray();
            var entitys = AppServiceContext.ViewService.Load(this._context, lstARelationInterId, oldOrderMeta.GetDynamicObjectType());
            var dicBills = entitys.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));
            foreach (var item in lstAjdRows)
            {
                DynamicObject bill = null;
                long intId = item.GetDynamicValue<long>("ARelationInterId", 0);
                // Each ARelationInterId must have loaded an order, or the indexer throws.
                bill = dicBills[intId];
                string billTypeId = bill.GetDynamicValue<string>("BillType_Id", null);
                // Unlike MOAdjustAction, rows are kept only when the order is not in status C,
                // still excluding the fetched bill types.
                if (!bill.GetDynamicValue<string>("DocumentStatus", null).EqualsIgnoreCase("C")   //已审核
                    && !lstBillType.Any(p => p.Id.EqualsIgnoreCase(billTypeId)))
                {
                    lstData.Add(item);
                }
            }
            return lstData;
        }

        /// <summary>
        /// 生产订单（订单层）修改
        /// </summary>
        /// <param name="lstAjdRows"> 级联信息数据集合</param>
        /// <param name="lstBillEditView">按单据内码索引的单据视图</param>
        /// <returns>操作返回结果</returns>
        public override List<KeyValuePair<object, object>> EditBillData(List<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView)
        {
            List<KeyValuePair<object, object>> lstRemove = new List<KeyValuePair<object, object>>();
            // With no views open there is nothing to edit and no entry is marked for removal.
            if (lstBillEditView.IsEmpty()) return lstRemove;
            foreach (var adjInfo in lstAjdRows)
            {
                var billId = adjInfo.GetDynamicValue<long>("ARelationInterId", 0);
                // Views are keyed by the order id as a string, so every adjustment row's order
                // must have an open view.
                var billView = lstBillEditView[billId.ToString()];
                var bill = billView.Model.DataObject;
                var billService = billView as IBillViewService;
                var lstOrderEntry = bill["TreeEntity"] as DynamicObjectCollection;
                //行ID，对行转字典便于操作
                var dicOrderEntry = lstOrderEntry.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));

                var adjType = adjInfo.GetDynamicValue<string>("AdjType", null); //级联类型
                long entryId = adjInfo.GetDynamicValue<long>("ARelationEntryId", 0);
                // The adjusted entry must exist in the order's TreeEntity, or the dictionary
                // lookup throws.
                var dicEntryRow = dicOrderEntry[entryId];  //分录
                // AdjType "C" entries are not edited here; their order and entry ids are returned
                // so SetBillStatus removes them.
                if (adjType == "C")
                {
                    lstRemove.Add(new KeyValuePair<object, object>(billId, entryId));
                    continue;
                }

                // UpdateValue addresses the entry by its position in TreeEntity, so the row index
                // is taken from the same collection.
                var dataIndex = lstOrderEntry.IndexOf(dicEntryRow);
                var baseQ = adjInfo.GetDynamicValue<decimal>("ABaseQty", 0);
                var curQ = adjInfo.GetDynamicValue<decimal>("AAdjustQty", 0);
                // Quantity changes only for a positive adjusted quantity that differs from the
                // reference, e.g. 100 to 80 but not 100 to 0.
                if (curQ > 0 && baseQ != curQ)
                {
                    billService.UpdateValue("FQty", dataIndex, curQ);
                }
                var baseDate = adjInfo.GetDynamicValue<DateTime>("ADsAdjDate", default(DateTime));
                var curDate = adjInfo.GetDynamicValue<DateTime>("ADate", default(DateTime));
                // ADsAdjDate counts as filled only when later than MinValue; the start date then
                // goes through the view, while PlanFinishDate is written straight onto the entry
                // object.
                if (baseDate > DateTime.MinValue && baseDate != curDate)
                {
                    billService.UpdateValue("FPlanStartDate", dataIndex, adjInfo.GetDynamicValue<DateTime>("APlanStartDate", default(DateTime)));
                    dicEntryRow["PlanFinishDate"] = baseDate;
                }
            }
            return lstRemove;
        }

        /// <summary>
        /// 设置单据状态，有些单据需要开启后继流程功能
        /// 重写逻辑不用，因为需要移除的全是行，而不是单据
        /// </summary>
        /// <param name="kvp">移除的集合</param>
        /// <returns>返回操作结果集</returns>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            IOperationResult result = new OperationResult();
            // An empty removal list returns an empty result without loading or saving anything.
            if (kvp.IsEmpty()) return result;
            List<object> lstBillId = new List<object>();
            List<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstBillChanged = new List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();
            List<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstBillSave = new List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();    //存在生产订单所有行已经调整，需要进行删除的单据

            var lstBillIdArray = kvp.Select(p => p.Key).Distinct().ToArray();
            // Orders are loaded again by id, so entries are removed from freshly loaded data and
            // not from the edit views.
            lstBillChanged = AppServiceContext.ViewService.Load(this._context, lstBillIdArray, this.billMetaData.BusinessInfo.GetDynamicObjectType()).ToList();
            foreach (var dybill in lstBillChanged)
            {
                long billId = dybill.GetDynamicValue<long>("Id", 0);
                // Pair keys and values are objects holding boxed ids, so both are converted to
                // long before comparing.
                var lstRemove = kvp.Where(p => Convert.ToInt64(p.Key) == billId).Select(d => Convert.ToInt64(d.Value)).ToList();
                var lstOrderEntry = dybill["TreeEntity"] as DynamicObjectCollection;
                var lstCur = lstOrderEntry.Where(p => lstRemove.Contains(p.GetDynamicValue<long>("Id", 0))).ToList();
                foreach (var row in lstCur) lstOrderEntry.Remove(row);
                //所有行删除的单据，需要整单进行删除
                if (lstOrderEntry.IsEmpty())
                {
                    // An order whose every entry was removed, e.g. entries 5 and 6 both listed, is
                    // deleted whole instead of being saved empty.
                    lstBillId.Add(billId);
                }
                else       //进行单据提交
                {
                    lstBillSave.Add(dybill);
                }
            }

            if (!lstBillId.IsEmpty())
            {
                // All emptied orders are deleted in one call, and its validation errors are
                // collected into the result.
                var resultDelete = AppServiceContext.DeleteService.Delete(this._context,
                    this.billMetaData.BusinessInfo, lstBillId.ToArray(), null, "");
                result.ValidationErrors.AddRange(resultDelete.ValidationErrors);
            }

            // Remaining orders are saved only if the deletion reported no validation errors.
            if (result.ValidationErrors.IsEmpty() && !lstBillSave.IsEmpty())
            {
                var resultSave = SaveTargetBill(lstBillSave, this.BillFormId);
                result.ValidationErrors.AddRange(resultSave.ValidationErrors);
            }
            return result;
        }
    }
}
