using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// A grid (or cell) whose borders BorderRender draws: it gives the style of a cell and of the
    /// neighbour in a direction (null outside the grid), so touching borders can be resolved.
    /// </summary>
    public interface IBorderHolder
    {
        Style.Style getCellStyle(int row, int col);

        Style.Style getVirtualCellStyle(int row, int col, Dir dir);
    }
}
