/*
 * Configures a list of assignment records. It restricts the rows to the assignment key passed in
 * the open parameters and renders timing columns from each row's open and completion times. When
 * no key is passed, the filter matches nothing. Once data is bound, row-change events are enabled
 * and the quick filter panel is hidden.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Text.RegularExpressions;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcManageRecItem : AbstractListPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }
        /// <summary>
        /// Any existing FAssignId='...' clause in the filter is replaced with the passed key;
        /// otherwise the key clause is appended. For example, a key ab'c becomes FAssignId='ab''c',
        /// because doubling the quote keeps it inside the SQL string literal.
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            object keysObj = this.View.OpenParameter.GetCustomParameter("ProcAssignKeys");
            if (keysObj != null)
            {
                string keys = keysObj.ToString().Replace("'", "''");
                string keyFilter = string.Format("FAssignId='{0}'", keys);
                string filter = e.FilterString;
                string pattern = "FAssignId='\\S*'";
                if (Regex.IsMatch(filter, pattern))
                {
                    // Regex.Replace treats $ in a replacement as a substitution marker, so each $
                    // is doubled to be inserted literally.
                    e.FilterString = Regex.Replace(filter, pattern, keyFilter.Replace("$", "$$"));
                }
                else
                {
                    e.AppendQueryFilter(keyFilter);
                }
            }
            else
            {
                // "1=0" is never true, so a list opened without keys shows no rows.
                e.FilterString = "1=0";
            }
        }

        public override void FormatCellValue(FormatCellValueArgs args)
        {
            base.FormatCellValue(args);
            // FIsTimeout shows the yes text only when timeout handling is on (FTIMEOUTDEAL = 1)
            // and the elapsed hours exceed FTIMEOUTHOURS. For example, opened at 08:00 and
            // completed at 10:00 the next day gives 26 hours, which shows yes against a limit of
            // 24.
            if (args.Header.Key == "FIsTimeout")
            {
                DateTime compTime = Convert.ToDateTime(args.DataRow["FCompletedTime"]);
                DateTime openTime = Convert.ToDateTime(args.DataRow["FOpenTime"]);
                TimeSpan ts = compTime - openTime;
                int isOp = System.Convert.ToInt32(args.DataRow["FTIMEOUTDEAL"]);
                int tiomeoutHours = System.Convert.ToInt32(args.DataRow["FTIMEOUTHOURS"]);
                if (isOp == 1 && ts.TotalHours > tiomeoutHours)
                {
                    args.FormateValue = ResManager.LoadKDString("是", "002022030011815", SubSystemType.GSP);
                }
                else
                {
                    args.FormateValue = ResManager.LoadKDString("否", "002022030011812", SubSystemType.GSP);
                }
            }
            else if (args.Header.Key == "FConsuming")
            {
                DateTime compTime = Convert.ToDateTime(args.DataRow["FCompletedTime"]);
                DateTime openTime = Convert.ToDateTime(args.DataRow["FOpenTime"]);
                TimeSpan ts = compTime - openTime;
                // A zero or negative span leaves the cell unformatted. Hours count the total span:
                // 26h05m10s shows as 26:05:10.
                if (ts.TotalSeconds > 0)
                {
                    args.FormateValue = string.Format("{0}:{1}:{2}", ((int)ts.TotalHours).ToString("00"), ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));
                }
            }
            else if (args.Header.Key == "FTimeout")
            {
                // FTimeout shows how far the span ran past the limit, and only when timeout
                // handling is on and the limit is exceeded. For example, 26h05m10s against 24
                // hours gives 02:05:10. A whole-hour limit leaves minutes and seconds unchanged,
                // so taking them from the full span gives the same digits.
                int isOp = System.Convert.ToInt32(args.DataRow["FTIMEOUTDEAL"]);
                if (isOp == 1)
                {
                    DateTime compTime = Convert.ToDateTime(args.DataRow["FCompletedTime"]);
                    DateTime openTime = Convert.ToDateTime(args.DataRow["FOpenTime"]);
                    int tiomeoutHours = System.Convert.ToInt32(args.DataRow["FTIMEOUTHOURS"]);
                    TimeSpan ts = compTime - openTime;
                    if (ts.TotalHours > tiomeoutHours)
                    {
                        TimeSpan overtime = ts - TimeSpan.FromHours(tiomeoutHours);
                        args.FormateValue = string.Format("{0}:{1}:{2}", ((int)overtime.TotalHours).ToString("00"), 
                            ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));
                    }
                }
            }
        }
        /// <summary>
        /// Switches on the grid's row-change event, and hides the quick filter panel when the form
        /// has one.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FList");
            entryGrid.SetFireRowChangeEvent(true);
            Control filterControl = this.View.GetControl("FQkFilterPanel");
            if (filterControl!=null)
            {
                filterControl.Visible = false;
            }
        }

        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
        }
    }
}
