/*
 * Provides six fixed horizontal alignment objects with int codes 0 to 5, conversions from a name
 * or a code, and conversion back to text. The constructor is private, so callers compare
 * alignments by reference, as RenderUtil and DivideCharacterRenderer do with ==.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    /// <summary>
    /// 表格水平对齐分类。表格水平对齐用于设置该表格中的数据在单元格中水平方向上的星期方式。
    /// 
    /// @since 2.1.30
    /// </summary>
    public class HorizontalAlignment
    {
        /// <summary> 常规对齐。</summary>
        public static HorizontalAlignment NORMAL = new HorizontalAlignment(0);

        /// <summary> 将文本设为据左边框对齐。</summary>
        public static HorizontalAlignment LEFT = new HorizontalAlignment(1);

        /// <summary> 将文本设为在单元格中水平居中对齐。</summary>
        public static HorizontalAlignment CENTER = new HorizontalAlignment(2);

        /// <summary> 将文本设为据右边框对齐。</summary>
        public static HorizontalAlignment RIGHT = new HorizontalAlignment(3);

        /// <summary>
        /// 将单元格内左右缩进位置设为两端对齐。文本依据单元格宽度分配到每一行的水平方向上。
        /// 达到左右两端都对齐并且凑成整齐的外观。多行到达右边距边缘。
        /// 在最后一行中最后一个字符与右边距对齐，中间的字符分散排列。
        /// </summary>
        public static HorizontalAlignment JUSTIFY = new HorizontalAlignment(4);

        /// <summary>除了缩进行外，和两端对齐的作用和方式一样。 
        /// </summary>
        public static HorizontalAlignment DISTRIBUTED = new HorizontalAlignment(5);

        /// <summary>
        /// The code returned by getValue, using the same numbers getAlignment(int) accepts.
        /// </summary>
        private int _value;

        private HorizontalAlignment(int value)
        {
            this._value = value;
        }

        /// <summary>
        /// Names match ignoring case; any other string, including null or 'normal', returns NORMAL.
        /// </summary>
        public static HorizontalAlignment getAlignment(String str)
        {
            if (String.Compare(str, "left", true) == 0) return LEFT;
            if (String.Compare(str, "center", true) == 0) return CENTER;
            if (String.Compare(str, "right", true) == 0) return RIGHT;
            if (String.Compare(str, "justify", true) == 0) return JUSTIFY;
            if (String.Compare(str, "distributed", true) == 0) return DISTRIBUTED;
            return NORMAL;
        }

        /// <summary>
        /// Codes 1 to 5 map to their constants; 0 and every unknown code return NORMAL.
        /// </summary>
        public static HorizontalAlignment getAlignment(int i)
        {
            switch (i)
            {
                case 1:
                    return LEFT;
                case 2:
                    return CENTER;
                case 3:
                    return RIGHT;
                case 4:
                    return JUSTIFY;
                case 5:
                    return DISTRIBUTED;
                default:
                    return NORMAL;
            }
        }

        public int getValue()
        {
            return this._value;
        }
        /// <summary>Returns a String representation for this object
        /// 
        /// </summary>
        /// <returns> a String representation for this object
        /// </returns>

        public override System.String ToString()
        {
            // NORMAL has no named case, so it prints its code, '0'.
            switch (this._value)
            {
                case 1:
                    return "left";
                case 2:
                    return "center";
                case 3:
                    return "right";
                case 4:
                    return "justify";
                case 5:
                    return "distributed";
                default:
                    return this._value.ToString();
            }

        }
    }
}
