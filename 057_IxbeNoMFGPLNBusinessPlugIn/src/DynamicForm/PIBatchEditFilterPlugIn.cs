/*
 * Sets up the filter screen for batch maintenance of plan orders. When the screen initializes, it
 * builds two lists from the PLN_PLANORDER metadata: the list columns the user can show or hide,
 * and the fields the user can sort by. These are handed to the common filter model before its
 * metadata is bound. The supply and demand organization lookups are narrowed to organizations the
 * user has permission for. The MRP bill lookup is replaced by a custom multi-select list, and the
 * chosen bill numbers are turned into compute ids. The OK button is blocked when the start date is
 * later than the end date.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.CommonFilter.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

#endregion

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("计划订单批量维护过滤界面插件")]
    public class PIBatchEditFilterPlugIn : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// Column definitions gathered by AddColumnField; they are also pushed into the filter
        /// model's column object, and the whole list replaces that object's field list at the end
        /// of FireBeforeBindFilterMetadata.
        /// </summary>
        private List<ColumnField> lstColumnField;
        /// <summary>
        /// Sort definitions gathered by AddSortField; at the end of FireBeforeBindFilterMetadata
        /// they are assigned as the sort object's fields.
        /// </summary>
        private List<SortField> lstSortField;
        private List<string> fieldkeys; //需要在list页面显示的字段key 
        private ICommonFilterModelService commonFilterModelService { get; set; }

        #region 事件监听

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The two lists and fieldkeys are created here; AddColumnField and AddSortField
            // dereference them, so column building relies on this having run first.
            lstColumnField = new List<ColumnField>();
            lstSortField = new List<SortField>();
            //需要在list页面显示的字段key 
            fieldkeys = GetNeedShowListField();

            // Whenever the head loads, SetSupplyOrgDefault fills the supply organization with the
            // current organization.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.BillOnLoad, new Action<DynamicObject, object>(SetSupplyOrgDefault), new string[0]);
            // Any change to FMrpBillNo re-derives FComputeId through SetComputeId.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, new Action<BOSActionExecuteContext>(SetComputeId), new []{ "FMrpBillNo" });
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // On standard edition, an empty demand organization defaults to the current one, and
            // both organization fields are then locked against editing.
            if (Context.IsStandardEdition())
            {
                if (MFGBillUtil.GetValue<string>(this.View.Model, "FDemandOrgId", -1, null) == null)
                {
                    this.View.Model.SetValue("FDemandOrgId", this.Context.CurrentOrganizationInfo.ID);
                }

                FormUtils.StdLockField(View, "FDemandOrgId");
                FormUtils.StdLockField(View, "FSupplyOrgId");
            }

            // Hides the up/down buttons and the width column of the show/hide field control, so
            // column order and width stay as built in InitColumnField.
            this.View.GetControl<FieldShowHide>("FFieldShowHideSet").SetUpDownButtonVisible(false);
            this.View.GetControl<FieldShowHide>("FFieldShowHideSet").SetWidthColumnVisible(false);
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Checks FChkScheme only when the clicked node is the scheme stored for
            // PLN_PLANORDERBATCH; any other node clears it.
            var schemeId = UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, "PLN_PLANORDERBATCH");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeId) && StringUtils.EqualsIgnoreCase(schemeId, e.NodeId))
            {
                this.View.Model.SetValue("FChkScheme", true);
            }
            else
            {
                this.View.Model.SetValue("FChkScheme", false);
            }
        }

        public override void FireBeforeBindFilterMetadata(EventArgs e)
        {
            base.FireBeforeBindFilterMetadata(e);
            // Loads the plan order form metadata; the list's columns and sort fields all come from
            // this metadata rather than from the filter form itself.
            FormMetadata planOrderFormMeta = (FormMetadata)MetaDataServiceHelper.Load(Context, "PLN_PLANORDER", true);
            // The service must be stored before InitColumnField runs, because AddColumnField and
            // AddSortField call into it.
            this.commonFilterModelService = this.CommonFilterModel as ICommonFilterModelService;
            var billHeadFields = new List<Field>();
            // Collects every field of the head entity; FRELEASEBILLTYPE is then added by key, so
            // the sub business info built from these keys also includes that field.
            planOrderFormMeta.BusinessInfo.GetEntity("FBILLHEAD").Fields.ForEach(p =>
                billHeadFields.Add(p)
            );
            billHeadFields.Add(planOrderFormMeta.BusinessInfo.GetField("FRELEASEBILLTYPE"));
            // Keys are collected in head field order, and a query built from that subset supplies
            // the select fields that become candidate columns.
            var selectFields = planOrderFormMeta.BusinessInfo.GetSubBusinessInfo(AddFieldsToList(billHeadFields)).GetQueryInfo()
                .SelectFields;
            this.InitColumnField(planOrderFormMeta, selectFields);

            // These replace the model's sort and column field lists with exactly the entries built
            // above.
            this.commonFilterModelService.SortObject.SortFields = this.lstSortField;
            this.commonFilterModelService.ColumnObject.SetFieldList(this.lstColumnField);
        }

        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FWORKSHOPID":
                    DynamicObjectCollection supplyOrgIdCollection = MFGBillUtil.GetValue<DynamicObjectCollection>(
                        this.View.Model, "FSupplyOrgId");
                    // With no supply organization chosen, the workshop lookup is not isolated by
                    // organization, so workshops from any organization can be picked.
                    if (ObjectUtils.IsNullOrEmpty(supplyOrgIdCollection) || supplyOrgIdCollection.Count == 0)
                    {
                        e.IsIsolationOrg = false;
                    }
                    break;
            }

        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnOK"))
            {
                // A missing start date falls back to DateTime.MinValue and a missing end date to
                // DateTime.MaxValue, so an open range never fails the check. For example, a start
                // of 5 Jan and an end of 3 Jan cancels the click and shows the error.
                DateTime startDate = MFGBillUtil.GetValue<DateTime>(View.Model, "FStartDate", -1, DateTime.MinValue);
                DateTime endDate = MFGBillUtil.GetValue<DateTime>(View.Model, "FEndDate", -1, DateTime.MaxValue);
                if (startDate > endDate)
                {
                    e.Cancel = true;
                    this.View.ShowErrMessage(
                        ResManager.LoadKDString("日期范围结束日期必须大于等于开始日期!", "015098000017220", SubSystemType.MFG, new object[0]));
                    return;
                }
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // When the service reports that forbidden-organization query is enabled, IsShowUsed is
            // cleared for both organization lookups.
            bool hasForbitOrgRight = MFGServiceHelper.IsEnabledForbidOrgQuery(this.Context);
            switch (e.FieldKey)
            {
                case "FSupplyOrgId":
                    // The organization condition is joined with AND to any filter text already
                    // present; the leading space in the returned string keeps the clauses apart.
                    e.ListFilterParameter.Filter = string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter) ? GetMulOrgIdFilterString() : "(" + e.ListFilterParameter.Filter + ") AND" + GetMulOrgIdFilterString();
                    if (hasForbitOrgRight)
                    {
                        e.IsShowUsed = false;
                    }
                    break;
                case "FDemandOrgId":
                    // Same permission-based organization condition as the supply organization
                    // lookup, joined to any existing filter in the same way.
                    e.ListFilterParameter.Filter = string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter) ? GetMulOrgIdFilterString() : "(" + e.ListFilterParameter.Filter + ") AND" + GetMulOrgIdFilterString();
                    if (hasForbitOrgRight)
                    {
                        e.IsShowUsed = false;
                    }
                    break;
                case "FMrpBillNo":
                    // The default lookup is cancelled; ShowMrpBilllist opens its own list and
                    // writes the chosen values back.
                    e.Cancel = true;
                    ShowMrpBilllist();
                    break;
                case "FWorkShopId":
                    // Workshop lookup and typed-number entry (BeforeSetItemValueByNumber) both
                    // clear IsShowUsed, so they behave the same way.
                    e.IsShowUsed = false;
                    break;
            }

        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (StringUtils.EqualsIgnoreCase(e.BaseDataField.Key, "FWorkShopId"))
            {
                e.IsShowUsed = false;
            }
        }

        /// <summary>
        /// 获取组织权限过滤条件
        /// </summary>
        /// <returns>返回过滤条件</returns>
        private string GetMulOrgIdFilterString()
        {
            // 获取组织权限过滤条件
            Kingdee.BOS.Context ctx = this.Context;
            // Gets the organizations where the user holds the fixed permission item on the plan
            // order business object.
            List<long> permOrgIds = PermissionServiceHelper.GetPermissionOrg(ctx,
                new BusinessObject() { Id = "PLN_PLANORDER" }, "f323992d896745fbaab4a2717c79ce2e");
            string orgFilterString = string.Empty;
            if (!ListUtils.IsEmpty(permOrgIds))
            {
                // With permitted ids 100 and 101, this yields " FOrgID in (100,101)". The leading
                // space lets callers append it directly after "AND".
                orgFilterString = string.Format(" FOrgID in ({0})", string.Join(",", permOrgIds));
            }
            else
            {
                // With no permitted organization, the condition matches no rows, so the lookup
                // shows nothing.
                orgFilterString = " 1 = 0";
            }
            return orgFilterString;
        }

        /// <summary>
        /// 设置计划组织默认值
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetSupplyOrgDefault(DynamicObject dynamicObject, object dynamic)
        {
            Field fdemandorg = (Field)this.View.BusinessInfo.GetField("FSupplyOrgId");
            // Sets the value on the row passed in by the BillOnLoad rule, using the current
            // organization's id.
            this.View.Model.SetValue(fdemandorg, dynamicObject, this.View.Context.CurrentOrganizationInfo.ID);
        }

        /// <summary>
        /// 初始化排序的字段列表
        /// </summary>
        /// <param name="planOrderFormMeta">计划订单的FormMetadata</param>
        /// <param name="selectFields">查询返回字段</param>
        private void InitColumnField(FormMetadata planOrderFormMeta, List<Kingdee.BOS.Core.Metadata.QueryElement.SelectField> selectFields)
        {
            LayoutInfo layoutInfo = planOrderFormMeta.GetLayoutInfo();
            Dictionary<string, FormMetadata> dctFlexFormMetadata = new Dictionary<string, FormMetadata>();
            foreach (var selectField in selectFields)
            {
                // RealKey identifies the underlying form field. Several select fields, for example
                // sub-properties of a flex group, can share one real key.
                string relateFlexFieldKey = selectField.RealKey;
                var realField = planOrderFormMeta.BusinessInfo.GetField(relateFlexFieldKey);

                var fieldAppearance = layoutInfo.GetFieldAppearance(relateFlexFieldKey);
                // Fields with no layout appearance, or marked wholly invisible for the query,
                // produce neither a column nor a sort field.
                if (fieldAppearance == null || Enu_SelectFieldVisble.Invisble == selectField.Visible)
                {
                    continue;
                }

                // Of the select fields backed by FAuxPropId, only the one whose key equals
                // FAuxPropId itself is kept.
                if ("FAuxPropId" == relateFlexFieldKey && selectField.Key != relateFlexFieldKey)
                {
                    continue;
                }

                var flexPropAppearance = this.GetFlexPropAppearance(selectField, fieldAppearance, ref dctFlexFormMetadata);
                // Sort fields are added only for fields that are not base property, base data or
                // multi-language text fields, with FMaterialId allowed regardless. Every field
                // that reaches here is still offered to AddColumnField.
                if ((!(realField is BasePropertyField) && !(realField is BaseDataField) && !(realField is MultiLangTextField)) || StringUtils.EqualsIgnoreCase(realField.Key, "FMaterialId"))
                    this.AddSortField(selectField, fieldAppearance, flexPropAppearance);
                this.AddColumnField(selectField, fieldAppearance, flexPropAppearance);
            }
        }

        /// <summary>
        /// 获取辅助属性的相关属性
        /// </summary>
        /// <param name="selectField">查询字段</param>
        /// <param name="relateFlexField">属性</param>
        /// <param name="dctFlexFormMetadata">辅助属性表单的MetaData，先暂存在这里</param>
        /// <returns></returns>
        private FieldAppearance GetFlexPropAppearance(SelectField selectField, FieldAppearance relateFlexField,
            ref Dictionary<string, FormMetadata> dctFlexFormMetadata)
        {
            FieldAppearance result = null;
            // Picks a dot-separated part of the select key. A key without that part gives a blank
            // value, and no flex appearance is returned.
            string flexFeildKey = StringUtils.GetString(selectField.Key, 2, ".");
            if (string.IsNullOrWhiteSpace(flexFeildKey))
                return result;
            if (!(relateFlexField is RelatedFlexGroupFieldAppearance))
                return result;
            if (((RelatedFlexGroupField)relateFlexField.Field).RelateFlexBusinessInfo == null)
                return result;

            string flexKey = ((RelatedFlexGroupField)relateFlexField.Field).RelateFlexBusinessInfo.GetForm().Id;
            FormMetadata flexFormMetadata = null;
            // The dictionary is passed by reference across the loop in InitColumnField, so each
            // flex form's metadata is loaded at most once per build. Only successful loads are
            // stored, so a null result is retried next time.
            dctFlexFormMetadata.TryGetValue(flexKey, out flexFormMetadata);
            if (flexFormMetadata == null)
            {
                flexFormMetadata = FormMetaDataCache.GetCachedFormMetaData(this.Context, flexKey);
                if (flexFormMetadata != null)
                    dctFlexFormMetadata.Add(flexKey, flexFormMetadata);
            }

            if (flexFormMetadata != null)
            {
                // Only the first layout of the flex form is consulted for the sub-field's
                // appearance.
                var flexfieldappearance = flexFormMetadata.LayoutInfos[0].GetFieldAppearance(flexFeildKey);
                if (flexfieldappearance != null)
                    result = flexfieldappearance;
            }

            return result;
        }

        /// <summary>
        /// 添加输出字段
        /// </summary>
        /// <param name="selectField">返回查询字段</param>
        /// <param name="fieldAppearance">字段外观</param>
        /// <param name="refFieldAppearance">辅助属性外观</param>
        private void AddColumnField(SelectField selectField, FieldAppearance fieldAppearance,
            FieldAppearance refFieldAppearance = null)
        {
            FieldAppearance fieldAppearanceForFilter = fieldAppearance;
            // A field is shown by default if it is in the fixed key list or its appearance is
            // default-visible. When a flex sub-field appearance exists, that sub-field must also
            // be default-visible.
            bool isDefaultVisible = fieldkeys.Contains(fieldAppearance.Field.Key) ||
                                    fieldAppearance.IsDefaultVisible();
            if (refFieldAppearance != null)
            {
                fieldAppearanceForFilter = refFieldAppearance;
                isDefaultVisible = isDefaultVisible && fieldAppearanceForFilter.IsDefaultVisible();
            }

            // Enu_SelectFieldVisble is tested as a bit flag. A select field whose Visible carries
            // both the Visible and OrderBy bits passes here and also passes the OrderBy test in
            // AddSortField.
            if (IsListVisible(fieldAppearanceForFilter) && ((int)selectField.Visible & ((int)Enu_SelectFieldVisble.Visible)) == (int)Enu_SelectFieldVisble.Visible)
            {
                // The caption, width and lock setting come from the flex sub-field appearance when
                // one exists, while the entity key, column index and hyperlink setting always come
                // from the main field appearance.
                ColumnField columnField = new ColumnField
                {
                    Caption = selectField.Caption,
                    Key = selectField.Key,
                    FieldName = selectField.FieldName,
                    EntityKey = ((ControlAppearance)fieldAppearance).EntityKey,
                    Visible = isDefaultVisible,
                    DefaultVisible = isDefaultVisible,
                    ColIndex = fieldAppearance.Field.ListTabIndex,
                    CoreField = selectField.CoreField,
                    IsHyperlink = fieldAppearance.IsHyperlink,
                    ColWidth = (int) fieldAppearanceForFilter.ListDefaultWidth,
                    DefaultColWidth = (int) fieldAppearanceForFilter.ListDefaultWidth,
                    IsFilterShowHideLock = fieldAppearanceForFilter.IsFilterShowHideLock()
                };
                lstColumnField.Add(columnField);
                this.commonFilterModelService.ColumnObject.AddField(columnField);
            }
        }

        /// <summary>
        /// 获取在list页面需要显示的字段key
        /// </summary>
        /// <returns></returns>
        private List<string> GetNeedShowListField()
        {
            // These keys are forced visible by default in AddColumnField, even when their
            // appearance is not default-visible.
            return new List<string>()
            {
                "FSpecification",
                "FBomId",
                "FMtoNo",
                "FDescription"
            };
        }

        private List<string> AddFieldsToList(List<Field> billHeadFields)
        {
            // Keeps the fields' order and any duplicate keys, since no check is made.
            List<string> fieldKeys = new List<string>();
            foreach (Field field in billHeadFields)
            {
                fieldKeys.Add(field.Key);
            }

            return fieldKeys;
        }

        /// <summary>
        /// 添加排序字段
        /// </summary>
        /// <param name="selectField">查询字段</param>
        /// <param name="fieldAppearance">字段外观</param>
        /// <param name="refFieldAppearance">辅助属性外观</param>
        private void AddSortField(SelectField selectField, FieldAppearance fieldAppearance,
            FieldAppearance refFieldAppearance = null)
        {
            // As in AddColumnField, the flex sub-field appearance takes over when present. The
            // combined-field check and the sort-visibility check apply to that appearance.
            FieldAppearance fieldAppearanceForFilter = fieldAppearance;
            if (refFieldAppearance != null)
            {
                fieldAppearanceForFilter = refFieldAppearance;
            }
            // 核算项目不需要加入排序
            if(fieldAppearanceForFilter is CombinedFieldAppearance)
            {
                return;
            }

            // The field must be sort-visible in its appearance, and the select field's Visible
            // flags must include the OrderBy bit.
            if (fieldAppearanceForFilter.IsSortVisible() && ((int)selectField.Visible & ((int)Enu_SelectFieldVisble.OrderBy)) == (int)Enu_SelectFieldVisble.OrderBy)
            {
                SortField sortField = new SortField
                {
                    Caption = selectField.Caption,
                    Key = selectField.Key,
                    FieldName = selectField.FieldName,
                    EntityKey = ((ControlAppearance)fieldAppearance).EntityKey,
                    Seq = fieldAppearance.Field.ListTabIndex
                };
                lstSortField.Add(sortField);
                this.commonFilterModelService.SortObject.AddField(sortField);
            }
        }

        private bool IsListVisible(FieldAppearance ap)
        {
            return ap.IsListVisible();
        }

        private void ShowMrpBilllist()
        {
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = "PLN_MRPCALCBILL";
            // A fixed permission item id is used for the MRP calculation bill list.
            listShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            listShowParameter.ListType = 2;
            listShowParameter.IsShowApproved = false;
            listShowParameter.IsShowUsed = false;
            listShowParameter.MultiSelect = true;
            // Lookup mode with multi-select returns the selected rows as a
            // ListSelectedRowCollection to the callback below.
            listShowParameter.IsLookUp = true;
            listShowParameter.IsIsolationOrg = false;
            listShowParameter.IsShowQuickFilter = true;
            listShowParameter.IsShowFilter = false;
            string orderBy = string.Format("{0}", "FBillNo");
            listShowParameter.ListFilterParameter.OrderBy = orderBy;
            // Only MRP bills whose FStatus is 3 are listed, ordered by FBillNo.
            listShowParameter.ListFilterParameter.Filter = string.Format(" FStatus = '{0}' ", 3);
            listShowParameter.ParentPageId = this.View.PageId;
            View.ShowForm(listShowParameter, delegate (FormResult formResult)
            {
                object returnData = formResult.ReturnData;
                // A closed list with no selection returns data of another type or null, so the
                // fields stay unchanged.
                if (returnData is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection listSelectedRowCollection = returnData as ListSelectedRowCollection;
                    StringBuilder stringBuilder = new StringBuilder();
                    StringBuilder stringBuilderForId = new StringBuilder();
                    // Each value is followed by a comma. Rows B1/10 and B2/11 give "B1,B2," and
                    // "10,11,". The trailing comma is tolerated because SetComputeId splits with
                    // RemoveEmptyEntries.
                    foreach (ListSelectedRow row in listSelectedRowCollection)
                    {
                        stringBuilder.Append(row.BillNo).Append(",");
                        stringBuilderForId.Append(row.PrimaryKeyValue).Append(",");
                    }

                    this.Model.SetValue("FMrpBillNo", stringBuilder.ToString());
                    this.Model.SetValue("FComputeId", stringBuilderForId.ToString());
                }
            });
        }

        public void SetComputeId(BOSActionExecuteContext bosActionContext)
        {
            List<string> mrpComputeIds = new List<string>();

            string billNos = MFGBillUtil.GetValue<string>(this.Model, "FMrpBillNo", -1, null);

            // A null or empty value becomes an empty array, and "B1,B2," splits into B1 and B2.
            string[] billNoArray = (billNos ?? string.Empty).Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (!ListUtils.IsEmpty(billNoArray))
            {
                // Bill numbers are resolved to compute ids by the service only when at least one
                // number is present; otherwise the list stays empty.
                mrpComputeIds = MrpComputeServiceHelper.GetMrpComputeIdByBillNo(this.View.Context, billNoArray.ToList());
            }
            // 将视图的FMrpBillNo转换成FComputeId
            this.Model.SetValue("FComputeId", string.Join("','", mrpComputeIds.ToArray()));
        }
        #endregion
    }
}
