// Kingdee.BOS.Web (own logic, written from its callers: 081 MoveReportWarnWebService / NegativeWebServiceViewBuilder,
// 072 SysReportNoteDataProvider): the server-side view of a movement report page. Its model (IMoveReportModel) steps
// through the report's condition list; the filter model (ISysReportFilterModelService from the provider) gives the
// filter scheme the report is queried with; the user parameters of the report are its parameter object.
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Web.DynamicForm;

namespace Kingdee.BOS.Web.Report
{
    public class MoveReportView : DynamicWebFormView, IMoveReportView
    {
        /// <summary>The service the report page runs under (the open parameter's ServiceName).</summary>
        protected string serviceName = FormConst.FORM_MOVEREPORTSERVICE;

        private ISysReportFilterModelService filterModel;

        public new IMoveReportModel Model { get { return (IMoveReportModel)base.Model; } }

        /// <summary>The report's filter model (from the provider), set up on first use with the report's filter form and
        /// the scheme named by the open parameter ("filterschemeid"), else the default scheme.</summary>
        protected ISysReportFilterModelService FilterModel
        {
            get
            {
                if (this.filterModel == null)
                {
                    this.filterModel = this.GetService<ISysReportFilterModelService>();
                    if (this.filterModel != null)
                    {
                        this.InitFilterModel(this.filterModel);
                    }
                }
                return this.filterModel;
            }
        }

        /// <summary>Loads the report: parameters, model data, the filter scheme's parameter, the plug-ins' OnLoad,
        /// the data and the grid.</summary>
        public override void LoadData()
        {
            this.Model.BeginIniti();
            this.InitializeParameterObject();
            if (this.Model.DataObject == null)
            {
                this.Model.CreateNewData();
            }
            this.Model.EndIniti();
            this.Model.StartRow = 0;
            this.Model.FilterParameter = this.FilterModel == null ? null : this.FilterModel.GetFilterParameter();
            this.EventsProxy.FireOnLoad();
            this.GetListData();
            this.InitListGridControl();
        }

        /// <summary>Moves the report to the condition at this position and shows its rows.</summary>
        public virtual void Go(int position)
        {
            this.Model.MoveTo(position);
            this.InitListGridControl();
        }

        /// <summary>The page's service name and the report's user parameters (the form's parameter object, else the
        /// report user parameter form), loaded for the current user.</summary>
        protected virtual void InitializeParameterObject()
        {
            if (this.OpenParameter != null && string.IsNullOrEmpty(this.OpenParameter.ServiceName))
            {
                this.OpenParameter.ServiceName = this.serviceName;
            }
            string parameterFormId = this.BusinessInfo.GetForm().ParameterObjectId;
            if (string.IsNullOrWhiteSpace(parameterFormId))
            {
                parameterFormId = "BOS_ReportUserParameter";
            }
            FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(this.Context, parameterFormId);
            if (meta != null)
            {
                this.Model.ParameterData = UserParamterServiceHelper.Load(this.Context, meta.BusinessInfo, this.Context.UserId, this.BillBusinessInfo.GetForm().Id, "UserParameter");
            }
        }

        /// <summary>Queries the report with the model's filter: the model gets the report parameters and refreshes.</summary>
        protected virtual void GetListData()
        {
            IMoveReportModel model = this.Model;
            IRptParams rptParams = model.RptParams ?? new RptParams();
            rptParams.FormId = this.BusinessInfo.GetForm().Id;
            rptParams.FilterParameter = model.FilterParameter;
            rptParams.ParameterData = model.ParameterData;
            rptParams.CurrentPosition = model.CurrentPosition;
            rptParams.IsRefresh = true;
            if (this.filterModel != null)
            {
                rptParams.FilterFieldInfo = this.filterModel.FilterFieldInfo;
            }
            Dictionary<string, object> customParams = rptParams.CustomParams ?? new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in this.OpenParameter.GetCustomParameters())
            {
                customParams[kv.Key] = kv.Value;
            }
            rptParams.CustomParams = customParams;
            model.RptParams = rptParams;
            model.Refresh();
        }

        /// <summary>Sends the report grid's visible columns and row count to the client.</summary>
        protected virtual void InitListGridControl()
        {
            ReportHeader header = this.Model.GetReportHeader();
            JSONArray columns = new JSONArray();
            if (header != null)
            {
                foreach (ListHeader column in header.GetChilds())
                {
                    if (!column.Visible)
                    {
                        continue;
                    }
                    JSONObject col = new JSONObject();
                    col.Put("key", column.Key);
                    col.Put("caption", column.Caption == null ? "" : column.Caption.ToString());
                    col.Put("width", column.Width);
                    columns.Add(col);
                }
            }
            JSONObject para = new JSONObject();
            para.Put("columns", columns);
            para.Put("rowCount", this.Model.GetRowCount());
            para.Put("position", this.Model.CurrentPosition);
            para.Put("listCount", this.Model.ListCount);
            this.AddAction("InitListGrid", para);
        }

        private void InitFilterModel(ISysReportFilterModelService model)
        {
            string filterFormId = this.BusinessInfo.GetForm().FilterObject;
            FormMetadata filterMeta = string.IsNullOrWhiteSpace(filterFormId) ? null : FormMetaDataCache.GetCachedFormMetaData(this.Context, filterFormId);
            model.SetContext(this.Context, filterMeta == null ? this.BusinessInfo : filterMeta.BusinessInfo, this.provider);
            model.FormId = filterMeta == null ? this.BusinessInfo.GetForm().Id : filterFormId;
            model.InitFieldList(this.OpenParameter.FormMetaData, filterMeta);
            string schemeId = Convert.ToString(this.OpenParameter.GetCustomParameter("filterschemeid"));
            if (!string.IsNullOrEmpty(schemeId) && model.GetSchemeList().Exists(s => s.Id == schemeId))
            {
                model.Load(schemeId);
            }
            else
            {
                model.LoadDefaultScheme();
            }
        }
    }
}
