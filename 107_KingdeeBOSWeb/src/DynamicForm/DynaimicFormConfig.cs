// Kingdee.BOS.Web (own logic): the open configuration of a form page sent to the client (ids, title,
// status, size), built from the page's open parameter.
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.PlugIn.Validation;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Web.DynamicForm
{
    public class DynaimicFormConfig : AbstractFormConfig
    {
        public DynaimicFormConfig(DynamicFormOpenParameter parameter, Context ctx)
        {
            this.Parameter = parameter;
            this.Context = ctx;
        }

        protected DynamicFormOpenParameter Parameter { get; private set; }

        protected Context Context { get; private set; }

        /// <summary>The key of the user's stored settings of the form.</summary>
        protected virtual string UserParameterKey
        {
            get { return this.Parameter.FormId; }
        }

        /// <summary>The user's stored form parameter (column widths, sizes...), as stored.</summary>
        protected virtual string LoadFormParameter()
        {
            return UserParamterServiceHelper.LoadFormParameter(this.Context, this.UserParameterKey);
        }

        public override JSONObject GetOpenConfig()
        {
            JSONObject config = new JSONObject();
            config.Put("pageId", this.Parameter.PageId);
            config.Put("formId", this.Parameter.FormId);
            config.Put("layoutId", this.Parameter.LayoutId);
            config.Put("parentPageId", this.Parameter.ParentPageId);
            config.Put("status", this.Parameter.Status.ToString());
            string title = this.Parameter.Caption;
            if (string.IsNullOrEmpty(title) && this.Parameter.FormMetaData != null)
            {
                Form form = this.Parameter.FormMetaData.BusinessInfo.GetForm();
                title = form.Name == null ? null : form.Name.ToString();
            }
            config.Put("billTitle", title ?? "");
            string formParameter = this.LoadFormParameter();
            if (!string.IsNullOrEmpty(formParameter))
            {
                config.Put("formParameter", formParameter);
            }
            return config;
        }
    }
}
