/*
 * Production material preparation list plug-in that changes its push/draw targets, its
 * link-tracking result and one cell button. When a push or draw dialog opens, it drops five target
 * forms from the PRD_PPBOM conversion list. It then adds replace relations that map the selected
 * records to PRD_PPBOM entry ids and bill numbers from PrepareMtrlServiceHelper. The track handler
 * reads the replace relations carried by its event to rebuild the draw result toward PRD_PickMtrl.
 * Clicking the FMOBILLNO cell opens the linked production order or a list of approved orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper.PRD;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{

    /// <summary>
    /// 描述：生产备料单叙事薄插件
    /// </summary>
    [Description("生产备料单叙事薄插件")]
    public class PrepareMtrlBillList: BaseControlList
    {
        /// <summary>
        /// Acts only on push and draw; the base handler runs first, so any bill list it built is
        /// kept and extended.
        /// </summary>
        public override void OnShowConvertOpForm(Kingdee.BOS.Core.List.PlugIn.Args.ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);

            if (e.ConvertOperation == FormOperationEnum.Push || e.ConvertOperation == FormOperationEnum.Draw)
            {
                // When e.Bills is not a List<ConvertBillElement>, a new list is started, so the
                // assignment at the end replaces the incoming bills rather than extending them.
                List<ConvertBillElement> list = e.Bills as List<ConvertBillElement>;
                if (list == null)
                {
                    list = new List<ConvertBillElement>();
                }
                // Conversion targets are fetched for PRD_PPBOM, not for this form, because the
                // replace relations below present the selection as PRD_PPBOM records.
                List<ConvertBillElement> convertBills = ConvertServiceHelper.GetConvertBills(base.Context, e.ConvertOperation, "PRD_PPBOM", true);
                ConvertBillElement convertBillElement = convertBills.Where((ConvertBillElement element) => (element.FormID.Equals("PRD_PPBOMChange"))).ToList().FirstOrDefault();
                // Only the first matching element is removed; when none exists the element is null
                // and Remove leaves the list unchanged. The same pattern repeats for each excluded
                // form.
                convertBills.Remove(convertBillElement);

                //移除生产补料单
                convertBillElement = convertBills.Where((ConvertBillElement element) => (element.FormID.Equals("PRD_FeedMtrl"))).ToList().FirstOrDefault();
                convertBills.Remove(convertBillElement);

                //退料单不允许从生产备料的叙事薄直接下推
                convertBillElement = convertBills.Where((ConvertBillElement element) => (element.FormID.Equals("PRD_ReturnMtrl"))).ToList().FirstOrDefault();
                convertBills.Remove(convertBillElement);

                //调拨单不允许从生产备料的叙事薄直接下推
                convertBillElement = convertBills.Where((ConvertBillElement element) => (element.FormID.Equals("STK_TransferDirect"))).ToList().FirstOrDefault();
                convertBills.Remove(convertBillElement);

                //退料检验单不允许从生产备料的叙事薄直接下推
                convertBillElement = convertBills.Where((ConvertBillElement element) => (element.FormID.Equals("QM_ReturnMtrAppQc"))).ToList().FirstOrDefault();
                convertBills.Remove(convertBillElement);

                #region 下推策略
                list.AddRange(convertBills);
                if(convertBills == null) { return; }
                // Rows with an empty key are skipped and duplicates dropped, so keys "5", "5" and
                // "" give [5].
                var listSelectedRow = e.SelectedRows.ToList();
                List<long> targetBill = new List<long>();
                listSelectedRow.ForEach(p =>
                {
                    if (!p.PrimaryKeyValue.IsNullOrEmptyOrWhiteSpace())
                    {
                        targetBill.Add(Convert.ToInt64(p.PrimaryKeyValue));
                    }
                });
                targetBill = targetBill.Distinct().ToList();
                // Two lookups use the same ids: the PRD_PPBOM entry ids become the source link
                // ids, and the bill numbers become the target link ids.
                var sourceBills = PrepareMtrlServiceHelper.GetPPBOMEntryIdesByPMFID(this.Context, targetBill);
                List<string> targetBillNos = PrepareMtrlServiceHelper.GetBillNoList(this.Context, targetBill);
                targetBillNos = targetBillNos.Distinct().ToList();
                // Every remaining target form gets the same source and target id lists.
                convertBills.ForEach(o =>
                {
                    e.AddReplaceRelation("PRD_PPBOM", o.FormID, sourceBills.Select(k => (k).ToString()).ToList(),
                    targetBillNos.Select(k => (k).ToString()).ToList());
                });
                #endregion

                e.Bills = list;
            }
        }

        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);


            // Only draw tracking toward pick material, matched case-insensitively, is replaced;
            // other track results stay as the base produced them.
            if (e.TrackOperation == FormOperationEnum.Draw)
            {
                //生产备料单联查生产领料单时替换追踪结果
                if (StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_PickMtrl"))
                {
                    BillNode trackResult = e.TrackResult as BillNode;
                    var replaceRelations = e.ReplaceRelations;
                    // Takes the first replace relation whose target form matches and turns its
                    // TargetLinkId values into strings for the replacement helper, which also gets
                    // PRD_PREPAREMTRL as the form key.
                    var targetBillNos = replaceRelations.Where(o => StringUtils.EqualsIgnoreCase(o.TargetFormId, e.TargetFormKey)).FirstOrDefault().TargetLinkId
                        .Select(o => (o).ToString()).ToList();
                    e.TrackResult = GetReplacedTrackResultFORPM(trackResult, targetBillNos, "PRD_PREPAREMTRL", e.TargetFormKey);
                }
            }
        }

        /// <summary>
        /// 点击单元格按钮事件
        /// </summary>
        public override void EntryButtonCellClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FMOBILLNO":
                    var listAllRow = this.ListView.CurrentPageRowsInfo;
                    // Row -1 goes to the branch that opens a selection list; otherwise the row
                    // index is treated as one-based, so row 1 reads the first entry of the current
                    // page.
                    if (e.Row != -1)
                    {
                        var listRow = listAllRow[e.Row - 1];
                        if (listRow != null)
                        {
                            var dataRow = listRow.DataRow;
                            string fMoBillNo = dataRow["FMoBillNo"].ToString();
                            // A "-" or "0" bill number means no production order is linked, so the
                            // click is cancelled.
                            if (fMoBillNo == null || fMoBillNo == "-" || fMoBillNo == "0")
                            {
                                e.Cancel = true;
                                return;
                            }
                            // 构建生产订单查询参数
                            QueryBuilderParemeter param = new QueryBuilderParemeter()
                            {
                                FormId = "PRD_MO",
                                SelectItems = SelectorItemInfo.CreateItems("FID"),
                                FilterClauseWihtKey = string.Format("FBILLNO=@fBillNo"),
                            };

                            // The bill number is passed as a SQL parameter instead of being
                            // formatted into the filter text.
                            List<SqlParam> listPars = new List<SqlParam>()
                                    {
                                        new SqlParam("@fBillNo", KDDbType.String, fMoBillNo)
                                    };
                            var dyns = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, param, listPars);
                            if (ListUtils.IsEmpty(dyns))
                            {
                                return;
                            }
                            // Only the first matching order's FID is used, and that order opens
                            // read-only.
                            string fId = dyns[0]["FID"].ToString();
                            var showBill = new BillShowParameter()
                            {
                                FormId = "PRD_MO",
                                Status = OperationStatus.VIEW,
                                PKey = fId
                            };

                            this.View.ShowForm(showBill);
                        }
                    }
                    else
                    {
                        // Opens a selection list of production orders, limited to approved ones,
                        // as a child of this page and checked against the given permission item.
                        var lsp = new ListSelBillShowParameter()
                        {
                            FormId = "PRD_MO",
                            PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                            ParentPageId = this.View.PageId,
                            IsShowApproved = true
                        };
                        this.View.ShowForm(lsp);
                    }
                    break;
            }
        }


    }


}
