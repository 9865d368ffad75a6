using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 行
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataEntityType()]
    public class Row<T> where T : IDbIdentifier<T>
    {
        #region<Properties>

        /// <summary>
        /// 行状态
        /// </summary>
        public Enum_RowStatus RowStatus { get; set; }

        /// <summary>
        /// 目标单据Id
        /// </summary>
        [ComplexProperty()]
        public T Id { get; set; }

        /// <summary>
        /// 单据体Id
        /// </summary>
        [ComplexProperty()]
        public T SId { get; set; }

        /// <summary>
        /// 来源单据单据体FId
        /// </summary>
        [SimpleProperty()]
        public string FId { get; set; }

        /// <summary>
        /// 来源单据体序时簿单据体FId
        /// </summary>
        [SimpleProperty()]
        public int LId { get; set; }

        /// <summary>
        /// DataEntity
        /// </summary>
        public DynamicObject DataEntity { get; set; }

        /// <summary>
        /// 单据体关联实体
        /// </summary>
        public DynamicObject DataLinkEntity { get; set; }

        /// <summary>
        /// 源单的id集合
        /// </summary>
        public HashSet<string> SourceInstanceMasters { get; set; }

        /// <summary>
        /// 源单的转换量集合
        /// </summary>
        public SAmounts SAmounts
        {
            // Read-only: the collection is created once in the constructor and owned by this row.
            get { return _sourceAmountCollection; }
        }

        /// <summary>
        /// WriteBackRowCollection
        /// </summary>
        [CollectionProperty()]
        public WRules<T> WRules
        {
            get
            {
                return _writeBackRowCollection;
            }
        }

        #endregion

        #region<Variables>        
        private SAmounts _sourceAmountCollection;
        private WRules<T> _writeBackRowCollection;

        #endregion

        #region<Constructor>
        /// <summary>
        /// Initializes a new instance of the <see cref="Row{T}" /> class.
        /// </summary>
        public Row()
        {
            // Both collections take this row as parent.
            _writeBackRowCollection = new WRules<T>(this);
            _sourceAmountCollection = new SAmounts(this);
            SourceInstanceMasters = new HashSet<string>();
        }
        #endregion

        #region<Functions>

        /// <summary>
        /// clone
        /// </summary>
        /// <returns></returns>
        public virtual Row<T> Clone()
        {
            // DataEntity, DataLinkEntity and SourceInstanceMasters are not copied; the clone gets
            // a new empty set.
            Row<T> nRow = new Row<T>();
            nRow.RowStatus = this.RowStatus;
            // Throws if Id or SId is null.
            nRow.Id = this.Id.Clone();
            nRow.SId = this.SId.Clone();
            nRow.FId = this.FId;
            nRow.LId = this.LId;

            foreach (WRule<T> writeBackRowRow in WRules)
            {
                nRow.WRules.Add(writeBackRowRow.Clone());
            }

            foreach (var item in this.SAmounts)
            {
                // Amounts are copied as new objects, so changing the clone leaves the source
                // unchanged.
                nRow.SAmounts.Add(new SAmount
                {
                    SFld = item.SFld,
                    TFld = item.TFld,
                    Val = item.Val,
                });
            }

            return nRow;
        }

        /// <summary>
        /// 检测这两个行的Id是否相等，未包含WriteBackRule集合的检查。
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool EqualsWithOutWriteBackRule<K>(Row<K> x, Row<K> y)
            where K : IDbIdentifier<K>
        {
            // Compares only Id, SId, FId (ignoring case) and LId; write-back rules and amounts
            // play no part.
            bool result;

            // Handle null conditions.
            if (NullEquals(x, y, out result)) return result;

            // Perform a full equality test
            if (NullEquals(x.Id, y.Id, out result)) return result;
            K kx = x.Id;
            if (!kx.Equals(y.Id)) return false;

            // Perform a full equality test
            if (NullEquals(x.SId, y.SId, out result)) return result;
            if (!x.SId.Equals(y.SId)) return false;

            if (!StringUtils.EqualsIgnoreCase(x.FId, y.FId)) return false;
            if (x.LId != y.LId) return false;

            return true;
        }

        /// <summary>
        /// Returns true when a result is already decided: both null gives equal, one null gives not
        /// equal.
        /// </summary>
        private static bool NullEquals(object x, object y, out bool result)
        {
            // This one expects both args to be a similar type.
            if (null == x && null == y)
            {
                result = true;
                return true;
            }
            else if (null == x || null == y)
            {
                result = false;
                return true;
            }
            result = false;
            return false;
        }

        #endregion

        #region<InnerClass>

        /// <summary>
        /// 行状态定义
        /// </summary>
        public enum Enum_RowStatus
        {
            /// <summary>
            /// 未知
            /// </summary>
            UnKnow = 0,
            /// <summary>
            /// 新增
            /// </summary>
            Add = 1,
            /// <summary>
            /// 修改
            /// </summary>
            Modify = 2,
            /// <summary>
            /// 从非草稿变成草稿
            /// </summary>
            Delete = 3,
            /// <summary>
            /// 草稿状态下删除
            /// </summary>
            DeleteDraftRow = 4
        }

        #endregion

    }
}
