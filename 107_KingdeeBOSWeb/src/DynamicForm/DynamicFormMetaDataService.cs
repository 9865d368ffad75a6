// Kingdee.BOS.Web (own logic): builds the client description (controls, title) of a form page from its
// metadata, through the form's web-form builder plug-ins.
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Web.DynamicForm
{
    public class DynamicFormMetaDataService
    {
        public Context Context { get; set; }

        public FormMetadata FormMetaData { get; set; }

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
