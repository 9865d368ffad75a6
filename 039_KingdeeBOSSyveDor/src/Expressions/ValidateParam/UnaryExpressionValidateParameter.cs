/*
 * Carries lists of allowed and forbidden unary expression types, each created empty for every
 * instance. Neither list has a setter, so callers fill them through the references the getters
 * return.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Expressions.ValidateParam
{
    public class UnaryExpressionValidateParameter:BaseExpressionValidateParameter
    { 
        /// <summary>
        /// 允许的类型
        /// </summary>
        public virtual IList<UnaryExpressionType> AllowType {
            get
            {
                return _allowType;
            }
        }
        /// <summary>
        /// 禁止的类型
        /// </summary>
        public virtual IList<UnaryExpressionType> ForbitType {
            get
            {
                return _forbitType;
            }
        }

        /// <summary>
        /// Each instance gets its own lists, so changes made through one parameter object never
        /// reach another.
        /// </summary>
        IList<UnaryExpressionType> _allowType = new List<UnaryExpressionType>();
        IList<UnaryExpressionType> _forbitType = new List<UnaryExpressionType>();
    }
}
