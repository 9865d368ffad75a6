/*
 * Validates a form's view data before acting on it. It reads the "Entity" collection and keeps
 * only rows whose Check flag is set, then splits them into RowType 1 (put) and RowType 2 (pick)
 * rows. Next it checks pick-row stock statuses and, for each RowId, that the pick quantities fit
 * what the matching put row allows. Each check shows one error message on the View and returns
 * false at its first failure, so later checks run only after earlier ones pass.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        private bool ViewDataValidate(DynamicObject viewData)
        {
            // A null collection and an empty one both fail here, so the second read of "Entity"
            // below never sees null.
            var entity = viewData.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            if (ListUtils.IsEmpty(entity))
            {
                View.ShowErrMessage(ResManager.LoadKDString("生产订单页签数据为空。", "0151515151805000012714", SubSystemType.MFG));
                return false;
            }
            // A row with no Check value counts as unchecked.
            var entityList = viewData.GetDynamicValue<DynamicObjectCollection>("Entity", null).Where(x => x.GetDynamicValue<bool>("Check", false)).ToList();
            if (ListUtils.IsEmpty(entityList))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要【一键直送】的入库行和领料行数据。", "0151515151805000012715", SubSystemType.MFG));
                return false;
            }
            // Checked rows whose RowType is neither 1 nor 2 take no part in any later check.
            var putInfos = entityList.Where(x => x.GetDynamicValue<int>("RowType", 0) == 1).ToList();
            var pickInfos = entityList.Where(x => x.GetDynamicValue<int>("RowType", 0) == 2).ToList();
            if (ListUtils.IsEmpty(putInfos))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要【一键直送】的入库行数据。", "0151515151805000012716", SubSystemType.MFG));
                return false;
            }
            if (ListUtils.IsEmpty(pickInfos))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要【一键直送】的领料行数据。", "0151515151805000012717", SubSystemType.MFG));
                return false;
            }
            // Collects the Seq of every pick row whose stock status has NotGet set, so one message
            // lists all offending rows, joined with commas.
            var errStockStatus = new List<long>();
            foreach (var item in pickInfos)
            {
                var index = item.GetDynamicValue<long>("Seq", 0);
                var stockstatusobj = item.GetDynamicValue<DynamicObject>("StockStatusId", null);
                // A pick row with no stock status passes this check.
                if (!stockstatusobj.IsNullOrEmpty())
                {
                    var isStock = stockstatusobj.GetDynamicValue<bool>("NotGet", false);
                    if (isStock)
                    {
                        errStockStatus.Add(index);
                    }

                }
            }
            if(!ListUtils.IsEmpty(errStockStatus))
            {
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("生产订单表体勾选的领料行,第{0}行的仓库对应的库存状态不可领料,请调整入库行仓库。", "0151515151805000013148", SubSystemType.MFG),
                    string.Join(",", errStockStatus)));
                return false;
            }
            var errorList = new List<long>();

            // Groups pick rows by RowId so that each put row finds all of its pick rows with one
            // lookup.
            var pickInfoDic = pickInfos.GroupBy(x => x.GetDynamicValue<string>("RowId", null))
                                         .ToDictionary(x => x.Key, x => x);

            foreach (var item in putInfos)
            {
                var rowId = item.GetDynamicValue<string>("RowId", null);
                var seq = item.GetDynamicValue<long>("Seq", 0);
                var baseYetStockInQty = item.GetDynamicValue<decimal>("BaseYetStockInQty", 0);
                var baseInStockQty = item.GetDynamicValue<decimal>("BaseInStockOrPickMtrlQty", 0);
                var baseYetPickQty = item.GetDynamicValue<decimal>("BaseYetPickOrNoPickQty", 0);
                IGrouping<string, DynamicObject> pickInfo = null;
                // A put row with no pick rows sharing its RowId is not checked.
                if (pickInfoDic.TryGetValue(rowId, out pickInfo))
                {
                    var pickSumQty = pickInfo.Sum(x => x.GetDynamicValue<decimal>("BaseInStockOrPickMtrlQty", 0));

                    // The allowed pick total is already stocked in plus this stock-in minus
                    // already picked or not picked. For example, 10 + 5 − 3 = 12, so pick rows
                    // summing to 13 fail and the put row's Seq is recorded.
                    if (pickSumQty > (baseYetStockInQty + baseInStockQty - baseYetPickQty))
                    {
                        errorList.Add(seq);
                    }
                }
            }

            if (!ListUtils.IsEmpty(errorList))
            {
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("生产订单表体勾选的入库行,第{0}行匹配的领料行本次领料数量大于入库行已入库数量+本次入库数量-已领/未领数量,请调整本次入库/本次领料数量。", "0151515151805000013098", SubSystemType.MFG),
                    string.Join(",", errorList)));
                return false;
            }
            return true;
        }
    }
}
