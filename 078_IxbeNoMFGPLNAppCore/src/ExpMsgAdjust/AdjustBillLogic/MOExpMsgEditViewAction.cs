/*
 * Applies exception-message adjustments to production orders. GetBillAdjustRow narrows the base
 * class's adjustment rows to bills whose status and bill type still allow editing. EditBillData
 * writes suggested quantities and plan dates into edit views keyed by bill ID string, using
 * GetUnitRate to convert base quantities into each entry's unit. SetBillStatus takes (BillId,
 * BillEId) pairs of the same shape that EditBillData returns, strips those entries, then deletes
 * emptied bills and saves the rest. The methods share only the context, the bill metadata and the
 * composite key format.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using IxbeNo.Core.BD;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// Bound to the production order form group through the base constructor; billMetaData,
    /// _context, SaveTargetBill and BillFormId all come from the base class.
    /// </summary>
    public class MOExpMsgEditViewAction : AbstractExpMsgAdjToEditView
    {
        /// <summary>
        /// Key such as "1001_10_12" (material master ID, base unit ID, unit ID); GetUnitRate builds
        /// the keys sent to GetUnitConvertRates and EditBillData rebuilds them for lookup, so both
        /// must format identically or the lookup throws.
        /// </summary>
        private string keyStringFormat = "{0}_{1}_{2}";//物料ID_基本单位ID_单位ID
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ctx">上下文</param>
        public MOExpMsgEditViewAction(Context ctx) 
            : base(ctx, PLNModelGroupConst.PRD_MO)
        {
        }
        /// <summary>
        /// 获取表体数据
        /// </summary>
        /// <param name="adjEntryData">例外信息主表字段:BillId</param>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            List<DynamicObject> billData = new List<DynamicObject>();
            // Nothing is loaded when the base class finds no rows.
            var lstAdjData = base.GetBillAdjustRow(adjEntryData);
            if (ListUtils.IsEmpty(lstAdjData))
            {
                return billData;
            }
            //获取参数设置中指定的工单业务类型
            List<SimpleBillType> lstBillType = AppServiceContext.BusinessDataService
                 .GetBillTypeInfos(this._context, PLNModelGroupConst.PRD_MO, "ProductType", "2", "MoBillTypeParaSetting");
            // Only document status and bill type are loaded, since the filter needs nothing else.
            BusinessInfo billInfo = this.billMetaData
                .BusinessInfo
                .GetSubBusinessInfo(new List<string>() { PLNCommonConst_Str.FDOCUMENTSTATUS, PLNWorkBenchConst.FBILLTYPE});
            // Distinct so a bill with several adjusted rows is loaded once.
            Object[] billIds = lstAdjData.Select(p => p[PLNWorkBenchConst.BILLID]).Distinct().ToArray();
            DynamicObject[] bills = AppServiceContext.ViewService.Load(this._context, billIds, billInfo.GetDynamicObjectType());
            var lstBills = bills.ToDictionary(p => p.GetDynamicValue<long>("Id"));
            foreach (var item in lstAdjData)//筛选符合条件的数据
            {
                DynamicObject bill = null;
                long billId = item.GetDynamicValue<long>(PLNWorkBenchConst.BILLID);
                // Each row's bill must be among the loaded ones; a bill ID that failed to load
                // makes this indexer throw.
                bill = lstBills[billId];
                string billTypeId = bill.GetDynamicValue<string>("BillType_Id");
                //单据状态不为C且单据类型不在参数设置的业务类型中
                if (!bill.GetDynamicValue<string>(PLNCommonConst_Str.PROPERTYNAME_DOCUMENTSTATUS).EqualsIgnoreCase(PLNCommonConst_Str.PROPERTYNAME_DOCUMENTSTATUS_C) && !lstBillType.Any(p => p.Id.EqualsIgnoreCase(billTypeId)))
                {
                    // Kept only when status is not C and the type is unlisted: status A with an
                    // unlisted type is kept, while status C is dropped whatever its type.
                    billData.Add(item);
                }
            }
            return billData;
        }
        /// <summary>
        /// 表单视图数据赋值
        /// </summary>
        /// <param name="lstAjdRows">调整行数据</param>
        /// <param name="lstBillEditView">单据ID-编辑视图对象</param>
        /// <param name="lstNeedSaveData">需要保存的数据</param>
        public override List<KeyValuePair<Object, Object>> EditBillData(List<DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView, List<DynamicObject> lstNeedSaveData)
        {
            // Collects (BillId, BillEId) for rows with zero suggested quantity, which are returned
            // untouched.
            List<KeyValuePair<Object, Object>> dataVersioUnchanged = new List<KeyValuePair<Object, Object>>();
            // Every row in lstAjdRows needs a view under its bill ID string, or the indexer below
            // throws.
            if (ListUtils.IsEmpty(lstBillEditView))
            {
                return dataVersioUnchanged;
            }
            foreach (var item in lstAjdRows)
            {
                long billId = item.GetDynamicValue<long>(PLNWorkBenchConst.BILLID);
                var editView = lstBillEditView[billId.ToString()];
                var model = editView.Model.DataObject;
                var fbBillView = editView as IBillViewService;
                var treeEntity = model[PLNCommonConst_Str.ENTRYNAME_TREEENTITY] as DynamicObjectCollection;
                // Entry lookup and unit rates are rebuilt for each row, and the rates cover every
                // entry of the bill, not just this row.
                var dicEntryData = treeEntity
                    .ToDictionary(p => p.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_ID));
                Dictionary<string, UnitConvert> unitRates = this.GetUnitRate(treeEntity
                    .ToList());
                decimal baseSuggestQty = item.GetDynamicValue<decimal>(PLNExpMsgAdjustLISTConst.BASESUGGESTQTY);
                long billEId = item.GetDynamicValue<long>(PLNWorkBenchConst.BILLEID);
                //生产订单分录信息
                DynamicObject entryRow = dicEntryData[billEId];
                // Zero means nothing is written; the pair is returned so the caller can refresh
                // the view and release its lock.
                if (baseSuggestQty == decimal.Zero)
                {
                    //放行的话得刷新界面清除锁
                    dataVersioUnchanged.Add(new KeyValuePair<Object, Object>(billId, billEId));
                }
                else
                {
                    //单据更改为保存,用于刷新单据版本号
                    if (!lstNeedSaveData.Contains(model))
                    {
                        lstNeedSaveData.Add(model);
                    }
                    //根据基本单位及单位查询出汇率,转换数量
                    var material = item.GetDynamicValue<DynamicObject>(PLNWorkBenchConst.MATERIALID);
                    long materialMasterId = material.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_MSTERID);
                    long baseUnitId = entryRow.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_BASEUNITID_ID);
                    long unitId = entryRow.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_UNITID_ID);
                    string key = string.Format(keyStringFormat, materialMasterId, baseUnitId, unitId);
                    // Key uses the row's material master ID with the entry's own units, so the
                    // rate matches the entry's unit.
                    UnitConvert rate = unitRates[key];
                    // UpdateValue addresses entry rows by position, not by ID.
                    int rowIndex = treeEntity.IndexOf(entryRow);
                    decimal oldQty = item.GetDynamicValue<decimal>(PLNWorkBenchConst.BASEBUSINESSQTY);
                    // The suggested quantity is in the base unit and is converted to the entry's
                    // unit here, even when it is not written below.
                    decimal convertQty = rate.ConvertQty(baseSuggestQty, "");
                    //大于0且变动时刷新数量(此时转换后数量只差在小数位四舍五入等因素引起的误差,只要数量不为0一定会执行互转方法)
                    if (baseSuggestQty > decimal.Zero && oldQty != baseSuggestQty)
                    {
                        // Quantity goes through the view's UpdateValue, while the finish date
                        // below is set directly on the entry data.
                        fbBillView.UpdateValue(PLNWorkBenchConst.FQTY, rowIndex, convertQty);
                    }
                    //刷新计划时间
                    DateTime adjStartDate = item.GetDynamicValue<DateTime>(PLNExpMsgAdjustLISTConst.ADJPLANSTARTDATE);
                    // MinValue marks an empty adjusted start date; then neither date is touched,
                    // even if a finish date was adjusted.
                    if (!adjStartDate.Equals(DateTime.MinValue))//实际字段不为空时才刷新
                    {
                        DateTime oldStartDate = item.GetDynamicValue<DateTime>("PlanStartDate");
                        DateTime adjFinishDate = item.GetDynamicValue<DateTime>(PLNExpMsgAdjustLISTConst.ADJPLANFINISHDATE);
                        DateTime OldFinishDate = item.GetDynamicValue<DateTime>("PlanFinishDate");
                        // A change to either date writes both.
                        if (adjStartDate != oldStartDate || adjFinishDate != OldFinishDate)
                        {
                            fbBillView.UpdateValue("FPlanStartDate", rowIndex, adjStartDate);
                            entryRow["PlanFinishDate"] = adjFinishDate;
                        }
                    }
                }
            }
            return dataVersioUnchanged;
        }

        /// <summary>
        /// 获取物料ID、单位ID,基本单位ID转换率
        /// </summary>
        /// <param name="lstEntryData">生产订单行集合</param>
        /// <returns>物料ID_基本单位ID_单位ID-转换率</returns>
        public Dictionary<String, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData)
        {
            // Empty input returns an empty dictionary without calling the service.
            Dictionary<String, UnitConvert> dicMatUnit = new Dictionary<String, UnitConvert>();
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return dicMatUnit;
            }//获取物料ID、单位ID,基本单位ID
            List<String> lstMatUnitIds = new List<string>();
            foreach (var item in lstEntryData)
            {
                var matObj = item.GetDynamicValue<DynamicObject>(PLNCommonConst_Str.PROPERTYNAME_MATERIALID);
                var matMasterId = matObj.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_MSTERID);
                var baseUnitId = item.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_BASEUNITID_ID);
                var unitId = item.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_UNITID_ID);
                string matUnitId = string.Format(keyStringFormat, matMasterId, baseUnitId, unitId);
                // Each combination is requested once even when several entries share it.
                if (!lstMatUnitIds.Contains(matUnitId))
                {
                    lstMatUnitIds.Add(matUnitId);
                }
            }
            // The service result replaces the empty dictionary; its keys are expected to match the
            // requested format strings.
            dicMatUnit = AppServiceContext.CommonService.GetUnitConvertRates(this._context, lstMatUnitIds);
            return dicMatUnit;
        }

        /// <summary>
        /// 删除已处理的分录,如果工单全部分录都被删除就要删除这个工单,否则保存工单
        /// 并将错误信息进行返回
        /// </summary>
        /// <param name="kvp">单据ID,分录IDkey:BillId,Value:BillEID</param>
        public override IOperationResult SetBillStatus(List<KeyValuePair<Object, Object>> kvp)
        {
            // No pairs means an empty result with no loads, deletes or saves.
            IOperationResult result = new OperationResult();
            if (ListUtils.IsEmpty(kvp))
            {
                return result;
            }
            List<Object> lstDelBillIds = new List<object>();
            List<DynamicObject> lstDelCheck = new List<DynamicObject>();
            List<DynamicObject> lstSaveBill = new List<DynamicObject>();
            List<DynamicObject> lstSaveResultEntity = new List<DynamicObject>();
            Object[] billIds = kvp.Select(p => p.Key).Distinct().ToArray();
            // Full bills are loaded here because the remaining ones are saved whole.
            lstDelCheck = AppServiceContext.ViewService.Load(this._context, billIds, this.billMetaData.BusinessInfo.GetDynamicObjectType()).ToList();
            foreach (var item in lstDelCheck)
            {
                long billId = item.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_ID);
                // Keys and values both pass through Convert.ToInt64, so boxed longs, ints or
                // numeric strings all match the loaded ID.
                List<long> lstRemove = kvp.Where(p => Convert.ToInt64(p.Key) == billId).Select(d => Convert.ToInt64(d.Value)).ToList();
                var treeEntity = item[PLNCommonConst_Str.ENTRYNAME_TREEENTITY] as DynamicObjectCollection;
                //需要删除的行
                var lstDel = treeEntity.Where(p => lstRemove.Contains(p.GetDynamicValue<long>(PLNCommonConst_Str.PROPERTYNAME_ID)))
                    .ToList();
                foreach (var del in lstDel)
                {
                    //删除需要删除的分录
                    treeEntity.Remove(del);
                }
                // A bill left with no entries is deleted instead of saved.
                if (ListUtils.IsEmpty(treeEntity))//如果没有分录了,就把这个单据删除了
                {
                    lstDelBillIds.Add(billId);
                }
                else
                {
                    lstSaveResultEntity.Add(item);
                }
            }
            if (!ListUtils.IsEmpty(lstDelBillIds))//如果没有要删除的数据就不进行删除操作
            {
                //删除数据
                var delResult = AppServiceContext.DeleteService.Delete(this._context, this.billMetaData.BusinessInfo, lstDelBillIds.ToArray(), null, "");
                result.MergeResult(delResult);
            }
            // Saving runs only if no validation errors exist so far, so a delete error skips every
            // save.
            if (ListUtils.IsEmpty(result.ValidationErrors) && !ListUtils.IsEmpty(lstSaveResultEntity))
            {
                var saveResult = this.SaveTargetBill(lstSaveResultEntity, this.BillFormId);
                result.MergeResult(saveResult);
            }
            //如果有发生错误,只返回没有发生错误的单据
            if (!ListUtils.IsEmpty(result.ValidationErrors))
            {
                // Error bills are matched by comparing BillPKID with the string form of each bill
                // ID.
                var changeIds = result.ValidationErrors.Select(p => p.BillPKID).ToList();//发生错误的数据
                foreach (var item in lstDelCheck)
                {
                    var billPkid = item[PLNCommonConst_Str.PROPERTYNAME_ID].ToString();
                    if (!changeIds.Contains(billPkid))
                    {
                        lstSaveBill.Add(item);
                    }
                }
            }
            else
            {
                // With no errors, every loaded bill, deleted ones included, is reported as
                // successful.
                lstSaveBill.AddRange(lstDelCheck);
            }
            // Success entities are the in-memory bills with handled entries already removed.
            result.SuccessDataEnity = lstSaveBill;
            return result;
        }
    }
}
