/*
 * Describes one column for Excel export: field name, caption, key, width, colours, alignment,
 * column type and a prefix list. The defaults are width 100, black text on a white background,
 * alignment 0 and type String. Profix is created on first read, so reading it does not return
 * null; a caller may still set it to null, and the next read then creates a new empty list.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    ///导出Excel列字段
    /// </summary>
    [Serializable]
    public class ExcelField
    {
        /// <summary>
        /// 对齐方式默认为左对齐
        /// </summary>
        private int _align = 0;


        /// <summary>
        /// Backing list for Profix; it stays null until Profix is first read or set.
        /// </summary>
        protected List<string> _profix;
        public string FieldName { get; set; }

        public string Caption { get; set; }

        public int Width
        {
            get
            {
                return this._width;
            }
            set
            {
                this._width = value;
            }
        }

        public string BackColor 
        {
            get
            {
                return this._backColor;
            }
            set
            {
                this._backColor = value;
            }
        }

        public string ForeColor
        {
            get
            {
                return this._foreColor;
            }
            set
            {
                this._foreColor = value;
            }
        }

        public int Align
        {
            get
            {
                return this._align; ;
            }
            set
            {
                this._align = value;
            }
        }

        public List<string> Profix
        {
            get
            {
                // The ??= style assignment stores the new list in the field, so later reads return
                // the same instance and additions to it are kept.
                return this._profix ?? (this._profix = new List<string>());
            }
            set
            {
                this._profix = value;
            }
        }

        /// <summary>
        /// 列类型
        /// </summary>
        private Type _columnType = typeof(String);

        private string _foreColor= "#000000";

        private string _backColor = "#FFFFFF";

        private int _width = 100;

        /// <summary>
        /// 列类型
        /// </summary>
        public Type ColumnType
        {
            get
            {
                return this._columnType;
            }
            set
            {
                this._columnType = value;
            }
        }

        /// <summary>
        /// 口径|受控||
        /// </summary>
        public string FieldKey { get; set; }
    }
}
