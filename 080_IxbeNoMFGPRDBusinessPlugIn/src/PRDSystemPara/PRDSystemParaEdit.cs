/*
 * Drives the production system parameter form. OnInitialize stores the OrgId custom parameter in
 * _orgId, and AfterBindData later reads it to choose the layout: with an organization, a group of
 * fields is hidden and three flags are loaded from the global MFG_ProducutonParameter values; with
 * none, those fields get the opposite lock flag. OnLoad narrows the FReceiveType combo to a subset
 * of pick-material bill types. The binding hooks fill defaults for FTailDifAdjustRange and
 * FInstockBillStatus. Lookups on the picker, returner and stocker fields skip organization
 * isolation and are filtered by the parent form's OrgId.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.PRDSystemPara
{
    /// <summary>
    /// 生产系统参数设置界面插件
    /// </summary>
    public class PRDSystemParaEdit : BaseMFGSysParamEditPlugIn
    {
        /// <summary>
        /// Set once in OnInitialize and read in AfterBindData; 0 selects the layout for no
        /// organization, and any other value selects the layout for one organization.
        /// </summary>
        private long _orgId { get; set; }

        #region 显示加载

        public override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this.BindFReceiveType();
        }
        
        public override void BeforeBindData(System.EventArgs e)
        {
            base.BeforeBindData(e);
            //数据配比调整范围默认上一个环节
            int FTailDifAdjustRange = MFGBillUtil.GetValue<int>(View.Model, "FTailDifAdjustRange");
            // A stored 0 counts as unset and becomes 1; any other value, including a negative one,
            // is kept as it is.
            if (FTailDifAdjustRange == 0)
            {
                this.View.Model.SetValue("FTailDifAdjustRange", 1);
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // A null parameter becomes 0 through Convert.ToInt64, so AfterBindData takes its
            // no-organization branch.
            _orgId = Convert.ToInt64(e.Paramter.GetCustomParameter("OrgId"));
        }

        /// <summary>
        /// Replaces the FReceiveType choices with bill types defined on PRD_PickMtrl, keeping only
        /// those the service helper lists and whose DocumentStatus is "C". It leaves the field
        /// untouched when the field is missing, when the helper returns no items, or when
        /// PRD_PickMtrl has no bill type field.
        /// </summary>
        private void BindFReceiveType()
        {
            BillTypeField fld = this.View.BusinessInfo.GetField("FReceiveType") as BillTypeField;
            List<EnumItem> lstItem = PRDSystemParaServiceHelper.GetFReceiveTypeItems(this.View.Context, "PRD_PickMtrl", "FCANBEBACKFLUSHPICK", "True", "PickMtrlBillTypeParaSetting");
            if (fld == null || ListUtils.IsEmpty(lstItem))
            {
                return;
            }           
            var docItem = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_PickMtrl", true);
            var docBi = docItem.BusinessInfo;
            // Takes the first bill type field found in the pick-material metadata and uses its
            // bill type list as the source.
            var docBillTypeFld = docBi.GetFieldList().FirstOrDefault(p => p is BillTypeField) as BillTypeField;
            if (docBillTypeFld == null || docBillTypeFld.BillTypeInfo == null)
            {
                return;
            }
            // For example, if the helper returns ids X and Y, and X has status "C" while Y has
            // status "B", only X stays in the field's BillTypeInfo.
            fld.BillTypeInfo = docBillTypeFld.BillTypeInfo.Where(w => lstItem.Select(s => s.EnumId).Contains(w["Id"]) && w.GetDynamicObjectItemValue<string>("DocumentStatus") == "C").ToList(); ;
            var comboFieldEditor = this.View.GetFieldEditor<ComboFieldEditor>(fld.Key, -1);
            List<EnumItem> enumItems = fld.BuildEnumList(true);
            //  过滤掉不满足条件的单据类型之后EnumId为空的配置-一定要放在这里不然会造成字段赋值NULL
            comboFieldEditor.SetComboItems(enumItems);
        }

        #endregion 

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Clears the changed flag left by base binding and by the default written in
            // BeforeBindData; the SetValue calls further down run after this reset.
            this.View.Model.DataChanged = false;
            SetInstockStatusDefault();
            // The two branches pass opposite lock flags for the same fields. Only the organization
            // branch hides controls, and it also loads values for FIsStockQtyValidate,
            // FCloseBillType and FIsDeleteUnAudit.
            if (this._orgId != 0)
            {
                this.View.LockField("FIsStockQtyValidate", false);
                this.View.LockField("FInstockOrgId", false);
                this.View.LockField("FPrdReportOrgId", false);
                this.View.LockField("FPrdReturnOrgId", false);
                this.View.LockField("FProcessTransferOrgId", false);
                this.View.LockField("FProcessReportOrgId", false);
                this.View.GetControl("FInstockOrgId").Visible = false;
                this.View.GetControl("FPrdReportOrgId").Visible = false;
                this.View.GetControl("FPrdReturnOrgId").Visible = false;
                this.View.GetControl("FProcessTransferOrgId").Visible = false;
                this.View.GetControl("FProcessReportOrgId").Visible = false;
                this.View.LockField("FFinishOrgId", false);
                this.View.GetControl("FFinishOrgId").Visible = false;
                this.View.LockField("FCloseOrgId", false);
                this.View.GetControl("FCloseOrgId").Visible = false;
                this.View.LockField("FQtyRange", false);
                this.View.GetControl("FQtyRange").Visible = false;
                this.View.GetControl("FGropTitle42").Visible = false;
                this.View.LockField("FCQtyRange", false);
                this.View.GetControl("FCQtyRange").Visible = false;

                // Both organization arguments are 0L, so the value comes from the parameter set
                // that is not tied to an organization, whatever _orgId holds.
                bool isStockQtyValidate = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "MFG_ProducutonParameter", "FIsStockQtyValidate", 0L));
                this.View.Model.SetValue("FIsStockQtyValidate", isStockQtyValidate);
                this.View.UpdateView("FIsStockQtyValidate");

                bool closeBillType = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "MFG_ProducutonParameter", "FCloseBillType", 0L));
                this.View.LockField("FCloseBillType", false);
                this.View.GetControl("FCloseBillType").Visible = false;
                this.View.Model.SetValue("FCloseBillType", closeBillType);
                this.View.UpdateView("FCloseBillType");
                this.View.GetControl("FGropTitle421").Visible = false;

                this.View.LockField("FNotAutoBackFlushOrg", false);
                this.View.GetControl("FNotAutoBackFlushOrg").Visible = false;

                this.View.LockField("FIsDeleteUnAudit", false);
                // Here the parameter is read under the key "IsDeleteUnAudit", which differs from
                // the field key it is written to.
                bool isDeleteUnAudit = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "MFG_ProducutonParameter", "IsDeleteUnAudit", 0L));
                this.View.Model.SetValue("FIsDeleteUnAudit", isDeleteUnAudit);
                this.View.UpdateView("FIsDeleteUnAudit");
            }
            else
            {
                this.View.LockField("FIsStockQtyValidate", true);
                this.View.LockField("FInstockOrgId", true);
                this.View.LockField("FPrdReportOrgId", true);
                this.View.LockField("FPrdReturnOrgId", true);
                this.View.LockField("FProcessTransferOrgId", true);
                this.View.LockField("FProcessReportOrgId", true);
                this.View.LockField("FFinishOrgId", true);
                this.View.LockField("FCloseOrgId", true);
                this.View.LockField("FQtyRange", true);
                this.View.LockField("FCQtyRange", true);
                this.View.LockField("FCloseBillType", true);
                // Of the controls hidden in the other branch, only these three are set visible
                // again here.
                this.View.GetControl("FCloseBillType").Visible = true;
                this.View.GetControl("FGropTitle421").Visible = true;
                this.View.LockField("FNotAutoBackFlushOrg", true);
                this.View.GetControl("FNotAutoBackFlushOrg").Visible = true;
                this.View.LockField("FIsDeleteUnAudit", true);
            }
        }

        #region F7 数据过滤

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Only FPickerId, FReturnerId and FStockerId switch organization isolation off for the
            // list they open.
            if (!IsIsolationOrg(e.FieldKey))
            {
                ListShowParameter listShowParameter = (ListShowParameter)e.DynamicFormShowParameter;
                if (listShowParameter != null)
                {
                    listShowParameter.IsIsolationOrg = false;
                }
            }
            // An empty result from GetFilterString is assigned directly here; in the AND
            // branch it is not appended.
            if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
            {
                e.ListFilterParameter.Filter = this.GetFilterString(e.FieldKey);
                return;
            }
            // For example, an existing filter "FForbidStatus='A'" on FStockerId with parent OrgId
            // 100 becomes "FForbidStatus='A' AND  FBIZORGID = 100 ".
            string f7Filter = this.GetFilterString(e.FieldKey);
            if (!string.IsNullOrWhiteSpace(f7Filter))
            {
                e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " AND " + f7Filter;
            }
        }

        /// <summary>
        /// Applies the same isolation and filter rules as BeforeF7Select when a value is typed by
        /// number instead of picked from the list.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (!this.IsIsolationOrg(e.BaseDataFieldKey))
            {
                // Clearing the list removes the organization restriction for the three
                // non-isolated keys.
                e.QueryBuilderParemeter.IsolationOrgList.Clear();
            }
            if (string.IsNullOrWhiteSpace(e.Filter))
            {
                e.Filter = this.GetFilterString(e.BaseDataFieldKey);
                return;
            }
            string numberFilter = this.GetFilterString(e.BaseDataFieldKey);
            if (!string.IsNullOrWhiteSpace(numberFilter))
            {
                e.Filter = e.Filter + " AND " + numberFilter;
            }
        }

        /// <summary>
        /// Returns false only for the three listed keys and true for every other key.
        /// </summary>
        private bool IsIsolationOrg(string key)
        {
            bool result = true;
            List<string> isNotIsolationOrgs = new List<string>
			{
				"FPickerId",
				"FReturnerId",
				"FStockerId"
			};
            if (isNotIsolationOrgs.Contains(key))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Builds a SQL condition from the OrgId on the parent form's data. It returns an empty
        /// string when there is no parent view, when OrgId is 0, or when the key is not one of the
        /// three handled here.
        /// </summary>
        private string GetFilterString(string key)
        {
            string result = string.Empty;
            long orgId = 0L;
            if (this.View.ParentFormView != null)
            {
                orgId = this.View.ParentFormView.Model.DataObject.GetDynamicValue("OrgId", 0L);
            }
            if (orgId == 0L)
            {
                return result;
            }
            switch (key)
            {
                case "FPickerId":
                case "FReturnerId":
                    // Picker and returner are filtered on FUseOrgId, and stocker on FBIZORGID; for
                    // OrgId 100 the picker result is " FUseOrgId = 100 ".
                    result = string.Format(" FUseOrgId = {0} ", orgId);
                    break;
                case "FStockerId":
                    result = string.Format(" FBIZORGID = {0} ", orgId);
                    break;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// 完工入库单-单据状态设置默认值。
        /// </summary>
        private void SetInstockStatusDefault()
        {
            // A null, empty or whitespace status is replaced with "1"; any other stored value is
            // kept.
            string value = MFGBillUtil.GetValue(this.View.Model, "FInstockBillStatus", -1, string.Empty);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                this.View.Model.SetValue("FInstockBillStatus", "1");
            }
        }
    }
}
