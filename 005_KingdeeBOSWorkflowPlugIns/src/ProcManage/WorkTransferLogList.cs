/*
 * Limits a workflow transfer log list to records with transfer type 0. On the first filter
 * preparation, when the list is opened from the WF_WorkTransfer form, it also presets a quick
 * filter on the transferring user's name. It reads FUser from the parent form's model and either
 * updates the matching quick filter rows or calls CreateFilterRow to add one. The rebuilt quick
 * filter string is then copied into both the list model and the current filter arguments.
 */
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 流程移交日志列表插件
    /// 排除委托移交记录（FTRANSFERTYPEID=1）
    /// 初始化时自动填充移交人
    /// </summary>
    [HotUpdate]
    [Description("流程移交日志列表插件")]
    public class WorkTransferLogList : AbstractListPlugIn
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);

            // 只显示一般移交记录，排除委托移交记录
            e.AppendQueryFilter("FTRANSFERTYPEID=0");

            // ===== 初始化自动填充移交人（只执行一次）=====
            if (initFlag == false) return;
            // The flag is cleared before the parent checks run, so a failed lookup is not retried
            // on later refreshes.
            initFlag = false;

            // 获取父视图中的移交人信息
            if (this.View.ParentFormView == null) return;
            if (!StringUtils.EqualsIgnoreCase(this.View.ParentFormView.BillBusinessInfo.GetForm().Id, "WF_WorkTransfer")) return;

            DynamicObject transferUser = this.View.ParentFormView.Model.GetValue("FUser") as DynamicObject;
            if (transferUser == null || transferUser["Name"] == null) return;

            string userName = transferUser["Name"].ToString();
            if (string.IsNullOrWhiteSpace(userName)) return;

            // 设置快速过滤字段（移交人过滤）
            string filterFieldName = "FOldUserId.FName";
            IListFilterModelService svr = this.View.GetService<IListFilterModelService>();

            // Runs whenever the quick filter and its row list are available, whatever the row count.
            if (svr != null && svr.QuickFilterObject != null &&
                svr.QuickFilterObject.FilterRows != null)
            {
                bool existsFilterRow = false;
                foreach (var row in svr.QuickFilterObject.FilterRows)
                {
                    // Every row on this field receives the name, so duplicate rows are all
                    // updated.
                    if (StringUtils.EqualsIgnoreCase(row.FilterField.FieldName, filterFieldName))
                    {
                        row.Value = userName;
                        existsFilterRow = true;
                    }
                }
                if (existsFilterRow == false)
                {
                    CreateFilterRow(svr.QuickFilterObject, filterFieldName, "=", userName);
                }

                // The string is rebuilt even if CreateFilterRow added nothing. Writing it to both
                // places makes the current query and the stored list parameters agree.
                ListView.Model.FilterParameter.QuickFilterString = svr.GetQuickFilterString();
                e.QuickFilterString = ListView.Model.FilterParameter.QuickFilterString;
            }
        }

        private void CreateFilterRow(FilterObject filterObject, string filterFieldName, string operate, string value)
        {
            FilterField field = filterObject.AllFilterFieldList.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.FieldName, filterFieldName));
            // A field that cannot be filtered adds no row and fails silently.
            if (field == null) return;

            FilterRow row = new FilterRow();
            row.FilterField = field;
            row.CompareType = field.CompareType.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.Operate, operate));
            // If "=" is not offered, the field's first compare type is used. If the field has no
            // compare types, the row keeps a null compare type.
            if (row.CompareType == null)
            {
                row.CompareType = field.CompareType.FirstOrDefault();
            }
            row.Value = value;
            row.Logic = LogicOperate.None;
            filterObject.FilterRows.Add(row);
        }

        /// <summary>
        /// Starts true and is cleared on the first PrepareFilterParameter call, so the prefill runs
        /// at most once per plugin instance.
        /// </summary>
        private bool initFlag = true;
    }
}
