/*
 * Base for per-kind validation settings; a true Forbit makes ExpressionValidator reject every
 * expression of that kind.
 */
namespace Kingdee.BOS.SyveDor.Expressions.ValidateParam
{
    /// <summary>
    /// 表达式基本校验参数
    /// </summary>
    public class BaseExpressionValidateParameter
    {
        bool _forbit = false;
        public virtual bool Forbit
        {
            get { return _forbit; }
            set { _forbit = value; }
        }

    }
}
