/*
 * Gives expressions in an AggregateSimpleDynamicObjFuncExpContext the same seven aggregate
 * functions as the bill-based factory, but from a separate static map. Each lookup clones the
 * registered prototype and passes this factory's context as its only runtime argument, so each
 * call gets its own function bound to the simple context.
 */
using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc;
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    class AggregateSimpleDynamicObjFuncFactory : AbstractExpRuntimeFuncFactory
    {
        /// <summary>
        /// Filled once by the static constructor and shared by every instance; lookups after that
        /// only read it.
        /// </summary>
        private static ConcurrentDictionary<string, AbstractFunc> FuncMap;

        private readonly AggregateSimpleDynamicObjFuncExpContext ExpContext;

        static AggregateSimpleDynamicObjFuncFactory()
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

        public AggregateSimpleDynamicObjFuncFactory(AggregateSimpleDynamicObjFuncExpContext billContext)
        {
            this.ExpContext = billContext;
        }

        /// <summary>
        /// An unknown key returns false with func set to null, which lets the caller treat the name
        /// as something other than a function.
        /// </summary>
        internal override bool TryGetFunction(string funcKey, out AbstractFunc func)
        {
            func = null;
            if (!FuncMap.ContainsKey(funcKey))
            {
                return false;
            }
            func = FuncMap[funcKey].CreateNewInstance();
            func.InitRuntimeArgs(new object[] { this.ExpContext });
            return true;
        }
    }

}
