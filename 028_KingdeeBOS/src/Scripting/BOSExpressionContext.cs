/*
 * Extends variable lookup with a lazily created system-variable object. Ordinary names resolve
 * through the base context. Only when that lookup fails for the exact key SYS does the context
 * build a SysVariables from its framework Context and return it. This pairs with BOSExpression,
 * which rewrites @name into SYS.name.
 */
namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 表示BOS3.0动态表达式的上下文
    /// </summary>
    public class BOSExpressionContext : ExpressionContext
    {
        /// <summary>
        /// 初始化BOS3.0动态表达式的上下文
        /// </summary>
        /// <param name="bosContext">BOS3.0标准框架上下文</param>
        public BOSExpressionContext(Context bosContext)
        {
            this.BosContext = bosContext;
        }

        /// <summary>
        /// 获取BOS3.0标准框架上下文属性
        /// </summary>
        protected Context BosContext { get; private set; }

        /// <summary>
        /// 试图通过给定的标识符，在上下文中获取对应的值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>是否尝试成功</returns>
        public override bool TryGetValue(string key, out object value)
        {
            // The base lookup runs first, so a value registered under SYS in the context itself
            // takes precedence over the built-in object.
            bool ret = base.TryGetValue(key, out value);
            if (!ret && key == BOSExpression.SYS)
            {
                // Created on the first SYS lookup and reused for every later one on this context.
                if (this._sys == null)
                {
                    this._sys = new SysVariables(this.BosContext);
                }
                value = this._sys;
                return true;
            }
            else
            {
                return ret;
            }
        }
        /// <summary>
        /// 系统上下文变量集合
        /// </summary>
        private SysVariables _sys;
    }
}
