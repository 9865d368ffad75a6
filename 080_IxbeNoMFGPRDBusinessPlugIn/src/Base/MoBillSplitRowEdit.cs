/*
 * Runs a pop-up form that splits one tree-entry row of a production order into several new rows.
 * OnInitialize takes the row the parent form placed in its session and finds the owning order and
 * matching tree entry, and OnLoad then fills the header figures and a first split row once. The
 * splittable amount is the entry quantity minus the larger of the reported and in-stock selections
 * minus the sum of all split rows, so every row change recomputes FTotalSplitQty. On OK the rows
 * and work calendar are validated, and then, depending on a production parameter and on the picked
 * and stock-ready quantities, MOServiceHelper.SplitMoBill is called, the header data goes back to
 * the parent and the form closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Base
{
    /// <summary>
    /// 拆分生产订单分录行动态表单
    /// </summary>
    [Description("拆分生产订单分录行动态表单"), HotUpdate]
    public class MoBillSplitRowEdit : AbstractDynamicFormPlugIn
    {
        #region 字段定义
        /// <summary>
        /// The order that owns the row being split. It stays null when the parent session supplied
        /// no input, and OnLoad and AfterCreateNewEntryRow then do nothing.
        /// </summary>
        private MoBillView splitMoBill = null;
        /// <summary>
        /// The tree entry being split, matched to the passed row by Seq.
        /// </summary>
        private MoBillView.TreeEntity splitMoBillTreeEntity = null;
        /// <summary>
        /// Date service created by CalcDateWithCalendar on its first run and reused for every later
        /// rule call.
        /// </summary>
        private FormBusinessService workCalendarCalcService;
        /// <summary>
        /// Set only at the end of InitData. Until then AfterCreateNewEntryRow leaves new rows
        /// alone, because InitData fills row 0 itself, and once it is set InitData will not run
        /// again when the form is reactivated.
        /// </summary>
        private bool firstLoad = false;

        /// <summary>
        /// 已备料数量
        /// </summary>
        private decimal stockReadyQty = 0;

        /// <summary>
        /// 基本单位已备料数量
        /// </summary>
        private decimal baseStockReadyQty = 0;
        #endregion 字段定义

        /// <summary>
        /// 事件：插件初始化时，可触发该事件，做相关初始化工作，优先于OnLoad事件
        /// </summary>
        /// <param name="e">参数</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Whenever FPlanStartDate or FBaseQty changes on an FEntity row, CalcDateWithCalendar
            // recomputes that row's FPlanFinishDate from the work calendar.
            View.RuleContainer.AddPluginRule(
                "FEntity",
                RaiseEventType.ValueChanged,
                new Action<BOSActionExecuteContext>(this.CalcDateWithCalendar),
                new String[] { "FPlanStartDate", "FBaseQty" }
            );

            // 父窗体入参不能为空
            if (MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam") != null)
            {
                // 绑定生产订单分录
                DynamicObject splitMoBillEntity = (DynamicObject)MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam");
                // The session value is an entry row, and its Parent is the whole order object,
                // which is wrapped as MoBillView.
                this.splitMoBill = (MoBillView)(DynamicObject)splitMoBillEntity.Parent;
                // If no tree entry has the passed Seq, splitMoBillTreeEntity stays null while
                // splitMoBill is set.
                this.splitMoBillTreeEntity = this.splitMoBill.TreeEntityList.FirstOrDefault(o => o.Seq == splitMoBillEntity.GetDynamicObjectItemValue<Int64>("Seq", 0));
            }
        }

        /// <summary>
        /// 事件：插件界面加载时，每次界面激活都会触发
        /// </summary>
        /// <param name="e">参数</param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without an input row there is nothing to bind, so no data is filled in.
            if (this.splitMoBill == null)
            {
                return;
            }
            InitData();
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // Rows created during the initial load are skipped here, because InitData writes row 0
            // directly.
            if (!this.firstLoad)
            {
                return;
            }
            if (this.splitMoBill == null)
            {
                return;
            }

            int row = e.Row;
            this.View.Model.SetValue("FMaterialId", this.splitMoBillTreeEntity.MaterialId_Id, row);
            this.View.Model.SetValue("FUnitID", this.splitMoBillTreeEntity.UnitId_Id, row);
            this.View.Model.SetValue("FBaseUnitId", this.splitMoBillTreeEntity.BaseUnitId_Id, row);
            // The serial-number unit is read from the underlying data entity by property name and
            // converted to Int64.
            this.View.Model.SetValue("FSNUnitID", Convert.ToInt64(this.splitMoBillTreeEntity.DataEntity["SNUnitID_Id"]), row);
            // A new row defaults to everything still splittable. For example, entry 100, larger of
            // reported and in-stock 20, existing split rows 30 gives 50.
            this.View.Model.SetValue("FSplitQty", GetCanSplitQty(), row);
            this.View.Model.SetValue("FPlanStartDate", this.splitMoBillTreeEntity.PlanStartDate, row);
            this.View.Model.SetValue("FPlanFinishDate", this.splitMoBillTreeEntity.PlanFinishDate, row);
            this.View.Model.SetValue("FWorkShopID", this.splitMoBillTreeEntity.WorkShopID_Id, row);
            // The total must include the new row so that the next GetCanSplitQty call sees a
            // reduced remainder.
            ReCalTotalSplitQty();
        }

        /// <summary>
        /// 事件：模型数据[<strong>具体到行</strong>]更新前触发，与数据的值改变不同，当界面数据的确发生了变化时触发
        /// </summary>
        /// <param name="e">参数</param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // The row's current value, read before the change, is needed because FTotalSplitQty
            // still contains it.
            decimal oldValue = MFGBillUtil.GetValue<decimal>(this.View.Model, "FSplitQty", e.Row, 0, null);
            // The old value is added back and the new one taken off the remainder. For example,
            // remainder 10, old 5, new 20 gives 10 + (5 - 20) = -5, so the edit is cancelled; new
            // 15 gives 0 and is allowed.
            if (e.Key.ToUpper() == "FSplitQty".ToUpper()
                && GetCanSplitQty() + (oldValue - Convert.ToDecimal(e.Value)) < 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("更新数大于可拆分数!", "015078000002306", SubSystemType.MFG));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 事件：行删除后触发
        /// </summary>
        /// <param name="e">参数</param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Recomputing the total returns the deleted row's quantity to the splittable
            // remainder.
            ReCalTotalSplitQty();
        }

        /// <summary>
        /// 事件：当基础资料、辅助资料、单据头的数据已更改时（合计行，分录行数据改变不触发），由系统触发该事件
        /// </summary>
        /// <param name="e">参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // Only FSplitQty changes trigger the recomputation; other fields leave the total
            // untouched.
            if (e.Field.Key.ToUpper() == "FSplitQty".ToUpper())
            {
                ReCalTotalSplitQty();
            }
        }

        /// <summary>
        /// 单据分录新增/删除行按钮操作后触发事件(系统单据分录行工具栏点击)
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey.ToUpper())
            {
                case "TBNEWENTRY":
                    // Only a negative remainder blocks the new row. With exactly zero left, the
                    // row is added and AfterCreateNewEntryRow gives it 0.
                    if (GetCanSplitQty() < 0)
                    {
                        this.View.ShowErrMessage("", ResManager.LoadKDString("没有数据可拆分!", "015078000002307", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "TBBATCHADD":
                    // Batch add works on the row that is current in the entry named by ParentKey.
                    BatchSplitRow(e.ParentKey);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 事件：按钮点击后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpper())
            {
                case "FOK":
                    // This stops a second OK from sending the split twice. The flag is cleared
                    // again when validation fails, when the split is blocked, or when the user
                    // answers No to a prompt.
                    if (isClick)
                    {
                        // isClick is still set while a Yes/No prompt from an earlier click is
                        // open, so this message also appears then.
                        this.View.ShowMessage(ResManager.LoadKDString("请勿重复点击按钮", "015078000016465", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    this.isClick = true;
                    if (ValidataData())
                    {
                        MoBillSplitRowView view = (MoBillSplitRowView)this.View.Model.DataObject;
                        long PrdOrgId = 0;
                        // The production organization comes from the parent's session key PrdOrgID
                        // when the parent is PLN_PCPLATFORM, and otherwise from the parent's
                        // PrdOrgId_Id field.
                        if (this.View.ParentFormView.Model.BusinessInfo.GetForm().Id == "PLN_PCPLATFORM")
                        {
                            PrdOrgId = ((Dictionary<string, object>)this.View.ParentFormView.Session)["PrdOrgID"].ConvertTo<long>(0);
                        }
                        else
                        {
                            PrdOrgId = this.View.ParentFormView.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id", 0);
                        }

                        // "1" splits without asking, "2" asks Yes/No and "3" forbids the split,
                        // with "2" used when the parameter is unset. Any other value falls through
                        // to the stock-ready check below.
                        String MoSplitChkPickMtrlQty = MFGServiceHelper.GetSystemProfile<String>(this.Context, PrdOrgId,"MFG_ProducutonParameter", "MoSplitChkPickMtrlQty", "2");
                        // This is the quantity left on the original row after the split. For
                        // example, entry 100 minus split total 60 leaves 40, and with 50 kits
                        // already picked the first check below fires.
                        decimal leaveQty= view.FPrdMoEntryQty - view.TotalSplitQty;
                        // When neither the picked-kit limit nor the stock-ready limit is crossed,
                        // the else branch splits at once.
                        if (leaveQty < Convert.ToDecimal(view.DataEntity["PickMtlQty"])
                            || leaveQty-this.stockReadyQty<0)
                        {

                            if (leaveQty < Convert.ToDecimal(view.DataEntity["PickMtlQty"]))
                            {
                                var leaveQtyMsg = ResManager.LoadKDString("拆分后当前行剩余数量小于已领套数", "015078000028443", SubSystemType.MFG);
                                switch (MoSplitChkPickMtrlQty)
                                {
                                    case "1":
                                        // With parameter "1" the split goes ahead at once and the
                                        // stock-ready check is skipped entirely.
                                        MOServiceHelper.SplitMoBill(this.Context, this.splitMoBill.Id, this.splitMoBillTreeEntity.Id, (DynamicObject)this.Model.DataObject);
                                        this.View.ReturnToParentWindow(this.View.Model.DataObject);
                                        this.View.Close();
                                        return;
                                    case "2":
                                        // The callback runs after the user answers, and the return
                                        // below ends this handler now. isClick stays true until
                                        // the answer arrives.
                                        this.View.ShowMessage(string.Format(ResManager.LoadKDString("{0},请选择是否继续拆分行？", "015078000028444", SubSystemType.MFG), leaveQtyMsg), MessageBoxOptions.YesNo, delegate (MessageBoxResult result1)
                                        {
                                            if (result1 == MessageBoxResult.Yes)
                                            {
                                                MOServiceHelper.SplitMoBill(this.Context, this.splitMoBill.Id, this.splitMoBillTreeEntity.Id, (DynamicObject)this.Model.DataObject);
                                                this.View.ReturnToParentWindow(this.View.Model.DataObject);
                                                this.View.Close();
                                            }
                                            else
                                            {
                                                this.isClick = false;
                                            }
                                        });
                                        return;
                                    case "3":
                                        // With parameter "3" the split is refused, and isClick is
                                        // cleared so that OK can be pressed again after the
                                        // quantities are edited.
                                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("{0},禁止拆分行！", "015078000015923", SubSystemType.MFG), leaveQtyMsg), "");
                                        this.isClick = false;
                                        return;
                                    default:
                                        break;
                                }
                            }

                            // This second check runs only when the picked-kit check did not already
                            // handle the split. The user can still go ahead by answering Yes.
                            if (leaveQty - this.stockReadyQty < 0)
                            {
                                string msg = ResManager.LoadKDString("拆分后当前行剩余数量小于已备料数,是否继续拆分？", "015078000028445", SubSystemType.MFG);

                                // A Yes answer performs the same split, return and close sequence
                                // as the other branches.
                                this.View.ShowMessage(msg.ToString(), MessageBoxOptions.YesNo,
                                    (MessageBoxResult ret) =>
                                    {
                                        if (ret == MessageBoxResult.Yes)
                                        {
                                            MOServiceHelper.SplitMoBill(this.Context, this.splitMoBill.Id, this.splitMoBillTreeEntity.Id, (DynamicObject)this.Model.DataObject);
                                            this.View.ReturnToParentWindow(this.View.Model.DataObject);
                                            this.View.Close();
                                        }
                                        else
                                        {
                                            this.isClick = false;
                                            return;
                                        }
                                    }
                                );
                            }
                        }
                        else
                        {
                            // No limit was crossed, so the split is sent, the header data returned
                            // to the parent and the form closed.
                            MOServiceHelper.SplitMoBill(this.Context, this.splitMoBill.Id, this.splitMoBillTreeEntity.Id, (DynamicObject)this.Model.DataObject);
                            this.View.ReturnToParentWindow(this.View.Model.DataObject);
                            this.View.Close();
                        }
                    }
                    else
                    {
                        // Failed validation clears the guard so that the user can correct the rows
                        // and press OK again.
                        this.isClick = false;
                        e.Cancel = true;
                    }
                    break;
                case "FCANCEL":
                    // Closing here returns no data to the parent, so nothing is split.
                    this.View.Close();
                    break;
            }
        }
        #region 私有方法
        /// <summary>
        /// 校验数据有效性
        /// </summary>
        /// <returns>布尔型校验结果</returns>
        private bool ValidataData()
        {
            // Each check shows its own message and only clears result, so several problems can be
            // reported at once. Only a missing calendar configuration returns early, because the
            // steps after it need its CalId.
            bool result = true;
            // The header data object is viewed as MoBillSplitRowView to read the rows and header
            // quantities.
            MoBillSplitRowView printView = (MoBillSplitRowView)this.View.Model.DataObject;
            //行数据校验
            if (printView.EntityList == null || printView.EntityList.Count() <= 0)
            {
                this.View.ShowErrMessage("", ResManager.LoadKDString("必须拆分一行!", "015078000002308", SubSystemType.MFG));
                result = false;
            }
            // Only the Seq of the first row with a non-positive quantity is named in the message.
            if (printView.EntityList.Any(o => o.SplitQty <= 0))
            {
                this.View.ShowErrMessage("", String.Format(ResManager.LoadKDString("第{0}行拆分数量必须大于0!", "015078000002309", SubSystemType.MFG),
                    printView.EntityList.FirstOrDefault(o => o.SplitQty <= 0).Seq));
                result = false;
            }
            //拆分后新单总数量不能等于旧单总数量
            if (printView.TotalSplitQty == printView.FPrdMoEntryQty)
            {
                this.View.ShowErrMessage("", ResManager.LoadKDString("生产订单的分录不允许拆分所有数量!", "015078000002310", SubSystemType.MFG));
                result = false;
            }
            //拆分后原单数量不能小于汇报数量和已执行未汇报数量最大值
            decimal maxRepQty = new List<decimal>() { printView.RepQty, printView.InstockQty }.Max();
            // For example, entry 100, reported 30 and in stock 45 gives 100 - 45 = 55, so a split
            // total of 60 fails.
            decimal canSplitQty = printView.FPrdMoEntryQty - maxRepQty;
            if (printView.TotalSplitQty > canSplitQty)
            {
                this.View.ShowErrMessage("", ResManager.LoadKDString("合计拆分数量大于可拆分数量!", "015078000002311", SubSystemType.MFG));
                result = false;
            }
            // 工作日历信息
            WorkCalTreeData workCalendarSetupTreeData = CalendarServiceHelper.GetWorkCalendarSetupTreeData(this.Context, false);
            long prdOrgID = printView.SubOrgId_Id;
            // Looks up the calendar configuration for the split form's production organization,
            // FSubOrgId.
            AbstractBaseDataView workCalendarConfigByOrgIDAndDeptID = workCalendarSetupTreeData.FindObjectItem(prdOrgID, 1);
            if (workCalendarConfigByOrgIDAndDeptID == null || workCalendarConfigByOrgIDAndDeptID.CalId <= 0L)
            {
                this.View.ShowErrMessage("", ResManager.LoadKDString("生产组织未配置工作日历信息！", "015078000002312", SubSystemType.MFG));
                result = false;
                // A configuration with CalId <= 0 still lets the row checks below run; only a
                // missing configuration stops here.
                if (workCalendarConfigByOrgIDAndDeptID == null)
                {
                    return result;
                }
            }
            // The calendar record is loaded by CalId using the object type from the
            // ENG_WorkCalCustom form metadata, and it is then used for every row's date checks.
            FormMetadata formMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "ENG_WorkCalCustom", true);
            DynamicObject dynamicObject = BusinessDataServiceHelper.LoadSingle(this.Context, workCalendarConfigByOrgIDAndDeptID.CalId, formMeta.BusinessInfo.GetDynamicObjectType());
            foreach (var item in printView.EntityList)
            {
                // A missing date reads as DateTime.MinValue, which then fails the calendar check.
                DateTime planStartDate = item.DataEntity.GetDynamicObjectItemValue<DateTime>("PlanStartDate", DateTime.MinValue);
                // Both planned dates must fall on a day that IsWorkCalDate accepts in the
                // organization's calendar.
                if (!IsWorkCalDate(planStartDate, dynamicObject))
                {
                    this.View.ShowErrMessage("", string.Format(ResManager.LoadKDString("第{0}行计划开工日期没有落在生产组织关联的工作日历的生产日上！", "015078000003226", SubSystemType.MFG), item.Seq));
                    result = false;
                }
                DateTime planFinishDate = item.DataEntity.GetDynamicObjectItemValue<DateTime>("PlanFinishDate", DateTime.MinValue);
                if (!IsWorkCalDate(planFinishDate, dynamicObject))
                {
                    this.View.ShowErrMessage("", string.Format(ResManager.LoadKDString("第{0}行计划完工日期没有落在生产组织关联的工作日历的生产日上！", "015078000003227", SubSystemType.MFG), item.Seq));
                    result = false;
                }
                if (planStartDate > planFinishDate)
                {
                    this.View.ShowErrMessage("", string.Format(ResManager.LoadKDString("第{0}行计划完工日期不能小于计划开工日期!", "015085000003530", SubSystemType.MFG), item.Seq));
                    result = false;
                }
                // splitMoBill.Date is the order's bill date, and neither planned date may precede
                // it.
                if (this.splitMoBill.Date > planStartDate)
                {
                    this.View.ShowErrMessage("", string.Format(ResManager.LoadKDString("第{0}行计划开工日期不能小于单据日期!", "015085000003539", SubSystemType.MFG), item.Seq));
                    result = false;
                }

                if (this.splitMoBill.Date > planFinishDate)
                {
                    this.View.ShowErrMessage("", string.Format(ResManager.LoadKDString("第{0}行计划完工日期不能小于单据日期!", "015085000003540", SubSystemType.MFG), item.Seq));
                    result = false;
                }
            }

            decimal surplusQty = printView.FPrdMoEntryQty - printView.TotalSplitQty;
            // This check runs only when all earlier checks passed, so its message appears on its
            // own once the other errors are fixed. For example, entry 100, split 70 and scheduled
            // 40 fails because 30 < 40.
            if (result && surplusQty < Convert.ToDecimal(printView.DataEntity["ScheduledQtySum"]))
            {
                this.View.ShowErrMessage("", ResManager.LoadKDString("拆分后当前行剩余数量小于已排产数", "015078000012871", SubSystemType.MFG));
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 根据工作日历计算日期
        /// </summary>
        /// <param name="ruleContext">计算上下文</param>
        private void CalcDateWithCalendar(BOSActionExecuteContext ruleContext)
        {
            // Building the service once keeps repeated field changes from creating it anew.
            if (this.workCalendarCalcService == null)
            {
                // The service computes FPlanFinishDate forward from FPlanStartDate. It takes the
                // calendar owner from FWorkShopId at the work-center layer, the organization from
                // FSubOrgId, and the material and FBaseQty as inputs, and it ignores the QC lead.
                this.workCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context, new DateCalcByCalendarExpr()
                {
                    DstDateFieldKey = "FPlanFinishDate",
                    SrcDateFieldKey = "FPlanStartDate",
                    IsForwardCalc = true,
                    CalRefIdFieldKey = "FWorkShopId",
                    CalRefIdFieldType = Enu_CalendarOwnerLayerType.KdWorkcenter,
                    MainOrgFieldKey = "FSubOrgId",
                    MaterialFieldKey = "FMaterialId",
                    BaseQtyFieldKey = "FBaseQty",//生产数量换算为基本单位数量
                    IgnoreQCLead = true
                });
            }

            EntryEntity entryEntity = View.BillBusinessInfo.GetEntryEntity("FEntity");
            // Seq is 1-based, so Seq minus 1 gives the row index the service expects. The index
            // stays -1 when the entity has no Seq property.
            DynamicProperty seqProperty = entryEntity.SeqDynamicProperty;
            foreach (object obj in ruleContext.DataEntities)
            {
                if (obj is DynamicObject)
                {
                    DynamicObject rowData = obj as DynamicObject;
                    int rowSeq = -1;
                    if (seqProperty != null)
                    {
                        rowSeq = seqProperty.GetValue<int>(rowData) - 1;
                    }
                    // The service is invoked separately for each changed row, using that row's
                    // index in FEntity.
                    FormBusinessServiceUtil.InvokeService(
                        ruleContext.View,
                        ruleContext.RaiseEventSources,
                        this.workCalendarCalcService,
                        "FEntity",
                        (obj as DynamicObject),
                        rowSeq);
                }
            }
        }

        /// <summary>
        /// 是否在工作日历上
        /// </summary>
        /// <param name="dtDate">日期</param>
        /// <param name="calendarData">工作日历数据</param>
        /// <returns>布尔型结果</returns>
        private bool IsWorkCalDate(DateTime dtDate, DynamicObject calendarData)
        {
            // WorkCalData holds the calendar's day entries.
            DynamicObjectCollection dcWorkCal = calendarData.GetDynamicObjectItemValue<DynamicObjectCollection>("WorkCalData", null);
            if (dcWorkCal != null)
            {
                // Dates are compared by day only, so the time of day on either value is ignored.
                DynamicObject dr = dcWorkCal.Where(o => ((WorkCalDataView.WorkCalData)o).Day.Value.Date.Subtract(dtDate.Date).Days == 0).FirstOrDefault();
                // A date counts only when a matching day entry exists and its InterId is positive.
                // A missing collection or a missing day returns false.
                if (dr != null && ((WorkCalDataView.WorkCalData)dr).InterId > 0L)
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // Runs once per form, so reactivating the form does not reset quantities the user has
            // edited.
            if (this.firstLoad)
            {
                return;
            }
            if (this.View.ParentFormView != null)
            {
                // The parent must place StockReadyQty and BaseStockReadyQty in its session
                // dictionary before opening this form.
                this.stockReadyQty = ((Dictionary<string, object>)this.View.ParentFormView.Session)["StockReadyQty"].ConvertTo<decimal>(0);
                this.baseStockReadyQty = ((Dictionary<string, object>)this.View.ParentFormView.Session)["BaseStockReadyQty"].ConvertTo<decimal>(0);
            }
            // The tree entry is loaded again by its Id with the FTreeEntity type from the PRD_MO
            // metadata, so PickMtlQty comes from the loaded record and not from the passed object.
            object[] objPKs = new object[] { this.splitMoBillTreeEntity.Id };
            var mold = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true);

            var listPrdMos = BusinessDataServiceHelper.Load(this.Context, objPKs, mold.BusinessInfo.GetEntity("FTreeEntity").DynamicObjectType).ToList();
            var exitsPrdEntity = listPrdMos.FirstOrDefault();
            // Header fields identify the source order and row. GetCanSplitQty and the OK checks
            // read FPrdMoEntryQty, FRepQty and FInstockQty from here.
            this.View.Model.SetValue("FSubOrgId", this.splitMoBill.PrdOrgId_Id);
            this.View.Model.SetValue("FPrdMoBillNo", this.splitMoBill.BillNo);
            this.View.Model.SetValue("FPrdMoEntitySeq", this.splitMoBillTreeEntity.Seq);
            this.View.Model.SetValue("FPrdMoMaterialId", this.splitMoBillTreeEntity.MaterialId_Id);
            this.View.Model.SetValue("FPrdMoEntryUnitID", this.splitMoBillTreeEntity.UnitId_Id);
            //生产订单
            this.View.Model.SetValue("FPickMtlQty", exitsPrdEntity.GetDynamicValue<decimal>("PickMtlQty", 0));
            this.View.Model.SetValue("FStockReadyQty", this.splitMoBillTreeEntity.StockReady);

            decimal FPrdMoEntryQty = this.splitMoBillTreeEntity.Qty;
            this.View.Model.SetValue("FPrdMoEntryQty", FPrdMoEntryQty);

            //汇报选择PASS总数+汇报选择失败总数
            decimal repQty = this.splitMoBillTreeEntity.RepQuaSelAuxQty + this.splitMoBillTreeEntity.RepFailSelAuxQty;
            // FRepQty is the reported pass selections plus the reported fail selections.
            this.View.Model.SetValue("FRepQty", repQty);

            //入库选择合格总数+入库选择不合格总数+入库选择报废+入库选择重新加工数量
            decimal instockQty = this.splitMoBillTreeEntity.StockInQuaSelAuxQty + this.splitMoBillTreeEntity.StockInFailSelAuxQty + this.splitMoBillTreeEntity.StockInScrapSelQty + this.splitMoBillTreeEntity.StockInReMadeSelQty;
            // FInstockQty is the sum of the four in-stock selection quantities. GetCanSplitQty
            // takes whichever of FRepQty and FInstockQty is larger.
            this.View.Model.SetValue("FInstockQty", instockQty);
            this.View.Model.SetValue("FSNUnitID", Convert.ToInt64(this.splitMoBillTreeEntity.DataEntity["SNUnitID_Id"]), 0);

            this.View.Model.SetValue("FScheduledQtySum", Convert.ToDecimal(this.splitMoBillTreeEntity.DataEntity["ScheduledQtySum"]));

            //物料
            this.View.Model.SetValue("FMaterialId", this.splitMoBillTreeEntity.MaterialId_Id, 0);
            this.View.Model.SetValue("FUnitID", this.splitMoBillTreeEntity.UnitId_Id, 0);
            this.View.Model.SetValue("FBaseUnitId", this.splitMoBillTreeEntity.BaseUnitId_Id, 0);
            // This reads the header values just set, with FTotalSplitQty as the model holds it at
            // this point, so row 0 defaults to the remaining splittable quantity.
            decimal splitQty = GetCanSplitQty();
            this.View.Model.SetValue("FSplitQty", splitQty, 0);
            this.View.Model.SetValue("FPlanStartDate", this.splitMoBillTreeEntity.PlanStartDate, 0);
            this.View.Model.SetValue("FPlanFinishDate", this.splitMoBillTreeEntity.PlanFinishDate, 0);
            this.View.Model.SetValue("FWorkShopId", this.splitMoBillTreeEntity.WorkShopID_Id, 0);
            //根据可拆分数量、已汇数量2个数，计算出生产数量、上下限
            //生产数量
            decimal baseQty = (splitQty * splitMoBillTreeEntity.BaseUnitQty) / splitMoBillTreeEntity.Qty;
            // The base and serial-number quantities scale with the split quantity in the same
            // ratio as on the source entry.
            decimal snQty = (splitQty * Convert.ToDecimal(splitMoBillTreeEntity.DataEntity["SNQty"])) / splitMoBillTreeEntity.Qty;
            // For example, splitQty 40 on an entry with Qty 100 and BaseUnitQty 1000 gives
            // FBaseQty 400.
            this.View.Model.SetValue("FBaseQty", baseQty, 0);
            this.View.Model.SetValue("FSNQty", snQty, 0);
            //上下限计算
            decimal stockInLimitH = splitQty * ((splitMoBillTreeEntity.MaterialId.MaterialProduceList.FirstOrDefault().FinishReceiptOverRate + 100) / 100);
            // The limits use the first production record of the material. The high limit is qty ×
            // (100 + over rate) / 100 and the low limit is qty × (1 - short rate / 100). For
            // example, 40 with over 10 and short 5 gives 44 and 38.
            decimal stockInLimitL = splitQty * (1 - (splitMoBillTreeEntity.MaterialId.MaterialProduceList.FirstOrDefault().FinishReceiptShortRate / 100));
            // The same rates are applied to the base quantity for the base-unit limits.
            decimal baseStockInLimitH = baseQty * ((splitMoBillTreeEntity.MaterialId.MaterialProduceList.FirstOrDefault().FinishReceiptOverRate + 100) / 100);
            decimal baseStockInLimitL = baseQty * (1 - (splitMoBillTreeEntity.MaterialId.MaterialProduceList.FirstOrDefault().FinishReceiptShortRate / 100));

            this.View.Model.SetValue("FStockInLimitH", stockInLimitH, 0);
            this.View.Model.SetValue("FStockInLimitL", stockInLimitL, 0);
            this.View.Model.SetValue("FBaseStockInLimitH", baseStockInLimitH, 0);
            this.View.Model.SetValue("FBaseStockInLimitL", baseStockInLimitL, 0);
            // The total now includes row 0, so a row added next gets only what remains.
            ReCalTotalSplitQty();
            // From this point new rows created by the user receive defaults in
            // AfterCreateNewEntryRow.
            this.firstLoad = true;
        }

        /// <summary>
        /// Guard against sending the split twice. It is set on OK and cleared on every path that
        /// does not close the form.
        /// </summary>
        private bool isClick = false;

        /// <summary>
        /// 获取可拆分数量
        /// </summary>
        private decimal GetCanSplitQty()
        {
            // All four values come from the header (FBillHead), so the result does not depend on
            // which row is current.
            decimal prdEntryQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FPrdMoEntryQty", 0, 0, "FBillHead");
            decimal repQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FRepQty", 0, 0, "FBillHead");
            decimal instockQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FInstockQty", 0, 0, "FBillHead");
            decimal totalSplitQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FTotalSplitQty", 0, 0, "FBillHead");
            decimal maxRepQty = repQty >= instockQty ? repQty : instockQty;
            maxRepQty = new List<decimal>() { repQty, instockQty }.Max();
            // The result goes negative when the split rows exceed the limit. For example, 100 - 20
            // - 90 = -10.
            return prdEntryQty - maxRepQty - totalSplitQty;
        }

        /// <summary>
        /// 重算拆分总数量
        /// </summary>
        private void ReCalTotalSplitQty()
        {
            var entryEntity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityData = this.View.Model.GetEntityDataObject(entryEntity);
            // The sum covers every FEntity row, and an empty entry gives 0.
            decimal totalSplitQty = entityData.Sum(o => o.GetDynamicObjectItemValue<decimal>("SplitQty", 0));
            this.View.Model.SetValue("FTotalSplitQty", totalSplitQty);
        }

        /// <summary>
        /// 批量拆分
        /// </summary>
        private void BatchSplitRow(string parentKey)
        {
            // The row index is taken from the entry named by parentKey, but the row data itself is
            // read from FEntity.
            int curRowIndex = View.Model.GetEntryCurrentRowIndex(parentKey);
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObject entityData = this.View.Model.GetEntityDataObject(entity, curRowIndex);
            if (entityData == null)
            {
                return;
            }
            // A row with no positive quantity has nothing to distribute, so no form opens.
            if (entityData.GetDynamicValue<decimal>("SplitQty", 0) <= 0)
            {
                return;
            }
            // PRD_MO_BATCHSPLIT opens as a floating, fixed-size form and receives the current row
            // under the key EntityData.
            var showParam = new DynamicFormShowParameter();
            showParam.Resizable = false;
            showParam.OpenStyle.ShowType = ShowType.Floating;
            showParam.FormId = "PRD_MO_BATCHSPLIT";
            showParam.CustomComplexParams.Add("EntityData", entityData);

            View.ShowForm(showParam, (result) =>
            {
                // Closing the batch form without returned data leaves the rows unchanged.
                DynamicObject returnData = result.ReturnData as DynamicObject;
                if (returnData == null)
                {
                    return;
                }
                decimal splitQty = returnData.GetDynamicValue<decimal>("SplitQty", 0);
                decimal oldQty = returnData.GetDynamicValue<decimal>("Qty", 0);
                // SplitQty is the total to distribute, Qty is the quantity for each new row and
                // RowCount is the number of rows to create.
                int createRowCount = returnData.GetDynamicValue<int>("RowCount", 0);
                // One row of the full quantity would reproduce the current row, so nothing is
                // done.
                if (createRowCount == 1 && oldQty == splitQty)
                {
                    return;
                }

                DynamicObjectCollection dynamicObjectCollection = View.Model.GetEntityDataObject(entity);

                // cRow is the Seq of the next new row, and its zero-based index is cRow minus 1.
                int cRow = dynamicObjectCollection.Count + 1;
                //反写数量到新增行
                for (int i = 0; i < createRowCount; i++)
                {
                    // Each new row copies the source row's fields and is then given its own Seq
                    // and quantity.
                    DynamicObject ologRow = OrmUtils.Clone(entityData, false, true) as DynamicObject;
                    ologRow["Seq"] = cRow;
                    dynamicObjectCollection.Add(ologRow);
                    this.View.Model.SetValue("FSplitQty", oldQty, cRow - 1);
                    cRow += 1;
                }
                //如果最后一行没有使用中途的数量，最后一行删掉处理
                decimal leftQty = splitQty - (createRowCount * oldQty);
                // The source row keeps whatever is left. For example, 100 split into 3 rows of 30
                // leaves 10 on the source row, while 100 into 4 rows of 25 leaves 0, so the source
                // row is removed.
                if (leftQty > 0)
                {
                    this.View.Model.SetValue("FSplitQty", leftQty, curRowIndex);
                }
                else
                {
                    dynamicObjectCollection.Remove(entityData);
                    // Removing the source row shifts the later rows up, so their Seq values are
                    // rewritten from its old index to stay consecutive.
                    for (int ss = curRowIndex; ss < dynamicObjectCollection.Count; ss++)
                    {
                        dynamicObjectCollection[ss]["Seq"] = ss + 1;
                    }
                }
                // The grid is refreshed and the total recomputed only when rows were actually
                // created.
                if (createRowCount > 0)
                {
                    this.View.UpdateView("FEntity");
                    ReCalTotalSplitQty();
                }
            });
        }
        #endregion 私有方法
    }
}
