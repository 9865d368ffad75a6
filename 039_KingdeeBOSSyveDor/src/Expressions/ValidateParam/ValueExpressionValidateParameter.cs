/*
 * Carries lists of allowed and forbidden value expression types that start empty. Callers fill
 * them through the getters, which return the lists themselves.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Expressions.ValidateParam
{
    public class ValueExpressionValidateParameter:BaseExpressionValidateParameter
    { 
        /// <summary>
        /// 允许的类型
        /// </summary>
        public virtual IList<ValueExpressionType> AllowType {
            get
            {
                return _allowType;
            }
        }
        /// <summary>
        /// 禁止的类型
        /// </summary>
        public virtual IList<ValueExpressionType> ForbitType {
            get
            {
                return _forbitType;
            }
        }

        /// <summary>
        /// Created per instance; nothing here stops the same type from appearing in both lists.
        /// </summary>
        IList<ValueExpressionType> _allowType = new List<ValueExpressionType>();
        IList<ValueExpressionType> _forbitType = new List<ValueExpressionType>();

          
    }
}
