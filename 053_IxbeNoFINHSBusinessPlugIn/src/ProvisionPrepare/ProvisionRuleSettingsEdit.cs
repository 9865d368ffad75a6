/*
 * Maintains a provision rule settings bill. For a new, non-copied bill it fills the accounting
 * system, organization and policy from the parent view's custom parameters, with fallbacks. Both
 * lookup (F7) and typed-number entry ask GetFilter for a filter string. An empty result cancels
 * the entry, after a prompt naming the missing prerequisite; for the three divide fields GetFilter
 * instead opens a settings dialog. SetFiedsByProvisionDime shows and hides columns according to
 * FProvisionDime and adjusts FProvisionMode. SetFiedsByInventoryAgeDivide shows and labels the
 * FAge1..FAgeN columns from a comma list, and both run after binding and when the dimension
 * changes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;


namespace IxbeNo.FIN.HS.Business.PlugIn.ProvisionPrepare
{
    /// <summary>
    /// 计提规则设置-表单插件
    /// </summary>
    [HotUpdate]
    [Description("计提规则设置表单插件")]
    public class ProvisionRuleSettingsEdit : AbstractBillPlugIn
	{
        #region 属性
        /// <summary>
        /// 核算体系ID
        /// </summary>
        protected long AcctgSystemID
        {
            get
            {
                // The code treats a value of 0 as "nothing chosen", and the prerequisite checks in
                // GetFilter rely on that.
                return this.View.Model.GetBaseDataID("FACCTGSYSTEMID");
            }
            private set
            {
                this.View.Model.SetValue("FACCTGSYSTEMID", value);
            }
        }
        /// <summary>
        /// 核算组织ID
        /// </summary>
        protected long AcctgOrgID
        {
            get
            {
                return this.View.Model.GetBaseDataID("FACCTGORGID");
            }
            private set
            {
                this.View.Model.SetValue("FACCTGORGID", value);
            }
        }
        /// <summary>
        /// 会计政策ID
        /// </summary>
        protected long AcctPolicyID
        {
            get
            {
                return this.View.Model.GetBaseDataID("FACCTPOLICYID");
            }
            private set
            {
                this.View.Model.SetValue("FACCTPOLICYID", value);
            }
        }
        /// <summary>
        /// 所有明细表单标识
        /// </summary>
        protected object BillTypes { get; set; }
        /// <summary>
        /// 是否从复制来的单据
        /// </summary>
        protected bool IsCopyBill { get; private set; }
        #endregion

        /// <summary>
        /// Checks the license for a view-only operation, using the form caption, before the base
        /// class opens the form.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            //只读方式
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // IsCopyBill is set in CopyData, and it stops this block from overwriting the values a
            // copied bill already carries.
            if ((this.View.OpenParameter.Status == OperationStatus.ADDNEW) && (!IsCopyBill))
            {
                // Without a parent view there are no custom parameters, so all three fields stay
                // as bound. The policy is read only when an organization was resolved, so a
                // missing organization also leaves the policy empty.
                if (this.View.ParentFormView == null) return;
                // 获取会计核算体系
                AcctgSystemID = this.View.ParentFormView.OpenParameter.GetCustomParameter("FAcctgSystemId", 0L);
                // 获取会计核算组织
                AcctgOrgID = this.View.ParentFormView.OpenParameter.GetCustomParameter("FAcctgOrgId", 0L);
                // 若单据上没有会计核算体系则取系统参数默认值
                if (AcctgSystemID == 0) AcctgSystemID = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
                // 若单据上没有会计核算组织则取当前组织
                if (AcctgOrgID == 0 && Context.IsStandardEdition()) AcctgOrgID = Context.CurrentOrganizationInfo.ID;
                //获取会计政策
                if (AcctgOrgID > 0) AcctPolicyID = this.View.ParentFormView.OpenParameter.GetCustomParameter("FacctgPolicId", 0L);
            }
        }
        public override void CopyData(CopyDataEventArgs e)
        {
            base.CopyData(e);
            // Marks the bill as copied so the defaults in BeforeBindData are skipped for it.
            IsCopyBill = true;
        }
        #region 基础资料过滤
        /// <summary>
        /// An empty filter from GetFilter cancels the lookup. This covers a missing prerequisite
        /// and the three divide fields, whose GetFilter branch opens its own dialog instead of a
        /// list.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string fieldKey = e.FieldKey.ToUpperInvariant();
            string filter = this.GetFilter(fieldKey, e.Row);
            if (string.IsNullOrEmpty(filter))
            {
                e.Cancel = true;
            }
            else
            {
                e.ListFilterParameter.Filter = filter;
            }
            //仓库字段 基础资料 不区分核算组织
            if (e.FieldKey.ToUpperInvariant() == "FSTOCKID")
            {
                ((ListShowParameter)e.DynamicFormShowParameter).IsIsolationOrg = false;
            }
            //物料多核算组织控制
            if (e.FieldKey.ToUpperInvariant() == "FMATERIALID")
            {
                // Material lookups pass the current accounting system and organization on to the
                // shared multi-organization handling.
                CommonBusinessUtils.UseMutiOrg(base.Context,this.AcctgSystemID, this.AcctgOrgID, e, e.FieldKey);
            }
        }
        /// <summary>
        /// Applies the same GetFilter rules when a base-data value is typed by number, so a missing
        /// prerequisite cancels the entry here as well.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string filter = this.GetFilter(e.BaseDataFieldKey.ToUpperInvariant(), e.Row);
            if (string.IsNullOrEmpty(filter))
            {
                e.Cancel = true;
                return;
            }
            else
            {
                e.Filter = filter;
            }
        }
        /// <summary>
        /// Returns a filter string for the field key. An empty string means "cancel", and the
        /// callers act on that; fields not named here get " 1 = 1" so they are not cancelled.
        /// Example: choosing FACCTPOLICYID with a system set but no organization shows the
        /// organization prompt and returns "".
        /// </summary>
        private string GetFilter(string key, int iRow)
        {
            StringBuilder filter = new StringBuilder();
            switch (key.ToUpperInvariant())
            {
                case "FACCTGSYSTEMID":
                    // The accounting system lookup has no prerequisite and is narrowed only by
                    // these two status columns.
                    filter.Append("  FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case "FACCTGORGID":
                    // The organization filter is built from the chosen accounting system, so one
                    // must be set first.
                    if (AcctgSystemID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN), MessageBoxType.Notice);
                    }
                    else
                    {
                        filter.Append(CommonBusinessUtils.GetAcctOrgFilter(base.Context,this.View, this.AcctgSystemID));
                    }
                    break;
                case "FACCTPOLICYID":
                    // The system is checked before the organization, so the user gets only one
                    // prompt, for the first missing value.
                    if (AcctgSystemID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN), MessageBoxType.Notice);
                    }
                    else if (AcctgOrgID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FIN), MessageBoxType.Notice);
                    }
                    else
                    {
                        filter.Append(CommonBusinessUtils.GetAcctpolicyFilter(this.AcctgSystemID, this.AcctgOrgID));
                    }
                    break;
                case "FMATERIALID":
                    // Materials can be picked only after a policy is chosen.
                    if (AcctPolicyID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN), MessageBoxType.Notice);
                    }
                    else
                    {
                        string materialFilter = CommonBusinessUtils.GetMaterialFilter();
                        filter.Append(materialFilter);
                        filter.AppendFormat("");
                    }
                    break;
                case "FDAYDIVIDE":
                case "FDAYSTAGNANTPERIOD":
                case "FINVENTORYAGEDIVIDE":
                    // These three fields are edited through a dialog, not a list, so this branch
                    // returns no filter and the caller cancels the lookup.
                    var entity = this.View.BusinessInfo.GetEntity("FEntity");
                    var dataObjects = this.View.Model.GetEntityDataObject(entity);
                    if(null!=dataObjects&&dataObjects.Count>0)
                    {
                        // The key column to inspect follows the dimension: "1" checks STOCKID, and
                        // "2", "4" or "5" check MATERIALID.
                        var fieldkey = Convert.ToString(this.View.Model.GetValue("FProvisionDime"));
                        string SaveFiledkey = string.Empty;
                        if (fieldkey == "1")
                        {
                            SaveFiledkey = "STOCKID";
                        }
                        else if (fieldkey == "2" || fieldkey == "4" || fieldkey == "5")
                        {
                            SaveFiledkey = "MATERIALID";
                        }
                        // If any entry row already has that key filled, the user must confirm,
                        // because a new division clears the entries. The dialog opens only on Yes.
                        if (dataObjects.Any(k => k[SaveFiledkey] != null))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("当期界面比率设置已存在数据，重新划分将被清空，是否继续？", "0034861000028560", SubSystemType.FIN),
                            MessageBoxOptions.YesNo, result =>
                            {
                                if (result == MessageBoxResult.Yes)
                                {
                                    this.ShowInventoryagedivideForm();
                                }
                            });
                            // Leaves the switch so the dialog is not opened a second time,
                            // unconfirmed, by the line after this block.
                            break;
                        }
                    }
                    // Reached when there are no entry rows or none has the key column filled, so
                    // the dialog opens without asking.
                    this.ShowInventoryagedivideForm();
                    break;
                default:
                    filter.Append(" 1 = 1");
                    break;
            }
            return filter.ToString();
        }
        #endregion

        /// <summary>
        /// Runs the dimension layout before the age-column layout; the age columns also depend on
        /// FProvisionDime.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.SetFiedsByProvisionDime();
            this.SetFiedsByInventoryAgeDivide();
        }
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FPROVISIONDIME":
                    this.SetFiedsByProvisionDime();
                    this.SetFiedsByInventoryAgeDivide();
                    break;
                // In a multi-organization, non-standard edition the organization belongs to the
                // chosen system, so it is cleared. Otherwise an empty organization falls back to
                // the current one.
                case "FACCTGSYSTEMID":
                    if (base.Context.IsMultiOrg && !base.Context.IsStandardEdition())
                    {
                        this.AcctgOrgID = 0;
                    }
                    else if (this.AcctgOrgID == 0)
                    {
                            this.AcctgOrgID = Context.CurrentOrganizationInfo.ID;
                    }
                    break;
                case "FACCTPOLICYID":
                    // The currency follows the policy only while the bill is being added or
                    // edited.
                    if (this.View.OpenParameter.Status == OperationStatus.ADDNEW || this.View.OpenParameter.Status == OperationStatus.EDIT)
                    {
                        this.SetCurrencyByPolicy();
                    }
                    break;
                // The source only matters for the whole-bill dimension, and
                // SetFiedsByProvisionDime reads it in that case.
                case "FNETREALIZABLESOURCE":
                    this.SetFiedsByProvisionDime();
                    break;
            }
        }
        /// <summary>
        /// First hides every dimension-dependent column, then shows the set for the current value.
        /// An unknown or empty dimension leaves all of them hidden.
        /// </summary>
        private void SetFiedsByProvisionDime()
        {
            var key = Convert.ToString(this.View.Model.GetValue("FProvisionDime"));
            //库龄与物料级
            this.View.StyleManager.SetVisible("FMATERIALID", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FMATERIALNAME", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FSTOCKID", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FSTOCKNAME", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FMATERIALMODEL", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FInventoryAgeDivide", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FDAYDIVIDE", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FDAYSTAGNANTPERIOD", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FPROVISIONRATE", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FRATE", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FNETREALIZABLESOURCE", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FUNITNETREALIZABLE", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FEXPIRE", "FProvisionDime", false);
            this.View.StyleManager.SetVisible("FSTOCKUSEORGID", "FProvisionDime", false);
            switch (key)
            {
                //仓库级
                case "1":
                    {
                        this.View.StyleManager.SetVisible("FSTOCKID", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FSTOCKNAME", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FInventoryAgeDivide", "FProvisionDime", true);
                        this.View.Model.SetValue("FProvisionMode", "1");
                        // The net-realizable source only applies to the whole-bill dimension, so
                        // it is cleared for the others.
                        this.View.Model.SetValue("FNETREALIZABLESOURCE", "");
                        break;
                    }
                //物料级
                case "2":
                    {
                        this.View.StyleManager.SetVisible("FMATERIALID", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FMATERIALNAME", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FInventoryAgeDivide", "FProvisionDime", true);
                        // Unlike cases "1", "4" and "5", the material case clears the source but
                        // leaves FProvisionMode unchanged.
                        this.View.Model.SetValue("FNETREALIZABLESOURCE", "");
                        break;
                    }
                //库龄天数
                case "4":
                    {
                        this.View.StyleManager.SetVisible("FMATERIALID", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FMATERIALNAME", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FMATERIALMODEL", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FDAYDIVIDE", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FEXPIRE", "FProvisionDime", true);
                        this.View.Model.SetValue("FProvisionMode", "1");
                        this.View.Model.SetValue("FNETREALIZABLESOURCE", "");
                        break;
                    }
                //滞销天数
                case "5":
                    {
                        this.View.StyleManager.SetVisible("FMATERIALID", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FMATERIALNAME", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FMATERIALMODEL", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FDAYSTAGNANTPERIOD", "FProvisionDime", true);
                        this.View.Model.SetValue("FProvisionMode", "1");
                        this.View.Model.SetValue("FNETREALIZABLESOURCE", "");
                        break;
                    }
                //整单
                case "3":
                    {
                        this.View.StyleManager.SetVisible("FMATERIALID", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FMATERIALNAME", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FMATERIALMODEL", "FProvisionDime", true);
                        this.View.StyleManager.SetVisible("FNETREALIZABLESOURCE", "FProvisionDime", true);
                        // The source picks the rate column: "1" shows FPROVISIONRATE, "2" or "4"
                        // shows FRATE, and "3" shows FUNITNETREALIZABLE and sets mode "3". Any
                        // other value leaves all three hidden and the mode unchanged.
                        string first = Convert.ToString(this.View.Model.GetValue("FNETREALIZABLESOURCE"));
                        switch (first)
                        {
                            case "1":
                                this.View.StyleManager.SetVisible("FPROVISIONRATE", "FProvisionDime", true);
                                this.View.StyleManager.SetVisible("FRATE", "FProvisionDime", false);
                                this.View.StyleManager.SetVisible("FUNITNETREALIZABLE", "FProvisionDime", false);
                                this.View.Model.SetValue("FProvisionMode", "1");
                                break;
                            case "4":
                            case "2":
                                this.View.StyleManager.SetVisible("FPROVISIONRATE", "FProvisionDime", false);
                                this.View.StyleManager.SetVisible("FRATE", "FProvisionDime", true);
                                this.View.StyleManager.SetVisible("FUNITNETREALIZABLE", "FProvisionDime", false);
                                this.View.Model.SetValue("FProvisionMode", "1");
                                break;
                            case "3":
                                this.View.StyleManager.SetVisible("FPROVISIONRATE", "FProvisionDime", false);
                                this.View.StyleManager.SetVisible("FRATE", "FProvisionDime", false);
                                this.View.StyleManager.SetVisible("FUNITNETREALIZABLE", "FProvisionDime", true);
                                // Only the unit net realizable source uses mode "3"; every other
                                // visible branch sets "1".
                                this.View.Model.SetValue("FProvisionMode", "3");
                                break;
                        }
                        //整单需要清空其他维度的数据
                        this.View.Model.SetValue("FInventoryAgeDivide", "");
                        this.View.Model.SetValue("FDAYDIVIDE", "");
                        this.View.Model.SetValue("FDAYSTAGNANTPERIOD", "");
                        break;
                    }
            }
        }
        /// <summary>
        /// 库龄划分
        /// </summary>
        private void SetFiedsByInventoryAgeDivide()
        {
            // Reads the division from the field that belongs to the dimension: "4" uses
            // FDAYDIVIDE, "5" uses FDAYSTAGNANTPERIOD, and anything else uses FInventoryAgeDivide.
            var fieldKey = Convert.ToString(this.View.Model.GetValue("FProvisionDime"));
            string key = "FInventoryAgeDivide";
            if (fieldKey == "4")
            {
                key = "FDAYDIVIDE";
            }
            if (fieldKey == "5")
            {
                key = "FDAYSTAGNANTPERIOD";
            }
            var value = Convert.ToString(this.View.Model.GetValue(key));
            //隐藏所有库龄列
            for (int i = 1; i <= 10; i++)
            {
                string name = "FAge" + i.ToString();
                // All ten age columns are hidden first, so a shorter division does not leave older
                // columns showing.
                View.StyleManager.SetVisible(name, "FInventoryAgeDivide", false);
            }
            // An empty division leaves every age column hidden.
            if (string.IsNullOrWhiteSpace(value)) return;
            //根据划分值设置列的可见性以及名称
            List<string> divides = value.Split(',').ToList();
            if (divides == null || divides.Count == 0) return;
            // The extra "0" adds the open-ended last bucket, so N values give N+1 columns, and
            // adding 0 leaves the running total unchanged.
            divides.Add("0");
            int ageValue = 0;
            // Entries are bucket widths and must be integer strings. Example: "30,60" gives
            // [30,60,0]. Then i=1 gives total 30 and "0-29天", i=2 gives total 90 and "30-89天", and
            // i=3 gives total 90 and "90天以上".
            for (int i = 1; i <= divides.Count; i++)
            {
                string name = "FAge" + i.ToString();
                View.StyleManager.SetVisible(name, "FInventoryAgeDivide", true);
                ageValue = ageValue + Convert.ToInt32(divides[i - 1]);
                string label = string.Empty;
                if (i == 1)
                {
                    label = string.Format(ResManager.LoadKDString("0-{0}天", "0034861000022614", SubSystemType.FIN), ageValue - 1);
                }
                else if (i == divides.Count)
                {
                    label = string.Format(ResManager.LoadKDString("{0}天以上", "0034861000022615", SubSystemType.FIN), ageValue);
                }
                else
                {
                    label = string.Format(ResManager.LoadKDString("{0}-{1}天", "0034861000022616", SubSystemType.FIN), ageValue - Convert.ToInt32(divides[i - 1]), ageValue - 1);
                }
                // Writes the computed range into the column's header text.
                this.View.GetControl(name).Text = label;
            }
        }
        /// <summary>
        /// 显示库龄设置界面
        /// </summary>
        private void ShowInventoryagedivideForm()
        {
            // The dimension picks which settings form opens and which field receives its result.
            // "4" and "5" have their own forms, and any other value uses the stock age settings
            // form.
            var fieldKey = Convert.ToString(this.View.Model.GetValue("FProvisionDime"));
            string formid = "HS_ProvisionStockAgeSettings";
            string fieldkey = "FINVENTORYAGEDIVIDE";
            if (fieldKey == "4")
            {
                formid = "HS_EXPIRATIONDAYS";
                fieldkey = "FDAYDIVIDE";
            }
            else if (fieldKey == "5")
            {
                formid = "HS_PROVISIONSTAGNANTPERIOD";
                fieldkey = "FDAYSTAGNANTPERIOD";
            }
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = formid;
            parameter.ParentPageId = this.View.PageId;
            parameter.OpenStyle.ShowType = ShowType.Default;
            var value = Convert.ToString(this.View.Model.GetValue(fieldkey));
            // Passes the current division under "STOCKAGE" so the dialog can start from it.
            parameter.CustomParams.Add("STOCKAGE", value);
            this.View.ShowForm(parameter, delegate (FormResult result)
            {
                // A null result leaves the bill unchanged. Otherwise the new division is stored,
                // and all FEntity rows are deleted because they were built on the old buckets. The
                // age columns are then relabelled from the new value.
                if (result.ReturnData != null)
                {
                    //合并参数
                    var data = Convert.ToString(result.ReturnData);
                    this.View.Model.SetValue(fieldkey, data);
                    this.View.Model.DeleteEntryData("FEntity");
                    this.SetFiedsByInventoryAgeDivide();
                }
            });
        }
        /// <summary>
        /// 当会计政策改变时，币别取会计政策本位币 
        /// </summary>
        private void SetCurrencyByPolicy()
        {
            // If the policy is cleared the currency keeps its value. A policy without a currency
            // sets 0.
            DynamicObject policy = this.View.Model.GetValue("FACCTPOLICYID") as DynamicObject;
            if (policy != null)
            {
                long currencyID = policy.GetValue<long>("CURRENCYID_Id", 0);
                this.View.Model.SetValue("FCURRENCYID", currencyID);
            }
        }
    }
}
