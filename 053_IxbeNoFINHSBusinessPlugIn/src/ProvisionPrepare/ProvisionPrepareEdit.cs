/*
 * An edit-form plug-in for inventory provision-preparation bills that fills in default header
 * values and restricts lookup lists. On new data not created by copy or bill generation,
 * SetDefaultValue picks the default accounting system, the main organization of the current
 * organization and its default policy, then SetDefaultCurrency derives the currency from that
 * policy. Before each F7 lookup, GetFilter first runs CheckDependField, which enforces the header
 * chain of system, then organization, then policy. GetFilter then builds the field's filter, and
 * an empty result cancels the lookup. After binding, a column caption is adjusted from the
 * FProvisionDime value.
 */
namespace IxbeNo.FIN.HS.Business.PlugIn.ProvisionPrepare
{
    #region 引用
    using System;
    using System.ComponentModel;

    using Kingdee.BOS;
    using Kingdee.BOS.Business.Bill;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.Bill;
    using Kingdee.BOS.Core.Bill.PlugIn;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Metadata.FieldElement;
    using Kingdee.BOS.Core.SqlBuilder;
    using Kingdee.BOS.VerificationHelper;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.ServiceHelper;
    using Kingdee.BOS.Util;

    using IxbeNo.BD.ServiceHelper;
    using IxbeNo.FIN.Core;
    using IxbeNo.FIN.ServiceHelper;
    using IxbeNo.FIN.HS.ServiceHelper;
    using IxbeNo.FIN.HS.Common.Core;
    using IxbeNo.FIN.HS.Common.BusinessEntity;
    using Kingdee.BOS.Resource;
    #endregion

    [Description("存货跌价准备维护表单插件")]
    public class ProvisionPrepareEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 核算组织
        /// </summary>
        protected long AcctOrgID
        {
            get
            {
                // These three header IDs are re-read from the model on each access. Callers treat
                // 0 as not yet chosen, so clearing a header field at once blocks the lookups that
                // depend on it.
                return Convert.ToInt64(this.Model.GetBaseDataID("FAcctOrgID"));
            }
        }

        /// <summary>
        /// 核算体系
        /// </summary>
        protected long AcctSysID
        {
            get
            {
                return Convert.ToInt64(this.Model.GetBaseDataID("FACCTGSYSTEMID"));
            }
        }

        /// <summary>
        /// 会计政策
        /// </summary>
        protected long AcctPolicyID
        {
            get
            {
                return Convert.ToInt64(this.Model.GetBaseDataID("FACCTPOLICYID"));
            }
        }

