/*
 * The parent form of the inventory accounting system parameters. It limits accounting policy
 * choices to those linked to the selected accounting org and blocks saving without a policy. Both
 * the F7 lookup and entry by number for FACCTPOLICYID go through GetFilter, which appends a policy
 * condition to the existing filter. Other fields get an empty addition. The TBSAVE button is
 * cancelled while the policy value is 0.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.Parameters
{
    /// <summary>
    /// 存货核算系统参数父窗体客户端插件
    /// </summary>
    [Description("存货核算系统参数父窗体客户端插件")]
    public class SystemParameterParentEdit : AbstractDynamicFormPlugIn
    {
        #region const

        /// <summary>
        /// 会计政策字段标识
        /// </summary>
        private const string FAcctpolicyID = "FACCTPOLICYID";

        /// <summary>
        /// 核算组织字段标识
        /// </summary>
        private const string FOrgId = "FOrgId";

        /// <summary>
        /// 保存按钮
        /// </summary>
        private const string tbSave = "TBSAVE";

        #endregion const
        #region override

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            e.ListFilterParameter.Filter = this.GetFilter(e.ListFilterParameter.Filter, e.FieldKey.ToUpperInvariant());
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            e.Filter = this.GetFilter(e.Filter, e.BaseDataFieldKey.ToUpperInvariant());
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The key is upper-cased first, so it matches the "TBSAVE" constant whatever its case.
            if (e.Key.ToUpperInvariant() == tbSave)
            {
                var policyId = BillExtension.GetValue<long>(this.View.Model, FAcctpolicyID, 0, 0);
                //会计政策为空
                if (policyId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.GL, new object[0]));
                    // Cancelling the click stops the save from going ahead, so no parameters are
                    // stored without a policy.
                    e.Cancel = true;
                }
            }
        }

        #endregion override
        #region private

        /// <summary>
        /// keyUpper must already be upper-case, because the case label is the upper-case constant.
        /// Only FACCTPOLICYID gets an added condition, and JoinFilterString combines it with the
        /// caller's filter.
        /// </summary>
        private string GetFilter(string srcFilter, string keyUpper)
        {
            var addFilter = string.Empty;
            switch (keyUpper)
            {
                case FAcctpolicyID:
                    addFilter = this.GetAcctPolicyFilter();
                    break;
                default:
                    break;
            }
            return StringUtils.JoinFilterString(srcFilter, addFilter);
        }

        private string GetAcctPolicyFilter()
        {
            // Reads the org field with 0 as the default, so an empty org counts as 0.
            var orgId = BillExtension.GetValue<long>(this.View.Model, FOrgId, 0, 0);
            //核算组织为空
            if (orgId == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.GL, new object[0]));
                // This condition is never true, so the lookup shows no rows while the message
                // explains why.
                return " 1 =2 ";//返回不符合任何值的过滤条件
            }
            // Returns the ids of the accounting policies linked to the org.
            var orgIds = CommonServiceHelper.GetAllPolicyByOrg(this.Context, orgId);
            if (orgIds == null || orgIds.Length == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有关联核算组织的会计政策，请到会计核算体系中进行指定！", "003043000010551", SubSystemType.GL, new object[0]));
                return " 1 =2 ";//返回不符合任何值的过滤条件
            }
            // For example, policies 3 and 7 give " FACCTPOLICYID IN (3,7) ".
            var filter = string.Format(" FACCTPOLICYID IN ({0}) ", string.Join<long>(",", orgIds));
            return filter;
        }

        #endregion private
    }
}
