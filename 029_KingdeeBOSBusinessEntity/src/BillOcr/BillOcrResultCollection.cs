/*
 * Keeps BillOcrResult items in a private list that can be grown, cleared, counted and indexed, but
 * not replaced or written by index. Both the generic and the non-generic enumerators walk that
 * same list in insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BillOcr
{
    [Serializable]
    public class BillOcrResultCollection : IEnumerable<BillOcrResult>,IEnumerable
    {
        public int Count
        {
            get
            {
                return _lstBillOcrResult.Count;
            }
        }
        List<BillOcrResult> _lstBillOcrResult = new List<BillOcrResult>();

        public BillOcrResultCollection()
        { 
        
        }

        public void Add(BillOcrResult item)
        {
            _lstBillOcrResult.Add(item);
        }
        public void AddRange(List<BillOcrResult> items)
        {
            // List.AddRange throws ArgumentNullException for a null list; null items inside the
            // list are kept.
            _lstBillOcrResult.AddRange(items);
        }
        public void Clear()
        {
            _lstBillOcrResult.Clear();
        }

        public BillOcrResult this[int i]
        {
            // This indexer is read-only. An index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException from the list.
            get { return _lstBillOcrResult[i]; }
        }


        #region IEnumerable<BillOcrResult> 成员

        public IEnumerator<BillOcrResult> GetEnumerator()
        {
            // Iterates the live list, so adding or clearing during enumeration makes the next step
            // throw InvalidOperationException.
            foreach (BillOcrResult item in _lstBillOcrResult)
            {
                yield return item;
            }
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (BillOcrResult item in _lstBillOcrResult)
            {
                yield return item;
            }
        }

        #endregion
    }
    

}
