/*
 * Provides the base for grid cells that hold an ICellValue, such as plain text, a bound field, a
 * dynamic field or a stat field. It supports in-place text editing and reports the data-source
 * fields that the value needs. The two bind-data methods follow the same branches by cell type and
 * differ only in how each field is passed to the callback, either as four arguments or as an
 * ActionParams. Both return early unless the value is set and the parent is an AbstractDataGrid,
 * and they take the dataset name from that grid's GetDataSource().
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Const;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    /// <summary>
    /// 该类是一个表格单元抽象实现类(可以显示数据绑定的单元格类型)。用户可以继承来完成一些功能。
    /// </summary>
    [Serializable]
    public abstract class AbstractDataGridCell : AbstractCell, Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor.IDoubleClick
    {
        /// <summary>
        /// 单元格的值。
        /// </summary>
        protected ICellValue _value;

        /// <summary>
        /// 标识格子是否已合并
        /// </summary>
        private bool isExecMerge;

        /// <summary>
        /// 单元格已执行合并的类型
        /// 0:行合并;
        /// 1:列合并
        /// </summary>
        private string exectuedMergeRange;

        /// <summary>
        /// The merge type is stored as a free string with no check against the documented values.
        /// </summary>
        public string getExectuedMergeRange()
        {
            return exectuedMergeRange;
        }

        public void setExectuedMergeRange(string mergeType)
        {
            exectuedMergeRange = mergeType;
        }

        public bool isExectuedMerge()
        {
            return isExecMerge;
        }

        public void setExectuedMerge(bool isMerge)
        {
            isExecMerge = isMerge;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        public void setValue(ICellValue value)
        {
            _value = value;
        }

        /// <summary>
        /// 获得值
        /// </summary>
        public ICellValue getValue()
        {
            return _value;
        }

        /// <summary>
        /// The base cell reports an empty editor area.
        /// </summary>
        public virtual Rectangle getEditorBound()
        {
            return Rectangle.Empty;
        }

        /// <summary>
        /// The editor starts with the value's ToString(), or null for an empty cell, and is bound
        /// to this cell.
        /// </summary>
        public virtual Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor.IDoubleClickEditor getEditor()
        {
            Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor.IDoubleClickEditor editor = Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor.TextEditor.createInstance();
            editor.setValue(getValue() == null ? null : getValue().ToString());
            editor.setBindObject(this);
            return editor;
        }

        /// <summary>
        /// The value must be a string or null, otherwise the cast throws. Empty input on an empty
        /// cell leaves it unchanged, empty input on a filled cell clears it, and non-empty input
        /// replaces the value with a new Text.
        /// </summary>
        public virtual void setEditedValue(object value)
        {
            bool isVal = string.IsNullOrEmpty((string)value);
            if (getValue() != null || !isVal)
            {
                setValue(isVal ? null : new Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.Text((string)value));
            }
        }

        /// <summary>
        /// Only empty cells and plain-text cells can be edited; bound, dynamic and stat values
        /// cannot.
        /// </summary>
        public virtual bool isCanEdit()
        {
            if (getValue() == null || getValue().getCellType() == Kingdee.BOS.NotePrinting.ReportOne.Common.Const.ReportEleConst.CELLTYPE_TEXT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes each field the cell needs to FieldAction as (dataset, field name, field, false).
        /// </summary>
        internal override void ActionControlBindData(IElement parent, System.Action<string, string, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field, bool> FieldAction)
        {
            if (getValue() == null)
                return;

            if (!(parent is AbstractDataGrid grid))
            {
                return;
            }

            //绑定字段值
            int valType = getValue().getCellType();

            //绑定字段
            if (valType == ReportEleConst.CELLTYPE_CELL_FIELD)
            {
                // A value that reports the CellField type but is not a CellField ends the method
                // before the currency step.
                if (!(getValue() is Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.CellField cf))
                    return;

                //分录字段名带父实体
                //动态单据头面字段计算时，可以不区分分录
                var name = cf.Name;
                var ds = grid.GetDataSource().GetDs();
                FieldAction(ds, name, cf, false);
            }
            //动态字段
            else if (valType == ReportEleConst.CELLTYPE_DYNAMIC_FIELD)
            {
                var cf = getValue() as Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.DynamicField;//既是动态字段，又是计算字段，先取动态字段
                if (cf == null)
                    return;

                var fieldName = cf.Name;
                var ds = grid.GetDataSource().GetDs();

                FieldAction(ds, fieldName, cf, false);
            }
            else if (valType == ReportEleConst.CELLTYPE_TEXT)
            {
                // Text is parsed by GetControlBindData into (dataset, field name) pairs, and a
                // blank dataset falls back to the grid's own. Blank text or a null result returns
                // early, so AddCurrencyDataSource is not reached.
                var val = getValue().ToString();
                if (string.IsNullOrWhiteSpace(val))
                    return;

                //查取配置值
                var dataSource = Print.Engine.Function.GetValueFunctionHelper.GetControlBindData(val);
                if (dataSource == null)
                    return;

                foreach (var ds in dataSource)
                {
                    if (ds == null)
                        continue;

                    var dsname = ds.Item1;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dsname))
                        dsname = grid.GetDataSource().GetDs();

                    var fieldName = ds.Item2;
                    // The field name is used as both arguments when the dynamic field is built.
                    var df = Element.Grid.CellValue.DynamicField.create(fieldName, fieldName);
                    FieldAction(dsname, fieldName, df, false);
                }
            }
            else if (valType == ReportEleConst.CELLTYPE_STAT)
            {
                var cf = getValue() as Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.StatField;
                if (cf == null)
                    return;

                var field = cf.getField();//只绑定一个字段
                if (field == null)
                    return;

                if (cf.getIsCustomField())
                {
                    // Sets the flag on the stat field's own Field object, so the change persists
                    // after this call.
                    field.IsStatFieldCustom = true;
                }

                var name = field.Name;
                var ds = grid.GetDataSource().GetDs();

                FieldAction(ds, name, field, false);
            }

            //如果表格中引用了外部字段（比如币别）,则也要加入数据集
            AddCurrencyDataSource(FieldAction);
        }

        /// <summary>
        /// Follows the same branches as ActionControlBindData, but wraps each field in ActionParams
        /// for the callback.
        /// </summary>
        internal override void NewActionControlBindData(IElement parent, System.Action<ActionParams> FieldAction)
        {
            if (getValue() == null)
                return;

            if (!(parent is AbstractDataGrid grid))
            {
                return;
            }

            //绑定字段值
            int valType = getValue().getCellType();

            //绑定字段
            if (valType == ReportEleConst.CELLTYPE_CELL_FIELD)
            {
                if (!(getValue() is Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.CellField cf))
                    return;

                //分录字段名带父实体
                //动态单据头面字段计算时，可以不区分分录
                var name = cf.Name;
                var ds = grid.GetDataSource().GetDs();

                ActionParams actionParams = new ActionParams
                {
                    DataSource = ds,
                    FieldName = name,
                    BindField = cf,
                    UniqueInsert = false
                };

                FieldAction.Invoke(actionParams);
            }
            //动态字段
            else if (valType == ReportEleConst.CELLTYPE_DYNAMIC_FIELD)
            {
                var cf = getValue() as Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.DynamicField;//既是动态字段，又是计算字段，先取动态字段
                if (cf == null)
                    return;

                var fieldName = cf.Name;
                var ds = grid.GetDataSource().GetDs();

                ActionParams actionParams = new ActionParams
                {
                    DataSource = ds,
                    FieldName = fieldName,
                    BindField = cf,
                    UniqueInsert = false
                };

                FieldAction.Invoke(actionParams);
            }
            else if (valType == ReportEleConst.CELLTYPE_TEXT)
            {
                var val = getValue().ToString();
                if (string.IsNullOrWhiteSpace(val))
                    return;

                //查取配置值
                var dataSource = Print.Engine.Function.GetValueFunctionHelper.GetControlBindData(val);
                if (dataSource == null)
                    return;

                foreach (var ds in dataSource)
                {
                    if (ds == null)
                        continue;

                    var dsname = ds.Item1;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dsname))
                        dsname = grid.GetDataSource().GetDs();

                    var fieldName = ds.Item2;
                    var df = Element.Grid.CellValue.DynamicField.create(fieldName, fieldName);

                    ActionParams actionParams = new ActionParams
                    {
                        DataSource = dsname,
                        FieldName = fieldName,
                        BindField = df,
                        UniqueInsert = false
                    };

                    FieldAction.Invoke(actionParams);
                }
            }
            else if (valType == ReportEleConst.CELLTYPE_STAT)
            {
                var cf = getValue() as Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.StatField;
                if (cf == null)
                    return;

                var field = cf.getField();//只绑定一个字段
                if (field == null)
                    return;

                if (cf.getIsCustomField())
                {
                    field.IsStatFieldCustom = true;
                }

                var name = field.Name;
                var ds = grid.GetDataSource().GetDs();
                // Only the stat branch sets IsStatOnceField; the other branches leave it at its
                // default.
                ActionParams actionParams = new ActionParams
                {
                    DataSource = ds,
                    FieldName = name,
                    BindField = field,
                    UniqueInsert = false,
                    IsStatOnceField = cf.IsStatOnceField
                };

                FieldAction.Invoke(actionParams);
            }

            //如果表格中引用了外部字段（比如币别）,则也要加入数据集
            NewAddCurrencyDataSource(FieldAction);
        }
    }
}
