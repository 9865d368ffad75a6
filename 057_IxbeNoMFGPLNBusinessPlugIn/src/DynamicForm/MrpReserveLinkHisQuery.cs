/*
 * Opens the reserve-link query scoped to one MRP calculation run. When the form is opened from
 * another form, ShowFromOtherForm requires an MRPCOMPUTERID option and stores it. It also appends
 * the optional MRPCOMPUTERBILLNO to the title before running the base reset. Each per-bill link
 * lookup passes the stored id to the service helper and copies source fields into empty demand
 * fields. The results are cached by bill key. Overriding GetReserveLinkFormId makes the inherited
 * metadata loading use MRP_RESERVELINK.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// MRP历史预留关系综合查询
    /// </summary>
    [Description("MRP历史预留关系综合查询插件")]
    public class MrpReserveLinkHisQuery : ReserveLinkQuery
    {
        /// <summary>
        /// Set only in ShowFromOtherForm and sent with every GetMrpReserveLinkTree call, so it
        /// stays unset when the form opens without a show option.
        /// </summary>
        protected string curretQueryMrpComputerId { get; set; }
        protected override void ShowFromOtherForm()
        {
            if (this.showOption != null)
            {
                string mrpComputerId = string.Empty;
                // A missing MRPCOMPUTERID aborts the opening with an exception, so no unscoped
                // history query is ever issued.
                if (this.showOption.Option.TryGetVariableValue<string>("MRPCOMPUTERID", out mrpComputerId))
                {
                    this.curretQueryMrpComputerId = mrpComputerId;
                }
                else
                {
                    throw new System.Exception("MRP ComputerId is not Exists!");
                }
                string mrpComputerBillNo = String.Empty;
                if (this.showOption.Option.TryGetVariableValue<string>("MRPCOMPUTERBILLNO", out mrpComputerBillNo))
                {
                    var titleDefault = View.GetFormTitle();
                    string labelText = string.Empty;
                    // The title changes only when a caption exists for the user's LCID; for
                    // example, caption "Query" with bill number "MRP001" becomes "Query-MRP001".
                    if (titleDefault.TryGetValue(Context.UserLocale.LCID, out labelText))
                    {
                        labelText += "-" + mrpComputerBillNo;
                        LocaleValue labelLocale = new LocaleValue(labelText, Context.UserLocale.LCID);
                        this.View.SetFormTitle(labelLocale);
                    }
                }
            }
            // The base reset runs after the run id is stored, so the cache clearing and tree
            // rebuild it triggers already query with that id.
            base.ShowFromOtherForm();
        }

        /// <summary>
        /// 重写获取预留追溯的方法
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        protected override List<ReserveLinkView> GetReserveLinkByBillInfo(OriBillInfo billInfo)
        {
            var key = billInfo.GetPkKey();
            List<ReserveLinkView> viewList = null;
            // A cached list for the bill's primary key is reused; a missing or empty cached list
            // is treated as a miss and queried again.
            this.traceReserveLinkCacheDataByBillInfo.TryGetValue(key, out viewList);
            if (ListUtils.IsEmpty(viewList))
            {
                viewList = new List<ReserveLinkView>();

                var result = ReserveLinkServiceHelper.GetMrpReserveLinkTree(base.View.Context, new List<OriBillInfo> { billInfo }, curretQueryMrpComputerId, OperateOption.Create());
                viewList = (List<ReserveLinkView>)result.FuncResult;
                // Rows without a demand id are treated as their own demand: the source form, ids
                // and bill number are copied into the demand fields so demand-keyed grouping still
                // finds them.
                foreach(var v in viewList)
                {
                    if (string.IsNullOrWhiteSpace(v.DemandInterID))
                    {
                        v.DemandFormID_Id = v.SrcFormID_Id;
                        v.DemandInterID = v.SrcInterID;
                        v.DemandEntryID = v.SrcEntryID;
                        v.DemandBillNO = v.SrcBillNo;
                    }
                }

                traceReserveLinkCacheDataByBillInfo[key] = viewList;
            }

            return viewList;
        }

        /// <summary>
        /// Replaces the base PLN_RESERVELINK id, so GetReserveLinkMeta loads the MRP_RESERVELINK
        /// metadata instead.
        /// </summary>
        protected override string GetReserveLinkFormId()
        {
            return "MRP_RESERVELINK";
        }
  
    }
}
