/*
 * Creates the data-source binding tool for the given combo boxes and invoking control, choosing
 * between two implementations through a server build-version check. A compatible server gets an
 * extended tool type that is loaded by its assembly-qualified name and created through reflection.
 * Any other server gets the standard BindDataSourceTool.
 */
using Kingdee.BOS.NotePrinting.Util;
using System;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
    /// <summary>
    /// 创建绑定数据源工具实例
    /// </summary>
    internal static class BindDataSourceToolFactory
    {
        /// <summary>
        /// 创建绑定数据源工具实例
        /// </summary>
        /// <param name="comboDataSource">数据源下拉列表</param>
        /// <param name="comboFirstField">字段下拉列表</param>
        /// <param name="comboSecondField">字段下拉列表，树形结构的子级</param>
        /// <returns>绑定数据源工具实例</returns>
        public static IBindDataSourceTool CreateInstance(ComboBox comboDataSource, ComboBox comboFirstField, ComboBox comboSecondField, Control invokeCtrl)
        {
            // 分版本创建绑定数据源工具
            if (CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20241010"))
            {
                // 创建增强版工具实例
                string assemblyQualifiedName = "Kingdee.BOS.PrintDesigner.GUI.BindDataSourceToolEx, Kingdee.BOS.PrintDesigner";
                // The type is resolved by name at run time, so this factory has no compile-time
                // reference to the extended tool's assembly.
                Type type = Type.GetType(assemblyQualifiedName);
                object[] args = new object[] { comboDataSource, comboFirstField, comboSecondField, invokeCtrl };
                // The argument order must match the extended type's constructor; the result is
                // cast with as to IBindDataSourceTool.
                return Activator.CreateInstance(type, args) as IBindDataSourceTool;
            }
            else
            {
                // 创建标准版工具实例
                return new BindDataSourceTool(comboDataSource, comboFirstField, comboSecondField, invokeCtrl);
            }
        }
    }
}
