/*
 * Opens a child form inside a container control of the current view, either as a list or as a
 * plain dynamic form. It copies any optional string parameters into the form's custom parameters
 * and returns the generated page id to the caller.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class AbstractProcManageDynamicFormPlugIn : AbstractDynamicFormPlugIn
    {
        protected string ShowProcForm(string formId, string targetKey, bool isListForm = true, Dictionary<string, string> dicParam = null)
        {
            // Both branches produce a DynamicFormShowParameter, so the assignments below are
            // shared and only the kind of form opened differs; the default is a list.
            var parameter = isListForm ? new ListShowParameter() : new DynamicFormShowParameter();
            // A new GUID is used for each call, so every call opens a separate page, and that id
            // is what gets returned.
            var pageId = Guid.NewGuid().ToString();
            parameter.FormId = formId;
            parameter.PageId = pageId;
            parameter.OpenStyle.TagetKey = targetKey;
            parameter.OpenStyle.ShowType = ShowType.InContainer;
            if (dicParam != null)
            {
                foreach (var key in dicParam.Keys)
                {
                    parameter.CustomParams.Add(key, dicParam[key]);
                }
            }

            View.ShowForm(parameter);
            return pageId;
        }

    }
}
