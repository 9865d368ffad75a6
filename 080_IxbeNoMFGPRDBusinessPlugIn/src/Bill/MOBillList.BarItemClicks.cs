/*
 * Handles toolbar clicks on the production order list and builds the lower-level order expansion
 * from one selected order entry. BarItemClick sends each known button key to its handler. The
 * "generate lower-level order" path runs MakeExpandMo, then GetSelBomFilter to build a
 * SelBOMParamByMO from the order and its sample entry, then ValidateExpandMo to gate it. Only then
 * is the product structure form opened modally, with the parameter handed over through the view
 * session. The scheduled-quantity update runs as a background task, and a callback turns its
 * results into one result dialog.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.PRD.MO;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.ENG;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.Core.SCM.STK.SP;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单列表插件
    /// </summary>
    public partial class MOBillList : BaseControlList
    {
        #region 生成下级订单
        /// <summary>
        /// 生成下级订单[SFC-111808]
        /// </summary>
        private void MakeExpandMo()
        {
            long moId, moEntryId = 0;
            // TryParse fails on a null or non-numeric key, so a header-only selection with no
            // entry key is rejected. An explicit zero id is rejected too; together the checks
            // require one concrete order entry to be selected.
            if (this.ListView.CurrentSelectedRowInfo == null || !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out moId)
                || !long.TryParse(this.ListView.CurrentSelectedRowInfo.EntryPrimaryKeyValue, out moEntryId)
                || moId == 0 || moEntryId == 0)
            {
                // The empty second argument leaves the message box with the default title.
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行生产订单明细分录！", "015078000002370", SubSystemType.MFG), string.Empty);
                return;
            }
            // The parameter is built before validation because every check reads the entry
            // snapshot inside it.
            var param = GetSelBomFilter(moId, moEntryId);
            if (!ValidateExpandMo(param))
            {
                return;
            }
            // 打开下级-替代BOM页面
            var showParameter = new DynamicFormShowParameter { FormId = "ENG_PRODUCTSTRUCTURE" };
            showParameter.OpenStyle.ShowType = ShowType.Modal; // 模态弹窗
            showParameter.CustomParams["ShowMode"] = 3.ToString(); // 见物料BOM的展开单据类型FENGCONTROLMODE
            showParameter.ParentPageId = this.View.PageId;
            // The parameter goes into the session under this key before ShowForm is called, so it
            // is already in place when the modal form loads.
            this.View.Session["SelInStockBillParam"] = param;

            // The form opens modal with this page as parent, so the list stays blocked until the
            // structure form closes.
            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// 构造展开参数
        /// </summary>
        /// <param name="moId"></param>
        /// <param name="moEntryId"></param>
        /// <returns></returns>
        private SelBOMParamByMO GetSelBomFilter(long moId, long moEntryId)
        {
            var param = new SelBOMParamByMO();
            // The lower-level order source comes from the form's parameter data and defaults to
            // "1". ValidateExpandMo demands a BOM number only when the value is "1".
            var lowerMoPrdSource = this.View.Model.ParameterData.GetDynamicValue<string>("LowerMoPrdSource", "1");
            param.BomExpandSource = lowerMoPrdSource;
            // The whole order is loaded by its id through the list's bill type, so sourceDatas
            // holds the full bill and not just the selected entry.
            var sourceDatas = new List<DynamicObject>(BusinessDataServiceHelper.Load(this.Context, new object[] { moId }.ToArray(), this.View.Model.BillBusinessInfo.GetDynamicObjectType()));
            param.sourceDatas = sourceDatas;
            // Everything below depends on this sample entry. If it is null, the parameter comes
            // back with only the expand source and source data set.
            var sampleMoEntry = MOServiceHelper.GetSampleMoe(this.Context, moId, moEntryId);
            if (sampleMoEntry != null)
            {
                var mossbomexpanddata = new Dictionary<string, object>();
                param.MainOrgId = sampleMoEntry.GetDynamicObjectItemValue<long>("FPrdOrgId");
                // Each registered field is copied from the entry into the head dictionary under
                // its value name, so the head mirrors the entry's registered columns.
                foreach (var regField in RegFieldInfo_ForMo.lstRegField)
                {
                    mossbomexpanddata[regField.ValueName] = sampleMoEntry[regField.ValueName];
                }
                // 库存组织字段
                mossbomexpanddata["FOwnerTypeId"] = sampleMoEntry.GetDynamicObjectItemValue<string>("FInStockOwnerTypeId");
                mossbomexpanddata["FOwnerId"] = sampleMoEntry.GetDynamicObjectItemValue<long>("FInStockOwnerId");
                mossbomexpanddata["FCancelStatus"] = sampleMoEntry.GetDynamicObjectItemValue<string>("FCancelStatus");
                // FTrustteed was copied in by the loop above and is turned into a bool here. It is
                // true only when the value is not DBNull and its text is "1"; for example, "0" or
                // DBNull becomes false.
                mossbomexpanddata["FTrustteed"] = mossbomexpanddata["FTrustteed"] != DBNull.Value && Convert.ToString(mossbomexpanddata["FTrustteed"]) == "1" ? true : false;
                mossbomexpanddata["FBillNo"] = sampleMoEntry.GetDynamicObjectItemValue<string>("FBillNo");
                mossbomexpanddata["FID"] = sampleMoEntry.GetDynamicObjectItemValue<long>("FID");
                // The source bill type is fixed, so the receiving side sees this head as coming
                // from a production order.
                mossbomexpanddata["FSrcBillType"] = "PRD_MO";

                param.BillHeadKeyValue = mossbomexpanddata;
                var bomerrmsg = string.Empty;
                // The entry's own BOM number is used only for product type 1; for any other type
                // the variable stays empty and the fallback below applies.
                if (sampleMoEntry.GetDynamicObjectItemValue<int>("FProductType") == 1)
                {
                    bomerrmsg = sampleMoEntry.GetDynamicObjectItemValue<string>("FBOMNUMBER");
                }
                // A blank BOM number falls back to the highest-version BOM for the material,
                // production organisation and aux property. If no such BOM is found, the number
                // stays blank and validation may reject it.
                if (bomerrmsg.IsNullOrEmptyOrWhiteSpace())
                {
                    var materialid = sampleMoEntry.GetDynamicObjectItemValue<long>("FMASTERID");
                    var materialauxpropid = sampleMoEntry.GetDynamicValue<long>("FAUXPROPID");
                    var highBom = BOGaldeRoHelper.GetSimpleHighVersionBom(this.Context, materialid, param.MainOrgId, materialauxpropid);
                    if (highBom != null)
                    {
                        bomerrmsg = highBom.GetDynamicObjectItemValue<string>("NUMBER");
                    }
                }
                // The list holds exactly one entry; ValidateExpandMo reads it with FirstOrDefault
                // in every check.
                var simpmoentrylst = new List<SimpleMoEntry>();
                simpmoentrylst.Add(new SimpleMoEntry
                {
                    mtrlNumber = sampleMoEntry.GetDynamicObjectItemValue<string>("FMTRLNUMBER"),
                    bomNumber = bomerrmsg,
                    auxPropId = sampleMoEntry.GetDynamicObjectItemValue<long>("FAuxPropId"),
                    productType = sampleMoEntry.GetDynamicObjectItemValue<int>("FProductType"),
                    qty = sampleMoEntry.GetDynamicObjectItemValue<decimal>("FQty"),
                    unitId = sampleMoEntry.GetDynamicObjectItemValue<long>("FUnitId"),
                    planStartDate = sampleMoEntry.GetDynamicObjectItemValue<DateTime>("FPlanStartDate"),
                    workShopId = sampleMoEntry.GetDynamicObjectItemValue<long>("FWorkShopID"),
                    mtoNo = sampleMoEntry.GetDynamicObjectItemValue<string>("FMTONO"),
                    priority = sampleMoEntry.GetDynamicValue<int>("FPriority"),
                    entryId = sampleMoEntry.GetDynamicValue<int>("FEntryId"),
                    seq = sampleMoEntry.GetDynamicValue<int>("FSeq"),
                    ownerTypeId = sampleMoEntry.GetDynamicObjectItemValue<string>("FInStockOwnerTypeId", string.Empty),
                    ownerId = sampleMoEntry.GetDynamicObjectItemValue<long>("FInStockOwnerId"),
                    saleOrderEntryId = sampleMoEntry.GetDynamicValue<long>("FSaleOrderEntryId"),
                    saleOrderEntrySeq = sampleMoEntry.GetDynamicValue<string>("FSaleOrderEntrySeq"),
                    saleOrderId = sampleMoEntry.GetDynamicValue<long>("FSaleOrderId"),
                    saleOrderNo = sampleMoEntry.GetDynamicValue<string>("FSaleOrderNo"),
                    reqSrc = sampleMoEntry.GetDynamicObjectItemValue<string>("FREQSRC")
                });
                param.SpMoEntryLst = simpmoentrylst;
                // IsNewBill is set only when a sample entry was found.
                param.IsNewBill = true;
            }
            return param;
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, showing one error:
        /// organisation and owner, void status, main-product type, BOM presence, then repeat-order
        /// rules.
        /// </summary>
        private bool ValidateExpandMo(SelBOMParamByMO billParam)
        {
            object canceled;
            // TryGetValue leaves canceled null when the key is absent, so the void check below is
            // skipped in that case.
            billParam.BillHeadKeyValue.TryGetValue("FCancelStatus", out canceled);

            if (billParam.MainOrgId == 0 || billParam.SpMoEntryLst.FirstOrDefault().ownerTypeId.IsNullOrEmpty()
                 || billParam.SpMoEntryLst.FirstOrDefault().ownerId.IsNullOrEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织、货主类型和货主的内容！", "015078000002368", SubSystemType.MFG), string.Empty);
                return false;
            }
            // The status is upper-cased before the compare, so "b" and "B" both count as voided.
            if (canceled != null && Convert.ToString(canceled).ToUpperInvariant() == "B")
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("生产订单{0}已作废，不允许生成下级订单！", "015078000014435", SubSystemType.MFG), this.ListView.CurrentSelectedRowInfo.BillNo), string.Empty);
                return false;
            }
            if (billParam.SpMoEntryLst.FirstOrDefault().productType != 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行生产订单主产品分录！", "015078000014434", SubSystemType.MFG), string.Empty);
                return false;
            }
            // A BOM is required only when a material number exists, the BOM number is blank and
            // the expand source is "1". For example, source "2" with a blank BOM passes this
            // check.
            if (!billParam.SpMoEntryLst.FirstOrDefault().mtrlNumber.IsNullOrEmptyOrWhiteSpace()
                && billParam.SpMoEntryLst.FirstOrDefault().bomNumber.IsNullOrEmptyOrWhiteSpace() && billParam.BomExpandSource == "1")
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入所选分录的BOM版本！", "015078000013658", SubSystemType.MFG), string.Empty);
                return false;
            }
            // The production parameter IsGeneRepeatOrder is read per organisation with default
            // "1". Only the value "2" turns on the check against existing lower-level orders.
            var isgenerepeatorder = MFGServiceHelper.GetSystemProfile<string>(base.Context, billParam.MainOrgId, "MFG_ProducutonParameter", "IsGeneRepeatOrder", "1");
            if (isgenerepeatorder == "2")
            {
                var moEntrys = new List<long>();
                moEntrys.Add(billParam.SpMoEntryLst.FirstOrDefault().entryId);
                // Downstream production or outsourcing orders are looked up for the selected entry
                // id only.
                var downMoData = MOServiceHelper.GetMoEntryRelatedBillNo(this.Context, moEntrys);
                if (!ListUtils.IsEmpty(downMoData))
                {
                    var tempEntryId = 0L;
                    var seqStr = new StringBuilder();
                    var billnoStr = new StringBuilder();
                    // Rows are grouped whenever FENTRYID changes from the row before. The first
                    // row of each group adds its sequence and bill number, with "|" between
                    // groups. Later rows of the same group add ",billno". For example, rows
                    // (5,"1","A"), (5,"1","B"), (7,"2","C") give seqStr "1|2" and billnoStr
                    // "A,B|C".
                    foreach (var opobj in downMoData)
                    {
                        if (tempEntryId != opobj.GetDynamicValue<long>("FENTRYID", 0))
                        {
                            if (tempEntryId != 0)
                            {
                                seqStr.Append("|");
                                billnoStr.Append("|");
                            }
                            seqStr.Append(opobj.GetDynamicValue<string>("FSEQ"));
                            billnoStr.Append(opobj.GetDynamicValue<string>("FBILLNO"));
                            tempEntryId = opobj.GetDynamicValue<long>("FENTRYID", 0);
                        }
                        else
                        {
                            billnoStr.Append(",");
                            billnoStr.Append(opobj.GetDynamicValue<string>("FBILLNO"));
                        }
                    }
                    // Any downstream row adds a sequence number, so a non-empty result set blocks
                    // the action unless its FSEQ values are blank.
                    if (!seqStr.IsNullOrEmptyOrWhiteSpace())
                    {
                        View.ShowErrMessage(string.Format(ResManager.LoadKDString("行号为{0}的分录关联了下级生产/委外订单{1}，不允许生成下级订单!", "015078000029039", SubSystemType.MFG), seqStr.ToString(), billnoStr.ToString()), Consts.ERROR_TITLE);
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey)
            {
                // 运行
                case "tbBtnToRelease":
                    // Ordinary platform handling of the click is cancelled, and control passes to
                    // ValidateReferenceECN with the operation code.
                    e.Cancel = true;    //走后台ToRelease服务，不执行前台工作流校验
                    ValidateReferenceECN("TORELEASE");
                    break;
                // 开工任务
                case "tbBtnToStart":
                    e.Cancel = true;    //走后台ToStart服务，不执行前台工作流校验
                    ValidateReferenceECN("TOSTART");
                    break;
                case "tbBtnToFinish":
                    e.Cancel = true;    //走后台ToFinish服务，不执行前台工作流校验
                    ValidateReferenceECN("TOFINISH");
                    break;
                // 结单
                case "tbBtnToClose":
                    e.Cancel = true;    //走后台ToClose服务，不执行前台工作流校验
                    ValidateReferenceECN("TOCLOSE");
                    break;
                case "tbViewScheduleLog":
                    ViewScheduleLog();
                    break;
                case "tbPickQty":
                    // View-only users stop here, before any data is changed.
                    if (MFGBillUtil.IsViewOnlyUser(View, e))
                    {
                        return;
                    }

                    if (this.ListView.CurrentSelectedRowInfo == null)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.MFG),
                                                 string.Empty);
                        return;
                    }

                    var needSummary = true;
                    // Entry keys of every selected row are converted to long. Distinct then
                    // removes repeats, so each entry is updated once.
                    List<long> selEntryIds =
                        this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().Select(s => Convert.ToInt64(s)).ToList();
                    MOServiceHelper.UpdateMoPickQty(this.Context, selEntryIds.Distinct().ToList(), needSummary);
                    // The list is refreshed so the recalculated picked quantities show up.
                    this.View.Refresh();
                    break;
                case "tbSplitMo":
                    ShowFormByMoSplit(e, "PRD_MoSplit");
                    break;
                case "tbLUpdatePPBom":
                    if (MFGBillUtil.IsViewOnlyUser(View, e))
                    {
                        return;
                    }

                    SynUpdatePPBom(e);
                    break;
                // 更新已排
                case "tbUpdateScheduleSumQtyLst":
                    {
                        // Each selected row's underlying data object is captured before the task
                        // starts, so the callback can map order ids back to bill numbers.
                        var selectEntryData =
                          this.ListView.SelectedRowsInfo.Select(x => x.DataRow.ConvertTo<DynamicObjectDataRow>(null).DynamicObject).ToList();

                        var task = new TaskProxyItem();
                        // The context, the row objects, the task's own id and the list form id are
                        // packed in this order as the parameters for the named service class and
                        // method.
                        var coll = new List<object>() { Context, selectEntryData, task.TaskId, "PRD_MOLIST" };
                        task.Parameters = coll.ToArray<object>();
                        task.ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
                        task.MethodName = "UpdateScheduledQtyAMoScheduedDetail";
                        // A one-unit query interval makes the loading form poll progress as often
                        // as the task allows.
                        task.ProgressQueryInterval = 1;
                        task.Title = ResManager.LoadKDString("生产订单排产-[更新已排]操作", "0151515153530000013109", SubSystemType.MFG);

                        View.ShowLoadingForm(task, null, true, op =>
                         {
                             // Several selected entries can share one order FID. DistinctBy keeps
                             // one row per FID so ToDictionary does not fail on a duplicate key.
                             var dic = selectEntryData.DistinctBy(x => x.GetDynamicObjectItemValue<long>("FID"))
                             .ToDictionary(x => x.GetDynamicObjectItemValue<long>("FID"),
                              k => k.GetDynamicObjectItemValue<string>("FBILLNO"));
                             OperateResultCollection errs = new OperateResultCollection();
                             foreach (var err in op.ValidationErrors)
                             {
                                 var billno = string.Empty;
                                 // If a validation error's bill id is not in the map, TryGetValue
                                 // leaves billno null and the message shows an empty order number.
                                 dic.TryGetValue(Convert.ToInt64(err.BillPKID), out billno);

                                 errs.Add(new OperateResult
                                 {
                                     Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", SubSystemType.MFG), billno, err.Message),
                                     MessageType = MessageType.Warning,
                                     Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                                     PKValue = err.BillPKID,
                                     RowIndex = 0,
                                     SuccessStatus = false
                                 });
                             }

                             // Each successful result is added as a success line next to the
                             // warnings, so both show in one batch dialog.
                             foreach (var r in op.OperateResult)
                             {
                                 errs.Add(new OperateResult
                                 {
                                     Message = r.Message,
                                     MessageType = MessageType.Success,
                                     Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                                     PKValue = r.PKValue,
                                     RowIndex = 0,
                                     SuccessStatus = true
                                 });
                             }
                             // The dialog appears only when there are warnings or successes to
                             // report.
                             if (!ListUtils.IsEmpty(errs))
                             {
                                 View.ShowOperateResult(errs, "BOS_BatchTips");
                             }

                             // Both collections are cleared after being shown, so the platform
                             // does not display the same results a second time.
                             op.OperateResult.Clear();
                             op.ValidationErrors.Clear();
                             View.Refresh();
                         });
                    } break;
                case "tbLCreateReserve":
                    {
                        // The view-only user check is repeated for each handler that changes data.
                        if (MFGBillUtil.IsViewOnlyUser(View, e))
                        {
                            return;
                        }

                        CreateReserve(e);
                    }
                    break;
                // 批量编辑
                case "tbMoBatchEdit":
                    ShowMoBatchEditForm(e);
                    break;
                case "tbLotSNRE":
                    // This handler is called without the event args and without a view-only check.
                    ProcessLotSNR();
                    break;
                case "tbLUpdateConveyDate":
                    {
                        if (MFGBillUtil.IsViewOnlyUser(View, e))
                        {
                            return;
                        }

                        ModifyConveyDate(e);
                    }
                    break;
            }
        }
    }
}
