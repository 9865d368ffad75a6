/*
 * An ordered, enumerable list of DimensionData values for one dimension, together with settings
 * that describe that dimension: type id, base data type id, number, attribute, position, sequence,
 * reference dimension, and total, property and budget-period flags. Setting DimensionNumber also
 * stamps the number onto every value already in the list as its DimensionGroupNumber.
 * IsBugetCalendar and IsBudgetOrg are derived from the base data type id. Values are added,
 * indexed and enumerated in insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class DimensionDataGroup : IEnumerable<DimensionData>
    {
        /// <summary>
        /// Holds the values in the order they were added; duplicates are kept.
        /// </summary>
        private List<DimensionData> _data = new List<DimensionData>();
        private long _dimensionTypeId;
        private string _baseDataTypeId = "";
        private string _dimensionNumber = "";
        private string _dimensionAttribute = "";
        private bool _isTotal = true;
        private bool _isBudgetPeriod;

        public long DimensionTypeId
        {
            get { return _dimensionTypeId; }
            set { _dimensionTypeId = value; }
        }
        public string BaseDataTypeId
        {
            get { return _baseDataTypeId; }
            set
            {
                _baseDataTypeId = value;
            }
        }
        public string DimensionNumber
        {
            get
            {
                return _dimensionNumber;
            }
            set
            {
                _dimensionNumber = value;
                // Only values already in the list are updated; values added afterwards keep
                // whatever DimensionGroupNumber they had. The constructors store the number
                // without this step.
                _data.ForEach(p => p.DimensionGroupNumber = value);
            }
        }
        public string DimensionAttribute
        {
            get
            {
                return _dimensionAttribute;
            }
            set
            {
                _dimensionAttribute = value;
            }
        }

        public bool IsBugetCalendar
        {
            // Exact, case-sensitive match on BM_BUDGETCALENDAR, unlike IsBudgetOrg, which
            // upper-cases the id first.
            get { return _baseDataTypeId == "BM_BUDGETCALENDAR"; }
        }

        private int _position = 0;
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        private int _seq = 0;
        /// <summary>
        /// 顺序
        /// </summary>
        public int Seq
        {
            get
            {
                return _seq;
            }
            set
            {
                _seq = value;
            }
        }

        /// <summary>
        /// 是否参与运算，比如是时间是否参与横向运算,默认为true，如果需要参与计算可以设置为true
        /// 在R3组合研究中引入（且受超级用户权控制），对于影响数据取数性能的维度，可不设置为参与计算
        /// 如：科目（currentDimension.DimensionId != 1）
        /// </summary>
        public bool IsTotal
        {
            get
            {
                return _isTotal;
            }
            set
            {
                _isTotal = value;
            }
        }

        public long RefDimensionId { get; set; }

        public string RefDimensionField { get; set; }

        private bool _isProperty;

        public bool IsProperty
        {
            get
            {
                return _isProperty;
            }
            set
            {
                _isProperty = value;
            }
        }

        public bool IsBudgetOrg
        {
            // Upper-cased before comparing, so "bm_deptorg" also counts.
            get { return _baseDataTypeId.ToUpperInvariant() == "BM_DEPTORG"; }
        }

        public bool IsBugetPeriod
        {
            get
            {
                return _isBudgetPeriod;
            }
            set { _isBudgetPeriod = value; }
        }

        public DimensionDataGroup()
        {

        }

        public DimensionDataGroup(String baseDataTypeId)
        {
            this._baseDataTypeId = baseDataTypeId;
        }

        public DimensionDataGroup(String baseDataTypeId, String dimensionNumber)
        {
            this._baseDataTypeId = baseDataTypeId;
            this._dimensionNumber = dimensionNumber;
        }

        public DimensionDataGroup(String baseDataTypeId, String dimensionNumber, long dimensionTypeId)
        {
            this._baseDataTypeId = baseDataTypeId;
            this._dimensionNumber = dimensionNumber;
            this._dimensionTypeId = dimensionTypeId;
        }

        /// <summary>
        /// Appends without checking for an existing value with the same ID.
        /// </summary>
        public void Add(DimensionData data)
        {
            _data.Add(data);
        }

        public void Add(List<DimensionData> datas)
        {
            _data.AddRange(datas);
        }

        public void Clear()
        {
            _data.Clear();
        }

        /// <summary>
        /// Indexes in insertion order; an index outside 0 to DimensionCount-1 throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public DimensionData this[int i]
        {
            get
            {
                return _data[i];
            }
        }

        public int DimensionCount
        {
            get
            {
                return _data.Count;
            }
        }

        /// <summary>
        /// Iterates the underlying list lazily, so adding or clearing values while an enumeration
        /// is in progress makes its next step throw InvalidOperationException.
        /// </summary>
        public IEnumerator<DimensionData> GetEnumerator()
        {
            foreach (var item in _data)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Yields the same sequence for non-generic callers.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var item in _data)
            {
                yield return item;
            }
        }
    }
}
