/*
 * Recomputes demand and reservation quantities on the MoReserve material-list grid and fills the
 * supply grid from a background supply query. CalNeedData reads the shared moDatas and ppbomDatas
 * collections, fetches material-list entry rows and existing reservation links, converts between
 * usage and base units, and writes MustQty, BaseMustQty, ReserveQty and the unreserved quantities
 * back into each row. GetSupplyData checks the selected orders and material rows and stores
 * material, organization and plan-key lists in fields. It then runs a task in a loading form,
 * whose result goes through SetShowItems into SetWillInData, which filters supply rows by those
 * stored lists before loading them into FSupplyEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using BottomSubEntity = IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView.BottomSubEntity;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单创建预留
    /// </summary>
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {
        /// <summary>
        ///将计算数量处理
        /// </summary>
        private void CalNeedData()
        {
            // Order rows are grouped by PrdEntryId so each material row can find its order; only
            // the first row of a group is read later.
            Dictionary<long, IGrouping<long, DynamicObject>> prdEntryData = moDatas.GroupBy(g => g.GetDynamicValue<long>("PrdEntryId", 0)).ToDictionary(d => d.Key);
            //查询生产用料明细数据
            List<long> ppbomEntryIds = ppbomDatas.Select(s => s.GetDynamicValue<long>("PPBOMENTRYID", 0)).ToList();
            // Returning here skips both the demand recalculation and the reservation-link pass,
            // and the grid is not refreshed.
            var ppbomEntryData = MoReserveServiceHelper.GetPPBomEntryDatas(this.Context, ppbomEntryIds);
            if (ListUtils.IsEmpty(ppbomEntryData))
            {
                return;
            }

            // Keyed by the numeric entry id, unlike the reservation links, which are keyed by the
            // string form of the same id.
            Dictionary<long, IGrouping<long, DynamicObject>> ppbomLinkData = ppbomEntryData.GroupBy(g => g.GetDynamicValue<long>("PPBOMENTRYID", 0)).ToDictionary(d => d.Key);

            // String ids are needed because reservation links carry FDEMANDENTRYID as a string;
            // the loop matches them with Convert.ToString of the numeric id.
            List<string> strPPbomeEntryIds = ppbomDatas.Select(s => s.GetDynamicValue<string>("PPBOMENTRYID", null)).Distinct().ToList();

            //查询生产预留关联数据
            var data = MoReserveServiceHelper.GetReserveLinkDatas(this.Context, strPPbomeEntryIds);
            Dictionary<string, IGrouping<string, DynamicObject>> reserveLinkData = new Dictionary<string, IGrouping<string, DynamicObject>>();
            reserveLinkData = data.GroupBy(g => g.GetDynamicValue<string>("FDEMANDENTRYID", null)).ToDictionary(d => d.Key);

            //获取用量单位与基本单位不一致的数据
            var auxattrs = ppbomDatas.Where(w => w.GetDynamicValue<long>("PUnitID_Id", 0) != w.GetDynamicValue<long>("BaseUnitID_Id", 0)).ToList();
            //获取用量单位与基本单位转换率
            Dictionary<long, UnitConvert> convertRateList = new Dictionary<long, UnitConvert>();
            // As used below, this map turns a summed base-unit reserved quantity into the usage
            // unit.
            convertRateList = MoReserveServiceHelper.GetPPUnitConvertRateList(this.Context, auxattrs, false);
            Dictionary<long, UnitConvert> convertRateList1 = new Dictionary<long, UnitConvert>();
            // As used below, this map turns the usage-unit demand into base units.
            convertRateList1 = MoReserveServiceHelper.GetPPUnitConvertRateList(this.Context, auxattrs, true);

            foreach (var row in ppbomDatas)
            {
                long ppbomEntryId = row.GetDynamicValue<long>("PPBOMENTRYID", 0);
                long moEntryId = row.GetDynamicValue<long>("PPrdEntryId", 0);
                if (ppbomLinkData.TryGetValue(ppbomEntryId, out var subEntry)
                    && prdEntryData.TryGetValue(moEntryId, out var prdEntry))
                {
                    // The order's remaining quantity drives the demand calculation; only the first
                    // order row with this entry id is used.
                    var prdReqty = prdEntry.FirstOrDefault().GetDynamicValue<decimal>("PrdReQty", 0);
                    //需求量
                    var mustqty = MoReserveServiceHelper.CalMustQty(Context, subEntry.FirstOrDefault(), prdReqty);

                    var auxqty = subEntry.FirstOrDefault().GetDynamicValue<decimal>("PickedQty", 0);
                    var goodreturnqty = subEntry.FirstOrDefault().GetDynamicValue<decimal>("GoodReturnQty", 0);
                    var INCDefectReturnQty = subEntry.FirstOrDefault().GetDynamicValue<decimal>("INCDefectReturnQty", 0);
                    var returnqty = subEntry.FirstOrDefault().GetDynamicValue<decimal>("ReturnQty", 0);
                    //需求量=需求量-已领料数量+补料退料数量+补料退料不良品数量-补料申请单退料数量
                    mustqty = mustqty - auxqty + goodreturnqty + INCDefectReturnQty - returnqty;

                    decimal baseqty = 0;
                    if (convertRateList1.TryGetValue(ppbomEntryId, out var unitConvert1))
                    {
                        baseqty = unitConvert1.ConvertQty(mustqty, "");
                    }
                    else
                    {
                        baseqty = mustqty;
                    }

                    row.SetDynamicObjectItemValue("MustQty", mustqty);
                    row.SetDynamicObjectItemValue("BaseMustQty", baseqty);
                    var reserverqty = row.GetDynamicValue<decimal>("ReserveQty", 0);
                    // Unreserved quantity is clamped at zero here: demand 73 with 80 reserved
                    // gives 0, not -7.
                    row.SetDynamicObjectItemValue("NReserveQty", mustqty - reserverqty > 0 ? mustqty - reserverqty : 0);
                    var basereserverqty = row.GetDynamicValue<decimal>("BaseReserveQty", 0);
                    row.SetDynamicObjectItemValue("BaseNReserveQty", baseqty - basereserverqty > 0 ? baseqty - basereserverqty : 0);
                    var reserveType = subEntry.FirstOrDefault().GetDynamicValue<string>("ReserveType", null);
                    row.SetDynamicObjectItemValue("PReserveType", reserveType);
                }
                // This pass runs whether or not the demand block above matched, and replaces the
                // row's reserved quantities with the totals from existing reservation links.
                if (reserveLinkData.TryGetValue(Convert.ToString(ppbomEntryId), out var subEntry1))
                {
                    // Link quantities are in base units and are summed over every link of this
                    // entry.
                    var unReserveqty = subEntry1.Sum(s => s.GetDynamicValue<decimal>("FBASEQTY", 0));

                    // Reads back the values just written above, or the row's earlier values when
                    // the demand block did not match.
                    var basemustqty1 = row.GetDynamicValue<decimal>("BaseMustQty", 0);
                    var mustqty2 = row.GetDynamicValue<decimal>("MustQty", 0);
                    // The value read here is replaced in both branches below.
                    var reserveqty1 = row.GetDynamicValue<decimal>("ReserveQty", 0);

                    if (convertRateList.TryGetValue(Convert.ToInt64(ppbomEntryId), out var unitConvert))
                    {
                        reserveqty1 = unitConvert.ConvertQty(unReserveqty, "");
                    }
                    else
                    {
                        reserveqty1 = unReserveqty;
                    }

                    row.SetDynamicObjectItemValue("ReserveQty", reserveqty1);
                    row.SetDynamicObjectItemValue("BaseReserveQty", unReserveqty);
                    // Unlike the demand block, these differences are not clamped: demand 73 with
                    // 80 reserved gives -7.
                    row.SetDynamicObjectItemValue("NReserveQty", mustqty2 - reserveqty1);
                    row.SetDynamicObjectItemValue("BaseNReserveQty", basemustqty1 - unReserveqty);
                }
            }
            // Refreshes the material-list grid so the rewritten quantities show.
            this.View.UpdateView("FPPBOMEntity");
        }

        /// <summary>
        /// 获取供应数据
        /// </summary>
        /// <param name="e"></param>
        private void GetSupplyData(BarItemClickEventArgs e)
        {
            // Each failed check below shows a message and sets e.Cancel before returning.
            DynamicObjectCollection prdEntity = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PrdEntity");
            //获取已选择生产订单数据
            if (ListUtils.IsEmpty(prdEntity))
            {
                this.View.ShowMessage(ResManager.LoadKDString("无生产订单数据，请检查", "0151515153530000016474", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            var moSelectData = prdEntity.Where(w => w.GetDynamicValue<bool>("IsSelect", false)).ToList();
            if (ListUtils.IsEmpty(moSelectData))
            {
                this.View.ShowMessage(ResManager.LoadKDString("未勾选生产订单数据，请先选择勾选生产订单数据", "0151515153530000016475", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            List<long> isSelectMoEntryIds = moSelectData.Select(s => s.GetDynamicValue<long>("PrdEntryId", 0)).ToList();
            // A material row counts only if it is ticked and its order row is ticked too.
            var ppbomData = ppbomDatas.Where(w => w.GetDynamicValue<bool>("PPISSELECT", false) && isSelectMoEntryIds.Contains(w.GetDynamicValue<long>("PPrdEntryId", 0))).ToList();
            if (ListUtils.IsEmpty(ppbomData))
            {
                this.View.ShowMessage(ResManager.LoadKDString("未勾选生产用料清单数据，请先选择勾选生产用料清单数据", "0151515153530000028474", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            // These lists are kept in fields because the task call and SetWillInData both read
            // them later.
            this.lstChildMtrlIds = ppbomData.Select(s => s.GetDynamicValue<long>("PMtrlId_Id", 0)).Distinct().ToList();
            this.lstDemandOrgIds = ppbomData.Select(s => s.GetDynamicValue<long>("PPPrdOrgId_Id", 0)).Distinct().ToList();

            this.lstIssueMtrlOrgIds = ppbomData.Select(s => s.GetDynamicValue<long>("PIssueMtrlOrgId_Id", 0)).Distinct().ToList();
            //供需计划视图锁定主键
            this.lstDemandPlanKeys = ppbomData.Select(s => s.GetDynamicValue<string>("PSupplyPlanKey", null)).Distinct().ToList();
            // Supply organizations related to the demand organizations are appended to
            // lstSupplyOrgIds, which is passed to the supply query.
            Dictionary<long, List<long>> keyValuePairs = ReserveViewServiceHelper.GetSupplyOrgByBizRelation(this.Context, this.lstDemandOrgIds);
            foreach (var kv in keyValuePairs)
            {
                this.lstSupplyOrgIds.AddRange(kv.Value);
            }
            var taskItem = new TaskProxyItem
            {
                ClassName = "IxbeNo.MFG.PLN.App.Core.MrpDSDataService,IxbeNo.MFG.PLN.App.Core",
                MethodName = "GetSupplyData"
            };
            var getSupplyArgs = new GetSupplyBillListOption();
            // The task's id goes into the option variables, and the option object is the last task
            // parameter.
            getSupplyArgs.Option.SetVariableValue("taskId", taskItem.TaskId);
            taskItem.Parameters = new List<object>
            {
                this.Context, this.lstChildMtrlIds, this.lstDemandOrgIds, this.lstSupplyOrgIds, getSupplyArgs
            }.ToArray();

            // The result is cast to DynamicObject; if it is not one, SetWillInData receives null
            // and leaves the supply grid untouched.
            FormUtils.ShowLoadingForm(this.View, taskItem, null, true, result => SetShowItems(result.FuncResult as DynamicObject));
        }

        /// <summary>
        /// 弹框设置
        /// </summary>
        /// <param name="dynamicObject"></param>
        private void SetShowItems(DynamicObject dynamicObject)
        {
            //回显新业务逻辑
            SetWillInData(dynamicObject);
        }

        /// <summary>
        /// 回显
        /// </summary>
        /// <param name="mrpCalBill"></param>
        private void SetWillInData(DynamicObject mrpCalBill)
        {
            List<BottomSubEntity> rows = new List<BottomSubEntity>();
            // With a null result the grid is neither cleared nor refreshed.
            if (mrpCalBill != null)
            {
                var entity = this.View.BusinessInfo.GetEntity("FSupplyEntity");
                var entityDatas = this.View.Model.GetEntityDataObject(entity);
                // Existing supply rows are removed before the new result is loaded.
                entityDatas.Clear();
                rows = this.ConvertWillInBillToSupplyRows(mrpCalBill);
                List<DynamicObject> objs = rows.Select(P => P.DataEntity).ToList();
                if (!ListUtils.IsEmpty(objs))
                {
                    // Reference data for the new rows is loaded before building plan keys from
                    // their material, auxiliary property, BOM and MTO fields.
                    DBServiceHelper.LoadReferenceObject(this.View.Context, objs.ToArray(), entity.DynamicObjectType, false);
                    //获取处理后的计划主键
                    var dicKey = MFGServiceHelper.GetPlanDimensionString(this.View.Context,
                       "SupplyMaterialID",
                       "SupplyAuxproID",
                       "SupplyBomID",
                        "SupplyMtoNO",
                        objs);
                    foreach (var kv in dicKey)
                    {
                        // Each row gets its computed plan key, which the filter below compares
                        // against lstDemandPlanKeys.
                        kv.Key["SupplyPlanKey"] = kv.Value;
                    }
                    //根据计划时界数据重置行数据顺序
                    this.SortMatchSupply(rows);
                    // SortMatchSupply reorders rows, so the entity list is rebuilt to follow the
                    // new order.
                    objs = rows.Select(P => P.DataEntity).ToList();
                    //根据用料清单信息获取供应明细数据
                    var objList = objs.Where(w => this.lstDemandPlanKeys.Contains(w.GetDynamicValue<string>("SupplyPlanKey", null))
                    && this.lstIssueMtrlOrgIds.Contains(w.GetDynamicValue<long>("SupplyOrgId_Id", 0))).ToList();
                    //针对计划交易单据过滤
                    objList = GetSupplyDataByDocFilter(objList);
                    //根据库存类型过滤
                    objList = GetSupplyDataByStockFilter(objList);
                    //根据需求批号过滤
                    objList = GetSupplyDataByNeedDataFilter(objList);
                    // BeginIniti and EndIniti bracket the bulk add into the model.
                    this.Model.BeginIniti();
                    int seq = 1;
                    foreach (var obj in objList)
                    {
                        // Seq is renumbered from 1 in the filtered order, so it ignores gaps left
                        // by filtering.
                        obj.SetDynamicObjectItemValue("Seq", seq);
                        entityDatas.Add(obj);
                        seq++;
                    }
                    this.Model.EndIniti();
                    this.View.UpdateView("FSupplyEntity");
                }
                else
                {
                    // The message appears only when conversion yields no rows; if the filters drop
                    // every row, the grid is left empty with no message.
                    entityDatas.Clear();
                    this.View.ShowMessage(ResManager.LoadKDString("根据用料清单信息未找到供应数据", "0151515153530000016477", SubSystemType.MFG));
                    this.View.UpdateView("FSupplyEntity");
                }
            }
        }
    }
}
