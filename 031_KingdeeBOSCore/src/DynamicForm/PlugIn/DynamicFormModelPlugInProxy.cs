/*
 * Relays data-model events of a dynamic form to its plug-ins. Each Fire method walks PlugIns by
 * index in list order, casts every entry to IDynamicFormModelPlugIn and calls the matching hook
 * with the caller's args object. The hooks cover new data, entry rows, value updates, control
 * binding, tree data, import, export and chart updates. Only FireGetTreeViewData returns anything.
 * The void methods never inspect the args after the hooks run, so any flag a plug-in sets on them
 * is for the caller to act on.
 */
using Kingdee.BOS.Core.PlugInProxy;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    /// <summary>
    /// 表单模型插件代理类
    /// </summary>
    public class DynamicFormModelPlugInProxy : AbstractPlugInProxy<AbstractDynamicFormPlugIn>
    {

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public DynamicFormModelPlugInProxy() : base()
       {
        }
        #endregion

        /// <summary>
        /// Import hook run before match fields are bound. Every plug-in sees the same args, so a
        /// change made by an earlier plug-in is what the next one starts from.
        /// </summary>
        public void FireImportDataBeforeBindMatchFields(Args.ImportDataBeforeBindMatchFieldsArgs e)
        {
            // PlugIns.Count is read on each pass. An empty list makes the method return without
            // calling anything.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                // The as cast yields null for an entry that does not implement
                // IDynamicFormModelPlugIn, and the call on the next line then throws
                // NullReferenceException. Every registered plug-in therefore has to implement that
                // interface.
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.ImportDataBeforeBindMatchFields(e);
            }
        }

        public void FireImportDataBeforeCollectFailInfo(Args.ImportDataBeforeCollectFailInfoArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                // The plug-in method called here is ImportDataCollectFailInfo, whose name differs
                // from this Fire method's; search for that name when tracing the hook.
                p.ImportDataCollectFailInfo(e);
            }
        }

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="e"></param>
        public void FireCreateNewData(Args.BizDataEventArgs e)
        {
            // Every plug-in receives the same BizDataEventArgs, so whatever one plug-in puts on e
            // is visible to the plug-ins after it in the list.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.CreateNewData(e);
            }
        }

        /// <summary>
        /// 导出数据前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeExportDataNew(Args.BeforeExportDataNewArgs e)
        {
            // This and FireBeforeExportData further down call different hooks, BeforeExportDataNew
            // and BeforeExportData. They are separate events, not aliases.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeExportDataNew(e);
            }
        }

        /// <summary>
        /// 新增数据后
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterCreateNewData(EventArgs e)
        {
            // The parameter is plain EventArgs, so plug-ins can only rely on the members EventArgs
            // itself has.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.AfterCreateNewData(e);
            }
        }

        /// <summary>
        /// 批量填充行前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeEntryBatchFill(Args.BeforeBatchFillEventArgs e)
        {
            // The before and after batch-fill calls are independent. The proxy does not link them,
            // so whether FireAfterEntryBatchFill follows is decided by the caller.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeEntryBatchFill(e);
            }
        }

        /// <summary>
        /// 批量填充行后
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterEntryBatchFill(Args.AfterBatchFillEventArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.AfterEntryBatchFill(e);
            }
        }
      
        /// <summary>
        /// 界面控件绑定实体前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeControlDataBinder(Args.BeforeControlDataBinder e)
        {
            // Runs before controls bind to the entity. Every plug-in is called no matter what
            // earlier plug-ins did to e.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeControlDataBinder(e);
            }
        }

        /// <summary>
        /// 单据体行数据绑定前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeEntryRowDataBinder(Args.BeforeEntryRowDataBinderArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeEntryRowDataBinder(e);
            }
        }
      
        /// <summary>
        /// 新增单据体行前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeCreateNewEntryRow(Args.BeforeCreateNewEntryEventArgs e)
        {
            // Together with FireAfterCreateNewEntryRow this forms a pair with different args
            // types. The after call receives a fresh object, not the one passed here, unless the
            // caller reuses it.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeCreateNewEntryRow(e);
            }
        }
       
        /// <summary>
        /// 新增单据体行后
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterCreateNewEntryRow(Args.CreateNewEntryEventArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.AfterCreateNewEntryRow(e);
            }
        }
        
        /// <summary>
        /// 删除单据体行前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeDeleteRow(Args.BeforeDeleteRowEventArgs e)
        {
            // FireBeforeDeleteRow/FireAfterDeleteRow and
            // FireBeforeDeleteEntry/FireAfterDeleteEntry below are two distinct pairs, each with
            // its own args types and hooks.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeDeleteRow(e);
            }
        }

        /// <summary>
        /// 删除单据体行后
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterDeleteRow(Args.AfterDeleteRowEventArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.AfterDeleteRow(e);
            }
        }
       
        /// <summary>
        /// 设置值前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeUpdateValue(Args.BeforeUpdateValueEventArgs e)
        {
            // There is no early exit, so all plug-ins run before the caller can look at what they
            // wrote to e.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeUpdateValue(e);
            }
        }

        /// <summary>
        /// 数据变化事件
        /// </summary>
        /// <param name="e"></param>
        public void FireDataChanged(Args.DataChangedEventArgs e)
        {
            // Every plug-in is notified of the change in list order, and each gets the same
            // DataChangedEventArgs instance.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.DataChanged(e);
            }
        }
      
        /// <summary>
        /// 复制行后
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterCopyRow(Args.AfterCopyRowEventArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.AfterCopyRow(e);
            }
        }

        /// <summary>
        /// 删除一行单据体数据前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeDeleteEntry(Args.BeforeDeleteEntryEventArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeDeleteEntry(e);
            }
        }

        /// <summary>
        /// 删除一行单据体数据后
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterDeleteEntry(Args.AfterDeleteEntryEventArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.AfterDeleteEntry(e);
            }
        }

        #region  树型单据数据加载
        /// <summary>
        /// 获取树型列表数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public List<Kingdee.BOS.Core.Metadata.TreeNode> FireGetTreeViewData(Args.TreeNodeArgs e)
        {
            // Starts null, so an empty plug-in list, or one where every plug-in returns null,
            // yields null.
            List<Kingdee.BOS.Core.Metadata.TreeNode> treeNodes = null;
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                treeNodes = p.GetTreeViewData(e);

                // The first non-null answer wins and later plug-ins are not asked. With plug-ins
                // A, B and C, where A returns null and B returns a list, B's list is returned and
                // C is never called. An empty list counts as an answer.
                if (treeNodes != null)
                {
                    break;
                }
            }
            return treeNodes;
        }
        #endregion

        /// <summary>
        /// 通过编码有设置值前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeSetItemValueByNumber(Args.BeforeSetItemValueByNumberArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeSetItemValueByNumber(e);
            }
        }
      
        /// <summary>
        /// 开始导入数据前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeImportData(Args.BeforeImportDataArgs e)
        {
            // FireBeforeImportData, FireBeforeSaveImportData and FireBeforeShowImportResultMessage
            // are separate entry points. Their order in an import is set by the caller, not by
            // this class.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeImportData(e);
            }
        }
        /// <summary>
        /// 更新图表数据
        /// </summary>
        /// <param name="e"></param>
        public void FireUpdateChartData(Args.UpdateChartDataArg e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.UpdateChartData(e);
            }
        }

        /// <summary>
        /// 导入前的事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeSaveImportData(Args.BeforeSaveImportDataArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeSaveImportData(e);
            }
        }

        /// <summary>
        /// 显示导入结果消息前事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeShowImportResultMessage(Args.BeforeShowImportResultMessageArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeShowImportResultMessage(e);
            }
        }

        /// <summary>
        /// 导出数据前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeExportData(Args.BeforeExportDataArgs e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeExportData(e);
            }
        }

        /// <summary>
        /// 获取实体导出数据前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeEntityExport(Args.BeforeEntityExportArgs e)
        {
            // Same fan-out as the other methods: one shared args object, every plug-in, in list
            // order.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                p.BeforeEntityExport(e);
            }
        }

        /// <summary>
        /// 导出模板数据前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeExportTitle(Args.BeforeExportTitleArg e)
        {
            for (int i = 0; i < PlugIns.Count; i++)
            {
                IDynamicFormModelPlugIn p = PlugIns[i] as IDynamicFormModelPlugIn;
                // The plug-in hook itself is named FireBeforeExportTitle, the same name as this
                // proxy method.
                p.FireBeforeExportTitle(e);
            }
        }
    }
}
