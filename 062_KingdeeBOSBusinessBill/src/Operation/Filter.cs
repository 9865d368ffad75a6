/*
 * Opens a filter dialog suited to the current view and applies the FilterParameter it returns back
 * to that view. ExecuteOperation looks up the view's interface in a table of handlers and runs the
 * matching one, or CommonFilter if none matches. Each handler builds a show parameter whose PageId
 * is the view's PageId plus "_Filter", opens it with ShowForm, and in the callback stores the
 * returned filter on the view's model before refreshing. The list handler also reconciles a
 * "FilterDirty" session flag across the list view, its filter dialog and its parent view.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.WNReport;
using Kingdee.BOS.Core.WNReportFilter;
using Kingdee.BOS.Core.Report.CrossReport;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 单据过滤界面
	/// </summary>
	public class Filter : AbstractBillOperation
    {
        /// <summary>
        /// Maps a view interface type to the handler for that kind of view; filled once in the
        /// constructor and only read by ExecuteOperation.
        /// </summary>
        private Dictionary<Type,Func<Boolean>> filters = new Dictionary<Type, Func<bool>>();
        /// <summary>
        /// Session key whose presence, not its value, marks a filter as changed; ListFilter checks
        /// it in three sessions and removes it from each.
        /// </summary>
        private readonly string FILTER_DIRTY = "FilterDirty";
        public Filter()
        {
            // A view that implements more than one of these interfaces gets whichever key the
            // dictionary enumeration reaches first, so registration order matters when types
            // overlap.
            this.filters.Add(typeof(IMobileView), this.MobileFilter);
            this.filters.Add(typeof(IMobileListView), this.MobileListFilter);
            this.filters.Add(typeof(IListView), this.ListFilter);
            this.filters.Add(typeof(ISysReportView), this.SysReportFilter);
            this.filters.Add(typeof(ICrossReportView), this.CrossReportFilter);
            this.filters.Add(typeof(ISQLReportView), this.SQLReportFilter);
            this.filters.Add(typeof(IWNReportView), WNReportFilter);
        }

        /// <summary>
        /// Each new instance builds its own handler table, so no state is shared between operation
        /// instances.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new Filter();
        }
		/// <summary>
		/// 执行操作
		/// </summary>
		/// <returns></returns>
        protected override bool ExecuteOperation()
        {
            // IsInstanceOfType is true when the view implements the key interface; the handler's
            // result is returned at once, and every handler shown returns true unless it throws.
            foreach (var key in filters.Keys)
            {
                if (key.IsInstanceOfType(this.View))
                {
                    return filters[key].Invoke();
                }
            }
            // Reached only when the view implements none of the registered interfaces.
            return CommonFilter();
        }

        /// <summary>
        /// Opens the list filter dialog and, on confirmation, pushes the filter into the list model
        /// and re-queries.
        /// </summary>
        private bool ListFilter() 
        {
            IListView thisview = this.View as IListView;
            var listFilterShowParameter = new ListFilterShowParameter(); //弹出列表过滤框参数
            // Filter form precedence: a non-blank FilterObjectId in the open parameter wins, then
            // the form's own FilterObject, then "BOS_OrgIsolationFilter"; for example, a blank
            // FilterObjectId and a FilterObject of "X" gives "X".
            string formId = this.View.BillBusinessInfo.GetForm().FilterObject;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(thisview.OpenParameter.FilterObjectId))
            {
                formId = thisview.OpenParameter.FilterObjectId;
            }
            else if (string.IsNullOrWhiteSpace(formId))
            {
                formId = "BOS_OrgIsolationFilter";
            }
            listFilterShowParameter.BillFormId = this.View.BillBusinessInfo.GetForm().Id;
            listFilterShowParameter.ListType = thisview.OpenParameter.ListType;
            listFilterShowParameter.FormId = formId;
            listFilterShowParameter.ParentPageId = this.View.PageId;
            // The "_Filter" suffix is what lets GetView below find this same dialog again after
            // ShowForm.
            listFilterShowParameter.PageId = this.View.PageId + "_Filter";
            // The dialog is cached under the list's PageId, not its own, which CommonFilter does
            // differently.
            listFilterShowParameter.OpenStyle.CacheId = this.View.PageId;
            listFilterShowParameter.SyncCallBackAction = true;
            string clientMode = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("ClientMode"));
            // In Excel client mode the dialog is shown inside the current form rather than in its
            // default style.
            if (StringUtils.EqualsIgnoreCase(clientMode, "Excel"))
            {
                listFilterShowParameter.OpenStyle.ShowType = ShowType.InCurrentForm;
            }

            listFilterShowParameter.Caption = string.Format(ResManager.LoadKDString("列表过滤-[{0}]", "002012030003391", SubSystemType.BOS), this.View.GetFormTitle());

            // Return data that is not a FilterParameter leaves the list untouched.
            this.View.ShowForm(listFilterShowParameter, (result) =>
            {
                //过滤回填成功时的处理函数
                var fp = result.ReturnData;
                if (fp is FilterParameter filterParameter)
                {
                    // Keeps any filter passed in through the open parameter in force on top of
                    // whatever the user picked.
                    if (thisview.OpenParameter != null && thisview.OpenParameter.TransListFilterParameter != null)
                    {
                        filterParameter.AppendQueryFilter(thisview.OpenParameter.TransListFilterParameter.Filter);
                    }
                    // Resets the tree group selection and StartRow so the new result is read from
                    // its first row.
                    if(thisview.Model is ITreeListModel) 
                    {
                        ((ITreeListModel)thisview.Model).CurrGroupParentId = "-1";
                    }
                    thisview.Model.StartRow = 0;
                    // When GetForbidOpRefleshData is false the filter goes through
                    // ListModel.SetFilterParameter, and only if the model is a ListModel; when
                    // true the property is assigned directly.
                    if (!ParameterUtils.GetForbidOpRefleshData(thisview))//判断是否需要刷新数据
                    {
                        //优化树与列表过滤数据
                        if (thisview.Model is Kingdee.BOS.Model.List.ListModel listModel)
                        {
                            listModel.SetFilterParameter(filterParameter);
                        }
                    }
                    else
                    {
                        thisview.Model.FilterParameter = filterParameter;
                    }
                    // For list types 1 and 4 a flag is set so the view knows the filter scheme
                    // changed.
                    if (thisview.OpenParameter != null && (thisview.OpenParameter.ListType == 1 || thisview.OpenParameter.ListType == 4))
                    {
                        //获得当前的视图的过滤方案，然后设定给当前视图
                        thisview.OpenParameter.SetCustomParameter("FilterSchemeChanged", true);
                    }

                    // Refresh must come after the model holds the new filter, or the old filter is
                    // re-run.
                    this.View.RefreshByFilter();
                    
                }
            });
            // Null when the dialog view is not found, which skips the dirty-flag handling for it.
            var listFilterView = this.View.GetView(listFilterShowParameter.PageId) as ICommonFilterView;
            var parentView = this.View.ParentFormView;
            if (listFilterView != null)
            {
                // A dirty flag in any of the three sessions makes the dialog rebind from its UI so
                // a later save builds FilterString from the values shown; this check runs before
                // the flags are removed below.
                if (this.View.Session.ContainsKey(FILTER_DIRTY) 
                    || listFilterView.Session.ContainsKey(FILTER_DIRTY)
                    || (parentView != null && parentView.Session.ContainsKey(FILTER_DIRTY)))
                {
                    listFilterView.UpdateView();
                    //触发一次过滤界面绑定动作，使保存时按UI设值生成FilterString并保存
                    this.View.SendDynamicFormAction(listFilterView);
                }
                // The dialog's own flag is cleared once it has been acted on.
                if (listFilterView.Session.ContainsKey(FILTER_DIRTY))
                {
                    listFilterView.Session.Remove(FILTER_DIRTY);
                }
            }
            //此处可能是全局变量，不能轻易移除，这样会无法正确提示，特别是在切换过滤方案时，如以下完整步骤：
            //1）创建过滤方案，2）切换切换到该过滤方案，3）在该过滤方案上修改数据，4）不进行另存，直接切换到其他过滤方案，5）切回创建的过滤方案【其实内存对象已经是过滤方案上修改过的内容】，6）切回默认方案【看此时提示是否符合预期值】
            if (this.View.Session.ContainsKey(FILTER_DIRTY))
            {
                // The view and parent flags are cleared only after the check above, so they still
                // count for this one open.
                this.View.Session.Remove(FILTER_DIRTY);
            }
            if (parentView != null && parentView.Session.ContainsKey(FILTER_DIRTY))
            {
                parentView.Session.Remove(FILTER_DIRTY);
            }
            // True regardless of whether the user confirms, since the dialog result arrives later
            // in the callback.
            return true;
        }

        /// <summary>
        /// 系统报表过滤
        /// </summary>
        /// <returns></returns>
        private Boolean SysReportFilter()
        {
            // Opens the system report filter and applies its result; falls back to
            // "BOS_CommonFilter" when the form has no filter object.
            ISysReportView reportView = this.View as ISysReportView;
            SysReportFilterShowParameter para = new SysReportFilterShowParameter();
            string formId = this.View.BusinessInfo.GetForm().FilterObject;
            if (string.IsNullOrWhiteSpace(formId))
            {
                formId = "BOS_CommonFilter";
            }
            para.BillFormId = this.View.BusinessInfo.GetForm().Id;
            para.FormId = formId;
            para.ParentPageId = this.View.PageId;
            para.PageId = this.View.PageId +"_Filter";
            para.OpenStyle.CacheId = this.View.PageId;
            para.SyncCallBackAction = true;
            LocaleValue reportName = null;
            // The caption is set only when a report name exists and is non-empty; otherwise the
            // dialog keeps its default caption.
            if(reportView.Model.ReportProperty != null)
            {
                reportName = reportView.Model.ReportProperty.ReportName;
            }
            if(reportName != null && reportName.ToString().Length > 0)
            {
                para.Caption = string.Format(ResManager.LoadKDString("报表过滤-[{0}]", "002012030003394", SubSystemType.BOS), reportName);
            }
            string clientMode = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("ClientMode"));
            if (StringUtils.EqualsIgnoreCase(clientMode, "Excel"))
            {
                para.OpenStyle.ShowType = ShowType.InCurrentForm;
            }

            // Refuses to open the dialog while the previous query is still running, throwing a
            // business exception with a message instead.
            var sysReportModel = this.View.Model as ISysReportModelService;
            if (sysReportModel != null && sysReportModel.IsQueryingData) {
                throw new KDBusinessException("", ResManager.LoadKDString("上一个查询尚未结束，请稍后再操作。", "002424000006204", SubSystemType.BOS));
            }
            this.View.ShowForm(para, (result) =>
            {
                var fp = result.ReturnData;
                if (fp is FilterParameter filterParameter)
                {
                    // For a report opened from another report, the parent's filter, current row
                    // and first parent filter entries are dropped from CustomParams when the user
                    // filters again.
                    if (reportView.OpenParameter.IsConnDetail)
                    {
                        reportView.Model.RptParams.CustomParams.Remove(KeyConst.FIRSTPARENTREPORTFILTER_KEY);
                        reportView.Model.RptParams.CustomParams.Remove(KeyConst.PARENTREPORTCURRENTROW_KEY);
                        reportView.Model.RptParams.CustomParams.Remove(KeyConst.PARENTREPORTFILTER_KEY);
                    }
                    // StartRow goes back to 0 before the filter is set, so the refresh reads from
                    // the first row.
                    reportView.Model.StartRow = 0;
                    reportView.Model.FilterParameter = filterParameter;
                    this.View.Refresh();
                }
            });
            return true;
        }

        /// <summary>
        /// 交叉表报表过滤
        /// </summary>
        /// <returns></returns>
        private Boolean CrossReportFilter() {
            // The direct cast throws if the view is not an ICrossReportView; unlike
            // SysReportFilter there is no Excel mode, no running-query check and no StartRow
            // reset.
            var reportView = (ICrossReportView)View;
            var para = new SysReportFilterShowParameter();
            var formId = View.BusinessInfo.GetForm().FilterObject;
            if (string.IsNullOrWhiteSpace(formId))
            {
                formId = "BOS_CommonFilter";
            }
            para.BillFormId = View.BusinessInfo.GetForm().Id;
            para.FormId = formId;
            para.ParentPageId = View.PageId;
            para.PageId = View.PageId + "_Filter";
            para.OpenStyle.CacheId = View.PageId;
            para.SyncCallBackAction = true;
            LocaleValue reportName = null;
            if (reportView.Model.ReportProperty != null)
            {
                reportName = reportView.Model.ReportProperty.ReportName;
            }
            if (reportName != null && reportName.ToString().Length > 0)
            {
                para.Caption = string.Format(ResManager.LoadKDString("报表过滤-[{0}]", "002012030003394", SubSystemType.BOS), reportName);
            }
            this.View.ShowForm(para, (result) =>
            {
                var fp = result.ReturnData;
                if (fp is FilterParameter filterParameter)
                {
                    reportView.Model.FilterParameter = filterParameter;
                    this.View.Refresh();
                }
            });
            return true;
        }
        /// <summary>
        /// 取数报表过滤
        /// </summary>
        private Boolean WNReportFilter()
        {
            // Has two paths: a report backed by a simple SQL report form uses that form's filter
            // object and name, and any other report uses its own filter object.
            IWNReportView reportView = (IWNReportView)this.View;
            WNReportForm form = (WNReportForm)((IDynamicFormView)this.View).BusinessInfo.GetForm();
            if (form.SqlOverReportInfo != null && !string.IsNullOrEmpty(form.SqlOverReportInfo.SimpleSqlRptFormId))
            {
                // Loads the metadata of the form named by SimpleSqlRptFormId so its filter object
                // and name can be used.
                FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, form.SqlOverReportInfo.SimpleSqlRptFormId, true);
                SQLReportFilterShowParameter para = new SQLReportFilterShowParameter();
                string formId = metadata.BusinessInfo.GetForm().FilterObject;
                if (string.IsNullOrWhiteSpace(formId))
                {
                    formId = "BOS_CommonFilter";
                }
                para.FormId = formId;
                para.ParentPageId = this.View.PageId;
                para.PageId = this.View.PageId + "_Filter";
                para.OpenStyle.CacheId = this.View.PageId;
                LocaleValue reportName = metadata.BusinessInfo.GetForm().Name;
                para.Caption = string.Format(ResManager.LoadKDString("自定义报表过滤-[{0}]", "002130030007465", SubSystemType.BOS), reportName);
                this.View.ShowForm(para, (result) =>
                {
                    var fp = result.ReturnData;
                    if (fp is FilterParameter filterParameter)
                    {
                        // Without an "FProgressBar" appearance in the layout, the filter is
                        // applied and the view refreshed directly in the callback.
                        if(this.View.LayoutInfo.GetAppearance("FProgressBar") == null)
                        {
                            reportView.Model.FilterParameter = filterParameter;
                            this.View.Refresh();
                            return;
                        }
                        var pb = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FProgressBar");
                        if (pb != null)
                        {
                            // With a progress bar, the bar is started and the filter assignment
                            // plus refresh run as a queued task through MainWorker.
                            pb.Start(1);
                            MainWorker.QuequeTask(this.View.Context, () =>
                            {
                                reportView.Model.FilterParameter = filterParameter;
                                this.View.Refresh();
                            }, (Result) =>
                            {
                                // A failed task is only logged; nothing is shown to the user.
                                if (!Result.Success && Result.Exception != null)
                                {
                                    Logger.Error("Kingdee.BOS.Buisness.Bill.Operation.Filter", "WNReportFilter ShowForm Method CallBack Exception", Result.Exception);
                                }
                            });
                        }
                    }
                });
            }
            else 
            {
                // Fallback filter form here is "BOS_DevReportRuntimeORGFilter", and the check is
                // for null or empty only, so a whitespace-only id is kept as is.
                var para = new WNReportFilterShowParameter();
                string formId = ((IDynamicFormView)this.View).BusinessInfo.GetForm().FilterObject;
                if (formId == null || formId.Length == 0)
                {
                    formId = "BOS_DevReportRuntimeORGFilter";
                }
                para.FormId = formId;
                para.ParentPageId = this.View.PageId;
                para.PageId = this.View.PageId + "_Filter";
                para.OpenStyle.CacheId = this.View.PageId;
                para.SyncCallBackAction = true;
                // Same progress-bar handling as the first path, with this report's own filter
                // form.
                this.View.ShowForm(para, (result) =>
                {
                    var fp = result.ReturnData;
                    if (fp is FilterParameter filterParameter)
                    {
                        if (this.View.LayoutInfo.GetAppearance("FProgressBar") == null)
                        {
                            reportView.Model.FilterParameter = filterParameter;
                            this.View.Refresh();
                            return;
                        }
                        var pb = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FProgressBar");
                        if (pb != null)
                        {
                            pb.Start(1);
                            MainWorker.QuequeTask(this.View.Context, () =>
                            {
                                reportView.Model.FilterParameter = filterParameter;
                                this.View.Refresh();
                            }, (Result) =>
                            {
                                if (!Result.Success && Result.Exception != null)
                                {
                                    Logger.Error("Kingdee.BOS.Buisness.Bill.Operation.Filter", "WNReportFilter ShowForm Method CallBack Exception", Result.Exception);
                                }
                            });
                        }
                    }
                });
            }
            return true;
        }
        /// <summary>
        /// SQL报表过滤
        /// </summary>
        /// <returns></returns>
        private Boolean SQLReportFilter()
        {
            // Opens the SQL report filter; the direct cast throws if the view is not an
            // ISQLReportView.
            ISQLReportView reportView = (ISQLReportView)this.View;
            SQLReportFilterShowParameter para = new SQLReportFilterShowParameter();
            string formId = ((IDynamicFormView)reportView).BusinessInfo.GetForm().FilterObject;
            if (string.IsNullOrWhiteSpace(formId))
            {
                formId = "BOS_CommonFilter";
            }
            para.BillFormId = this.View.BusinessInfo.GetForm().Id;
            para.FormId = formId;
            para.ParentPageId = this.View.PageId;
            para.PageId = this.View.PageId + "_Filter";
            para.OpenStyle.CacheId = this.View.PageId;
            para.SyncCallBackAction = true;
            var reportName = ((IDynamicFormView)reportView).BusinessInfo.GetForm().Name;
            para.Caption = string.Format(ResManager.LoadKDString("自定义报表过滤-[{0}]", "002012030003397", SubSystemType.BOS), reportName);
            this.View.ShowForm(para, (result) =>
            {
                var fp = result.ReturnData;
                if (fp is FilterParameter filterParameter)
                {
                    reportView.Model.StartRow = 0;
                    // The cast throws InvalidCastException if the dialog returns a FilterParameter
                    // that is not a SQLFilterParameter.
                    reportView.Model.FilterParameter = (SQLFilterParameter)filterParameter;
                    this.View.Refresh();
                }
            });
            return true;
        }

        /// <summary>
        /// 内部由用户定制过滤，FilterObject为BOS_CommonFilter
        /// </summary>
        /// <returns></returns>
        private  Boolean CommonFilter() {
            // Fallback for views no other handler matches; the chosen filter is passed up to the
            // parent window rather than stored on a model here.
            FilterShowParameter para = new FilterShowParameter();
            var formId = this.View.BusinessInfo.GetForm().FilterObject;
            if (string.IsNullOrWhiteSpace(formId))
            {
                formId = "BOS_CommonFilter";
            }
            para.BillFormId = this.View.BusinessInfo.GetForm().Id;
            para.FormId = formId;
            para.ParentPageId = this.View.PageId;
            para.PageId = this.View.PageId + "_Filter";
            // Unlike the other handlers, the dialog is cached under its own PageId.
            para.OpenStyle.CacheId = para.PageId;
            para.SyncCallBackAction = true;

            this.View.ShowForm(para, (result) =>
            {
                var fp = result.ReturnData;
                if (fp is FilterParameter filterParameter)
                {
                    // ReturnToParentWindow receives the filter before this view refreshes.
                    this.View.ReturnToParentWindow(fp);
                    this.View.Refresh();
                }
            });
            return true;
        }

        /// <summary>
        /// Does not open any dialog; it only shows a message and reports success.
        /// </summary>
        private bool MobileFilter()
        {
            this.View.ShowMessage(ResManager.LoadKDString("过滤操作只支持在移动单据中运行！", "002012030035617", SubSystemType.BOS));
            return true;
        }


        private bool MobileListFilter()
        {
            // Opens the mobile list filter form in the current form at 280 by 480 and applies the
            // result to the list model.
            IMobileListView thisview = this.View as IMobileListView;
            var showParam = new MobileShowParameter(); //弹出列表过滤框参数
            showParam.FormId = "MOB_MobileListFilter";
            showParam.ParentPageId = this.View.PageId;
            showParam.SyncCallBackAction = true;
            showParam.OpenStyle.ShowType = ShowType.InCurrentForm;
            showParam.Width = 280;
            showParam.Height = 480;
            showParam.OffsetStyle = "r";
            showParam.Caption = string.Format(ResManager.LoadKDString("列表过滤-[{0}]", "002012030003391", SubSystemType.BOS), this.View.GetFormTitle());

            this.View.ShowForm(showParam, (result) =>
            {
                //过滤回填成功时的处理函数
                var fp = result.ReturnData;
                if (fp is FilterParameter filterParameter)
                {
                    // The model is reached through IListView, so the cast below throws if the
                    // mobile list view does not implement that interface.
                    var filter = (FilterParameter)filterParameter;
                    ((IListView)thisview).Model.FilterParameter = filter;
                    // Refreshes through RefreshByFilter once the model holds the new filter, as
                    // ListFilter does.
                    this.View.RefreshByFilter();
                }
            });
            return true;


        }
    }
}
