/*
 * Column store whose index limit, reported through GetIndexLimit, is the sheet's column maximum;
 * GetAt casts each slot to KDColumn.
 */
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model {
    public class SortedColumnArray : AbstractIntMarkArray {
        private int _maxIndex;

        public SortedColumnArray() : base() {
            this._maxIndex = KDSheet.COL_MAX;
        }
        
        protected override int GetIndexLimit() {
            return this._maxIndex;
        }

        public KDColumn GetAt(int index) {
            return (KDColumn) _array[index];
        }
    }

}
