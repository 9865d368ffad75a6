/*
 * Defines the source-row record used by write-back rules and a keyed collection of such rows. Each
 * WSRow carries the source identifier SId, an amount Val, a cap MaxVal and the source data entity.
 * Clone copies these four values into a new row, so the SId and entity references are shared with
 * the original. WSRows keys its items by SId and can total their amounts.
 */
using Kingdee.BOS.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 反写数据行
    /// </summary>
    /// <typeparam name="T">数据库实体唯一标识</typeparam>
    [DataEntityType]
    public class WSRow<T> where T : IDbIdentifier<T>
    {
        /// <summary>
        /// 来源单据的主单唯一标识
        /// </summary>
        [ComplexProperty]
        public T SId { get; set; }

        /// <summary>
        /// 最大数量,例如读取到的是源单的值
        /// </summary>
        public decimal MaxVal { get; set; }

        /// <summary>
        /// 目标单的反写规则的反写值
        /// </summary>
        [SimpleProperty]
        public decimal Val { get; set; }

        public DynamicObject SourceDataEntity
        {
            get;
            set;
        }


        /// <summary>
        /// 克隆一行WSRow
        /// </summary>
        /// <returns></returns>
        public WSRow<T> Clone()
        {
            return new WSRow<T>()
            {
                MaxVal = MaxVal,
                Val = Val,
                SId = SId,
                SourceDataEntity = SourceDataEntity
            };
        }

        /// <summary>
        /// 反写数据行是否相等
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool EqualsWithOutAmount<K>(WSRow<K> x, WSRow<K> y) where K : IDbIdentifier<K>
        {
            // Equality ignores Val and MaxVal. Two rows match when both are null, or when both are
            // non-null with equal SId.CId.
            bool result;
            if (NullEquals(x, y, out result))
            {
                return result;
            }
            K entityKeyValue = x.SId;
            //主键不相同则不为同一行
            if (!(entityKeyValue.CId.Equals(y.SId.CId)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the null check alone decides the answer, which is placed in result.
        /// False means both arguments are non-null and the caller must compare further.
        /// </summary>
        private static bool NullEquals(object x, object y, out bool result)
        {
            if (x == null && y == null)
            {
                result = true;
                return true;
            }
            if (x == null || y == null)
            {
                result = false;
                return true;
            }
            result = false;
            return false;
        }
    }

    /// <summary>
    /// 反写业务数据集合
    /// </summary>
    /// <typeparam name="T">数据库</typeparam>
    public class WSRows<T> : LazyKeyedCollection<T, WSRow<T>> where T : IDbIdentifier<T>
    {
        /// <summary>
        /// The parent is the owning object; WRule's constructor passes itself for each of its four
        /// lists.
        /// </summary>
        public WSRows(object parent) : base(null, new List<WSRow<T>>(), parent)
        {
        }

        protected override T GetKeyForItem(WSRow<T> item)
        {
            return item.SId;
        }

        /// <summary>
        /// 所有反写数据的数量合计
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                // Sums Val over all rows. An empty collection gives 0, and negated reversal rows
                // reduce the total.
                decimal currRowValue = 0;
                foreach (var row in this)
                {
                    currRowValue += row.Val;
                }
                return currRowValue;
            }
        }
    }
}
