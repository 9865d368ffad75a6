// Kingdee.BOS.Web (own logic): the page service of one opened form: it makes the page's open parameter
// from the client's show request, creates and opens the view, keeps it in the user's SessionManager under
// the page id, and answers the client's calls with the view's actions.
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Web.Core
{
    public abstract class AbstractController
    {
        protected DynamicFormOpenParameter parameter;

        public Context Context { get; set; }

        public SessionManager SessionManager { get; set; }

        protected IDynamicFormViewService View { get; set; }

        /// <summary>Registers the page's service name with this controller's type.</summary>
        protected virtual void RegisterService()
        {
            if (this.SessionManager != null && this.parameter != null && !string.IsNullOrEmpty(this.parameter.ServiceName))
            {
                this.SessionManager.AddService(this.parameter.ServiceName, this.GetType());
            }
        }

        protected virtual DynamicFormOpenParameter CreateDynamicFormOpenParameter(string formID, string layoutID)
        {
            return new DynamicFormOpenParameter(formID, layoutID);
        }

        /// <summary>The page's open parameter from the client's show request and the form's metadata.</summary>
        protected virtual DynamicFormOpenParameter GetDynamicFormOpenParameter(JSONObject paramObject, FormMetadata formMetadata)
        {
            string layoutId = paramObject.ContainsKey(FormConst.LAYOUT_ID) ? Convert.ToString(paramObject[FormConst.LAYOUT_ID]) : null;
            DynamicFormOpenParameter param = this.CreateDynamicFormOpenParameter(formMetadata.Id, layoutId);
            param.Context = this.Context;
            param.FormMetaData = formMetadata;
            param.SetDynamicFormOpenParams(paramObject, formMetadata);
            if (string.IsNullOrEmpty(param.PageId))
            {
                param.PageId = Guid.NewGuid().ToString();
            }
            return param;
        }

        protected abstract IDynamicFormView CreateView();

        protected virtual IResourceServiceProvider GetServiceProvider()
        {
            return this.parameter.FormMetaData.BusinessInfo.GetForm().GetForgaldeRoProvider();
        }

        protected virtual List<AbstractDynamicFormPlugIn> CreatePlugIns()
        {
            return this.parameter.FormMetaData.BusinessInfo.GetForm().CreateFormPlugIns();
        }

        /// <summary>Opens the page of the show request and keeps its view in the session.</summary>
        public virtual JSONArray ShowForm(JSONObject showParam, FormMetadata formMetadata)
        {
            this.parameter = this.GetDynamicFormOpenParameter(showParam, formMetadata);
            this.parameter.SetCustomParameter(FormConst.PlugIns, this.CreatePlugIns());
            this.RegisterService();
            IDynamicFormView view = this.CreateView();
            this.View = (IDynamicFormViewService)view;
            if (this.SessionManager != null)
            {
                this.SessionManager.Put(this.parameter.PageId, FormConst.OPEN_PARAM, this.parameter);
                this.SessionManager.Put(this.parameter.PageId, this.GetType().Name, view);
            }
            this.View.Initialize(this.parameter, this.GetServiceProvider());
            return this.View.GetActions();
        }

        public virtual JSONArray LoadData()
        {
            this.View.LoadData();
            return this.View.GetActions();
        }

        public virtual JSONArray ButtonClick(string buttonKey, string menuKey, JSONArray postDatas)
        {
            this.View.LoadPostBackData(postDatas);
            this.View.ButtonClick(buttonKey, menuKey);
            return this.View.GetActions();
        }
    }
}
