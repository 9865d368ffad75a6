/*
 * Resolves formula names to function instances bound to one bill's runtime context. A static map
 * shared by all factories holds one prototype per function key, and the static constructor fills
 * it once. Each lookup clones the prototype through CreateNewInstance and hands the clone this
 * factory's context. Per-bill state therefore lives only in the clone, and the shared prototypes
 * are never given a context.
 */
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 单据表达式上下文的函数工厂
    /// </summary>
    internal class BillExpressionContextFuncFactory : AbstractExpRuntimeFuncFactory
    {
        /// <summary>
        /// 函数映射字典
        /// </summary>
        /// <remarks>同一个函数只需要初始化一次，该字典是线程安全的</remarks>
        public static readonly ConcurrentDictionary<string, AbstractFunc> FuncMap = new ConcurrentDictionary<string, AbstractFunc>();

        /// <summary>
        /// 运行时数据上下文
        /// </summary>
        readonly BillExpressContext ExpContext;

        /// <summary>
        /// 函数初始化
        /// </summary>
        static BillExpressionContextFuncFactory()
        {
            var funcList = new List<AbstractFunc>()
            {
                new FlexFormatFunc(),
                new ReportTitleDisplayFunc(),
                new MultiLangDisplayFunc(),
                new FormInnerValueFunc(),
                new BaseDataPKValue(),
                new ComboFieldDisplayFunc(),
                new LargeTextFieldTagDisplayFunc(),
                new LotFieldTextDisplayFunc(),
            };
            foreach (var func in funcList)
            {
                // AddOrUpdate keeps the later prototype if two functions report the same key,
                // instead of throwing.
                FuncMap.AddOrUpdate(func.GetFunctionKey(), func, (key, val) => { return func; });
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="billContext">单据运行时上下文</param>
        public BillExpressionContextFuncFactory(BillExpressContext billContext)
        {
            this.ExpContext = billContext;
        }

        /// <summary>
        /// 尝试获取函数
        /// </summary>
        /// <param name="funcKey">公式名称</param>
        /// <param name="func">函数实例</param>
        /// <returns>获取成功返回true,失败返回false</returns>
        internal override bool TryGetFunction(string funcKey, out AbstractFunc func)
        {
            func = null;
            // A null funcKey makes ConcurrentDictionary.ContainsKey throw ArgumentNullException.
            // An unknown key returns false with func left null.
            if (!FuncMap.ContainsKey(funcKey))
            {
                return false;
            }
            func = FuncMap[funcKey].CreateNewInstance();
            // The context goes in as the first runtime argument; each function reads args[0] and
            // casts it to the context type it expects.
            func.InitRuntimeArgs(new object[] { this.ExpContext });
            return true;
        }
    }
}
