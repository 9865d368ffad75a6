/*
 * Edits a script action: SetValue shows its localized name, description and script text, and
 * GetValue writes them back, keeping the script as a constant string argument.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.PlugIns.ProcDesign;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    public class ProcDesignScriptInfo : ProcDesignBaseEdit<ActionEventExtend>
    {

        #region Function
        protected override void GetValue()
        {
            _wfElement.ActionEvent.DisplayName = GetLocaleValue("FDisplayName");
            _wfElement.ActionEvent.Description = GetLocaleValue("FDescription");
            // The script is read and written only through the ScriptAction cast of ActionEvent,
            // while name and description go through ActionEvent directly.
            var elemt = _wfElement.ActionEvent as ScriptAction;
            elemt.Script = GetConstArgument<InArgument<string>>("FScript");
        }

        protected override void SetValue()
        {
            SetLocaleValue("FDisplayName", _wfElement.ActionEvent.DisplayName);
            SetLocaleValue("FDescription", _wfElement.ActionEvent.Description);
            var elemt = _wfElement.ActionEvent as ScriptAction;
            SetConstArgument("FScript", elemt.Script);
        }

        #endregion
    }
}
