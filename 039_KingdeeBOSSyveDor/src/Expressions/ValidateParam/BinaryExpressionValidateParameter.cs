/*
 * Allow and forbid lists of binary operator types, both starting empty and exposed read-only, so
 * callers fill them through the returned lists.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Expressions.ValidateParam
{
    public class BinaryExpressionValidateParameter:BaseExpressionValidateParameter
    {
        /// <summary>
        /// 允许的形式
        /// </summary>
        IList<BinaryExpressionType> _allowType = new List<BinaryExpressionType>();
        /// <summary>
        /// 禁止的形式
        /// </summary>
        IList<BinaryExpressionType> _forbitType = new List<BinaryExpressionType>();

        /// <summary>
        /// 允许的形式
        /// </summary>
        public virtual IList<BinaryExpressionType> AllowType
        {
            // ExpressionValidator treats AllowType as a whitelist only while ForbitType is empty,
            // so with both lists empty every binary expression is rejected.
            get
            {
                return this._allowType;
            }
        }
        /// <summary>
        /// 禁止的形式
        /// </summary>
        public virtual IList<BinaryExpressionType> ForbitType
        {
            get
            {
                return this._forbitType;
            }
        }
    }
}
