/*
 * Adjusts the push-down offered from the match-analysis list when the action is a custom one. It
 * gathers conversion rules whose source is the PPBOM bill and drops those targeting the PPBOM
 * change, feed and return bills. It adds the remaining rules to the event's bill list. For each of
 * those rules it registers a replace relation that uses the PPBOM entry IDs found in the
 * match-detail rows of the selected records. It also opens the production order list from the
 * order-number button cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.PRD.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    [Description("齐套分析单列表插件")]
    public class MatchAnalyseBillList : AbstractListPlugIn
    {
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            if (e.ConvertOperation == FormOperationEnum.CustomAct)
            {
                // If e.Bills is not a List<ConvertBillElement>, an empty list is used instead, and
                // only the PPBOM-based rules end up in e.Bills.
                List<ConvertBillElement> list = e.Bills as List<ConvertBillElement>;
                if (list == null)
                {
                    list = new List<ConvertBillElement>();
                }
                List<ConvertBillElement> bills = ConvertServiceHelper.GetConvertBills(this.Context, e.ConvertOperation, MFGFormIdConst.SubSys_PRD.PPBOMBill, true);
                // For example, if the PPBOM rules target A, the change bill and the feed bill,
                // only A is kept and added to the list.
                List<ConvertBillElement> theList = (from element in bills
                                                    where element.FormID.Equals(MFGFormIdConst.SubSys_PRD.PPBOMChangeBill) || element.FormID.Equals(MFGFormIdConst.SubSys_PRD.FeedMtrlBill) || element.FormID.Equals(MFGFormIdConst.SubSys_PRD.ReturnMtrlBill)
                                                    select element).ToList();
                theList.ForEach(re => { bills.Remove(re); });
                list.AddRange(bills);
                if (bills == null)
                {
                    return;
                }
                List<long> tragetLinkId = new List<long>();
                e.SelectedRows.ToList().ForEach(k => { tragetLinkId.Add(Convert.ToInt64(k.PrimaryKeyValue)); });
                tragetLinkId = tragetLinkId.Distinct().ToList();
                var selectRows = this.ListView.SelectedRowsInfo;
                // A header can appear in several selected rows, one per entry, so Distinct keeps
                // each ID once. A key that cannot be converted becomes 0.
                List<long> tragetIds = selectRows.Select(x => x.PrimaryKeyValue.ConvertTo<long>(0)).Distinct().ToList();
                var builder = new QueryBuilderParemeter()
                {
                    FormId = PRDHelper.PRD_MATCHDETAIL,
                    SelectItems = SelectorItemInfo.CreateItems("FENTRYID", "FPPBomEntryId")
                };
                // Joining FID to the split function's output keeps only match-detail rows whose
                // FID is one of the selected IDs, which are passed below as an integer table
                // parameter.
                builder.ExtJoinTables.Add(new ExtJoinTableDescription
                {
                    FieldName = "FID",
                    ScourceKey = "FID",
                    TableName = "table(fn_StrSplit(@fids,',',1))",
                    TableNameAs = "ts",
                });
                List<SqlParam> parameters = new List<SqlParam>()
                        {
                            new SqlParam("@fids", KDDbType.udt_inttable,tragetIds.ToArray())
                        };
                var ppbomIds = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder, parameters);
                // These bill numbers are not de-duplicated, so a bill selected in several rows
                // appears more than once.
                List<string> tragetLinkIdBillNo = selectRows.Select(x => x.BillNo).ToList();
                // Each remaining rule gets a relation with the same lists. FPPBomEntryId is read
                // as a string, and a missing value gives null.
                bills.ForEach(o => e.AddReplaceRelation(MFGFormIdConst.SubSys_PRD.PPBOMBill, o.FormID, ppbomIds.Select(k => k.GetDynamicValue<string>("FPPBomEntryId", null)).ToList(), tragetLinkIdBillNo.Select(k => k.ToString()).ToList()));
                e.Bills = list;
            }
        }
        /// <summary>
        /// The key is uppercased so that it matches the uppercase field-name constant.
        /// </summary>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            switch (e.FieldKey.ToUpper())
            {
                case FieldNameConst.FMOBILLNO:
                    // Passes the row with its entry-ID key and FMoId field so the helper can find
                    // the row's production order, with the match-analysis form ID as context.
                    MFGBillUtil.ShowBillListByNumber(ListView, e.Row, "FEntity_FENTRYID", "FMoId", MFGFormIdConst.SubSys_PRD.MOBill,
                            new System.Tuple<string, string>(MFGFormIdConst.SubSys_PRD.PRD_MatchAnalyseBill, ""), "");
                     break;
                default:
                    break;
            }
        }
    }
}
