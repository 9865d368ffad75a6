/*
 * Backs a dialog in which the user picks an accounting system, one or more accounting
 * organizations and an accounting policy, and then hands that choice back to the form that opened
 * it. The target ids arrive as open parameters when new data is created. In a single-organization
 * context, the system and organization are prefilled from those targets. Lookups for all three
 * fields share GetFilter, which narrows each list by the fields chosen before it, so a system must
 * be chosen before organizations, and organizations before a policy. On OK, a selection that
 * covers the target is refused; otherwise it is returned as a dictionary and the dialog closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.InstockEstimate
{
    [Description("入库成本暂估按核算体系引入插件")]
    public class InStockEstimateImportByAcctSys : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Field keys shared by the model getters, the SetValue calls and the GetFilter switch;
        /// GetFilter compares them against upper-cased keys, so they must stay in upper case.
        /// </summary>
        private const string FACCTGSYSTEMID = "FACCTGSYSTEMID";

        /// <summary>
        /// 核算组织
        /// </summary>
        private const string FACCTGORGID = "FACCTGORGID";

        /// <summary>
        /// 会计政策
        /// </summary>
        private const string FACCTPOLICYID = "FACCTPOLICYID";

        /// <summary>
        /// Target ids taken from the caller's open parameters in AfterCreateNewData and compared
        /// with the selection in ButtonClick.
        /// </summary>
        long TargetSystemId = 0;

        long TargetOrgId = 0;

        long TargetPolicyId = 0;

        #region 变量
        /// <summary>
        /// 核算体系ID
        /// </summary>
        private long AcctSysID
        {
            get
            {
                var value = this.Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                // An empty field yields 0, which GetFilter treats as no system chosen yet.
                if (value != null)
                {
                    return Convert.ToInt64(value["Id"]);
                }

                return 0;
            }
        }

        /// <summary>
        /// 会计政策
        /// </summary>
        private long AcctPolicyID
        {
            get
            {
                var value = this.Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (value != null)
                {
                    return Convert.ToInt64(value["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 核算组织ID
        /// </summary>
        private List<long> AcctOrgIDList
        {
            get
            {
                var value = this.Model.GetValue(FACCTGORGID) as DynamicObjectCollection;
                if (value != null)
                {
                    // Collects the id from every row of the multi-select organization field; an
                    // empty field gives an empty list, which blocks the policy lookup.
                    var e = value.Select(p => Convert.ToInt64(p["FACCTGORGID_Id"])).ToList();
                    return e;
                }
                return new List<long>();
            }
        }
        #endregion
        #region 事件

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Convert.ToInt64 turns a missing parameter into 0.
            TargetSystemId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("acctSystemId"));
            TargetOrgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("acctOrgId"));
            TargetPolicyId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("acctPolicyId"));
            if (!Context.IsMultiOrg)
            {
                View.Model.SetValue(FACCTGSYSTEMID, TargetSystemId);
                // The multi-select organization field is given its value as an array of id
                // strings.
                View.Model.SetValue(FACCTGORGID, new string[1] { TargetOrgId.ToString() });
            }
            // An optional title parameter replaces the form caption, tagged with the user's
            // locale.
            if (!string.IsNullOrWhiteSpace(Convert.ToString(View.OpenParameter.GetCustomParameter("TitleName"))))
            {
                var value = new LocaleValue(Convert.ToString(View.OpenParameter.GetCustomParameter("TitleName")), Context.UserLocale.LCID);
                View.SetFormTitle(value);
            }
        }
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            IxbeNo.FIN.Core.Util.FinUtil.FINStdLockField(this.View, FACCTGSYSTEMID, FACCTGORGID);
        }
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            string filter = "";
            var fieldKey = e.BaseDataFieldKey.ToUpperInvariant();
            filter = GetFilter(fieldKey);

            // Typed entry with an empty filter, such as for a field GetFilter does not handle,
            // matches nothing, whereas the F7 lookup leaves such a list unfiltered.
            if (filter == "")
                e.Filter = " 1=2 ";
            else
                e.Filter = filter;
        }
        /// <summary>
        /// 单据体输入设置过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            var fieldKey = e.FieldKey.ToUpperInvariant();
            var f = GetFilter(fieldKey);
            if (!string.IsNullOrEmpty(f))
            {
                // "1=2" means a prerequisite field is empty and a message has already been shown,
                // so the lookup list is not opened at all.
                if (f == "1=2")
                {
                    e.Cancel = true;
                    return;
                }
                e.ListFilterParameter.Filter = f;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (e.Key.ToUpperInvariant() == "FCMDOK")
            {
                // Refuses only when all three match: the same system, the target organization
                // among those selected, and the same policy; any single difference lets the
                // selection through.
                if (this.AcctSysID == TargetSystemId && this.AcctOrgIDList.Contains(TargetOrgId) && this.AcctPolicyID == TargetPolicyId)
                {
                    View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("选择的核算体系，核算组织，会计政策包含了目标核算体系，核算组织，会计政策，不能引入！请重新选择！", "003043000007537", Kingdee.BOS.Resource.SubSystemType.HS));
                    return;
                }

                // The parent reads these keys; AcctOrgId carries a List<long> rather than a single
                // id.
                Dictionary<string, object> value = new Dictionary<string, object>();
                value.Add("AcctSystemId", AcctSysID);
                value.Add("AcctOrgId", AcctOrgIDList);
                value.Add("AcctPolicyId", AcctPolicyID);

                View.ReturnToParentWindow(value);
                View.Close();
            }
            else if (e.Key.ToUpperInvariant() == "FCMDCANCLE")
            {
                // Cancel closes without returning a value.
                View.Close();
            }
        }
        #endregion
        #region 方法

        /// <summary>
        /// Builds the list filter for an upper-cased field key. Systems are limited by document and
        /// forbid status. Organizations depend on the chosen system and on the parent view, and
        /// policies depend on the system and the chosen organizations. When a prerequisite is
        /// missing, it shows a message and returns "1=2"; unknown keys give "".
        /// </summary>
        private string GetFilter(string fieldKeyUpper)
        {
            StringBuilder filter = new StringBuilder();
            switch (fieldKeyUpper)
            {
                case FACCTGSYSTEMID:
                    filter.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    if (AcctSysID == 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.HS));
                        return "1=2";
                    }
                    filter.Append(CommonBusinessUtils.GetAcctOrgFilter(this.Context, View.ParentFormView, AcctSysID, true));
                    break;
                case FACCTPOLICYID:
                    var acctOrg = this.AcctOrgIDList;
                    if (acctOrg.Count == 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.HS));
                        return "1=2";
                    }
                    // Organization ids are passed comma-joined, for example ids 100 and 101 become
                    // "100,101".
                    filter.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, AcctSysID, string.Join<long>(",", acctOrg)));
                    break;
            }
            return filter.ToString();
        }

        #endregion
    }

}
