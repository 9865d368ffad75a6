/*
 * Wraps any object as an expression context with exactly one field. The name "ActiveObject"
 * returns the wrapped instance, any other name is reported as not found, and every write is
 * refused.
 */
#region Codegen
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class InnerObjExpContext<T> : NExpContext
    {
        private readonly T _innerObj;
        /// <summary>
        /// 用软件内对象包装上下文
        /// </summary>
        /// <param name="innerObj"></param>
        public InnerObjExpContext(T innerObj)
        {
            _innerObj = innerObj;
            BindGetField(this.GetValue);
            BindSetField(this.SetValue);
        }

        private bool GetValue(string key,out object value)
        {
            // The name check is ordinal and case-sensitive, unlike the title and data-row
            // contexts, so "activeobject" is not found.
            if (key == "ActiveObject")
            {
                value = _innerObj;
                return true;
            }

            value = null;
            return false;
        }

        private bool SetValue(string key,object value)
        {
            return false;
        }
    }
}
