/*
 * Binary arithmetic node of a parsed data expression tree. Left and Right are sub-expressions,
 * either nested nodes or property leaves, and Type selects the operator. GetData evaluates both
 * sides against the same data object and entry row, converts each to decimal and combines them.
 * GetEntryName and GetPropertyKey merge what the two subtrees report, so the whole tree may
 * reference at most one entry, and callers can learn which fields must be loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Expressions.Data
{
    /// <summary>
    /// 二元关系,多元将递归
    /// </summary>
    public class DataExpressions : IBaseExpressions
    {
        /// <summary>
        /// 左边运算项
        /// </summary>
        public IBaseExpressions Left { get; set; }
        /// <summary>
        /// 运算符号(+ - * /)
        /// </summary>
        public DataExpressionsType Type { get; set; }
        /// <summary>
        /// 右边运算项
        /// </summary>
        public IBaseExpressions Right { get; set; }
        /// <summary>
        /// 获取单据体编码
        /// </summary>
        /// <returns></returns>
        public string GetEntryName()
        {
            // An empty name means that side reads only header fields; for example, left empty and
            // right naming an entry returns that entry. Two different non-empty names throw, which
            // keeps a single row index meaningful for the whole tree.
            string left = Left.GetEntryName();
            string right = Right.GetEntryName();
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
            // The keys of both subtrees are merged with duplicates removed, in first-seen order,
            // so a field used on both sides is listed once.
            return Left.GetPropertyKey().Union(Right.GetPropertyKey()).Distinct().ToList();
        }

        /// <summary>
        /// 计算值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public object GetData(DynamicObject data, int row)
        {
            // Both operands are evaluated and converted before the operator is examined, so an
            // unsupported field type raises its error first.
            decimal left = this.GetValue(Left, data, row);
            decimal right = this.GetValue(Right, data, row);
            object result = null;
            // Arithmetic is always done in decimal, and the boxed decimal result lets this node
            // serve as an operand of a parent node.
            switch (Type)
            {
                case DataExpressionsType.Plus: result = left + right; break;
                case DataExpressionsType.Minus: result = left - right; break;
                case DataExpressionsType.Multiply: result = left * right; break;
                case DataExpressionsType.Divide: result = left / right; break;
                default: throw new KDException("ErrorInfo", "错误的关系类型");
            }
            return result;
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private decimal GetValue(IBaseExpressions expressions, DynamicObject data, int row)
        {
            decimal result;
            object obj = expressions.GetData(data, row);
            System.Type type = obj.GetType();
            // Dispatch is by runtime type name. Only the listed numeric CLR types are converted.
            // Strings, characters, dates, booleans, lists and any other type all raise the same
            // unsupported-type error, which names the type.
            switch (type.Name)
            {
                case "Int16":
                case "Int32":
                case "Int64":
                case "Decimal":
                case "Double":
                // For example, an Int32 value 5 becomes 5m and a Double 2.5 becomes 2.5m before
                // the arithmetic runs.
                case "Single": result = System.Convert.ToDecimal(obj); break;
                case "String":
                case "Char":
                case "DateTime":
                case "Boolean":
                case "List`1": throw new KDException("ErrorInfo", "不支持的字段类型:" + type.Name);
                default: throw new KDException("ErrorInfo", "不支持的字段类型:" + type.Name);
            }
            return result;
        }
    }
}
