namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 表达式运行时的函数工厂基类
    /// </summary>
    internal abstract class AbstractExpRuntimeFuncFactory
    {
        /// <summary>
        /// 尝试获取函数
        /// </summary>
        /// <param name="funcKey">公式名称</param>
        /// <param name="func">函数实例</param>
        /// <returns>获取成功返回true,失败返回false</returns>
        internal abstract bool TryGetFunction(string funcKey, out AbstractFunc func);
    }
}
