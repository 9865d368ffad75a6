/*
 * Keeps sheet models in a dictionary keyed by sheet Guid and exposes them for lookup and
 * enumeration. Each sheet id maps to at most one model.
 */
using System;
using System.Collections.Generic;


namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel
{
    public class DynamicSheetModelCollection : IEnumerable<DynamicSheetModel>
    {

        private Dictionary<System.Guid, DynamicSheetModel> _collection =
            new Dictionary<System.Guid, DynamicSheetModel>();

        public int Count
        {
            get { return _collection.Count; }
        }

        public void Add(Guid sheetId, DynamicSheetModel dataModel)
        {
            // Throws ArgumentException if the id is already present; use AddOrUpdate to replace an
            // existing model.
            _collection.Add(sheetId, dataModel);
        }

        /// <summary>
        /// Replaces the model for an existing id and otherwise adds it, so it never throws on a
        /// duplicate id.
        /// </summary>
        public void AddOrUpdate(Guid sheetId, DynamicSheetModel dataModel)
        {
            if (_collection.ContainsKey(sheetId))
            {
                _collection[sheetId] = dataModel;
            }
            else
            {
                _collection.Add(sheetId, dataModel);
            }
        }

        /// <summary>
        /// 获取默认的枚举器，用于枚举出对应的DynamicSheetData对象
        /// </summary>
        public IEnumerator<DynamicSheetModel> GetEnumerator()
        {
            // Both enumerators walk the same dictionary values. Changing the collection during
            // enumeration throws.
            foreach (DynamicSheetModel dataModel in _collection.Values)
            {
                yield return dataModel;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (DynamicSheetModel dataModel in _collection.Values)
            {
                yield return dataModel;
            }
        }

        public DynamicSheetModel this[Guid sheetId]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown id, so check with IsExists first.
                return _collection[sheetId];
            }
        }

        public bool IsExists(Guid sheetId)
        {

            return _collection.ContainsKey(sheetId);
        }
    }
}
