/*
 * Restricts a task list to rows whose FActInstStatus is not 3 by appending that condition to the
 * base filter, and turns off header merging. A double-click opens the selected row through
 * DoViewBill, using its primary key converted to long, and cancels the default double-click
 * handling.
 */
using Kingdee.BOS.Core.List.PlugIn.Args;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心任务池 - 我管理的任务列表插件")]
    public class MyAssignList : AssignBaseList
    {

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);

            List<string> filters = new List<string>();
            filters.Add(string.Format(" FActInstStatus <> '{0}' ", 3));

            string strFilterApd = string.Join(" and ", filters);

            e.AppendQueryFilter(strFilterApd);

            // 不合并表头信息
            this.View.Model.ParameterData["FMegerHeader"] = false;
        }

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            var pkValue = Convert.ToInt64(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue);
            DoViewBill(pkValue);

            e.Cancel = true;
        }
    }
}
