/*
 * Forwards list-model events to those plug-ins in PlugIns that implement IListModelPlugIn. Each
 * Fire method passes the same args object to every such plug-in in cached order, so a change one
 * plug-in makes to the args is seen by the next and by the caller afterwards. An exception from a
 * plug-in ends the loop, and the remaining plug-ins are not called.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Permission.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Core.List.PlugIn
{
    public class ListModelPlugInProxy : DynamicFormModelPlugInProxy
    {
        #region Properties

        /// <summary>
        /// Filled on the first read of ListModelPlugIns as an array snapshot; plug-ins added to
        /// PlugIns later are not included.
        /// </summary>
        private IEnumerable<IListModelPlugIn> _listModelPlugIns;
        /// <summary>
        /// 列表插件
        /// </summary>
        public IEnumerable<IListModelPlugIn> ListModelPlugIns
        {
            get
            {
                if (this._listModelPlugIns == null)
                {
                    // Filters by type test and keeps the PlugIns order; plug-ins without the
                    // interface are ignored by every Fire method.
                    this._listModelPlugIns = (from p in this.PlugIns
                            where p is IListModelPlugIn
                            select  (IListModelPlugIn)p).ToArray();
                }
                return this._listModelPlugIns;
            }
        }
        #endregion Properties

        public void FirePrepareFilterParameter(FilterArgs e)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.PrepareFilterParameter(e);
            }
        }

        public void FireBeforeGetDataForTempTableAccess(BeforeGetDataForTempTableAccessArgs e)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.BeforeGetDataForTempTableAccess(e);
            }
        }

        public void FireAfterCreateSqlBuilderParameter(SqlBuilderParameterArgs e)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.AfterCreateSqlBuilderParameter(e);
            }
        }

        public void FireCreateFilterEditorControl(CreateControlEventArgs e)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.CreateFilterEditorControl(e);
            }
        }

        public void FirePrepareFuncPermissionDataRule(DataRuleArgs e)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.PrepareFuncPermissionDataRule(e);
            }
        }

        public void FireAfterCreateFilterField(AfterCreateFilterFieldEventArgs e)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.AfterCreateFilterField(e);
            }
        }

        /// <summary>
        /// BatchCopyData and AfterBatchCopyData are separate calls with the same args type; the
        /// proxy keeps no state between them, so the caller decides their order.
        /// </summary>
        public void FireBatchCopyData(BatchCopyDataEventArgs e)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.BatchCopyData(e);
            }
        }

        public void FireAfterBatchCopyData(BatchCopyDataEventArgs e)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.AfterBatchCopyData(e);
            }
        }

        public void FireCreateListHeader(CreateListHeaderEventArgs args)
        {
            foreach (IListModelPlugIn p in this.ListModelPlugIns)
            {
                p.CreateListHeader(args);
            }
        }

        public void FireReplaceEntityTable(ReplaceEntityTableArgs args)
        {
            foreach (IListModelPlugIn p in ListModelPlugIns)
            {
                p.ReplaceEntityTable(args);
            }
        }
    }
}
