// Kingdee.BOS.Web (own logic): the page service of a list form: permission and table checks before the
// list opens, the list's open configuration, view and plug-ins.
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.PlugIn.Validation;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.Web.DynamicForm;

namespace Kingdee.BOS.Web.List
{
    public abstract class ListController : AbstractController
    {
        protected override DynamicFormOpenParameter CreateDynamicFormOpenParameter(string formID, string layoutID)
        {
            return new ListOpenParameter(formID, layoutID);
        }

        protected virtual AbstractFormConfig CreateFormConfig()
        {
            return new DynaimicFormConfig(this.parameter, this.Context);
        }

        protected abstract IDynamicFormView CreateListView();

        protected override IDynamicFormView CreateView()
        {
            return this.CreateListView();
        }

        protected virtual IResourceServiceProvider GetListServiceProvider()
        {
            ForgaldeRoProvider provider = (ForgaldeRoProvider)this.parameter.FormMetaData.BusinessInfo.GetForm().GetForgaldeRoProvider();
            provider.Add(typeof(DynamicFormViewPlugInProxy), new ListViewPlugInProxy());
            return provider;
        }

        protected override IResourceServiceProvider GetServiceProvider()
        {
            return this.GetListServiceProvider();
        }

        protected override List<AbstractDynamicFormPlugIn> CreatePlugIns()
        {
            return this.parameter.FormMetaData.BusinessInfo.GetForm().CreateListPlugIns();
        }

        /// <summary>Whether the list must not open; cancelConfig then tells the client why. None here.</summary>
        protected virtual bool CouldnotShowForm(JSONObject showParam, FormMetadata formMetadata, ref JSONObject cancelConfig)
        {
            return !this.HasTable(formMetadata, cancelConfig);
        }

        /// <summary>Whether the form has a table to list.</summary>
        protected virtual bool HasTable(FormMetadata formMetadata, JSONObject cancelConfig)
        {
            return formMetadata.BusinessInfo.GetEntity(0) != null && !string.IsNullOrEmpty(formMetadata.BusinessInfo.GetEntity(0).TableName);
        }

        /// <summary>The list page's open configuration, or the cancel configuration when it must not open.</summary>
        public virtual JSONObject GetFormConfig(JSONObject showParam, FormMetadata formMetadata)
        {
            JSONObject cancelConfig = null;
            if (this.CouldnotShowForm(showParam, formMetadata, ref cancelConfig))
            {
                if (cancelConfig == null)
                {
                    cancelConfig = new JSONObject();
                    cancelConfig.Put(FormConst.Cancel, true);
                }
                return cancelConfig;
            }
            this.parameter = this.GetDynamicFormOpenParameter(showParam, formMetadata);
            return this.CreateFormConfig().GetOpenConfig();
        }
    }
}
