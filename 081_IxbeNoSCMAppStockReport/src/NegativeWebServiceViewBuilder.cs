/*
 * Builds and loads a stock move-report view on the server, with no browser page behind it, for the
 * negative-stock warning form. CreateMoveReportView copies the caller's organisations, dates and
 * flags into the show parameter's custom params. It then runs the form metadata service against a
 * new session manager and reads the open parameter back from that session by page id. Next it
 * initializes a MoveReportWarnWebService with a provider of view, model, filter model and service
 * instances, and calls LoadData. LoadData initializes the model, applies the filter, fires the
 * load event, fetches the list data and then sets up the grid.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Web.DynamicForm;
using Kingdee.BOS.Web.Report;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Report view that carries a filter scheme id and an optional custom filter, and loads its
    /// data as soon as it is initialized.
    /// </summary>
    public class MoveReportWarnWebService : MoveReportView
    {
        public MoveReportWarnWebService(string schemmeId, DynamicObject customFilter)
        {
            this.schemmeId = schemmeId;
            this.customFilter = customFilter;
        }
        public override void LoadData()
        {
            // The service name is set before the model is initialized, so the parameter setup and
            // the data fetch below run with it already in place.
            serviceName = FormConst.FORM_MOVEREPORTSERVICE;
            base.Model.BeginIniti();
            InitializeParameterObject();
            // New data is created only when initializing the parameters left the model without a
            // data object.
            if (base.Model.DataObject == null)
            {
                base.Model.CreateNewData();
            }
            base.Model.EndIniti();
            ShowFilter();
            InitListGridControl();
        }
        protected void ShowFilter()
        {
            // Reads the filter parameter from the filter model's current state; a non-null
            // customFilter replaces only its CustomFilter part.
            FilterParameter filterParameter = FilterModel.GetFilterParameter();
            if (customFilter != null)
            {
                filterParameter.CustomFilter = customFilter;
            }
            // Resets StartRow to 0 so the list fetch starts from the first row.
            base.Model.StartRow = 0;
            base.Model.FilterParameter = filterParameter;
            // OnLoad fires before GetListData, so plug-ins see the load event before any rows are
            // fetched.
            base.EventsProxy.FireOnLoad();
            GetListData();
        }
        private FilterParameter GetNextEntrySchemeFilter()
        {
            List<FilterScheme> schemeList = FilterModel.GetSchemeList();
            // All is also true for an empty list, so having no schemes throws just like an unknown
            // id.
            if (schemeList.All((FilterScheme o) => o.Id != schemmeId))
            {
                throw new KDException("###", ResManager.LoadKDString("指定方案不可用", "002426000004405", (SubSystemType)2, new object[0]));
            }
            // After the check the scheme is loaded into FilterModel, and its filter parameter is
            // returned.
            FilterModel.Load(schemmeId);
            return FilterModel.GetFilterParameter();
        }
        private string schemmeId;
        private DynamicObject customFilter;
    }


    public class NegativeWebServiceViewBuilder
    {
        private const string SrcBillFormId = "StockNegativeWarmBGService";
        private const string FormId = "STK_StockNegativeRpt";
        public IDynamicFormView CreateMoveReportView(Context ctx, NegativeRptCustomParam negativeRptCustomParam)
        {
            MoveReportShowParameter moveReportShowParameter = new MoveReportShowParameter();
            moveReportShowParameter.FormId = FormId;
            moveReportShowParameter.PageId = Guid.NewGuid().ToString();
            moveReportShowParameter.ParentPageId = SrcBillFormId;
            ICommonService commonService = ServiceFactory.GetCommonService(ctx);
            string defaultSchemeByFID = commonService.GetDefaultSchemeByFID(ctx, FormId);
            moveReportShowParameter.CustomParams.Add("filterschemeid", defaultSchemeByFID);
            moveReportShowParameter.CustomParams.Add("DefaultSelectSchemeID", defaultSchemeByFID);
            moveReportShowParameter.CustomParams.Add("SrcBillFormId", SrcBillFormId);
            // Organisation ids are comma-joined, for example ids 100 and 200 become "100,200".
            moveReportShowParameter.CustomParams.Add("OrgId", string.Join<long>(",", negativeRptCustomParam.StockOrgId));
            // ToShortDateString formats with the current culture, so the text of these dates
            // depends on the thread's culture.
            moveReportShowParameter.CustomParams.Add("BeginDate", negativeRptCustomParam.StartDate.ToShortDateString());
            moveReportShowParameter.CustomParams.Add("EndDate", negativeRptCustomParam.EndDate.ToShortDateString());
            moveReportShowParameter.CustomParams.Add("NegativeWarnId", negativeRptCustomParam.NegativeWarnId);
            moveReportShowParameter.CustomParams.Add("ScheduleId", negativeRptCustomParam.ScheduleId);
            moveReportShowParameter.CustomParams.Add("FilterString", negativeRptCustomParam.FilterString);
            moveReportShowParameter.CustomParams.Add("DateOrderType", negativeRptCustomParam.DateOrderType);
            moveReportShowParameter.CustomParams.Add("ShowForbidMaterial", negativeRptCustomParam.ShowForbidMaterial);
            moveReportShowParameter.CustomParams.Add("SplitPageByOrg", negativeRptCustomParam.SplitPageByOrg);
            moveReportShowParameter.CustomParams.Add("SplitPageByOwner", negativeRptCustomParam.SplitPageByOwner);
            JSONObject jsonParams = moveReportShowParameter.CreateWebParams();
            DynamicFormMetaDataService dynamicFormMetaDataService = new DynamicFormMetaDataService();
            var sessionManager = new Kingdee.BOS.Web.Core.SessionManager();
            dynamicFormMetaDataService.SetContext(sessionManager, ctx);
            FormMetadata formMetadata = Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(ctx, FormId);
            dynamicFormMetaDataService.FormMetaData = formMetadata;
            dynamicFormMetaDataService.GetDynamicFormConfig(jsonParams);
            DynamicFormOpenParameter dynamicFormOpenParameter = sessionManager.Get<DynamicFormOpenParameter>(moveReportShowParameter.PageId, FormConst.OPEN_PARAM);
            // Puts the session manager into the open parameter so the view can reach it after
            // initialization.
            dynamicFormOpenParameter.SetCustomParameter("SessionManager", sessionManager);
            // Passes scheme id "0" and a null custom filter, so ShowFilter keeps the filter
            // parameter exactly as the filter model holds it.
            MoveReportWarnWebService moveReportWarnWebService = new MoveReportWarnWebService("0", null);
            IResourceServiceProvider moveReportServiceProvider = GetMoveReportServiceProvider();
            // Initialize must run before LoadData, which uses the model, the filter model and the
            // event proxy that this call provides.
            moveReportWarnWebService.Initialize(dynamicFormOpenParameter, moveReportServiceProvider);
            moveReportWarnWebService.LoadData();
            return moveReportWarnWebService;
        }
        /// <summary>
        /// Maps each service interface the report view asks for to a concrete instance.
        /// </summary>
        private IResourceServiceProvider GetMoveReportServiceProvider()
        {
            ForgaldeRoProvider forgaldeRoProvider = new ForgaldeRoProvider();
            // Registers a separate plain MoveReportView for IDynamicFormView, which is not the
            // MoveReportWarnWebService instance being built.
            forgaldeRoProvider.Add(typeof(IDynamicFormView), CreateMoveReportView());
            forgaldeRoProvider.Add(typeof(DynamicFormViewPlugInProxy), new SysReportViewPlugInProxy());
            forgaldeRoProvider.Add(typeof(DynamicFormModelPlugInProxy), new SysReportModelPlugInProxy());
            forgaldeRoProvider.Add(typeof(IDynamicFormModelService), GetMoveReportModel());
            forgaldeRoProvider.Add(typeof(ISysReportFilterModelService), GetMoveReportFilterModel());
            // Types are resolved from assembly-qualified names at runtime and built with
            // Activator, which needs a public parameterless constructor.
            Type type = Kingdee.BOS.TypesContainer.GetOrRegister("Kingdee.BOS.Business.DynamicForm.DefaultValue.DefaultValueCalculator,Kingdee.BOS.Business.DynamicForm");
            forgaldeRoProvider.Add(typeof(IDefaultValueCalculator), Activator.CreateInstance(type));
            type = Kingdee.BOS.TypesContainer.GetOrRegister("Kingdee.BOS.Business.DynamicForm.DBModel.DBModelService,Kingdee.BOS.Business.DynamicForm");
            forgaldeRoProvider.Add(typeof(IDBModelService), Activator.CreateInstance(type));
            return forgaldeRoProvider;
        }
        private IDynamicFormView CreateMoveReportView()
        {
            // The view, the model and the filter model below are each built the same way, by
            // runtime type name.
            Type type = Kingdee.BOS.TypesContainer.GetOrRegister("Kingdee.BOS.Web.Report.MoveReportView,Kingdee.BOS.Web");
            return (IDynamicFormView)Activator.CreateInstance(type);
        }
        private IDynamicFormModelService GetMoveReportModel()
        {
            Type type = Kingdee.BOS.TypesContainer.GetOrRegister("Kingdee.BOS.Model.Report.MoveReportModel,Kingdee.BOS.Model");
            return (IDynamicFormModelService)Activator.CreateInstance(type);
        }
        private ISysReportFilterModelService GetMoveReportFilterModel()
        {
            Type type = Kingdee.BOS.TypesContainer.GetOrRegister("Kingdee.BOS.Model.ReportFilter.SysReportFilterModel,Kingdee.BOS.Model");
            return (ISysReportFilterModelService)Activator.CreateInstance(type);
        }
    }
}
