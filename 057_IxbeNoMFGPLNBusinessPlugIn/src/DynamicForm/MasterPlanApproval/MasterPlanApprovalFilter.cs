/*
 * Lets the user set up the filter for a master plan approval view: the demand organisations,
 * planner, customer, material range, sales and forecast bill numbers, a date range and a grid of
 * planning periods. When the parent form opens it from MPS compute, OnLoad takes sales bill
 * numbers, forecast bill numbers and demand org ids from the parent's open parameters. InitOrgId
 * then builds the demand org list from those ids and the parent form's permissions. If the parent
 * session holds a scheme id under FormInputParam, the scheme tree selects that node, and
 * AfterBindData writes the filter back to the parent session under returnData and closes at once.
 * The lookup handlers narrow their lists to the orgs chosen in FOrgId, and ControlField keeps the
 * IsKeepNatural flag editable only on the first week row and the first month row.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MasterPlanApproval
{
    /// <summary>
    /// 制造云：【主计划核准】过滤界面
    /// </summary>
    [Description("主计划核准过滤")]
    public class MasterPlanApprovalFilter : BaseControlFilter
    {
        /// <summary>
        /// 追溯进来的需求组织
        /// </summary>
        private List<long> demandOrgIds = new List<long>();

        /// <summary>
        /// 打开界面前校验许可
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // The license check runs before the form opens, which is ahead of OnLoad and every
            // other handler in this class.
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        /// <summary>
        /// 方案Id
        /// </summary>
        protected string OpenSelectSechemeId { get; set; }

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            // The org combo is filled at the end of this method, after demandOrgIds may have been
            // set from the parent, because InitOrgId reads that field.
            base.OnLoad(e);

            // 追溯进来
            var isFromMPSCompute = this.View.ParentFormView.OpenParameter.GetCustomParameter("IsFromMPSCompute");
            // Only the presence of IsFromMPSCompute is tested; its value is not used any further.
            if (!ObjectUtils.IsNullOrEmpty(isFromMPSCompute))
            {
                var salOrderNo = this.View.ParentFormView.OpenParameter.GetCustomParameter("salOrderNo") as List<string>;
                if (!ListUtils.IsEmpty(salOrderNo))
                {
                    // Several bill numbers are joined with ';', so a list of two gives "A;B", the
                    // same format GetBillNoByF7 writes.
                    this.Model.SetValue("FSalBillNo", string.Join(";", salOrderNo));
                }
                else
                {
                    // An empty or missing list writes "0" rather than leaving the field blank.
                    this.Model.SetValue("FSalBillNo", "0");
                }

                // Forecast bill numbers get the same handling and go into FFOBillNo.
                var foOrderNo = this.View.ParentFormView.OpenParameter.GetCustomParameter("foOrderNo") as List<string>;
                if (!ListUtils.IsEmpty(foOrderNo))
                {
                    this.Model.SetValue("FFOBillNo", string.Join(";", foOrderNo));
                }
                else
                {
                    this.Model.SetValue("FFOBillNo", "0");
                }

                // 记录追溯带入的需求组织
                demandOrgIds = this.View.ParentFormView.OpenParameter.GetCustomParameter("demandOrgIds") as List<long>;
            }

            // 加载需求组织：开启权限过滤
            InitOrgId("FOrgId", true);
        }

        /// <summary>
        /// 选择树节点后触发
        /// </summary>
        /// <param name="e"></param>
        public override void FireBeforeSelectTreeNodeScheme(TreeNodeArgs e)
        {
            base.FireBeforeSelectTreeNodeScheme(e);
            object inputData;
            // The scheme id is taken from the parent's session key FormInputParam and kept in
            // OpenSelectSechemeId, which TreeNodeClick and AfterBindData also read.
            if (!ObjectUtils.IsNullOrEmpty(this.View.ParentFormView) 
                && this.View.ParentFormView.Session.TryGetValue("FormInputParam", out inputData) 
                && !ObjectUtils.IsNullOrEmpty(inputData))
            {
                OpenSelectSechemeId = Convert.ToString(inputData);
            }
            // While a scheme id is held, the tree opens on that node instead of its own default.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string> { OpenSelectSechemeId };
            }
        }

        /// <summary>
        /// 树节点加载触发
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // With a scheme id held, the node is pinned again on every click and FChkScheme is
            // ticked.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string> { OpenSelectSechemeId };
                this.View.Model.SetValue("FChkScheme", true);
            }
            else
            {
                // 设置节点为下次进来默认
                var schemeIdTest = UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, "PLN_MaterApproveCt");
                // Otherwise FChkScheme is ticked only when the clicked node is the scheme saved as
                // the next-entry default for PLN_MaterApproveCt, and it is cleared for any other
                // node.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeIdTest) && e.NodeId == schemeIdTest)
                {
                    this.View.Model.SetValue("FChkScheme", true);
                }
                else
                {
                    this.View.Model.SetValue("FChkScheme", false);
                }
            }
        }

        /// <summary>
        /// 授权后F7之前
        /// </summary>
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            switch (e.FieldKey)
            {
                // 跨组织取数
                case "FPlanerId":
                case "FCustId":
                case "FMaterialBegin":
                case "FMaterialEnd":
                    // Setting IsIsolationOrg to false lets these four lookups list data across
                    // organisations; other fields keep the base setting.
                    e.IsIsolationOrg = false;
                    break;
            }
        }

        /// <summary>
        /// 录入的值转ID之前（发生在WebAPI录入时）触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            // FOrgId is read as one string and later split on commas by ToSafeIdList.
            var orgId = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgId");

            string filterForPlan = string.Empty;

            // With no org chosen, number entry is cancelled for every base data field, not only
            // FPlanerId.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgId))
            {
                this.View.ShowMessage("请至少选择一个需求组织！");
                e.Cancel = true;
                return;
            }

            switch (e.BaseDataFieldKey)
            {
                // 计划员
                case "FPlanerId":
                    // Planners are limited to the chosen business orgs and to the status values
                    // the code elsewhere marks as audited and not disabled; AppendFilter merges
                    // this with any filter already on the args.
                    filterForPlan = string.Format("FBIZORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", ToSafeIdList(orgId));
                    e.Filter = AppendFilter(filterForPlan, e.Filter);
                    break;
            }
        }

        /// <summary>
        /// F7选单前触发
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            var orgId = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgId");
            
            string filterForPlan = string.Empty;

            // The empty-org check runs before the switch, so every F7 on this form is blocked
            // until an org is chosen.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgId))
            {
                this.View.ShowMessage("请至少选择一个需求组织！");
                e.Cancel = true;
                return;
            }

            switch (e.FieldKey)
            {
                // 计划员
                case "FPlanerId":
                    filterForPlan = string.Format("FBIZORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", ToSafeIdList(orgId));
                    e.ListFilterParameter.Filter = AppendFilter(filterForPlan, e.ListFilterParameter.Filter);
                    break;
                // 销售单
                case "FSalBillNo":
                    // SelectBillNo opens its own list form and fills the field from the rows that
                    // come back.
                    SelectBillNo(e, "SAL_SaleOrder");
                    break;
                // 计划单
                case "FFOBillNo":
                    SelectBillNo(e, "PLN_FORECAST");
                    break;
                // 物料
                case "FMaterialBegin":
                case "FMaterialEnd":
                    // Materials must also have FPlanningStrategy '0' and FIsProduce '1', the same
                    // values GetBillNoByF7 requires on its joined material tables.
                    filterForPlan = string.Format("FUSEORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' AND FPlanningStrategy='0' AND FIsProduce='1' ", ToSafeIdList(orgId));
                    e.ListFilterParameter.Filter = AppendFilter(filterForPlan, e.ListFilterParameter.Filter);
                    break;
                // 客户
                case "FCustId":
                    filterForPlan = string.Format("FUSEORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", ToSafeIdList(orgId));
                    e.ListFilterParameter.Filter = AppendFilter(filterForPlan, e.ListFilterParameter.Filter);
                    break;
            }
        }

        /// <summary>
        /// 数据变化后触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // A unit change can move which row is the first week or month row, so editability is
            // worked out again.
            if (e.Field.Key.EqualsIgnoreCase("FUnit"))
            {
                this.ControlField();
            }
        }

        /// <summary>
        /// 删除行后触发
        /// </summary>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Deleting a row shifts the positions that ControlField compares with Seq, so it is
            // run again.
            if (e.EntityKey.EqualsIgnoreCase("FEntity"))
            {
                this.ControlField();
            }
        }

        /// <summary>
        /// 界面加载后触发
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 追溯进来指定方案时，直接返回过滤参数并关闭界面
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                // In trace-in mode with a scheme id, the form's filter parameter goes back through
                // the parent session key returnData and the form closes without user input.
                var filter = ((ICommonFilterModelService)this.Model).GetFilterParameter();
                if (this.View.ParentFormView != null)
                {
                    this.View.ParentFormView.Session["returnData"] = filter;
                }
                // The id is cleared before closing so the pinned node does not carry over.
                OpenSelectSechemeId = string.Empty;
                this.View.Close();
            }

            if (Context.IsStandardEdition())
            {
                this.View.StdLockField("FOrgId");
            }

            // The up and down buttons of FFieldShowHideSet are hidden.
            this.View.GetControl<FieldShowHide>("FFieldShowHideSet").SetUpDownButtonVisible(false);

            // FBeginDate and FEndDate are overwritten on every bind, whatever they held. AddDays(1
            // - Day) moves to the first of the current month. The begin date is that day three
            // months earlier. The end date is the first of the month three ahead plus that month's
            // day count minus one. For any day in month 5, begin is the first of month 2 and end
            // is the last day of month 8.
            var beginDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FBeginDate");

            // 设置开始日期为三个月前那个月的第一天
            this.View.Model.SetValue("FBeginDate", DateTime.Now.AddDays(1 - DateTime.Now.Day).AddMonths(-3));

            // 设置结束日期为三个月以后的那个月的最后一天
            this.View.Model.SetValue("FEndDate",
                DateTime.Now.AddDays(1 - DateTime.Now.Day).AddMonths(3)
                .AddDays(DateTime.DaysInMonth(DateTime.Now.AddDays(1 - DateTime.Now.Day).AddMonths(3).Year, DateTime.Now.AddDays(1 - DateTime.Now.Day).AddMonths(3).Month) - 1));

            // Default period rows are added only when the grid is empty, so rows already in the
            // grid are kept.
            InitTimeZone();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Keys are compared in upper case, so casing in the form design does not matter.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    // DateValidate reports its reason through errorMsg; a failure cancels OK, so
                    // the form stays open.
                    string errorMsg = string.Empty;
                    //校验日期不能为空
                    if (!DateValidate("FBeginDate", "FEndDate", out errorMsg))
                    {
                        this.View.ShowErrMessage(errorMsg);
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "FDELETEENTRY":
                    string output = string.Empty;
                    // ValidateDeleteEntry returns true when the delete must be blocked, the
                    // opposite of a usual is-valid result.
                    if (ValidateDeleteEntry(out output))
                    {
                        this.View.ShowErrMessage(output);
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 校验分录删除权限
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private bool ValidateDeleteEntry(out string errorMsg)
        {
            errorMsg = string.Empty;
            bool result = false;
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryRows = this.Model.GetEntityDataObject(entryEntity);
            // With one row or none left, the delete is refused, so the period grid keeps at least
            // one row.
            if (entryRows.Count <= 1)
            {
                errorMsg = "时段设置表体至少保留一行数据！";
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 初始化需求组织
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="isSetDefValue"></param>
        private void InitOrgId(string fieldKey, bool isSetDefValue = true)
        {
            // The base filter keeps orgs whose status values the trailing comment marks as audited
            // and not disabled.
            string filter = " FDOCUMENTSTATUS='C' ";
            filter += "AND FFORBIDSTATUS='A'"; //已审核，未禁用

            // Trace-in narrows the list to the demand org ids passed by the parent, joined with
            // commas.
            if (!ListUtils.IsEmpty(demandOrgIds))
            {
                // 追溯过来带过滤
                filter += string.Format("AND FOrgID IN({0})", string.Join(",", demandOrgIds));
            }
            // The option list is built from BD_SupplyOrg, with FORGID and FNAME as the value and
            // name columns.
            List<EnumItem> enumList = GetEnumList("BD_SupplyOrg", "FORGID", "FNAME", filter); //权限控制者的下拉列表值

            // 增加权限过滤
            if (this.View.ParentFormView != null) //打开页面的Parent标识
            {
                // Permission is checked against the parent form's id, its permission-control flag
                // and its subsystem.
                var business = new BusinessObject()
                {
                    Id = this.View.ParentFormView.BillBusinessInfo.GetForm().Id,
                    PermissionControl = this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl,
                    SubSystemId = this.View.ParentFormView.Model.SubSytemId
                };

                // 请求有权限的组织
                var permOrgList = MFGServiceHelper.GetPermissionOrg(this.Context, business, "6e44119a58cb4a8e86f6c385e14a17ad");

                // 需要权限判断
                if (!ListUtils.IsEmpty(permOrgList))
                {
                    // An empty permission list leaves the options unfiltered. Otherwise ids are
                    // compared as strings against EnumId and removed from the end, so RemoveAt
                    // never shifts a row that has not been checked yet.
                    var permOrgSet = new HashSet<string>(permOrgList.Select(s => s.ToString()));
                    // 倒序移除无权限的组织值
                    for (int i = enumList.Count - 1; i >= 0; i--)
                    {
                        if (!permOrgSet.Contains(enumList[i].EnumId))
                        {
                            enumList.RemoveAt(i);
                        }
                    }
                }
            }

            ComboFieldEditor comboEditor = this.View.GetFieldEditor<ComboFieldEditor>(fieldKey, 0);
            // The surviving orgs replace the items of the combo on row 0 of the field.
            comboEditor.SetComboItems(enumList);

            //默认方案时，自动赋值当前组织
            if (((ICommonFilterModelService)this.View.Model).SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME" || !isSetDefValue)
            {
                // A default is set only for the scheme named "DEFAULT SCHEME" (in any case) with
                // isSetDefValue true; other schemes keep their saved org.
                return;
            }
            // The current org is picked only if it survived both filters above; otherwise FOrgId
            // stays as it was.
            foreach (var item in enumList)
            {
                if (item.EnumId.ToString().Trim() == Context.CurrentOrganizationInfo.ID.ToString().Trim())
                {
                    this.View.Model.SetValue(fieldKey, item.Value.ToString());
                    break;
                }
            }
        }

        /// <summary>
        /// 选择单据编号
        /// </summary>
        /// <param name="e"></param>
        /// <param name="formId"></param>
        private void SelectBillNo(BeforeF7SelectEventArgs e, string formId)
        {
            string error = string.Empty;
            // FOrgId is read again here because this method receives only the event args.
            var orgId = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgId");
            //校验需求组织不为空
            if (!OrgVerify(out error, orgId))
            {
                this.View.ShowErrMessage(error);
                e.Cancel = true;
                return;
            }
            StringBuilder filter = new StringBuilder();
            //销售订单
            if (formId.EqualsIgnoreCase("SAL_SaleOrder"))
            {
                // Sales orders must be audited, with close, MRP terminate, MRP close and MRP
                // freeze status 'A', and must not be rows of type Parent.
                filter.AppendLine(" FCLOSESTATUS='A' AND FDOCUMENTSTATUS = 'C' AND FMRPTERMINATESTATUS = 'A' " +
                    "AND FMRPCLOSESTATUS ='A' " + "AND FMRPFREEZESTATUS ='A' AND FRowType<>'Parent'  "); //基础条件

                // Only sales orgs among the chosen demand orgs are listed; ToSafeIdList drops
                // non-numeric ids first.
                filter.AppendLine($" AND FSaleOrgId IN ({ToSafeIdList(orgId)})");//补充过滤条件：需求组织

                GetBillNoByF7(e, "SAL_SaleOrder", filter.ToString());
                return;
            }
            //预测单
            if (formId.EqualsIgnoreCase("PLN_FORECAST"))
            {
                // Forecasts must be audited, with close status 'A' and FProductType other than
                // '1', and must belong to the chosen forecast orgs.
                filter.AppendLine(" FCLOSESTATUS='A' AND FDOCUMENTSTATUS = 'C' AND FProductType<>'1' "); //基础条件
                filter.AppendLine($" AND FForeOrgId IN ({ToSafeIdList(orgId)})"); //补充过滤条件：需求组织
                GetBillNoByF7(e, "PLN_FORECAST", filter.ToString());
            }
        }

        //验证需求组织是否为空
        private bool OrgVerify(out string errMsg, string orgIds)
        {
            // False and a message are returned only for blank or whitespace input; any non-blank
            // string passes.
            bool result = true;
            StringBuilder errMsgs = new StringBuilder();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgIds))
            {
                errMsgs.Append("请选择需求组织!");
                result = false;
            }
            errMsg = errMsgs.ToString();
            return result;
        }

        /// <summary>
        /// 仅保留数字形式的组织Id，防止过滤条件被注入
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToSafeIdList(string ids)
        {
            // Blank input returns an empty string.
            if (string.IsNullOrWhiteSpace(ids))
            {
                return string.Empty;
            }
            long id;
            // Each comma-separated part is trimmed and kept only if it parses as a long, so "12, x
            // ,34" becomes "12,34".
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out id)));
        }

        /// <summary>
        /// 获取单据编码
        /// </summary>
        /// <param name="e"></param>
        /// <param name="formId"></param>
        /// <param name="filter"></param>
        private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string filter = "")
        {
            // An empty formId returns without opening anything.
            if (formId.Length == 0)
            {
                return;
            }
            // The list opens in lookup mode as a child of this page, using the same permission
            // item as InitOrgId, with the approved-only setting taken from the F7 args.
            ListSelBillShowParameter listFormShowParameter = new ListSelBillShowParameter()
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = this.View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true
            };

            // 联查物料主计划信息
            listFormShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                TableName = "T_BD_MATERIALPLAN",
                TableNameAs = "TPLAN",
                FieldName = "FMATERIALID",
                ScourceKey = "FMaterialId"
            });

            // 联查物料信息
            listFormShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                TableName = "T_BD_MATERIAL",
                TableNameAs = "TMT",
                FieldName = "FMATERIALID",
                ScourceKey = "TPLAN.FMATERIALID"
            });

            // 联查物料基础资料
            listFormShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                TableName = "t_BD_MaterialBase",
                TableNameAs = "TMBS",
                FieldName = "FMATERIALID",
                ScourceKey = "TPLAN.FMATERIALID"
            });

            // The three joins start from the bill's FMaterialId: TPLAN joins on the material id,
            // then TMT and TMBS join on TPLAN's id. This clause keeps only materials with planning
            // strategy '0', order policy other than '3', FIsProduce '1', and an audited, enabled
            // material record.
            filter += " And TPLAN.FPLANNINGSTRATEGY = '0' AND TPLAN.FORDERPOLICY<>'3' AND TMBS.FIsProduce='1' AND TMT.FDOCUMENTSTATUS='C' AND TMT.FFORBIDSTATUS='A'";
            
            // Newest bill numbers come first through FBILLNO DESC.
            listFormShowParameter.ListFilterParameter = new ListRegularFilterParameter()
            {
                Filter = filter.ToString(),
                OrderBy = " FBILLNO DESC "
            };
            
            // The callback runs after the list form closes and receives the selected rows.
            this.View.ShowForm(listFormShowParameter, (result) =>
            {
                // Nothing happens unless at least one row was returned.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection list = (ListSelectedRowCollection)result.ReturnData;
                    long entryId = 0;
                    //分录主键无效时提示
                    if (long.TryParse(list[0].EntryPrimaryKeyValue, out entryId) && entryId <= 0)
                    {
                        // When the first row's entry key parses to zero or less, the user is asked
                        // to pick an entry and the field is left unchanged.
                        this.View.ShowMessage("请选择一条分录");
                        return;
                    }

                    //根据返回值设置单据编号
                    string billNo = string.Empty;
                    // One number is added per selected row, so a bill with several selected
                    // entries appears more than once.
                    foreach (var item in list)
                    {
                        billNo += item.BillNo + ";";
                    }
                    //选了多个单据编号，需要去掉最后一个;号
                    if (formId.EqualsIgnoreCase("SAL_SaleOrder"))
                    {
                        // The trailing ';' is trimmed, so "A;B;" becomes "A;B".
                        this.View.Model.SetValue("FSalBillNo", billNo.TrimEnd(';'));
                        this.View.UpdateView("FSalBillNo");
                    }
                    else if (formId.EqualsIgnoreCase("PLN_FORECAST"))
                    {
                        this.View.Model.SetValue("FFOBillNo", billNo.TrimEnd(';'));
                        this.View.UpdateView("FFOBillNo");
                    }
                }
            });
        }

        /// <summary>
        /// 带入默认时段设置
        /// </summary>
        private void InitTimeZone()
        {
            // 添加默认条目
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection rows = this.Model.GetEntityDataObject(entryEntity);
            // Existing rows are left untouched; defaults are written only into an empty grid.
            if (rows.Count > 0)
            {
                return;
            }

            // Each tuple holds Length, Unit, Number and IsKeepNatural in that order.
            var timeZoneTemplate = new List<Tuple<int, string, int, bool>>();
            timeZoneTemplate.Add(new Tuple<int, string, int, bool>(1, "D", 5, false));
            timeZoneTemplate.Add(new Tuple<int, string, int, bool>(3, "D", 3, false));
            timeZoneTemplate.Add(new Tuple<int, string, int, bool>(1, "W", 2, true));
            timeZoneTemplate.Add(new Tuple<int, string, int, bool>(1, "M", 1, true));

            // There are four template rows, so Seq runs from 1 to 4.
            int n = 1;
            foreach (var rowData in timeZoneTemplate)
            {
                var item = new DynamicObject(rows.DynamicCollectionItemPropertyType);
                item.SetDynamicObjectItemValue("Seq", n);
                item.SetDynamicObjectItemValue("Length", rowData.Item1);
                item.SetDynamicObjectItemValue("Unit", rowData.Item2);
                item.SetDynamicObjectItemValue("Number", rowData.Item3);
                item.SetDynamicObjectItemValue("IsKeepNatural", rowData.Item4);
                rows.Add(item);
                n++;
            }

            // The grid is refreshed so the rows added straight to the collection appear on screen.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 控制时段分录中保持自然周期字段是否可以编辑
        /// 在删除条目和修改单位时处理
        /// </summary>
        public void ControlField()
        {
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection rows = this.Model.GetEntityDataObject(entryEntity);
            if (rows.Count < 0)
            {
                return;
            }

            var minWeekSeq = 0;
            // minWeekSeq is the smallest Seq among rows with unit "W" and stays 0 when there are
            // none. Since k + 1 is never 0, no row is then enabled for that unit.
            var weekTimeZone = rows.Where(w => w.GetDynamicValue<string>("Unit") == "W").ToList();
            // 算出min序号
            if (!ListUtils.IsEmpty(weekTimeZone))
            {
                minWeekSeq = weekTimeZone.Min(m => m.GetDynamicValue("Seq", 0));
            }

            var minMonthSeq = 0;
            var monthTimeZone = rows.Where(w => w.GetDynamicValue<string>("Unit") == "M").ToList();
            // 算出min序号
            if (!ListUtils.IsEmpty(monthTimeZone))
            {
                minMonthSeq = monthTimeZone.Min(m => m.GetDynamicValue("Seq", 0));
            }

            //设置可用性
            for (int k = 0; k < rows.Count; k++)
            {
                // A row is editable only when its position k + 1 equals the smallest Seq of its
                // unit. The default rows D, D, W, M with Seq 1 to 4 give minWeekSeq 3 and
                // minMonthSeq 4, so the rows at k = 2 and k = 3 are enabled and both D rows are
                // not.
                bool setEnable = false;
                var currentRowUnit = rows[k].GetDynamicValue<string>("Unit");
                // 周而且是第一条
                if (currentRowUnit == "W" && minWeekSeq == (k + 1))
                {
                    setEnable = true;
                }
                // 月而且是第一条
                if (currentRowUnit == "M" && minMonthSeq == (k + 1))
                {
                    setEnable = true;
                }
                // The state is set on every row through the lock key LockIsKeepNatural, so a row
                // that was enabled earlier is disabled again when it is no longer first.
                var kengwoFElement = (Control)this.View.GetFieldEditor("FIsKeepNatural", k);
                kengwoFElement.SetEnabled("LockIsKeepNatural", setEnable);
            }
        }
    }
}
