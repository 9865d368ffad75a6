/*
 * Declares an empty cells class with only a do-nothing constructor and no state.
 */
using FarPoint.Win.Spread.Model;

using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS.SyveDor.OuterFunc;
using FarPoint.Win.Spread;

namespace Kingdee.BOS.SyveDor.Model
{
    public class KDCells
    {
        public KDCells()
        { 
        }
    }
}
