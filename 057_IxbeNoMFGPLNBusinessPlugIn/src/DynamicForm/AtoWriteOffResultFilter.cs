/*
 * Filter screen for the ATO material write-off detail query. It keeps two fields in step: the MRP
 * calculation bill number the user sees and the compute id the report needs. On load it fills both
 * from the latest MRP result when no bill number is set. It recomputes the id whenever the bill
 * number changes and replaces the standard bill-number lookup with its own list of MRP calculation
 * bills. The material lookup is narrowed to materials whose manufacturing policy is flagged as
 * ATO.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// ATO物料冲销明细查询过滤界面插件
    /// </summary>
    [Description("ATO物料冲销明细查询过滤界面插件")]
    public class AtoWriteOffResultFilter : AbstractCommonFilterPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Registers SetComputeId to run after FMrpBillNo's value is set on the header, so a
            // new bill number refreshes FComputeId.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterSetValue, new Action<BOSActionExecuteContext>(this.SetComputeId), new string[]
            {
                "FMrpBillNo"
            });
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string mrpBillNo = MFGBillUtil.GetValue<string>(this.Model, "FMrpBillNo", -1, string.Empty, null);
            if (string.IsNullOrWhiteSpace(mrpBillNo))
            {
                // The pairs map a compute id (key) to a bill number (value); only the first pair
                // is used.
                Dictionary<string, string> latestMrpResultId = MrpComputeServiceHelper.GetLatestMrpResultId(this.View.Context);
                if (!ListUtils.IsEmpty<KeyValuePair<string, string>>(latestMrpResultId))
                {
                    KeyValuePair<string, string> kvPair = latestMrpResultId.FirstOrDefault<KeyValuePair<string, string>>();
                    // The bill number comes from the value; the key is then written directly as
                    // the compute id.
                    this.Model.SetValue("FMrpBillNo", kvPair.Value);
                    this.Model.SetValue("FComputeId", kvPair.Key);
                }
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FMaterialIds":
                    // Joined with AND to any existing filter, so material choices are limited to
                    // ATO manufacturing policies.
                    e.ListFilterParameter.Filter = string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter) ? " FMFGPOLICYID IN (select FID from T_PLN_MANUFACTUREPOLICY WHERE FISATO='1')" : "(" + e.ListFilterParameter.Filter + ") AND FMFGPOLICYID IN (select FID from T_PLN_MANUFACTUREPOLICY WHERE FISATO='1')";
                    break;
                case "FMrpBillNo":
                    // Cancels the built-in lookup and opens the custom MRP bill list instead.
                    e.Cancel = true;
                    this.ShowMrpBilllist();
                    break;
                default: break;
            }
        }

        public void SetComputeId(BOSActionExecuteContext bosActionContext)
        {
            // An empty bill number leaves computeId as an empty string, which clears FComputeId
            // rather than keeping a stale id.
            string computeId = string.Empty;
            string mrpBillNo = MFGBillUtil.GetValue<string>(this.Model, "FMrpBillNo", -1, null, null);
            if (!string.IsNullOrWhiteSpace(mrpBillNo))
            {
                computeId = MrpComputeServiceHelper.GetMrpComputeIdByBillNo(this.View.Context, mrpBillNo);
            }
            this.Model.SetValue("FComputeId", computeId);
        }

        private void ShowMrpBilllist()
        {
            string mrpBillFilter = this.GetMrpBillFilter();
            // Single-select lookup list of MRP calculation bills, with organization isolation off,
            // checked against the given permission item.
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = "PLN_MRPCALCBILL";
            listShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            if (!string.IsNullOrWhiteSpace(mrpBillFilter))
            {
                listShowParameter.ListFilterParameter.Filter = mrpBillFilter;
            }
            listShowParameter.ListType = 3;
            listShowParameter.IsShowApproved = false;
            listShowParameter.IsShowUsed = false;
            listShowParameter.MultiSelect = false;
            listShowParameter.IsLookUp = true;
            listShowParameter.IsIsolationOrg = false;
            listShowParameter.IsShowQuickFilter = true;
            listShowParameter.IsShowFilter = false;
            listShowParameter.ParentPageId = this.View.PageId;
            this.View.ShowForm(listShowParameter, delegate (FormResult formResult)
            {
                object returnData = formResult.ReturnData;
                // If the list returns anything other than selected rows, or no row, both fields
                // stay unchanged.
                if (returnData is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection listSelectedRowCollection = returnData as ListSelectedRowCollection;
                    ListSelectedRow listSelectedRow = listSelectedRowCollection.FirstOrDefault<ListSelectedRow>();
                    if (listSelectedRow != null)
                    {
                        this.Model.SetValue("FMrpBillNo", listSelectedRow.BillNo);
                        this.Model.SetValue("FComputeId", listSelectedRow.PrimaryKeyValue);
                    }
                }
            });
        }

        private string GetMrpBillFilter()
        {
            string result = string.Empty;
            // 3.ToString("D") yields "3", so this part reads " FStatus = '3' AND FPlanSchemaId >0
            // AND FIsSimCal='0' ".
            result = string.Format(" {0} = '{1}' AND {2} >0 AND FIsSimCal='0' ", "FStatus", 3.ToString("D"), "FPlanSchemaId");
            // The bill's plan scheme must also have an MRP option row whose ATO scheme id is above
            // 0.
            result = string.Format("{0} AND EXISTS (SELECT 1 FROM T_PLN_MRPOPTION A INNER JOIN T_PLN_MRPOTHEROPTION B ON A.FID=B.FID WHERE A.FID=FPlanSchemaId AND B.FATOSCHEMEID>0) ", result);
            return result;
        }
    }
}
