/*
 * Bill plug-in that narrows base-data lookups and checks entry rows before save on the
 * valuation-method bill. When a base-data field is filled by number or through an F7 lookup,
 * GetFilter builds an SQL-style condition from two sources: the header's accounting system,
 * organization and policy, which the ID properties read, and the organizations the user holds
 * permission for. On a new bill opened from a parent view, BeforeBindData copies those three
 * header values from the parent's custom parameters. BeforeSave cancels the save when one material
 * appears on more than one entry row.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 计价方法单据插件
    /// </summary>
    public class ValuationMethodEdit : AbstractBillPlugIn
    {
        #region field key
        /// <summary>
        /// 物料添加Field
        /// </summary>
        private const string MaterialID = "FMATERIALID";
        /// <summary>
        /// 物料类型字段Key.
        /// </summary>
        private const string MaterialType = "FMATERIALTYPE";
        /// <summary>
        /// These header field keys are read by the ID properties and, with the material key,
        /// matched as upper-case strings in the switches of GetFilter and BeforeF7Select.
        /// </summary>
        private const string strAcctgSysId = "FACCTGSYSTEMID";
        private const string strAcctgOrgId = "FACCTGORGID";
        private const string strAcctgPolId = "FACCTPOLICYID";
        private const string strAcctgRangeId = "FACCTGRANGEID";
        #endregion field key

        #region filterproperty
        /// <summary>
        /// 核算体系ID
        /// </summary>
        /// <value>
        /// The accoutore identifier.
        /// </value>
        private long AcctSysID
        {
            // Returns the referenced object's Id, or 0 when the field is empty; GetFilter treats 0
            // as "no condition on this field".
            get
            {
                var acctorg = this.Model.GetValue(strAcctgSysId) as DynamicObject;
                if (acctorg != null)
                    return Convert.ToInt64(acctorg["Id"]);
                else
                    return 0;
            }
        }

        /// <summary>
        /// 核算组织ID
        /// </summary>
        /// <value>
        /// The accoutore identifier.
        /// </value>
        private long AcctOrgID
        {
            // Same pattern as AcctSysID: 0 when no organization is chosen, which also makes the
            // material lookup depend on what CommonServiceHelper returns for a 0 organization.
            get
            {
                var acctorg = this.Model.GetValue(strAcctgOrgId) as DynamicObject;
                if (acctorg != null)
                    return Convert.ToInt64(acctorg["Id"]);
                else
                    return 0;
            }
        }

        /// <summary>
        /// 会计政策ID
        /// </summary>
        /// <value>
        /// The accoutore identifier.
        /// </value>
        private long AcctPolicyID
        {
            // Returns 0 when no policy is selected, so GetFilter then adds no FACCTPOLICYID
            // condition.
            get
            {
                DynamicObject acctorg = this.Model.GetValue(strAcctgPolId) as DynamicObject;
                if (acctorg != null)
                    return Convert.ToInt64(acctorg["Id"]);
                else
                    return 0;
            }
        }
        #endregion

        /// <summary>Fired before resetting Value by number.</summary>
        /// <param name="e">To specify which resetting interrupts this event.</param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Upper-casing lets the key match the upper-case constants in GetFilter regardless of
            // how the event reports it.
            string fieldKey = e.BaseDataFieldKey.ToUpperInvariant();
            string filter = this.GetFilter(fieldKey);
            // An empty result leaves any filter already on e untouched; only the range and
            // material keys produce one.
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
        }

        /// <summary>Set filter conditions by dynamic fileds for list form or f7 field.</summary>
        /// <param name="e">To specify who fires this event.</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            var fieldKey = e.FieldKey.ToUpperInvariant();
            var filterString = GetFilter(fieldKey);
            // When no filter exists yet, the computed one is used as is, even if empty; otherwise
            // it is joined with AND. For example, an existing "FISSUIT=1" and a material filter
            // give "FISSUIT=1 AND  FUSEORGID IN (...) ...".
            if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
            {
                e.ListFilterParameter.Filter = filterString;
            }
            else if (!string.IsNullOrWhiteSpace(filterString))
            {
                e.ListFilterParameter.Filter += " AND " + filterString;
            }
            switch (fieldKey)
            {
                case MaterialID:
                case MaterialType:
                    // In a multi-organization context, both the material and material-type lookups
                    // are additionally handed to CommonBusinessUtils.UseMutiOrg with the header's
                    // system and organization Ids; GetFilter itself returns nothing for the
                    // material-type key.
                    if (this.Context.IsMultiOrg)
                    {
                        var fAcctgSysId = this.Model.GetValue(strAcctgSysId) as DynamicObject;
                        var fAcctgOrgId = this.Model.GetValue(strAcctgOrgId) as DynamicObject;
                        // A missing Id falls back to 0L through the GetValue default.
                        long acctSysID = fAcctgSysId.GetValue<long>("Id", 0L);
                        long acctOrgID = fAcctgOrgId.GetValue<long>("Id", 0L);
                        CommonBusinessUtils.UseMutiOrg(this.Context, acctSysID, acctOrgID, e, fieldKey);
                    }
                    break;
                default:
                    break;
            }
        } 

        /// <summary>BeforeBindData.</summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Only a new bill opened from a parent form inherits the header values; edits and
            // stand-alone opens keep their own.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW && this.View.ParentFormView != null) 
            {
                var fAcctgSystemID = this.View.ParentFormView.OpenParameter.GetCustomParameter("FAcctgSystemID");
                var fAcctgOrgID = this.View.ParentFormView.OpenParameter.GetCustomParameter("FAcctgOrgID");
                var fAcctgPolID = this.View.ParentFormView.OpenParameter.GetCustomParameter("FacctgPolID");
                this.View.Model.SetValue(strAcctgSysId, fAcctgSystemID);
                this.View.Model.SetValue(strAcctgOrgId, fAcctgOrgID);
                this.View.Model.SetValue(strAcctgPolId, fAcctgPolID);
            }
        }

        /// <summary>在视图创建完毕未开始设置界面参数之前将会触发此事件.</summary>
        /// <param name="e">事件对象.可以取消动态表单创建如果将 Cancel 设计 true.</param>
        /// <remarks>
        /// 在视图创建完毕未开始设置界面参数之前将会触发此事件.
        /// </remarks>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Runs after the view is created and before form parameters are applied.
            this.View.OpenParameter.ParentId = 0;
        }

        /// <summary>BeforeSave.</summary>
        /// <param name="e"></param>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            if (e.Cancel)
            {
                return;
            }

            // Rows without a material are excluded before grouping, and materials are grouped by
            // their MSTERID value converted to Int32, so two rows pointing at the same master
            // record count as duplicates.
            var entrys = Model.DataObject["HS_VALUATIONMETHODENTRY"] as DynamicObjectCollection;
            var groupBy = entrys.Where(i => i["MaterialID"] != null).GroupBy(i => Convert.ToInt32(((DynamicObject)i["MaterialID"])["MSTERID"])).ToDictionary(i => i.Key, p => p.ToList());
            if (groupBy.Count == 0)
            {
                return;
            }
            // FirstOrDefault on the dictionary yields a default pair with Key 0 and a null Value
            // when no group has more than one row, so the Key check below tells whether a
            // duplicate was found.
            var errorRow = groupBy.FirstOrDefault(i => i.Value.Count > 1);
            if (errorRow.Key != 0)
            {
                var num = ((DynamicObject)errorRow.Value[0]["MaterialID"])["NUMBER"].ToString();
                // All sequence numbers of the duplicated rows are listed; rows 2 and 5 sharing one
                // material give "2,5", while the material number shown is taken from the first of
                // them.
                var seq = string.Join<object>(",", from i in errorRow.Value select i["SEQ"]);
                var msg = string.Format(ResManager.LoadKDString("第【{0}】行,物料【{1}】不能重复设置！", "003204000017581", SubSystemType.FIN), seq, num);
                this.View.ShowMessage(msg);
                e.Cancel = true;
            }
        }
        
        #region Method
        /// <summary>
        /// get filter
        /// </summary>
        /// <param name="fieldKeyUpper"></param>
        /// <returns></returns>
        private string GetFilter(string fieldKeyUpper)
        {
            //获当前用户拥有核算组织权限的核算组织ID集合
            var permissionIdList = BaseFunction.GetPermissionOrgIdList(this.Context, this.View, "6e44119a58cb4a8e86f6c385e14a17ad");
            var filterString = string.Empty;
            switch (fieldKeyUpper)
            {
                case strAcctgRangeId:
                    // With no permitted organizations this always-false condition stays, so the
                    // range lookup returns no rows.
                    var acctgRangeFilterStr = " and 1=2 ";
                    if (permissionIdList != null && permissionIdList.Count > 0)
                    {
                        var orgString = string.Join(",", permissionIdList);
                        acctgRangeFilterStr = string.Format(" and FACCTGORGID in ({0}) ", orgString);
                    }
                    // Each header value adds its equality condition only when it is non-zero, so
                    // empty header fields widen the lookup.
                    var acctgSys = this.AcctSysID == 0 ? "" : string.Format(" AND FACCTGSYSTEMID={0}", AcctSysID);
                    var acctOrg = this.AcctOrgID == 0 ? "" : string.Format(" AND FACCTGORGID={0}", AcctOrgID);
                    var acctPoID = this.AcctPolicyID == 0 ? "" : string.Format(" AND FACCTPOLICYID={0}", AcctPolicyID);
                    // Example: system 1, organization 100, no policy and permissions [100,101]
                    // give " FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'  AND FACCTGSYSTEMID=1 AND
                    // FACCTGORGID=100 and FACCTGORGID in (100,101) ".
                    filterString = string.Format(" FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' {0}{1}{2}{3}", acctgSys, acctOrg, acctPoID, acctgRangeFilterStr);
                    break;
                case MaterialID:
                    // The material lookup is bounded by the use-organizations that
                    // CommonServiceHelper resolves for the current accounting system and
                    // organization.
                    var orgIdList = CommonServiceHelper.GetOrgIdsdByAccountOrgId(this.Context, AcctSysID, AcctOrgID);
                    if (orgIdList.Count == 0)
                    {
                        // No resolved organizations means the always-false " 1=2", so no material
                        // can be picked.
                        filterString = " 1=2";
                        break;
                    }
                    // Materials must belong to one of the resolved use-organizations and also pass
                    // BaseFunction's material-property condition on FERPCLSID.
                    filterString = $" FUSEORGID IN ({string.Join(",", orgIdList)}) AND {BaseFunction.GetMaterialPropertyFilter("", "FERPCLSID")} ";
                    break;
                default:
                    break;
            }
            return filterString;
        }
        #endregion Method
    }
}
