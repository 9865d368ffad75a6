/*
 * Updates the ticked rows of the FEntity grid from a list of ReturnPickMtrlParam results, and adds
 * or removes child rows in that grid. Rows with RowType "1" are parents and rows with RowType "2"
 * are children. A child carries its parent's RowId, which is how the refresh pairs children with
 * parents and how deletion finds them. RefreshViewPickMtrlData first fetches unit conversion rates
 * through GetUnitRate. It then adds the results' base quantities to parent rows and subtracts them
 * from matching child rows. Finally it recalculates each parent's children and redraws the grid
 * once.
 */
#region Using directives

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.SFC.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SFC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.List;

#endregion

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        #region  刷新
        /// <summary>
        /// Expects the dictionary to hold the results under the key "PickMtrl". Only rows whose
        /// Check box is ticked are read or changed; unticked rows keep their values.
        /// </summary>
        private void RefreshViewPickMtrlData(Dictionary<string, object> backPickMtrlDatas)
        {
            #region 影响引用和缓存

            var entryDataObjs = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity")?.Where(x => x.GetDynamicValue<bool>("Check"))?.ToList();

            object backPickMtrlData = null;
            backPickMtrlDatas.TryGetValue("PickMtrl", out backPickMtrlData);

            // The value stored under "PickMtrl" must be a List<ReturnPickMtrlParam>, or the cast
            // fails; a missing key gives null here.
            var backPickMtrls = (List<ReturnPickMtrlParam>)backPickMtrlData;

            Dictionary<string, IGrouping<string, ReturnPickMtrlParam>> dicPickMtrlGroup = new Dictionary<string, IGrouping<string, ReturnPickMtrlParam>>();
            Dictionary<long, IGrouping<long, ReturnPickMtrlParam>> dicPickMtrlGroupByPPBOMEntryId = new Dictionary<long, IGrouping<long, ReturnPickMtrlParam>>();
            if (!backPickMtrls.IsEmpty())
            {
                // Builds two indexes over the same results. Parents look results up by
                // pickMtrlRowId, matched to the parent's RowId; children look them up by
                // ppbomEntryId, matched to PPBOMEntryId. GroupBy makes each key unique, so
                // ToDictionary cannot meet a duplicate key.
                dicPickMtrlGroup = backPickMtrls.GroupBy(x => x.pickMtrlRowId).ToDictionary(x => x.Key, x => x);
                dicPickMtrlGroupByPPBOMEntryId = backPickMtrls.GroupBy(x => x.ppbomEntryId).ToDictionary(x => x.Key, x => x);
            }


            var lstCovDatas = entryDataObjs.ToList();
            // Rates are fetched once for all ticked rows, keyed "item_baseUnit_unit", before
            // either loop reads them.
            var dicUnitRate = this.GetUnitRate(this.Context, lstCovDatas);

            var parentDyns = entryDataObjs.Where(x => x.GetDynamicValue<string>("RowType") == "1")?.ToList();
            var childDyns = entryDataObjs.Where(x => x.GetDynamicValue<string>("RowType") == "2")?.ToList();

            foreach (var parentDyn in parentDyns)
            {
                // 使用工单加工
                var parentRowId = parentDyn.GetDynamicValue<string>("RowId");

                var itemId = parentDyn.GetDynamicValue<long>("MasterId");

                var unitId = parentDyn.GetDynamicValue<long>("UnitID_Id");

                var baseUnitId = parentDyn.GetDynamicValue<long>("BaseUnitID_Id");

                var inStockType = parentDyn.GetDynamicValue<string>("InStockType");

                IGrouping<string, ReturnPickMtrlParam> pickMtrlEntryItem = null;
                dicPickMtrlGroup.TryGetValue(parentRowId, out pickMtrlEntryItem);

                var convertKey = $"{itemId}_{baseUnitId}_{unitId}";
                // The indexer needs this key to be among the rates GetUnitRate returned. Here
                // convert turns a base-unit quantity into the quantity written to the
                // business-unit field.
                var convert = dicUnitRate[convertKey];

                // 1. 计算已领取数量  父项
                decimal qty = 0;
                if (!pickMtrlEntryItem.IsEmpty())
                {
                    // All results sharing this parent's RowId are summed in base units.
                    qty = pickMtrlEntryItem.Sum(x => x.baseActualQty);
                }

                // 需求数量
                var reqQty = parentDyn.GetDynamicValue<decimal>("Qty");
                var baseReqQty = parentDyn.GetDynamicValue<decimal>("BaseQty");
                var yePickQty = parentDyn.GetDynamicValue<decimal>("YetPickOrNoPickQty");
                var baseYePickQty = parentDyn.GetDynamicValue<decimal>("BaseYetPickOrNoPickQty");
                // Example: BaseYetPickOrNoPickQty 10 and results summing to 5 give 15; with
                // BaseQty 20, the base unpicked quantity below becomes 5.
                parentDyn.SetDynamicObjectItemValue("BaseYetPickOrNoPickQty", baseYePickQty + qty);
                parentDyn.SetDynamicObjectItemValue("YetPickOrNoPickQty", yePickQty + convert.ConvertQty(qty));
                // 未领取数量 = 需求数量 - 已领取
                var unPickQty = reqQty - parentDyn.GetDynamicValue<decimal>("YetPickOrNoPickQty");
                // Both unpicked quantities read back the yet-picked fields just updated, so they
                // already include this refresh's results.
                var baseUnPickQty = baseReqQty - parentDyn.GetDynamicValue<decimal>("BaseYetPickOrNoPickQty");
                // Only parents with InStockType "1" get PickQty and BasePickQty overwritten; other
                // parents keep the values they had.
                if (inStockType.Equals("1"))
                {
                    //修改数量
                    //领料数量=需求数量 - 已领取，
                    //基本单位领料数量=基本需求数量 - 已领取
                    parentDyn.SetDynamicObjectItemValue("PickQty", unPickQty);
                    parentDyn.SetDynamicObjectItemValue("BasePickQty", baseUnPickQty);
                }

                var yeInQty = parentDyn.GetDynamicValue<decimal>("YetStockInQty");
                var baseYeInQty = parentDyn.GetDynamicValue<decimal>("BaseYetStockInQty");
                // Unlike the pick quantities, this remaining quantity is based on YetStockInQty,
                // which the results do not change here.
                parentDyn.SetDynamicObjectItemValue("InStockOrPickMtrlQty", reqQty - yeInQty);
                parentDyn.SetDynamicObjectItemValue("BaseInStockOrPickMtrlQty", baseReqQty - baseYeInQty);
            }

            foreach (var childDyn in childDyns)
            {
                // 子项明细

                // 使用工单加工
                var rowId = childDyn.GetDynamicValue<string>("RowId");
                var parentId = childDyn.GetDynamicValue<string>("ParentRowId");

                var selectMtrlId = childDyn.GetDynamicValue<long>("PPBOMEntryId");

                var itemId = childDyn.GetDynamicValue<long>("MasterId");

                var unitId = childDyn.GetDynamicValue<long>("UnitID_Id");

                var baseUnitId = childDyn.GetDynamicValue<long>("BaseUnitID_Id");

                IGrouping<long, ReturnPickMtrlParam> pickMtrlEntryItem = null;
                // Children are matched by PPBOMEntryId, not by RowId. The match is then narrowed
                // to the result whose pickMtrlRowId equals the child's ParentRowId.
                dicPickMtrlGroupByPPBOMEntryId.TryGetValue(selectMtrlId, out pickMtrlEntryItem);
                if (!ObjectUtils.IsNullOrEmpty(pickMtrlEntryItem))
                {
                    #region 2021-08-04 sdbz-4121 修改父子行关系不一致的话，无法正常更新领取数量问题
                    // Only the first result for that parent is applied; other results with the
                    // same PPBOMEntryId and parent are ignored.
                    var slChildPrm = pickMtrlEntryItem.Where(o => o.pickMtrlRowId == parentId).FirstOrDefault();
                    if (slChildPrm != null)
                    {
                        //和父行一致的行的返回数据
                        var convertKey = $"{itemId}_{baseUnitId}_{unitId}";
                        var convert = dicUnitRate[convertKey];
                        //变更前的数据
                        var yePickQty = childDyn.GetDynamicValue<decimal>("YetPickOrNoPickQty");
                        var baseYePickQty = childDyn.GetDynamicValue<decimal>("BaseYetPickOrNoPickQty");
                        var yeInQty = childDyn.GetDynamicValue<decimal>("InStockOrPickMtrlQty");
                        var baseYeInQty = childDyn.GetDynamicValue<decimal>("BaseInStockOrPickMtrlQty");
                        //未领料数降为0，已领料退记为新的已领料
                        var yePickQty_Bf = childDyn.GetDynamicValue<decimal>("PickQty");
                        var basePickQty_Bf = childDyn.GetDynamicValue<decimal>("BasePickQty");
                        // Unlike the parent, which adds, the child subtracts this base quantity
                        // from its yet-picked, remaining and pick quantities.
                        var qty = slChildPrm.baseActualQty;
                        //变更后的数据 领料
                        var yePickQty_Af = baseYePickQty - qty;
                        var ba = yePickQty - convert.ConvertQty(qty);
                        //变更后的数据 入库 
                        var baseYeInQty_Af = baseYeInQty - qty;
                        var yeInQty_Af = yeInQty - convert.ConvertQty(qty);
                        //变更后的数据 库存领料
                        var basePickQty_Af = basePickQty_Bf - qty;
                        var yePickQty_Af1 = yePickQty_Bf - convert.ConvertQty(qty);

                        // Each new value is clamped at 0. Example: BaseYetPickOrNoPickQty 8 and
                        // baseActualQty 10 give -2, which is stored as 0. The business-unit fields
                        // are computed from their own earlier values, not from the clamped base
                        // values.
                        childDyn.SetDynamicObjectItemValue("BaseYetPickOrNoPickQty", yePickQty_Af < 0 ? 0 : yePickQty_Af);
                        childDyn.SetDynamicObjectItemValue("YetPickOrNoPickQty", ba < 0 ? 0 : ba);
                        childDyn.SetDynamicObjectItemValue("BaseInStockOrPickMtrlQty", baseYeInQty_Af < 0 ? 0 : baseYeInQty_Af);
                        childDyn.SetDynamicObjectItemValue("InStockOrPickMtrlQty", yeInQty_Af < 0 ? 0 : yeInQty_Af);
                        //替代类型计算
                        childDyn.SetDynamicObjectItemValue("BasePickQty", basePickQty_Af < 0 ? 0 : basePickQty_Af);
                        childDyn.SetDynamicObjectItemValue("PickQty", yePickQty_Af1 < 0 ? 0 : yePickQty_Af1);
                    }
                    #endregion
                }
            }

            #endregion

            // Groups ticked child rows by their RowId, which equals the parent's RowId, so each
            // parent can find its children. Unticked children are left out.
            var entryDataObjsDic = entryDataObjs.Where(x => x.GetDynamicValue<string>("RowType") == "2").GroupBy(x => x.GetDynamicValue<string>("RowId")).ToDictionary(x => x.Key, x => x);
            // 子项分录
            foreach (var parentDyn in parentDyns)
            {
                // 使用工单加工
                var parentRowId = parentDyn.GetDynamicValue<string>("RowId");

                IGrouping<string, DynamicObject> chidItems = null;
                entryDataObjsDic.TryGetValue(parentRowId, out chidItems);
                if (chidItems != null)
                {
                    var childItems = chidItems.ToList();

                    // Runs after both loops, so it sees the parent and child quantities already
                    // updated.
                    SetCalculatePickMtrlQty(parentDyn, childItems);

                    // 转换业务数量
                    ConverToBusinQty(dicUnitRate, childItems);
                }

            }

            // Redraws the grid once, so all the field changes above appear together.
            this.View.UpdateView("FEntity");

        }

        /// <summary>
        /// Each row contributes two keys, one for each direction. For example, item 100 with base
        /// unit 1 and unit 2 gives "100_1_2" and "100_2_1". The HashSet drops repeats from rows
        /// with the same item and units, so the service receives each key once.
        /// </summary>
        private Dictionary<string, UnitConvert> GetUnitRate(Context ctx, List<DynamicObject> lstCovDatas)
        {
            Dictionary<string, UnitConvert> rst = new Dictionary<string, UnitConvert>();

            // An empty row list returns an empty dictionary without calling the service.
            if (lstCovDatas.IsEmpty())
            {
                return rst;
            }

            var convertKey = "{0}_{1}_{2}";
            HashSet<string> convertKeys = new HashSet<string>();

            foreach (var x in lstCovDatas)
            {
                var itemId = x.GetDynamicValue<long>("MasterId");

                var baseUnitId = x.GetDynamicValue<long>("BaseUnitID_Id");

                var unitId = x.GetDynamicValue<long>("UnitID_Id");

                var convKeyRst = string.Format(convertKey, itemId, baseUnitId, unitId);
                convertKeys.Add(convKeyRst);

                var convKeyTransRst = string.Format(convertKey, itemId, unitId, baseUnitId);
                convertKeys.Add(convKeyTransRst);
            }

            if (!convertKeys.IsEmpty())
            {
                //先匹配，匹配不到，再转换
                rst = MFGServiceHelper.GetUnitConvertRates(ctx, convertKeys.ToList());
            }

            return rst;
        }

        #region 材料分析插入入库选项行
        /// <summary>
        /// Inserts an empty child row directly under the current row. This happens only when that
        /// row is a parent with InStockType "1" and a MoEntryStatus other than "6"; otherwise
        /// nothing changes and no message is shown.
        /// </summary>
        private void PickMtrlInsertNewEntry()
        {
            var entityEntry = this.View.BusinessInfo.GetEntryEntity("FEntity");
            int rowIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
            // -1 means there is no current row, so there is nowhere to insert.
            if (rowIndex == -1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("生产订单表体明细存在入库时，允许【插入行】操作", "0151515151805000013099", SubSystemType.MFG, new object[0]));
                return;
            }

            var entityDatas = this.View.Model.GetEntityDataObject(entityEntry);

            var currRowEntityData = entityDatas[rowIndex];
            var currRowType = currRowEntityData.GetDynamicValue<string>("RowType");
            var currInStockType = currRowEntityData.GetDynamicValue<string>("InStockType");
            var moEntryStatus = currRowEntityData.GetDynamicValue<string>("MoEntryStatus");

            if (currRowType.Equals("1") && currInStockType.Equals("1") && !moEntryStatus.Equals("6"))
            {
                string rowId = currRowEntityData.GetDynamicValue<string>("RowId");

                var newEntityRow = new DynamicObject(entityEntry.DynamicObjectType);

                // Sharing the parent's RowId ties the new child to its parent for both refresh and
                // deletion.
                newEntityRow.SetDynamicObjectItemValue("RowId", rowId);
                newEntityRow.SetDynamicObjectItemValue("RowType", 2);

                // Places the child just below the parent, inside the contiguous block of rows that
                // deletion scans.
                rowIndex++;

                this.View.Model.CreateNewEntryRow(entityEntry, rowIndex, newEntityRow);
                View.UpdateView("FEntity");
                SetRowTypeCellTextAlign();
            }
        }
        #endregion

        #region 材料分析，删除入库选项行
        /// <summary>
        /// Deletes every ticked row. For a ticked parent, it also deletes the rows directly after
        /// it that share its RowId. The scan stops at the first row with a different RowId, so
        /// children must sit together under their parent.
        /// </summary>
        private void PickMtrlDeleteEntry()
        {
            var entityEntry = this.View.BusinessInfo.GetEntryEntity("FEntity");
            var entityDatas = this.View.Model.GetEntityDataObject(entityEntry);

            // Positions come from IndexOf on the row objects, so each one is the ticked row's
            // current place in the collection.
            var checkEntryIds = entityDatas.Where(x => x.GetDynamicValue<bool>("Check"))?.ToList();


            var lstRowIndex = new List<int>();
            foreach (var x in checkEntryIds)
            {
                var rowIndex = entityDatas.IndexOf(x);
                lstRowIndex.Add(rowIndex);
            }

            if (lstRowIndex.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("未选择任何子项明细分录！", "015078000018902", SubSystemType.MFG, new object[0]));
                return;
            }

            var backRowIndexs = new List<int>();

            var lstDelete = new List<DynamicObject>();

            // backRowIndexs is not reset for each ticked row, so it grows across iterations.
            // Distinct and the Contains check keep each row in lstDelete only once.
            foreach (var x in lstRowIndex)
            {
                backRowIndexs.Add(x);
                var rowType = MFGBillUtil.GetValue<string>(this.View.Model, "FRowType", x);
                if (rowType.Equals("1"))
                {
                    // 把子项也删除
                    var rowId = MFGBillUtil.GetValue<string>(this.View.Model, "FROWID", x);

                    // Example: a parent at index 3 with RowId A, rows 4 and 5 with A, and row 6
                    // with B add 4 and 5, then the scan stops.
                    for (int i = x + 1; i < entityDatas.Count; i++)
                    {
                        var itemRowId = entityDatas[i].GetDynamicValue<string>("RowId");
                        if (itemRowId != rowId)
                        {
                            break;
                        }
                        backRowIndexs.Add(i);
                    }
                }

                backRowIndexs = backRowIndexs.Distinct().ToList();


                foreach (var y in backRowIndexs)
                {
                    if (!lstDelete.Contains(entityDatas[y]))
                    {
                        lstDelete.Add(entityDatas[y]);
                    }
                }

            }

            // Works from the end of lstDelete backwards and finds each row by object at the moment
            // it is deleted, instead of reusing the indices gathered earlier.
            for (int i = lstDelete.Count - 1; i >= 0; i--)
            {
                View.Model.DeleteEntryRow("FEntity", entityDatas.IndexOf(lstDelete[i]));
            }

            View.UpdateView("FEntity");
            // Called after the deletions and the redraw, so both act on the rows that remain.
            LockEntity();
            SetRowTypeCellTextAlign();
        }
        #endregion
        #endregion
    }
}
