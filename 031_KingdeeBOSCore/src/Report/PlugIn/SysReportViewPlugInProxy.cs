/*
 * Dispatches report view events to the registered plugins: initialization, cell clicks, button
 * clicks, data loading, cell formatting, Excel export and filter-scheme changes. Most events go to
 * each plugin in PlugIns order with a shared args object. Cell formatting is filtered instead. At
 * registration the code records, per plugin type name, whether that type supplies its own
 * FormatCellValue, and only flagged plugins are called. Removing a plugin drops the flag once no
 * instance of that type remains.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    /// <summary>
    /// 报表插件集合
    /// </summary>
    public class SysReportViewPlugInProxy : AbstractReportViewPlugInProxy
    {
        /// <summary>
        /// 是否覆盖FormatCellValue的判断字典 value表示是否实现了FormatCellValue方法
        /// </summary>
        private ConcurrentDictionary<string, bool> _formatCellValueDic = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The base registration runs first. The FormatCellValue check after it can only add a
        /// flag, never clear one, so registering a type again keeps its earlier entry.
        /// </summary>
        public override void RegisterPlugIn(AbstractDynamicFormPlugIn plugIn, int index = -1)
        {
            base.RegisterPlugIn(plugIn,index);
            CheckFormatCellValueMethod(plugIn);
        }

        public override void RegisterPlugIns(System.Collections.Generic.List<AbstractDynamicFormPlugIn> list, int index = -1)
        {
            base.RegisterPlugIns(list, index);
            // A null or empty list skips the checks; otherwise each plugin in the list is checked
            // as in single registration, and null entries are ignored by the check itself.
            if (list != null && list.Count > 0)
            {
                foreach (var plugIn in list)
                {
                    this.CheckFormatCellValueMethod(plugIn);
                }
            }
        }

        public override void RemovePlugIn(AbstractDynamicFormPlugIn plugIn)
        {
            // Removal from the base list happens first, so the Exists scan below looks only at the
            // plugins that remain.
            base.RemovePlugIn(plugIn);
            if (plugIn != null)
            {
                bool bl;
                // Flags are kept per type name, so the flag is removed only when no other
                // registered instance of that type remains.
                string typeName = plugIn.GetType().FullName;
                if (!this.PlugIns.Exists(p => p != null && string.Equals(p.GetType().FullName, typeName, StringComparison.OrdinalIgnoreCase)))
                {
                    _formatCellValueDic.TryRemove(typeName, out bl);
                }
            }
        }

        /// <summary>
        /// Flags a plugin type whose FormatCellValue should be called, keyed by full type name with
        /// case ignored. Only true is ever stored, so the dictionary acts as a set, and a type that
        /// is not flagged is simply absent.
        /// </summary>
        private void CheckFormatCellValueMethod(AbstractDynamicFormPlugIn plugIn)
        {
            if (plugIn == null)
            {
                return ;
            }
            Type type = plugIn.GetType();
            // This is an exact type comparison, so a subclass of PythonReportPlugIn falls through
            // to the reflection check below.
            if (type == typeof(PythonReportPlugIn))
            {
                //如果是pythonreport直接进入python解析器处理
                _formatCellValueDic[type.FullName] = true;
                return;
            }
            // GetMethod finds the public FormatCellValue by name, including inherited ones. If its
            // declaring type is AbstractSysReportPlugIn, the plugin inherits that class's version
            // and stays unflagged. An override declared in the plugin or in an intermediate class
            // gets flagged.
            MethodInfo info = type.GetMethod("FormatCellValue");
            if (info != null && info.DeclaringType != typeof(AbstractSysReportPlugIn))
            {
                _formatCellValueDic[type.FullName] = true;
            }
        }

        /// <summary>
        /// 处理报表初始化交互的动态表单参数
        /// </summary>
        /// <param name="e"></param>
        public void FireReportInitialize(ReportInitializeEventArgs e)
        {
            // As in the other Fire methods, each plugin is cast to ISysReportViewPlugIn, so one
            // that does not implement it throws InvalidCastException. The loop does not read
            // Cancel, so every plugin is called.
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.ReportInitialize(e);
            }
        }

        /// <summary>
        /// 处理单元格Click事件
        /// </summary>
        /// <param name="Args">单元格相关参数</param>
        public void FireCellClick(CellEventArgs Args)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.CellClick(Args);
            }
        }

        /// <summary>
        /// 处理单元格DbClick事件
        /// </summary>
        /// <param name="Args">单元格相关参数</param>
        public void FireCellDbClick(CellEventArgs Args)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.CellDbClick(Args);
            }
        }

        /// <summary>
        /// 处理点击之前的动态表单参数
        /// </summary>
        /// <param name="Args">菜单相关相关参数</param>
        public void FireBeforeButtonClick(MenuArgs Args)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.BeforeButtonClick(Args);
            }
        }

        /// <summary>
        /// 处理点击之后的动态表单参数
        /// </summary>
        /// <param name="Args">菜单相关相关参数</param>
        public void FireAfterButtonClick(MenuArgs Args)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.AfterButtonClick(Args);
            }
        }

        /// <summary>
        /// 取数之后的动态表单参数
        /// </summary>
        public void FireAfterGetData()
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.AfterGetData();
            }
        }

        /// <summary>
        /// 单元格值格式化的动态表单参数
        /// </summary>
        public void FireFormatCellValue(FormatCellValueArgs args)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                // Only flagged types are called, which skips plugins that inherit the base
                // FormatCellValue unchanged; null entries are skipped here.
                if (plugIn != null && _formatCellValueDic.ContainsKey(plugIn.GetType().FullName))
                {
                    plugIn.FormatCellValue(args);
                }       
            }
        }

        /// <summary>
        /// 获取全部数据集之后调用，客户端插件加载数据集时调用
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterGetAllPageDataSet(AfterGetAllPageDataSetEventArgs e)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.AfterGetAllPageDataSet(e);
            }
        }

        /// <summary>
        /// 导出Excel之前调用，客户端插件准备导出数据时调用
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeBuildExcelSheet(BeforeBuildExcelSheetEventArgs e)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.BeforeBuildExcelSheet(e);
            }
        }

        /// <summary>
        /// 构建导出报表标题之后调用，可以获取到报表导出的标题相关信息
        /// </summary>
        /// <param name="e"></param>
        public virtual void FireAfterBuildExportReportTitle(AfterBuildExportReportTitleEventArgs e)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.AfterBuildExportReportTitle(e);
            }
        }

        /// <summary>
        /// 过滤方案切换前触发
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeFilterSchemeChanged(BeforeFilterSchemeChangedArgs e)
        {
            foreach (ISysReportViewPlugIn plugIn in this.PlugIns)
            {
                plugIn.BeforeFilterSchemeChanged(e);
            }
        }
    }
}
