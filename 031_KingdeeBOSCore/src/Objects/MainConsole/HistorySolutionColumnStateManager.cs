/*
 * Copies each column's card list into new lists after clearing, so later moves in the caller's
 * lists leave this snapshot's membership unchanged, though the card objects are shared.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.DataEntity.KDH5Card;

namespace Kingdee.BOS.Core.Objects.MainConsole
{
    public class HistorySolutionColumnStateManager: MultiListStateManager<int,H5LayoutCadDetail>
    {
        public override void Init(Dictionary<int, List<H5LayoutCadDetail>> cardList)
        {
            Clear();
            foreach (var column in cardList)
            {
                _keyChildenDic[column.Key] = column.Value.ToList();
            }
        }
    }
}
