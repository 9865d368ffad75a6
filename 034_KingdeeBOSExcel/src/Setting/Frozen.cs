/*
 * Holds the column and row split counts for a frozen pane. The constructor takes columns first,
 * then rows.
 */
namespace Kingdee.BOS.Excel.Setting
{
    /// <summary>
    /// 通过坐标轴锁定表区域
    /// </summary>
    public class Frozen
    {
        /// <param name="col">在Splits中描述宽度的数目</param>
        /// <param name="row">在Splits中描述高度的数目</param>
        public Frozen(int col, int row)
        {
            this.ColSplit = col;
            this.RowSplit = row;
        }

        public int ColSplit { get; set; }

        public int RowSplit { get; set; }
    }
}
