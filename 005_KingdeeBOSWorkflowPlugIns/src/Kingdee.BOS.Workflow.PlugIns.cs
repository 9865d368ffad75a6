/*
 * Supplies the behaviour behind the process-instance management lists: the running list, the
 * exception list, the history list and the ended-history list. Each filter build combines one-shot
 * number and template filters captured at initialisation, a status filter chosen by the current
 * form id, a default sort and an optional organisation-permission filter. Toolbar clicks go to
 * pause, resume and abort flows, a jump to the next activity, archiving and cleanup jobs, and an
 * export that writes an instance's raw workflow rows to an HTML file for download. Most status
 * changes first ask for confirmation and then continue in the message-box or child-form callback.
 * An eleventh custom event adds two extra menu items at runtime.
 */
namespace Kingdee.BOS.Workflow.PlugIns
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Web;
    using Kingdee.BOS;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.Bill;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
    using Kingdee.BOS.Core.Interaction;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.List.PlugIn;
    using Kingdee.BOS.Core.List.PlugIn.Args;
    using Kingdee.BOS.Core.Log;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.BarElement;
    using Kingdee.BOS.Core.Metadata.FieldElement;
    using Kingdee.BOS.Core.Metadata.FormElement;
    using FormElement = Kingdee.BOS.Core.Metadata.FormElement;
    using Kingdee.BOS.Core.Permission;
    using Kingdee.BOS.KDThread;
    using Kingdee.BOS.Log;
    using Kingdee.BOS.Orm;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.ServiceHelper;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.WorkflowMember;
    using Kingdee.BOS.Workflow.Assignment;
    using Kingdee.BOS.Workflow.Contracts;
    using Kingdee.BOS.Workflow.Contracts.Repositories;
    using Kingdee.BOS.Workflow.Elements;
    using Kingdee.BOS.Workflow.Models.Assignment;
    using Kingdee.BOS.Workflow.Models.EnumStatus;
    using Kingdee.BOS.Workflow.Models.Msg;
    using Kingdee.BOS.Workflow.Model;
    using Kingdee.BOS.Workflow.Models.ServiceArgs;
    using Kingdee.BOS.Workflow.Runtime;
    using Kingdee.BOS.Workflow.ServiceHelper;
    using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
    using Kingdee.BOS.Workflow.ActionEvents;
    using Kingdee.BOS.ApprovalFlow.Elements;

    /// <summary>
    /// One list plug-in serves several process-instance forms, so most handlers branch on
    /// `View.BillBusinessInfo.GetForm().Id` rather than on a separate class per list.
    /// </summary>
    [HotUpdate]
    public class ProcManageProcInst : AbstractListPlugIn
    {
        /// <summary>
        /// The timeout in minutes for the exception list. A status '0' instance counts as an
        /// exception once its create time is older than system time minus 30 minutes, so a server
        /// time of 10:00 gives a cutoff of 09:30. The same number is inserted into the exception
        /// tip text.
        /// </summary>
        private const int _minuteCount = 30;

        /// <summary>
        /// Reassigned at every `PrepareFilterParameter` call and then read there for the list's
        /// configured sort field.
        /// </summary>
        private FormElement.Form _form;

        /// <summary>
        /// Counts `CustomEvents` calls. Because the check uses post-increment, the extra menu items
        /// are added once, on the eleventh call, when the value compared is 10.
        /// </summary>
        private int enableWFDataImportMenu;

        /// <summary>
        /// Set from the FNumber open parameter in `OnInitialize`. It is applied as a filter on the
        /// first filter build and then cleared, so later refreshes show the unfiltered list.
        /// </summary>
        private string _funmber = "";

        /// <summary>
        /// Works like `_funmber`, but holds the FTempler open parameter and filters on the template
        /// name (`FTmpId.FName`).
        /// </summary>
        private string _templer = "";

        /// <summary>
        /// 导出流程相关数据
        /// </summary>
        /// <param name="procInstId"></param>
        private void ImportWFData(string procInstId)
        {
            // The whole HTML document is built before anything touches the disk, so a failing
            // query stops the export before any file is created.
            string strResult = ImportProcInstData(procInstId);
            // The temporary folder sits under the web application's physical path, so this needs a
            // live HTTP request (`HttpContext.Current`).
            string baseDir = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, KeyConst.TEMPFILEPATH);
            if (!Directory.Exists(baseDir))
            {
                Directory.CreateDirectory(baseDir);
            }
            // A GUID file name keeps concurrent exports from overwriting each other's files.
            var jsonFileName = Guid.NewGuid().ToString() + ".html";
            string filePath = Path.Combine(baseDir, jsonFileName);
            File.WriteAllText(filePath, strResult);
            // The download URL is built from the same temporary-folder constant and the
            // URL-encoded file name, so it points at the file just written.
            string jsonFileUrl = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(jsonFileName));
            //下载导出文件
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            // The download form opens directly with `IsExportData` and the URL of the file. The
            // file itself is not deleted by this method.
            param.FormId = "BOS_FileDownLoad";
            param.OpenStyle.ShowType = ShowType.Direct;
            param.CustomParams.Add("IsExportData", "true");
            param.CustomParams.Add("url", jsonFileUrl);
            this.View.ShowForm(param);

        }

        /// <summary>
        /// 导出流程实例相关的数据
        /// </summary>
        /// <param name="procInstId">流程实例id</param>
        /// <returns>导出的html内容</returns>
        private string ImportProcInstData(string procInstId)
        {
            // This first lookup reads only the live instance table. An empty result is what marks
            // the instance as ended.
            DataTable dt = DBServiceHelper.ExecuteDataSet(Context, "select top 1 * from T_WF_PROCINST where FPROCINSTID=@FPROCINSTID", new List<SqlParam>() { new SqlParam("@FPROCINSTID", KDDbType.String, procInstId) }).Tables[0];
            bool isProcInstEnd = dt.Rows.Count == 0; //如果实例表已经没有该流程了，则证明这个流程是结束的，这种情况下用历史表的数据来查看
            // All six table names are chosen from one flag, so every later query reads either the
            // live set or the history set and never a mix.
            string tableProcInst = isProcInstEnd ? "T_WF_PROCINSTHIS" : "T_WF_PROCINST";
            string tableActInst = isProcInstEnd ? "T_WF_ACTINSTHIS" : "T_WF_ACTINST";
            string tableAssign = isProcInstEnd ? "T_WF_ASSIGNHIS" : "T_WF_ASSIGN";
            string tableAaassign = isProcInstEnd ? "T_WF_APPROVALASSIGNHIS" : "T_WF_APPROVALASSIGN";
            string tableAaitem = isProcInstEnd ? "T_WF_APPROVALITEMHIS" : "T_WF_APPROVALITEM";
            string tableReceiver = isProcInstEnd ? "T_WF_RECEIVERHIS" : "T_WF_RECEIVER";
            if (isProcInstEnd) //如果流程已经结束了，就取个历史流程表来看看
            {
                // For an ended instance `dt` is replaced by the row from V_WF_PROCINSTMG. The
                // instance section and the version id both come from that view.
                dt = DBServiceHelper.ExecuteDataSet(Context, "select top 1 * from V_WF_PROCINSTMG where FPROCINSTID=@FPROCINSTID", new List<SqlParam>() { new SqlParam("@FPROCINSTID", KDDbType.String, procInstId) }).Tables[0];
            }
            // Table names are interpolated only from the fixed constants chosen above. The
            // instance id itself is always passed as a parameter.
            DataTable actInst = DBServiceHelper.ExecuteDataSet(Context, $"select * from  {tableActInst}  where FPROCINSTID=@FPROCINSTID order by FACTINSTID", new List<SqlParam>() { new SqlParam("@FPROCINSTID", KDDbType.String, procInstId) }).Tables[0];
            DataTable assign = DBServiceHelper.ExecuteDataSet(Context, $"select * from  {tableAssign} where FPROCINSTID=@FPROCINSTID order by FASSIGNID", new List<SqlParam>() { new SqlParam("@FPROCINSTID", KDDbType.String, procInstId) }).Tables[0];
            // Assignment ids become a quoted IN list with embedded single quotes doubled; ids A1
            // and B'2 give 'A1','B''2'.
            var assignIds = assign.Rows.Cast<DataRow>().Select(dr => dr["FASSIGNID"].ToString()).ToArray();
            string assignIdsOfstr = string.Join(",", assignIds.Select(r => "'" + r.Replace("'", "''") + "'"));

            //审批任务及子任务
            DataTable appAssign = ListUtils.IsEmpty(assignIds) ? new DataTable() : DBServiceHelper.ExecuteDataSet(Context, $"select * from   {tableAaassign} where FASSIGNID in ({assignIdsOfstr})  order by FAPPROVALASSIGNID", new List<SqlParam>()).Tables[0];
            // When there are no assignments, `appAssign` is a column-less empty table, so
            // `appAssignIds` is empty and the approval-item query below is skipped as well.
            var appAssignIds = appAssign.Rows.Cast<DataRow>().Select(dr => dr["FAPPROVALASSIGNID"].ToString()).ToArray();
            string idsOfstr = string.Join(",", appAssignIds.Select(r => "'" + r.Replace("'", "''") + "'"));
            // Approval items hang off approval assignments, so this chain is instance, then
            // assignments, then approval assignments, then items.
            DataTable appItem = ListUtils.IsEmpty(appAssignIds) ? new DataTable() : DBServiceHelper.ExecuteDataSet(Context, $"select * from  {tableAaitem} where FAPPROVALASSIGNID in ({idsOfstr})  order by FAPPROVALITEMID", new List<SqlParam>()).Tables[0];

            //版本信息
            var versionId = dt.Rows.Cast<DataRow>().Select(dr => dr["FVERSIONID"].ToString()).FirstOrDefault();
            // The version id is taken from the first row of `dt`, which is the live row or the
            // history-view row depending on the branch above.
            DataTable versionInfo = DBServiceHelper.ExecuteDataSet(Context, "select * from T_WF_DEFVERSION where FVERSIONID=@FVERSIONID", new List<SqlParam>() { new SqlParam("@FVERSIONID", KDDbType.String, versionId) }).Tables[0];

            //流程接收者
            DataTable receiver = ListUtils.IsEmpty(assignIds) ? new DataTable() : DBServiceHelper.ExecuteDataSet(Context, $"select * from  {tableReceiver} where FASSIGNID in ({assignIdsOfstr})  order by FID", new List<SqlParam>()).Tables[0];

            //活动动作
            var instIds = actInst.Rows.Cast<DataRow>().Select(dr => dr["FACTINSTID"].ToString()).ToArray();
            // `idsOfstr` is reused here for activity-instance ids. This works because the
            // approval-item query that used the old value has already run.
            idsOfstr = string.Join(",", instIds.Select(r => "'" + r.Replace("'", "''") + "'"));
            DataTable actionLog = ListUtils.IsEmpty(assignIds) ? new DataTable() : DBServiceHelper.ExecuteDataSet(Context, $"select * from T_WF_ACTIONEVENTLOG where FACTINSTID in ({idsOfstr})  order by FACTIONLOGID", new List<SqlParam>()).Tables[0];

            // Finds rows in T_ASC_PROCINST that share the business object type and key value
            // mapped to this instance in T_WF_PIBIMAP. The same tables are read whether the
            // instance has ended or not.
            DataTable procLink = DBServiceHelper.ExecuteDataSet(Context, "SELECT A.* FROM T_ASC_PROCINST A \r\n                                            JOIN T_WF_PIBIMAP B ON A.FOBJECTTYPEID = B.FOBJECTTYPEID AND A.FOBJECTKEYVALUE = B.FKEYVALUE \r\n                                            WHERE B.FPROCINSTID = @FPROCINSTID", new List<SqlParam>() { new SqlParam("@FPROCINSTID", KDDbType.String, procInstId) }).Tables[0];

            StringBuilder html = new StringBuilder();
            html.Append("<html><body>");
            html.Append(GetCss());
            // Single-row sources (the instance and its version) are rendered as field/value pairs,
            // and the other tables as grids, in this fixed order.
            html.AppendLine(SingleRowDt2Html(dt, tableProcInst));
            html.AppendLine(Dt2Html(actInst, tableActInst));
            html.AppendLine(Dt2Html(assign, tableAssign));
            html.AppendLine(Dt2Html(receiver, tableReceiver));
            html.AppendLine(Dt2Html(appAssign, tableAaassign));
            html.AppendLine(Dt2Html(appItem, tableAaitem));
            html.AppendLine(Dt2Html(actionLog, "T_WF_ACTIONEVENTLOG"));
            html.AppendLine(Dt2Html(procLink, "T_ASC_PROCINST"));
            html.AppendLine(SingleRowDt2Html(versionInfo, "T_WF_DEFVERSION"));
            html.Append("</body></html>");
            return html.ToString();
        }

        /// <summary>
        /// The class names defined here (`table`, `table-bordered`, `table-odd`) are the ones
        /// `Dt2Html` and `SingleRowDt2Html` emit, so they must change together.
        /// </summary>
        private string GetCss()
        {
            string css = @"<style type='text/css'>
html {
    font-family: sans-serif;
    -ms-text-size-adjust: 100%;
    -webkit-text-size-adjust: 100%;
}
 
body {
    margin: 10px;
}
table {
    border-collapse: collapse;
    border-spacing: 0;
}
 
td,th {
    padding: 0;
}
 
.table {
    border-collapse: collapse;
    border-spacing: 0;
    empty-cells: show;
    border: 1px solid #cbcbcb;
}
 
.table caption {
    color: #000;
    font: italic 85%/1 arial,sans-serif;
    padding: 1em 0;
    text-align: center;
}
 
.table td,.table th {
    border-left: 1px solid #cbcbcb;
    border-width: 0 0 0 1px;
    font-size: inherit;
    margin: 0;
    overflow: visible;
    padding: .2em .2em;
}
 
.table thead {
    background-color: #e0e0e0;
    color: #000;
    text-align: left;
    vertical-align: bottom;
}
 
.table td {
    background-color: transparent;
}

.table-odd td {
    background-color: #f2f2f2;
} 

.table-bordered td {
    border-bottom: 1px solid #cbcbcb;
}
 
.table-bordered tbody>tr:last-child>td {
    border-bottom-width: 0;
}
</style>";
            return css;
        }
        /// <summary>
        /// Renders one table as an `&lt;h1&gt;` title followed by a grid, with one header cell per
        /// column and one row per data row.
        /// </summary>
        private string Dt2Html(DataTable dt, string title)
        {
            // The `using` block disposes the passed table once the HTML is built, so each table is
            // rendered once and not reused afterwards.
            using (var db = dt)
            {
                StringBuilder result = new StringBuilder();
                result.AppendLine("<h1>" + title + "</h1>");
                result.AppendLine("<table class='table table-bordered'>");
                // A column-less empty table, which the export creates when a query is skipped,
                // yields an empty header row and an empty body.
                string colsOfhtml = string.Format("<tr>{0}</tr>", string.Join("", dt.Columns.Cast<DataColumn>().Select(col => ("<th>" + col.ColumnName + "</th>"))));
                result.AppendLine("<thead>" + colsOfhtml + "</thead>");
                // Rows with an odd index get `table-odd` for striping: rows 0, 1, 2 render plain,
                // striped, plain. Each cell value goes through `FormatValue`.
                var rowsString = string.Join("", dt.Rows.Cast<DataRow>().Select((dr, i) => string.Format("<tr{0}>{1}</tr>", i % 2 == 0 ? "" : " class='table-odd'", string.Join("", dt.Columns.Cast<DataColumn>().Select(col => ("<td>" + FormatValue(dr[col.ColumnName]) + "</td>"))))));
                result.AppendLine("<tbody>" + rowsString + "</tbody>");
                result.AppendLine("</table>");
                return result.ToString();
            }
        }

        /// <summary>
        /// Transposes the first row into one `&lt;tr&gt;` per column, holding the column name and
        /// that column's value; any further rows are ignored.
        /// </summary>
        private string SingleRowDt2Html(DataTable dt, string title)
        {
            using (var db = dt)
            {
                StringBuilder result = new StringBuilder();
                result.AppendLine("<h1>" + title + "</h1>");
                result.AppendLine("<table class='table table-bordered'>");
                result.AppendLine("<thead><th>Field</th><th>Value</th></thead>");
                // With no rows only the Field/Value header is written, which is the case when the
                // instance or version lookup finds nothing.
                if (dt.Rows.Count > 0)
                {
                    // Here striping follows the column index, because each column becomes one
                    // output row.
                    var rowsString = string.Join("", dt.Columns.Cast<DataColumn>().Select((col, i) => string.Format("<tr{0}><td>{1}</td><td>{2}</td></tr>", i % 2 == 0 ? "" : " class='table-odd'", col.ColumnName, FormatValue(dt.Rows[0][col.ColumnName]))));
                    result.AppendLine("<tbody>" + rowsString + "</tbody>");
                }
                result.AppendLine("</table>");
                return result.ToString();
            }
        }

        /// <summary>
        /// Turns a cell value into HTML-encoded text. null becomes an empty string, and `DBNull`
        /// also becomes empty, because its `ToString` returns "".
        /// </summary>
        private string FormatValue(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            string strText = "";
            if (obj is DateTime)
            {
                // Dates print as a literal 'T' followed by year-month-day and hour:minute:second
                // with milliseconds, so timestamps keep sub-second precision.
                strText = ((DateTime)obj).ToString("Tyyyy-MM-dd HH:mm:ss.fff");
            }
            else
            {
                strText = obj.ToString();
            }

            // Encoding makes values containing `<` or `&` show as text instead of markup.
            return HttpUtility.HtmlEncode(strText);
        }

        /// <summary>
        /// Filter clauses are added in this order: one-shot number and template filters, the status
        /// filter for the current form, the default sort, and finally the organisation filter.
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            if (!_funmber.IsNullOrEmptyOrWhiteSpace())
            {
                // Single quotes are doubled for the SQL literal, so O'Neil becomes 'O''Neil'. The
                // field is then cleared so the filter only applies to the first load.
                e.AppendQueryFilter(string.Format(" (fnumber = '{0}')", _funmber.Replace("'", "''")));
                _funmber = "";
            }
            if (!_templer.IsNullOrEmptyOrWhiteSpace())
            {
                e.AppendQueryFilter(string.Format(" (FTmpId.FName = '{0}')", _templer.Replace("'", "''")));
                _templer = "";
            }
            // `_form` is refreshed on every build because the same plug-in instance serves
            // whichever list form is open.
            _form = this.View.BillBusinessInfo.GetForm();
            if (_form.Id == WFBillConst.ProcManageProcInst)
            {
                // The main running list hides instances whose status is '1', '4' or '3'.
                e.AppendQueryFilter(string.Format(" (fstatus <> '{0}' and fstatus <> '{1}' and fstatus <> '{2}') ", "1", "4", "3"));
            }
            else if (_form.Id == WFBillConst.ProcManageProcInstException)
            {
                // Server time is used instead of client time, so the cutoff matches the database's
                // create times.
                DateTime sytime = TimeServiceHelper.GetSystemDateTime(base.Context);
                // The cutoff is written as an ODBC timestamp literal `{TS '...'}` so it can be
                // embedded in the SQL text.
                string thriteenBeforeString = sytime.AddMinutes(-_minuteCount).ToString("yyyy-MM-dd HH:mm:ss");
                // Selects instances with status '3', or status '0' created before the cutoff, or
                // status '2' that have at least one assignment but none with status '0'. The last
                // alternative is left open on purpose, so the clauses appended below refine only
                // that status '2' branch.
                string strSql = string.Format(@"(select fprocinstid  from t_wf_procinst a where  
	 a.fstatus ='3' or  (a.fstatus ='0' and a.fcreatetime < {0}) or
	(exists (select fassignid from t_wf_assign b where a.fprocinstid=b.fprocinstid and a.fstatus = '2' and b.fstatus <> '0') 
	 and
	 not exists (select fassignid from t_wf_assign b where a.fprocinstid=b.fprocinstid and a.fstatus = '2' and b.fstatus = '0') ",
"{TS '" + thriteenBeforeString + "' }");

                // The image-system parameter is compared by its string form with "True", ignoring
                // case; a missing value adds no clause.
                object useImageSystem = SystemParameterServiceHelper.GetParamter(this.View.Context, 0L, 0L, "ASC_SysParameter", "FUseImageSystem", 0L);
                if (useImageSystem != null)
                {
                    if (StringUtils.EqualsIgnoreCase(useImageSystem.ToString(), true.ToString()))
                    {
                        // When the image system is on, blocked instances that have a
                        // t_asc_procinst row with fstate 1 or 3 are dropped.
                        strSql += @"and
	 not exists (select fascprocinstid from t_asc_procinst b where a.fprocinstid=b.fprocinstid and a.fstatus = '2' and (b.fstate = 1 or b.fstate = 3)) ";
                    }
                }

                // Also drops blocked instances that have any activity instance recorded in
                // T_WF_MAPSTATEMQSTORE.
                strSql += @"and
	 not exists (select b.fprocinstid from t_wf_actinst b inner join T_WF_MAPSTATEMQSTORE c on b.factinstid = c.factinstid where a.fprocinstid = b.fprocinstid) ";

                // Closes the status '2' group and the subquery. Any further clause must be
                // appended before this line to stay inside the subquery.
                strSql += " )) ";
                e.AppendQueryFilter(string.Format(" fprocinstid in {0}", strSql));

            }

            // Newest-created-first is used only when the form defines no sort field of its own.
            if (_form.ListSortField.IsNullOrEmptyOrWhiteSpace())
            {
                e.AppendQueryOrderby(" FCreateTime Desc ");
            }

            // The organisation filter is appended last, on top of every clause above.
            AddWFManagerOrgFilter(e);
        }


        /// <summary>
        /// Captures the FNumber and FTempler open parameters. `OpenBackupView` passes both when it
        /// opens a list, so a list opened that way starts pre-filtered.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            if (!this.View.OpenParameter.GetCustomParameter("FNumber").IsNullOrEmpty())
            {
                _funmber = this.View.OpenParameter.GetCustomParameter("FNumber").ToString();
            }
            if (!this.View.OpenParameter.GetCustomParameter("FTempler").IsNullOrEmpty())
            {
                _templer = this.View.OpenParameter.GetCustomParameter("FTempler").ToString();
            }
        }

        /// <summary>
        /// The counter advances on every custom event. After ten earlier calls, the export and
        /// monitor buttons are added under the `tbDection` menu, and `BarItemClick` handles them by
        /// their keys.
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            if (enableWFDataImportMenu++ == 10) //要10次后才计数成功
            {
                // The items are built at runtime with fresh GUID ids; their keys
                // (`tbImportWFData`, `tbMonitor`) must match the upper-cased cases in
                // `BarItemClick`.
                var mainMenu = View.GetMainMenu();
                var barMenu = new BarButtonItem()
                {
                    Caption = new LocaleValue(ResManager.LoadKDString("导出流程数据", "002406030035464", SubSystemType.WF)),
                    Key = "tbImportWFData",
                    Name = "tbImportWFData",
                    Description = new LocaleValue(ResManager.LoadKDString("导出流程数据", "002406030035464", SubSystemType.WF)),
                    IsShowTitle = true,
                    Visible = 1,
                    Id = Guid.NewGuid().ToString()
                };
                mainMenu.AddMenuBarItem(barMenu, "tbDection");
                var barMenu2 = new BarButtonItem()
                {
                    Caption = new LocaleValue("监视流程数据"),
                    Key = "tbMonitor",
                    Name = "tbMonitor",
                    Description = new LocaleValue("监视流程数据"),
                    IsShowTitle = true,
                    Visible = 1,
                    Id = Guid.NewGuid().ToString()
                };
                mainMenu.AddMenuBarItem(barMenu2, "tbDection");
            }
        }

        /// <summary>
        /// Sets toolbar visibility and permissions after binding: the backup button is hidden on
        /// every form, and the other buttons are gated by form id and permission items.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.View.GetMainBarItem("tbBackUp").Visible = false;
            var formId = View.BillBusinessInfo.GetForm().Id;
            if (formId == WFBillConst.ProcManageProcInst || formId == WFBillConst.ProcManageProcInstException)
            {
                // Pause, resume, terminate, jump and detection buttons are permission-checked only
                // on the running and exception lists.
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.Pause, "tbPause");
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.Resume, "tbResume");
                // The Terminate permission item gates all three abort buttons.
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.Terminate, "tbAbortGroup");
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.Terminate, "tbAbort");
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.Terminate, "tbAbortWithOutUnAudit");
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.WFForwardNextNode, "tbForwardNextNode");
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.WFDection, "tbDection");
            }

            // The exception list never offers pause; blocked instances there are handled through
            // resume or abort.
            if(formId == WFBillConst.ProcManageProcInstException)
            {
                this.View.GetMainBarItem("tbPause").Visible = false;
            }


            // The ended-history list hides cleanup and detection, while the history list shows
            // cleanup only when the user holds its permission item.
            if (StringUtils.EqualsIgnoreCase(formId, WFBillConst.ProcManageProcInstEndHis))
            {
                View.GetMainBarItem("tbCleanUp").Visible = false;
                View.GetMainBarItem("tbDection").Visible = false;
            }
            else if(StringUtils.EqualsIgnoreCase(formId, WFBillConst.ProcManageProcInstHis))
            {
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, "545c707f761531", "tbCleanUp");
            }

            // Viewing the flow chart is permission-checked on every form this plug-in serves.
            WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.WFChart, "tbViewProcess");

            // An optional `multiSelect` open parameter switches multi-selection on the `FList`
            // grid.
            if (this.View.OpenParameter != null && !(this.View.OpenParameter.GetCustomParameter("multiSelect").IsNullOrEmpty()))
            {
                var list = View.GetControl<EntryGrid>("FList");
                bool FlagOfMultiSelect = false;
                // An unparsable or non-boolean value leaves the flag false, so multi-select is
                // turned off.
                bool.TryParse(Convert.ToString(this.View.OpenParameter.GetCustomParameter("multiSelect")), out FlagOfMultiSelect);
                if (list != null)
                {
                    list.SetCustomPropertyValue("IsListMultiSel", FlagOfMultiSelect);
                }

            }

            // The bill-view button is permission-checked only on the four process-instance list
            // forms.
            if (StringUtils.EqualsIgnoreCase(formId, WFBillConst.ProcManageProcInst) || StringUtils.EqualsIgnoreCase(formId, WFBillConst.ProcManageProcInstHis) || StringUtils.EqualsIgnoreCase(formId, WFBillConst.ProcManageProcInstException) || StringUtils.EqualsIgnoreCase(formId, WFBillConst.ProcManageProcInstEndHis))
            {
                WorkflowPermissionHelper.RightCheckForBarItem(View, WFDynamicFormConst.ProcManager, WFPermissionItemId.WFBillView, "tbBillView");
            }


        }
        /// <summary>
        /// Runs only on the exception list, where the `FFAILUREOUTINFO` cell is prefixed with a
        /// reason derived from the row's `FStatus`.
        /// </summary>
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            base.FormatCellValue(args);

            var formId = View.BillBusinessInfo.GetForm().Id;
            var isExceptionFormCtrl = formId == WFBillConst.ProcManageProcInstException;
            if (!isExceptionFormCtrl)
            {
                return;
            }
            // Upper-casing makes the column-key match case-insensitive.
            if (args.Header.Key.ToUpper() == "FFAILUREOUTINFO")
            {
                // Status '2' gets the blocked tip and status '0' gets the timeout tip with the
                // 30-minute figure. Any other status leaves the tip empty, so the cell only gains
                // a leading space.
                string fStatus = Convert.ToString(args.DataRow["FStatus"]);
                string exceptionTip = string.Empty;
                if (fStatus == "2")
                {
                    exceptionTip = ResManager.LoadKDString("当前流程阻塞：流程还在运行中，没有待办任务，流程未能继续往下运行！", "002406030048719",
                        SubSystemType.WF);
                }
                else if (fStatus == "0")
                {
                    exceptionTip = string.Format(
                        ResManager.LoadKDString(
                            "当前流程准备超时：流程启动后，未在{0}分钟内进入运行状态！", "002406030048720",
                            SubSystemType.WF), _minuteCount);
                }
                args.FormateValue = $"{exceptionTip} {args.FormateValue}";
            }
        }

        /// <summary>
        /// 处理工具栏上批量处理的事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Keys are collected from every selected row. Batch actions use this list, while the
            // view, bill and log actions use the current row instead.
            base.ToolBarItemClick(e);
            List<string> procInsts = new List<string>();
            if (ListView.SelectedRowsInfo != null)
            {
                foreach (var selRow in ListView.SelectedRowsInfo)
                {
                    procInsts.Add(selRow.PrimaryKeyValue);
                }
            }
            // Keys are upper-cased, so the cases below match toolbar keys in any letter case.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBPAUSE":

                    // Pause, abort and resume return without any message when nothing is selected.
                    if (procInsts.Count == 0)
                    {
                        return;
                    }
                    // `ChangeProcInstStatus` returns before the user answers its prompt, so the
                    // value written to `e.Cancel` does not depend on the outcome.
                    e.Cancel = ProcManageProcInst.ChangeProcInstStatus(View, procInsts, ProcInstanceStateType.Pause);
                    break;

                // Both of these keys abort with un-audit (`true`); `TBABORTWITHOUTUNAUDIT` passes
                // `false`.
                case "TBABORTGROUP":
                case "TBABORT":
                    if (procInsts.Count == 0) return;
                    e.Cancel = ProcManageProcInst.ChangeProcInstStatus(View, procInsts, ProcInstanceStateType.Abort, true);
                    break;
                case "TBABORTWITHOUTUNAUDIT":
                    if (procInsts.Count == 0) return;
                    e.Cancel = ProcManageProcInst.ChangeProcInstStatus(View, procInsts, ProcInstanceStateType.Abort, false);
                    break;

                case "TBRESUME":
                    if (procInsts.Count == 0)
                    {
                        return;
                    }
                    e.Cancel = ProcManageProcInst.ChangeProcInstStatus(View, procInsts, ProcInstanceStateType.Resume);
                    break;
                // Only the current row is used, so with several rows selected the chart shows just
                // the focused instance.
                case "TBVIEWPROCESS":
                    if (ListView.CurrentSelectedRowInfo == null) return;
                    string procInstId = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
                    ShowProcess(procInstId);
                    break;
                case "TBEXCEPTIONQUEUE":
                    ShowExceptionQueueForm();
                    break;
                // Backup and cleanup set `Cancel` after starting their own confirmation or
                // child-form flow.
                case "TBBACKUP":
                    BackUpWFData();
                    e.Cancel = true;
                    break;
                case "TBCLEANUP":
                    CleanUpWFData();
                    e.Cancel = true;
                    break;
                // The jump flow does its own validation and rejects empty or multiple selections
                // with a warning.
                case "TBFORWARDNEXTNODE":
                    JumpNextActivity(procInsts);
                    break;
                case "TBVIEWBACKUP":
                    OpenBackupView();
                    break;
                case "TBBILLVIEW":

                    if (ListView.CurrentSelectedRowInfo == null)
                    {
                        return;
                    }
                    string formId;
                    string keyValue;
                    // The process instance is resolved to its business form id and bill key, and
                    // that bill is opened.
                    ProcManageServiceHelper.GetFormIdAndKeyValue(View.Context, ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out formId, out keyValue);
                    WorkflowPlugInHelper.OpenBillWindow(View, formId, keyValue);
                    break;
                case "TBDECTION":
                    ShowDectionBill();
                    break;
                case "TBIMPORTWFDATA":
                    // The export accepts exactly one selected instance; none or several show a
                    // notice and stop.
                    if (!procInsts.Any())
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", Kingdee.BOS.Resource.SubSystemType.WF),
                          "", MessageBoxType.Notice);
                        return;
                    }
                    if (procInsts.Count > 1)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("不支持批量操作，请重新选择数据。", "002406030035513", Kingdee.BOS.Resource.SubSystemType.WF),
                       "", MessageBoxType.Notice);
                        return;
                    }
                    this.ImportWFData(procInsts[0]);
                    break;

                case "TBWFLOG":
                    if (ListView.CurrentSelectedRowInfo == null)
                    {
                        return;
                    }
                    WorkflowPlugInHelper.ShowWFLogByProcInstId(this.View, ListView.CurrentSelectedRowInfo.PrimaryKeyValue);
                    break;
                // Opens the data monitor form in a new main tab and needs no selection.
                case "TBMONITOR":
                    var param = new DynamicFormShowParameter();
                    param.FormId = "WF_DataMonitor";
                    param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                    this.View.ShowForm(param);
                    break;
            }
        }

        /// <summary>
        /// 处理实体按钮的事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            // Adds no behaviour of its own; the base handling is kept.
            base.EntryButtonCellClick(e);
        }


        /// <summary>
        /// A `rowKey` of -1 means the focused row. Otherwise the row is looked up on the current
        /// page, and `First` throws when no row has that key.
        /// </summary>
        protected virtual string GetSelectedProcInstId(int rowKey = -1)
        {
            string procInstId = string.Empty;
            if (rowKey == -1)
            {
                procInstId = this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
            }
            else
            {
                procInstId = this.ListView.CurrentPageRowsInfo.First(t => t.RowKey == rowKey).PrimaryKeyValue;
            }
            return procInstId;
        }


        /// <summary>
        /// Builds the prompt and result texts, then asks Yes/No. On Yes, an abort may first collect
        /// a disposition text, and then `ChangeProcInstStatusCore` does the work inside the
        /// callback.
        /// </summary>
        public static bool ChangeProcInstStatus(IDynamicFormView view, List<string> procInsts, ProcInstanceStateType processType, bool withUnAudit = false)
        {
            string successMsg;
            string unSuccessMsg;
            string prompt;
            GetMessageByProcessType(processType, out prompt, out successMsg, out unSuccessMsg, procInsts);
            // `Cancel` is never changed after this line, so callers always receive false.
            bool Cancel = false;
            view.ShowMessage(prompt, MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
            {
                if (result == MessageBoxResult.Yes)
                {
                    var procInstStatusArgs = new ProcInstStatusArgs
                    {
                        ProcessType = processType,
                        SuccessMsg = successMsg,
                        UnSuccessMsg = unSuccessMsg,
                        WithUnAudit = withUnAudit
                    };
                    // The disposition form opens only for aborts when `IsShowDispositionInput`
                    // approves. Its return value is stored as a string before the core runs.
                    if (processType == ProcInstanceStateType.Abort && IsShowDispositionInput(view, withUnAudit))
                    {
                        var param = new DynamicFormShowParameter();
                        param.FormId = "WF_DispositionInput";
                        view.ShowForm(param, delegate (FormResult formResult)
                        {
                            procInstStatusArgs.Disposition = ObjectUtils.Object2String(formResult.ReturnData);
                            ChangeProcInstStatusCore(view, procInsts, procInstStatusArgs);
                        });
                    }
                    else
                    {
                        ChangeProcInstStatusCore(view, procInsts, procInstStatusArgs);
                    }
                }
            }, "", MessageBoxType.Notice);
            return Cancel;
        }

        private static void ChangeProcInstStatusCore(IDynamicFormView view, List<string> procInsts, ProcInstStatusArgs procInstStatusArgs)
        {
            // Aborts with un-audit go through the bill-level un-audit path, and aborts without
            // un-audit through the bill-level abort path. Only pause and resume reach the status
            // service below.
            if (procInstStatusArgs.ProcessType == ProcInstanceStateType.Abort && procInstStatusArgs.WithUnAudit)
            {
                DoAbortProcessInstance(view, procInsts, procInstStatusArgs.Disposition);
                return;
            }
            if (procInstStatusArgs.ProcessType == ProcInstanceStateType.Abort)
            {
                AbortProcInstWithOutUnAudit(view, procInsts, procInstStatusArgs.Disposition);
                return;
            }

            // Instances for which the service returns nothing are skipped, and an empty result
            // does nothing.
            List<ProcInstAssign> procInstAssigns = ProcManageServiceHelper.GetProcInstStatus(view.Context, procInsts.ToArray());
            bool FailedByNoMember = false;
            if (procInstAssigns != null && procInstAssigns.Count > 0)
            {
                foreach (ProcInstAssign procInstAssign in procInstAssigns)
                {
                    // Instances changed from the exception list are flagged so the service can
                    // tell them apart.
                    if (view.BillBusinessInfo.GetForm().Id == WFBillConst.ProcManageProcInstException)
                    {
                        procInstAssign.IsException = true;
                    }
                    if (procInstAssign.FailedByNoMember)
                    {
                        FailedByNoMember = true;
                        break;
                    }
                }
                // A pause, or a resume where no instance was suspended for lack of participants,
                // changes status directly. Otherwise the user is first offered a forward to new
                // receivers.
                if (procInstStatusArgs.ProcessType == ProcInstanceStateType.Pause || !FailedByNoMember)
                {
                    DoChangeProcInstStatus(view, procInstAssigns, procInstStatusArgs);
                    return;
                }
                // The forward form is relabelled: OK forwards and cancel resumes directly, with
                // multi-select on and the disposition hidden.
                DynamicFormShowParameter showParam = new DynamicFormShowParameter();
                showParam.FormId = WFDynamicFormConst.AssignmentForwardForm;
                showParam.Caption = ResManager.LoadKDString("流程因无参与人而挂起，恢复时，可选择转发：", "002406030026627", SubSystemType.WF);
                showParam.CustomParams["okcaption"] = ResManager.LoadKDString("转发", "002406030026628", SubSystemType.WF);
                showParam.CustomParams["cancelcaption"] = ResManager.LoadKDString("直接恢复", "002406030026629", SubSystemType.WF);
                showParam.CustomParams["mulselected"] = "true";
                showParam.CustomParams.Add("WFHideDisposition", "1");
                // A result with no data stops the flow. A result with data but no receiver ids
                // still resumes, passing an empty receiver list.
                view.ShowForm(showParam, delegate (FormResult formResult)
                {
                    if (formResult.ReturnData != null)
                    {
                        List<object> list = formResult.ReturnData as List<object>;
                        List<long> chosenReceiverIds = new List<long>();
                        // The receiver ids are expected as a `List<long>` in the first element of
                        // the returned list; any other shape is treated as no receivers.
                        if (list != null && list.Count > 0 && list[0] is List<long>)
                        {
                            chosenReceiverIds = (List<long>)list[0];
                        }
                        // Only instances flagged `FailedByNoMember` receive the chosen handlers;
                        // the others pass through unchanged.
                        if (chosenReceiverIds != null && chosenReceiverIds.Count > 0)
                        {
                            foreach (ProcInstAssign item in procInstAssigns)
                            {
                                GetNextActHandler(item, chosenReceiverIds);
                            }
                        }
                        DoChangeProcInstStatus(view, procInstAssigns, procInstStatusArgs, chosenReceiverIds);
                        IAssignmentService service = ServiceFactory.GetService<IAssignmentService>(view.Context);
                        // The forward log is written for all selected instances with the chosen
                        // ids, even when that list is empty.
                        service.WriteAssignmentForwardLog(view.Context, procInsts, chosenReceiverIds);
                    }
                });

            }
        }

        /// <summary>
        /// Sends the status change, turns each returned instance into a batch-result line named by
        /// its number, and refreshes the list when at least one instance succeeded.
        /// </summary>
        private static void DoChangeProcInstStatus(IDynamicFormView view, List<ProcInstAssign> procInstAssigns, ProcInstStatusArgs procInstStatusArgs, List<long> newReceiverIds = null)
        {
            bool actSuccess = false;
            List<ProcInstAssign> list = ProcManageServiceHelper.ChangeProcInstStatus(view.Context, procInstAssigns, procInstStatusArgs.ProcessType, newReceiverIds);
            OperateResultCollection operateResultCollection = new OperateResultCollection();
            foreach (var current in list)
            {
                var operateResult = new OperateResult
                {
                    Name = current.Number,
                    Message = (current.IsSuccess ? procInstStatusArgs.SuccessMsg : procInstStatusArgs.UnSuccessMsg),
                    SuccessStatus = current.IsSuccess
                };
                // An inner exception overrides the success flag and message, so the line shows as
                // failed with the exception text. `actSuccess` still follows `IsSuccess`.
                if (current.InnerException != null)
                {
                    operateResult.SuccessStatus = false;
                    operateResult.Message = current.InnerException.Message;
                }
                operateResultCollection.Add(operateResult);
                if (current.IsSuccess)
                {
                    actSuccess = true;
                }
            }
            view.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
            if (actSuccess)
            {
                view.Refresh();
            }
        }


        /// <summary>
        /// Wraps the disposition in an operate option under `abortDisposition`, runs the grouped
        /// abort and shows the merged result.
        /// </summary>
        private static void AbortProcInstWithOutUnAudit(IDynamicFormView view, List<string> procInsts, string disposition)
        {
            var option = OperateOption.Create();
            option.SetVariableValue("abortDisposition", disposition);
            var result = AbortProcInstWithOutUnAudit(view.Context, procInsts, option);
            view.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
            if (result.IsSuccess)
            {
                view.Refresh();
            }
        }
        /// <summary>
        /// Groups the instances by business form and aborts each form's bills with that form's
        /// abort operation, merging the results. For example, P1 and P2 on form A and P3 on form B
        /// give two calls, with ProcInstIds [P1,P2] and then [P3].
        /// </summary>
        public static IOperationResult AbortProcInstWithOutUnAudit(Context context, List<string> procInsts, OperateOption option)
        {
            var lstPibiMap = ProcManageServiceHelper.GetFormIdAndKeyValue(context, procInsts.ToArray());
            // Each form id appears once; the rows for each form are filtered again inside the
            // loop.
            var lstFormIds = lstPibiMap.Select(m => ObjectUtils.Object2String(m["FObjectTypeId"])).Distinct().ToList();
            IOperationResult result = new OperationResult();
            lstFormIds.ForEach(formId =>
            {
                var businessInfo = FormMetaDataCache.GetCachedFormMetaData(context, formId);
                // When the form defines no abort operation, an empty operation name is passed on.
                var operation = businessInfo.BusinessInfo.GetForm().FormOperations.FirstOrDefault(p => p.OperationId == FormOperation.Operation_AbortProcInst);
                string opName = operation == null ? string.Empty : operation.Operation;
                var lstKv = lstPibiMap.Where(m => StringUtils.EqualsIgnoreCase(formId, ObjectUtils.Object2String(m["FObjectTypeId"]))).ToList();
                var billIds = lstKv.Select(m => ObjectUtils.Object2String(m["FKeyValue"])).Distinct().ToArray();
                var procInstIds = lstKv.Select(m => ObjectUtils.Object2String(m["FProcInstId"])).Distinct().ToArray();
                // One option object is shared across forms, so `ProcInstIds` is overwritten before
                // each call and must be set right before it.
                option.SetVariableValue("ProcInstIds", procInstIds);
                var tempResult = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.AbortProcInst(context, businessInfo.BusinessInfo, billIds, opName, option);
                result.MergeResult(tempResult);
            });
            return result;
        }


        /// <summary>
        /// Gives an instance suspended for lack of participants the chosen receivers as handlers of
        /// its failed activity. Instances without that flag are left untouched.
        /// </summary>
        private static void GetNextActHandler(ProcInstAssign procInst, List<long> receiverIds)
        {
            if (!procInst.FailedByNoMember)
            {
                return;
            }
            Dictionary<int, List<UserMember>> nextActHandler = new Dictionary<int, List<UserMember>>();
            List<UserMember> nextActVal = new List<UserMember>();
            foreach (var id in receiverIds)
            {
                nextActVal.Add(new UserMember() { Id = id.ToString() });
            }
            // The map is keyed by the failed activity id and replaces any earlier `NextActHandler`
            // on the instance.
            nextActHandler[procInst.FailedActId] = nextActVal;
            procInst.NextActHandler = nextActHandler;
        }

        /// <summary>
        /// Chooses the allowed-state and action names for each operation type. For types other than
        /// resume, pause and abort both names stay empty.
        /// </summary>
        private static void GetMessageByProcessType(ProcInstanceStateType processType, out string prompt, out string success, out string unSuccess, List<string> procInsts)
        {
            string processTypeName = "";
            string processStatusName = "";
            switch (processType)
            {
                case ProcInstanceStateType.Resume:
                    processTypeName = ResManager.LoadKDString("挂起、暂停、阻塞", "002406030049082", SubSystemType.WF);
                    processStatusName = ResManager.LoadKDString("恢复", "002406030017755", SubSystemType.WF);
                    break;
                case ProcInstanceStateType.Pause:
                    processTypeName = ResManager.LoadKDString("运行中", "002406030017758", SubSystemType.WF);
                    processStatusName = ResManager.LoadKDString("暂停", "002406030017761", SubSystemType.WF);
                    break;
                case ProcInstanceStateType.Abort:
                    processTypeName = ResManager.LoadKDString("运行中、挂起、暂停", "002406030017764", SubSystemType.WF);
                    processStatusName = ResManager.LoadKDString("终止", "002406030017767", SubSystemType.WF);
                    break;
            }
            // The pause prompt is a fixed sentence; the other prompts include the action, the
            // required states and the number of selected instances.
            if (processType == ProcInstanceStateType.Pause)
            {
                prompt = ResManager.LoadKDString("暂停操作仅针对运行中状态的流程实例有效，请确认是否继续暂停？", "002406030017770", SubSystemType.WF);
            }
            else
            {
                // The count shows 0 for an empty or null list, so formatting does not fail.
                prompt = string.Format(ResManager.LoadKDString("{0}操作仅针对{1}状态的流程实例有效，{0}后将无法恢复到之前状态！请确认是否继续对所选的 {2} 条流程实例进行{0}？", "002406030035300", SubSystemType.WF), processStatusName, processTypeName, ListUtils.IsEmpty(procInsts) ? 0 : procInsts.Count());
            }
            success = string.Format(ResManager.LoadKDString("流程实例{0}成功", "002406030017776", SubSystemType.WF), processStatusName);
            unSuccess = string.Format(ResManager.LoadKDString("流程实例{0}失败，流程实例必需为{1}状态", "002406030017779", SubSystemType.WF), processStatusName, processTypeName);
        }

        private void ShowProcess(string procInstId)
        {
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(this.View, procInstId);
        }


        /// <summary>
        /// Aborts with un-audit, grouped by business form as in `AbortProcInstWithOutUnAudit`. It
        /// then lets `CheckOperationResult` decide between success and a retry.
        /// </summary>
        private static void DoAbortProcessInstance(IDynamicFormView view, List<string> procInsts, string disposition, OperateOption option = null)
        {
            // The option is built only on the first call. A retry passes the option returned by
            // the check, so this block is skipped.
            if (option == null)
            {
                option = OperateOption.Create();
                option.SetVariableValue("abortDisposition", disposition);
                option.SetVariableValue("procOperationType", ProcOperationType.Abort);
            }
            var lstPibiMap = ProcManageServiceHelper.GetFormIdAndKeyValue(view.Context,
                procInsts.ToArray());
            var lstFormIds =
                lstPibiMap.Select(m => ObjectUtils.Object2String(m["FObjectTypeId"])).Distinct().ToList();
            IOperationResult result = new OperationResult();
            lstFormIds.ForEach(formId =>
            {
                var businessInfo = FormMetaDataCache.GetCachedFormMetaData(view.Context, formId);
                // This path uses the abort-with-un-audit operation id instead of the plain abort
                // id.
                var operation =
                    businessInfo.BusinessInfo.GetForm()
                        .FormOperations.FirstOrDefault(
                            p => p.OperationId == FormOperation.Operation_AbortWithUnAuditProcInst);
                string opName = operation == null ? string.Empty : operation.Operation;
                var lstKv =
                    lstPibiMap.Where(m => StringUtils.EqualsIgnoreCase(formId, ObjectUtils.Object2String(m["FObjectTypeId"]))).ToList();
                var billIds = lstKv.Select(m => ObjectUtils.Object2String(m["FKeyValue"])).Distinct().ToArray();
                var procInstIds =
                    lstKv.Select(m => ObjectUtils.Object2String(m["FProcInstId"])).Distinct().ToArray();
                option.SetVariableValue("ProcInstIds", procInstIds);
                var tempResult = BusinessDataServiceHelper.AbortWithUnAudit(view.Context, businessInfo.BusinessInfo, billIds, opName, option);
                result.MergeResult(tempResult);
            });

            // On a retry the callback sets `WF_ForceIgnoreWarning` and runs the whole abort again
            // with the option from the check. The list refreshes only when the check reports
            // success.
            bool Success = WorkflowPlugInHelper.CheckOperationResult(view, result, option,
                                (formResult, interResult, opOption) =>
                                {
                                    option.SetVariableValue("WF_ForceIgnoreWarning", true);
                                    DoAbortProcessInstance(view, procInsts, disposition, opOption);
                                }
            );

            if (Success)
            {
                view.Refresh();
            }
        }

        /// <summary>
        /// Archives ended processes in the background once the system parameter allows it and the
        /// user confirms. A progress form stays open until the job finishes.
        /// </summary>
        private void BackUpWFData()
        {
            object objIsBackUp = SystemParameterServiceHelper
                .GetParamter(this.Context,
                    0L,
                    0L,
                    "WF_SystemParameter",
                    "FBackUp",
                    0L);
            // `Convert.ToBoolean` of a null parameter gives false, so an unset parameter blocks
            // archiving.
            bool boolIsBackUp = Convert.ToBoolean(objIsBackUp);

            if (boolIsBackUp == false)
            {
                var strMsg = ResManager
                                            .LoadKDString(@"未执行归档，请联系管理员勾选系统参数“允许把已经结束的流程，迁移到历史表”后再执行归档。",
                                            "002406000003383",
                                                SubSystemType.WF);
                this.View.ShowMessage(strMsg);
                return;
            }

            string message =
                       ResManager.LoadKDString("数据归档，如果未归档数据量众多，可能需要花费较长时间。建议通过定时服务完成数据归档，您确认继续？",
                           "002406000001619",
                       SubSystemType.WF);
            // Nothing else happens unless the user answers OK.
            this.View.ShowMessage(message, MessageBoxOptions.OKCancel, (askResult) =>
            {
                if (askResult == MessageBoxResult.OK)
                {
                    var titleValue = ResManager.LoadKDString("数据归档完成", "002406000002425",
                                SubSystemType.WF);

                    // The audit log entry, with its "completed" description, is written before the
                    // archive job is queued.
                    var logg = new LogObject();
                    logg.Environment = OperatingEnvironment.Distributed;
                    logg.OperateName = ResManager.LoadKDString("数据归档", "002406000002424",
                                    SubSystemType.WF);
                    logg.ObjectTypeId = "WF_ProcInstBill";
                    logg.SubSystemId = this.View.OpenParameter.SubSystemId;
                    logg.Description = titleValue;
                    LogServiceHelper.WriteLog(this.Context, logg);

                    // The progress form opens right away with an empty close callback; it is
                    // closed from the job's `finally` block.
                    DynamicFormShowParameter progressFormParameter = ViewUtils.ShowProcessForm(View,
                            (fr) => { },
                            true,
                            ResManager.LoadKDString(@"正在进行数据归档", "002406000001620",
                                        SubSystemType.WF));
                    // The session progress value is set to 50 while the job is queued and to 100
                    // when it ends.
                    this.View.Session["ProcessRateValue"] = 50;
                    MainWorker.QuequeTask(this.Context, () =>
                {
                    try
                    {
                        ProcManageServiceHelper.BackUpProcInst(this.Context);
                    }
                    finally
                    {
                        // This cleanup runs on success and on failure, so the progress form always
                        // closes and the completion notice shows either way.
                        this.View.Session["ProcessRateValue"] = 100;
                        IDynamicFormView progressFormVr = View.GetView(progressFormParameter.PageId);
                        if (progressFormVr != null)
                        {
                            progressFormVr.Close();
                            View.SendDynamicFormAction(progressFormVr);
                        }
                        this.View.ShowMessage(titleValue, MessageBoxType.Notice);
                    }

                }, result =>
                {
                    // Exceptions from the job reach this completion callback and go to the
                    // workflow log instead of the user.
                    if (result.Exception != null)
                    {
                        LogBackUpException(result.Exception);
                    }
                }
                );

                }
            });
        }
        /// <summary>
        /// Writes the message and stack trace of a failed archive to the workflow log. Logging
        /// errors are swallowed so the completion callback cannot throw.
        /// </summary>
        private void LogBackUpException(Exception exp)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(ResManager.LoadKDString("流程归档出错", "002406000003379", SubSystemType.WF));
                sb.Append(ResManager.LoadKDString("错误消息：", "002525030028587", SubSystemType.WF)).AppendLine(exp.Message);
                sb.AppendLine(ResManager.LoadKDString("错误堆栈：", "002525030028588", SubSystemType.WF));
                sb.AppendLine(exp.StackTrace);
                ILog wfLog = LogFactory.GetLog(WorkflowEnvironment.Config);
                wfLog.Error(sb.ToString());
            }
            catch
            {
                //ignore
            }
        }
        /// <summary>
        /// Asks which cleanups to run, then runs the selected ones in the background behind a
        /// progress form, using the same pattern as archiving.
        /// </summary>
        private void CleanUpWFData()
        {
            var param = new DynamicFormShowParameter();
            param.FormId = "WF_DataClean";
            this.View.ShowForm(param, (formResult) =>
            {
                bool cleanUpTestLog = false;
                bool cleanUpRedundance = false;
                // A null result means no cleanup. A result of another type makes the cast throw.
                List<bool> result = (List<bool>)formResult.ReturnData;
                // Element 0 selects the test-log cleanup and element 1 the redundancy cleanup;
                // fewer than two elements leaves both off.
                if (result != null && result.Count >=2)
                {
                    cleanUpTestLog = result[0];
                    cleanUpRedundance = result[1];
                }

                // With neither chosen, nothing is logged or queued.
                if (!cleanUpTestLog && !cleanUpRedundance)
                {
                    return;
                }
                var log = new LogObject();
                log.Environment = OperatingEnvironment.Distributed;
                log.OperateName = ResManager.LoadKDString("数据清理",
                        "002406000002422",
                        SubSystemType.WF);
                log.ObjectTypeId = "WF_ProcInstBill";
                log.SubSystemId = this.View.OpenParameter.SubSystemId;
                log.Description = ResManager.LoadKDString("数据清理完成", "002406000002423",
                        SubSystemType.WF);
                LogServiceHelper.WriteLog(this.Context, log);
                // The view is captured in a local so the queued job and its cleanup use the view
                // that started them.
                var lview = this.View;
                DynamicFormShowParameter progressFormParameter = ViewUtils.ShowProcessForm(lview,
                        (fr) => { },
                        true,
                        ResManager.LoadKDString(@"正在进行数据清理", "002406000005597",
                                    SubSystemType.WF));
                lview.Session["ProcessRateValue"] = 50;
                MainWorker.QuequeTask(() =>
                {
                    try
                    {
                        // The two cleanups run one after the other, and an exception in the first
                        // skips the second.
                        if (cleanUpTestLog)
                        {
                            ProcManageServiceHelper.CleanUpTestLogData(lview.Context);
                        }
                        if (cleanUpRedundance)
                        {
                            ProcManageServiceHelper.CleanUpRedundanceLog(lview.Context);
                        }
                    }
                    finally
                    {
                        // The `finally` block closes the progress form and shows the completion
                        // text even when a cleanup fails.
                        lview.Session["ProcessRateValue"] = 100;
                        IDynamicFormView progressFormVr = lview.GetView(progressFormParameter.PageId);
                        if (progressFormVr != null)
                        {
                            progressFormVr.Close();
                            lview.SendDynamicFormAction(progressFormVr);
                        }
                        lview.ShowMessage(log.Description, MessageBoxType.Notice);
                    }

                }, asynResult =>
                {
                    if (asynResult.Exception != null)
                    {
                        LogCleanException(asynResult.Exception);
                    }
                }
                );
            });

        }

        /// <summary>
        /// Works like `LogBackUpException`, with the cleanup heading.
        /// </summary>
        private void LogCleanException(Exception exp)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(ResManager.LoadKDString("数据清理出错", "002406000005598", SubSystemType.WF));
                sb.Append(ResManager.LoadKDString("错误消息：", "002525030028587", SubSystemType.WF)).AppendLine(exp.Message);
                sb.AppendLine(ResManager.LoadKDString("错误堆栈：", "002525030028588", SubSystemType.WF));
                sb.AppendLine(exp.StackTrace);
                ILog wfLog = LogFactory.GetLog(WorkflowEnvironment.Config);
                wfLog.Error(sb.ToString());
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Opens the exception-queue form without arguments.
        /// </summary>
        private void ShowExceptionQueueForm()
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "WF_ExceptionQueue";
            this.View.ShowForm(param);
        }


        /// <summary>
        /// Validates a single selection, loads the possible jumps, and then jumps directly when
        /// there is one choice or asks the user to pick one. With no jump infos at all, nothing
        /// happens.
        /// </summary>
        private void JumpNextActivity(List<string> procInsts)
        {
            ProcInstAssign procInst = JumpValidate(procInsts);
            if (procInst == null)
            {
                return;
            }

            // Each jump info pairs a current activity instance with the activities it can move to.
            var jumpInfos = AssignmentServiceHelper.GetJumpInfos(this.Context, procInst.ProcInstId);

            JumpInfoModel jumpInfo = null;
            //只有一个可跳
            if (jumpInfos.Length == 1 && jumpInfos[0].TargetActivities.Count <= 1)
            {
                // One info with at most one target jumps without asking; a missing target is later
                // reported as "next node does not exist".
                jumpInfo = jumpInfos.First();
                Activity targetActivity = jumpInfo.TargetActivities.FirstOrDefault();
                JumpNextActivity(procInsts, procInst, jumpInfo, targetActivity);
                return;
            }
            // Several infos, or any info with several targets, open the picker form.
            if (jumpInfos.Length > 1 || jumpInfos.Any(j=>j.TargetActivities.Count > 1))
            {
                var param = new DynamicFormShowParameter();
                
                param.FormId = "WF_TZ_NextActivity";
                param.CustomComplexParams.Add("jumpInfos", jumpInfos);
                this.View.ShowForm(param, formResult =>
                {
                    object activityObj = formResult.ReturnData;
                    if (activityObj == null)
                    {
                        return;
                    }
                    // The picker returns a pair of current activity-instance id and target
                    // activity id as text, and the id is matched by string comparison.
                    var kv = (KeyValuePair<string, string>)activityObj;
                    var curActivityInstId = kv.Key;
                    jumpInfo = jumpInfos
                            .First(r => r.CurActivityInstId == curActivityInstId);
                    // `First` throws if no info has the returned instance id. A target id that
                    // matches nothing leaves `targetActivity` null, which the status check
                    // rejects.
                    Activity targetActivity = jumpInfo.TargetActivities
                            .FirstOrDefault(r => r.ActivityId.ToString() == kv.Value);
                    JumpNextActivity(procInsts, procInst, jumpInfo, targetActivity);
                }
                );
            }
        }

        /// <summary>
        /// Checks the jump, confirms it, checks again after Yes, then jumps, logs the jump and
        /// shows a success message that refreshes the list.
        /// </summary>
        private void JumpNextActivity(List<string> procInsts, ProcInstAssign procInst,
                JumpInfoModel jumpInfo, Activity targetActivity)
        {
            try
            {
                // This first check stops an impossible jump before the user is asked to confirm.
                if (!CheckActivityStatus(procInst, jumpInfo, targetActivity))
                {
                    return;
                }
                // The jump always starts from exactly one source activity instance.
                List<string> lstSourceInstIds = new List<string>();
                lstSourceInstIds.Add(jumpInfo.CurActivityInstId);
                this.View.ShowMessage(ResManager.LoadKDString("跳转之后将无法恢复到以前状态，请确认是否继续？", "002406000005107",
                    SubSystemType.WF), MessageBoxOptions.YesNo,
                    (result1) =>
                    {
                        if (result1 == MessageBoxResult.Yes)
                        {
                            // The check is repeated after confirmation, so the bill status is read
                            // again at the moment of the jump.
                            if (!CheckActivityStatus(procInst, jumpInfo, targetActivity))
                            {
                                return;
                            }
                            BOSWorkflowServiceHelper.JumpToNextActivity(this.Context,
                                    new string[] { procInst.ProcInstId }, lstSourceInstIds,
                                    targetActivity.ActivityId);
                            WriteJumpNextActivityLog(procInst.Number, jumpInfo.CurActivity,
                                    targetActivity);
                            RefreshPage();
                        }
                    }, "", MessageBoxType.Notice);
            }
            catch (Exception exception)
            {
                this.View.ShowErrMessage(exception.Message, "", MessageBoxType.Notice);
            }
        }

        /// <summary>
        /// Checks run in this order: bill status 'D', a final-approval node whose current operation
        /// is not Audit, a missing target, and a node that carries a Submit operation. The first
        /// failure shows its message and returns false.
        /// </summary>
        private bool CheckActivityStatus(ProcInstAssign procInst, JumpInfoModel jumpInfo, Activity targetActivity)
        {
            var curActivity = jumpInfo.CurActivity;
            // The status is read from the bill field named by the instance's `SubmitStatusKey`. An
            // unresolved bill gives "", which passes this check.
            var statusValue = GetBillStatusValue(procInst.ProcInstId, procInst.SubmitStatusKey);
            if (StringUtils.EqualsIgnoreCase(statusValue, "D"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前单据状态为重新审核，不允许跳过。", "002406030033095",
                    SubSystemType.WF), "", MessageBoxType.Notice);
                return false;
            }
            // A final-approval node may be skipped only while its current operation number is
            // Audit, compared ignoring case.
            if (IsFinalApprovalActivity(curActivity) && !StringUtils.EqualsIgnoreCase("Audit", jumpInfo.CurActivityInstOperationNumber))
            {
                this.View.ShowErrMessage(
                        ResManager.LoadKDString("流程当前运行的节点有关联操作则不允许跳转。", "002406030032932", SubSystemType.WF),
                        "", MessageBoxType.Notice);
                return false;
            }
            if (targetActivity == null)
            {
                this.View.ShowErrMessage(
                        ResManager.LoadKDString("下一个节点不存在。", "002406000005109", SubSystemType.WF), "",
                        MessageBoxType.Notice);
                return false;
            }
            if (ExistsOperation(curActivity, "Submit"))
            {
                this.View.ShowErrMessage(
                        ResManager.LoadKDString("流程当前运行的节点有关联操作则不允许跳转。", "002406030032932", SubSystemType.WF),
                        "", MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the single selected instance's status record, or shows a warning or error and
        /// returns null for no selection, several selections, or an instance the service no longer
        /// finds.
        /// </summary>
        private ProcInstAssign JumpValidate(List<string> procInsts)
        {
            if (procInsts.Count == 0)
            {
                this.View.ShowWarnningMessage(
                        ResManager.LoadKDString("请选择流程。", "002406000005184", SubSystemType.WF), "");
                return null;
            }
            if (procInsts.Count > 1)
            {
                this.View.ShowWarnningMessage(
                        ResManager.LoadKDString("每次只能选择一个流程进行跳转。", "002406000005185", SubSystemType.WF), "");
                return null;
            }
            List<ProcInstAssign> lstProcInst = ProcManageServiceHelper.GetProcInstStatus(this.View.Context,
                    procInsts.ToArray());
            if (lstProcInst == null || lstProcInst.Count == 0)
            {
                this.View.ShowErrMessage(
                        ResManager.LoadKDString("当前所选流程已不存在。", "002406000005186", SubSystemType.WF), "");
                return null;
            }
            // Only one id was passed, so the first record is the instance to jump.
            ProcInstAssign procInst = lstProcInst[0];
            return procInst;
        }
        /// <summary>
        /// An activity counts as final approval when it is a `FinalApprovalActivity` or when any of
        /// its approval actions has the Audit operation.
        /// </summary>
        private bool IsFinalApprovalActivity(Activity activity)
        {
            if (activity is FinalApprovalActivity)
            {
                return true;
            }
            return ExistsOperation(activity, "Audit");
        }

        /// <summary>
        /// The list refreshes only after the user closes the success message.
        /// </summary>
        private void RefreshPage()
        {
            string message = ResManager.LoadKDString("成功跳转到下一节点。", "002406000005108", SubSystemType.WF);
            this.View.ShowMessage(message, MessageBoxOptions.OK,
                    (result) => { this.View.Refresh(); }, "", MessageBoxType.Notice);
        }

        /// <summary>
        /// Opens the ended-history list in a new main tab and forwards this list's FNumber and
        /// FTempler parameters so the new list can filter the same way.
        /// </summary>
        private void OpenBackupView()
        {
            var listShowParameter = new ListShowParameter
            {
                Context = this.Context,
                PageId = Guid.NewGuid().ToString(),
                FormId = WFBillConst.ProcManageProcInstEndHis,
                ParentPageId = this.View.Context.ConsolePageId
            };
            // `TagetKey` is the property name as the platform spells it, and `FMainTab` is the
            // target tab container.
            listShowParameter.OpenStyle.TagetKey = "FMainTab";
            listShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            listShowParameter.CustomParams.Add("FNumber", ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("FNumber")));
            listShowParameter.CustomParams.Add("FTempler", ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("FTempler")));

            this.View.ShowForm(listShowParameter);
        }


        /// <summary>
        /// Writes an audit entry naming the instance number and the display names of the source and
        /// target nodes. A null activity is written as an empty name.
        /// </summary>
        private void WriteJumpNextActivityLog(string number, Activity curActivity, Activity targetActivity)
        {
            var curActivityContent = curActivity == null ? string.Empty : curActivity.DisplayName;
            var targetActivityContent = targetActivity == null ? string.Empty : targetActivity.DisplayName;
            var description = string.Format(ResManager.LoadKDString(
                    "实例编码为：{0}的流程，从节点：{1}跳到节点：{2}",
                    "002406030032920", SubSystemType.WF), number, curActivityContent, targetActivityContent);
            var log = new LogObject();
            log.Environment = OperatingEnvironment.Distributed;
            log.OperateName = ResManager.LoadKDString("跳到下一节点", "002406030032921", SubSystemType.WF);
            log.ObjectTypeId = "WF_ProcInstBill";
            log.SubSystemId = this.View.OpenParameter.SubSystemId;
            log.Description = description;
            LogServiceHelper.WriteLog(this.Context, log);
        }

        /// <summary>
        /// Reads the bill's status-field value as a string, or returns "" when the mapping, the
        /// field or the bill is missing.
        /// </summary>
        private string GetBillStatusValue(string procInstId, string statusKey)
        {
            string formId, keyValue;
            ProcManageServiceHelper.GetFormIdAndKeyValue(this.Context, procInstId, out formId, out keyValue);
            if (formId.IsNullOrEmptyOrWhiteSpace() || keyValue.IsNullOrEmptyOrWhiteSpace())
            {
                return string.Empty;
            }
            var Form = MetaDataServiceHelper.GetFormMetaData(this.Context, formId);
            // `statusKey` is a field key of the business form; the value is read through that
            // field's property name.
            var statusField = Form.BusinessInfo.GetField(statusKey);
            if (statusField == null)
            {
                return string.Empty;
            }
            var bill = BusinessDataServiceHelper.LoadSingle(this.Context, keyValue, Form.BusinessInfo.GetDynamicObjectType());
            if (bill != null)
            {
                return Convert.ToString(bill[statusField.PropertyName]);
            }
            return string.Empty;
        }

        /// <summary>
        /// 判断活动是否有审批操作，且有指定的操作标识
        /// </summary>
        /// <param name="activity">活动</param>
        /// <param name="operationKey">操作标识</param>
        /// <returns></returns>
        private bool ExistsOperation(Activity activity, string operationKey)
        {
            // Returns true when any approval action on the activity has an assign result whose
            // `OperationKey` matches, ignoring case.
            bool result = false;
            // An activity with no approval actions returns false without inspecting anything else.
            var approvalActions = activity.ActionEvents.OfType<ApprovalAction>().ToList();
            if (approvalActions.Count > 0)
            {
                approvalActions.ForEach(e =>
                {
                    // Every result is scanned with no early exit; the flag only ever moves from
                    // false to true.
                    e.Actions.GetConstValue<IEnumerable<AssignResult>>().ToList().ForEach(x =>
                    {
                        if (StringUtils.EqualsIgnoreCase(operationKey, x.OperationKey))
                        {
                            result = true;
                        }
                    });
                });
            }
            return result;
        }


        /// <summary>
        /// The disposition form is shown only when a notification channel is enabled for the scene
        /// and the list's parameter data holds a true `FAbortDisposition`.
        /// </summary>
        private static bool IsShowDispositionInput(IDynamicFormView view, bool isWithUnAudit)
        {
            // A true flag selects the `WfAbortWithoutUnAudit` scene and false selects
            // `WfAbortProc`, using the names as they stand.
            var scene = isWithUnAudit ? MsgScene.WfAbortWithoutUnAudit : MsgScene.WfAbortProc;
            var messageService = RepositoryFactory.GetService<IMessageService>(view.Context);
            var msgConfig = messageService.GetMsgConfig(view.Context, scene);
            var sendArgs = msgConfig.SendArgs;
            // Any one of the four send options is enough to count as needing a message.
            var IsNeedSendMsg = sendArgs.SendXunTong || sendArgs.SendMail || sendArgs.SendSMS || sendArgs.IsSendWFMsg;
            // A missing `FAbortDisposition` property or a missing parameter object gives false and
            // does not throw.
            return IsNeedSendMsg && view.Model.ParameterData != null && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FAbortDisposition") && ObjectUtils.Object2Bool(view.Model.ParameterData["FAbortDisposition"], false);
        }

        /// <summary>
        /// Opens the detection bill with a fixed primary key, read-only, in a new main tab.
        /// </summary>
        private void ShowDectionBill()
        {
            var param = new BillShowParameter
            {
                Context = this.Context,
                PageId = Guid.NewGuid().ToString(),
                FormId = "BOS_DectionProject",
                PKey = "5e5ded478647de",
                Status = OperationStatus.VIEW,
                OpenStyle =
                {
                    ShowType = ShowType.MainNewTabPage
                }
            };
            this.View.ShowForm(param);
        }
        /// <summary>
        /// When the workflow parameter is on, limits rows to templates whose organisation is in the
        /// user's permitted list; when it is off, no clause is added.
        /// </summary>
        private void AddWFManagerOrgFilter(FilterArgs e)
        {
            object useFilter = SystemParameterServiceHelper.GetParamter(this.View.Context, 0L, 0L, "WF_SystemParameter", "FWFEnableOrgFilter", 0L);
            if (ObjectUtils.Object2Bool(useFilter, false))
            {
                List<long> ids = PermissionServiceHelper.GetPermissionOrg(base.Context, new BusinessObject { Id = "WF_ProcManager" }, "6e44119a58cb4a8e86f6c385e14a17ad");
                if (!ListUtils.IsEmpty(ids))
                {
                    // The ids are joined as numbers, so permitted ids 100 and 200 give "
                    // FTmpId.FOrgId.Id in (100,200)".
                    string filterConditions = string.Format(" FTmpId.FOrgId.Id in ({0})", string.Join(",", ids));
                    e.AppendQueryFilter(filterConditions);
                }
                else
                {
                    // With the filter on but no permitted organisations, the clause `1<>1` makes
                    // the list return no rows at all.
                    e.AppendQueryFilter("1<>1");
                }
            }
        }

    }
}
