/*
 * Handles toolbar clicks on the production order's entry grids by switching on the bar item key
 * and running a guard and then an action for each key. Most guards read the document status or ask
 * MFGBillUtil.IsViewOnlyUser, and refuse a click by setting e.Cancel or returning early.
 * Server-side actions either save through a service helper and refresh the grid, or run as a
 * background task under a loading form. Splitting collects the selected entry IDs, checks the
 * permission, validates every entry, and only then opens the split form with those IDs. Adding a
 * co-product inserts a row into the selected row's group and sets IsCreatingLCProduct, a flag
 * shared with the rest of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单编辑插件
    /// </summary>
    public partial class MOBillEdit : BaseControlEdit
    {

        #region 操作事件、列表事件重写

        /// <summary>
        /// 操作事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // The base handler runs first, so the shared handling is done before any case below
            // can cancel the click.
            base.EntryBarItemClick(e);
            // Read once and reused by several cases; the messages below treat "B" as under audit
            // and "C" as audited.
            string docStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus");
            // Keys are upper-cased, so a bar item registered in any letter case still reaches its
            // case.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBBATCHFILL":
                    // The focused column of FTreeEntity decides whether batch fill may run; it is
                    // upper-cased to match the field keys.
                    string filed = this.View.GetControl<EntryGrid>("FTreeEntity").GetFocusField().ToString().ToUpper();
                    if (StringUtils.EqualsIgnoreCase(filed, "FBOMID") ||
                        StringUtils.EqualsIgnoreCase(filed, "FUNITID"))
                    {
                        e.Cancel = true;
                        // where条件的BomID和UnitID只能通过主产品去取，统一用批量填充的方式
                        return;
                    }
                    // On the material column the fill is allowed, and the current row's 1-based
                    // FSeq is stored with the flag in fields shared across the class.
                    if (StringUtils.EqualsIgnoreCase(filed, "FMATERIALID")){
            int seq = MFGBillUtil.GetValue<int>(this.View.Model, "FSeq",this.Model.GetEntryCurrentRowIndex("FTreeEntity"));
            
						currentBatchFillSeq =seq;
                        isBatchFillMaterialOrBom = true;
                    }
                    break;
                case "TBSPLITROW":
                    SplitRow();
                    break;
                case "TBPICKQTY"://改变分录行的已领已补数量中的领料数量
                    //服务端调用设置已领已补数量
                    List<long> moEntryIds = new List<long>();

                    #region 校验是否有单据修改权限
                    // Passed unchanged to UpdateMoPickQty; nothing in this case sets it to false.
                    bool isJudge = true;
                    // View-only users leave before any server call; e is handed over so the helper
                    // can deal with the click.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    #endregion

                    int[] selectedRows = this.View.GetControl<EntryGrid>("FTreeEntity").GetSelectedRows();
                    DynamicObjectCollection ddRows;
                    ddRows = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
                    // Selected rows are zero-based positions in the TreeEntity collection, so each
                    // one indexes ddRows directly to read the entry ID.
                    if (!ListUtils.IsEmpty(selectedRows) && ddRows.Count > 0)
                    {
                        foreach (int item in selectedRows)
                        {
                            moEntryIds.Add(ddRows[item].GetDynamicValue<long>("ID", 0));
                        }
                    }

                    // Duplicates are removed first; the call is still made when nothing is
                    // selected, with an empty list.
                    MOServiceHelper.UpdateMoPickQty(this.Context, moEntryIds.Distinct().ToList(), isJudge);
                    // The service has already saved the quantities, so only the grid is reloaded
                    // from the server.
                    this.View.UpdateView("FTreeEntity");//服务端已经保存，界面只要调用UpdateView即可
                    // After the reload, the workshop and plan date editors are disabled again on
                    // every row.
                    this.LockEntity();
                    break;

                case "TBNEWLCPRODUCT":
                    {
                        // Both the under-audit and audited states block adding a co-product,
                        // unlike the row cases below, which block only "C".
                        if(docStatus == "B" || docStatus == "C")
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(ResManager.LoadKDString("单据状态是审核中或已审核，不允许新增联副产品", "015078000028450", SubSystemType.MFG),
                                    MessageBoxType.Notice);
                            return;
                        }

                        IEnumerable<DynamicObject> selectedRowsData = View.GetSelectedRowDatas("FTreeEntity");
                        if (selectedRowsData.Count() <= 0)
                        {
                            e.Cancel = true;
                            this.View.ShowErrMessage(ResManager.LoadKDString("未选中主产品，无法新增联副产品！", "015078000025178", SubSystemType.MFG), "");
                        }
                        else
                        {
                            // The clicked row's Seq is 1-based, for example 3; CreateLcProduct
                            // reads that row at index 2 and inserts the new row at index 3,
                            // directly below it.
                            int currentRow = selectedRowsData.First().GetDynamicObjectItemValue<int>("Seq", 0);
                            CreateLcProduct(currentRow);
                            // The flag set inside CreateLcProduct is cleared once all the SetValue
                            // calls there have run.
                            IsCreatingLCProduct = false;
                        }
                    }
                    break;

                case "TBSPLITENTRYMO":
                    ShowFormByMoSplit(e, "PRD_MoSplit");
                    break;
                case "TBDELETEENTRY":  //删除行并更新对应分录数据
                    // Only an audited order blocks deleting rows; under-audit orders ("B") pass
                    // through.
                    if (docStatus == "C")
                    {
                        e.Cancel = true;
                        string billNo = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("生产订单{0}已审核，不允许操作删除行！", "015078000012566", SubSystemType.MFG), billNo));
                    }
                    break;
                case "TBNEWROW":
                    // Same rule as deleting: only status "C" stops a new row.
                    if (docStatus == "C")
                    {
                        e.Cancel = true;
                        string newRowBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("生产订单{0}已审核，不允许操作新增行！", "015078000012567", SubSystemType.MFG), newRowBillNo));
                    }
                    break;
                case "TBLOCK":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    // The true or false argument is the only difference between locking and
                    // unlocking the scheduled detail.
                    this.ScheduledDetailLock(true);
                    break;
                case "TBLOCKCANCEL":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.ScheduledDetailLock(false);
                    break;
                case "TBDELETESCHEDULE":
                    List<string> MoIdList = new List<string>();
                    // The network-control lookup is keyed by the order header FID, so the check
                    // covers the whole order and not single rows.
                    MoIdList.Add(Convert.ToString(MFGBillUtil.GetValue<long>(this.View.Model, "FID")));

                    // Any returned control record means another scheduling run holds this order,
                    // so deleting the schedule is refused until it ends.
                    if (MFGServiceHelper.GetNetworkCtrl(this.Context, MoIdList, "00505691-4363-a96d-11ea-1a3442bd7171").Count() > 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("当前生产订单正在进行排产,请等待排产结束后再进行删除排产操作！",
                                                           "015078000021080", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    ScheduleCancel();
                    break;
                case "TBUPDATEPPBOM":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.SynUpdatePPBom(e);
                    break;
                case "TBUPDATESCHEDULESUMQTY":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    // Only the selected rows of the scheduled-detail entity are sent to the task.
                    var rows = this.View.GetSelectedRowDatas("FScheduledEntity").ToList();
                    // TaskId is read from this new item while the parameter list is built, so the
                    // service receives the same ID the loading form tracks.
                    var param = new TaskProxyItem();
                    var parameters = new List<object>()
                    {
                        this.Context,
                        rows,
                        param.TaskId,
                        "PRD_MO"
                    };
                    param.Parameters = parameters.ToArray();
                    // The service is found by assembly-qualified name and method name, and the
                    // parameter array must match that method's order: context, rows, task ID, form
                    // ID.
                    param.ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
                    param.MethodName = "UpdateScheduledQtyAMoScheduedDetail";
                    // The loading form polls the task's progress every interval of 1.
                    param.ProgressQueryInterval = 1;
                    param.Title = ResManager.LoadKDString("生产订单排产-[更新已排]操作", "0151515153530000013109", SubSystemType.MFG);
                    FormUtils.ShowLoadingForm(this.View, param, null, true, (op) =>
                    {
                        // The view may already be closed when the task finishes; results and
                        // errors are cleared and the form refreshed only while it exists.
                        if (this.View != null)
                        {
                            op.OperateResult.Clear();
                            op.ValidationErrors.Clear();
                            this.View.Refresh();
                        }
                    });
                    break;
                case "TBCREATERESERVE":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.CreateReserve(e);
                    break;
                case "TBTNEWLCPRODUCT":
                    // Repeats the TBNEWLCPRODUCT rules for a second key, but shows the message
                    // before cancelling.
                    if(docStatus == "B" || docStatus == "C")
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("单据状态是审核中或已审核，不允许新增联副产品", "015078000028450", SubSystemType.MFG),
                                    MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }
                    IEnumerable<DynamicObject> selectedRowsDatas = View.GetSelectedRowDatas("FTreeEntity");
                    if (selectedRowsDatas.Count() <= 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("未选中主产品，无法新增联副产品！", "015078000025178", SubSystemType.MFG), "");
                        e.Cancel = true;
                    }
                    else
                    {
                        int masterRowSeq = selectedRowsDatas.First().GetDynamicObjectItemValue<int>("Seq", 0);
                        CreateLcProduct(masterRowSeq);
                        IsCreatingLCProduct = false;
                    }
                  
                    break;
                case "TBUPDATECONVEYDATE":  //批量修改投产日期
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.ModifyConveyDate(e);
                    break;
            }
        }

        //打开拆分生产订单步骤
        private void ShowFormByMoSplit(BarItemClickEventArgs e,string formId)
        {
            // The form ID doubles as the permission business object, so the check is for the split
            // form itself.
            if(!VaildateIsHavePermission(formId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有“拆分生产订单”的“查看”权限！", "015078000036362", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            List<long> moEntryIds = new List<long>();
            int[] selectedRows = this.View.GetControl<EntryGrid>("FTreeEntity").GetSelectedRows();
            DynamicObjectCollection ddRows = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // With nothing selected the click is neither cancelled nor reported; the form is
            // simply not opened.
            if (ListUtils.IsEmpty(selectedRows))
            {
                return;
            }

            foreach (int item in selectedRows)
            {
                moEntryIds.Add(ddRows[item].GetDynamicValue<long>("ID", 0));
            }           
            // The validation needs database values such as reported quantities and release dates,
            // so the order info is loaded per entry ID.
            DynamicObjectCollection moInfos = MOServiceHelper.GetMoInfoByMoEntryId(this.Context, moEntryIds);
            string errMessage= string.Empty;
            bool reason= true;
            reason = ValidateProDuctType(moInfos, out errMessage);
            if (!reason)
            {
                this.View.ShowErrMessage(errMessage, "");
                e.Cancel = true;
                return;
            }

            var listShowParameter = new DynamicFormShowParameter();
            listShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            listShowParameter.FormId = formId;
            // The split form receives the entry IDs through the complex parameters under the key
            // "MoEntryIds".
            listShowParameter.CustomComplexParams.Add("MoEntryIds", moEntryIds);
            this.View.ShowForm(listShowParameter);
        }


        /// <summary>
        /// Checks every entry and collects every failure, one line each, in errMessage, so the user
        /// sees all problems at once; it returns false if any entry fails.
        /// </summary>
        private bool ValidateProDuctType(DynamicObjectCollection moInfos, out string errMessage)
        {
            bool isPassed = true;
            StringBuilder sb = new StringBuilder();
            List<long> prdOrgIds = moInfos.Select(x => x.GetDynamicValue<long>("FPRDORGID", 0)).Distinct().ToList();
            // Last closed dates are fetched once for all distinct production orgs and then looked
            // up per entry.
            List<KeyValuePair<long, string>> orgHSLass = FINServiceHelperForMFG.GetHSLastClosedDate(this.Context, prdOrgIds);

            foreach (DynamicObject moInfo in moInfos)
            {
                string productType = moInfo.GetDynamicValue<string>("FPRODUCTTYPE", null);
                long seq = moInfo.GetDynamicValue<long>("FSEQ", 0);
                string billNo = moInfo.GetDynamicValue<string>("FBILLNO", null);
                string status = moInfo.GetDynamicValue<string>("FSTATUS", null);
                decimal qty = moInfo.GetDynamicValue<decimal>("FQTY", 0);
                decimal rptQty = moInfo.GetDynamicValue<decimal>("RPTQTY", 0);
                decimal repQty = moInfo.GetDynamicValue<decimal>("FREPQUASELAUXQTY", 0);
                DateTime planStartDate = moInfo.GetDynamicValue<DateTime>("FCONVEYDATE", default(DateTime));
                long prdOrgId = moInfo.GetDynamicValue<long>("FPRDORGID", 0);

                // Only product type "1" (a main product) may be split; any other type adds the
                // co-product message.
                if (!productType.Equals("1"))
                {
                    sb.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单第{1}行分录的产品类型是联副产品，不允许拆分。", "015078000036363", SubSystemType.MFG) + "\n", billNo, seq);
                    isPassed = false;
                }
                //“计划确认”及“下达”的，允许拆分。
                if (!status.Equals("2") && !status.Equals("3") && !status.Equals("4"))
                {
                    sb.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单第{1}行分录的业务状态不是计划确认、开工、下达，不允许拆分。", "015078000036364", SubSystemType.MFG) + "\n", billNo, seq);
                    isPassed = false;
                }
                // The quantity must exceed both selected quantities: qty 100 with rptQty 100
                // fails, while qty 100 with rptQty 60 and repQty 40 passes.
                if (qty <= repQty || qty <= rptQty)
                {
                    sb.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单第{1}行分录的生产数量<=汇报选单数量或者<=报废品入库选单数量+不合格品入库选单数量+合格品入库选单数量+返工品入库选单数量,不允许拆分。",
                        "015078000021671", SubSystemType.MFG) + "\n", billNo, seq);
                    isPassed = false;
                }

                //下达日期<关账日期，阻止拆分
                // Only a set release date is checked, and only while the parameter that allows
                // splitting orders released before closing is off (it is on when not set).
                if (planStartDate != default(DateTime)
                    && !MFGServiceHelper.GetSystemProfile<bool>(this.Context, prdOrgId, "MFG_ProducutonParameter", "IsPermitDoConveryBfHSClose", true))
                {
                    // An org missing from the lookup yields a default pair; new DateTime() is the
                    // fallback given to the conversion.
                    System.DateTime lastClosedDate = orgHSLass.Where(x => x.Key == prdOrgId).FirstOrDefault().Value.ConvertTo<System.DateTime>(new DateTime());
                    // Strictly earlier only: a release date equal to the closed date passes.
                    if (System.DateTime.Compare(planStartDate, lastClosedDate) < 0)
                    {
                        sb.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单第{1}行分录下达日期，在关账日期之前，不允许拆分。", "015078000036366", SubSystemType.MFG) + "\n", billNo, seq);
                        // The hint about the system parameter is appended after each failing
                        // entry's line, with no newline after it.
                        sb.Append(ResManager.LoadKDString("若您不需要控制，可以进入生产管理系统参数中勾选“允许变更或拆分关账前下达的生产订单”", "015078000028451", SubSystemType.MFG));
                        isPassed = false;
                    }

                }

            }
            //生产订单分录：单据状态不是计划确认、开工、下达、联副产品。
            errMessage = sb.ToString();
            return isPassed;
        }

        /// <summary>
        ///根据传入功能ID，验证当前用户是否具有操作权限
        /// </summary>
        /// <param name="perItemId"></param>
        /// <returns></returns>
        private bool VaildateIsHavePermission(string perItemId)
        {
            Context currContext = this.Context;
            BusinessObject bizObj = new BusinessObject();
            bizObj.Id = perItemId;
            bizObj.SubSystemId = this.View.Model.SubSytemId;
            // The result's Passed flag alone decides the outcome; the caller's message calls this
            // the view permission.
            PermissionAuthResult userPermList = PermissionServiceHelper.FuncPermissionAuth(currContext, bizObj, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (userPermList.Passed)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 创建联副产品
        /// <summary>
        /// currentRow is the 1-based Seq of the clicked row; both toolbar cases leave materilId at
        /// 0.
        /// </summary>
        private void CreateLcProduct(int currentRow, long materilId = 0)
        {
            IsCreatingLCProduct = true;
            int currentGroup = MFGBillUtil.GetValue<int>(this.Model, "FGroup", currentRow - 1);
            // Group 0 means the clicked row has no group yet, so a new group number is given to
            // that row before the new row joins it.
            if (currentGroup == 0)
            {
                int newGroup = GetNewProductGroupNo();
                this.Model.SetValue("FGroup", newGroup, currentRow - 1);
                currentGroup = newGroup;
            }

            Entity entity = this.View.BillBusinessInfo.GetEntity("FTreeEntity");
            DynamicObjectCollection rows = this.View.Model.GetEntityDataObject(entity);

            // Rows are grouped by their Group value to find the members of the clicked row's
            // group.
            var rowGroup = rows.GroupBy(o => o.GetDynamicValue<int>("Group", 0)).ToDictionary(d => d.Key);
            IGrouping<int, DynamicObject> currentGroupVal;
            rowGroup.TryGetValue(currentGroup, out currentGroupVal);

            // The group's row with ProductType 1 is its master; its Seq minus 1 gives the master
            // row's index, which is kept in CurrentMasterRow.
            CurrentMasterRow = currentGroupVal.Where(o => o.GetDynamicValue<int>("ProductType", 0) == 1).Select(o => o.GetDynamicValue<int>("Seq", 0)).First() - 1;
            long CurrentWorkShopId = MFGBillUtil.GetValue<long>(this.View.Model, "FWorkShopID", CurrentMasterRow);
            DateTime startDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FPlanStartDate", CurrentMasterRow);
            DateTime finishDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FPlanFinishDate", CurrentMasterRow);
            int status = MFGBillUtil.GetValue<int>(this.View.Model, "FStatus", CurrentMasterRow);

            // Inserting at index currentRow puts the new row right after the clicked row, and
            // every SetValue below targets that index.
            this.Model.InsertEntryRow("FTreeEntity", currentRow);
            this.Model.SetValue("FGroup", currentGroup, currentRow);
            // Type 2 marks the inserted row as a co-product, not a main product.
            this.Model.SetValue("FProductType", 2, currentRow);
            this.Model.SetValue("FMaterialId", materilId, currentRow);
            // Workshop, plan dates and status are copied from the group's master row, not from the
            // clicked row.
            this.Model.SetItemValueByID("FWorkShopID", CurrentWorkShopId, currentRow);
            this.Model.SetValue("FPlanFinishDate", finishDate, currentRow);
            this.Model.SetValue("FPlanStartDate", startDate, currentRow);
            this.Model.SetValue("FStatus", status, currentRow);
            // FIsNewLc flags this row as added here.
            this.Model.SetValue("FIsNewLc", 1, currentRow);

        }
        #endregion

        #region 联副产品相关逻辑
        /// <summary>
        /// Disables the workshop, plan start and plan finish editors on every row of FTreeEntity,
        /// one row at a time.
        /// </summary>
        private void LockEntity()
        {
            int rowcount = this.Model.GetEntryRowCount("FTreeEntity");
            for (int i = 0; i < rowcount; i++)
            {
                var control1 = this.View.GetFieldEditor("FWorkShopID", i) as Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control;
                control1.Enabled = false;
                var control2 = this.View.GetFieldEditor("FPlanStartDate", i) as Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control;
                control2.Enabled = false;
                var control3 = this.View.GetFieldEditor("FPlanFinishDate", i) as Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control;
                control3.Enabled = false;
            }
        }

        #endregion
    }
}
