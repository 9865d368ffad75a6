using System.Collections;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// Walks the cells of a sheet, row or block (KDSheet/KDRow.GetCellsIterator); Current is a KDCell.
    /// </summary>
    public interface ICellsIterator : IEnumerator
    {
    }
}
