/*
 * Drives a dialog that collects an accounting system, one or more accounting organizations, an
 * accounting policy and an optional stock organization and warehouse, then fetches and saves
 * opening inventory costing data for each organization. Field values are read from the model
 * through properties on every access. DataChanged clears dependent fields from the top down when a
 * parent field changes, and BeforeF7Select narrows each lookup to match the current selection. On
 * OK, GetInitData checks each organization and collects failures as OperateResults, then passes
 * the organizations that passed to DoTask. DoTask queues BindData on a background worker while
 * OnQueryProgressValue moves the bar, and AsyncCallback closes the dialog. divideBasic is shared
 * state that feeds the stock-org and warehouse lookup filters.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.KDThread;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 期初库存数据获取界面插件
    /// </summary>
    [Description("获取期初库存数据界面")]
    public class StockInitParamEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Field and button keys. BeforeF7Select, GetFilter and ButtonClick compare them against
        /// upper-cased event keys, so they must stay upper case to match.
        /// </summary>
        private const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        private const string FACCTGORGIDLIST = "FACCTGORGIDLIST";
        private const string FACCTPOLICYID = "FACCTPOLICYID";
        private const string FSTOCKORGID = "FSTOCKORGID";
        private const string FSTOCKID = "FSTOCKID";
        private const string FCMDCANCLE = "FCMDCANCLE";
        private const string FCMDOK = "FCMDOK";
        private const string FLOCCURRENCYID = "FLOCCURRENCYID";

        /// <summary>
        /// Value from CommonBusinessUtils.GetDividBasic for the first selected organization, the
        /// system and the policy. DataChanged sets it to 0 when zero or several organizations are
        /// selected. GetInStockOrgFilter and GetStockFilter pass it into the lookup filters.
        /// </summary>
        private int divideBasic;
        /// <summary>
        /// 1-based position of the organization BindData is working on. It is written on the worker
        /// thread and read by OnQueryProgressValue for the caption. It advances only after a
        /// successful save, so an organization with no data reuses the previous number.
        /// </summary>
        private long GetNowNumber;
        /// <summary>
        /// Progress percentage shown by the bar. DoTask sets it to 0 and then 20, each poll adds 1
        /// up to 96, AsyncCallback sets 100, and the poll that sees 100 moves it to 101 to mark
        /// completion.
        /// </summary>
        private int ProcessRate;

        /// <summary>
        /// Id of the selected accounting system, or 0 when none is set. Callers treat 0 as not
        /// selected.
        /// </summary>
        private long AcctSysID
        {
            get
            {
                var acctSys = this.Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                if (acctSys != null)
                {
                    return Convert.ToInt64(acctSys["Id"]);
                }
                return 0;
            }
        }

        #region Data...
        /// <summary>
        /// Rebuilt from the multi-select field on every read, so repeated reads always see the
        /// current model. Blank rows are skipped. It returns an empty list, never null, when
        /// nothing is selected.
        /// </summary>
        private List<long> AcctOrgIdList
        {
            get
            {
                var acctOrgIdList = new List<long>();
                var rptOrgIdListCollection = this.Model.GetValue(FACCTGORGIDLIST) as DynamicObjectCollection;
                if (!rptOrgIdListCollection.IsEmpty())
                {
                    foreach (var dynamicObject in rptOrgIdListCollection)
                    {
                        if (dynamicObject.IsNullOrEmptyOrWhiteSpace()) continue;
                        // ACCTGORGIDLIST_Id holds the organization id of each row of the
                        // multi-select field.
                        acctOrgIdList.Add(Convert.ToInt64(dynamicObject["ACCTGORGIDLIST_Id"]));
                    }
                    return acctOrgIdList;
                }
                return new List<long>();
            }
        }

        /// <summary>
        /// Id of the selected accounting policy, or 0 when none is set.
        /// </summary>
        private long AcctPolicyID
        {
            get
            {
                var acctPolicy = this.View.Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (acctPolicy != null)
                {
                    return Convert.ToInt64(acctPolicy["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// Overridable. Returns 0 when no stock organization is chosen, and GetStockFilter then
        /// falls back to the organization-based filter.
        /// </summary>
        protected virtual long StockOrgID
        {
            get
            {
                var stock = this.View.Model.GetValue(FSTOCKORGID) as DynamicObject;
                if (stock != null)
                {
                    return Convert.ToInt64(stock["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// Overridable warehouse id, or 0 when none is chosen. It is passed unchanged to the init
        /// checks, the data query and the save.
        /// </summary>
        protected virtual long StockID
        {
            get
            {
                var stock = this.View.Model.GetValue(FSTOCKID) as DynamicObject;
                if (stock != null)
                {
                    return Convert.ToInt64(stock["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// The accounting system object or null. GetInitData and BindData index it for Name and
        /// Number, so they rely on ButtonClick having required AcctSysID &gt; 0.
        /// </summary>
        private DynamicObject AcctSys
        {
            get
            {
                var obj = this.Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                if (obj != null)
                {
                    return obj;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null rather than an empty collection when nothing is selected.
        /// GetNowCheckOrgMessage tests it with IsEmpty before filtering.
        /// </summary>
        private DynamicObjectCollection AcctOrgList
        {
            get
            {
                var acctOrgListCollection = this.Model.GetValue(FACCTGORGIDLIST) as DynamicObjectCollection;
                if (!acctOrgListCollection.IsEmpty())
                {
                    return acctOrgListCollection;
                }
                return null;
            }
        }

        /// <summary>
        /// The policy object or null. Its Name and Number are read for messages under the same
        /// precondition as AcctSys.
        /// </summary>
        private DynamicObject AcctPolicy
        {
            get
            {
                var acctPolicy = this.View.Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (acctPolicy != null)
                {
                    return acctPolicy;
                }
                return null;
            }
        }

        /// <summary>
        /// Local currency id. AfterCreateNewData and the policy branch of DataChanged fill it from
        /// the policy, and BindData passes it to SaveEntity.
        /// </summary>
        protected virtual long CURRENCYID
        {
            get
            {
                var obj = this.View.Model.GetValue(FLOCCURRENCYID) as DynamicObject;
                if (obj != null)
                {
                    return Convert.ToInt64(obj["Id"]);
                }
                return 0;
            }
        }
        #endregion

        #region Method...

        /// <summary>
        /// Prefills the form. In a multi-organization context only the default accounting system is
        /// set. Otherwise the main organization of the current org, its default policy, the
        /// organization name, the currency and divideBasic are filled together.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // 隐藏进度条
            this.HideProgressBar();

            long defaultAcctSystemId =
                CommonServiceHelper.GetDefaultAccountSystemID(this.Context);

            // Only in the single-organization branch does the code resolve an organization and
            // policy to prefill.
            if (this.Context.IsMultiOrg)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, defaultAcctSystemId);
            }
            else
            {
                long orgId =
                    CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context,
                        this.Context.CurrentOrganizationInfo.ID);

                long acctPolicyID =
                    CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, orgId,
                        defaultAcctSystemId);

                // All three ids must be positive. A 0 from any helper means that default is not
                // configured, and a message is shown instead of filling partial values.
                if (defaultAcctSystemId > 0 && orgId > 0 && acctPolicyID > 0)
                {
                    this.View.Model.SetValue(FACCTGSYSTEMID, defaultAcctSystemId);
                    this.View.Model.SetValue(FACCTGORGIDLIST, orgId);
                    this.View.Model.SetValue(FACCTPOLICYID, acctPolicyID);
                    // The organization display text is filled from the same id, passed as a
                    // one-element list.
                    this.View.Model.SetValue("FACCTGORGNAMELIST",
                        this.GetFacctgOrgNameList(new List<string>() { Convert.ToString(orgId) }));
                    long currencyId =
                        CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context,
                            acctPolicyID);
                    this.View.Model.SetValue(FLOCCURRENCYID, currencyId);

                    this.divideBasic = CommonBusinessUtils.GetDividBasic(Context, defaultAcctSystemId, orgId,
                        acctPolicyID);
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("当前为单体组织，请先设定默认核算体系及核算组织默认会计政策！",
                        "003043000000523", SubSystemType.FIN));
                }
            }
        }
        /// <summary>
        /// Recomputes divideBasic from the first selected organization whenever any organization is
        /// selected, even when several are, and then hides the progress bar.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (!this.AcctOrgIdList.IsEmpty())
            {
                this.divideBasic = CommonBusinessUtils.GetDividBasic(this.Context, this.AcctSysID,
                       this.AcctOrgIdList[0], this.AcctPolicyID);
            }
            // 隐藏进度条
            HideProgressBar();
        }

        /// <summary>
        /// Runs before a lookup opens. It first turns off the approved and used options for the
        /// remaining fields. It then refuses the organization lookup until a system is chosen, and
        /// the policy lookup until both a system and organizations are chosen. Finally it applies
        /// the filter from GetFilter and, for warehouses, a scope based on the first organization.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string keyUpper = e.FieldKey.ToUpperInvariant();
            //基础资料F7都需要隐藏已审核已使用的数据
            this.SetBaseDataF8SelectSpecialFilter(keyUpper, e, true);
            switch (keyUpper)
            {
                case FACCTGORGIDLIST:
                    var acctSysObj = this.View.Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                    if (acctSysObj == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544",
                            SubSystemType.FIN));
                        // Cancelling and returning right away means no filter is built for a
                        // lookup that will not open.
                        e.Cancel = true;
                        return;
                    }
                    break;
                case FACCTPOLICYID:
                    var acctSysObj1 = this.View.Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                    var acctOrgObj2 = this.View.Model.GetValue(FACCTGORGIDLIST) as DynamicObjectCollection;
                    if (acctSysObj1 == null || acctOrgObj2.IsEmpty())
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系和核算组织！", "003043000000532",
                            SubSystemType.FIN));
                        e.Cancel = true;
                        return;
                    }
                    break;
            }
            // Only a non-empty filter replaces the list filter. For other keys GetFilter returns
            // an empty string and the default filter stays.
            var filter = this.GetFilter(keyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                e.ListFilterParameter.Filter = filter;
            }
            //仓库基础资料只显示当前组织及其上级组织
            if (keyUpper == FSTOCKID.ToUpperInvariant() || keyUpper == FSTOCKID.ToUpperInvariant())
            {
                // UseMutiOrg receives the event args so it can adjust the lookup directly. It is
                // skipped when no organization is selected, because the first id is needed.
                if (!this.AcctOrgIdList.IsEmpty())
                {
                    CommonBusinessUtils.UseMutiOrg(Context, AcctSysID, AcctOrgIdList[0], e, keyUpper);
                }
            }
        }

        /// <summary>
        /// Keeps the fields consistent. A change at one level clears every field below it, in the
        /// order system, organizations and names, policy, stock organization, warehouse.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.OriginKey)
            {
                case FACCTGSYSTEMID:
                    {
                        // The organization list is cleared with an empty string, and the base-data
                        // fields below it are cleared with 0.
                        this.View.Model.SetValue(FACCTGORGIDLIST, "");
                        this.View.Model.SetValue("FACCTGORGNAMELIST", "");
                        this.View.Model.SetValue(FACCTPOLICYID, 0);
                        this.View.Model.SetValue(FSTOCKID, 0);
                        this.View.Model.SetValue(FSTOCKORGID, 0);
                        break;
                    }
                case FACCTGORGIDLIST:
                    {
                        ////切换核算组织时，核算政策，仓库清空
                        this.View.Model.SetValue(FACCTPOLICYID, 0);
                        this.View.Model.SetValue(FSTOCKID, 0);
                        this.View.Model.SetValue(FSTOCKORGID, 0);
                        // After clearing, nothing more is done when the selection was emptied.
                        if (e.NewValue.IsNullOrEmptyOrWhiteSpace())
                        {
                            break;
                        }
                        List<string> lstFacctgOrg;
                        // NewValue is a long when a single id was set, as in AfterCreateNewData,
                        // and otherwise a string array from the multi-select. Both are turned into
                        // strings for the name query.
                        if (e.NewValue is long)
                        {
                            lstFacctgOrg = new List<string>() { e.NewValue.ToString() };
                        }
                        else
                        {
                            lstFacctgOrg = ((string[])e.NewValue).ToList();
                        }
                        // With several organizations, the stock organization and warehouse are
                        // locked because their lookup filters use only the first organization.
                        // divideBasic goes back to 0.
                        if (lstFacctgOrg.Count > 1)
                        {
                            this.View.Model.SetValue("FACCTGORGNAMELIST", this.GetFacctgOrgNameList(lstFacctgOrg));
                            this.View.GetControl(FSTOCKORGID).Enabled = false;
                            this.View.GetControl(FSTOCKID).Enabled = false;
                            this.divideBasic = 0;
                        }
                        else if (lstFacctgOrg.Count == 1)
                        {
                            this.View.Model.SetValue("FACCTGORGNAMELIST", this.GetFacctgOrgNameList(lstFacctgOrg));
                            this.View.GetControl(FSTOCKORGID).Enabled = true;
                            this.View.GetControl(FSTOCKID).Enabled = true;

                            // The model holds exactly one id here. The policy was cleared above,
                            // so this runs again in the FACCTPOLICYID branch once a policy is
                            // picked.
                            this.divideBasic = CommonBusinessUtils.GetDividBasic(Context, AcctSysID,
                                AcctOrgIdList[0], AcctPolicyID);
                        }
                        else
                        {
                            this.View.Model.SetValue("FACCTGORGNAMELIST",
                                string.Empty);
                            this.View.GetControl(FSTOCKORGID).Enabled = true;
                            this.View.GetControl(FSTOCKID).Enabled = true;
                            this.divideBasic = 0;
                        }
                        break;
                    }
                case FACCTPOLICYID:
                    {
                        //切换核算政策时，仓库清空
                        this.View.Model.SetValue(FSTOCKID, 0);
                        this.View.Model.SetValue(FSTOCKORGID, 0);
                        // divideBasic is recomputed only when exactly one organization is
                        // selected. With several it stays 0 from the organization branch.
                        if (!this.AcctOrgIdList.IsEmpty() && this.AcctOrgIdList.Count == 1)
                        {
                            this.divideBasic = CommonBusinessUtils.GetDividBasic(Context, AcctSysID,
                                 AcctOrgIdList[0], AcctPolicyID);
                        }
                        // Runs even when the policy was cleared, in which case AcctPolicyID passes
                        // 0 to the helper.
                        long currencyId =
                             CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context,
                                 this.AcctPolicyID);
                        this.View.Model.SetValue(FLOCCURRENCYID, currencyId);
                        break;
                    }
                case FSTOCKORGID:
                    {
                        // The warehouse filter depends on the stock organization (GetStockFilter),
                        // so changing the stock organization clears the warehouse.
                        this.View.Model.SetValue(FSTOCKID, 0);
                        break;
                    }
            }
        }

        /// <summary>
        /// Looks up organization names for the given ids in the user's locale and joins them with
        /// ";" in query order. The ids are bound as a table parameter, not written into the SQL.
        /// For example, ids {"1","2"} with names A and B give "A;B", and ids with no matching rows
        /// give an empty string.
        /// </summary>
        private string GetFacctgOrgNameList(List<string> newValue)
        {
            // Builds a placeholder clause sized to the list. The ids themselves are bound below
            // through the @FID SqlParam.
            var sMatInvIds = StringUtils.GetSqlWithCardinality(newValue.Count, "@FID");
            var qbpOrgNameList = new QueryBuilderParemeter
            {
                FormId = "ORG_Organizations",
                SelectItems = SelectorItemInfo.CreateItems("FName"),
                FilterClauseWihtKey = string.Format(" FOrgId in {0} and FLOCALEID={1}", sMatInvIds, this.Context.UserLocale.LCID)
            };
            var sqlParam = new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_varchartable, newValue.ToArray()) };
            var orgNameList = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qbpOrgNameList, sqlParam);
            if (orgNameList.IsEmpty())
            {
                return string.Empty;
            }
            var strOrgNameList = string.Empty;
            // i only marks the first row, so no separator is written before the first name. It is
            // incremented once and then stays at 1.
            int i = 0;
            foreach (var orgName in orgNameList)
            {
                if (i == 0)
                {
                    strOrgNameList = Convert.ToString(orgName["FNAME"]);
                    i++;
                    continue;
                }
                strOrgNameList = strOrgNameList + ";" + Convert.ToString(orgName["FNAME"]);
            }
            return strOrgNameList;
        }


        /// <summary>
        /// 更新进度条
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // Each poll adds 1 up to 96, so the bar moves without reaching 100 by itself. Only
            // AsyncCallback sets 100.
            if (this.ProcessRate <= 95)
            {
                this.ProcessRate += 1;
            }
            // The total is the full current selection, which can include organizations that
            // GetInitData filtered out. The bar can therefore show, for example, 1 of 3 when only
            // one organization is being processed.
            e.Caption = string.Format(ResManager.LoadKDString("正在获取第{0}个核算组织的初始核算数据，总共{1}个。",
                "0034861000029958", SubSystemType.FIN), this.GetNowNumber, this.AcctOrgIdList.Count);
            e.Value = this.ProcessRate;
            // At 100 the bar finishes. ProcessRate moves to 101 so this block runs only once, then
            // the fields are re-enabled and the bar is reset and hidden.
            if (e.Value == 100)
            {
                this.ProcessRate = 101;
                this.SetBarEnable(true);
                this.SetProgressBarHide();
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Cancel closes the dialog. OK needs a system, at least one organization and a policy,
            // while the stock organization and warehouse are optional and passed as 0 when unset.
            if (e.Key.ToUpperInvariant() == FCMDCANCLE)
            {
                this.View.Close();
            }
            if (e.Key.ToUpperInvariant() == FCMDOK)
            {
                if (this.AcctSysID > 0 && !this.AcctOrgIdList.IsEmpty() && this.AcctPolicyID > 0)
                {
                    GetInitData(AcctSysID, AcctOrgIdList, AcctPolicyID, StockOrgID, StockID);
                }
                else
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("核算体系、核算组织、会计政策 为必填项！",
                        "0034861000028301", SubSystemType.FIN));
                }
            }
        }
        #endregion

        #region SelfMethod...
        /// <summary>
        /// 隐藏进度条
        /// </summary>
        private void SetProgressBarHide()
        {
            // Resets the bar to 0 as well as hiding it, and is used when a run finishes.
            // HideProgressBar only hides it.
            if (this.View.GetControl<ProgressBar>("FProgressBar") != null)
            {
                var progressBar = this.View.GetControl<ProgressBar>("FProgressBar");
                if (progressBar != null)
                {
                    progressBar.SetValue(0);
                    progressBar.Visible = false;
                }
            }
        }
        /// <summary>
        /// 隐藏进度条
        /// </summary>
        private void HideProgressBar()
        {
            // Hides the bar on load. It does nothing when the layout has no FProgressBar control.
            if (this.View.GetControl<ProgressBar>("FProgressBar") != null)
            {
                this.View.GetControl<ProgressBar>("FProgressBar").Visible = false;
            }
        }

        /// <summary>获取启用开始初始化小月结的组织列表（用于卡片上核算组织的过滤）</summary>
        private List<long> GetStartNoInitOrgList(long acctSysId)
        {
            // Returns the organizations whose HS initialization has started but not ended for the
            // given system. It reads the calculation dimensions matched by the two fixed
            // identifiers below. An organization is listed once per matching dimension, so
            // duplicates can occur.
            var filter = new List<string>();
            filter.Add("b9fdbd57c6c34bd49d9e668ce35418d2");
            filter.Add("e919c89baa4944ffa8a7ec96c4b5240e");
            var lstCalDim = CommonServiceHelper.GetAllMatchCalDimesion(this.Context, "HS", "HS_EndOrAntiInit", filter);
            var initCalDimen = lstCalDim.Where(o => o.IsStarted && o.AcctSystemId == Convert.ToInt64(acctSysId) && !o.IsEndInit).ToList();
            if (initCalDimen.IsEmpty())
            {
                return new List<long>();
            }
            var lstOrgIds = new List<long>();
            foreach (var item in initCalDimen)
            {
                lstOrgIds.Add(item.AcctOrgId);
            }
            return lstOrgIds;
        }

        /// <summary>
        /// 获取过滤条件
        /// </summary>
        private string GetFilter(string keyUpper)
        {
            // Builds a lookup filter per field. Systems must have status 'C' and forbid status
            // 'A'. Organizations use the shared filter for the chosen system. Policies are
            // filtered by system and selected organizations. Stock organizations and warehouses
            // use the overridable methods. Any other key gives an empty string.
            var sbFilter = new StringBuilder();
            switch (keyUpper)
            {
                case FACCTGSYSTEMID:
                    sbFilter.Append(
                        " FDOCUMENTSTATUS = 'C' AND " +
                        " FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGIDLIST:
                    {
                        var acctSysObj = this.View.Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                        // With no system chosen this branch adds nothing, but BeforeF7Select has
                        // already cancelled that lookup.
                        if (acctSysObj != null)
                        {
                            var acctSysId = Convert.ToInt64(acctSysObj["Id"]);
                            var filterStr = CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, acctSysId, false);
                            var orgIdLst = GetStartNoInitOrgList(acctSysId);
                            // When no organization qualifies, the IN clause is left out, so the
                            // organization filter is not narrowed at all rather than matching
                            // nothing.
                            if (!orgIdLst.IsEmpty())
                            {
                                filterStr = filterStr + string.Format("and FORGID IN ({0})", string.Join(",", orgIdLst));
                            }
                            sbFilter.AppendLine(filterStr);
                        }
                        break;
                    }
                case FACCTPOLICYID:
                    sbFilter.AppendLine(CommonBusinessUtils.GetAcctPolicyFilterByStart(AcctSysID, AcctOrgIdList));
                    break;
                case FSTOCKID:
                    sbFilter.AppendLine(this.GetStockFilter());
                    break;
                case FSTOCKORGID:
                    sbFilter.AppendLine(this.GetInStockOrgFilter());
                    break;
            }
            return sbFilter.ToString();
        }
        /// <summary>
        /// Builds the stock-organization filter from the first selected organization and
        /// divideBasic. It returns empty when no organization is selected.
        /// </summary>
        protected virtual string GetInStockOrgFilter()
        {
            if (this.AcctOrgIdList.IsEmpty())
            {
                return string.Empty;
            }
            return CommonBusinessUtils.GetInStockOrgFilter(this.AcctSysID, this.AcctOrgIdList[0], 0,
                this.divideBasic);
        }

        /// <summary>
        /// Without a stock organization, the warehouse filter comes from the first organization and
        /// divideBasic. With one, warehouses are limited to that organization, so stock org 100
        /// gives " FUSEORGID=100".
        /// </summary>
        protected virtual string GetStockFilter()
        {
            if (this.AcctOrgIdList.IsEmpty())
            {
                return string.Empty;
            }

            string InstockOrgID = string.Empty;
            if (this.StockOrgID == 0)
            {
                InstockOrgID = CommonBusinessUtils.GetStockFilter(this.AcctSysID, this.AcctOrgIdList[0], 0,
                this.divideBasic);
            }
            else
            {
                InstockOrgID = string.Format(" FUSEORGID={0}", this.StockOrgID);
            }
            return InstockOrgID;
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        private void GetInitData(long acctSystemId, List<long> acctOrgIdList, long acctPolicyId,
            long stockOrgId, long stockId)
        {
            // Returns without any message when the system, organizations or policy are missing.
            // Note that the system and policy are read from the properties, not from the
            // parameters.
            if (this.AcctSysID == 0 || acctOrgIdList.IsEmpty() || this.AcctPolicyID == 0)
            {
                return;
            }
            var lstAcctOrgId = new List<long>();
            var operateResultCollection = new OperateResultCollection();
            // 获取校验过程中的核算组织编码
            foreach (var accOrgItem in acctOrgIdList)
            {
                // Number and Name are taken from the form's organization rows, not from a query,
                // and are empty when the row or key is absent.
                var nowCheckOrgNumber = Convert.ToString(this.GetNowCheckOrgMessage(accOrgItem, "Number"));
                var nowCheckOrgName = Convert.ToString(this.GetNowCheckOrgMessage(accOrgItem, "Name"));
                // The checks run in order, and the first one that fails decides the message: no
                // accounting range, initialization already ended, data already loaded (IsInitLoad
                // false) for this stock organization or warehouse, then CheckSystemEnabled. Only
                // organizations that pass all four go into lstAcctOrgId.
                if (acctOrgIdList.Contains(accOrgItem) &&
                    !InitCalculateServiceHelper.HasAcctRangeBydim(Context, acctSystemId, accOrgItem,
                        acctPolicyId))
                {
                    var result = new OperateResult();
                    result.MessageType = MessageType.Information;
                    //并未检测到核算体系【核算体系名称】+核算组织（核算组织名称）+核算政策（核算政策名称）的核算范围
                    result.Message = string.Format(
                        ResManager.LoadKDString("并未检测到核算体系【{0}】+组织【{1}】+政策【{2}】的核算范围，请先设置其核算范围！",
                            "0034861000028304", SubSystemType.FIN),
                        Convert.ToString(this.AcctSys["Name"]), nowCheckOrgName,
                        Convert.ToString(this.AcctPolicy["Name"]));
                    result.SuccessStatus = false;
                    operateResultCollection.Add(result);
                }
                else if (acctOrgIdList.Contains(accOrgItem) &&
                         CommonServiceHelper.IsEndInit(Context, accOrgItem, acctSystemId, acctPolicyId, "HS"))
                {
                    var result = new OperateResult();
                    result.MessageType = MessageType.Information;
                    //核算体系【核算体系名称】+核算组织（核算组织名称）+核算政策（核算政策名称）已经结束初始化,不能进行维护！
                    result.Message = string.Format(
                        ResManager.LoadKDString("核算体系【{0}】+组织【{1}】+政策【{2}】已经结束初始化，不能进行维护！", "0034861000028305",
                            SubSystemType.FIN),
                        Convert.ToString(this.AcctSys["Name"]), nowCheckOrgName,
                        Convert.ToString(this.AcctPolicy["Name"]));
                    result.SuccessStatus = false;
                    operateResultCollection.Add(result);
                }
                else if (acctOrgIdList.Contains(accOrgItem) &&
                         !InitCalculateServiceHelper.IsInitLoad(Context, acctSystemId, accOrgItem, acctPolicyId,
                             stockOrgId, stockId))
                {
                    var result = new OperateResult();
                    result.MessageType = MessageType.Information;
                    //核算体系【核算体系名称】+组织（核算组织名称）+政策（核算政策名称）+ 库存组织或仓库 已录入了初始核算数据！如需更新数据，请删除原有单据重新获取。
                    result.Message = string.Format(ResManager.LoadKDString(
                        "核算体系【{0}】+组织【{1}】+政策【{2}】+ 库存组织或仓库已录入了初始核算数据！如需更新数据，请删除原有单据重新获取！",
                        "0034861000028306", SubSystemType.FIN),
                        Convert.ToString(this.AcctSys["Name"]), nowCheckOrgName,
                        Convert.ToString(this.AcctPolicy["Name"]));
                    result.SuccessStatus = false;
                    operateResultCollection.Add(result);
                }
                else
                {
                    var message = "";
                    // CheckSystemEnabled supplies its own failure text through message, which is
                    // used as it is.
                    if (acctOrgIdList.Contains(accOrgItem) && !CommonBusinessUtils.CheckSystemEnabled(this.Context,
                            acctSystemId, accOrgItem, acctPolicyId,
                            Convert.ToString(this.AcctSys["Number"]), nowCheckOrgNumber,
                            Convert.ToString(this.AcctPolicy["Number"]), out message))
                    {
                        var result = new OperateResult();
                        result.MessageType = MessageType.Information;
                        result.Message = message;
                        result.SuccessStatus = false;
                        operateResultCollection.Add(result);
                    }
                    else
                    {
                        lstAcctOrgId.Add(accOrgItem);
                    }
                }
            }
            // 批量生成错误提示
            if (acctOrgIdList.IsEmpty())
            {
                this.View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
                return;
            }
            // The failures collected so far are passed on, so BindData shows them together with
            // its own per-organization results in one batch dialog.
            DoTask(operateResultCollection, lstAcctOrgId);
        }
        /// <summary>
        /// 异步获取数据
        /// </summary>
        private void DoTask(OperateResultCollection operateResultCollection, List<long> acctOrgIdList)
        {
            // Works only when the layout has FProgressBar. It locks the inputs, starts the bar and
            // queues BindData on MainWorker, with AsyncCallback as the completion handler. Without
            // the bar, nothing is queued.
            if (this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
            {
                var progressBar = this.View.GetControl<ProgressBar>("FProgressBar");
                if (progressBar != null)
                {
                    progressBar.Start(5);
                    progressBar.InvokeControlMethod("SetCurrentValue", new object[] { 0 });
                    progressBar.SetFoldingStyle(true);
                    progressBar.Visible = true;//显示进度条
                    this.SetBarEnable(false);
                    this.ProcessRate = 0;
                    MainWorker.QuequeTask(this.Context,
                        /*任务体Lambda表达式*/() =>
                        {
                            this.BindData(operateResultCollection, acctOrgIdList);
                        },
                    /*结果回调Lambda表达式*/ result =>
                    {
                        this.AsyncCallback(result);
                    });
                    // Set after QuequeTask returns. It is the starting point for the increments in
                    // OnQueryProgressValue.
                    this.ProcessRate = 20;
                }
            }
        }
        /// <summary>
        /// Enables or disables every input and both buttons together. While BindData runs, the
        /// selection cannot change and OK cannot be pressed again.
        /// </summary>
        private void SetBarEnable(bool enable)
        {
            this.View.StyleManager.SetEnabled(FACCTGSYSTEMID, FACCTGSYSTEMID, enable);
            this.View.StyleManager.SetEnabled(FACCTGORGIDLIST, FACCTGORGIDLIST, enable);
            this.View.StyleManager.SetEnabled(FACCTPOLICYID, FACCTPOLICYID, enable);
            this.View.StyleManager.SetEnabled(FSTOCKID, FSTOCKID, enable);
            this.View.StyleManager.SetEnabled(FSTOCKORGID, FSTOCKORGID, enable);
            this.View.StyleManager.SetEnabled(FCMDOK, FCMDOK, enable);
            this.View.StyleManager.SetEnabled(FCMDCANCLE, FCMDCANCLE, enable);
        }

        /// <summary>
        /// Runs on the worker thread. It loads the HS_INITCALCULATE metadata once, then fetches
        /// each organization's data using the current system, policy, stock organization and
        /// warehouse. An empty result is reported as a failure; otherwise SaveEntity saves the rows
        /// as FMaterEntity objects.
        /// </summary>
        private void BindData(OperateResultCollection operateResultCollection, List<long> acctOrgIdList)
        {
            var formMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_INITCALCULATE", true);
            var materEntity = formMetadata.BusinessInfo.GetEntity("FMaterEntity");
            DataTable GetInitData = null;
            int nowNum = 1;
            foreach (var accOrgItem in acctOrgIdList)
            {
                this.GetNowNumber = nowNum;
                GetInitData = InitCalculateServiceHelper.GetInitCalculateData(this.Context,
                    AcctSysID, accOrgItem, AcctPolicyID, StockOrgID, StockID);
                // A null table and a table with no rows are both reported as missing initial data.
                if (GetInitData == null || GetInitData.Rows.Count == 0)
                {
                    var resultGetInitData = new OperateResult();
                    resultGetInitData.MessageType = MessageType.Information;
                    resultGetInitData.Message = string.Format(
                        ResManager.LoadKDString("核算体系【{0}】核算组织【{1}】会计政策【{2}】未获取到相关数据，请先维护各项初始数据！",
                            "0034861000028307", SubSystemType.FIN),
                        Convert.ToString(this.AcctSys["Name"]),
                        Convert.ToString(this.GetNowCheckOrgMessage(accOrgItem, "Name")),
                        Convert.ToString(this.AcctPolicy["Name"]));
                    resultGetInitData.SuccessStatus = false;
                    operateResultCollection.Add(resultGetInitData);
                }
                else
                {
                    // Passed by ref with a start value of 1.0. The value SaveEntity leaves in it
                    // is not read afterwards.
                    var qualityRate = 1.0;
                    var operateResult = InitCalculateServiceHelper.SaveEntity(this.Context, formMetadata.BusinessInfo,
                        GetInitData, "Init", materEntity.DynamicObjectType,
                        AcctSysID, accOrgItem, AcctPolicyID, StockOrgID, this.StockID, CURRENCYID, ref qualityRate);

                    var result = new OperateResult();
                    result.MessageType = MessageType.Information;
                    // Only the first message of the save result is reported. First() throws when
                    // the result has no messages.
                    result.Message = operateResult.OperateResult.First().Message;
                    result.SuccessStatus = true;
                    operateResultCollection.Add(result);
                    nowNum++;
                }
            }
            // Shows every collected result, both failures from GetInitData and the results of this
            // loop.
            this.View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
        }

        /// <summary>
        /// 获取当前校验过程中的组织数据
        /// </summary>
        private string GetNowCheckOrgMessage(long acctOrgId, string key)
        {
            // Reads a property such as Number or Name of the organization referenced by the row
            // whose id matches. It returns an empty string when the list, the row, the referenced
            // object or the key is missing. With duplicate ids, the first row wins.
            object nowCheckMessage = string.Empty;
            if (this.AcctOrgList.IsEmpty())
            {
                return nowCheckMessage.ToString();
            }
            var lstAcctOrgList = this.AcctOrgList.Where(o => Convert.ToInt64(o["ACCTGORGIDLIST_Id"]) == acctOrgId).ToList();
            if (lstAcctOrgList.IsEmpty())
            {
                return nowCheckMessage.ToString();
            }
            var nowOrg = lstAcctOrgList[0]["ACCTGORGIDLIST"] as DynamicObject;
            if (nowOrg.IsNullOrEmptyOrWhiteSpace())
            {
                return nowCheckMessage.ToString();
            }
            if (nowOrg.TryGetValue(key, out nowCheckMessage))
            {
                return Convert.ToString(nowOrg[key]);
            }
            return nowCheckMessage.ToString();
        }

        /// <summary>
        /// 异步回调用
        /// </summary>
        private void AsyncCallback(AsynResult result)
        {
            // Setting 100 lets the next poll finish the bar and re-enable the fields. A failed
            // task with an exception is logged and rethrown, so the catch shows the error and
            // returns false to the parent. Otherwise true is returned.
            try
            {
                this.ProcessRate = 100;
                if (!result.Success && result.Exception != null)
                {
                    LoggerWithContext.Error(Context, LogSubSystem.StocckCostCalculate.ToString(),
                        ResManager.LoadKDString("存货核算初始核算数据录入", "003043000014847", SubSystemType.FIN), result.Exception);
                    throw new KDException("", result.Exception.Message + result.Exception.InnerException +
                                              result.Exception.StackTrace);
                }
                this.View.ReturnToParentWindow(true);
            }
            catch (Exception ex)
            {
                this.View.ShowErrMessage(ex.Message);
                this.View.ReturnToParentWindow(false);
            }
            finally
            {
                // The finally block also shows the base exception message of any failed result,
                // after the catch has run.
                if (result != null && !result.Success)
                {
                    this.View.ShowErrMessage(result.Exception.GetBaseException().Message);
                }
            }
        }

        /// <summary>
        /// 设置核算资料基资料,核算核算特殊过滤。（由于使用批量处理，在未进行切换事件时，F7里边已存在数据）
        /// </summary>
        /// <param name="beforeF8">true:F7事件,false:切换值事件</param>
        private void SetBaseDataF8SelectSpecialFilter(string keyUpper, object e, bool beforeF8)
        {
            // For fields other than the system, the organization list and the policy, hides
            // approved and used entries. beforeF8 tells whether e is lookup args or set-by-number
            // args, and BeforeF7Select passes true.
            BeforeSetItemValueByNumberArgs eByNumber = null;
            BeforeF7SelectEventArgs eF7 = null;
            if (keyUpper == FACCTGORGIDLIST ||
                keyUpper == FACCTGSYSTEMID ||
                keyUpper == FACCTPOLICYID)
            {
                return;
            }
            if (beforeF8)
            {
                eF7 = e as BeforeF7SelectEventArgs;
                eF7.IsShowApproved = false;
                eF7.IsShowUsed = false;
            }
            else
            {
                eByNumber = e as BeforeSetItemValueByNumberArgs;
                eByNumber.IsShowApproved = false;
                eByNumber.IsShowUsed = false;
            }
        }
        #endregion

    }
}
