/*
 * Resolves a formula name to a callable delegate. The runtime context supplies its function
 * factory, the factory builds a context-bound function, and that function returns its implementing
 * delegate. A missing link at any step yields false with a null result.
 */
namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 公式管理
    /// </summary>
    /// <remarks>
    /// <para>
    /// 此类需要根据不同的打印服务机制来进行确定，比如比在基础资料打印中，公式中可使用的上下文并不是单张单据，故公式的运行时设计可能需要重新设计。
    /// </para>
    /// <para>
    /// 因预留了调用方自定义公式的设计，在基础资料打印中也可注入元数据中的多语言字段获取公式
    /// </para>
    /// </remarks>
    internal static class FunctionManager
    {
        /// <summary>
        /// 尝试获取函数执行代理
        /// </summary>
        /// <param name="expContext">运行时上下文</param>
        /// <param name="funcKey">公式名称</param>
        /// <param name="result">执行结果</param>
        /// <returns>执行成功返回true,失败返回false</returns>
        public static bool TryGetFuncionDelegate(IExpRuntime expContext, string funcKey, out object result)
        {
            result = null;
            if (expContext == null)
            {
                return false;
            }
            AbstractExpRuntimeFuncFactory factory = expContext.GetFuncFactory();
            if (factory == null)
            {
                return false;
            }
            AbstractFunc func = null;
            if (!factory.TryGetFunction(funcKey, out func))
            {
                return false;
            }
            // The result is the function's delegate object, for example
            // Func<string,string,string,object> for FlexFormat; the caller must invoke it with
            // matching arguments.
            result = func.GetFuncDelegate();
            return true;
        }
    }
}
