// Kingdee.BOS.Web (own logic): builds the client description (controls, title) of a form page from its
// metadata, through the form's web-form builder plug-ins.
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Web.Core;

namespace Kingdee.BOS.Web.DynamicForm
{
    public class DynamicFormMetaDataService
    {
        public Context Context { get; set; }

        public FormMetadata FormMetaData { get; set; }

        /// <summary>The page objects the opened pages' parameters go into.</summary>
        public SessionManager SessionManager { get; set; }

        public virtual void SetContext(SessionManager sessionManager, Context ctx)
        {
            this.SessionManager = sessionManager;
            this.Context = ctx;
        }

        /// <summary>
        /// Opens a page of the form from the web parameters a show parameter made (CreateWebParams): its open parameter
        /// (context, metadata, the web parameters as custom parameters, the form's plug-ins) is kept in the session manager
        /// under the page id and FormConst.OPEN_PARAM, where the page's view reads it. Returns the page's ids (page, form,
        /// parent page); the client description of the page is GetFormMetaData's.
        /// </summary>
        public virtual JSONObject GetDynamicFormConfig(JSONObject webParams)
        {
            DynamicFormOpenParameter param = new DynamicFormOpenParameter(this.FormMetaData.Id, webParams.GetString(FormConst.LAYOUT_ID));
            param.Context = this.Context;
            param.SetDynamicFormOpenParams(webParams, this.FormMetaData);
            param.SetCustomParameter(FormConst.PlugIns, this.FormMetaData.BusinessInfo.GetForm().CreateFormPlugIns());
            if (this.SessionManager != null)
            {
                this.SessionManager.Put(param.PageId, FormConst.OPEN_PARAM, param);
            }
            JSONObject result = new JSONObject();
            result.Put(FormConst.PAGE_ID, param.PageId);
            result.Put(FormConst.FORM_ID, this.FormMetaData.Id);
            result.Put("parentPageId", param.ParentPageId);
            return result;
        }

        protected virtual JSONObject BuildWebForm(LayoutInfo layoutInfo)
        {
            DynamicWebFormBuilderPlugInProxy proxy = new DynamicWebFormBuilderPlugInProxy();
            List<AbstractDynamicWebFormBuilderPlugIn> plugIns = this.FormMetaData.BusinessInfo.GetForm().CreateWebFormBuilderPlugIns();
            foreach (AbstractDynamicWebFormBuilderPlugIn plugIn in plugIns)
            {
                plugIn.SetContext(this.Context, this.FormMetaData, layoutInfo);
            }
            proxy.RegisterPlugIns(plugIns);
            return new ExtUIBuilder(layoutInfo, proxy, this.Context).CreateWebForm();
        }

        /// <summary>The list page's description: the form's first layout.</summary>
        public virtual JSONObject GetListMetadata()
        {
            JSONObject result = new JSONObject();
            result.Put("billMetaData", this.BuildWebForm(this.FormMetaData.GetLayoutInfo()));
            result.Put("billTitle", this.FormMetaData.GetLayoutInfo().Caption);
            return result;
        }

        /// <summary>The form page's description in the layout asked for (the first layout when none or unknown).</summary>
        public virtual JSONObject GetFormMetaData(string layoutID, string parentPageId = "")
        {
            LayoutInfo layoutInfo = (string.IsNullOrEmpty(layoutID) ? null : this.FormMetaData.GetLayoutInfobyID(layoutID)) ?? this.FormMetaData.GetLayoutInfo();
            JSONObject result = new JSONObject();
            result.Put("billMetaData", this.BuildWebForm(layoutInfo));
            result.Put("billTitle", layoutInfo.Caption);
            if (!string.IsNullOrEmpty(parentPageId))
            {
                result.Put("parentPageId", parentPageId);
            }
            return result;
        }
    }
}
