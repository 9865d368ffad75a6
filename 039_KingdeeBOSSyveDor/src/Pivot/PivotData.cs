/*
 * Plain holder for one cell of the pivot value area: its text, tag, note, formula, style name and
 * X/Y position, with no logic beyond the accessors.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Pivot;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// 透视数值区域的数据
    /// </summary>
    public class PivotData
    {
        #region 属性
        /// <summary>
        /// Backs both DisplayText and Value, so setting either property changes what the other
        /// returns. For example, setting Value to "12" makes DisplayText "12".
        /// </summary>
        private string _value = "";

        /// <summary>
        /// 样式名称
        /// </summary>
        public string StyleName 
        {
            get { return this._styleName; }
            set { this._styleName = value; }
        }

        /// <summary>
        /// 显示文本
        /// </summary>
        public string DisplayText
        {
            get { return this._value; }
            set { this._value = value; }
        }

        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

       
        /// <summary>
        /// Every string field starts empty rather than null, so a new instance returns "" from each
        /// string property, StyleName included.
        /// </summary>
        private string _tag = "";

        /// <summary>
        /// 系统编码
        /// </summary>
        public string Tag
        {
            get { return this._tag; }
            set { this._tag = value; }
        }

        private string _note = string.Empty;

        /// <summary>
        /// 注释
        /// </summary>
        public string Note
        {
            get { return this._note; }
            set { this._note = value; }
        }

        private string _formula = "";
        /// <summary>
        /// 公式
        /// </summary>
        public string Formula
        {
            get { return this._formula; }
            set { this._formula = value; }
        }


        /// <summary>
        /// Both coordinates default to 0 until set, and nothing here checks them against any range.
        /// </summary>
        private int _xPosition;
        /// <summary>
        /// X坐标
        /// </summary>
        public int XPosition
        {
            get { return this._xPosition; }
            set { this._xPosition = value; }
        }

        private int _yPosition;
        /// <summary>
        /// Y坐标
        /// </summary>
        public int YPosition
        {
            get { return this._yPosition; }
            set { this._yPosition = value; }
        }

        private string _styleName = string.Empty;
        #endregion

    }
}
