/*
 * Recalculates and matches pick-material rows beneath production stock-in rows in the shared entry
 * grid "FEntity". In that grid, stock-in rows (RowType 1) and their pick rows (RowType 2) are tied
 * by a common RowId. AutoMatchPickMtrl replaces the old pick rows of the checked stock-in rows
 * with fresh matches from the service, lets SetCalculatePickMtrlQty split the quantities, converts
 * them with ConverToBusinQty and inserts them under their stock-in row. SetRefreshPickMtrlQty
 * repeats the split for one edited row. Unit conversions are looked up by "material_unit_unit"
 * strings in the dictionary returned by GetUnitRate. The two Start…NetworkCtrl methods gather
 * distinct order, report and material-list ids from the grid, start network control for them and
 * append the results to the shared networkCtrlResults field.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Const;

using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 重新计算领料行剩余数量
        /// <param name="e">数据变化参数，e.Row为所在行索引</param>
        /// </summary>
        private void SetRefreshPickMtrlQty(DataChangedEventArgs e)
        {
            // e.Row indexes the FEntity grid, so this is the row whose value just changed. Its
            // RowId links it to its pick rows, and its InStockType decides whether anything is
            // recalculated at all.
            DynamicObject dySelectedEntry = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), e.Row);
            string rowId = dySelectedEntry.GetDynamicValue<string>("RowId",null);
            string inStockType = dySelectedEntry.GetDynamicValue<string>("InStockType",null);
            //1-生产入库   2-无入库
            if("1".Equals(inStockType))//生产入库
            { 
                //单据体面板用料清单集合
                var dyMoDirects = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity",null);
                 //领料行集合
                List<DynamicObject> dyPickMtrls = dyMoDirects.Where(x => x.GetDynamicValue<string>("RowId",null) == rowId
                && x.GetDynamicValue<string>("RowType",null).Equals("2")).ToList();
                //入库行没有领料行明细时不执行重新计算
                if (ListUtils.IsEmpty(dyPickMtrls))
                {
                    // With no pick rows there is nothing to redistribute, so PickQty on the
                    // stock-in row is also left as it was.
                    return;
                }
                //匹配该入库行和所有领料行件-转换率
                Dictionary<string, UnitConvert> dicUnitRate = GetUnitRate(this.Context, new List<DynamicObject>() { dySelectedEntry }.Concat(dyPickMtrls).ToList());
                // 获取主表物料相关信息并重新计算  
                long materialId = dySelectedEntry.GetDynamicValue<long>("MasterId", 0);//直送物料Id
                long unitId = dySelectedEntry.GetDynamicValue<long>("UnitID_Id", 0);
                long BaseUnitId = dySelectedEntry.GetDynamicValue<long>("BaseUnitID_Id", 0);
                // The two keys differ only in unit order. key2 takes the row's own unit into the
                // base unit, and key1 takes base quantities back into the row's unit. When a key
                // is absent from the dictionary, the quantity passes through unchanged.
                string key1 = $"{materialId}_{BaseUnitId}_{unitId}";//物料+基本计量单位+辅助计量单位/父属性
                string key2 = $"{materialId}_{unitId}_{BaseUnitId}";//物料+辅助计量单位+基本计量单位/子属性
                // The quantity entered on the stock-in row is in the row's own unit, so it is
                // brought to base units through key2 before it is combined with the base-unit
                // running totals.
                decimal qty = dySelectedEntry.GetDynamicValue<decimal>("InStockOrPickMtrlQty", 0);
                decimal baseQty = dicUnitRate.ContainsKey(key2) ? dicUnitRate[key2].ConvertQty(qty) : qty;//换算后入库量
                //需要数量-bom基本单位
                decimal qty1 = dySelectedEntry.GetDynamicValue<decimal>("Qty", 0);//直送数量
                decimal baseQty1 = dySelectedEntry.GetDynamicValue<decimal>("BaseQty", 0);//直送数量-基本单位
                decimal yetStockQty = dySelectedEntry.GetDynamicValue<decimal>("YetStockInQty", 0); //入库量-选择的单位
                decimal baseYetStockQty = dySelectedEntry.GetDynamicValue<decimal>("BaseYetStockInQty", 0); //入库量-父单位
                decimal yetPickQty = dySelectedEntry.GetDynamicValue<decimal>("YetPickOrNoPickQty", 0);// 已领量-选择的单位
                decimal baseYetPickQty = dySelectedEntry.GetDynamicValue<decimal>("BaseYetPickOrNoPickQty", 0); // 已领量-父单位
                //剩余可领量-父单位
                decimal baseRemainQty = baseYetStockQty + baseQty - baseYetPickQty;
                //通过父属性换算回去解决向上换算精度丢失问题
                decimal remainQty = dicUnitRate.ContainsKey(key1) ? dicUnitRate[key1].ConvertQty(baseRemainQty) : baseRemainQty;
                // 更新当前行的领用量数据
                dySelectedEntry.SetDynamicObjectItemValue("PickQty", remainQty);
                // Both remaining figures are stored on the stock-in row before the split. For
                // example, 10 already stocked in plus 5 entered minus 8 already picked, all in
                // base units, gives BasePickQty 7, while PickQty is 7 converted through key1.
                dySelectedEntry.SetDynamicObjectItemValue("BasePickQty", baseRemainQty);
                // 计算并设置子行领料量（与自动匹配逻辑一致）
                SetCalculatePickMtrlQty(dySelectedEntry, dyPickMtrls);
                // 单位转换并同步到视图（单位转换）
                ConverToBusinQty(dicUnitRate, dyPickMtrls);
                // The rows are changed on their data objects directly, so the grid is redrawn only
                // after SetCalculatePickMtrlQty and ConverToBusinQty have both run. Focus then
                // returns to the edited row, and locking and cell styling are reapplied to the
                // redrawn grid.
                View.UpdateView("FEntity");
                // 设置焦点到基本数量列
                View.SetEntityFocusRow("FEntity", e.Row);
                LockEntity();
                //领料行领料单位字段，领料行基本数量字段背景色设置为灰白色
                SetRowTypeCellTextAlign();
            }
        }

        /// <summary>
        /// 自动匹配领用行
        /// </summary>
        /// 
        private void AutoMatchPickMtrl()
        {
            var dynamicObject = this.View.Model.DataObject;
            var entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            var dyMoDirects = this.View.Model.GetEntityDataObject(entryEntity);
            // The PPBOMEntryIds of every row now in the grid, with repeats removed, are passed to
            // the service as viewPPBOMEntryIds together with the whole form data.
            List<long> lstViewPPBOMEntryId = dyMoDirects.Select(x => x.GetDynamicValue<long>("PPBOMEntryId", 0)).Distinct().ToList();
            // If the grid is empty, the user is told to refresh and nothing is queried.
            if (ListUtils.IsEmpty(dyMoDirects))
            {
                //提示【单据体生产页签没有明细行数据,请【刷新】。】
                View.ShowMessage(ResManager.LoadKDString("单据体生产页签没有明细行数据,请【刷新】。", "0151515151805000012923", SubSystemType.MFG));
                return;
            }
            //选择的入库行
            var stockInRows = dynamicObject.GetDynamicValue<DynamicObjectCollection>("Entity").Where(x => x.GetDynamicValue<bool>("Check", false)).ToList();
            //过滤匹配的入库行
            List<DynamicObject> dyStockInSelects = stockInRows.Where(x => x.GetDynamicValue<int>("RowType", 0) == 1
                                            && x.GetDynamicValue<string>("InStockType", null).Equals("1") && !x.GetDynamicValue<string>("MoEntryStatus", null).Equals("6")).ToList();
            // dyStockInSelects keeps the checked stock-in rows (RowType 1, InStockType "1") whose
            // MoEntryStatus is not "6". Only these rows have their pick rows replaced below.
            if (ListUtils.IsEmpty(stockInRows))
            {
                // msg: 请选择需要【自动匹配】的入库行数据。
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要【自动匹配】的入库行数据。", "0151515151805000012924", SubSystemType.MFG));
                return;
            }
            // The service returns new pick-row objects, and their RowId names the stock-in row
            // each one belongs to; the grouping below relies on this.
            QueryPickParam queryParam = new QueryPickParam();
            queryParam.stockInRows = dyStockInSelects;
            queryParam.viewData = this.View.Model.DataObject;
            queryParam.viewPPBOMEntryIds = lstViewPPBOMEntryId; //PPBOMEntryId-
            queryParam.accessPickMtrl = "1";
            List<DynamicObject> dyMatchPickMtrls = MoDirectSendingServiceHelper.GetPickMtrlEntryItems(this.Context, queryParam);
            // When nothing matches, the method stops before any deletion, so the existing pick
            // rows stay in the grid unchanged.
            if (ListUtils.IsEmpty(dyMatchPickMtrls))
            {
                //提示【没有匹配到符合条件的生产用料清单】
                View.ShowMessage(ResManager.LoadKDString("未匹配到符合条件的生产用料清单。", "0151515151805000012718", SubSystemType.MFG));
                return;
            }
            // Old pick rows are grouped by RowId, and only the groups that belong to the filtered
            // stock-in rows are collected. Pick rows under unchecked or filtered-out stock-in rows
            // therefore survive.
            List<DynamicObject> dymoDirects = new List<DynamicObject>();
            //1.1.先删除非直送入库物料所对应的旧的领料行
            Dictionary<string, IGrouping<string, DynamicObject>> dicPickMtrl = dyMoDirects.Where(x => x.GetDynamicValue<string>("RowType", null) == "2").GroupBy(x => x.GetDynamicValue<string>("RowId", null)).ToDictionary(x => x.Key);
            //匹配入库行
            foreach (var stockIn in dyStockInSelects)
            {
                string rowId = stockIn.GetDynamicValue<string>("RowId", null);
                IGrouping<string, DynamicObject> pickMtrls = null;
                if (dicPickMtrl.TryGetValue(rowId, out pickMtrls))
                {
                    dymoDirects.AddRange(pickMtrls.ToList());
                }
            }
            if (!ListUtils.IsEmpty(dymoDirects))
            {
                //倒序删除避免DeleteEntryRow()的rowIndex传参改变
                for (int i = dymoDirects.Count - 1; i >= 0; i--)
                {
                    // Each row's index is looked up with IndexOf at the moment of its deletion
                    // rather than being stored in advance.
                    this.View.Model.DeleteEntryRow("FEntity", dyMoDirects.IndexOf(dymoDirects[i]));
                }
            }
            //2.加载匹配到的生产用料清单
            var moDirectMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_DirectSending", true);
            //加载动态对象
            DBServiceHelper.LoadReferenceObject(this.View.Context, dyMatchPickMtrls.ToArray(), entryEntity.DynamicObjectType);//生产页签
            Dictionary<string, IGrouping<string, DynamicObject>> dicPickMtrl2 = dyMatchPickMtrls.GroupBy(x => x.GetDynamicValue<string>("RowId", null)).ToDictionary(x => x.Key);
            //匹配入库行
            foreach (var stockIn in dyStockInSelects)
            {
                string rowId = stockIn.GetDynamicValue<string>("RowId", null);
                IGrouping<string, DynamicObject> pickMtrls = null;
                if (dicPickMtrl2.TryGetValue(rowId, out pickMtrls))
                {
                    List<DynamicObject> dyMoDirectsPickMtrls2 = pickMtrls.ToList();
                    // For each stock-in row, its quantities are first split across its new pick
                    // rows. A conversion table is then built for just those rows, and
                    // ConverToBusinQty needs that table to hold a key for every one of them.
                    SetCalculatePickMtrlQty(stockIn, dyMoDirectsPickMtrls2);
                    // 获取主表物料相关信息并重新计算  
                    Dictionary<string, UnitConvert> dicUnitRates = GetUnitRate(this.Context, dyMoDirectsPickMtrls2);
                    ConverToBusinQty(dicUnitRates, dyMoDirectsPickMtrls2);
                    // Matches go in directly below their stock-in row in service order. With the
                    // stock-in row at index 3 and two matches, the counter becomes 4 and then 5,
                    // so the matches land at 4 and 5.
                    int stockInIndex = dyMoDirects.IndexOf(stockIn);
                    foreach (var matchPickMtrl in dyMoDirectsPickMtrls2)
                    {
                        stockInIndex++;
                        this.View.Model.CreateNewEntryRow(entryEntity, stockInIndex, matchPickMtrl);
                    }
                }
            }
            // Clean-up, view refresh and locking follow all the inserts. StartPPBOMNetworkCtrl
            // runs last, so it reads the grid with the newly inserted pick rows.
            DeleteIsNullRow();//没有生产用料清单可领用，针对入库行右键屏蔽
            SetPickMtrlRowBomVersion("");
            this.View.UpdateView("FEntity");
            LockEntity();
            SetRowTypeCellTextAlign();
            StartPPBOMNetworkCtrl();
        }

        /// <summary>
        /// 启动生产订单和生产报告 网控
        /// </summary>
        private void StartMoOrMoRptNetWorkCtrl()
        {
            var prdMoMetaData = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_MO", true);
            var prdMoRptMetaData = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_MORPT", true);
            var entitys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            //需要启用网控的生产订单 key:生产订单ID value:生产订单编码 
            var moIDAndNos = new Dictionary<object, string>();
            //需要启用网控的生产订单 key:生产报告单ID value:生产报告单编码 
            var moRptIDAndNos = new Dictionary<object, string>();
            // Every row contributes its MoId, but only RowType "1" rows contribute a MoRptId. Zero
            // ids are skipped, and repeats are dropped because boxed long keys compare by value:
            // rows with MoId 101, 101 and 0 yield one entry, 101, carrying the first row's
            // MoBillNo.
            foreach (var item in entitys)
            {
                var moBillNo = item.GetDynamicValue<string>("MoBillNo");
                var moId = item.GetDynamicValue<long>("MoId");
                var rowType = item.GetDynamicValue<string>("RowType");
                var entryBillNo = item.GetDynamicValue<string>("EntryBillNo");
                var moRptId = item.GetDynamicValue<long>("MoRptId");
                if (!moIDAndNos.Keys.Contains(moId) && moId != 0)
                {
                    moIDAndNos.Add(moId, moBillNo);
                }
                if (rowType.Equals("1") && !moRptIDAndNos.Keys.Contains(moRptId) && moRptId != 0)
                {
                    moRptIDAndNos.Add(moRptId, entryBillNo);
                }
            }
            List<NetworkCtrlResult> moNetWorkCtrlResults = new List<NetworkCtrlResult>();
            List<NetworkCtrlResult> moRptNetWorkCtrlResults = new List<NetworkCtrlResult>();
            // Network control is started only for a form that has at least one id. Both result
            // lists start empty, so the merge below works when either call is skipped.
            if (!ListUtils.IsEmpty(moIDAndNos))
            {
                moNetWorkCtrlResults = MFGServiceHelper.DoStartNetworkCtrl(this.Context, prdMoMetaData.BusinessInfo, moIDAndNos);
            }
            if (!ListUtils.IsEmpty(moRptIDAndNos))
            {
                moRptNetWorkCtrlResults = MFGServiceHelper.DoStartNetworkCtrl(this.Context, prdMoRptMetaData.BusinessInfo, moRptIDAndNos);
            }
            // networkCtrlResults is a field shared with StartPPBOMNetworkCtrl. It is created on
            // first use, and each call appends to it rather than replacing it.
            if (networkCtrlResults == null)
            {
                networkCtrlResults = new List<NetworkCtrlResult>();
            }
            if (!ListUtils.IsEmpty(moNetWorkCtrlResults))
            {
                networkCtrlResults.AddRange(moNetWorkCtrlResults);
            }
            if (!ListUtils.IsEmpty(moRptNetWorkCtrlResults))
            {
                networkCtrlResults.AddRange(moRptNetWorkCtrlResults);
            }
        }

        /// <summary>
        /// 启动生产用料清单和生产订单 网控
        /// </summary>
        private void StartPPBOMNetworkCtrl()
        {
            var entitys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            var prdMoMetaData = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_MO", true);
            var ppbomMetaData = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_PPBOM", true);
            //需要启用网控的生产用料清单 key:物料清单id value:单据编码
            var ppbomIDAndNos = new Dictionary<object, string>();
            //需要启用网控的生产订单 key:生产订单ID value:生产订单编码 
            var moIDAndNos = new Dictionary<object, string>();
            // Only pick rows (RowType "2") are scanned. Their MoId is keyed to MoBillNo and their
            // PPBOMId to EntryBillNo, with zero ids and repeats skipped as in
            // StartMoOrMoRptNetWorkCtrl.
            foreach (var item in entitys)
            {
                var moBillNo = item.GetDynamicValue<string>("MoBillNo");
                var moId = item.GetDynamicValue<long>("MoId");
                var rowType = item.GetDynamicValue<string>("RowType");
                var entryBillNo = item.GetDynamicValue<string>("EntryBillNo");
                var moRptId = item.GetDynamicValue<long>("MoRptId");
                var ppbomId = item.GetDynamicValue<long>("PPBOMId");
                if (rowType.Equals("2"))
                {
                    if (!moIDAndNos.Keys.Contains(moId) && moId != 0)
                    {
                        moIDAndNos.Add(moId, moBillNo);
                    }
                    if (!ppbomIDAndNos.Keys.Contains(ppbomId) && ppbomId != 0)
                    {
                        ppbomIDAndNos.Add(ppbomId, entryBillNo);
                    }
                }
            }
            List<NetworkCtrlResult> ppbomNetWorkCtrlResults = new List<NetworkCtrlResult>();
            List<NetworkCtrlResult> moNetWorkCtrlResults = new List<NetworkCtrlResult>();
            if (!ListUtils.IsEmpty(ppbomIDAndNos))
            {
                ppbomNetWorkCtrlResults = MFGServiceHelper.DoStartNetworkCtrl(this.Context, ppbomMetaData.BusinessInfo, ppbomIDAndNos);
            }
            if (!ListUtils.IsEmpty(moIDAndNos))
            {
                moNetWorkCtrlResults = MFGServiceHelper.DoStartNetworkCtrl(this.Context, prdMoMetaData.BusinessInfo, moIDAndNos);
            }
            // Both result lists join the shared networkCtrlResults field, with the PPBOM results
            // added before the order results.
            if (networkCtrlResults == null)
            {
                networkCtrlResults = new List<NetworkCtrlResult>();
            }
            if (!ListUtils.IsEmpty(ppbomNetWorkCtrlResults))
            {
                networkCtrlResults.AddRange(ppbomNetWorkCtrlResults);
            }
            if (!ListUtils.IsEmpty(moNetWorkCtrlResults))
            {
                networkCtrlResults.AddRange(moNetWorkCtrlResults);
            }
        }

        /// <summary>
        /// 转换计量单位
        /// </summary>
        /// <param name="dicRate">换算率</param>
        /// <param name="dyMatchPickMtrls">生产用料清单列表</param>
        private void ConverToBusinQty(Dictionary<string, UnitConvert> dicRate, List<DynamicObject> dyMatchPickMtrls)
        {
            // The base-unit fields are the source here: PickQty and InStockOrPickMtrlQty are
            // rewritten from BasePickQty and BaseInStockOrPickMtrlQty. Callers in this class
            // therefore run SetCalculatePickMtrlQty first.
            foreach (var pickMtrl in dyMatchPickMtrls)
            {
                var unitId = pickMtrl.GetDynamicValue<long>("UnitID_Id", 0);
                var baseUnitId = pickMtrl.GetDynamicValue<long>("BaseUnitID_Id", 0);
                var materialId = pickMtrl.GetDynamicValue<long>("MasterId", 0);
                var key1 = $"{materialId}_{baseUnitId}_{unitId}";//物料+基本计量单位+辅助计量单位
                // The key puts the base unit first, matching key1 in SetRefreshPickMtrlQty. The
                // lookup runs before the same-unit test, so dicRate must hold an entry for every
                // row, even one whose unit equals its base unit.
                var unitConvert = dicRate[key1];
                // When the two units are the same, the base values are copied as they are, without
                // calling ConvertQty.
                if (unitId == baseUnitId)
                {
                    pickMtrl.SetDynamicObjectItemValue("PickQty", pickMtrl.GetDynamicValue<decimal>("BasePickQty", 0));
                    pickMtrl.SetDynamicObjectItemValue("InStockOrPickMtrlQty", pickMtrl.GetDynamicValue<decimal>("BaseInStockOrPickMtrlQty", 0));
                }
                else
                {
                    pickMtrl.SetDynamicObjectItemValue("PickQty", unitConvert.ConvertQty(pickMtrl.GetDynamicValue<decimal>("BasePickQty", 0)));
                    pickMtrl.SetDynamicObjectItemValue("InStockOrPickMtrlQty", unitConvert.ConvertQty(pickMtrl.GetDynamicValue<decimal>("BaseInStockOrPickMtrlQty", 0)));
                }
            }
        }

    }
}
