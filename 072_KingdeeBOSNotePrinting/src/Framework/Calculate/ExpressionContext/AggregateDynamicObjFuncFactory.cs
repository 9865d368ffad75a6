/*
 * Supplies the aggregate functions (sum, max, min, first, last, seq-of and distinct) to
 * expressions evaluated in an AggregateDynamicObjFuncExpContext. The static constructor fills one
 * shared map once, and each function registers itself under its own key. Each lookup clones the
 * registered prototype and binds the clone to this factory's context, so no runtime state is
 * shared between calls or contexts.
 */
using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    class AggregateDynamicObjFuncFactory : AbstractExpRuntimeFuncFactory
    {
        /// <summary>
        /// Shared by every instance and only filled in the static constructor; after that, lookups
        /// only read it.
        /// </summary>
        private static ConcurrentDictionary<string, AbstractFunc> FuncMap;

        private readonly AggregateDynamicObjFuncExpContext ExpContext;

        static AggregateDynamicObjFuncFactory()
        {
            FuncMap = new System.Collections.Concurrent.ConcurrentDictionary<string, AbstractFunc>();
            var funcList = new List<AbstractFunc>() {
                new SumFunc(),
               new MaxFunc(),
               new MinFunc(),
               new FirstFunc(),
               new LastFunc(),
               new SeqOfFunc(),
              new  DistinctFunc()
            };
            foreach (var item in funcList)
            {
                item.RegistFunc(FuncMap);
            }
        }

        public AggregateDynamicObjFuncFactory(AggregateDynamicObjFuncExpContext billContext)
        {
            this.ExpContext = billContext;
        }

        internal override bool TryGetFunction(string funcKey, out AbstractFunc func)
        {
            func = null;
            // Keys are compared with the dictionary's default string comparer, which is
            // case-sensitive.
            if (!FuncMap.ContainsKey(funcKey))
            {
                return false;
            }
            // CreateNewInstance makes a fresh function, so the runtime arguments set on it stay
            // specific to this context.
            func = FuncMap[funcKey].CreateNewInstance();
            func.InitRuntimeArgs(new object[] { this.ExpContext });
            return true;
        }
    }
}
