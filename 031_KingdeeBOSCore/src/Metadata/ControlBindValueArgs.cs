/*
 * Carries the context for binding one control's value: the form view, the row index and row data,
 * optional masking flags, and a set of field keys excluded from binding. Each richer constructor
 * chains to a simpler one, so view, row index and row data are set first, and every property is
 * read-only after construction.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 控件绑定值参数
    /// </summary>
    public class ControlBindValueArgs
    {
        /// <summary>
        /// 实例化<see cref="ControlBindValueArgs"/>
        /// </summary>
        public ControlBindValueArgs(IDynamicFormView view, Int32 rowIndex, DynamicObject rowData)
        {
            View = view;
            RowIndex = rowIndex;
            RowData = rowData;
        }

        /// <summary>
        /// 实例化<see cref="ControlBindValueArgs"/>
        /// </summary>
        public ControlBindValueArgs(IDynamicFormView view, Int32 rowIndex, DynamicObject rowData, bool showMskData)
            : this(view, rowIndex, rowData)
        {
            // ShowMskData stays false unless this or the five-argument constructor sets it, and
            // IgnoreMsking stays false unless the five-argument one does.
            ShowMskData = showMskData;
        }

        /// <summary>
        /// 实例化<see cref="ControlBindValueArgs"/>
        /// </summary>
        public ControlBindValueArgs(IDynamicFormView view, Int32 rowIndex, DynamicObject rowData, bool showMskData,bool ignoreMsking)
            : this(view, rowIndex, rowData, showMskData)
        {
            // No constructor takes both the masking flags and NotAllowFieldKeys.
            IgnoreMsking = ignoreMsking;
        }

        /// <summary>
        /// 实例化<see cref="ControlBindValueArgs"/>
        /// </summary>
        public ControlBindValueArgs(IDynamicFormView view, Int32 rowIndex, DynamicObject rowData,IEnumerable<String> notAllowFieldKeys)
            : this(view, rowIndex, rowData)
        {
            // The keys are copied into a new set with case-insensitive comparison, so "FName"
            // matches "fname" and later changes to the caller's sequence have no effect. A null
            // sequence leaves the property null, as the other constructors do.
            NotAllowFieldKeys = notAllowFieldKeys == null ? null : new HashSet<String>(notAllowFieldKeys, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 表示当前绑定的表单
        /// </summary>
        public IDynamicFormView View { get; private set; }

        /// <summary>
        /// 单据体绑定值时候，行索引
        /// </summary>
        public Int32 RowIndex { get; private set; }

        /// <summary>
        /// 表示当前绑定的数据对象
        /// </summary>
        public DynamicObject RowData { get; private set; }

        /// <summary>
        /// 获取当前不被允许进行绑定的字段
        /// </summary>
        public HashSet<String> NotAllowFieldKeys { get; private set; }

        /// <summary>
        /// 控制是否显示脱敏数据还是源数据
        /// </summary>
        public bool ShowMskData { get; private set; }

        /// <summary>
        /// 控制绑定忽略脱敏信息
        /// </summary>
        public bool IgnoreMsking { get; private set; }
    }
}