        /// <summary>
        /// 创建新数据后，设置缺省值
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Copied or generated bills already carry header values, so defaults are applied only
            // to plain new bills and never overwrite inherited data.
            if (this.View.OpenParameter.CreateFrom != CreateFrom.Copy && this.View.OpenParameter.CreateFrom != CreateFrom.CreateBill && this.View.OpenParameter.CreateFrom != CreateFrom.CreateMulitBill) // 不是复制创建或生单创建时，设置缺省值。
            {
                SetDefaultValue();
            }
        }

        /// <summary>
        /// 数据绑定后，处理需要前端可见的内容
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Only the values 4 and 5 change the FSTOCKAGESECTIONNAME caption, each to its own
            // localized text. An empty value or any other number leaves the caption as designed.
            if (!((IDynamicFormModel)this.View.Model).GetValue("FProvisionDime").IsNullOrEmptyOrWhiteSpace() && Convert.ToInt32(((IDynamicFormModel)this.View.Model).GetValue("FProvisionDime")) == 4)
            {
                ((IDynamicFormView)this.View).GetControl("FSTOCKAGESECTIONNAME").Text = ResManager.LoadKDString("到期天数", "0034861000028559", SubSystemType.FIN, new object[0]);
            }
            if (!((IDynamicFormModel)this.View.Model).GetValue("FProvisionDime").IsNullOrEmptyOrWhiteSpace() && Convert.ToInt32(((IDynamicFormModel)this.View.Model).GetValue("FProvisionDime")) == 5)
            {
                ((IDynamicFormView)this.View).GetControl("FSTOCKAGESECTIONNAME").Text = ResManager.LoadKDString("呆滞期天数", "0034861030051614", SubSystemType.FIN, new object[0]);
            }
        }

        /// <summary>
        /// F7选择之前，获取选择控件的过滤条件，拼单后，传值到ListFilterParameter中，作为F7界面的过滤条件
        /// </summary>
        /// <param name="e">e</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // Upper-casing makes the key match the uppercase cases in GetFilter whatever the field
            // key's casing, so "FLotId" becomes "FLOTID".
            string filter = this.GetFilter(e.FieldKey.ToUpperInvariant(), e.Row);
            // An empty filter means a required header field or the row's material is still
            // missing, so the lookup is cancelled rather than opened unfiltered.
            if (string.IsNullOrEmpty(filter))
            {
                e.Cancel = true;
                return;
            }

            // A non-empty filter replaces the list filter, so the lookup only shows rows matching
            // it.
            e.ListFilterParameter.Filter = filter;
        }
        #region 方法
        /// <summary>
        /// 设置缺省值
        /// </summary>
        protected void SetDefaultValue()
        {
            long accSysID = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            // The default organization is the main organization of the user's current
            // organization, not the current organization itself.
            long defaultAcctOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.View.Context.CurrentOrganizationInfo.ID);
            // The accounting-organization filter for the default system is narrowed to the single
            // default organization. A non-empty result confirms that this organization is a valid
            // accounting organization under that system.
            QueryBuilderParemeter paramter = new QueryBuilderParemeter
            {
                FormId = "ORG_Organizations",
                SelectItems = SelectorItemInfo.CreateItems("FORGID"),
                FilterClauseWihtKey = CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, accSysID) + string.Format(" and FOrgID = {0}", defaultAcctOrgID),
            };
            DynamicObjectCollection objCol = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramter);
            // Defaults are only written when the system and organization IDs are non-zero and the
            // organization query returned at least one row. Otherwise the header stays empty for
            // the user to fill in.
            if ((accSysID != 0) && (defaultAcctOrgID != 0) && (objCol != null && objCol.Count > 0)) // 默认核算体系，核算组织都存在时才会设置缺省值
            { // 存货核算系统参数：存货核算参数一->核算参数设置->启用会计政策->启用了会计政策的核算组织
                long accPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, defaultAcctOrgID, accSysID); // 默认会计政策
                // If no default policy exists for the organization and system, none of the three
                // header fields is set, so the header is never left half-filled.
                if (accPolicyID != 0)
                {
                    // System, organization and policy must be stored before SetDefaultCurrency
                    // runs, because it reads them back through the AcctOrgID, AcctSysID and
                    // AcctPolicyID properties.
                    this.View.Model.SetValue("FACCTGSYSTEMID", accSysID);
                    this.View.Model.SetValue("FAcctOrgID", defaultAcctOrgID);
                    this.View.Model.SetValue("FACCTPOLICYID", accPolicyID);
                    this.SetDefaultCurrency();
                }
            }
        }

        /// <summary>
        /// 设置缺省可统计币别
        /// </summary>
        private void SetDefaultCurrency()
        {
            if (AcctOrgID != 0 && AcctSysID != 0)
            {
                // The currency is taken from the policy already in the model. For example, a
                // policy ID of 0 is still passed through to the service.
                long currencyID = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, AcctPolicyID); 
                this.Model.SetValue("FCurrencyID", currencyID);
            }
        }


        /// <summary>
        /// 获取条件过滤
        /// </summary>
        /// <param name="key">控件名</param>
        private string GetFilter(string key, int iRow)
        {
            string filterString = string.Empty;
            // CheckDependField has already shown the user a notice when it fails, so returning the
            // empty string here only cancels the lookup.
            if (!CheckDependField(key))
            {
                return filterString;
            }

            switch (key)
            {
                case "FACCTGSYSTEMID":
                    // Accounting systems have no prerequisite. Only audited and enabled ones are
                    // listed.
                    return "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' "; // 核算体系数据状态是已审核，禁用状态是已启用
                case "FACCTORGID":
                    return CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, AcctSysID);
                case "FMATERIALID":
                    return CommonBusinessUtils.GetMaterialFilter(this.Context, AcctSysID, AcctOrgID);
                case "FSTOCKID":
                    return CommonBusinessUtils.GetStockFilter(AcctSysID, AcctOrgID, 0, 0);
                case "FACCTPOLICYID":
                    return CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, AcctSysID, AcctOrgID);
                case "FLOTID":
                    // Lot lookups are row-level, so the stock organization and material come from
                    // the entry row being edited rather than from the header.
                    var stockOrgID = ((IDynamicFormModel)this.View.Model).GetBaseDataID("FSTOCKORGID", iRow);
                    var material = ((IDynamicFormModel)this.View.Model).GetValue("FMATERIALID", iRow) as DynamicObject;
                    if (material == null)
                    {
                        return filterString;
                    }
                    // The filter uses the material's master ID from the "MSTERID" property, not
                    // the row's own material ID.
                    var masterID = Convert.ToInt32(material["MSTERID"]);
                    return string.Format(" FBizType = '1' and FMATERIALID = {0} and FUSEORGID = {1} ", masterID, stockOrgID);
                default:
                    // Any key not listed, for example "FCURRENCYID", gets "1=1", which opens the
                    // lookup without restriction once the header checks pass.
                    filterString = "1=1";
                    break;
            }

            return filterString;
        }


        /// <summary>
        /// 检查依附字段是否输入
        /// </summary>
        /// <param name="key">控件名</param>
        /// <returns>true 输入</returns>
        private bool CheckDependField(string key)
        {
            // The checks follow the header chain. For example, FACCTORGID needs only the system,
            // FACCTPOLICYID needs the system and organization, and every other key except
            // FACCTGSYSTEMID needs all three.
            if (key != "FACCTGSYSTEMID")
            {
                if (AcctSysID == 0)
                {
                    ((IDynamicFormView)this.View).ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    // The checks stop at the first missing field, so the user sees one notice at a
                    // time, starting with the system.
                    return false;
                }

                if (key != "FACCTORGID" && AcctOrgID == 0)
                {
                    ((IDynamicFormView)this.View).ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return false;
                }

                if (key != "FACCTORGID" && key != "FACCTPOLICYID" && AcctPolicyID == 0)
                {
                    ((IDynamicFormView)this.View).ShowMessage(ResManager.LoadKDString("请先选择会计政策！", "003043000000394", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return false;
                }

            }

            return true;
        }
        #endregion
    }
}
