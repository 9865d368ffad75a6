/*
 * Drives the shared filter page for costing calculations, built around accounting system,
 * organization, policy, year and period. Defaults come from open parameters or service lookups.
 * DataChanged cascades each change down that chain: system clears organization and policy,
 * organization rebinds the policy, policy reloads the calendar, start period and divide basis, and
 * year rebinds the period list. GetFilter turns the current selections into SQL-style filter text
 * for both F7 selection and code entry. The startYear and startPeriod fields, filled whenever
 * SetYearNPeriod runs with all three ids set, are what BeforeUpdateValue uses to refuse periods
 * earlier than the inventory start period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn.Filter;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 计算公都有的过滤条件
    /// 核算体系，核算组织，年度期间
    /// </summary>
    public class CaculateCommonFilter : AbstractCostFilter
    {
        #region 常量

        /// <summary>
        /// Keys compared in the switch statements are upper case because every handler upper-cases
        /// the incoming key with ToUpperInvariant before matching.
        /// </summary>
        private const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        private const string FACCTGORGID = "FACCTGORGID";
        private const string FYEAR = "FYEAR";
        private const string FPERIOD = "FPERIOD";
        private const string FACCTGRANGEID = "FACCTGRANGEID";
        private const string FSTOCKORGID = "FSTOCKORGID";
        private const string FSTOCKID = "FSTOCKID";
        private const string FEndStockID = "FENDSTOCKID";
        /// <summary>
        /// These three are protected, so derived filters can use the owner and material keys as
        /// well.
        /// </summary>
        protected const string FOWNERID = "FOWNERID";
        protected const string FMaterialID = "FMATERIALID";
        protected const string FEndMaterialID = "FENDMATERIALID";
        private const string FAmount = "FAmount";
        private const string FEndAmount = "FEndAmount";
        #endregion

        #region 私有属性
        /// <summary>
        /// 核算账簿ID
        /// </summary>
        private long AcctSysID { get { return this.View.Model.GetBaseDataID(CaculateCommonFilter.FACCTGSYSTEMID); } }

        /// <summary>
        /// 会计政策ID
        /// </summary>
        private long AcctPolicyID { get { return this.View.Model.GetBaseDataID("FACCTPOLICYID"); } }

        /// <summary>
        /// 核算范围ID
        /// </summary>
        private long AcctRangeID { get { return this.View.Model.GetBaseDataID(CaculateCommonFilter.FACCTGRANGEID); } }

        /// <summary>
        /// 存货启用期间-年
        /// </summary>
        private int startYear;

        /// <summary>
        /// 存货启用期间-期间
        /// </summary>
        private int startPeriod;

        /// <summary>
        /// 分摊基础（字段选择）
        /// </summary>
        private int divideBasic;

        #endregion

        #region 事件
        #region 值更新前事件
        /// <summary>
        /// 值更新前事件
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Zero means unknown for both; the start-period check below runs only when year and
            // period are both positive.
            int endYear = 0;
            int endPeriod = 0;
            base.BeforeUpdateValue(e);
            // Only the period key is checked here; every other key passes through after the base
            // handler.
            switch (e.Key.ToUpperInvariant()) // 表单标识
            {
                case CaculateCommonFilter.FPERIOD: //期间
                    // The year is read from the data object rather than from the event, because
                    // only the period is changing. An empty year leaves endYear at 0 and skips the
                    // check.
                    if ( string.IsNullOrEmpty(Convert.ToString(this.View.Model.DataObject["Year"])))
                    {
                        endYear = 0;
                    }
                    else {
                        endYear = Convert.ToInt32(this.View.Model.DataObject["Year"]);
                    }

                    if (e.Value != null)
                    {
                        endPeriod = Convert.ToInt32(e.Value);
                    }
                    if (endPeriod > 0 && endYear > 0)
                    {
                        // Refuses a year before the start year, or the same year with an earlier
                        // period. With start year 5 and period 4, year 5 period 3 and any period
                        // of year 4 are refused, while year 5 period 4 and year 6 period 1 pass.
                        // While startYear and startPeriod are still 0, neither condition can hold
                        // and every period is accepted.
                        if ((this.startYear == endYear && this.startPeriod > endPeriod) ||
                            this.startYear > endYear)
                        {
                            string msg = string.Format(ResManager.LoadKDString("当前核算体系，核算组织的存货启用年期为{0}年第{1}期，所选择的期间不能早于存货启用期间！", "003043000000478", SubSystemType.FIN), this.startYear,this.startPeriod);
                            this.View.ShowMessage(msg);
                            // Cancelling keeps the old value, and UpdateView redraws that field
                            // and row so the screen shows the kept value again.
                            e.Cancel = true;
                            this.View.UpdateView(e.Key, e.Row);
                        }
                    }
                    break;
                default: break;
            }
        }
        #endregion
        #region 界面绑定之后
        /// <summary>
        /// 界面绑定之后事件
        /// </summary>
        /// <param name="e">参数</param>
        /// <remarks>
        /// 1. 当用户自定义的条件方案没有核算体系和核算组织，会出现异常
        /// 2. 非默认方案不改变
        /// </remarks>
        public override void AfterBindData(EventArgs e)
        {
            // The block below runs only for a scheme that is not the default one and already has a
            // policy.
            base.AfterBindData(e);

            // 如果不是默认过滤方案 那么不应用该规则
            if (!IsDefaultFilterScheme() && this.AcctPolicyID > 0)
            {
                // 选择条件方案-核算组织改变-期间不变
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(FYEAR)) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(FPERIOD)))
                {
                    return;
                }
                // Year and period are saved before SetYearNPeriod, which is handed the year and
                // period keys and also reloads startYear and startPeriod. They are then written
                // back, year before period, so the period is the last value written.
                int endYear = Convert.ToInt32(this.View.Model.GetValue(FYEAR));
                int endPeriod = Convert.ToInt32(this.View.Model.GetValue(FPERIOD));
                SetYearNPeriod();
                this.View.Model.SetValue(FYEAR, endYear);
                this.View.Model.SetValue(FPERIOD, endPeriod);
            }
        }
        #endregion

        #region 树形控件点击事件

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            FinUtil.FINStdLockField(this.View, CaculateCommonFilter.FACCTGSYSTEMID, CaculateCommonFilter.FACCTGORGID);
        }
        #endregion

        #region 设置默认值
        /// <summary>
        /// 设置默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            //核算体系
            object customParameter = this.View.OpenParameter.GetCustomParameter("acctSysId");
            // Each of the three ids follows the same rule: an open parameter that is present and
            // not "0" wins, otherwise a service default is looked up.
            long AcctSysID;
            if (customParameter != null && customParameter.ToString() != "0")
            {
                AcctSysID = Convert.ToInt64(customParameter);
            }
            else
            {
                AcctSysID = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            }
            //核算组织
            object orgCustomParameter = this.View.OpenParameter.GetCustomParameter("acctOrgId");
            long AcctOrgID;
            if (orgCustomParameter != null && orgCustomParameter.ToString() != "0")
            {
                AcctOrgID = Convert.ToInt64(orgCustomParameter);
            }
            else
            {
                // The default organization is looked up from the current login organization's id.
                AcctOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, Convert.ToInt64(this.View.Context.CurrentOrganizationInfo.ID));
            }
            //核算体系
            object acctPolicyCustomParameter = this.View.OpenParameter.GetCustomParameter("acctPolicyId");
            // These locals hide the properties of the same name. The bare names in this method
            // mean the resolved values, while this.AcctPolicyID still reads the model field.
            long AcctPolicyID;
            if (acctPolicyCustomParameter != null && acctPolicyCustomParameter.ToString() != "0")
            {
                AcctPolicyID = Convert.ToInt64(acctPolicyCustomParameter);
            }
            else
            {
                // The policy default needs the organization and system resolved above, so these
                // three lookups must stay in this order.
                AcctPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, AcctOrgID, AcctSysID);
            }
            // System and organization are filled only when the model has no value yet, so values
            // already loaded from a scheme are kept.
            if (this.View.Model.GetValue(FACCTGSYSTEMID) == null)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, AcctSysID);
            }
            if (this.View.Model.GetValue(FACCTGORGID) == null)
            {
                this.View.Model.SetValue(FACCTGORGID, AcctOrgID);
            }
            // The policy field is written only when the model's current value differs from the
            // resolved one.
            if (this.AcctPolicyID != AcctPolicyID)
            {
                this.View.Model.SetValue("FACCTPOLICYID", AcctPolicyID);
            }
        }
        #endregion

        #region F7打开后
        /// <summary>
        /// F7打开后
        /// </summary>
        /// <param name="e">参数</param>
        /// <remarks>
        /// 1. 增加鉴定体系控制
        /// </remarks>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            string fieldKeyUpper = e.FieldKey.ToUpperInvariant();
            // GetFilter returns "1=2" after showing a message when a prerequisite field is empty.
            // For F7 that sentinel cancels the lookup instead of becoming the list filter.
            string filter = this.GetFilter(fieldKeyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                if (filter == "1=2")
                {
                    e.Cancel = true;
                }
                else
                {
                    e.ListFilterParameter.Filter = filter;
                }
            }

            // 检查基础资料
            bool isCancel = CheckBaseData(fieldKeyUpper);

            if (!isCancel)
            {
                e.Cancel = true;
                return;
            }
            // 物料过滤
            if (fieldKeyUpper == CaculateCommonFilter.FMaterialID || fieldKeyUpper == CaculateCommonFilter.FEndMaterialID)
            {
                // The mode string picks how the material list is scoped. "0" applies the
                // multi-organization helper for the current system and organization, and "1" and
                // "2" turn off organization isolation. A mode starting with "3" carries an
                // organization id after its first two characters. Any other mode leaves the dialog
                // as it is.
                string materialMode = CommonServiceHelper.GetReportFilterMatieralMode(this.Context);
                switch (materialMode)
                {
                    case "0":// 财务组织物料
                        CommonBusinessUtils.UseMutiOrg(this.Context, AcctSysID, AcctOrgID, e, fieldKeyUpper);
                        break;
                    case "1"://锁定主业务组织物料
                    case "2":
                        ((ListShowParameter)e.DynamicFormShowParameter).IsIsolationOrg = false;// 允许跨组织
                        break;
                    case var idOWS when idOWS.StartsWith("3")://指定主业务组织物料
                        // Substring(2) drops the first two characters, so a 3 followed by one
                        // separator character and 1001 opens the list under organization 1001.
                        long specifiedOrg = Convert.ToInt64(materialMode.Substring(2));
                        ((ListShowParameter)e.DynamicFormShowParameter).UseOrgId = specifiedOrg;
                        break;
                }
            }

            // 仓库过滤
            if (fieldKeyUpper == CaculateCommonFilter.FSTOCKID || fieldKeyUpper == CaculateCommonFilter.FEndStockID)
            {
                // Stock fields always go through the multi-organization helper, whatever the
                // material mode is.
                CommonBusinessUtils.UseMutiOrg(this.Context, AcctSysID, AcctOrgID, e, fieldKeyUpper);
            }
        }
        #endregion

        #region 简码录入前
        /// <summary>
        /// 简码录入前
        /// </summary>
        /// <param name="e">参数</param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            string fieldKeyUpper = e.BaseDataFieldKey.ToUpperInvariant();
            // Unlike F7 selection, a "1=2" result is applied here as the filter itself, so typed
            // codes match nothing once the message has been shown.
            string filter = this.GetFilter(fieldKeyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
        }
        #endregion

        #endregion
        #region 字段的数据变更
        /// <summary>
        /// 字段的数据变更
        /// </summary>
        /// <param name="e">参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            long accountSystem = 0;
            int curYear = 0;
            int curPeriod = 0;

            switch (e.Field.Key.ToUpperInvariant()) // 表单标识
            {
                case FACCTGSYSTEMID: // 核算体系
                    // A new system clears the organization only when the data object already holds
                    // a positive organization id. Any selected policy is then cleared too.
                    accountSystem = System.Convert.ToInt64(this.View.Model.DataObject["ACCTGORGID_Id"]);
                    if (accountSystem > 0)
                    {
                        this.Model.SetValue(FACCTGORGID, "");
                    }

                    // 清空会计政策
                    if (this.AcctPolicyID > 0)
                    {
                        this.Model.SetValue("FACCTPOLICYID", "");
                    }
                    break;
                case FACCTGORGID: // 核算组织
                    // A cleared organization clears the policy. Otherwise BindPolicy clears the
                    // old policy and sets the default one for this system and organization.
                    if (AcctOrgID == 0)
                    {
                        this.Model.SetValue("FACCTPOLICYID", "");
                    }
                    else
                    {
                        // 绑定会计政策下拉项
                        this.BindPolicy(AcctSysID, AcctOrgID);
                    }
                    break;
                case "FACCTPOLICYID": // 会计政策
                    // 会计政策有变动时再重新赋值
                    this.SetYearNPeriod();
                    //选择会计政策后设置分摊基础
                    divideBasic = CommonBusinessUtils.GetDividBasic(Context, AcctSysID, AcctOrgID, AcctPolicyID);
                    break;
                case FYEAR: // 年
                    string year = Convert.ToString(this.View.Model.GetValue(FYEAR));
                    // An empty or zero year stops here and leaves the period list as it was.
                    if (string.IsNullOrEmpty(year) || Convert.ToInt32(year) == 0)
                    {
                        return;
                    }

                    // 定义
                    CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out curYear, out curPeriod);

                    // 获取期间的核算范围会计期间
                    // 期初初始化时取得是启用期间月，其他是开放期间月
                    List<string> accountPeriod = CommonServiceHelper.GetAccountPeriod(this.Context, this.AcctSysID, AcctOrgID, AcctPolicyID, Convert.ToInt32(year), true, "HS");

                    // 绑定期间
                    this.BindComboxByKey(accountPeriod, FPERIOD);
                    // After rebinding, the period is reset to 0 and then set. It becomes the
                    // system's current period when the chosen year is the current year, otherwise
                    // the first listed period, or null when the list is empty. With current year Y
                    // and period 7, choosing Y gives 7, and choosing another year whose list
                    // starts with "1" gives "1".
                    this.Model.SetValue(FPERIOD, 0);

                    if (curYear.ToString() == year)
                    {
                        this.Model.SetValue(FPERIOD, curPeriod);
                    }
                    else
                    {
                        this.Model.SetValue(FPERIOD, accountPeriod.FirstOrDefault());
                    }
                    break;
            }
        }
        #endregion
        #region 获取当前过滤条件
        /// <summary>
        /// 获取当前过滤条件
        /// </summary>
        /// <param name="fieldKeyUpper">字段标识</param>
        /// <returns>过滤条件</returns>
        protected virtual string GetFilter(string fieldKeyUpper)
        {
            // The first switch only checks prerequisites. The organization needs a system. Range,
            // cost domain, stock, owner, material and policy need both system and organization,
            // and all of them except the policy field also need a policy. A missing value shows a
            // message and returns "1=2".
            StringBuilder filter = new StringBuilder();
            switch (fieldKeyUpper)
            {
                case CaculateCommonFilter.FACCTGORGID:
                    if (AcctSysID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN));
                        return "1=2";
                    }

                    break;
                case CaculateCommonFilter.FACCTGRANGEID: // 核算范围
                case CaculateCommonFilter.FSTOCKORGID: // 成本域
                case CaculateCommonFilter.FSTOCKID: // 仓库
                case CaculateCommonFilter.FEndStockID: // 仓库
                case CaculateCommonFilter.FOWNERID: // 货主
                case CaculateCommonFilter.FMaterialID: // 物料
                case CaculateCommonFilter.FEndMaterialID: // 物料
                case "FACCTPOLICYID":
                    if (AcctSysID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN));
                        return "1=2";
                    }
                    if (AcctOrgID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FIN));
                        return "1=2";
                    }
                    if (AcctPolicyID == 0 && fieldKeyUpper != "FACCTPOLICYID")
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN));
                        return "1=2";
                    }

                    break;
            }
            // The second switch builds the actual filter text. Keys in neither switch, and keys
            // with no case here, return an empty string, which callers treat as no filter.
            long orgId;
            switch (fieldKeyUpper)
            {
                case FACCTGSYSTEMID: // 核算体系 （账簿）
                    // Accounting systems are limited to rows with the two fixed status codes
                    // shown.
                    filter.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case CaculateCommonFilter.FACCTGORGID:  // 核算组织
                    filter.Append(CommonBusinessUtils.GetAcctOrgFilter(Context, this.View.ParentFormView, AcctSysID, true));
                    break;
                case CaculateCommonFilter.FACCTGRANGEID: // 核算范围
                    filter.Append(CommonBusinessUtils.GetAcctRangeFilter(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID));

                    break;
                case CaculateCommonFilter.FSTOCKORGID: // 成本域
                    filter.Append(CommonBusinessUtils.GetInStockOrgFilter(this.AcctSysID, this.AcctOrgID, this.AcctRangeID, divideBasic));
                    break;
                case CaculateCommonFilter.FSTOCKID: // 仓库
                case CaculateCommonFilter.FEndStockID: // 仓库
                    orgId = View.Model.GetValue<long>(CaculateCommonFilter.FSTOCKORGID);
                    filter.Append(CommonBusinessUtils.GetStockFilter(this.AcctSysID, this.AcctOrgID, this.AcctRangeID, divideBasic));
                    // Stock rows are narrowed further to the organization in the cost-domain field
                    // when one is set; for example, 100 appends " AND FUSEORGID=100".
                    if (orgId > 0)
                        filter.AppendFormat(" AND FUSEORGID={0}", orgId);
                    break;
                case CaculateCommonFilter.FOWNERID: // 货主
                    filter.Append(CommonBusinessUtils.GetOwnerFilter(this.AcctSysID, this.AcctOrgID, this.AcctRangeID, divideBasic));
                    break;
                case "FACCTPOLICYID":
                    filter.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, this.AcctSysID, this.AcctOrgID, true));
                    break;
                case CaculateCommonFilter.FMaterialID: // 物料
                case CaculateCommonFilter.FEndMaterialID: // 物料
                    filter.Append(this.GetMaterialFilter());
                    break;
                case "FBILLTYPEID":
                    filter.Append(this.GetBillTypeFilter());
                    break;
            }

            return filter.ToString();
        }
        protected virtual string GetMaterialFilter()
        {
            // Mode "0" uses the shared material filter, while "1" and "2" use fixed column
            // comparisons. Any other mode, including the "3" modes handled in BeforeF7Select,
            // returns an empty string.
            string materialMode = CommonServiceHelper.GetReportFilterMatieralMode(this.Context);
            string filter = string.Empty;
            switch (materialMode)
            {
                case "0":// 财务组织物料
                    filter = CommonBusinessUtils.GetMaterialFilter();
                    break;
                case "1":// 锁定主业务组织物料
                    filter = " FMASTERID = FMATERIALID ";
                    break;
                case "2":// 使用主业务组织物料
                    filter = " FUSEORGID = FCREATEORGID ";
                    break;
            }
            return filter;
        }
        #endregion
        #region 绑定会计政策
        /// <summary>
        /// 绑定会计政策
        /// </summary>
        /// <param name="acctSysId">核算体系ID</param>
        /// <param name="acctOrgId">核算组织ID</param>
        protected virtual void BindPolicy(long acctSysId, long acctOrgId)
        {
            // 清空会计政策下拉项的值
            //先清空，等用户选择了组织重新赋值
            if (this.AcctPolicyID != 0)
            {
                // 设置政策默认值
                this.View.Model.SetValue("FACCTPOLICYID", null);
            }

            // The old policy is cleared first, so a change of organization never keeps the
            // previous policy. When either id is zero, the policy is left empty.
            if (acctSysId > 0 && acctOrgId > 0)
            {
                // 为会计政策赋值
                long policyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctOrgId, acctSysId);
                // 设置政策默认值
                this.View.Model.SetValue("FACCTPOLICYID", policyId);
            }
        }
        #endregion

        #region 检查基础资料
        /// <summary>
        /// 检查基础资料
        /// </summary>
        /// <param name="fieldKeyUpper">字段标识</param>
        /// <returns>检查会计政策，返回false会阻止过滤界面数据的绑定</returns>
        private bool CheckBaseData(string fieldKeyUpper)
        {
            bool result = true;
            switch (fieldKeyUpper)
            {
                case "FACCTPOLICYID":
                    // Only the policy field is checked, and the organization id is passed as a
                    // string; every other key returns true.
                    result = CommonBusinessUtils.CheckHaveAcctPolicy(this.Context, this.AcctSysID, AcctOrgID.ToString(), this.View);
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }
        #endregion
        #region 锁定核算范围
        /// <summary>
        /// 锁定核算范围
        /// </summary>
        /// <param name="bLock">锁定状态</param>
        private void LockFieldByFinOrgChange(bool bLock)
        {
            // 加锁过滤对象
            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control control = (Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control)this.View.GetFieldEditor(CaculateCommonFilter.FACCTGRANGEID, 0);
            // Each editor is fetched for row 0 and its Enabled flag is set to the opposite of
            // bLock.
            control.Enabled = !bLock;

            control = (Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control)this.View.GetFieldEditor(CaculateCommonFilter.FSTOCKORGID, 0);
            control.Enabled = !bLock;

            control = (Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control)this.View.GetFieldEditor(CaculateCommonFilter.FSTOCKID, 0);
            control.Enabled = !bLock;

            control = (Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control)this.View.GetFieldEditor(CaculateCommonFilter.FMaterialID, 0);
            control.Enabled = !bLock;
        }
        #endregion
        #region 取会计政策下某组织的存货启用期间
        /// <summary>
        /// 取会计政策下某组织的存货启用期间
        /// </summary>
        private void GetStartYearPeriod()
        {
            // Fills the startYear and startPeriod fields that BeforeUpdateValue compares against.
            CommonBusinessUtils.GetSystemStartYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out startYear, out startPeriod);
        }
        #endregion

        #region 帐套启用年、期可以修改
        /// <summary>
        /// 根据会计政策重设年期赋值
        /// </summary>
        private void SetYearNPeriod()
        {
            // 取当前财务体系、财务组织、财务政策下的会计日历视图 ID
            CalDimension calDim = new CalDimension();
            calDim.AcctSystemId = AcctSysID;
            calDim.AcctOrgId = AcctOrgID;
            calDim.AcctPolicyId = AcctPolicyID;
            // When any of the three ids is zero it returns without touching startYear and
            // startPeriod, so an earlier start period stays in force.
            if (calDim.AcctSystemId == 0 || calDim.AcctOrgId == 0 || calDim.AcctPolicyId == 0)
            {
                return;
            }
            GetStartYearPeriod();

            CommonBusinessUtils.SetYearNPeriod(this.Context, this.View, calDim, FYEAR, FPERIOD);
        }
        #endregion
        #region 会计期间
        /// <summary>
        /// 绑定会计期间下拉项
        /// </summary>
        /// <param name="list">会计期间</param>
        /// <param name="controlKey">控件标识</param>
        private void BindComboxByKey(List<string> list, string controlKey)
        {
            CommonBusinessUtils.BindComboxByKey(this.Context, this.View, list, controlKey);
        }
        #endregion
        #region 配置业务类型
        /// <summary>
        /// 配置业务类型
        /// </summary>
        /// <returns></returns>
        private string GetBillTypeFilter()
        {
            // An empty selection includes all four bill forms. Otherwise a form is added when the
            // selection text contains its enum name, and both the assembly and disassembly types
            // map to the same assembly form.
            string filterString = Convert.ToString(this.View.Model.GetValue("FBILLTYPE"));

            List<string> listBillFormId = new List<string>();
            if (string.IsNullOrWhiteSpace(filterString))
            {
                listBillFormId.Add(FormIdConst.STK_StockConvert);
                listBillFormId.Add(FormIdConst.STK_StatusConvert);
                listBillFormId.Add(FormIdConst.STK_LOTADJUST);
                listBillFormId.Add(FormIdConst.STK_AssembledApp);
            }
            else
            {
                if (filterString.Contains(OtherStockBillType.STK_StockConvert.ToString()))
                {
                    listBillFormId.Add(FormIdConst.STK_StockConvert);
                }
                if (filterString.Contains(OtherStockBillType.STK_StatusConvert.ToString()))
                {
                    listBillFormId.Add(FormIdConst.STK_StatusConvert);
                }
                if (filterString.Contains(OtherStockBillType.STK_LOTADJUST.ToString()))
                {
                    listBillFormId.Add(FormIdConst.STK_LOTADJUST);
                }
                if (filterString.Contains(OtherStockBillType.STK_AssembledApp.ToString()) || filterString.Contains(OtherStockBillType.STK_DisAssembledApp.ToString()))
                {
                    listBillFormId.Add(FormIdConst.STK_AssembledApp);
                }
            }
            // Produces text such as FBILLFORMID in ('A','B'). A non-empty selection with no match
            // gives in (''), which matches no form.
            return String.Format(" FBILLFORMID in ('{0}') ", string.Join("','", listBillFormId));
        }
        #endregion
        #region 判断是否是默认的条件方案
        /// <summary>
        /// 判断是否是默认的条件方案
        /// </summary>
        /// <returns></returns>
        private bool IsDefaultFilterScheme()
        {
            // A scheme counts as default only when it exists, carries the Default flag and has the
            // built-in default name; if any of these fails, the method returns false.
            var ss = ((Kingdee.BOS.Core.CommonFilter.ICommonFilterModelService)this.View.Model).SchemeEntity;
            if (ss == null
                || ss.DefaultFlag != Kingdee.BOS.Core.CommonFilter.DefualtSchemeEnum.Default
                || ss.Name != Kingdee.BOS.Core.CommonFilter.SchemeEntity.DEFAULT_SCHEME_NAME)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
