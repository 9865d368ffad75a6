/*
 * View plug-in proxy for warning forms. It only declares an empty parameterless constructor, so
 * all proxy behaviour comes from DynamicFormViewPlugInProxy.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Warn.PlugIn
{
    public class WarnViewPlugInProxy : DynamicFormViewPlugInProxy
    {
        #region Constructor
        public WarnViewPlugInProxy()
        {
        }
        #endregion
    }
}
