/*
 * Drives the filter form of cost-accounting reports. It seeds the accounting system, accounting
 * organization and accounting policy fields from open parameters or service defaults, fills the
 * year and period dropdowns for that combination, and narrows base-data lookups to records valid
 * for it. The three IDs form a chain: the organization lookup needs a system, and most other
 * lookups also need an organization and a policy, so GetFilter shows a prompt and returns the
 * "1=2" marker until they are chosen. DataChanged keeps the chain consistent. It rebinds the
 * policy when the organization changes, and refreshes periods and the divideBasic value when the
 * policy or year changes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Business.PlugIn.Filter;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// The base versions of DisplayExpenChx, SetEndYearPeriod, AcctpolicyChanged and
    /// SetDataBeforeSetAcctSysData are empty, so derived report filters add their own fields by
    /// overriding them, along with GetFilter and the filter builders.
    /// </summary>
    public abstract class AbstractHSFilter : AbstractCostFilter
    {
        #region 字段KEY
        /// <summary>
        /// 核算体系字段Key
        /// </summary>
        protected const string FACCTGSYSTEMID = "FACCTGSYSTEMID";

        /// <summary>
        /// 核算组织
        /// </summary>
        protected const string FACCTGORGID = "FACCTGORGID";

        /// <summary>
        /// 核算策略
        /// </summary>
        protected const string FACCTPOLICYID = "FACCTPOLICYID";

        /// <summary>
        /// 年
        /// </summary>
        protected const string FYEAR = "FYEAR";

        /// <summary>
        /// 期间
        /// </summary>
        protected const string FPERIOD = "FPERIOD";

        /// <summary>
        /// 核算范围
        /// </summary>
        protected const string FACCTGRANGEID = "FACCTGRANGEID";

        /// <summary>
        /// 库存组织
        /// </summary>
        protected const string FSTOCKORGID = "FSTOCKORGID";

        /// <summary>
        /// 仓库(字段实体数据标识)
        /// </summary>
        protected const string FSTOCKID = "FSTOCKID";

        /// <summary>
        /// 仓库(字段实体数据标识)-结束
        /// </summary>
        protected const string FENDSTOCKID = "FENDSTOCKID";

        /// <summary>
        /// 货主
        /// </summary>
        protected const string FOWNERID = "FOWNERID";

        /// <summary>
        /// 物料
        /// </summary>
        protected const string FMaterialID = "FMATERIALID";

        /// <summary>
        /// 物料-结束
        /// </summary>
        protected const string FEndMaterialID = "FENDMATERIALID";
        #endregion

        #region 参数key
        /// <summary>
        /// 核算体系的的参数key，用于表单之间传递参数数据
        /// </summary>
        protected virtual string AcctSysIdParaKey
        {
            get
            {
                // SetDefaultValue reads the open parameter under this key; a missing value or the
                // text "0" falls back to the default accounting system from CommonServiceHelper.
                return "acctSysId";
            }
        }

        /// <summary>
        /// 核算组织的的参数key，用于表单之间传递参数数据
        /// </summary>
        protected virtual string AcctOrgIdParaKey
        {
            get
            {
                // A missing value or "0" under this key makes SetDefaultValue derive the
                // organization from the current organization instead.
                return "acctOrgId";
            }
        }

        /// <summary>
        /// 核算政策的的参数key，用于表单之间传递参数数据
        /// </summary>
        protected virtual string AcctPolicyIdParaKey
        {
            get
            {
                // A missing value or "0" under this key makes SetDefaultValue look up the default
                // policy for the resolved organization and system.
                return "acctPolicyId";
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 绑定政策
        /// 核算政策框录入绝对值，会引起消账时生成红单出错；
        /// 必须改成下拉选择当前系统下可用的选项
        /// </summary>
        /// <param name="acctSysId"></param>
        /// <param name="acctOrgId"></param>
        protected virtual void BindPolicy(long acctSysId, long acctOrgId)
        {
            // Any existing policy is cleared first, so when either ID is not positive the field
            // ends up empty rather than keeping the policy of the previous organization.
            if (AcctPolicyID != 0)
            {
                this.View.Model.SetValue(FACCTPOLICYID, null);
            }

            if (acctSysId > 0 && acctOrgId > 0)
            {
                // The default policy for the organization within the system is written back
                // unchanged, whatever ID the service returns.
                long acctPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctOrgId, acctSysId);
                this.View.Model.SetValue(FACCTPOLICYID, acctPolicyID);
            }
        }

        /// <summary>
        /// 核算体系标识
        /// </summary>
        protected virtual long AcctSysID
        {
            get
            {
                // Reads the ID held in the field, so it follows whatever the user or SetValue last
                // put there; the checks in this class treat 0 as not chosen.
                return this.View.Model.GetBaseDataID(FACCTGSYSTEMID);
            }
        }

        /// <summary>
        /// 核算范围标识
        /// </summary>
        protected virtual long AcctRangeID
        {
            get
            {
                return this.View.Model.GetBaseDataID(FACCTGRANGEID);
            }
        }

        /// <summary>
        /// 核算政策ID
        /// </summary>
        protected virtual long AcctPolicyID
        {
            get
            {
                return this.View.Model.GetBaseDataID(FACCTPOLICYID);
            }
        }

        /// <summary>
        /// 财务口界面，初始化时默认进来的核算体系为U8的问题修改，
        /// 财务口缺省上下文的核算体系一定会有（和参数中获取的核算体系是同一个）
        /// 修改后和缺省过滤方案一起使用
        /// </summary>
        protected override void SetDefaultValue()
        {
            // 设置在取核算体系数据之前的数据，需要重写
            SetDataBeforeSetAcctSysData();

            #region 核算体系

            // All three IDs follow the same rule: a value passed by the opening form wins unless
            // it is null or the text "0"; otherwise a service default is used.
            object objAcctSys = this.View.OpenParameter.GetCustomParameter(AcctSysIdParaKey);
            long acctSysId;
            if (objAcctSys != null && objAcctSys.ToString() != "0")
            {
                acctSysId = Convert.ToInt64(objAcctSys);
            }
            else
            {
                // 取核算体系默认值
                acctSysId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            }
            // The system is written only into an empty field, so a value restored by a filter
            // scheme is kept. It must be in place before the organization step, because
            // GetAcctOrgFilter reads AcctSysID from the model.
            if (this.View.Model.GetValue(FACCTGSYSTEMID) == null)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, acctSysId);
            }
            #endregion

            #region 核算组织

            object objAcctOrgID = this.View.OpenParameter.GetCustomParameter(AcctOrgIdParaKey);
            long acctOrgID;
            if (objAcctOrgID != null && objAcctOrgID.ToString() != "0")
            {
                acctOrgID = Convert.ToInt64(objAcctOrgID);
            }
            else
            {
                // 通过业务范围获取有核算体系权限的核算组织
                acctOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.View.Context.CurrentOrganizationInfo.ID);
                // The main organization of the current organization is kept only if it passes the
                // accounting-organization filter for the selected system. In that case the query
                // returns its FORGID row.
                QueryBuilderParemeter queryPara = new QueryBuilderParemeter()
                {
                    FormId = "ORG_Organizations",
                    SelectItems = SelectorItemInfo.CreateItems("FORGID"),
                    FilterClauseWihtKey = this.GetAcctOrgFilter() + string.Format(" and FOrgID = {0}", acctOrgID)
                };

                DynamicObjectCollection acctOrgCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryPara);
                // No matching row means the derived organization does not qualify, so 0 is used.
                // SetYearNPeriod later returns early on a zero organization.
                if (acctOrgCollection == null || acctOrgCollection.Count == 0)
                {
                    acctOrgID = 0;
                }
            }
            #endregion

            #region 核算政策

            object objAcctPolicy = this.View.OpenParameter.GetCustomParameter(AcctPolicyIdParaKey);
            long acctPolicyID;
            if (objAcctPolicy != null && objAcctPolicy.ToString() != "0")
            {
                acctPolicyID = Convert.ToInt64(objAcctPolicy);
            }
            else
            {
                // The default uses the locally resolved organization and system, which can differ
                // from the field values when those fields were already filled.
                acctPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctOrgID, acctSysId);
            }

            #endregion

            #region 赋值到控件

            // Like the system, the organization is written only into an empty field.
            if (this.View.Model.GetValue(FACCTGORGID) == null)
            {
                this.View.Model.SetValue(FACCTGORGID, acctOrgID);
            }

            // Unlike the other two, the policy is overwritten whenever the field differs from the
            // resolved one.
            if (AcctPolicyID != acctPolicyID)
            {
                this.View.Model.SetValue(FACCTPOLICYID, acctPolicyID);
            }

            #endregion

            // 设置默认年期
            this.SetYearNPeriod("FYear", "FPeriod");

            // 设置截至年期
            this.SetEndYearPeriod();

            // 计价基础
            divideBasic = CommonBusinessUtils.GetDividBasic(this.Context, AcctSysID, AcctOrgID, AcctPolicyID);
        }

        /// <summary>
        /// Valuation basis from GetDividBasic for the current system, organization and policy. It
        /// is recomputed in SetDefaultValue and on every policy change, and passed to the owner,
        /// stock and in-stock-organization filter builders.
        /// </summary>
        int divideBasic;
        /// <summary>
        /// 设置在取核算体系数据之前的数据
        /// </summary>
        public virtual void SetDataBeforeSetAcctSysData()
        {

        }

        /// <summary>
        /// View初始化完成后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // 恢复最后一次
            if (!this.IsDefaultFilterScheme() && AcctPolicyID > 0)
            {
                // When a saved scheme other than the system default is loaded with a policy, the
                // year and period lists are rebuilt for that policy so the restored year and
                // period are checked against them.
                this.RebindYearPeriodComboxAfterTreeNodeClick();

                // 费用过滤条件
                this.DisplayExpenChx(AcctPolicyID);
            }

            FinUtil.FINStdLockField(this.View, FACCTGSYSTEMID, FACCTGORGID);
        }

        /// <summary>
        /// 政策树节点单击事件，需要重新绑定年，期间控件
        /// </summary>
        public virtual void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            // Uses the fixed keys "FYear" and "FPeriod", the same ones SetDefaultValue passes to
            // SetYearNPeriod.
            this.BindYearPeriodAfterTreeNodeClick(AcctSysID, AcctOrgID, AcctPolicyID, "FYear", "FPeriod");
        }

        /// <summary>
        /// 政策树节点单击事件后（重新绑定年，期间控件），根据单据上的年，判断是否需要重新绑定期间，
        /// 判断的主要原因是单据上的年期，可能已经单据修改过了
        /// </summary>
        /// <param name="acctSystemId">核算体系ID</param>
        /// <param name="acctOrgId">核算组织ID</param>
        /// <param name="acctPolicyId">核算政策ID</param>
        /// <param name="yearKey">年Key</param>
        /// <param name="periodKey">期间Key</param>
        public virtual void BindYearPeriodAfterTreeNodeClick(long acctSystemId, long acctOrgId, long acctPolicyId, string yearKey, string periodKey)
        {
            // 1 判断年期是否为空，和0，为空不设置
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(yearKey)) ||
               ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(periodKey)))
            {
                // With no year or period selected there is nothing to restore, so the lists are
                // left as they are.
                return;
            }
            int year = Convert.ToInt32(this.View.Model.GetValue(yearKey));
            int period = Convert.ToInt32(this.View.Model.GetValue(periodKey));
            // Zero is treated the same as empty.
            if (year == 0 || period == 0)
            {
                return;
            }

            // 2.重新设置一次年期Combox
            ComboFieldEditor periodCombox = this.View.GetControl<ComboFieldEditor>(periodKey);

            // 2.1 年
            List<string> accountYears = CommonServiceHelper.GetAcctYear(
                this.Context, acctSystemId, acctOrgId, acctPolicyId, true, "HS");
            // Years come from the service for the given system, organization and policy with the
            // "HS" tag, and GenerateEnumItems turns them into combo items.
            ComboFieldEditor yearCombox = this.View.GetControl<ComboFieldEditor>(yearKey);
            yearCombox.SetComboItems(this.GenerateEnumItems(this.Context, accountYears));

            // The period list is emptied before the year is written back, so no period from the
            // old list stays selectable while the new year is applied.
            periodCombox.SetComboItems(new List<EnumItem>());

            // Writes back the year captured before the lists were replaced; the periods are then
            // fetched for that year.
            this.View.Model.SetValue(yearKey, year);
            // 2.2 期间
            List<string> accountPeriods = CommonServiceHelper.GetAccountPeriod(
                this.Context, acctSystemId, acctOrgId, acctPolicyId, year, true, "HS");
            periodCombox.SetComboItems(this.GenerateEnumItems(this.Context, accountPeriods));

            // 设置原来的期间，如果合理的话，如果不合理，让默认聚焦在第一个
            if (accountPeriods.Contains(period.ToString()))
            {
                // The earlier period is kept only if the new list contains it as text. For
                // example, period 5 stays if "5" is listed; otherwise the first listed period is
                // chosen, and an empty list leaves the field as it is.
                this.View.Model.SetValue(periodKey, period);
            }
            else if (accountPeriods.Count > 0)
            {
                this.View.Model.SetValue(periodKey, accountPeriods[0]);
            }
        }

        //重载此方法是考虑核算政策变化后对应的字段需要进行相应变化
        public virtual void AcctpolicyChanged()
        {
            
        }

        /// <summary>
        /// 是否缺省过滤方案
        /// </summary>
        /// <returns></returns>
        public virtual bool IsDefaultFilterScheme()
        {
            // Casts the model to ICommonFilterModelService to reach the scheme being applied.
            var schemeEntity = ((ICommonFilterModelService)this.View.Model).SchemeEntity;
            // Only a scheme that carries the system-default flag and also keeps the standard
            // default name counts. A missing scheme, or a flagged scheme with another name,
            // returns false.
            if (schemeEntity != null && schemeEntity.DefaultFlag == DefualtSchemeEnum.SYSDefaultScheme
                && schemeEntity.Name == SchemeEntity.DEFAULT_SCHEME_NAME)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 基础资料F7选中过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Field keys are upper-cased so they match the upper-case constants, whatever case the
            // form metadata uses.
            string curFieldUpper = e.FieldKey.ToUpperInvariant();
            string filter = GetFilter(curFieldUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                // GetFilter returns "1=2" after it has already shown a prompt about a missing
                // system, organization or policy. The lookup is therefore cancelled instead of
                // opening an empty list.
                if (filter == "1=2")
                {
                    e.Cancel = true;
                }
                else
                {
                    // Any other non-empty text replaces the list filter; an empty string leaves
                    // the list without a filter from this class.
                    e.ListFilterParameter.Filter = filter;
                }
            }

            //检查基础资料变动
            if (!this.CheckBaseData(curFieldUpper))
            {
                // CheckBaseData only checks the policy field. When it fails, the lookup is
                // cancelled and the material and stock rules below are skipped.
                e.Cancel = true;
                return;
            }
            
            //物料特殊处理
            if (curFieldUpper == FMaterialID || curFieldUpper == FEndMaterialID)
            {
                // 去掉使用禁用
                e.IsShowUsed = false;
                //字符串：物料F7过滤方式  0：按核算组织  1：物料统一  2：仅本物料主数据  3+客户化组织ID：按客户化组织
                string mode = CommonServiceHelper.GetReportFilterMatieralMode(this.Context);
                // Mode "0" hands organization filtering to CommonBusinessUtils.UseMutiOrg. Modes
                // "1" and "2" turn off organization isolation and rely on the conditions
                // GetMaterialFilter adds. A mode starting with "3" sets the list's use
                // organization instead.
                if (mode == "0")
                {
                    // 变更为直接调用添加过滤条件方法
                    CommonBusinessUtils.UseMutiOrg(this.Context, AcctSysID, AcctOrgID, e, curFieldUpper);
                }
                else if (mode == "1" || mode == "2")
                {
                    (e.DynamicFormShowParameter as ListShowParameter).IsIsolationOrg = false;
                }
                else if (mode.StartsWith("3"))
                {
                    // Substring(2) drops the first two characters of the mode and parses the rest
                    // as the organization ID; a non-numeric remainder makes Convert.ToInt64 throw.
                    long useOrgId = Convert.ToInt64(mode.Substring(2));
                    (e.DynamicFormShowParameter as ListShowParameter).UseOrgId = useOrgId;
                }
            }
            // Both stock lookups list warehouses across organizations; the narrowing comes from
            // GetStockFilter.
            if(curFieldUpper==FSTOCKID||curFieldUpper==FENDSTOCKID)
            {
                (e.DynamicFormShowParameter as ListShowParameter).IsIsolationOrg = false;
            }
        }

        /// <summary>
        /// 基础资料F7录入值过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string curFieldUpper = e.BaseDataFieldKey.ToUpperInvariant();
            // Typed numbers are checked with the same filter as the F7 list. Here "1=2" becomes
            // the filter itself, so no record matches, rather than the entry being cancelled.
            string filter = GetFilter(curFieldUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
            if (curFieldUpper == FMaterialID || curFieldUpper == FEndMaterialID)
            {
                // 去掉使用禁用
                e.IsShowUsed = false;
            }
        }

        /// <summary>
        /// 数据改变后，触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Keys are compared in upper case, which is why the end-year case is written
            // "FENDYEAR" while the period key passed on is "FEndPeriod".
            switch (e.Field.Key.ToUpperInvariant())
            {
                case FACCTGORGID:
                    // A new organization makes the policy stale, so BindPolicy clears it and sets
                    // the default for the new organization.
                    this.BindPolicy(AcctSysID, AcctOrgID);
                    break;
                case FACCTPOLICYID:
                    // 设置年期Combox的值
                    this.SetYearNPeriod("FYear", "FPeriod");
                    // divideBasic is refreshed here so later owner, stock and
                    // in-stock-organization lookups use the new policy's basis. The
                    // AcctpolicyChanged hook runs last, after year, period, end period and the
                    // checkbox have been updated.
                    divideBasic = CommonBusinessUtils.GetDividBasic(this.Context, AcctSysID, AcctOrgID, AcctPolicyID);

                    // 设置截至年期
                    this.SetEndYearPeriod();
                    //设置是否展示“是否取费用账成本”复选框
                    this.DisplayExpenChx(AcctPolicyID);

                    //核算政策发生变化后，需要进一步对其相关字段进行相应调整
                    this.AcctpolicyChanged();
                    break;
                case FYEAR:
                    // 根据年份刷新所在会计年的会计期间（考虑跨年）
                    UpdatePeriod(FYEAR, FPERIOD);
                    break;
                case "FENDYEAR":
                    // 根据年份刷新所在会计年的会计期间（考虑跨年）
                    UpdatePeriod("FENDYEAR", "FEndPeriod");
                    break;
            }
        }

        private void UpdatePeriod(string strYear, string strPeriod)
        {
            // Rebuilds the period list for the chosen year. The period becomes the system's
            // current period if the year is the current one, otherwise the first listed period.
            int currentyear = 0;
            int currentperiod = 0;

            string year = Convert.ToString(this.View.Model.GetValue(strYear));
            // An empty or zero year stops here; a non-numeric year throws in Convert.ToInt32.
            if (string.IsNullOrEmpty(year) || Convert.ToInt32(year) == 0)
                return;
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, AcctSysID, AcctOrgID, AcctPolicyID, out currentyear, out currentperiod);
            List<string> accountPeriods = CommonServiceHelper.GetAccountPeriod(this.Context, AcctSysID, AcctOrgID, AcctPolicyID, Convert.ToInt32(year), true, "HS");
            this.BindComboxByKey(accountPeriods, strPeriod);
            this.Model.SetValue(strPeriod, 0);
            // Example: if the current period is year Y period 6, choosing Y selects 6. Choosing
            // any other year selects the first entry of that year's list, or null when the list is
            // empty.
            if (currentyear.ToString() == year)
            {
                this.Model.SetValue(strPeriod, currentperiod);
            }
            else
            {
                this.Model.SetValue(strPeriod, accountPeriods.FirstOrDefault());
            }
        }

        /// <summary>
        /// 设置是否显示费用复选框
        /// </summary>
        /// <param name="acctSysID"></param>
        protected virtual void DisplayExpenChx(long acctSysID)
        {
            //针对有此字段的界面进行重载
        }

        /// <summary>
        /// 设置截至年期
        /// </summary>
        protected virtual void SetEndYearPeriod()
        {
            //截至年期有需要的界面进行重载
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        /// <param name="fieldKeyUpper"></param>
        /// <returns></returns>
        protected virtual string GetFilter(string fieldKeyUpper)
        {
            // Prerequisites are checked first: a missing ID shows a prompt and returns "1=2". Then
            // a filter builder is picked by field key.
            StringBuilder filter = new StringBuilder();

            // The organization needs only a system. The other listed fields need a system and an
            // organization, and all but the policy field also need a policy.
            if (fieldKeyUpper == FACCTGORGID)
            {
                if (AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN), MessageBoxType.Notice);
                    return "1=2";
                }
            }
            else if (fieldKeyUpper == FACCTGRANGEID || fieldKeyUpper == FSTOCKORGID
                || fieldKeyUpper == FSTOCKID
                || fieldKeyUpper == FOWNERID
                || fieldKeyUpper == FMaterialID || fieldKeyUpper == FEndMaterialID
                || fieldKeyUpper == FACCTPOLICYID)
            {
                if (AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN), MessageBoxType.Notice);
                    return "1=2";
                }

                if (AcctOrgID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FIN), MessageBoxType.Notice);
                    return "1=2";
                }

                // The policy field is exempt here because choosing the policy is what this check
                // asks for.
                if (AcctPolicyID == 0 && fieldKeyUpper != FACCTPOLICYID) //20151231  产品与产品系列要求核采政策要即使不考虑成本策略也不能为空，否则报错；
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN), MessageBoxType.Notice);
                    return "1=2";
                }
            }

            switch (fieldKeyUpper)
            {
                case FACCTGSYSTEMID:
                    // Accounting systems get a fixed status condition that does not depend on
                    // other fields.
                    filter.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    filter.Append(GetAcctOrgFilter());
                    break;
                //会计政策过滤增加启用权限过滤
                case FACCTPOLICYID:
                    // Policies are limited to the selected system and organization through
                    // GetAcctPolicyFilterByAcctRange.
                    filter.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, AcctSysID, AcctOrgID, true));
                    break;
                case FACCTGRANGEID: // 核算范围
                    filter.Append(this.GetAcctRangeFilter());
                    break;
                case FSTOCKORGID:
                    filter.Append(this.GetInStockOrgFilter());
                    break;
                case FSTOCKID:
                case FENDSTOCKID:
                    filter.Append(this.GetStockFilter());
                    break;
                case FOWNERID:
                    filter.Append(this.GetOwnerFilter());
                    break;
                case FMaterialID:
                case FEndMaterialID:
                    filter.Append(this.GetMaterialFilter());
                    break;
                // Keys with no case get an empty filter, which the callers treat as no filter.
                default:
                    break;
            }

            return filter.ToString();
        }

        /// <summary>
        /// 检查基础资料变动
        /// </summary>
        /// <param name="fieldKeyUpper">当前字段Key大写</param>
        /// <returns></returns>
        private bool CheckBaseData(string fieldKeyUpper)
        {
            // Only the policy field is validated, with the organization ID passed as text; every
            // other key passes.
            bool result = true;
            switch (fieldKeyUpper)
            {
                case FACCTPOLICYID:
                    result = CommonBusinessUtils.CheckHaveAcctPolicy(this.Context, this.AcctSysID, this.AcctOrgID.ToString(), this.View, true);
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 生成枚举项集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<EnumItem> GenerateEnumItems<T>(Context ctx, IEnumerable<T> list)
        {
            List<EnumItem> enumItems = new List<EnumItem>();

            // A null or empty source yields an empty list rather than null.
            if (list == null || list.Count() <= 0)
            {
                return enumItems;
            }

            EnumItem enumItem;
            foreach (var item in list)
            {
                enumItem = new EnumItem();
                // Each value's ToString() serves as ID, stored value and caption, with the caption
                // tagged with the user's locale ID; a year item "Y" uses "Y" for all three.
                enumItem.EnumId = item.ToString();
                enumItem.Value = item.ToString();
                enumItem.Caption = new LocaleValue(item.ToString(), ctx.UserLocale.LCID);
                enumItems.Add(enumItem);
            }

            return enumItems;
        }

        /// <summary>
        /// 物料过滤
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMaterialFilter()
        {
            // Reads the same mode as BeforeF7Select. "0" uses the shared material filter, and "1"
            // and "2" add fixed column conditions. Any other mode, including the "3" modes, adds
            // no text, because BeforeF7Select sets the use organization instead.
            string filterMode = CommonServiceHelper.GetReportFilterMatieralMode(this.Context);
            string filter = string.Empty;
            switch (filterMode)
            {
                case "0":
                    filter = CommonBusinessUtils.GetMaterialFilter();
                    break;
                case "1":
                    filter = " FMASTERID = FMATERIALID ";
                    break;
                case "2":
                    filter = " FUSEORGID = FCREATEORGID ";
                    break;
                default:
                    break;
            }
            return filter;
        }

        /// <summary>
        /// 货主过滤
        /// </summary>
        /// <returns></returns>
        protected virtual string GetOwnerFilter()
        {
            // Owner choices depend on system, organization, range and the divideBasic derived from
            // the policy.
            return CommonBusinessUtils.GetOwnerFilter(AcctSysID, AcctOrgID, AcctRangeID, divideBasic);
        }

        /// <summary>
        /// 仓库过滤
        /// </summary> 
        /// <returns></returns>
        protected virtual string GetStockFilter()
        {
            // 库存组织变化时，控制仓库组织范围返回属于库存组织范围的仓库，
            long stockOrgID = this.View.Model.GetValue<long>(FSTOCKORGID, 0, 0);
            // A chosen stock organization wins: stock organization 100 gives " FUSEORGID=100".
            // With none, the shared filter built from system, organization, range and divideBasic
            // is used.
            string filter = string.Empty;
            if (stockOrgID == 0)
            {
                filter = CommonBusinessUtils.GetStockFilter(AcctSysID, AcctOrgID, AcctRangeID, divideBasic);
            }
            else
            {
                filter = string.Format(" FUSEORGID={0}", stockOrgID);
            }
            return filter;
        }

        /// <summary>
        /// 获取入库组织过滤条件
        /// </summary>
        /// <returns></returns>
        protected virtual string GetInStockOrgFilter()
        {
            //根据产品线，返回过滤条件
            return CommonBusinessUtils.GetInStockOrgFilter(AcctSysID, AcctOrgID, AcctRangeID, divideBasic);
        }
        /// <summary>
        /// 设置年期Combox的值
        /// </summary>
        /// <param name="yearKey"></param>
        /// <param name="periodKey"></param>
        protected virtual void SetYearNPeriod(string yearKey, string periodKey)
        {
            CalDimension dimension = new CalDimension();
            dimension.AcctSystemId = this.AcctSysID;
            dimension.AcctOrgId = this.AcctOrgID;
            dimension.AcctPolicyId = this.AcctPolicyID;

            // Without all three IDs the year and period fields are left untouched; this covers
            // SetDefaultValue when no organization could be resolved.
            if (dimension.AcctSystemId == 0 || dimension.AcctOrgId == 0 || dimension.AcctPolicyId == 0)
            {
                return;
            }

            CommonBusinessUtils.SetYearNPeriod(this.Context, this.View, dimension, yearKey, periodKey, 0);
        }

        /// <summary>
        /// 绑定年期下拉
        /// </summary>
        /// <param name="list"></param>
        /// <param name="controlKey"></param>
        protected void BindComboxByKey(List<string> list, string controlKey)
        {
            CommonBusinessUtils.BindComboxByKey(this.Context, this.View, list, controlKey);
        }

        /// <summary>
        /// 核算组织的过滤条件
        /// </summary>
        /// <returns></returns>
        protected virtual string GetAcctOrgFilter()
        {
            // SetDefaultValue's organization query also uses this filter, so an override changes
            // both the lookup and the default-organization check.
            return CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View.ParentFormView, AcctSysID, true);
        }

        /// <summary>
        /// 核算范围
        /// </summary>
        /// <returns></returns>
        protected string GetAcctRangeFilter()
        {
            // Range choices are limited by system, organization and policy.
            return CommonBusinessUtils.GetAcctRangeFilter(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID);
        }
        #endregion

    }
}
