/*
 * Stores where a pivot table starts (StartX, StartY) and how many rows and columns it covers. All
 * four values start at 0.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Pivot;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// 表格的坐标
    /// </summary>
    public class PivotPosition
    {
        #region 属性
        /// <summary>
        /// 起始点X坐标
        /// </summary>
        public int StartX { get; set; }

        /// <summary>
        /// 起始点Y坐标
        /// </summary>
        public int StartY { get; set; }
        /// <summary>
        /// Public field backing RowCount, so callers can change the row count without going through
        /// the property. The same holds for _columnCount.
        /// </summary>
        public int _rowCount;
        /// <summary>
        /// 行数量
        /// </summary>
        public int RowCount 
        { get { return _rowCount; }
          set { _rowCount = value; }
        }
        public int _columnCount;
        /// <summary>
        /// 列数量
        /// </summary>
        public int ColumnCount 
        {
            get { return _columnCount; }
            set { _columnCount = value; }
        }
        #endregion
    }
}
