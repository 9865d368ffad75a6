/*
 * Shows a grid of bill check results handed in by the opening form and, on a row's operation cell,
 * opens the form named by the FORMID parameter in a new main tab, pre-filtered for that row.
 * AfterBindData reads the accounting system, organization, policy, year, period and target form id
 * into properties and fills FEntity from the BILLRESULT collection. EntryButtonCellClick passes
 * the row's bill form id and filter text to OpenDynamicForm. OpenDynamicForm loads the default
 * filter scheme through GetDefaulSchemeData, which relies on the provider that OnInitializeService
 * stores. It then fills context fields through OpenFormFitler and overlays the row's key/value
 * pairs.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Business.PlugIn.Model;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    /// <summary>
    /// 成本工作台单据检测结果动态表单插件
    /// </summary>
    [Description("成本工作台单据检测结果")]
    public class WorkbenchBillResultEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 初始化服务来逐级调用子表单查看功能的需求，在窗体对象本身实例化后，尽早用其构造ServiceProvider用来传递给子窗体进行进行子窗体对象的创建
        /// </summary>
        private IResourceServiceProvider serviceProvider;

        /// <summary>
        /// Context values read from the opener in AfterBindData (0 until then, or when a parameter
        /// is missing). They are forwarded to the opened form and written into its filter.
        /// </summary>
        protected long AcctgSysId { get; set; }
        protected long AcctgOrgId { get; set; }
        protected long AcctPolicyId { get; set; }
        protected int Year { get; set; }
        protected int Period { get; set; }
        /// <summary>
        /// Target form to open. It also selects the filter form id and which filter fields
        /// OpenFormFitler sets.
        /// </summary>
        protected string FormId { get; set; }


        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // If the parameter is absent or not a DynamicObjectCollection, the cast gives null and
            // no rows are built.
            DynamicObjectCollection BillResult = View.OpenParameter.GetCustomParameter("BILLRESULT") as DynamicObjectCollection;
            AcctgSysId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("acctSystemID"));
            AcctgOrgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("finOrgID"));
            AcctPolicyId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("acctPolicyId"));
            Year = Convert.ToInt32(View.OpenParameter.GetCustomParameter("year"));
            Period = Convert.ToInt32(View.OpenParameter.GetCustomParameter("Period"));
            FormId = Convert.ToString(View.OpenParameter.GetCustomParameter("FORMID"));

            if (BillResult != null && BillResult.Count > 0)
            {
                // iRow is the index of the row just created. It matches the new row only while
                // FEntity held no rows before the loop.
                int iRow = 0;
                View.Model.BeginIniti();
                foreach (DynamicObject item in BillResult)
                {
                    View.Model.CreateNewEntryRow("FEntity");
                    string formid = Convert.ToString(item["BillFormId"]);
                    // Only the part before the first '&' is kept, so "ABC&1" becomes "ABC" and an
                    // id without '&' stays whole; a null value becomes an empty string through
                    // Convert.ToString.
                    int index = formid.IndexOf("&");
                    if (index > -1)
                        formid = formid.Substring(0, index);
                    // EntryButtonCellClick later reads this field back as a DynamicObject and
                    // takes its "Id", so the id set here must resolve to a referenced form.
                    Model.SetValue("FBillFormId", formid, iRow);
                    Model.SetValue("FBillResult", item["BillResult"], iRow);
                    // Every row gets the same localized label in the operation cell, which is the
                    // cell EntryButtonCellClick reacts to.
                    Model.SetValue("FOperation", ResManager.LoadKDString("查看", "0034861000023297", SubSystemType.FIN), iRow);
                    // Row filter text in the form "key&value;key&value", split apart in
                    // OpenDynamicForm.
                    Model.SetValue("FBillFilter", item["BILLFILTER"], iRow);
                    iRow++;
                }
                View.Model.EndIniti();

                View.UpdateView("FEntity");
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Keys are compared in upper case. Only a click on the operation cell of an existing
            // row (Row >= 0) opens a form.
            if (e.EntryKey == "FENTITY" && "FOPERATION" == e.FieldKey && e.Row >= 0)
            {
                DynamicObject billform = View.Model.GetValue("FBillFormId", e.Row) as DynamicObject;

                OpenDynamicForm(Convert.ToString(billform["Id"]), View.Model.GetValue<string>("FBillFilter", e.Row));
            }
        }

        /// <summary>
        /// 显示动态表单
        /// </summary>
        private void OpenDynamicForm(string billFormId, string billFilter)
        {
            //组织参数
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            // The form opened is always the opener-supplied FormId, not the row's bill form. The
            // row's bill form only enters the filter, and only for HS_OutSrcInStockCal.
            showParam.FormId = FormId;
            showParam.ParentPageId = "MainPageId";
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            showParam.CustomComplexParams.Add("acctSystemID", AcctgSysId);
            showParam.CustomComplexParams.Add("finOrgID", AcctgOrgId);
            showParam.CustomComplexParams.Add("acctPolicyId", AcctPolicyId);
            showParam.CustomComplexParams.Add("isFromWorkbench", true);
            // When the target form has no default scheme, filterParam is null and the form opens
            // with only the context parameters, without any filter.
            FilterParameter filterParam = GetDefaulSchemeData(FormId, GetFormFilterId(FormId));
            if (filterParam != null)
            {
                // Context values are written first so that the row's pairs below can override the
                // same keys.
                OpenFormFitler(billFormId, showParam, filterParam);
                if (!string.IsNullOrWhiteSpace(billFilter))
                {
                    // Example: "Key1&A;Key2&B" sets CustomFilter["Key1"] = "A" and
                    // CustomFilter["Key2"] = "B". Keys that the filter object's type lacks are
                    // skipped.
                    string[] strFilter = billFilter.Split(';');
                    foreach (string item in strFilter)
                    {
                        string[] strfilter = item.Split('&');
                        if (filterParam.CustomFilter.DynamicObjectType.Properties.ContainsKey(strfilter[0]))
                        {
                            filterParam.CustomFilter[strfilter[0]] = strfilter[1];
                        }
                    }
                }
                showParam.CustomComplexParams.Add("filterParam", filterParam);
            }

            View.ShowForm(showParam);
        }

        /// <summary>
        /// 获取动态表单的过滤FormId
        /// </summary>
        /// <returns></returns>
        private string GetFormFilterId(string formId)
        {
            // Form ids not listed here give an empty filter form id.
            string filterformId = string.Empty;
            switch (formId)
            {
                case "HS_INSTOCKESTIMATE":
                    filterformId = "HS_INSTOCKESTIMATE_FILTER";
                    break;
                case "HS_OutSrcInStockCal":
                    filterformId = "HS_OutSrcInStockCalFilter";
                    break;
                case "HS_OTHERSTOCKCALLIST":
                    filterformId = "HS_OTHERSTOCKCALFILTER";
                    break;
                default:
                    break;
            }
            return filterformId;
        }

        /// <summary>
        /// Switches on the FormId property, while the formId parameter carries the clicked row's
        /// bill form id. The policy field is named FACCTPOLICYID_Id only for HS_OTHERSTOCKCALLIST.
        /// </summary>
        private void OpenFormFitler(string formId, DynamicFormShowParameter param, FilterParameter filterParam)
        {
            var filterObj = filterParam.CustomFilter;
            switch (FormId)
            {
                case "HS_INSTOCKESTIMATE":
                    filterObj["ACCTGSYSTEMID_Id"] = AcctgSysId;
                    filterObj["ACCTGORGID_Id"] = AcctgOrgId;
                    filterObj["ACCTPOLICYID_Id"] = AcctPolicyId;
                    filterObj["Year"] = Year;
                    filterObj["Period"] = Period;
                    break;
                case "HS_OutSrcInStockCal":
                    filterObj["ACCTGSYSTEMID_Id"] = AcctgSysId;
                    filterObj["ACCTGORGID_Id"] = AcctgOrgId;
                    filterObj["ACCTPOLICYID_Id"] = AcctPolicyId;
                    filterObj["Year"] = Year;
                    filterObj["Period"] = Period;
                    // Single quotes are doubled so the id stays one SQL string literal; for
                    // example O'X becomes 'O''X', and a null id gives ''. Any existing
                    // FilterString is replaced.
                    filterParam.FilterString = $" FBillFormId = '{formId?.Replace("'", "''")}' ";
                    break;
                case "HS_OTHERSTOCKCALLIST":
                    filterObj["ACCTGSYSTEMID_Id"] = AcctgSysId;
                    filterObj["ACCTGORGID_Id"] = AcctgOrgId;
                    filterObj["FACCTPOLICYID_Id"] = AcctPolicyId;
                    filterObj["Year"] = Year;
                    filterObj["Period"] = Period;
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// 获取动态表单对应的默认方案数据
        /// </summary>
        /// <param name="billFormId">动态表单的Id</param>
        /// <param name="billFormFilterId">动态表单方案FormId</param>
        /// <returns></returns>
        private FilterParameter GetDefaulSchemeData(string billFormId, string billFormFilterId)
        {
            // Without a default scheme id nothing else is loaded and the caller skips the filter.
            string strSchemeId = BaseFunction.GetDefaultSchemeId(Context, billFormId);
            if (string.IsNullOrWhiteSpace(strSchemeId))
            {
                return null;
            }
            FormMetadata formMeta = MetaDataServiceHelper.Load(Context, billFormFilterId, true) as FormMetadata;
            CommonFilterModel fitlerModel = new CommonFilterModel {
                FormId = billFormId
            };
            // Uses the provider stored by OnInitializeService, so that event must have run before
            // this call; the filter model is registered before SetContext receives the provider.
            serviceProvider.Add(typeof(ICommonFilterModelService), fitlerModel);
            fitlerModel.SetContext(Context, formMeta.BusinessInfo, serviceProvider);
            fitlerModel.InitalFilterModel(formMeta);
            return BaseFunction.GetSchemeFilter(fitlerModel, strSchemeId);
        }



        public override void OnInitializeService(InitializeServiceEventArgs e)
        {
            base.OnInitializeService(e);
            // Kept for GetDefaulSchemeData, which registers the filter model service in it.
            serviceProvider = e.ServiceProvider;
        }


    
    }
}
