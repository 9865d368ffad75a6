/*
 * Keeps confirm-use-rate values consistent between material list rows and the order rows they
 * belong to, and collects unit conversion rates for material list rows. When one material list
 * row's confirm rate is set, the value is copied to its sibling rows, which share the same list,
 * substitute group and source form. The order row linked to it through MOORSUBENTRYID is then
 * recalculated from all material rows of that order, and that order field's editor is enabled or
 * disabled. The unit-rate helper works on its own and asks the service only for rows whose BOM
 * unit differs from the base unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    namespace PCPlatForm
    {
        #region 生管平台客户端插件(云星空)
        public partial class PCPlatForm : AbstractDynamicFormPlugIn
        {
            /// <summary>
            /// 将确认用量同步到同一用料清单同替代组的其他明细行，并刷新对应订单的默认用量
            /// </summary>
            /// <param name="row"></param>
            /// <param name="confirmUseRate"></param>
            private void SetOrderConfirmUseRateByPPBOM(int row, string confirmUseRate)
            {
                var PPBOMEntryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>
                    ("PPBOMEntity", null);
                var PPID = this.View.Model.GetValue<long>("FPPID", row, 0L, null);
                var PPBOMENTRYID = this.View.Model.GetValue<long>("FPPBOMENTRYID", row, 0L, null);
                var PPBOMREPLACEGROUP = this.View.Model.GetValue<int>("FPPREPLACEGROUP", row, 0, null);
                var PPFORMID = this.View.Model.GetValue<string>("FPPFORMID", row, null, null);
                // Sibling rows share the edited row's PPID, substitute group and source form id,
                // and the edited row itself is left out by matching its PPBOMENTRYID.
                var ppbomRelatedDatas = PPBOMEntryDatas.Where(w => w.GetDynamicValue<long>("PPID", 0L) == Convert.ToInt64(PPID) &&
                    w.GetDynamicValue<int>("PPREPLACEGROUP", 0) == Convert.ToInt32(PPBOMREPLACEGROUP) &&
                    w.GetDynamicValue<string>("PPFORMID_Id", null) == Convert.ToString(PPFORMID) &&
                    w.GetDynamicValue<long>("PPBOMENTRYID", 0L) != Convert.ToInt64(PPBOMENTRYID)).ToList();
                // The siblings are written before the order is recalculated below, so the grouped
                // material rows read there already hold the new confirm rate.
                foreach (var item in ppbomRelatedDatas)
                {
                    // IndexOf turns each sibling back into its row position in the entity
                    // collection, because SetValue and UpdateView address rows by index.
                    var rowRelated = PPBOMEntryDatas.IndexOf(item);
                    this.View.Model.BeginIniti();
                    this.View.Model.SetValue("FConfirmUseRate", confirmUseRate, rowRelated);
                    this.View.Model.EndIniti();
                    this.View.UpdateView("FConfirmUseRate", rowRelated);
                }
                // Only the edited row drives the order update, so each order id list built from it
                // holds at most one id; row serves as both the model row index and the index into
                // PPBOMEntryDatas.
                var ppbomDatas = new List<DynamicObject>();
                ppbomDatas.Add(PPBOMEntryDatas[row]);

                #region 对订单进行分组
                // Material rows are grouped by their linked order entry id, with production and
                // subcontract material lists kept apart, so an order's value can be worked out
                // from all of its material rows.
                var MOEntryIDDatas = PPBOMEntryDatas.Where(w => w.GetDynamicValue<string>("PPFORMID_Id", null) == "PRD_PPBOM")
                    .GroupBy(g => g.GetDynamicValue<long>("MOORSUBENTRYID", 0L)).ToDictionary(d => d.Key);

                var SubreqEntryIDDatas = PPBOMEntryDatas.Where(w => w.GetDynamicValue<string>("PPFORMID_Id", null) == "SUB_PPBOM")
                    .GroupBy(g => g.GetDynamicValue<long>("MOORSUBENTRYID", 0L)).ToDictionary(d => d.Key);

                var entryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity", null);
                // Order rows are keyed by their own entry id in the same way, split into
                // production orders and subcontract requisitions.
                var orderMODatas = entryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO")
                    .GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID", 0L)).ToDictionary(d => d.Key);
                var orderSubreqDatas = entryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER")
                    .GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID", 0L)).ToDictionary(d => d.Key);
                #endregion

                #region 给订单默认用量赋值
                // 先给传入的PPBOM取值得到comfrimUserate
                // 得到对应的订单的默认用量
                var moOrderIdList = new List<long>();
                moOrderIdList = ppbomDatas.Where(w => w.GetDynamicValue<string>("PPFORMID_Id", null) == "PRD_PPBOM")
                    .Select(s => s.GetDynamicValue<long>("MOORSUBENTRYID", 0L)).Distinct().ToList();
                foreach (long moOrderId in moOrderIdList)
                {
                    // An id with no matching order row, or with no material rows, leaves every
                    // order untouched.
                    if (orderMODatas.TryGetValue(moOrderId, out var orderDatas))
                    {
                        // If several order rows share the entry id, only the first one's position
                        // is updated.
                        var i = entryDatas.IndexOf(orderDatas.FirstOrDefault());
                        if (MOEntryIDDatas.TryGetValue(moOrderId, out var datas))
                        {
                            SetOrderConfirmUseRateField(i, datas.ToList());
                        }
                    }
                }

                var subreqOrderIdList = new List<long>();
                subreqOrderIdList = ppbomDatas.Where(w => w.GetDynamicValue<string>("PPFORMID_Id", null) == "SUB_PPBOM")
                    .Select(s => s.GetDynamicValue<long>("MOORSUBENTRYID", 0L)).Distinct().ToList();
                // This mirrors the production branch, pairing SUB_PPBOM material rows with
                // SUB_SUBREQORDER order rows.
                foreach (long subreqorderId in subreqOrderIdList)
                {
                    if (orderSubreqDatas.TryGetValue(subreqorderId, out var orderDatas))
                    {
                        var i = entryDatas.IndexOf(orderDatas.FirstOrDefault());
                        if (SubreqEntryIDDatas.TryGetValue(subreqorderId, out var datas))
                        {
                            SetOrderConfirmUseRateField(i, datas.ToList());
                        }
                    }
                }
                #endregion
            }

            /// <summary>
            /// 设置是否确定订单默认用量值
            /// </summary>
            /// <param name="rowIndex"></param>
            /// <param name="ppbomDatas"></param>
            private void SetOrderConfirmUseRateField(int rowIndex, List<DynamicObject> ppbomDatas)
            {
                //1.如果全部为空设为空
                var condition = ppbomDatas.All(a => string.IsNullOrWhiteSpace(a.GetDynamicValue<string>("ConfirmUseRate", null)));
                // This holds when every ConfirmUseRate is null, empty or whitespace, and also for
                // an empty list; the order value is cleared and its editor is locked.
                if (condition)
                {
                    this.View.Model.SetValue("FOrderConfirmUseRate", string.Empty, rowIndex);
                    this.View.GetFieldEditor("FOrderConfirmUseRate", rowIndex).Enabled = false;
                    return;
                }
                //2.如果有一个为是1，设为是1
                condition = ppbomDatas.Where(w => !string.IsNullOrWhiteSpace(w.GetDynamicValue<string>("ConfirmUseRate", null))).Any(a =>
                     a.GetDynamicValue<string>("ConfirmUseRate", null) == "1");
                // A single "1" among the non-blank values decides the result, so the values "",
                // "2", "1" give the order "1".
                if (condition)
                {
                    this.View.Model.SetValue("FOrderConfirmUseRate", "1", rowIndex);
                    this.View.GetFieldEditor("FOrderConfirmUseRate", rowIndex).Enabled = true;
                    return;
                }
                //3.如果全部不为空，且为否，设为否
                condition = ppbomDatas.Where(w => !string.IsNullOrWhiteSpace(w.GetDynamicValue<string>("ConfirmUseRate", null))).All(a =>
                       a.GetDynamicValue<string>("ConfirmUseRate", null) == "2");
                // This is reached only when no value is "1". If every non-blank value is "2", for
                // example "", "2", "2", the order gets "2"; any other non-blank value leaves the
                // order field and its editor as they were.
                if (condition)
                {
                    this.View.Model.SetValue("FOrderConfirmUseRate", "2", rowIndex);
                    this.View.GetFieldEditor("FOrderConfirmUseRate", rowIndex).Enabled = true;
                }
            }

            /// <summary>
            /// 获取PPBom物料单位转换率
            /// </summary>
            /// <param name="entryDatas"></param>
            /// <returns></returns>
            private Dictionary<string, UnitConvert> GetPPBomUnitRateDatas(List<DynamicObject> entryDatas)
            {
                var unitRateDatas = new Dictionary<string, UnitConvert>();
                var unitGroup = new List<string>();
                // 单位相同不取单位转换率
                var hasMatUnitGroup = entryDatas
                       .Where(w => w.GetDynamicValue<long>("PPBOMUNITID_Id", 0L) != w.GetDynamicValue<long>("PPBASEUNITID_Id", 0L))
                      .ToList();
                // 用量和基本用量的单位都需要获取转换率
                if (!hasMatUnitGroup.IsEmpty())
                {
                    // Only rows whose BOM unit differs from the base unit are here, because equal
                    // units need no conversion.
                    foreach (var item in hasMatUnitGroup)
                    {
                        // Each key joins the material's MsterId, the BOM unit id and the base unit
                        // id, so the values 100, 10 and 20 give "100_10_20"; the Contains check
                        // stops duplicate keys from being sent.
                        var group = string.Format("{0}_{1}_{2}",
                            item.GetDynamicValue<DynamicObject>("PPMTRLID", null).GetDynamicValue<long>("MsterId", 0L),
                            item.GetDynamicValue<long>("PPBOMUNITID_Id", 0L),
                            item.GetDynamicValue<long>("PPBASEUNITID_Id", 0L));
                        if (!unitGroup.Contains(group))
                        {
                            unitGroup.Add(group);
                        }
                    }

                    // One service call returns rates for all the keys. When no row has differing
                    // units, the service is not called and the empty dictionary is returned.
                    unitRateDatas = MFGServiceHelper.GetUnitConvertRates(this.Context, unitGroup);
                }

                return unitRateDatas;
            }
        }
        #endregion
    }
}
