/*
 * Models one sheet column identified by an integer key and holds its visibility, style and width.
 * It turns the key into a column name through KDSheet.GetColumnName. Width keeps -1 as an unset
 * marker and reads the sheet's DefColWidth while that marker is stored.
 */
using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 报表单元格的列模型.
    /// 与FarPoint存在数据转换关系.
    /// </summary>
    public class KDColumn : IIntMarkEntry
    {
        private static readonly int UNDEFINE = -1;

        private KDSheet _sheet;
        private int _col;
        private bool _visiable;
        private String _style;
        private int _width;
       
        public KDColumn(KDSheet sheet, int col)
        {
            this._sheet = sheet;
            this._col = col;
            this._visiable = true;
            // A new column is visible and starts unset, so it follows DefColWidth, including later
            // changes to that default, until a width is assigned.
            Width = UNDEFINE;
        }

        /// <summary>
        /// 内容是否为空
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            return IsEmptyContent();
        }

        /// <summary>
        /// 是否内容为空
        /// </summary>
        /// <returns></returns>
        public bool IsEmptyContent()
        {
            return false;
        }

        /// <summary>
        /// 将列编号转换为A1格式
        /// </summary>
        /// <returns></returns>
        public string ToString()
        {
            return KDSheet.GetColumnName(_col, 0, true, true);
        }

        /// <summary>
        /// 获取或设置列主键
        /// </summary>
        public int IntMark
        {
            get
            {
                return _col;
            }
            set
            {
                // Changing the key renumbers the column, and every KDCell that reads Col or
                // IntMark through this object sees the new key.
                _col = value;
            }
        }

        /// <summary>
        /// 获取或设置是否可见
        /// </summary>
        public bool Visiable
        {
            set
            {
                _visiable = value;
            }
            get
            {
                return _visiable;
            }
        }

        /// <summary>
        /// 获取或设置高阶样式
        /// </summary>
        public string Style
        {
            set
            {
                _style = value;
            }
            get
            {
                return _style;
            }
        }

        /// <summary>
        /// 获取或设置单元格宽
        /// </summary>
        public int Width
        {
            get
            {
                // Setting Width back to -1 restores the default; e.g. with DefColWidth 80, an
                // unset column reports 80 and a column set to 120 reports 120.
                if (_width == UNDEFINE)
                {
                    return _sheet.DefColWidth;
                }
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// 获取KDSheet对象
        /// </summary>
        /// <returns></returns>
        public KDSheet GetSheet()
        {
            return _sheet;
        }
    }
}
