/*
 * Base class for report plug-ins that routes every report event hook to InvokePluginMethod,
 * passing the hook's own name and its event args. A subclass can override a single hook, or
 * override InvokePluginMethod to handle all hooks by name, as the Python plug-in does. Two typed
 * accessors expose the generic View and Model as their report-specific interfaces.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using System;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    [Serializable]
    public abstract class AbstractSysReportPlugIn : AbstractDynamicFormPlugIn, ISysReportViewPlugIn, IFormatConditionPlugIn, ISysReportModelPlugIn
    {
        /// <summary>
        /// Returns null rather than throwing when there is no view or the view is not a report
        /// view, so callers must check for null.
        /// </summary>
        public virtual ISysReportView SysReportView
        {
            get
            {
                if (View != null && View is ISysReportView)
                {
                    return View as ISysReportView;
                }
                return null;
            }
        }

        /// <summary>
        /// Same null rule as SysReportView, applied to Model.
        /// </summary>
        public virtual ISysReportModel SysReportModel
        {
            get
            {
                if (Model != null && Model is ISysReportModel)
                {
                    return Model as ISysReportModel;
                }
                return null;
            }
        }

        public virtual void ReportInitialize(ReportInitializeEventArgs e)
        {
            // The string must match the hook name exactly, because an overriding
            // InvokePluginMethod looks the handler up by it; a hook renamed without its string
            // would no longer reach the handler.
            this.InvokePluginMethod("ReportInitialize", e);
        }

        public virtual void CellFormat(CellEventArgs Args)
        {
            // The return value of InvokePluginMethod is dropped here and in every other hook, so
            // results have to come back through the args object.
            this.InvokePluginMethod("CellFormat", Args);
        }

        public virtual void CellClick(CellEventArgs Args)
        {
            this.InvokePluginMethod("CellClick", Args);
        }

        public virtual void CellDbClick(CellEventArgs Args)
        {
            this.InvokePluginMethod("CellDbClick", Args);
        }

        public virtual void BeforeButtonClick(MenuArgs Args)
        {
            this.InvokePluginMethod("BeforeButtonClick", Args);
        }

        public virtual void AfterButtonClick(MenuArgs Args)
        {
            this.InvokePluginMethod("AfterButtonClick", Args);
        }      

        public virtual void AfterGetData()
        {
            // AfterGetData has no event args, so it uses the one-argument InvokePluginMethod
            // overload.
            this.InvokePluginMethod("AfterGetData");
        }

        public virtual void FormatCellValue(FormatCellValueArgs args)
        {
            this.InvokePluginMethod("FormatCellValue", args);
        }

        public virtual void OnFormatRowConditions(ReportFormatConditionArgs args)
        {
            // AbstractReportViewPlugInProxy.FireFormatRowConditions reaches this hook through the
            // IFormatConditionPlugIn interface.
            this.InvokePluginMethod("OnFormatRowConditions", args);
        }

        public virtual void PrepareFilterParameter(FilterArgs e)
        {
            this.InvokePluginMethod("PrepareFilterParameter", e);
        }

        public virtual void CreateFilterEditorControl(CreateControlEventArgs e)
        {
            this.InvokePluginMethod("CreateFilterEditorControl", e);
        }

        public virtual void AfterGetAllPageDataSet(AfterGetAllPageDataSetEventArgs e)
        {
            this.InvokePluginMethod("AfterGetAllPageDataSet", e);
        }

        public virtual void BeforeBuildExcelSheet(BeforeBuildExcelSheetEventArgs e)
        {
            this.InvokePluginMethod("BeforeBuildExcelSheet", e);
        }

        public virtual void AfterBuildExportReportTitle(AfterBuildExportReportTitleEventArgs e)
        {
            this.InvokePluginMethod("AfterBuildExportReportTitle", e);
        }

        public virtual void BeforeFilterSchemeChanged(BeforeFilterSchemeChangedArgs e)
        {
            this.InvokePluginMethod("BeforeFilterSchemeChanged", e);
        }
    }
}
