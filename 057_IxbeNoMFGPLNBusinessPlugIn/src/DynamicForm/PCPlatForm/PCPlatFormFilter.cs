/*
 * Drives a filter dialog. On load it fills the production, outsourcing, sales and forecast
 * organization combos from the organizations permitted on the parent form, and fills the two
 * bill-type combos from approved bill types; on the default scheme it also preselects values. F7
 * lookups and typed-number entry for workshops, suppliers and customers are narrowed by FUSEORGID
 * to the organizations currently chosen. Bill-number fields instead open a list of that
 * organization's orders and write bill numbers, entry ids or BillNo_Seq pairs back into the model.
 * When the parent view's session holds "FormInputParam", that scheme is forced during tree
 * selection, and after binding the resulting filter parameter is put in the parent's session as
 * "returnData" and the dialog closes. The OK button is blocked until OkVerify finds the
 * organizations and order-type flags that the chosen filter dimension needs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// The class keeps one piece of state across events: OpenSelectSechemeId.
    /// FireBeforeSelectTreeNodeScheme sets it, TreeNodeClick and AfterBindData read it, and
    /// AfterBindData clears it just before the dialog closes.
    /// </summary>
    [Description("生管平台过滤界面")]
    public class PCPlatFormFilter : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// 控制方案直接打开
        /// </summary>
        protected string OpenSelectSechemeId { get; set; }

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Each call replaces one organization combo's items with the permitted, approved and
            // not forbidden organizations, and on the default scheme may also select the current
            // organization.
            this.InitOrgId("FPrdOrgId");
            this.InitOrgId("FSubOrgId");
            this.InitOrgId("FSaleOrgId");
            this.InitOrgId("FFCOrgId");

            // The bill-type combos list bill types of PRD_MO and SUB_SUBREQORDER respectively; on
            // the default scheme every listed type is selected.
            this.InitBillType("FMOBillType", "PRD_MO");
            this.InitBillType("FROBillType", "SUB_SUBREQORDER");
        }

        public override void FireBeforeSelectTreeNodeScheme(TreeNodeArgs e)
        {
            base.FireBeforeSelectTreeNodeScheme(e);
            //从生产订单跳转过来的要选择对应方案
            object formParam;
            // Both the parent view and a non-empty session entry are required. TryGetValue only
            // reads the entry and does not remove it, so the same id is picked up again on every
            // later call while the parent still holds it.
            if (!ObjectUtils.IsNullOrEmpty(View.ParentFormView) &&
                View.ParentFormView.Session.TryGetValue("FormInputParam", out formParam)
                && !ObjectUtils.IsNullOrEmpty(formParam))
            {
                // A session value overrides any id kept from before; when there is no usable
                // session value, the previous field value is left unchanged.
                OpenSelectSechemeId = Convert.ToString(formParam);
            }
            // Example: with "FormInputParam" holding scheme id S, NodeId and the selection list
            // both become S, so the tree opens on S instead of the node the base chose.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string>() { OpenSelectSechemeId };
            }
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            // The base handles the click first; NodeId, the selection and the scheme box are
            // adjusted afterward.
            base.TreeNodeClick(e);

            // While a forced scheme is pending, any clicked node is redirected to it and the
            // save-as-scheme box is ticked. The return skips the next-entry check below, so that
            // tick is not undone.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string>() { OpenSelectSechemeId };
                // 从其他界面跳转过来后，勾选保存为方案
                View.Model.SetValue("FChkScheme", true);
                return;
            }

            // Outside the forced case, the box is ticked only when the clicked node equals the
            // scheme that the PLN_PCPLATFORM user parameter names as the next entry scheme. Every
            // other node clears it, so the box always reflects the node just clicked.
            var nextEntrySchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(Context, "PLN_PCPLATFORM");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(nextEntrySchemeId) && e.NodeId == nextEntrySchemeId)
            {
                // 当前方案是下一次启动方案时，则默认勾选保存为方案
                View.Model.SetValue("FChkScheme", true);
            }
            else
            {
                View.Model.SetValue("FChkScheme", false);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //如果是从其他界面跳转过来，获取过滤结果后自动关闭界面
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                // The filter parameter is read from the model after binding, so it holds the
                // values of the forced scheme. It is handed to the parent through the parent's
                // session under "returnData", and only when a parent exists.
                FilterParameter filterParameter = ((ICommonFilterModelService)this.Model).GetFilterParameter();
                if (this.View.ParentFormView != null)
                {
                    this.View.ParentFormView.Session["returnData"] = filterParameter;
                }
                // Clearing the id before Close means later TreeNodeClick and AfterBindData calls
                // no longer redirect the tree or close the dialog.
                OpenSelectSechemeId = string.Empty;
                this.View.Close();
            }

            // 标准版锁定生产/预测/委外/销售组织的值
            if (this.Context.IsStandardEdition())
            {
                // In the standard edition the four organization combos are locked through
                // FormUtils.StdLockField. This runs on every bind, including the forced-scheme
                // path above.
                FormUtils.StdLockField(this.View, "FSaleOrgId");
                FormUtils.StdLockField(this.View, "FFCOrgId");
                FormUtils.StdLockField(this.View, "FPrdOrgId");
                FormUtils.StdLockField(this.View, "FSubOrgId");
            }
            // The up and down buttons of the FFieldShowHideSet control are hidden again on each
            // bind.
            View.GetControl<FieldShowHide>("FFieldShowHideSet").SetUpDownButtonVisible(false);
        }

        /// <summary>
        /// F7过滤前 不根据业务对象过滤组织
        /// </summary>
        /// <param name="e"></param>
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            // For the six listed lookups, organization isolation is switched off so their lists
            // are not cut down by the business object's organization. The workshop, supplier and
            // customer lookups are narrowed by FUSEORGID instead, in BeforeF7Select and
            // BeforeSetItemValueByNumber. FMtrlId and FPlanId get no such narrowing here.
            switch (e.FieldKey)
            {
                case "FMtrlId":
                case "FWorkshopId":
                case "FSuppliers":
                case "FCustId":
                case "FFCCustId":
                case "FPlanId":
                    e.IsIsolationOrg = false;
                    break;
                default:
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Workshop and supplier lookups are filtered by the production and outsourcing
            // organizations, so choosing a new organization resets the dependent value to 0 rather
            // than keeping one that may not belong to it. Customer fields are not reset when the
            // sales or forecast organization changes.
            switch (e.Field.Key)
            {
                case "FPrdOrgId":
                    this.Model.SetValue("FWorkshopId", 0);
                    break;
                case "FSubOrgId":
                    this.Model.SetValue("FSuppliers", 0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// F7选转前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // filter stays empty for the bill-number fields, which open their own list through the
            // Select*BillNo helpers, and for unlisted keys; only the four base-data lookups set
            // it.
            string filter = string.Empty;
            switch (e.FieldKey)
            {
                // Each of the sixteen bill-number keys goes to one of four helpers: production,
                // outsourcing, sales or forecast. The key is passed on because it decides between
                // single and multi select and what is written back.
                case "FMoBillFrom":
                    this.SelectMoBillNo(e, "FMoBillFrom");
                    break;
                case "FMoBillTo":
                    this.SelectMoBillNo(e, "FMoBillTo");
                    break;
                case "FMoRange":
                    this.SelectMoBillNo(e, "FMoRange");
                    break;
                case "FMoAndSeqRange":
                    this.SelectMoBillNo(e, "FMoAndSeqRange");
                    break;
                case "FWorkshopId":
                    // Example: with production organizations 100 and 200 chosen, GetSafeInValues
                    // gives 100','200 and the filter reads FUSEORGID IN ('100','200').
                    e.IsShowUsed = true;
                    string prdOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FPrdOrgId");
                    if (!string.IsNullOrWhiteSpace(prdOrgId))
                    {
                        string strPrdOrgId = GetSafeInValues(prdOrgId);
                        filter = string.Format(" {0} IN ('{1}') ",
                            "FUSEORGID", strPrdOrgId);
                    }
                    else
                    {
                        // With no production organization, the condition becomes FUSEORGID = 0
                        // instead of being left off, so the lookup is still narrowed.
                        filter = " FUSEORGID = 0 ";
                    }
                    break;
                case "FSubBillFrom":
                    this.SelectSubBillNo(e, "FSubBillFrom");
                    break;
                case "FSubBillTo":
                    this.SelectSubBillNo(e, "FSubBillTo");
                    break;
                case "FSubRange":
                    this.SelectSubBillNo(e, "FSubRange");
                    break;
                case "FSubAndSeqRange":
                    this.SelectSubBillNo(e, "FSubAndSeqRange");
                    break;
                case "FSuppliers":
                    e.IsShowUsed = true;
                    // Same scheme as the workshop branch, keyed on the outsourcing organization in
                    // FSubOrgId.
                    string subOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FSubOrgId");
                    if (!string.IsNullOrWhiteSpace(subOrgId))
                    {
                        string strSubOrgId = GetSafeInValues(subOrgId);
                        filter = string.Format(" {0} IN ('{1}') ",
                            "FUSEORGID", strSubOrgId);
                    }
                    else
                    {
                        filter = " FUSEORGID = 0 ";
                    }
                    break;
                case "FSaleBillFrom":
                    this.SelectSaleBillNo(e, "FSaleBillFrom");
                    break;
                case "FSaleBillTo":
                    this.SelectSaleBillNo(e, "FSaleBillTo");
                    break;
                case "FSalRange":
                    this.SelectSaleBillNo(e, "FSalRange");
                    break;
                case "FSalAndSeqRange":
                    this.SelectSaleBillNo(e, "FSalAndSeqRange");
                    break;
                case "FCustId":
                    e.IsShowUsed = true;
                    // Same scheme, keyed on the sales organization in FSaleOrgId.
                    string saleOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FSaleOrgId");
                    if (!string.IsNullOrWhiteSpace(saleOrgId))
                    {
                        string strSaleOrgId = GetSafeInValues(saleOrgId);
                        filter = string.Format(" {0} IN ('{1}') ",
                            "FUSEORGID", strSaleOrgId);
                    }
                    else
                    {
                        filter = " FUSEORGID = 0 ";
                    }
                    break;
                case "FFCBillFrom":
                    this.SelectFCBillNo(e, "FFCBillFrom");
                    break;
                case "FFCBillTo":
                    this.SelectFCBillNo(e, "FFCBillTo");
                    break;
                case "FFORange":
                    this.SelectFCBillNo(e, "FFORange");
                    break;
                case "FFOAndSeqRange":
                    this.SelectFCBillNo(e, "FFOAndSeqRange");
                    break;
                case "FFCCustId":
                    e.IsShowUsed = true;
                    // Same scheme, keyed on the forecast organization in FFCOrgId; FCustId and
                    // FFCCustId are therefore narrowed by different organizations.
                    string fCOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FFCOrgId");
                    if (!string.IsNullOrWhiteSpace(fCOrgId))
                    {
                        string strFCOrgId = GetSafeInValues(fCOrgId);
                        filter = string.Format(" {0} IN ('{1}') ",
                            "FUSEORGID", strFCOrgId);
                    }
                    else
                    {
                        filter = " FUSEORGID = 0 ";
                    }
                    break;
                default:
                    break;
            }
            //增强过滤坞业务对象对应的组织
            if (string.IsNullOrEmpty(filter) == false)
            {
                // The organization condition is ANDed onto any filter already on the list
                // parameter instead of replacing it, so earlier conditions stay. Example: an
                // existing condition C becomes C AND FUSEORGID IN ('100').
                if (string.IsNullOrEmpty(e.ListFilterParameter.Filter))
                {
                    e.ListFilterParameter.Filter = filter;
                }
                else
                {
                    e.ListFilterParameter.Filter += (" AND " + filter);
                }
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Mirrors the F7 narrowing for values typed in by number, so a number entered directly
            // resolves only among the chosen organizations' workshops, suppliers or customers.
            // Only BaseDataField instances are handled; other field types pass through untouched.
            if (e.BaseDataField is BaseDataField)
            {
                string filter = string.Empty;
                // These four branches repeat BeforeF7Select's base-data cases. A change to the
                // keys or organization fields in one place needs the same change in the other.
                switch (e.BaseDataFieldKey)
                {
                    case "FWorkshopId":
                        e.IsShowUsed = true;
                        string prdOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FPrdOrgId");
                        if (!string.IsNullOrWhiteSpace(prdOrgId))
                        {
                            string strPrdOrgId = GetSafeInValues(prdOrgId);
                            filter = string.Format(" {0} IN ('{1}') ",
                                "FUSEORGID", strPrdOrgId);
                        }
                        else
                        {
                            filter = " FUSEORGID = 0 ";
                        }
                        break;
                    case "FSuppliers":
                        e.IsShowUsed = true;
                        string subOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FSubOrgId");
                        if (!string.IsNullOrWhiteSpace(subOrgId))
                        {
                            string strSubOrgId = GetSafeInValues(subOrgId);
                            filter = string.Format(" {0} IN ('{1}') ",
                                "FUSEORGID", strSubOrgId);
                        }
                        else
                        {
                            filter = " FUSEORGID = 0 ";
                        }
                        break;
                    case "FCustId":
                        e.IsShowUsed = true;
                        string saleOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FSaleOrgId");
                        if (!string.IsNullOrWhiteSpace(saleOrgId))
                        {
                            string strSaleOrgId = GetSafeInValues(saleOrgId);
                            filter = string.Format(" {0} IN ('{1}') ",
                                "FUSEORGID", strSaleOrgId);
                        }
                        else
                        {
                            filter = " FUSEORGID = 0 ";
                        }
                        break;
                    case "FFCCustId":
                        e.IsShowUsed = true;
                        string ffCOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FFCOrgId");
                        if (!string.IsNullOrWhiteSpace(ffCOrgId))
                        {
                            string strFFCOrgId = GetSafeInValues(ffCOrgId);
                            filter = string.Format(" {0} IN ('{1}') ",
                                "FUSEORGID", strFFCOrgId);
                        }
                        else
                        {
                            filter = " FUSEORGID = 0 ";
                        }
                        break;
                    default:
                        break;
                }
                // The combine step here uses IsNullOrWhiteSpace, so a whitespace-only e.Filter is
                // replaced rather than extended.
                if (string.IsNullOrWhiteSpace(filter) == false)
                {
                    if (string.IsNullOrWhiteSpace(e.Filter))
                    {
                        e.Filter = filter;
                    }
                    else
                    {
                        e.Filter += (" AND " + filter);
                    }
                }
            }
        }

        /// <summary>
        /// 按钮单击
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The key is upper-cased before matching, so FBTNOK matches whatever case the button
            // key is stored in.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    string errMsg = string.Empty;
                    // OkVerify collects every failing rule; the messages are shown together, and
                    // setting Cancel stops the OK click from going through.
                    if (!OkVerify(out errMsg))
                    {
                        View.ShowErrMessage(errMsg);
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 将逗号分隔的内码转换为IN条件的值，只保留数字内码
        /// </summary>
        /// <param name="ids">逗号分隔的内码</param>
        /// <returns></returns>
        private static string GetSafeInValues(string ids)
        {
            // Each comma-separated part is trimmed and kept only if long.TryParse accepts it. The
            // kept parts are joined with ',' so that the caller's surrounding quotes in IN
            // ('{...}') close each literal. Example: " 100, x ,200" gives 100','200, which becomes
            // IN ('100','200'); x is dropped. If no part parses, the result is empty. Every caller
            // checks for a blank value before calling.
            return string.Join("','", ids.Split(',').Select(x => x.Trim()).Where(x =>
            {
                long value;
                return long.TryParse(x, out value);
            }));
        }

        private void InitOrgId(string fieldkey)
        {
            // 找到有效期内的指定组织者
            List<long> orgids = new List<long>();

            //从首页打开时，父视图，获取供应链信息
            if (this.View.ParentFormView != null)
            {
                // Organizations come only from the parent view's form, through GetPermissionOrg
                // for that form's id. Without a parent view the list stays empty.
                orgids = this.GetPermissionOrg(this.View.ParentFormView.BillBusinessInfo.GetForm().Id);
            }

            // Only organizations with FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A' are listed;
            // InitBillType uses the same status pair.
            string filter = " FDOCUMENTSTATUS ='C' AND FFORBIDSTATUS = 'A'";
            if (!ListUtils.IsEmpty(orgids))
            {
                filter += GetInFilter(" AND FORGID", orgids);
            }
            else
            {
                // An empty permission list adds 1=0, so the combo gets no items instead of every
                // organization. GetInFilter's own empty case is therefore not reached from here.
                filter += " AND 1=0 ";
            }
            // Items are read from BD_SupplyOrg with FORGID as both id and value and FNAME as
            // caption, ordered by FNUMBER.
            List<EnumItem> supplyOrgList = this.GetEnumList("BD_SupplyOrg", "FORGID", "FNAME", filter);
            // SetComboItems replaces the combo's item list, which is why every call in OnLoad
            // rebuilds one complete list.
            ComboFieldEditor orgEdit = this.View.GetFieldEditor<ComboFieldEditor>(fieldkey, 0);
            orgEdit.SetComboItems(supplyOrgList);

            // 如果是默认方案，则默认选中 组织
            if (((ICommonFilterModelService)this.View.Model).SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME")
            {
                // Preselection happens only when the current scheme's name, upper-cased, equals
                // DEFAULT SCHEME; any saved scheme keeps its own values.
                return;
            }
            // The loop compares trimmed id strings, picks the first listed organization whose id
            // equals the current organization's id, and stops there. If the current organization
            // is not among the permitted ones, nothing is set.
            foreach (EnumItem enumrtion in supplyOrgList)
            {
                if (enumrtion.EnumId.ToString().Trim() == this.Context.CurrentOrganizationInfo.ID.ToString().Trim())
                {
                    this.View.Model.SetValue(fieldkey, enumrtion.Value.ToString());
                    break;
                }
            }
        }

        /// <summary>
        /// 获取有效权限控制的组织ID集合
        /// 根据主键对组织控制方式，根据具体对象进行归类
        /// </summary>
        /// <param name="formId">标识</param>
        /// <returns></returns>
        private List<long> GetPermissionOrg(string formId)
        {
            // The business object carries the parent form id, whether that form supports
            // permission control, and its subsystem id. MFGServiceHelper.GetPermissionOrg turns it
            // into organization ids for the given permission item. A parent view is required, and
            // InitOrgId checks for one before calling.
            var businessObject = new BusinessObject
            {
                Id = formId,
                PermissionControl = this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl,
                SubSystemId = this.View.ParentFormView.Model.SubSytemId
            };
            return IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetPermissionOrg(this.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
        }

        /// <summary>
        /// 获取In过滤
        /// </summary>
        /// <param name="key"></param>
        /// <param name="valList"></param>
        /// <returns></returns>
        private string GetInFilter(string key, List<long> valList)
        {
            // Examples: key " AND FORGID" with [100, 200] gives " AND FORGID IN (100,200)"; a null
            // or empty list gives " AND FORGID = -1 ". The values are longs, so no quoting is
            // needed.
            if (valList == null || valList.Count() == 0)
            {
                return string.Format("{0} = -1 ", key);
            }
            return string.Format("{0} IN ({1})", key, string.Join(",", valList));
        }

        /// <summary>
        /// 获取枚举项列表
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="idField">标识字段名</param>
        /// <param name="nameField">名称字段名</param>
        /// <param name="filter">过滤条件Where子句</param>
        /// <param name="isNull">是否可以为空</param>
        /// <param name="isDataCtrl">是否判断权限过滤</param>
        /// <returns>枚举项列表</returns>
        private List<EnumItem> GetEnumList(string formId, string idField, string nameField, string filter = "", bool isNull = false, bool isDataCtrl = false)
        {
            List<EnumItem> enumList = new List<EnumItem>();
            List<SelectorItemInfo> selectItems = new List<SelectorItemInfo>();
            // Only the id and name columns are selected. The where clause is passed to the query
            // builder as written, so callers build it from fixed text or numeric ids.
            selectItems.Add(new SelectorItemInfo(idField));
            selectItems.Add(new SelectorItemInfo(nameField));
            //生成查询语句
            QueryBuilderParemeter paramenter = new QueryBuilderParemeter
            {
                FormId = formId,
                SelectItems = selectItems,
                FilterClauseWihtKey = filter,
                OrderByClauseWihtKey = "FNUMBER ASC"
            };
            // Data permission is applied only when isDataCtrl is true. Both callers in this class
            // keep the default false, so their lists rest on the filter alone; InitOrgId's filter
            // already restricts to permitted organization ids.
            if (isDataCtrl)
            {
                paramenter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                paramenter.RequiresDataPermission = true;
            }

            //获取数据集
            var dyCol = MFGServiceHelper.GetDynamicObjectCollection(this.Context, paramenter, null);
            //创建EnumItem
            foreach (DynamicObject dy in dyCol)
            {
                // EnumId and Value both hold the id as text, so setting a combo selection by
                // value, as InitOrgId and InitBillType do, uses the same id. The caption is the
                // name in the user's locale.
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                {
                    EnumId = Convert.ToString(dy[idField]),
                    Value = Convert.ToString(dy[idField]),
                    Caption = new LocaleValue(Convert.ToString(dy[nameField]), this.Context.UserLocale.LCID)
                };
                enumList.Add(enumItem);
            }
            // 可以为空
            if (isNull)
            {
                // With isNull, a "none" item with id and value "0" is appended after the query
                // rows, so it appears last.
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                {
                    EnumId = "0",
                    Value = "0",
                    Caption = new LocaleValue(ResManager.LoadKDString("无", "015109000003278", SubSystemType.MFG), this.Context.UserLocale.LCID)
                };
                enumList.Add(enumItem);
            }
            return enumList;
        }

        /// <summary>
        /// 初始化单据类型
        /// </summary>
        /// <param name="fieldKey">单据类型字段</param>
        /// <param name="formId">单据类型所属单据标识</param>
        private void InitBillType(string fieldKey, string formId)
        {
            // FBILLFORMID restricts bill types to the given form; formId comes only from the two
            // fixed arguments in OnLoad.
            string filter = string.Format(" FBILLFORMID='{0}' AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", formId); //FBillFormId bos标识,FDocumentStatus 已审核,FForbidStatus 禁用状态
            List<EnumItem> enumList = this.GetEnumList("BOS_BillType", "FBILLTYPEID", "FNAME", filter);
            ComboFieldEditor comboFieldEdit = this.View.GetFieldEditor<ComboFieldEditor>(fieldKey, 0);
            comboFieldEdit.SetComboItems(enumList);

            // 如果是默认方案，则默认全选
            if (((ICommonFilterModelService)this.View.Model).SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME")
            {
                // As with organizations, defaults are applied only on the scheme named DEFAULT
                // SCHEME.
                return;
            }
            List<string> ids = new List<string>();
            foreach (EnumItem enumrtion in enumList)
            {
                ids.Add(enumrtion.Value.ToString());
            }
            // On the default scheme every listed bill type is selected by joining the values with
            // commas; for example, ids A and B give "A,B".
            this.View.Model.SetValue(fieldKey, string.Join(",", ids));
        }

        /// <summary>
        /// 生产订单F7选择
        /// 单据编号、合并行号
        /// </summary>
        /// <param name="e">单据编号F7</param>
        /// <param name="curField">当前字段</param>
        private void SelectMoBillNo(BeforeF7SelectEventArgs e, string curField)
        {
            // 已选组织
            string prdOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FPrdOrgId");
            // Bill lookups need a production organization first. Without one a message is shown
            // and the F7 is cancelled, so no list opens.
            if (string.IsNullOrWhiteSpace(prdOrgId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择生产组织！", "015104000002515", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            //单据状态
            string filter = string.Format(" {0} IN ('1','2','3','4','5') ",
                "FStatus");
            // Only orders whose FStatus is one of '1' to '5' are offered; GetMoBillNoByF7 ANDs
            // this condition with the cancel-status and organization conditions.
            this.GetMoBillNoByF7(e, "PRD_MO", curField, prdOrgId, filter);
        }

        /// <summary>
        /// 通过生产组织过滤生产订单F7
        /// </summary>
        /// <param name="e">事件参数</param>
        /// <param name="formId">需要过滤的表标识</param>
        /// <param name="selectColumn">选择类型</param>
        /// <param name="prdOrgId">生产组织</param>
        /// <param name="filter">过滤条件</param>
        private void GetMoBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, string prdOrgId, string filter = "")
        {
            // An empty form id returns without opening a list; every caller here passes a fixed
            // id.
            if (formId.Length == 0)
            {
                return;
            }
            // Example: with production organizations 100 and 200, the list filter becomes
            // FCancelStatus != 'B' AND FStatus IN ('1','2','3','4','5') AND FPrdOrgId IN
            // ('100','200'), ordered by bill number.
            string strPrdOrgId = GetSafeInValues(prdOrgId);

            // Multi select is on only for FMoRange and FMoAndSeqRange; FMoBillFrom and FMoBillTo
            // take a single row.
            ListSelBillShowParameter selFormListPara = new ListSelBillShowParameter
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                MultiSelect = selectColumn == "FMoRange" || selectColumn == "FMoAndSeqRange" ? true : false,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format(" FCancelStatus != '{0}' AND {1} AND FPrdOrgId IN ('{2}') ",
                    'B', filter, strPrdOrgId),
                    OrderBy = " FBILLNO ASC "
                }
            };
            //通过Parameters将父窗口的标识传过去,单据转换用
            if (View.ParentFormView != null)
            {
                // The parent form id is passed to the list in CustomParams under ListBillFormId.
                selFormListPara.CustomParams.Add("ListBillFormId", View.ParentFormView.GetFormId());
            }
            // The callback runs when the list closes, after BeforeF7Select has already returned,
            // so every model write for the lookup happens inside it.
            this.View.ShowForm(selFormListPara, (result) =>
            {
                if ((result != null && result.ReturnData != null) && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection selectedRows = result.ReturnData as ListSelectedRowCollection;
                    // 内码不为0
                    long entryID = 0;
                    // Only the first selected row's entry key is checked. If it does not parse to
                    // a number above 0, a message asks for an entry row and nothing is written.
                    if (long.TryParse(selectedRows[0].EntryPrimaryKeyValue, out entryID)
                        && entryID > 0)
                    {
                        // 单据号
                        this.View.Model.SetValue(selectColumn, selectedRows[0].BillNo);
                        // The first row's bill number is written first. For FMoRange it is then
                        // overwritten with all distinct bill numbers joined by ';'; for example,
                        // rows from MO1, MO1 and MO2 give MO1;MO2.
                        if (selectColumn == "FMoRange")
                        {
                            string strEntryIds = string.Join<string>(";", selectedRows.Select(w => w.BillNo).Distinct());
                            this.View.Model.SetValue(selectColumn, strEntryIds);
                        }
                        // 合并行号
                        if (selectColumn == "FMoAndSeqRange")
                        {
                            // For FMoAndSeqRange, the distinct entry keys go to FMoEntryIds joined
                            // by ';'. The visible field is then overwritten with BillNo_Seq pairs
                            // built from each row's t1_FSeq. Example: MO1 rows with sequence 1 and
                            // 3 give MO1_1;MO1_3. Both fields describe the same selection.
                            string strEntryIds = string.Join<string>(";", selectedRows.Select(w => w.EntryPrimaryKeyValue).Distinct());
                            this.View.Model.SetValue("FMoEntryIds", strEntryIds);

                            //2023-12-21 按选择组合合并行号并显示,格式 BillNo_Seq;BillNo_Seq;
                            List<string> lstBillNoAndSeq = new List<string>();
                            foreach (var item in selectedRows)
                            {
                                // Convert.ToInt32 reads t1_FSeq from each row's DataRow;
                                // lstBillNoAndSeq gets one entry per selected row, duplicates
                                // included.
                                int fSeq = Convert.ToInt32(item.DataRow["t1_FSeq"]);
                                string fBillNo = item.BillNo;
                                string strBillNoAndSeq = $"{fBillNo}_{fSeq}";
                                lstBillNoAndSeq.Add(strBillNoAndSeq);
                            }
                            if (!ListUtils.IsEmpty(lstBillNoAndSeq))
                            {
                                strEntryIds = string.Join(";", lstBillNoAndSeq);
                                this.View.Model.SetValue(selectColumn, strEntryIds);
                            }
                        }
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015104000002514", SubSystemType.MFG));
                        return;
                    }
                }
                else
                {
                    // 合并行
                    if (selectColumn == "FMoAndSeqRange")
                    {
                        // Closing the list with no rows clears FMoAndSeqRange and FMoEntryIds
                        // together so they stay in step; the other fields keep their values.
                        this.View.Model.SetValue("FMoEntryIds", string.Empty);
                        this.View.Model.SetValue(selectColumn, string.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// 委外订单F7选择
        /// </summary>
        /// <param name="e">单据编号F7</param>
        /// <param name="curField">当前字段</param>
        private void SelectSubBillNo(BeforeF7SelectEventArgs e, string curField)
        {
            // 已选组织
            string subOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FSubOrgId");
            // Same guard as the production lookup, applied to the outsourcing organization.
            if (string.IsNullOrWhiteSpace(subOrgId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择委外组织！", "015109000002802", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            //单据状态
            string filter = string.Format(" {0} IN ('1','2','3','4','5') ",
                "FStatus");
            // SUB_SUBREQORDER orders with FStatus '1' to '5' are offered.
            this.GetSubBillNoByF7(e, "SUB_SUBREQORDER", curField, subOrgId, filter);
        }

        /// <summary>
        /// 委外订单F7过滤
        /// </summary>
        /// <param name="e">事件参数</param>
        /// <param name="formId">需要过滤的表标识</param>
        /// <param name="selectColumn">选择类型</param>
        /// <param name="subOrgId">委外组织</param>
        /// <param name="filter">过滤条件</param>
        protected void GetSubBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, string subOrgId, string filter = "")
        {
            if (formId.Length == 0)
            {
                return;
            }
            // The organization condition here is on FSubOrgId.
            string strSubOrgId = GetSafeInValues(subOrgId);

            // Multi select is on only for FSubRange and FSubAndSeqRange.
            ListSelBillShowParameter selFormListPara = new ListSelBillShowParameter
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                MultiSelect = selectColumn == "FSubRange" || selectColumn == "FSubAndSeqRange" ? true : false,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format(" FCancelStatus != '{0}' AND {1} AND FSubOrgId IN ('{2}')",
                        'B', filter, strSubOrgId),
                    OrderBy = " FBILLNO ASC "
                }
            };
            //通过Parameters将父窗口的标识传过去,单据转换用
            if (View.ParentFormView != null)
            {
                selFormListPara.CustomParams.Add("ListBillFormId", View.ParentFormView.GetFormId());
            }
            this.View.ShowForm(selFormListPara, (result) =>
            {
                if ((result != null && result.ReturnData != null) && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection selectedRows = result.ReturnData as ListSelectedRowCollection;
                    long entryID = 0;
                    if (long.TryParse(selectedRows[0].EntryPrimaryKeyValue, out entryID)
                        && entryID > 0)
                    {
                        // 单据号
                        this.View.Model.SetValue(selectColumn, selectedRows[0].BillNo);

                        // FSubRange is overwritten with the distinct bill numbers joined by ';'.
                        if (selectColumn == "FSubRange")
                        {
                            string strEntryIds = string.Join<string>(";", selectedRows.Select(w => w.BillNo).Distinct());
                            this.View.Model.SetValue(selectColumn, strEntryIds);
                        }
                        // 合并行号
                        if (selectColumn == "FSubAndSeqRange")
                        {
                            // Entry keys go to FSubEntryIds, and the visible field gets BillNo_Seq
                            // pairs from t1_FSeq, as in the production lookup.
                            string strEntryIds = string.Join<string>(";", selectedRows.Select(w => w.EntryPrimaryKeyValue).Distinct());
                            this.View.Model.SetValue("FSubEntryIds", strEntryIds);

                            //2023-12-21 按选择组合合并行号并显示,格式 BillNo_Seq;BillNo_Seq;
                            List<string> lstBillNoAndSeq = new List<string>();
                            foreach (var item in selectedRows)
                            {
                                int fSeq = Convert.ToInt32(item.DataRow["t1_FSeq"]);
                                string fBillNo = item.BillNo;
                                string strBillNoAndSeq = $"{fBillNo}_{fSeq}";
                                lstBillNoAndSeq.Add(strBillNoAndSeq);
                            }
                            if (!ListUtils.IsEmpty(lstBillNoAndSeq))
                            {
                                strEntryIds = string.Join(";", lstBillNoAndSeq);
                                this.View.Model.SetValue(selectColumn, strEntryIds);
                            }
                        }
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择委外订单的一条分录", "015109000003472", SubSystemType.MFG));
                        return;
                    }
                }
                else
                {
                    //合并行查询条件重置
                    if (selectColumn == "FSubAndSeqRange")
                    {
                        // An empty result resets FSubAndSeqRange and FSubEntryIds together.
                        this.View.Model.SetValue("FSubEntryIds", string.Empty);
                        this.View.Model.SetValue(selectColumn, string.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// 销售订单F7选择
        /// </summary>
        /// <param name="e">单据编号F7</param>
        /// <param name="curField">当前字段</param>
        private void SelectSaleBillNo(BeforeF7SelectEventArgs e, string curField)
        {
            // 已选组织
            string saleOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FSaleOrgId");
            // A sales organization is required first. The list then offers SAL_SaleOrder rows
            // whose FCLOSESTATUS, FMRPCLOSESTATUS, FMRPFREEZESTATUS and FMRPTERMINATESTATUS are
            // all 'A' and whose FDocumentStatus is 'C'.
            if (string.IsNullOrWhiteSpace(saleOrgId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择销售组织！", "0151515153521030042829", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            //单据状态
            string filter = string.Format(" FCLOSESTATUS ='A' AND FMRPCLOSESTATUS='A' AND FMRPFREEZESTATUS='A' AND FMRPTERMINATESTATUS='A' "
                + " AND FDocumentStatus = '{0}' ",
                'C');
            //过滤 已审核 的销售订单
            this.GetSaleBillNoByF7(e, "SAL_SaleOrder", curField, saleOrgId, filter);
        }

        /// <summary>
        /// 通过组织过滤单据F7
        /// </summary>
        /// <param name="e">事件参数</param>
        /// <param name="formId">需要过滤的表标识</param>
        /// <param name="selectColumn">选择类型</param>
        /// <param name="prdOrgId">组织</param>
        /// <param name="filter">过滤条件</param>
        private void GetSaleBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, string prdOrgId, string filter = "")
        {
            if (formId.Length == 0)
            {
                return;
            }
            // The organization ids are matched against FSALEORGID.
            string strPrdOrgId = GetSafeInValues(prdOrgId);

            ListSelBillShowParameter selFormListPara = new ListSelBillShowParameter
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                MultiSelect = selectColumn == "FSalRange" || selectColumn == "FSalAndSeqRange" ? true : false,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format(" FCancelStatus != '{0}' AND {1} AND FSALEORGID IN ('{2}') ",
                    'B', filter, strPrdOrgId),
                    OrderBy = " FBILLNO ASC "
                }
            };
            //通过Parameters将父窗口的标识传过去,单据转换用
            if (View.ParentFormView != null)
            {
                selFormListPara.CustomParams.Add("ListBillFormId", View.ParentFormView.GetFormId());
            }
            this.View.ShowForm(selFormListPara, (result) =>
            {
                if ((result != null && result.ReturnData != null) && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection selectedRows = result.ReturnData as ListSelectedRowCollection;
                    long entryID = 0;
                    // As in the other lookups, only the first row's entry key is checked.
                    if (long.TryParse(selectedRows[0].EntryPrimaryKeyValue, out entryID)
                        && entryID > 0)
                    {
                        // 单据号
                        this.View.Model.SetValue(selectColumn, selectedRows[0].BillNo);

                        //2023-12-21 批量选择下多个单据号,拼接显示
                        if (selectColumn == "FSalRange")
                        {
                            // FSalRange is overwritten with the distinct bill numbers joined by
                            // ';'.
                            string strEntryIds = string.Join<string>(";", selectedRows.Select(w => w.BillNo).Distinct());
                            this.View.Model.SetValue(selectColumn, strEntryIds);
                        }

                        // 合并行号
                        if (selectColumn == "FSalAndSeqRange")
                        {
                            // Entry keys go to FSalEntryIds. In this list the sequence for
                            // BillNo_Seq is read from t2_FSeq rather than t1_FSeq.
                            string strEntryIds = string.Join<string>(";", selectedRows.Select(w => w.EntryPrimaryKeyValue).Distinct());
                            this.View.Model.SetValue("FSalEntryIds", strEntryIds);

                            //2023-12-21 按选择组合合并行号并显示,格式 BillNo_Seq;BillNo_Seq;
                            List<string> lstBillNoAndSeq = new List<string>();
                            foreach (var item in selectedRows)
                            {
                                int fSeq = Convert.ToInt32(item.DataRow["t2_FSeq"]);
                                string fBillNo = item.BillNo;
                                string strBillNoAndSeq = $"{fBillNo}_{fSeq}";
                                lstBillNoAndSeq.Add(strBillNoAndSeq);
                            }
                            if (!ListUtils.IsEmpty(lstBillNoAndSeq))
                            {
                                strEntryIds = string.Join(";", lstBillNoAndSeq);
                                this.View.Model.SetValue(selectColumn, strEntryIds);
                            }
                        }

                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择销售订单的一条分录", "0151515153521030042830", SubSystemType.MFG));
                        return;
                    }
                }
                else
                {
                    // 合并行
                    if (selectColumn == "FSalAndSeqRange")
                    {
                        // An empty result clears FSalAndSeqRange and FSalEntryIds together.
                        this.View.Model.SetValue("FSalEntryIds", string.Empty);
                        this.View.Model.SetValue(selectColumn, string.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// 预测单F7选择
        /// </summary>
        /// <param name="e">单据编号F7</param>
        /// <param name="curField">当前字段</param>
        private void SelectFCBillNo(BeforeF7SelectEventArgs e, string curField)
        {
            // 已选组织
            string fCOrgId = MFGBillUtil.GetValue<string>(this.View.Model, "FFCOrgId");
            // A forecast organization is required first. The list then offers PLN_FORECAST rows
            // with FCLOSESTATUS 'A' and FDocumentStatus 'C'.
            if (string.IsNullOrWhiteSpace(fCOrgId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择预测组织！", "0151515153521030042831", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            //单据状态
            string filter = string.Format(" FCLOSESTATUS ='A' AND FDocumentStatus = '{0}' ",
                'C');
            //过滤 已审核
            this.GetFCBillNoByF7(e, "PLN_FORECAST", curField, fCOrgId, filter);
        }

        /// <summary>
        /// 通过组织过滤单据F7
        /// </summary>
        /// <param name="e">事件参数</param>
        /// <param name="formId">需要过滤的表标识</param>
        /// <param name="selectColumn">选择类型</param>
        /// <param name="prdOrgId">组织</param>
        /// <param name="filter">过滤条件</param>
        private void GetFCBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, string prdOrgId, string filter = "")
        {
            if (formId.Length == 0)
            {
                return;
            }
            // Forecast organizations are matched against FFOREORGID.
            string strPrdOrgId = GetSafeInValues(prdOrgId);

            // Multi select is on only for FFORange and FFOAndSeqRange.
            ListSelBillShowParameter selFormListPara = new ListSelBillShowParameter
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                MultiSelect = selectColumn == "FFORange" || selectColumn == "FFOAndSeqRange" ? true : false,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format(" FCancelStatus != '{0}' AND {1} AND FFOREORGID IN ('{2}') ",
                    'B', filter, strPrdOrgId),
                    OrderBy = " FBILLNO ASC "
                }
            };
            //通过Parameters将父窗口的标识传过去,单据转换用
            if (View.ParentFormView != null)
            {
                selFormListPara.CustomParams.Add("ListBillFormId", View.ParentFormView.GetFormId());
            }
            this.View.ShowForm(selFormListPara, (result) =>
            {
                if ((result != null && result.ReturnData != null) && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection selectedRows = result.ReturnData as ListSelectedRowCollection;
                    // 内码不为0
                    long entryID = 0;
                    if (long.TryParse(selectedRows[0].EntryPrimaryKeyValue, out entryID)
                        && entryID > 0)
                    {
                        // 单据号
                        this.View.Model.SetValue(selectColumn, selectedRows[0].BillNo);

                        // FFORange is overwritten with the distinct bill numbers joined by ';'.
                        if (selectColumn == "FFORange")
                        {
                            string strEntryIds = string.Join<string>(";", selectedRows.Select(w => w.BillNo).Distinct());
                            this.View.Model.SetValue(selectColumn, strEntryIds);
                        }

                        // 合并行号
                        if (selectColumn == "FFOAndSeqRange")
                        {
                            // Entry keys go to FFOEntryIds, and the visible field gets BillNo_Seq
                            // pairs from t1_FSeq.
                            string strEntryIds = string.Join<string>(";", selectedRows.Select(w => w.EntryPrimaryKeyValue).Distinct());
                            this.View.Model.SetValue("FFOEntryIds", strEntryIds);

                            //2023-12-21 按选择组合合并行号并显示,格式 BillNo_Seq;BillNo_Seq;
                            List<string> lstBillNoAndSeq = new List<string>();
                            foreach (var item in selectedRows)
                            {
                                int fSeq = Convert.ToInt32(item.DataRow["t1_FSeq"]);
                                string fBillNo = item.BillNo;
                                string strBillNoAndSeq = $"{fBillNo}_{fSeq}";
                                lstBillNoAndSeq.Add(strBillNoAndSeq);
                            }
                            if (!ListUtils.IsEmpty(lstBillNoAndSeq))
                            {
                                strEntryIds = string.Join(";", lstBillNoAndSeq);
                                this.View.Model.SetValue(selectColumn, strEntryIds);
                            }
                        }

                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择销售订单的一条分录", "0151515153521030042830", SubSystemType.MFG));
                        return;
                    }
                }
                else
                {
                    // 合并行
                    if (selectColumn == "FFOAndSeqRange")
                    {
                        // An empty result clears FFOAndSeqRange and FFOEntryIds together.
                        this.View.Model.SetValue("FFOEntryIds", string.Empty);
                        this.View.Model.SetValue(selectColumn, string.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// 检测是否符合生成过滤条件
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool OkVerify(out string errMsg)
        {
            // result starts true; each failing rule sets it false and appends one line, so every
            // problem is reported at once instead of only the first.
            bool result = true;
            StringBuilder sbError = new StringBuilder();
            // 获取过滤维度
            string strFilterDimenSion = MFGBillUtil.GetValue<string>(this.View.Model, "FFilterDimenSion");
            //按生产组织、委外组织查看生产订单、委外订单
            if (strFilterDimenSion == "2" && string.IsNullOrWhiteSpace(MFGBillUtil.GetValue<string>(this.View.Model, "FPrdOrgId")))
            {
                // Dimension "2" needs both a production and an outsourcing organization, and each
                // missing one adds its own line.
                sbError.AppendLine(ResManager.LoadKDString("请至少选择一个生产组织来进行查询", "0151515153521030042832", SubSystemType.MFG));
                result = false;
            }
            //按生产组织、委外组织查看生产订单、委外订单
            if (strFilterDimenSion == "2" && string.IsNullOrWhiteSpace(MFGBillUtil.GetValue<string>(this.View.Model, "FSubOrgId")))
            {
                sbError.AppendLine(ResManager.LoadKDString("请至少选择一个委外组织来进行查询", "0151515153521030042833", SubSystemType.MFG));
                result = false;
            }
            // For dimension "2", at least one of the FMOFilter and FSubFilter flags must be
            // ticked.
            bool isMO = MFGBillUtil.GetValue<bool>(this.View.Model, "FMOFilter");
            bool isSub = MFGBillUtil.GetValue<bool>(this.View.Model, "FSubFilter");
            //按生产组织、委外组织查看生产订单、委外订单
            if (strFilterDimenSion == "2" && !isMO && !isSub)
            {
                sbError.AppendLine(ResManager.LoadKDString("按照生产/委外订单查询过滤时，生产/委外订单需要选择至少一种类型进行过滤", "0151515153521000028107", SubSystemType.MFG));
                result = false;
            }
            //按销售组织、预测组织查看销售订单、预测订单
            if (strFilterDimenSion == "1" && string.IsNullOrWhiteSpace(MFGBillUtil.GetValue<string>(this.View.Model, "FSaleOrgId")))
            {
                // Dimension "1" needs both a sales and a forecast organization.
                sbError.AppendLine(ResManager.LoadKDString("请至少选择一个销售组织来进行查询", "0151515153521000022810", SubSystemType.MFG));
                result = false;
            }
            //按销售组织、预测组织查看销售订单、预测订单
            if (strFilterDimenSion == "1" && string.IsNullOrWhiteSpace(MFGBillUtil.GetValue<string>(this.View.Model, "FFCOrgId")))
            {
                sbError.AppendLine(ResManager.LoadKDString("请至少选择一个预测组织来进行查询", "0151515153521000022811", SubSystemType.MFG));
                result = false;
            }

            // For dimension "1", at least one of FSOFilter and FFOFilter must be ticked. Example:
            // dimension "1" with no forecast organization and both flags off gives two lines and
            // false. Any other dimension value passes every check.
            bool isSal = MFGBillUtil.GetValue<bool>(this.View.Model, "FSOFilter");
            bool isFc = MFGBillUtil.GetValue<bool>(this.View.Model, "FFOFilter");
            //按销售组织、预测组织查看销售订单、预测订单
            if (strFilterDimenSion == "1" && !isSal && !isFc)
            {
                sbError.AppendLine(ResManager.LoadKDString("按照销售订单/预测单查询过滤时，销售订单/预测单需要选择至少一种类型进行过滤", "0151515153521030047972", SubSystemType.MFG));
                result = false;
            }

            // errMsg is always assigned, and it is empty whenever result is true.
            errMsg = sbError.ToString();
            return result;
        }
    }
}
