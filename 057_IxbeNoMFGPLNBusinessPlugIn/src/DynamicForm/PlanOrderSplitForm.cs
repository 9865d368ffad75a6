/*
 * Form for splitting one plan order into several child rows in the entity FEntity. OnInitialize
 * takes the plan order from the parent view's session and registers a rule that recomputes a row's
 * confirmed finish date whenever its quantity, start date, production department or work center
 * changes. OnLoad replaces the model with a data object built from that order. Each new row gets
 * defaults and a computed finish date. The batch-split entry button opens a floating dialog and
 * turns its answer into equal rows plus a remainder row. Confirm runs EntryCheck and, only if it
 * passes, returns the entry rows to the parent and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper;


namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单拆分显示界面插件
    /// </summary>
    [Description("计划订单拆分显示界面插件")]
    public class PlanOrderSplitForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 拆分的计划订单
        /// </summary>
        public DynamicObject planOrderItem { get; set; }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            DynamicFormOpenParameter dyParam = e.Paramter;
            object strKey = dyParam.GetCustomParameters()["SPLITFORM_PARAMETER"];
            // The parameter holds a session key, and the parent's session entry under it is the
            // plan order. It must be set here because OnLoad, ResetFinishDate,
            // AfterCreateNewEntryRow and EntryCheck all read it, and they cast it to
            // PlanOrderBillView.
            if (this.View.ParentFormView != null)
            {
                object obj = this.View.ParentFormView.Session[strKey.ToString()];
                planOrderItem = (DynamicObject)obj;
            }

            //拆分数量、确认采购/生产日期、生产部门（生产类/委外）、已选工作中心（生产类/委外）
            //重算确认到货/完工日期
            this.View.RuleContainer.AddPluginRule("FEntity",
                RaiseEventType.OnDataChange,
                ResetFinishDate,
                "FSplitQty", "FChildFirmStartDate", "FChildPrdDptId", "FChildRqPrdId");
        }
        /// <summary>
        /// 重置结束时间
        /// </summary>
        /// <param name="dynamicRow"></param>
        /// <param name="row"></param>
        private void ResetFinishDate(DynamicObject dynamicRow, object row)
        {
            // Runs through the rule registered in OnInitialize and is also called directly from
            // AfterCreateNewEntryRow. The row argument of the rule delegate is ignored, and
            // dynamicRow identifies the row.
            PlanOrderBillView dyPlanOrder = (PlanOrderBillView)planOrderItem;
            //日期计算参数
            ComputeFinishDateArgs calParam = new ComputeFinishDateArgs();

            //物料
            calParam.MaterialId = dyPlanOrder.SupplyMaterialId_Id;

            // Calendar owner chosen below: release type "2" uses the supply organization with the
            // org calendar. Type "1" uses the row's production department, and any other type uses
            // the row's work center; both of these use the department calendar.
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryDataObjs = this.View.Model.GetEntityDataObject(entryEntity);
            // A 1-based row number is passed to the date service.
            calParam.rowIndex = entryDataObjs.IndexOf(dynamicRow) + 1;

            //计算任务类型(1:生产类;2:委外;3:采购)
            string releaseType = dyPlanOrder.ReleaseType;
            //生产部门
            long prdDeptId = Convert.ToInt64(dynamicRow["ChildPrdDptId_Id"]);
            //工作中心（生产类/委外）
            long rqPrdId = Convert.ToInt64(dynamicRow["ChildRqPrdId_Id"]);
            //需求缺口(系统建议量)
            decimal splitQty = Convert.ToDecimal(dynamicRow["SplitQty"]);
            //日历基准组织/部门
            calParam.CalRefId = releaseType.Equals("2") ? dyPlanOrder.SupplyOrgId_Id : (releaseType.Equals("1") ? prdDeptId : rqPrdId);
            //日历属主层(1:OrgCalendar;2:DeptCalendar;)
            calParam.CalRefType = releaseType.Equals("2") ? Enums.Enu_CalendarOwnerLayerType.OrgCalendar : Enums.Enu_CalendarOwnerLayerType.DeptCalendar;

            //开始(结束)时间
            calParam.StartTime = Convert.ToDateTime(dynamicRow["ChildFirmStartDate"]);
            //源日期字段名称(计划开始(结束)日字段名称)
            calParam.SrcDateFieldName = ResManager.LoadKDString("确认采购/生产日期", "015098000002924", SubSystemType.MFG);
            calParam.DestDateFieldName = ResManager.LoadKDString("确认到货/完工日期", "015098000002925", SubSystemType.MFG);
            //实体标识
            calParam.EntityKey = "FEntity";

            //基准组织
            calParam.MainOrgId = (dyPlanOrder.SupplyOrgId_Id);

            //基准数量
            calParam.BaseQty = (dyPlanOrder.BaseFirmQty * splitQty / dyPlanOrder.FirmQty);

            //调用接口计算结束日期
            DateTime completeDate = PLNCommonServiceHelper.GetFinishDate(this.Context, calParam);

            // The base quantity sent above scales the order's base firm quantity by the row's
            // share. For example, BaseFirmQty 200, FirmQty 100 and SplitQty 30 give 60. The
            // computed date is written through the model on this specific row.
            Field fieldFinishDate = this.View.BusinessInfo.GetField("FChildFirmFinishDate");
            this.View.Model.SetValue(fieldFinishDate, dynamicRow, completeDate);
        }
        /// <summary>
        /// 分录新增行的处理
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            DynamicObjectCollection dycEntrys = View.Model.GetEntityDataObject(e.Entity);
            //计划订单单据动态对象
            PlanOrderBillView dyPlanOrder = (PlanOrderBillView)planOrderItem;

            // The header supply organization is set again each time a row is added.
            View.Model.SetValue("FSupplyOrgId", planOrderItem["SupplyOrgId"]);//供应组织
            // The start date is written straight into the row object, and the finish date is then
            // computed by the explicit ResetFinishDate call below.
            dycEntrys[e.Row]["ChildFirmStartDate"] = dyPlanOrder.FirmStartDate;//确认采购/生产日期
            
            // Set by ID on the new row's index, using the order's production department.
            this.Model.SetItemValueByID("FChildPrdDptId", dyPlanOrder.PrdDeptId_Id, e.Row); //生产部门

            ResetFinishDate(dycEntrys[e.Row], null);//初始化默认的计划完工日期。
             // Reloads reference objects for the whole data object so that referenced fields on
             // the header and the new row are filled in.
             DBServiceHelper.LoadReferenceObject(Context, new DynamicObject[] { this.Model.DataObject }, View.BusinessInfo.GetDynamicObjectType(), true);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The whole model data object is replaced with one built from the plan order, which is
            // why the supply organization has to be set again on the next line.
            DynamicObject dyPlanOrderDataModel = PlanOrderServiceHelper.BuildDataModel(Context, planOrderItem);
            View.Model.DataObject = dyPlanOrderDataModel;
            View.Model.SetValue("FSupplyOrgId", planOrderItem["SupplyOrgId"]);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            Entity entryEntity = null;
            DynamicObjectCollection entryDataObjs = null;
            FormResult formResult = null;
            // Only the TBCONFIRM item is handled; other toolbar items do nothing here.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBCONFIRM"://确认
                    // 单据汇总、检查、询问、保存、关闭单据。
                    if (EntryCheck())//11)若分录列表检查通过则将相应页面返回的数据进行汇总，校验未通过则停留在该页面。
                    {
                        //得到出入参数对象
                        entryEntity = View.BusinessInfo.GetEntity("FEntity");
                        // The parent receives this entry row collection itself as the form result.
                        // If EntryCheck fails, the form stays open with its error shown.
                        entryDataObjs = View.Model.GetEntityDataObject(entryEntity);

                        //返回结果
                        formResult = new FormResult(entryDataObjs);
                        View.ReturnToParentWindow(formResult);
                        View.Close();
                    }
                    break;
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey.ToUpperInvariant())
            {
                // The batch-split button works on the entry's current row.
                case "TBNBATCHSPLIT":
                    this.ShowBatchSplitForm();
                    break;
            }


        }

        /// <summary>
        /// 显示明细中的批量拆分的动态表单界面
        /// </summary>
        private void ShowBatchSplitForm()
        {
            //打开一个浮动窗口，按选中的行数，显示窗体，窗体显示拆分此物料的默认数量，单位默认等于拆分物料对应的单位，然后返回调用界面
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            // The two custom parameter keys added below are the ones
            // PlanOrderBatchSplit.OnInitialize reads.
            showParam.FormId = "PLN_PLANORDERBATCHSPLIT";

            Entity entryEntity = View.BusinessInfo.GetEntity("FEntity");
            //选中行的数据
            DynamicObject rowData = View.Model.GetEntityDataObject(entryEntity, View.Model.GetEntryCurrentRowIndex("FEntity"));
            // If there is no current row, no dialog opens.
            if (rowData != null)
            {
                // A missing quantity defaults to 0. The value is passed as a string and becomes
                // the dialog's upper limit for count × quantity.
                decimal splitQty = rowData.GetDynamicObjectItemValue<decimal>("SplitQty", 0);

                showParam.CustomParams.Add("CHILDQTY_PARAMETER", Convert.ToString(splitQty));
                showParam.CustomParams.Add("CHILDUNIT_PARAMETER", View.Model.DataObject.GetDynamicObjectItemValue<string>("FUnitID_Id", null));

                showParam.OpenStyle.ShowType = ShowType.Floating;
                showParam.ParentPageId = this.View.PageId;
                // The callback runs when the dialog closes. splitQty is the value captured before
                // it opened, and it is used again to compute the remainder.
                this.View.ShowForm(showParam, resultData =>
                {
                    if (resultData != null && resultData.ReturnData != null)
                    {
                        // The cast matches the two-element List<decimal> that PlanOrderBatchSplit
                        // returns. Cancel returns no data, so nothing is changed.
                        ChildOrderBatchSplit((List<decimal>)resultData.ReturnData, entryEntity, splitQty);
                    }
                });

            }

        }

        /// <summary>
        /// 子订单批量拆分
        /// </summary>
        /// <param name="lstReturnData">返回的数据：0 拆分单数，1 每单数量</param>
        private void ChildOrderBatchSplit(List<decimal> lstReturnData, Entity entity, decimal splitQty)
        {
            //如果默认值相等直接返回
            if (lstReturnData[0] == 1 && lstReturnData[1] == splitQty)
            {
                // One order of the full quantity would just recreate the same row, so nothing
                // changes.
                return;
            }
            //先把选择的行删除
            this.View.Model.DeleteEntryRow("FEntity", View.Model.GetEntryCurrentRowIndex("FEntity"));
            // Done after the current row is deleted, so the collection holds only the remaining
            // rows.
            DynamicObjectCollection entryDataObjs = View.Model.GetEntityDataObject(entity);
            //插拆分的行数
            DynamicObject dynamicRow;


            // Index 0 is the order count, and the int loop counter is compared with it as a
            // decimal.
            for (int i = 0; i < lstReturnData[0]; i++)//返回的数据 0放拆分的临数  1返回拆分单件数
            {
                dynamicRow = new DynamicObject(entity.DynamicObjectType);
                dynamicRow["SplitQty"] = lstReturnData[1];
                // Seq is taken from the collection's count when each row is built, with 1 added.
                dynamicRow["Seq"] = entryDataObjs.Count + 1;
                this.View.Model.CreateNewEntryRow(entity, -1, dynamicRow);
            }

            //切分后的数量-批量数量=剩余
            decimal originalQty = splitQty- lstReturnData[0] * lstReturnData[1];
            // Example: splitQty 100 split as 3 × 30 leaves 10, so three rows of 30 and one row of
            // 10 are added. Split as 4 × 25, it leaves 0 and no extra row is added.
            if (originalQty > 0) //如果大于0
            {
                //插入剩余数量的新行
                DynamicObject lastRow = new DynamicObject(entity.DynamicObjectType);
                lastRow["SplitQty"] = originalQty;
                lastRow["Seq"] = entryDataObjs.Count + 1;
                this.View.Model.CreateNewEntryRow(entity, -1, lastRow);
            }

            // The grid is refreshed once after all rows are inserted.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 分录行检查
        /// </summary>
        /// <returns>true/false</returns>
        private bool EntryCheck()
        {
            //检查是否至少需要分成两张以上订单
            Entity entity=View.BusinessInfo.GetEntity("FEntity");
            PlanOrderBillView planOrder = (PlanOrderBillView)planOrderItem;
            //原始计划订单数量
            decimal originFirmQty = planOrder.FirmQty;
            DynamicObjectCollection entryDataObjs = View.Model.GetEntityDataObject(entity);
            // Zero or one row is rejected, because a split must produce at least two orders.
            if (entryDataObjs.Count<=1)
            {
                View.ShowMessage(ResManager.LoadKDString("计划订单至少要拆分成两张。", "015098000002926", SubSystemType.MFG));
                return false;
            }
            //各拆分行 已拆分数量和等于原始计划订单确认订单量
            decimal total = entryDataObjs.Sum(e => e["SplitQty"] != null ? Convert.ToDecimal(e["SplitQty"]) : 0);
            // Null quantities count as 0. For example, rows 30+30+30+10 pass only if the original
            // FirmQty is exactly 100.
            if (total != originFirmQty)
            {
                this.View.ShowMessage(ResManager.LoadKDString("拆分后计划订单的已拆分数量之和须等于原计划订单的确认订单量。", "015098000017267", SubSystemType.MFG));
                 return false;
            }
            // Only the server date's day part is used, so the checks below compare calendar days.
            DateTime curTime = MFGServiceHelper.GetSysDate(this.Context).Date;//获取服务器当前时间
            // Loads the current user's PLN_PLANORDER parameter set. The AuOverduePlanOrder flag
            // defaults to false and, when true, skips the two "not before today" checks.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(View.Context, "PLN_PlanOrderParam", true);
            DynamicObject paramConfigObj = UserParamterServiceHelper.Load(View.Context,
                                                                          meta.BusinessInfo,
                                                                          View.Context.UserId,
                                                                          "PLN_PLANORDER",
                                                                          "UserParameter");
            //允许下达过期耗料日期的计划订单
            bool blnCanSubmitInvalid = paramConfigObj.GetDynamicObjectItemValue<bool>("AuOverduePlanOrder", false);
            foreach (DynamicObject rowData in entryDataObjs)
            {
                // This 1-based number is used in every error message. Checking stops at the first
                // row that fails.
                int rowIndex = entryDataObjs.IndexOf(rowData) + 1;
                //分录必录项校验
                if (rowData["ChildFirmStartDate"] == null || rowData["ChildFirmFinishDate"] == null)
                {
                    this.View.ShowErrMessage(string.Format((ResManager.LoadKDString("第{0}行分录日期字段是必录！", "015098000002928", SubSystemType.MFG)), rowIndex), "");
                    return false;
                }
                //日期逻辑性校验

                //获取确认采购/生产日期、确认到货/完工日期
                DateTime startDate = Convert.ToDateTime(rowData["ChildFirmStartDate"]);
                // Both dates must be present, since the null check above returns early before
                // these conversions.
                DateTime endDate = Convert.ToDateTime(rowData["ChildFirmFinishDate"]);

                //如果确认采购/生产日期大于确认到货/完工日期
                if (startDate.Date > endDate.Date)
                {
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行分录确认采购/生产日期不能大于确认到货/完工日期！", "015098000002929", SubSystemType.MFG), rowIndex), "");
                    return false;
                }

                //如果确认采购/生产日期小于当前日期
                if (startDate.Date < curTime && !blnCanSubmitInvalid)
                {
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行分录确认采购/生产日期不能小于当前日期！", "015098000002930", SubSystemType.MFG), rowIndex), "");
                    return false;
                }
                //如果确认到货/完工日期小于当前日期
                if (endDate.Date < curTime && !blnCanSubmitInvalid)
                {
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行分录确认到货/完工日期不能小于当前日期！", "015098000002931", SubSystemType.MFG), rowIndex), "");
                    return false;
                }

                //生产类、委外订单班组+确认采购/生产日期、(生产类订单:计划开始日期)工作中心不能在休息日上。
                //工作中心(部门)
                long baseId = 0;
                //日历属主层
                Enums.Enu_CalendarOwnerLayerType calendarOwnerLayerType = Enums.Enu_CalendarOwnerLayerType.OrgCalendar;


                // Picks the calendar owner for the working-day checks. SubRequest uses the
                // purchase department and Mo or SCLSCDJH use the production department, both with
                // the department calendar; any other type uses the supply organization with the
                // org calendar.
                if (planOrder.ReleaseType.Equals(((int)Enums.Enu_ReleaseType.SubRequest).ToString("D")))
                {
                    baseId = planOrder.PurDeptId_Id;
                    calendarOwnerLayerType = Enums.Enu_CalendarOwnerLayerType.DeptCalendar;
                }
                else if (planOrder.ReleaseType.Equals(((int)Enums.Enu_ReleaseType.Mo).ToString("D")) || planOrder.ReleaseType.Equals(((int)Enums.Enu_ReleaseType.SCLSCDJH).ToString("D")))
                {
                    baseId = planOrder.PrdDeptId_Id;
                    calendarOwnerLayerType = Enums.Enu_CalendarOwnerLayerType.DeptCalendar;
                }
                else
                {
                    // This choice depends only on the order, not on the row, so every row is
                    // checked against the same calendar.
                    baseId = planOrder.SupplyOrgId_Id;
                    calendarOwnerLayerType = Enums.Enu_CalendarOwnerLayerType.OrgCalendar;
                }

                //如果（确认采购/生产）日期不在工作日历上，提示消息
                if (!PLNCommonServiceHelper.JudgeDateCalender(Context
                    , startDate
                    , baseId
                    , calendarOwnerLayerType
                    , planOrder.SupplyOrgId_Id))
                {
                    // The start date and then the finish date must each be a working day on the
                    // chosen calendar, checked under the supply organization.
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行分录确认采购/生产日期没有在工作日历上！", "015098000002932", SubSystemType.MFG), rowIndex), "");
                    return false;
                }

                //如果（确认到货/完工）日期不在工作日历上，提示消息
                if (!PLNCommonServiceHelper.JudgeDateCalender(Context
                    , endDate
                    , baseId
                    , calendarOwnerLayerType
                    , planOrder.SupplyOrgId_Id))
                {
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行分录确认到货/完工日期没有在工作日历上！", "015098000002933", SubSystemType.MFG), rowIndex), "");
                    return false;
                }
            }

            // Reached only when the row count, the quantity total and every row's date checks all
            // pass.
            return true;
        }
    }
}
