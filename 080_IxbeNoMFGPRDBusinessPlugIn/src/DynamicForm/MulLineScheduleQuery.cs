/*
 * Runs a daily production scheduling query form whose grid gets one text column per calendar day
 * between the header start date and deadline, and fills those columns with line load percentages
 * and MO schedule quantities. OnSetBusinessInfo and OnSetLayoutInfo hand the framework a copy of
 * the form metadata, which ReBuildFields later edits to add or remove the FDate1…FDateN columns. A
 * refresh validates the header, rebuilds the columns only when a date changed, and then
 * BindLineScheduleInfoTab reloads everything: matching lines, daily load, MO schedule rows, empty
 * lines, extension fields, sort order and cell colors. currentDate, colCount and fieldNameOfDate
 * are shared by all these steps and must describe the same window. Other toolbar buttons and grid
 * clicks open adjust, issue, online and reserve forms, passing them the current header filters and
 * the MO entries in the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PRD.MoSchedulDetail;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// Form plug-in for the daily schedule query. It keeps its own copies of business and layout
    /// info so that date columns can be added per query, and it exposes two delegate hooks,
    /// GetCustomFieldsValue and SetCustomFieldsValue, through which other code can add custom
    /// fields to the loaded rows.
    /// </summary>
    [Description("生产日排产查询")]
    public class MulLineScheduleQuery:AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// 需要显示的日期列的数量
        /// </summary>
        private int colCount = 7;

        /// <summary>
        /// 当前日期  初值：当前日期
        /// </summary>
        private DateTime currentDate = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);

        /// <summary>
        /// 当前日期发生了变化  初值：true
        /// </summary>
        private bool isChangeDate = true;


        /// <summary>
        /// Business info taken from the metadata copy in OnSetBusinessInfo. ReBuildFields adds and
        /// removes FDate fields on this object, and BindLineScheduleInfoTab rebuilds the data
        /// object type from it.
        /// </summary>
        private BusinessInfo _currInfo;
        /// <summary>
        /// Layout taken from the same metadata copy. It stays in step with _currInfo: every date
        /// field added or removed in ReBuildFields also gets its appearance added or removed here.
        /// </summary>
        private LayoutInfo _currLayout;

        /// <summary>
        /// 满足查询条件的所有产线Id
        /// </summary>
        private List<Int64> allRelationLineIds = new List<long>();


        /// <summary>
        /// <日期,字段名称>   字段名称应该都是FDateXX
        /// </summary>
        private Dictionary<DateTime, String> fieldNameOfDate = new Dictionary<DateTime, string>();

        /// <summary>
        /// 通过参数拿到的需分组的字段
        /// </summary>
        public virtual string CustomGroupFlexFields
        {
            get { return customGroupFlexFields; }
            set { customGroupFlexFields = value; }
        }
        /// <summary>
        /// Default grouping key for FillLineEntity, split on "||": "MoBillId||MoEntrySeq" gives one
        /// grid row per MO entry. The property is virtual, so a subclass can group schedule details
        /// by other properties.
        /// </summary>
        private string customGroupFlexFields = "MoBillId||MoEntrySeq";

        /// <summary>
        /// 当前表单元数据（克隆体）
        /// </summary>
        public FormMetadata CurrFormMetaData { get; set; }


        #region 生命周期插入
        /// <summary>
        /// Runs the daily production license check from MFGLicenseVerifier before the form opens.
        /// Any failure it raises stops the opening.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            MFGLicenseVerifier.CheckDailyProduction(this.Context, 300);
        }
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Export and print are checked against this form's own id and the permission item of
            // the operation. When the check fails, the operation is cancelled and the message
            // names the operation in the user's locale.
            if (e.Operation.FormOperation.IsEqualOperation("EntityExport")
                || e.Operation.FormOperation.IsEqualOperation("Print"))
            {
                if (!MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, View.BillBusinessInfo.GetForm().Id, e.Operation.FormOperation.PermissionItemId))
                {
                    View.ShowErrMessage(String.Format(ResManager.LoadKDString("没有生产日排产查询的{0}权限", "0151515153530000016487", SubSystemType.PRD), e.Operation.FormOperation.OperationName[base.Context.UserLocale.LCID]));
                    e.Cancel = true;
                    return;
                }
            }
        }
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // isChangeDate starts as true, so on first load the deadline is set to the end of the
            // day six days after currentDate, which is today's start. That gives a seven-day
            // window (today through today+6), matching the default colCount of 7.
            if (isChangeDate)
            {
                View.Model.SetValue("FScheduleDeadLine", DateTimeFormatUtils.EndDateTimeOfDay(currentDate.AddDays(6)));
            }
        }
        /// <summary>
        /// 动态生成界面
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // The form works on the object returned by ObjectUtils.CreateCopy from the open
            // parameter's metadata, and keeps it in CurrFormMetaData. ReBuildFields edits this
            // object's business info and layout, and LoadMoEntryFieldMaps passes it as the source
            // metadata.
            FormMetadata formMetadata = (FormMetadata)ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData);
            this.CurrFormMetaData = formMetadata;
            this._currInfo = formMetadata.BusinessInfo;
            this._currLayout = formMetadata.GetLayoutInfo();

            // The same business info object serves as both the form and the bill business info, so
            // View.BusinessInfo and _currInfo resolve the same entities.
            e.BusinessInfo = this._currInfo;
            e.BillBusinessInfo = this._currInfo;
        }

        /// <summary>
        /// 动态生成界面布局
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // Both layout slots get the layout from the metadata copy, which is the same object
            // ReBuildFields adds date column appearances to.
            e.LayoutInfo = this._currLayout;
            e.BillLayoutInfo = this._currLayout;
        }

        /// <summary>
        /// 校验排产日期和截止日期
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            // Keeps start date ≤ deadline by rejecting the edit before it is applied. Example:
            // with a deadline of day S+6, typing start S+7 is cancelled with a message, while
            // typing S+6 is accepted because equal dates pass.
            switch (e.Key)
            {
                case "FScheduleStartDate":
                    DateTime dtDeadline = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleDeadLine");
                    if (dtDeadline < Convert.ToDateTime(e.Value))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("排产日期不能大于截止日期【至】,请重新输入！", "0151515153530000021015", SubSystemType.PRD));
                        e.Cancel = true;
                        break;
                    }

                    break;
                // The same rule seen from the deadline side: a new deadline earlier than the
                // current start date is cancelled. An equal date is allowed.
                case "FScheduleDeadLine":
                    DateTime dtStart = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleStartDate");
                    if (dtStart > Convert.ToDateTime(e.Value))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("截止日期【至】不能小于排产日期,请重新输入！", "0151515153530000021016", SubSystemType.PRD));
                        e.Cancel = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// 编辑后事件处理
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                // Workshops, lines, MO numbers and materials are all chosen within the production
                // organization, so changing the organization clears every one of these header
                // filters.
                case "FPrdOrgId":
                    View.Model.SetValue("FHeadPrdLine", null);
                    View.Model.SetValue("FHeadWorkShopID", null);
                    View.Model.SetValue("FBillNo", null);
                    View.Model.SetValue("FHeadMaterialId", null);

                    break;
                // The line F7 is filtered by the selected workshops (see BeforeF7Select), so
                // changing workshops clears the chosen lines.
                case "FHeadWorkShopID":
                    View.Model.SetValue("FHeadPrdLine", null);
                    break;
                case "FScheduleStartDate":
                    // A date change is only flagged when the value really differs, which forces
                    // the columns to be rebuilt at the next refresh; currentDate follows the
                    // columns and is set there.
                    if (e.NewValue == e.OldValue)
                    {
                        break;
                    }
                    this.isChangeDate = true;
                    break;
                case "FScheduleDeadLine":
                    // The same rule as for the start date: only a real change to the deadline
                    // marks the date columns for a rebuild at the next refresh.
                    if (e.NewValue == e.OldValue)
                    {
                        break;
                    }
                    this.isChangeDate = true;
                    break;

            }
        }

        /// <summary>
        /// 工具栏点击事件处理
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // A refresh runs in this order: organization check, 60-day range check, column
                // rebuild if the dates changed, and data reload. The range check returns true when
                // the range is too long, so true here cancels the refresh.
                case "tbRefresh":
                    string errMsg = string.Empty;
                    if (!RefreashVerify(out errMsg))
                    {
                        View.ShowErrMessage(errMsg);
                        e.Cancel = true;
                        break;
                    }

                    //排产日期不能超60
                    if (ValidateScheduleDate())
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (this.isChangeDate)
                    {
                        this.currentDate = DateTimeFormatUtils.BeginDateTimeOfDay(
                            MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleStartDate"));
                        DateTime dt = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleDeadLine");
                        // Number of day columns. Example: start day S at 00:00 and deadline S+6 at
                        // 23:59:59. AddDays(1) gives S+7 23:59:59, and subtracting S 00:00 leaves
                        // 7 days 23:59:59, so Days = 7. A deadline of S+6 at 00:00 also gives 7.
                        this.colCount = dt.AddDays(1).Subtract(this.currentDate).Days;
                        this.isChangeDate = false;
                        // Columns are rebuilt only when a date changed. currentDate and colCount
                        // are updated first because ReBuildFields and MergeOneLineDailyLoadFromDB
                        // both read them. Without a date change, the existing columns and
                        // fieldNameOfDate are reused.
                        this.ReBuildFields(this.colCount);
                    }
                    // Always reloads the grid, even when the columns were kept, so changes to the
                    // line, workshop, material or MO filters take effect.
                    this.BindLineScheduleInfoTab();
                    break;
                case "tbClose":
                    View.Close();
                    break;
                case "tbIssueMtrl"://发料计划按钮  
                    ShowMulScheduleIssuePlat(e);
                    break;
                case "tbOnline":
                    ShowMulScheduleOnline(e);
                    break;
                case "tbReverse"://已下达查询增加预留按钮
                    // View-only users are stopped here, before the reserve form opens.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e)) return;
                    ShowScheduleReserve(e);
                    break;
                case "tbLock":
                    // Lock works on the focused grid row. Line header rows have no MoBillNo and
                    // are rejected. An MO row goes to the MO adjust form, so the empty column key
                    // is not used on that path.
                    int index = View.GetControl<EntryGrid>("FLineEntity").GetFocusRowIndex();
                    string moBillNo = MFGBillUtil.GetValue<string>(View.Model, "FMoBillNo", index);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBillNo))
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择生产订单行！", "0151515153530030041558", SubSystemType.PRD));
                        return;
                    }
                    ShowAujustForm(index, "");
                    break;
            }

        }

        /// <summary>
        /// F7选单 显示前事件处理
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FHeadPrdLine":
                    long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
                    List<long> workshopIds = SplitBaseData("FHeadWorkShopID");
                    // The line list can only be filtered once an organization and at least one
                    // workshop are chosen. Otherwise the F7 is cancelled with a prompt.
                    if (prdOrgId <= 0 || ListUtils.IsEmpty(workshopIds))
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先录入车间和组织！", "0151515153530000012874", SubSystemType.PRD));
                        e.Cancel = true;
                        break;
                    }
                    //为产线过滤车间数据
                    if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                    {
                        // The organization and workshop condition is either set as the whole
                        // filter or appended with AND, so a filter already on the list parameter
                        // is kept.
                        e.ListFilterParameter.Filter = string.Format(@"FUseOrgId = {0} AND FWorkShopID IN ({1})", prdOrgId, string.Join<long>(",", workshopIds));
                    }
                    else
                    {
                        e.ListFilterParameter.Filter += " AND " + string.Format(@"FUseOrgId = {0} AND FWorkShopID IN ({1}) ", prdOrgId, string.Join<long>(",", workshopIds));
                    }
                    break;

                case "FBillNo":
                    SelectMoBillNo(e);
                    break;


            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Only the FMoBillNo button cell reacts. Rows with an empty bill number, such as line
            // header rows, are ignored.
            if (!e.FieldKey.EqualsIgnoreCase("FMoBillNo")) return;
            if (e.Row != -1)
            {
                string moBillNo = MFGBillUtil.GetValue<string>(View.Model, "FMoBillNo", e.Row);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBillNo)) return;

                QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
                queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FID"));
                // The MO internal id is looked up by bill number, with single quotes doubled for
                // the SQL literal. The query requires data permission, so a user without access
                // gets no rows and nothing opens.
                queryBuilderParemeter.FilterClauseWihtKey = $" FBillNo = '{moBillNo.Replace("'", "''")}' ";
                queryBuilderParemeter.FormId = FormIdConst.PRD_MO;
                queryBuilderParemeter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                queryBuilderParemeter.RequiresDataPermission = true;
                DynamicObjectCollection moId = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeter);
                if (moId != null && moId.Count > 0)
                {
                    // FID is the only selected item, so column 0 of the first row is the MO id
                    // that is opened in edit status.
                    long iD = Convert.ToInt64(moId[0][0]);
                    MFGBillUtil.ShowBillForm(View, FormIdConst.PRD_MO, iD, OperationStatus.EDIT);
                }
            }
        }
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Only double clicks on FDate day columns open the adjust form. The column key is
            // passed on so that the line path can work out the clicked day.
            string strColKey = e.ColKey.Substring(0, 5);
            if (e.Row != -1 && strColKey.EqualsIgnoreCase("FDate"))
            {
                ShowAujustForm(e.Row, e.ColKey);
            }
        }
        #endregion


        #region 自定义处理


        /// <summary>
        /// 显示下达单调整界面
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colKey"></param>
        private void ShowAujustForm(int rowIndex, string colKey)
        {
            // Opens one of two adjust forms depending on the row. A line header row (no MO number)
            // opens the line resource adjust form for the clicked day. An MO row opens the MO line
            // schedule adjust form, but only for rows that came from the database. Both forms
            // refresh the grid when they close.
            List<DynamicObject> lineDataSource = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LineEntity").ToList();
            DynamicObject lineDataObject = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LineEntity")[rowIndex];
            string mobillNo = lineDataObject.GetDynamicObjectItemValue<string>("MoBillNo");
            string curParentRowId = lineDataObject.GetDynamicObjectItemValue<string>("PARENTROWID");
            long lineId = lineDataObject.GetDynamicObjectItemValue<long>("PrdLine_Id");
            MoLineScheduleAdjustOption moLineScheduleOption = new MoLineScheduleAdjustOption();
            // The adjust window is the span of the current date columns, taken from the keys of
            // fieldNameOfDate that ReBuildFields filled.
            moLineScheduleOption.ScheduleStartDate = fieldNameOfDate.Keys.Min();
            moLineScheduleOption.ScheduleEndDate = fieldNameOfDate.Keys.Max();
            // LineEntityOrder sets PrdLine_Id to 0 on MO rows, so for those rows the line is
            // recovered from the parent header row whose ROWID equals this row's PARENTROWID.
            if (lineId <= 0
                && (!StringUtils.IsEmpty(curParentRowId)))
            {
                DynamicObject parentLineRowData = lineDataSource.Where(x => x.GetDynamicObjectItemValue<string>("ROWID") == curParentRowId).FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentLineRowData))
                {
                    lineId = parentLineRowData.GetDynamicObjectItemValue<long>("PrdLine_Id");
                }
            }
            if (lineId <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("未获取到当前行的产线信息！", "0151515153530000013106", SubSystemType.PRD));
                return;
            }
            DailyScheduleDetailOption lineOptions = new DailyScheduleDetailOption();
            lineOptions.LineIds = new List<long>() { lineId };
            moLineScheduleOption.LineIds = lineOptions.LineIds;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mobillNo))
            {
                // Turns the column key into a date. The number after "FDate" counts from 1 at
                // currentDate. Example: "FDate3" with currentDate = S gives S + (3 − 1) = S+2.
                lineOptions.CurrentScheduleDate = currentDate.AddDays(Convert.ToInt32(colKey.Substring(5, colKey.Count() - 5)) - 1);
                DynamicFormShowParameter parameters = new DynamicFormShowParameter();
                parameters.OpenStyle.ShowType = ShowType.Floating;
                parameters.FormId = "PRD_LineSourceAdjust";
                parameters.CustomComplexParams.Add("lineOptions", lineOptions);
                // The grid is reloaded when the floating form closes, so changes made there show
                // up in the query.
                this.View.ShowForm(parameters, (formResult) =>
               {
                   this.BindLineScheduleInfoTab();
               });
                return;
            }


            // IsDBData is set to true for every MO row loaded in BindLineScheduleInfoTab. Rows
            // without it are refused with a message.
            bool isDBData = lineDataObject.GetDynamicObjectItemValue<bool>("IsDBData");
            if (!isDBData)
            {
                View.ShowMessage(ResManager.LoadKDString("非已确认排产数据，请修改排产明细修改！", "0151515153530000013107", SubSystemType.PRD));
                return;
            }
            //判断权限
            moLineScheduleOption.IsCanModify = ValidatePermission(FormIdConst.PRD_MO);
            //获取生产订单分录
            long moBillEntryId = lineDataObject.GetDynamicObjectItemValue<long>("MoBillEntryId");
            moLineScheduleOption.MoEntryIds = new List<long>() { moBillEntryId };
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            showParameter.FormId = "PRD_MoLineScheduleAdjust";
            showParameter.CustomComplexParams.Add("moLineScheduleAdjustOption", moLineScheduleOption);
            this.View.ShowForm(showParameter, (formResult) =>
            {
                this.BindLineScheduleInfoTab();
            });
        }

        /// <summary>
        /// 校验排产日期是否满足条件
        /// </summary>
        private bool ValidateScheduleDate()
        {
            // Returns true when the range is too long, which is the opposite of a usual validator.
            // Example: start S 00:00 and deadline S+60 23:59:59 gives Days = 60, which is accepted
            // and yields 61 columns. A deadline of S+61 gives 61, which is rejected.
            bool validateFlag = false;
            DateTime dt = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleDeadLine");
            DateTime dstart = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleStartDate");
            int days = dt.Subtract(dstart).Days;
            if (days > 60)
            {
                View.ShowErrMessage(ResManager.LoadKDString("日期范围不能超过60天！", "0151515153530000016488", SubSystemType.PRD));
                validateFlag = true;
            }
            return validateFlag;
        }


        /// <summary>
        /// 校验对应界面修改权限
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private bool ValidatePermission(string formId)
        {
            // Checks the MO modify permission item on the given form. The message is only shown
            // when formId is the MO form. The result is returned either way.
            bool hasPermission = true;
            hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(View, formId, "f323992d896745fbaab4a2717c79ce2e");
            if (!hasPermission)
            {
                if (StringUtils.EqualsIgnoreCase(formId, FormIdConst.PRD_MO))
                {
                    View.ShowMessage(ResManager.LoadKDString("没有生产订单的“修改”权限！", "0151515153530000016489", SubSystemType.PRD));
                }

                hasPermission = false;
            }
            return hasPermission;
        }

        /// <summary>
        /// 绑定产线的排产信息
        /// </summary>
        private void BindLineScheduleInfoTab()
        {
            //清空子单据体和表头信息数据
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            // Header values are read before CreateNewData replaces the data object, then written
            // back between BeginIniti and EndIniti so the header filters survive the reset.
            DateTime workDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleDeadLine");
            DateTime scheduleDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleStartDate");
            List<long> workShopIds = SplitBaseData("FHeadWorkShopID");
            List<long> lineIds = SplitBaseData("FHeadPrdLine");
            List<long> materialIds = SplitBaseData("FHeadMaterialId");
            // An empty or blank FBillNo is stored back as null instead of an empty string.
            string moBillNos = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo").IsNullOrEmptyOrWhiteSpace() ? null : MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");

            View.Model.BeginIniti();
            // Called with true before CreateNewData, so the new data object is built from
            // _currInfo as ReBuildFields last left it, including the current FDate fields.
            this._currInfo.GetDynamicObjectType(true);
            this.Model.CreateNewData();
            this.Model.SetValue("FPrdOrgId", prdOrgId);
            this.Model.SetValue("FScheduleDeadLine", workDate);
            this.Model.SetValue("FScheduleStartDate", scheduleDate);
            this.Model.SetValue("FHeadWorkShopID", workShopIds);
            this.Model.SetValue("FHeadPrdLine", lineIds);
            this.Model.SetValue("FHeadMaterialId", materialIds);
            this.Model.SetValue("FBillNo", moBillNos);
            View.Model.EndIniti();
            Entity entityLine = View.BusinessInfo.GetEntity("FLineEntity");
            //清空单据体
            DynamicObjectCollection entryeObj = View.Model.GetEntityDataObject(entityLine);
            entryeObj.Clear();
            //从Model获取出来的对象有编辑格式，所以这里刷新一下
            View.UpdateView("FLineEntity");

            //获取有关联的产线集合
            this.allRelationLineIds = GetAllines();
            // GetAllines returns null when no line matches. The grid was already cleared above, so
            // the result is an empty grid.
            if (ListUtils.IsEmpty(allRelationLineIds))
            {
                return;
            }
            Dictionary<string, IGrouping<string, DynamicObject>> lineDailyLoadDic = new Dictionary<string, IGrouping<string, DynamicObject>>();
            // Daily load is requested from currentDate for the matched lines.
            // MergeOneLineDailyLoadFromDB reads only the colCount days of the window.
            List<DynamicObject> lineDailyLoadFormDb = MultiLineMoScheduleServiceHelper.GetDailyLoad(this.Context, currentDate, allRelationLineIds).ToList();

            if (!ListUtils.IsEmpty(lineDailyLoadFormDb))
            {
                // Groups load rows by "lineId_date_FISLOCKED". MergeOneLineDailyLoadFromDB builds
                // the same string from a line id, a start-of-day date and 1 or 0, so both sides
                // must format the date the same way for a lookup to hit.
                lineDailyLoadDic = lineDailyLoadFormDb.GroupBy(o => (Convert.ToInt64(o.GetDynamicObjectItemValue<long>("FLineId")) + "_" + o.GetDynamicObjectItemValue<DateTime>("FdateTime") + "_" + Convert.ToInt32(o.GetDynamicObjectItemValue<int>("FISLOCKED")))).ToDictionary(d => d.Key, d => d);
            }

            Dictionary<long, List<Tuple<DateTime, decimal, string>>> lineDailyLoadCal = new Dictionary<long, List<Tuple<DateTime, decimal, string>>>();
            MergeOneLineDailyLoadFromDB(allRelationLineIds, lineDailyLoadDic, ref lineDailyLoadCal);

            //载入生产订单信息
            DynamicObjectCollection moEntrys = MultiLineMoScheduleServiceHelper.GetMoEInfo4Query(allRelationLineIds, this.Context, scheduleDate, workDate);
            //自定义字段取值
            if (GetCustomFieldsValue != null)
            {
                GetCustomFieldsValue(moEntrys);
            }
            // The order of the steps below matters. FillLineEntity clears the grid, so empty lines
            // are added after it. LineEntityOrder sorts on the line reference and then sets
            // PrdLine_Id to 0 on MO rows, so SetCalendarEntityColer, which runs last, colors only
            // line header rows.
            if (!ListUtils.IsEmpty(moEntrys))
            {
                // Every loaded MO row is marked as database data. ShowAujustForm requires this
                // flag, and FillLineEntity's grouping key includes it.
                foreach (DynamicObject moEntry in moEntrys)
                {
                    moEntry.SetDynamicObjectItemValue("IsDBData", true);
                }
            }

            //填充数据
            FillLineEntity(moEntrys, lineDailyLoadCal);

            //增加无排产数据的产线
            AddNoScheduledLine();

            //载入单据体扩展字段数据
            this.LoadMoEntryFieldMaps("FLineEntity", "LineEntity", "FMoBillId", "FMoBillEntryId", "MappingMOField");

            //排序
            LineEntityOrder();

            //颜色绘制
            SetCalendarEntityColer(lineDailyLoadCal);


        }
        /// <summary>
        /// Copies extension field values from MO entries into the grid rows. It finds the form
        /// operation whose number is operationName, then hands the service the grid entity and
        /// property names, the MO bill and entry id keys, the current data object and the metadata
        /// copy, and lets the service fill the matching properties.
        /// </summary>
        private void LoadMoEntryFieldMaps(string entryKey, string entryProp, string billInterIdKey, string billEntryIdKey, string operationName)
        {
            var droperation = this.View.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, operationName)).First();
            if (ObjectUtils.IsNullOrEmpty(droperation)) return;

            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PRD_MulScheduleQuery";
            option.EntryKey = entryKey;
            option.EntryProp = entryProp;
            option.OperationNumber = operationName;
            option.BillFormId = FormIdConst.PRD_MO;
            option.BillInterIdKey = billInterIdKey;
            option.BillEntryIdKey = billEntryIdKey;
            option.Data = this.View.Model.DataObject;
            option.OriFormMetaData = CurrFormMetaData;

            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        /// <summary>
        /// 获取所有满足条件的产线
        /// </summary>
        /// <returns></returns>
        private List<Int64> GetAllines()
        {
            // Gathers all header filters into one query option. The start date and deadline are
            // passed raw, and MO numbers come from SplitMoBillNo, which gives null when none are
            // set.
            MoSchedulDetailOption queryOption = new MoSchedulDetailOption();

            queryOption.PrdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            queryOption.ScheduleDeadLine = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleDeadLine");
            queryOption.ScheduleDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleStartDate");
            queryOption.WorkShopIds = SplitBaseData("FHeadWorkShopID");
            queryOption.PrdLineIds = SplitBaseData("FHeadPrdLine");
            queryOption.MaterialIds = SplitBaseData("FHeadMaterialId");
            queryOption.MoBillNos = SplitMoBillNo();

            List<DynamicObject> resultObjs = MultiLineMoScheduleServiceHelper.GetLinesByQueryOption(queryOption, this.Context);
            if (ListUtils.IsEmpty(resultObjs))
            {
                return null;
            }
            // Returns the FID of each matched line. Callers treat a null return the same as an
            // empty list.
            return resultObjs.Select(x => Convert.ToInt64(x["FID"])).ToList();
        }

        /// <summary>
        /// 分离出生产订单条码
        /// </summary>
        /// <returns></returns>
        private List<string> SplitMoBillNo()
        {
            // Splits the semicolon-joined bill numbers that GetBillNoByF7 writes. Example:
            // "MO01;MO02" becomes ["MO01","MO02"]. Duplicates and spaces are kept as written, and
            // an empty field gives null.
            List<string> lstMoBillNo = new List<string>();
            string strMoBillNo = MFGBillUtil.GetValue<string>(this.Model, "FBillNo");
            if (strMoBillNo.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            string[] mobillNos = strMoBillNo.Split(';');
            for (int i = 0; i < mobillNos.Length; i++)
            {
                lstMoBillNo.Add(mobillNos[i]);
            }

            return lstMoBillNo;

        }

        /// <summary>
        /// 从视图模型中 根据指定的key 或者list<DyncmaitObject> 分离出Id集合
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private List<Int64> SplitBaseData(string key)
        {
            // Reads a multi-select base data field and returns the ids it holds, using the _Id
            // property that belongs to each of the three header fields. An empty selection or any
            // other key gives an empty list, never null.
            List<Int64> prdLinesInfo = new List<Int64>();
            DynamicObjectCollection headProdLines = MFGBillUtil.GetValue<DynamicObjectCollection>(this.Model, key);
            if (ListUtils.IsEmpty(headProdLines)) return prdLinesInfo;
            if (StringUtils.EqualsIgnoreCase(key, "FHeadWorkShopID"))
            {
                prdLinesInfo.AddRange(headProdLines.Select(s => s.GetDynamicObjectItemValue<Int64>("HeadWorkShopID_Id")));
            }
            else if (StringUtils.EqualsIgnoreCase(key, "FHeadPrdLine"))
            {
                prdLinesInfo.AddRange(headProdLines.Select(s => s.GetDynamicObjectItemValue<Int64>("HeadPrdLine_Id")));
            }
            else if (StringUtils.EqualsIgnoreCase(key, "FHeadMaterialId"))
            {
                prdLinesInfo.AddRange(headProdLines.Select(s => s.GetDynamicObjectItemValue<Int64>("HeadMaterialId_Id")));
            }

            return prdLinesInfo;
        }

        /// <summary>
        /// F7 选单
        /// </summary>
        /// <param name="e"></param>
        private void SelectMoBillNo(BeforeF7SelectEventArgs e)
        {
            // MO selection uses the same organization check as a refresh. The list is then limited
            // to the current organization and, when workshops are chosen, to those workshops.
            string errMsg = string.Empty;
            if (!RefreashVerify(out errMsg))
            {
                View.ShowErrMessage(errMsg);
                e.Cancel = true;
                return;
            }
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            List<Int64> workShopIds = SplitBaseData("FHeadWorkShopID");
            StringBuilder strBillNoSql = new StringBuilder();
            strBillNoSql.AppendLine(string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus = 'A' " +
                "AND FIsSuspend ='0' AND FStatus in ('{1}','{2}','{3}')   " +
                "AND FPRDORGID = {4} ", 'C', 2, 4, 3, prdOrgId));//已审核未关闭反关闭, 已下达，已领料，已完工
            if (!ListUtils.IsEmpty(workShopIds))
            {
                // Appended only when workshops are chosen. Without them, MOs from any workshop of
                // the organization can be picked.
                strBillNoSql.AppendLine(string.Format(" AND FWORKSHOPID IN ({0})", string.Join<long>(",", workShopIds)));
            }
            GetBillNoByF7(e, FormIdConst.PRD_MO, strBillNoSql.ToString());
        }

        /// <summary>
        /// 校验刷新是否满足条件
        /// </summary>
        /// <returns></returns>
        private bool RefreashVerify(out string errMsg)
        {
            // Only the production organization is checked. errMsg is empty when the check passes
            // and holds the prompt when no organization is chosen.
            bool verified = true;
            StringBuilder strBuilder = new StringBuilder();
            //先校验组织
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            if (prdOrgId <= 0)
            {
                strBuilder.Append(ResManager.LoadKDString("请选择生产组织!", "0151515153530000012876", SubSystemType.PRD));
                verified = false;
            }
            errMsg = strBuilder.ToString();

            return verified;
        }

        /// <summary>
        /// 选择单据
        /// </summary>
        /// <param name="e"></param>
        private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string filter = "")
        {
            // An empty form id ends the method without opening anything.
            if (formId.Length == 0)
            {
                return;
            }
            ListSelBillShowParameter listShowParam = new ListSelBillShowParameter(){
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",//查看生产订单反查
                ParentPageId = View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                ListFilterParameter = new  ListRegularFilterParameter(){Filter = filter,OrderBy=" FBILLNO DESC "}
            };
            // The list opens in lookup mode, sorted by bill number in descending order. The
            // callback only acts when at least one row was returned.
            View.ShowForm(listShowParam, delegate(FormResult result)
            {
                if (result != null && result.ReturnData != null
                    && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    //选单后自动带出分录行
                    ListSelectedRowCollection selectRows = (ListSelectedRowCollection)result.ReturnData;
                    long entryId = 0;
                    // The MO list must return entry-level rows: when the first selected row's
                    // entry key parses to a number ≤ 0, the selection is refused with a prompt.
                    if (Int64.TryParse(selectRows[0].EntryPrimaryKeyValue, out entryId) && entryId <= 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015078000002333", SubSystemType.PRD));
                        return;
                    }
                    string strBillNo = string.Empty;
                    // Bill numbers are joined with ';' and the trailing separator is trimmed.
                    // Example: rows of MO01 and MO02 give "MO01;MO02". Two entries of the same MO
                    // give "MO01;MO01", which the issue, online and reserve methods later reduce
                    // with Distinct.
                    foreach (ListSelectedRow RowInfo in selectRows)
                    {
                        strBillNo += RowInfo.BillNo + ";";
                    }

                    View.Model.SetValue("FBillNo", strBillNo.TrimEnd(';'));

                }
            });
        }



        /// <summary>
        /// 合并数据库中锁定与未锁定的产线日负荷
        /// </summary>
        /// <param name="allLineIds"></param>
        /// <param name="lineDailyLoadDic"></param>
        /// <param name="lineDailyLoadCal"></param>
        private void MergeOneLineDailyLoadFromDB(List<long> allLineIds, Dictionary<string, IGrouping<string, DynamicObject>> lineDailyLoadDic, ref Dictionary<long, List<Tuple<DateTime, decimal, string>>> lineDailyLoadCal)
        {
            // Builds, for each line, one tuple per date column: (date, load, load text). When the
            // database returned no load rows at all, nothing is added, so FillLineEntity finds no
            // entry for any line and leaves the header load cells empty.
            if (ListUtils.IsEmpty(lineDailyLoadDic))
            {
                return;
            }

            foreach (var lineId in allLineIds)
            {
                //当前计算日期
                var thisUseCurDate = currentDate;
                var oneLineDailyLoadDescriptions = new List<Tuple<DateTime, decimal, string>>();
                // Walks colCount days from currentDate one day at a time, so each Item1 matches a
                // key in fieldNameOfDate as long as both were built from the same currentDate.
                for (int i = 0; i < colCount; i++)
                {
                    var unlockKey1 = (lineId + "_" + thisUseCurDate.Date + "_" + 1);
                    var lockKey1 = (lineId + "_" + thisUseCurDate.Date + "_" + 0);
                    IGrouping<string, DynamicObject> unLockDynamicObjectsCache = null;
                    var thisDateMergedLoad = new decimal(0);
                    // Looks up the FISLOCKED = 1 group for this line and day and takes the first
                    // FbaseDailyLoad on that exact date, or 0 when there is none.
                    if (lineDailyLoadDic.TryGetValue(unlockKey1, out unLockDynamicObjectsCache))
                    {
                        var temUnLockDynamicObjectsCache1 = unLockDynamicObjectsCache;
                        thisDateMergedLoad = temUnLockDynamicObjectsCache1.Where(x => x.GetDynamicObjectItemValue<DateTime>("FdateTime").CompareTo(thisUseCurDate.Date) == 0).Select(x => x.GetDynamicObjectItemValue<decimal>("FbaseDailyLoad", 0)).FirstOrDefault();
                    }

                    // Adds the FISLOCKED = 0 group for the same day, so the cell shows the
                    // combined load. Example: 0.55 + 0.40 = 0.95.
                    if (lineDailyLoadDic.TryGetValue(lockKey1, out unLockDynamicObjectsCache))
                    {
                        var temUnLockDynamicObjectsCache2 = unLockDynamicObjectsCache;
                        var thisDateMergedLoad1 = thisDateMergedLoad;
                        thisDateMergedLoad = thisDateMergedLoad1 + temUnLockDynamicObjectsCache2.Where(x => x.GetDynamicObjectItemValue<DateTime>("FdateTime").CompareTo(thisUseCurDate.Date) == 0).Select(x => x.GetDynamicObjectItemValue<decimal>("FbaseDailyLoad", 0)).FirstOrDefault();
                    }

                    // The load is a fraction shown as a percentage with two decimals. Example:
                    // 0.95 becomes "95.00%" and 1.2 becomes "120.00%".
                    var oneLineOneDayLoad = new Tuple<DateTime, decimal, string>(thisUseCurDate, thisDateMergedLoad, (thisDateMergedLoad * 100).ToString("f2") + "%");
                    oneLineDailyLoadDescriptions.Add(oneLineOneDayLoad);

                    thisUseCurDate = thisUseCurDate.AddDays(1);
                }
                lineDailyLoadCal.Add(lineId, oneLineDailyLoadDescriptions);

            }
        }


        /// <summary>
        /// 产线行分录加载类似与在客户端点击列头按升序排序
        /// </summary>
        private void LineEntityOrder()
        {
            // Rebuilds the grid in sorted order: line number first, then schedule start time. The
            // PrdLine reference must already be loaded for this to work, which FillLineEntity and
            // AddNoScheduledLine do with LoadReferenceObject.
            Entity entityLine = View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection tempLineEntry = View.Model.GetEntityDataObject(entityLine);
            List<DynamicObject> entryelist = tempLineEntry.ToList().OrderBy(x => x.GetDynamicObjectItemValue<DynamicObject>("PrdLine")["Number"]).ThenBy(x => x.GetDynamicValue<DateTime>("ScheduleDateStartTM")).ToList();

            tempLineEntry.Clear();
            foreach (var item in entryelist)
            {
                //订单行不显示产线
                if (!item.GetDynamicValue<string>("MoBillNo").IsNullOrEmptyOrWhiteSpace())
                {
                    // Runs after sorting because the sort needs the line. Once this is set, MO
                    // rows show no line, and code that needs their line follows PARENTROWID (see
                    // ShowAujustForm).
                    item.SetDynamicObjectItemValue("PrdLine_Id", 0);
                }
                tempLineEntry.Add(item);
            }

            View.UpdateView("FLineEntity");
        }


        /// <summary>
        /// 填充每个日期的背景色
        /// </summary>
        /// <param name="lineDailyLoadCal"></param>
        private void SetCalendarEntityColer(Dictionary<long, List<Tuple<DateTime, decimal, string>>> lineDailyLoadCal)
        {
            // Colors the date cells of rows that still carry a line id, which after
            // LineEntityOrder means line header rows. It uses the load fraction of each day in the
            // window.
            Entity entityLine = View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection tempLineEntry = View.Model.GetEntityDataObject(entityLine);
            if (ListUtils.IsEmpty(tempLineEntry))
            {
                return;
            }
            var entry = View.GetControl<EntryGrid>("FLineEntity");
            foreach (var line in tempLineEntry)
            {
                List<Tuple<DateTime, decimal, string>> lineDaylyLoadCal = null;
                long lineId = line.GetDynamicObjectItemValue<long>("PrdLine_Id");
                // Rows with PrdLine_Id 0, and lines without computed load, are skipped.
                if (lineId > 0 && lineDailyLoadCal.TryGetValue(lineId, out lineDaylyLoadCal))
                {
                    var curRow = tempLineEntry.IndexOf(line);
                    foreach (var item in lineDaylyLoadCal)
                    {
                        string fieldName = string.Empty;
                        if (fieldNameOfDate.TryGetValue(item.Item1, out fieldName))
                        {
                            //超额填充
                            if (item.Item2 > 1)
                            {
                                entry.SetBackcolor(fieldName, "#FF991C", curRow);
                            }
                            //日负荷在90%-100%之间填充
                            else if (item.Item2 <= 1 && item.Item2 > Convert.ToDecimal(0.9))
                            {
                                entry.SetBackcolor(fieldName, "#A1E6B5", curRow);
                            }
                        }
                    }
                }

            }

        }

        /// <summary>
        /// 增加产线无排产数据的产线
        /// </summary>
        private void AddNoScheduledLine()
        {
            // Adds a header row for every matched line that FillLineEntity did not create because
            // it has no MO schedule rows. This way all lines in the query appear in the grid.
            if (ListUtils.IsEmpty(this.allRelationLineIds))
            {
                return;
            }

            // Duplicate line ids from the line query are removed so that each missing line is
            // added only once.
            this.allRelationLineIds = this.allRelationLineIds.Distinct().ToList();


            Entity entityLine = View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection tempLineEntry = View.Model.GetEntityDataObject(entityLine);
            //现有的产线集合
            List<long> linIdsExists = tempLineEntry.GetDynamicObjectColumnValues<long>("PrdLine_Id").Distinct().ToList();
            //需要增加的空产线集合
            List<long> needAddLineIds = this.allRelationLineIds.Where(x => !linIdsExists.Contains(x)).ToList();
            foreach (long lineId in needAddLineIds)
            {
                // Empty lines get the same header row shape as in FillLineEntity: their own ROWID,
                // no parent and expand type 0. Every date column shows "0.00%".
                var nullLine = new DynamicObject(entityLine.DynamicObjectType);
                var parentRowId = SequentialGuid.NewGuid().ToString();
                nullLine.SetDynamicObjectItemValue("ROWID", parentRowId);
                nullLine.SetDynamicObjectItemValue("ROWEXPANDTYPE", 0);
                nullLine.SetDynamicObjectItemValue("PARENTROWID", null);
                nullLine.SetDynamicObjectItemValue("PrdLine_Id", lineId);
                string fieldName = string.Empty;
                foreach (DateTime dt in this.fieldNameOfDate.Keys)
                {
                    fieldName = this.fieldNameOfDate[dt];
                    nullLine.SetDynamicObjectItemValue(fieldName, 0.ToString("f2") + "%");
                }
                tempLineEntry.Add(nullLine);
            }

            if (!ListUtils.IsEmpty(needAddLineIds))
            {
                // Reference objects are loaded again for the whole grid, so the new rows get their
                // PrdLine object, which LineEntityOrder sorts on. This only happens when rows were
                // added.
                DBServiceHelper.LoadReferenceObject(View.Context, tempLineEntry.ToArray(), entityLine.DynamicObjectType, false);
                View.UpdateView("FLineEntity");
            }

        }

        /// <summary>
        /// 要排产的信息载入界面
        /// </summary>
        /// <param name="resultObjs"></param>
        private void FillLineEntity(DynamicObjectCollection resultObjs, Dictionary<long, List<Tuple<DateTime, decimal, string>>> lineDailyLoadCal)
        {
            // Builds a two-level tree in the grid. Each line gets one header row carrying its
            // daily load text, and below it one child row per group of schedule details, where a
            // group shares the CustomGroupFlexFields values and IsDBData. The grid is cleared
            // first, so any earlier rows are replaced.
            Entity entityLine = View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection tempLineEntry = View.Model.GetEntityDataObject(entityLine);
            tempLineEntry.Clear();
            IEnumerable<IGrouping<long, DynamicObject>> lineGroups = resultObjs.GroupBy(x => x.GetDynamicValue<long>("PrdLine_Id"));
            // Unit metadata is loaded to read only the unit id and precision, and each unit used
            // by the MO rows is loaded once into dicUnitInfo. This avoids keeping a precision
            // field in the grid.
            FormMetadata unitFormMetaData = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BD_UNIT", true);


            var unitIds = resultObjs.Select(s => s.GetDynamicObjectItemValue<Object>("UnitIDLine_Id")).ToArray();
            List<string> unitPropertys = new List<string>() { "FUNITID", "FPRECISION" };
            var unitDynamicObjectType = unitFormMetaData.BusinessInfo.GetSubBusinessInfo(unitPropertys).GetDynamicObjectType();
            Dictionary<long, DynamicObject> dicUnitInfo = MFGServiceHelper.LoadWithCache(this.Context, unitIds.Distinct().ToArray(), unitDynamicObjectType, false).ToDictionary(o => o.GetDynamicObjectItemValue<long>("Id"), o => o);

            DateTime curDate = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
            // User parameters decide what is appended after the scheduled quantity: finished and
            // issued quantities for past days, and the two match quantities for today and later.
            bool currAddFinish = MFGBillUtil.GetUserParam<bool>(View, "IsAddFinishQty", false);
            bool currAddIssue = MFGBillUtil.GetUserParam<bool>(View, "IsAddIssueQty", false);
            bool currAddMatchQty1 = MFGBillUtil.GetUserParam<bool>(View, "IsAddMatchQty1", false);
            bool currAddMatchQty2 = MFGBillUtil.GetUserParam<bool>(View, "IsAddMatchQty2", false);

            var groupFields = new List<string>();
            if (!string.IsNullOrWhiteSpace(CustomGroupFlexFields))
            {
                groupFields = CustomGroupFlexFields.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            // Example group key: with the default fields, MoBillId 5001, MoEntrySeq 2 and IsDBData
            // True give "5001_2_True". With no group fields the key is just the IsDBData value.
            Func<DynamicObject, string> funcGroup = data =>
            {
                string rtvalue = string.Empty;
                foreach (var fLD in groupFields)
                {
                    rtvalue = string.IsNullOrWhiteSpace(rtvalue) ? data.GetDynamicObjectItemValue<string>(fLD, "") : rtvalue + "_" + data.GetDynamicObjectItemValue<string>(fLD, "");
                }
                if (!string.IsNullOrWhiteSpace(rtvalue))
                    return rtvalue + "_" + data.GetDynamicValue<string>("IsDBData");
                else
                    return data.GetDynamicValue<string>("IsDBData");
            };

            foreach (IGrouping<long, DynamicObject> lineGroup in lineGroups)
            {
                long prdLineId = lineGroup.Key;

                IEnumerable<IGrouping<string, DynamicObject>> moSegments = lineGroup.ToList().GroupBy(funcGroup);

                bool isFirstRow = true;

                //parentRowId用于构造树形结构 每一行产线 作为父节点，子节点为每一行日期的订单排产记录，子节点作为明细，放在最后
                var parentRowId = string.Empty;
                foreach (var moGroup in moSegments)
                {

                    //当前单据体对象
                    DynamicObject moScheduleGroup = moGroup.FirstOrDefault();
                    // The first segment of each line creates the header row, and its ROWID becomes
                    // the parent of every MO row under that line.
                    if (isFirstRow)
                    {
                        DynamicObject line = new DynamicObject(entityLine.DynamicObjectType);
                        parentRowId = SequentialGuid.NewGuid().ToString();
                        line.SetDynamicObjectItemValue("ROWID", parentRowId);
                        line.SetDynamicObjectItemValue("ROWEXPANDTYPE", 0);
                        line.SetDynamicObjectItemValue("PARENTROWID", null);
                        line.SetDynamicObjectItemValue("PrdLine_Id", moScheduleGroup.GetDynamicValue<long>("PrdLine_Id"));

                        isFirstRow = false;
                        string fieldNameToBedPut = string.Empty;
                        // Header date cells get the load text, for example "95.00%", from
                        // MergeOneLineDailyLoadFromDB for each day found in fieldNameOfDate.
                        if (lineDailyLoadCal.TryGetValue(prdLineId, out var lineDaylyLoadCal))
                        {
                            foreach (var item in lineDaylyLoadCal)
                            {
                                if (fieldNameOfDate.TryGetValue(item.Item1, out fieldNameToBedPut))
                                {
                                    line.SetDynamicObjectItemValue(fieldNameToBedPut, item.Item3);
                                }
                            }
                        }

                        tempLineEntry.Add(line);
                    }


                    DynamicObject moEntryRd = new DynamicObject(entityLine.DynamicObjectType);
                    moEntryRd.SetDynamicObjectItemValue("ROWID", SequentialGuid.NewGuid().ToString());
                    moEntryRd.SetDynamicObjectItemValue("PARENTROWID", parentRowId);
                    // Child rows use expand type 16 and point to the header row through
                    // PARENTROWID, which builds the tree.
                    moEntryRd.SetDynamicObjectItemValue("ROWEXPANDTYPE", 16);
                    moEntryRd.SetDynamicObjectItemValue("PrdLine_Id", moScheduleGroup.GetDynamicValue<long>("PrdLine_Id"));
                    moEntryRd.SetDynamicObjectItemValue("MoBillNo", moScheduleGroup.GetDynamicValue<string>("MoBillNo"));
                    moEntryRd.SetDynamicObjectItemValue("MoBillId", moScheduleGroup.GetDynamicValue<long>("MoBillId"));
                    moEntryRd.SetDynamicObjectItemValue("MoEntrySeq", moScheduleGroup.GetDynamicValue<int>("MoEntrySeq"));
                    moEntryRd.SetDynamicObjectItemValue("MoBillEntryId", moScheduleGroup.GetDynamicValue<long>("MoBillEntryId"));

                    moEntryRd.SetDynamicObjectItemValue("MaterilIdLine_Id", moScheduleGroup.GetDynamicValue<long>("MaterilIdLine_Id"));
                    moEntryRd.SetDynamicObjectItemValue("BasePrdUnitId_Id", moScheduleGroup.GetDynamicValue<long>("BasePrdUnitId_Id"));
                    moEntryRd.SetDynamicObjectItemValue("UnitIDLine_Id", moScheduleGroup.GetDynamicValue<long>("UnitIDLine_Id"));

                    moEntryRd.SetDynamicObjectItemValue("BaseplanQtyLine", moScheduleGroup.GetDynamicValue<decimal>("BaseplanQtyLine"));
                    moEntryRd.SetDynamicObjectItemValue("PlanQtyLine", moScheduleGroup.GetDynamicValue<decimal>("PlanQtyLine"));

                    moEntryRd.SetDynamicObjectItemValue("BaseSchedQtySumLine", moScheduleGroup.GetDynamicValue<decimal>("BaseSchedQtySumLine"));

                    moEntryRd.SetDynamicObjectItemValue("SchedQtySumLine", moScheduleGroup.GetDynamicValue<decimal>("SchedQtySumLine"));
                    moEntryRd.SetDynamicObjectItemValue("SalBillNo", moScheduleGroup.GetDynamicValue<string>("SalBillNo"));

                    moEntryRd.SetDynamicObjectItemValue("DeliverDateLine", moScheduleGroup.GetDynamicValue<DateTime>("DeliverDateLine"));

                    moEntryRd.SetDynamicObjectItemValue("CustIdLine_Id", moScheduleGroup.GetDynamicValue<long>("CustIdLine_Id"));

                    moEntryRd.SetDynamicObjectItemValue("IsDBData", moScheduleGroup.GetDynamicValue<bool>("IsDBData"));


                    moEntryRd.SetDynamicObjectItemValue("MoScheduleDetailEntryId", moScheduleGroup.GetDynamicValue<long>("MoScheduleDetailEntryId"));


                    // SetCustomFieldsValue gets the new grid row and the first detail of its
                    // segment, so it can copy custom values before the day cells are filled.
                    if (SetCustomFieldsValue != null)
                    {
                        SetCustomFieldsValue(moEntryRd, moScheduleGroup);
                    }
                    DynamicObject unitInfoObj = null;
                    // 10 is used as a sentinel for a unit that was not found in dicUnitInfo. In
                    // that case the quantities are read as strings and shown unformatted.
                    int precision = 10;
                    //为节省性能，不准备增加要排产数量的小数位数字段，故要用的时候就到缓存中取
                    DateTime tmpScheduleDateTM = moGroup.OrderBy(x => x.GetDynamicValue<DateTime>("ScheduleDateStartTM")).Select(x => x.GetDynamicValue<DateTime>("ScheduleDateStartTM")).FirstOrDefault();

                    moEntryRd.SetDynamicObjectItemValue("ScheduleDateStartTM", tmpScheduleDateTM);

                    foreach (DynamicObject scheduleDetail in moGroup)
                    {
                        //当前应该放置的日期列名
                        string fieldNameToBedPut = string.Empty;
                        // The detail's start time is cut to the start of its day to match the keys
                        // of fieldNameOfDate. Details that fall outside the date columns are not
                        // shown.
                        DateTime tmpScheduleDateTM2 = DateTimeFormatUtils.BeginDateTimeOfDay(scheduleDetail.GetDynamicValue<DateTime>("ScheduleDateStartTM"));

                        if (fieldNameOfDate.TryGetValue(tmpScheduleDateTM2, out fieldNameToBedPut))
                        {

                            if (dicUnitInfo.TryGetValue(moScheduleGroup.GetDynamicValue<long>("UnitIDLine_Id"), out unitInfoObj))
                            {
                                precision = unitInfoObj.GetDynamicObjectItemValue<int>("Precision", 10);
                            }
                            string scheduleAndFinish = string.Empty;
                            string FINISHEDQTYTM;
                            string ISSUEQTYTM;
                            string MATCHQTY1TM;
                            string MATCHQTY2TM;
                            //保留小数位数，0代表显示所有位数
                            if (precision != 10)
                            {
                                // Formats with the unit's precision. Example: precision 2 turns
                                // 12.5 into "12.50".
                                scheduleAndFinish = scheduleDetail.GetDynamicValue<decimal>("SCHEDULEDQTYTM", 0).ToString(string.Format("f{0}", precision));
                                FINISHEDQTYTM = scheduleDetail.GetDynamicValue<decimal>("FINISHEDQTYTM", 0).ToString(string.Format("f{0}", precision));
                                ISSUEQTYTM = scheduleDetail.GetDynamicValue<decimal>("ISSUEQTYTM", 0).ToString(string.Format("f{0}", precision));
                                MATCHQTY1TM = scheduleDetail.GetDynamicValue<decimal>("MATCHQTY1TM", 0).ToString(string.Format("f{0}", precision));
                                MATCHQTY2TM = scheduleDetail.GetDynamicValue<decimal>("MATCHQTY2TM", 0).ToString(string.Format("f{0}", precision));
                            }
                            else
                            {
                                scheduleAndFinish = scheduleDetail.GetDynamicValue<string>("SCHEDULEDQTYTM");
                                FINISHEDQTYTM = scheduleDetail.GetDynamicValue<string>("FINISHEDQTYTM");
                                ISSUEQTYTM = scheduleDetail.GetDynamicValue<string>("ISSUEQTYTM");
                                MATCHQTY1TM = scheduleDetail.GetDynamicValue<string>("MATCHQTY1TM");
                                MATCHQTY2TM = scheduleDetail.GetDynamicValue<string>("MATCHQTY2TM");
                            }


                            // Days before today show what happened and later days show match
                            // quantities. Example: precision 0, scheduled 100, finished 80, with
                            // only IsAddFinishQty on, gives "100 * 80" for a past day.
                            if (tmpScheduleDateTM2 < curDate)
                            {
                                //如果日期在当前之前 完工数在后
                                if (currAddFinish)
                                {
                                    scheduleAndFinish += " * " + FINISHEDQTYTM;
                                }

                                if (currAddIssue)
                                {
                                    scheduleAndFinish += " * " + ISSUEQTYTM;
                                }
                            }
                            else
                            {
                                //匹配数在后
                                if (currAddMatchQty1)
                                {
                                    scheduleAndFinish += " / " + MATCHQTY1TM;
                                }
                                if (currAddMatchQty2)
                                {
                                    scheduleAndFinish += " / " + MATCHQTY2TM;
                                }
                            }


                            moEntryRd.SetDynamicObjectItemValue(fieldNameToBedPut, scheduleAndFinish);
                        }

                    }

                    tempLineEntry.Add(moEntryRd);
                }
            }

            // Loads line, material, unit and customer references for every row in a single call
            // before the grid is redrawn.
            DBServiceHelper.LoadReferenceObject(View.Context, tempLineEntry.ToArray(), entityLine.DynamicObjectType, false);
            View.UpdateView("FLineEntity");

        }

        #region 子类方法
        /// <summary>
        /// 插入自定义字段
        /// </summary>
        public Action<DynamicObjectCollection> GetCustomFieldsValue;

        /// <summary>
        /// 插入自定义字段
        /// </summary>
        public Action<DynamicObject, DynamicObject> SetCustomFieldsValue;
        #endregion


        /// <summary>
        /// 根据需要显示的字段数据调整UI界面
        /// </summary>
        /// <param name="fieldCount">需要多少个日期字段</param>
        private void ReBuildFields(int fieldCount)
        {
            // ReBuildFields works on _currInfo, the business info of this form's metadata copy.
            // When the entity has more than 24 fields, the earlier date columns are still there,
            // and all FDate* fields and their appearances are removed.
            Entity entityLine = _currInfo.GetEntity("FLineEntity");
            int curFieldCount = entityLine.Fields.Count;
            if (curFieldCount > 24)
            {
                // Walks backwards so that removing a field does not shift the fields still to be
                // checked.
                for (int i = curFieldCount - 1; i >= 0; i--)
                {
                    Field curField = entityLine.Fields[i];
                    if (StringUtils.EqualsIgnoreCase(curField.Key.Substring(0, 5), "FDate"))
                    {
                        _currInfo.Remove(curField);
                        this._currLayout.Remove(_currLayout.GetAppearance(curField.Key));
                    }
                }
                // The count is taken again after removal, so the new columns' tab indexes follow
                // the remaining fields.
                curFieldCount = entityLine.Fields.Count;
            }

            DateTime curDate = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
            DateTime curUserDate = this.currentDate;
            fieldNameOfDate.Clear();
            for (int i = 1; i <= fieldCount; i++)
            {
                TextField field = new TextField
                {
                    Key = string.Format("FDate{0}", i)
                };
                string curFieldCaption = string.Empty;
                // The column for today is labelled with the localized "today" text and every other
                // column with month/day. Example: a window starting today gives "today", then M/D
                // labels for the following days.
                if (curUserDate.Equals(curDate))
                {
                    curFieldCaption = ResManager.LoadKDString("今天", "0151515153530000016490", SubSystemType.PRD);
                }
                else
                {
                    curFieldCaption = string.Format("{0}/{1}", curUserDate.Month, curUserDate.Day);
                }
                field.Name = new LocaleValue(curFieldCaption);
                field.PropertyName = field.Key;
                field.EntityKey = "FLineEntity";
                field.Entity = entityLine;
                _currInfo.Add(field);

                TextFieldAppearance appr = new TextFieldAppearance
                {
                    Key = field.Key,
                    Caption = field.Name,
                    EntityKey = field.EntityKey,
                    Width = new LocaleValue("180"),
                    LabelWidth = new LocaleValue("180"),
                    Tabindex = curFieldCount + i,
                    Field = field,
                    Locked = 3
                };
                _currLayout.Add(appr);
                // Maps each day to its column key. MergeOneLineDailyLoadFromDB, FillLineEntity,
                // SetCalendarEntityColer, AddNoScheduledLine and ShowAujustForm all look columns
                // up here.
                fieldNameOfDate.Add(curUserDate, string.Format("FDate{0}", i));
                curUserDate = curUserDate.AddDays(1);
            }

            // The grid columns are regenerated from the changed layout and layout settings are
            // switched off for the grid, then the view is updated so the new columns appear.
            EntryGrid linGrid = View.GetControl<EntryGrid>("FLineEntity");
            linGrid.SetAllowLayoutSetting(false);
            EntityAppearance curApp = _currLayout.GetEntityAppearance("FLineEntity");
            linGrid.CreateDyanmicList(curApp);
            View.UpdateView();

        }

        /// <summary>
        /// 显示发料平台
        /// </summary>
        /// <param name="e"></param>
        private void ShowMulScheduleIssuePlat(BarItemClickEventArgs e)
        {
            // Only MO rows have a non-zero MoBillEntryId, so line header rows are left out.
            // Without MO rows the issue platform does not open.
            List<DynamicObject> lineDataSource = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LineEntity").Where(w => w.GetDynamicValue<long>("MoBillEntryId") != 0).ToList();

            if (ListUtils.IsEmpty(lineDataSource))
            {
                View.ShowMessage(ResManager.LoadKDString("产线排产信息表体没有生产订单数据，请先点击刷新获取数据再进行发料操作！", "0151515153530000016491", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }
            //当前参数
            long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId");
            string curHeadMoBillStr = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
            List<string> curHeadMoBill = new List<string>();
            if (!curHeadMoBillStr.IsNullOrEmptyOrWhiteSpace())
            {
               // The header bill numbers are split on ';' and duplicates removed. When the field
               // is empty, an empty list is passed.
               curHeadMoBill=curHeadMoBillStr.Split(';').Distinct().ToList(); 
            }
          
            List<long> allRelationMoEntryIds = lineDataSource.Select(s => s.GetDynamicValue<long>("MoBillEntryId")).Distinct().ToList();

            List<long> materialIds = SplitBaseData("FHeadMaterialId").Distinct().ToList();
            List<long> lineIds = SplitBaseData("FHeadPrdLine").Distinct().ToList();
            List<long> workShopIds = SplitBaseData("FHeadWorkShopID").Distinct().ToList();

            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            showParameter.FormId = "PRD_MulScheduleIssue";//多产线排产发料平台
            showParameter.CustomComplexParams.Add("PRDORGID", prdOrgId);
            // The issue platform receives the organization, the MO entries shown in the grid and
            // the header filters, each as a list without duplicates.
            showParameter.CustomComplexParams.Add("MOENTRYIDS", allRelationMoEntryIds.Distinct().ToList());
            showParameter.CustomComplexParams.Add("MOBILLNOS", curHeadMoBill.Distinct().ToList());//订单单据体
            showParameter.CustomComplexParams.Add("PRDLINES", lineIds.Distinct().ToList());
            showParameter.CustomComplexParams.Add("MATERIALIDS", materialIds.Distinct().ToList());
            showParameter.CustomComplexParams.Add("WORKSHOPIDS", workShopIds.Distinct().ToList());
            showParameter.ParentPageId = View.PageId;
            this.View.ShowForm(showParameter);


        }


        /// <summary>
        /// 显示产线排产登帐
        /// </summary>
        /// <param name="e"></param>
        private void ShowMulScheduleOnline(BarItemClickEventArgs e)
        {
            // The same MO row requirement as the issue platform, and the same message, before the
            // online form opens.
            List<DynamicObject> lineDataSource = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LineEntity").Where(w => w.GetDynamicValue<long>("MoBillEntryId") != 0).ToList();

            if (ListUtils.IsEmpty(lineDataSource))
            {
                View.ShowMessage(ResManager.LoadKDString("产线排产信息表体没有生产订单数据，请先点击刷新获取数据再进行发料操作！", "0151515153530000016491", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }
            //当前参数
            long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId");
            // The online form also receives the header start date cut to the start of its day. The
            // other parameters match ShowMulScheduleIssuePlat.
            DateTime scheduleDate = DateTimeFormatUtils.BeginDateTimeOfDay(MFGBillUtil.GetValue<DateTime>(this.View.Model, "FScheduleStartDate"));
            string curHeadMoBillStr = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
            List<string> curHeadMoBill = new List<string>();
            if (!curHeadMoBillStr.IsNullOrEmptyOrWhiteSpace())
            {
                curHeadMoBill = curHeadMoBillStr.Split(';').Distinct().ToList();
            }

            List<long> allRelationMoEntryIds = lineDataSource.Select(s => s.GetDynamicValue<long>("MoBillEntryId")).Distinct().ToList();

            List<long> materialIds = SplitBaseData("FHeadMaterialId").Distinct().ToList();
            List<long> lineIds = SplitBaseData("FHeadPrdLine").Distinct().ToList();
            List<long> workShopIds = SplitBaseData("FHeadWorkShopID").Distinct().ToList();

            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            showParameter.FormId = "PRD_ScheduleManOnLine";//多产线排产登帐平台
            showParameter.CustomComplexParams.Add("PRDORGID", prdOrgId);
            showParameter.CustomComplexParams.Add("MOENTRYIDS", allRelationMoEntryIds.Distinct().ToList());
            showParameter.CustomComplexParams.Add("MOBILLNOS", curHeadMoBill.Distinct().ToList());//订单单据体
            showParameter.CustomComplexParams.Add("PRDLINES", lineIds.Distinct().ToList());
            showParameter.CustomComplexParams.Add("MATERIALIDS", materialIds.Distinct().ToList());
            showParameter.CustomComplexParams.Add("WORKSHOPIDS", workShopIds.Distinct().ToList());
            showParameter.CustomComplexParams.Add("STARTDATE", scheduleDate);
            showParameter.ParentPageId = View.PageId;
            this.View.ShowForm(showParameter);


        }

        /// <summary>
        /// 已下达点击预留弹出多产线排产预留平台
        /// </summary>
        /// <param name="e"></param>
        private void ShowScheduleReserve(BarItemClickEventArgs e)
        {

            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            // The organization check, followed by the reserve switch in the planning parameters of
            // that organization. When the switch is off or missing, the form does not open.
            if (prdOrgId < 0)
            {
                View.ShowMessage(ResManager.LoadKDString("生产组织为空！", "0151515153530000021426", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }
            bool isEnableReserve = MFGServiceHelper.GetSystemProfile<bool>(this.Context, prdOrgId, "MFG_PLNParam", "IsEnableReserve", false);
            //计划参数关闭预留功能的控制
            if (!isEnableReserve)
            {
                //计划管理参数未启用预留，无法使用预留创建
                this.View.ShowErrMessage(ResManager.LoadKDString("计划管理参数未启用预留，无法使用预留创建", "015078000016467", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }

            // Rows are picked by MoBillId ≠ 0, which again leaves out line header rows.
            List<DynamicObject> lineDataSource = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LineEntity").Where(w => w.GetDynamicValue<long>("MoBillId") != 0).ToList();

            if (ListUtils.IsEmpty(lineDataSource))
            {
                //产线排产信息表体没有生产订单数据，请先点击刷新获取数据在进行预留
                View.ShowMessage(ResManager.LoadKDString("产线排产信息表体没有生产订单数据，请先点击刷新获取数据在进行预留", "0151515153530030041560", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }
            string curHeadMoBillStr = MFGBillUtil.GetValue<string>(this.Model, "FBillNo");
            List<string> curHeadMoBill = new List<string>();
            if (!curHeadMoBillStr.IsNullOrEmpty())
            {
                curHeadMoBill = curHeadMoBillStr.Split(';').Distinct().ToList();
            }
            //需要根据界面的“车间”和“产线”设置，进行过滤，对齐排产平台的逻辑
            List<long> workShopIds = SplitBaseData("FHeadWorkShopID").Distinct().ToList();
            List<long> lineIds = SplitBaseData("FHeadPrdLine").Distinct().ToList();
            List<long> materialIds = SplitBaseData("FHeadMaterialId").Distinct().ToList();


            List<long> allRelationMoEntryIds = lineDataSource.Select(s => s.GetDynamicValue<long>("MoBillEntryId")).Distinct().ToList();

            // When the header has no bill numbers, the distinct bill numbers of the MO rows shown
            // in the grid are passed instead, so the reserve form works on exactly those MOs.
            if (ListUtils.IsEmpty(curHeadMoBill))
            {
                //解决“选”一行后，界面过滤无效问题
                curHeadMoBill = lineDataSource.Select(s => s.GetDynamicValue<string>("MoBillNo")).Distinct().ToList();
            }

            // The reserve form gets the organization, the MO entries, the bill numbers and the
            // header filters. Unlike the online form, it gets no start date.
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            showParameter.FormId = "PRD_ScheduleReserve";//多产线排产预留平台
            showParameter.ParentPageId = View.PageId;
            showParameter.CustomComplexParams.Add("PRDORGID", prdOrgId);
            showParameter.CustomComplexParams.Add("MOENTRYIDS", allRelationMoEntryIds);
            showParameter.CustomComplexParams.Add("MOBILLNOS", curHeadMoBill);//订单单据体
            showParameter.CustomComplexParams.Add("PRDLINES", lineIds);
            showParameter.CustomComplexParams.Add("MATERIALIDS", materialIds);
            showParameter.CustomComplexParams.Add("WORKSHOPIDS", workShopIds);
            this.View.ShowForm(showParameter);

        }

        #endregion


    }


}
