/*
 * Fills the FOrderConfirmUseRate column of the order-entry grid for rows whose ORDERFORMID_Id is
 * "PRD_MO" or "SUB_SUBREQORDER", with a separate pass for each order type. The one-argument
 * overload loads its source rows through PCPlatForgaldeRoHelper, while the two-argument overload
 * uses the ppbomEntryDatas the caller already holds. Both group the source rows by order entry id,
 * look up each order row's ORDERENTRYID in that grouping, and pass any matching group with the row
 * index to SetOrderConfirmUseRateField. Each row's position in orderEntryDatas is used as the
 * model row index, so the list must follow grid-row order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;  
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        #region 设置订单配套用量
        /// <summary>
        ///  设置订单配套用量
        /// </summary>
        /// <param name="orderEntryDatas"></param>
        private void SetOrderConfirmUseRate(List<DynamicObject> orderEntryDatas)
        {

            // The form id is compared with a literal, so rows with a null or different form id are
            // skipped by both passes and keep their field unchanged.
            var prdOrder = orderEntryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO").ToList();
            if (!prdOrder.IsEmpty())
            {
                // Distinct keeps repeats out of the query when several grid rows share one order
                // entry id; each of those rows still receives the same group below.
                var prdOrderEntryIds = prdOrder.Select(s => s.GetDynamicValue("ORDERENTRYID", 0L)).Distinct().ToList();
                var datas = PCPlatForgaldeRoHelper.GetPrdPPBOMConfirmUseRateDatas(this.Context, prdOrderEntryIds);

                // The dictionary starts empty, so when the query returns nothing every lookup
                // fails and no field is filled.
                var orderEntryUseRateDic = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!datas.IsEmpty())
                {
                    // Grouping first makes the keys unique, so ToDictionary cannot throw on a
                    // repeated FMOENTRYID.
                    orderEntryUseRateDic = datas.GroupBy(g => g.GetDynamicValue("FMOENTRYID", 0L)).ToDictionary(d => d.Key);
                }

                foreach (var p in prdOrder)
                {
                    var orderEntryId = p.GetDynamicValue("ORDERENTRYID", 0L);
                    // IndexOf always finds p, because p was taken from this same list.
                    var rowIndex = orderEntryDatas.IndexOf(p);
                    // The field is cleared before the lookup, so a row with no matching data ends
                    // up blank instead of keeping an old value.
                    View.Model.SetValue("FOrderConfirmUseRate", string.Empty, rowIndex);
                    if (orderEntryUseRateDic.TryGetValue(orderEntryId, out var confirmDatas))
                    {
                        SetOrderConfirmUseRateField(rowIndex, confirmDatas.ToList());
                    }
                }
            }

            // This pass repeats the PRD_MO steps, using the helper's
            // GetSubPPBOMConfirmUseRateDatas query instead.
            var subOrder = orderEntryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER").ToList();
            if (!subOrder.IsEmpty())
            {
                var subOrderEntryIds = subOrder.Select(s => s.GetDynamicValue("ORDERENTRYID", 0L)).Distinct().ToList();
                var datas = PCPlatForgaldeRoHelper.GetSubPPBOMConfirmUseRateDatas(this.Context, subOrderEntryIds);

                var orderEntryUseRateDic = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!datas.IsEmpty())
                {
                    orderEntryUseRateDic = datas.GroupBy(g => g.GetDynamicValue("FMOENTRYID", 0L)).ToDictionary(d => d.Key);
                }

                foreach (var p in subOrder)
                {
                    var orderEntryId = p.GetDynamicValue("ORDERENTRYID", 0L);
                    var rowIndex = orderEntryDatas.IndexOf(p);
                    View.Model.SetValue("FOrderConfirmUseRate", string.Empty, rowIndex);
                    if (orderEntryUseRateDic.TryGetValue(orderEntryId, out var confirmDatas))
                    {
                        SetOrderConfirmUseRateField(rowIndex, confirmDatas.ToList());
                    }
                }
            }
        }

        /// <summary>
        /// This overload makes no query. It groups the given ppbomEntryDatas by MOORSUBENTRYID and
        /// keeps only rows whose PPFORMID_Id matches the order type: PRD_PPBOM for PRD_MO and
        /// SUB_PPBOM for SUB_SUBREQORDER.
        /// </summary>
        private void SetOrderConfirmUseRate(List<DynamicObject> orderEntryDatas, List<DynamicObject> ppbomEntryDatas)
        {
            var prdOrder = orderEntryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO").ToList();
            if (!prdOrder.IsEmpty())
            {
                var orderEntryUseRateDic = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!ppbomEntryDatas.IsEmpty())
                {
                    orderEntryUseRateDic = ppbomEntryDatas.Where(w => w.GetDynamicValue<string>("PPFORMID_Id", null) == "PRD_PPBOM").GroupBy(g => g.GetDynamicValue("MOORSUBENTRYID", 0L)).ToDictionary(d => d.Key);
                }

                foreach (var p in prdOrder)
                {
                    var orderEntryId = p.GetDynamicValue("ORDERENTRYID", 0L);
                    var rowIndex = orderEntryDatas.IndexOf(p);
                    if (orderEntryUseRateDic.TryGetValue(orderEntryId, out var confirmDatas))
                    {
                        // Here the field is cleared only when matching data exists, so rows
                        // without a group keep whatever value they already had.
                        View.Model.SetValue("FOrderConfirmUseRate", string.Empty, rowIndex);
                        SetOrderConfirmUseRateField(rowIndex, confirmDatas.ToList());
                    }
                }
            }

            var subOrder = orderEntryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER").ToList();
            if (!subOrder.IsEmpty())
            {
                var orderEntryUseRateDic = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!ppbomEntryDatas.IsEmpty())
                {
                    orderEntryUseRateDic = ppbomEntryDatas.Where(w => w.GetDynamicValue<string>("PPFORMID_Id", null) == "SUB_PPBOM").GroupBy(g => g.GetDynamicValue("MOORSUBENTRYID", 0L)).ToDictionary(d => d.Key);
                }

                foreach (var p in subOrder)
                {
                    var orderEntryId = p.GetDynamicValue("ORDERENTRYID", 0L);
                    var rowIndex = orderEntryDatas.IndexOf(p);
                    if (orderEntryUseRateDic.TryGetValue(orderEntryId, out var confirmDatas))
                    {
                        View.Model.SetValue("FOrderConfirmUseRate", string.Empty, rowIndex);
                        SetOrderConfirmUseRateField(rowIndex, confirmDatas.ToList());
                    }
                }
            }
        }
        #endregion
    }
}
