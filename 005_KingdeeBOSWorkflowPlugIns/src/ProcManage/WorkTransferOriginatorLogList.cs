/*
 * A list plugin that always limits the transfer log list to rows with FTRANSFERTYPEID=1. On its
 * first filter pass only, it also fills the quick filter with the name of the user picked on a
 * WF_WorkTransferOriginator parent form. PrepareFilterParameter checks the parent form and its
 * FUser value, then overwrites any FOldUserId.FName quick-filter rows or adds one through
 * CreateFilterRow. initFlag is the only shared state.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Util;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 流程发起人移交日志列表插件
    /// </summary>
    [Description("流程发起人移交日志列表插件"), HotUpdate]
    public class WorkTransferOriginatorLogList : AbstractListPlugIn
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Added on every call, before the first-pass check, so later refreshes keep this
            // restriction.
            e.AppendQueryFilter("FTRANSFERTYPEID=1");
            if (!initFlag)
            {
                return;
            }
            // Cleared before the parent checks, so seeding is tried only once even when it bails
            // out, and later user edits to the quick filter are not overwritten.
            initFlag = false;
            if (this.View.ParentFormView == null ||
                !StringUtils.EqualsIgnoreCase(this.View.ParentFormView.BillBusinessInfo.GetForm().Id,
                    "WF_WorkTransferOriginator"))
            {
                return;
            }

            var parentUser = this.View.ParentFormView.Model.GetValue("FUser") as Orm.DataEntity.DynamicObject;
            if (parentUser == null || parentUser["Name"] == null)
            {
                return;
            }

            var parentUserName = parentUser["Name"]?.ToString();
            if (string.IsNullOrWhiteSpace(parentUserName))
            {
                return;
            }

            var fieldName = "FOldUserId.FName";
            var listFilterModel = this.View.GetService<IListFilterModelService>();
            // The parent user's name is seeded into the quick filter whatever its row count.
            if (listFilterModel != null && listFilterModel.QuickFilterObject != null && listFilterModel.QuickFilterObject.FilterRows != null)
            {
                var setValue = false;
                // Every matching row, compared case-insensitively, gets the name, so duplicate
                // rows are all overwritten.
                foreach (var item in listFilterModel.QuickFilterObject.FilterRows)
                {
                    if (StringUtils.EqualsIgnoreCase(item.FilterField.FieldName, fieldName))
                    {
                        item.Value = parentUserName;
                        setValue = true;
                    }
                }

                if (!setValue)
                {
                    CreateFilterRow(listFilterModel.QuickFilterObject, fieldName, "=", parentUserName);
                }
                // The rebuilt string is written to both the list model and the event args so the
                // current query uses it too.
                ListView.Model.FilterParameter.QuickFilterString = listFilterModel.GetQuickFilterString();
                e.QuickFilterString = ListView.Model.FilterParameter.QuickFilterString;
            }
        }

        private void CreateFilterRow(FilterObject filterObject, string filterFieldName, string operate, string value)
        {
            // If the field is not offered as a filter field, no row is added and nothing is
            // reported.
            var filterFieldItem = filterObject.AllFilterFieldList.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.FieldName, filterFieldName));
            if (filterFieldItem == null)
            {
                return;
            }

            var filterRow = new FilterRow();
            filterRow.FilterField = filterFieldItem;
            // Falls back to the field's first operator when "=" is not offered; with no operators,
            // CompareType stays null.
            filterRow.CompareType = filterFieldItem.CompareType.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.Operate, operate));
            if (filterRow.CompareType == null)
            {
                filterRow.CompareType = filterFieldItem.CompareType.FirstOrDefault();
            }

            filterRow.Value = value;
            filterRow.Logic = LogicOperate.And;
            filterObject.FilterRows.Add(filterRow);
        }

        /// <summary>
        /// True until the first PrepareFilterParameter call.
        /// </summary>
        private bool initFlag = true;
    }
}
