/*
 * Row store bounded by the sheet's row maximum, with entries cast to KDRow. The range Insert and
 * Remove overloads and the entry Insert overloads pass their arguments unchanged to the base-class
 * versions and return their results.
 */
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model {
    public class SortedRowArray : AbstractIntMarkArray {
        private int _maxIndex;

        public SortedRowArray() : base() {
            this._maxIndex = KDSheet.ROW_MAX;
        }
        
        protected override int GetIndexLimit() {
            return this._maxIndex;
        }

        public KDRow GetAt(int index) {
            return (KDRow) _array[index];
        }

        public IIntMarkEntry[] Insert(int from, int to, bool updateIntMark) {
            return base.Insert(from, to, updateIntMark);
        }

        public IIntMarkEntry[] Remove(int row, int row2, bool updateIntMark) {
            return base.Remove(row, row2, updateIntMark);
        }
        
        public IIntMarkEntry Insert(IIntMarkEntry ins) {
            return base.Insert(ins);
        }
        
        public int Insert(IIntMarkEntry[] aIns) {
            return base.Insert(aIns);
        }
    }

}
