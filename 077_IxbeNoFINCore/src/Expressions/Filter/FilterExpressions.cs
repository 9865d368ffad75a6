/*
 * Binary node of a parsed filter condition tree. Result evaluates Left and Right for one data
 * object and entry row, joins them with And or Or, and applies Invert when a 'not' preceded a
 * bracketed group. GetEntryName and GetPropertyKey merge the two subtrees, so the whole condition
 * may refer to at most one entry and can report which fields it needs.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Expressions.Filter
{
    /// <summary>
    /// 二元关系,多元将递归
    /// </summary>
    public class FilterExpressions : IFilterBaseExpressions
    {
        /// <summary>
        /// 是否反关系
        /// </summary>
        public bool Invert { get; set; }
        /// <summary>
        /// 左边条件
        /// </summary>
        public IFilterBaseExpressions Left { get; set; }
        /// <summary>
        /// 左右关系
        /// </summary>
        public FilterExpressionsRelation Relation { get; set; }
        /// <summary>
        /// 右边条件
        /// </summary>
        public IFilterBaseExpressions Right { get; set; }
        /// <summary>
        /// 获取单据体编码
        /// </summary>
        /// <returns></returns>
        public string GetEntryName()
        {
            string left = Left.GetEntryName();
            string right = Right.GetEntryName();
            // Same merging rule as the data expression node: empty means header fields only, and
            // two different entry names throw.
            if (string.IsNullOrEmpty(left)) { if (string.IsNullOrEmpty(right)) { return string.Empty; } return right; }
            if (string.IsNullOrEmpty(right)) { return left; }
            if (left != right) { throw new KDException("ErrorInfo", string.Format("不支持多个单据体:{0},{1}", left, right)); }
            return left;
        }
        /// <summary>
        /// 获取属性标识
        /// </summary>
        /// <returns></returns>
        public List<string> GetPropertyKey()
        {
            return Left.GetPropertyKey().Union(Right.GetPropertyKey()).Distinct().ToList();
        }
        /// <summary>
        /// 根据条件进行判断
        /// </summary>
        /// <returns></returns>
        public bool Result(DynamicObject data, int row)
        {
            bool result;
            switch (Relation)
            {
                // The && and || operators short-circuit, so with And a false left side means Right
                // is never evaluated, and with Or a true left side skips it.
                case FilterExpressionsRelation.And: result = Left.Result(data, row) && Right.Result(data, row); break;
                case FilterExpressionsRelation.Or: result = Left.Result(data, row) || Right.Result(data, row); break;
                default: throw new KDException("ErrorInfo", "错误的关系类型");
            }
            // Inversion is applied after combining, so not (a or b) yields the negation of the
            // whole disjunction.
            if (Invert) { result = !result; }
            return result;
        }
    }
}
