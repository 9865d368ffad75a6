using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge
{
    /// <summary>
    /// 行列
    /// </summary>
    public class RowColIdx
    {
        // 为了利用Point提供方便的构造函数和方法而设计
        private Point _value = new Point();

        /// <summary>
        ///  创建行列下标
        /// </summary>
        /// <param name="r">元素行下标</param>
        /// <param name="c">元素列下标</param>
        public RowColIdx(int r, int c)
        {
            setRow(r);
            setCol(c);
        }

        /// <summary>
        ///  设置行下标
        /// </summary>
        /// <param name="r">行下标</param>
        public void setRow(int r)
        {
            _value.X = r;
        }

        /// <summary>
        ///   返回行下标
        /// </summary>
        /// <returns>要素行下标</returns>
        public int getRow()
        {
            return _value.X;
        }

        /// <summary>
        ///   设置列下标
        /// </summary>
        /// <param name="c">列下标</param>
        public void setCol(int c)
        {
            _value.Y = c;
        }

        /// <summary>
        ///   返回列下标
        /// </summary>
        /// <returns>要素列下标</returns>
        public int getCol()
        {
            return _value.Y;
        }
    }
}
