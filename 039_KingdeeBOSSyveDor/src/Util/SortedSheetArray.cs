/*
 * Array of sheets bounded by KDSheet.COL_MAX. getCopy builds a new array holding the first _count
 * entries, and the sheet objects themselves are shared between the two arrays, not copied.
 */
using System;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.SyveDor.Util {

///<summary>
///Sheet数组
///</summary>
public class SortedSheetArray:AbstractIntMarkArray {
    public SortedSheetArray()  {
    }

    protected override int GetIndexLimit()
    {
        return KDSheet.COL_MAX;
    }

    public KDSheet getSheet(int index) {
        return (KDSheet)_array[index];
    }

    public SortedSheetArray getCopy() {
        SortedSheetArray o = new SortedSheetArray();
        o._count = this._count;
        if (_count > 0) {
            o._array = new IIntMarkEntry[_count];
            Array.Copy(_array, 0, o._array, 0, _count);
        }
        return o;
    }
}

}
