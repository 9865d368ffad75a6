/*
 * Expression context over a list of bill data objects, so an aggregate expression can read a field
 * as a column of values across every row. A key is resolved in this order: "ActiveObject" returns
 * one adapter per row; otherwise the key is tried as a field on each row's bill expression
 * context, made by BillDataSource.ExpFactory; otherwise it is tried as a function. Writes are
 * always refused. GetFuncFactory supplies the aggregate functions bound to this context.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.NotePrinting.DataProvider.Query;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class AggregateDynamicObjFuncExpContext : NExpContext,IExpRuntime
    {
        /// <summary>
        /// The constructor does not check for null, and a null list throws when it is enumerated
        /// during a lookup.
        /// </summary>
        public List<DynamicObject> DataObjCol
        {
            get;
            private set;
        }

        public BusinessInfo BillBusinessInfo
        {
            get;
            private set;
        }

        public BillDataSource BillDataSource
        {
            get;
            private set;
        }

        public AggregateDynamicObjFuncExpContext(List<DynamicObject> dataObjCol, BusinessInfo businessInfo, BillDataSource billDataSource)
        {
            this.DataObjCol = dataObjCol;
            this.BillBusinessInfo = businessInfo;
            this.BillDataSource = billDataSource;
            //该方法must in. 
            this.BindSetField(TrySetValueHandler);
            //该方法must in. 
            this.BindGetField(TryGetValueHandler);
        }

        /// <summary>
        /// A new factory is created on each call. The function prototypes are static in the
        /// factory, so this is cheap.
        /// </summary>
        public AbstractExpRuntimeFuncFactory GetFuncFactory()
        {
            return new AggregateDynamicObjFuncFactory(this);
        }

        /// <summary>
        /// Rejects every assignment, which makes the context read-only to expressions.
        /// </summary>
        bool TrySetValueHandler(string key, object newValue)
        {
            return false;
        }

        /// <summary>
        /// "ActiveObject" is matched ignoring case. A field key shadows a function of the same
        /// name, because functions are only tried after the field lookup fails.
        /// </summary>
        protected bool TryGetValueHandler(string key, out object value)
        {
            if (key.EqualsIgnoreCase("ActiveObject"))
            {
                value = GetCalcList();
                return true;
            }
            if (TryGetFieldByKey(key, out value))
            {
                return true;
            }
            else if (TryGetFunctionByKey(key, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 单据级索引,一个DataObject对应一个ExpressionContext.
        /// </summary>
        /// <returns></returns>
        private List<ExpressContextAdapter> GetCalcList()
        {
            List<ExpressContextAdapter> list = new List<ExpressContextAdapter>();
            BillDataSource.BillExpressContext ctx;
            ExpressContextAdapter adapter;
            foreach (var item in DataObjCol)
            {
                ctx = CreateExpCtx(item);
                adapter = new ExpressContextAdapter(ctx);
                list.Add(adapter);
            }
            return list;
        }

        /// <summary>
        /// Lookup is all-or-nothing: a key missing from any row fails for the whole column. An
        /// empty DataObjCol returns true with an empty list for every key, so in that case no key
        /// ever reaches the function lookup.
        /// </summary>
        private bool TryGetFieldByKey(string key, out object value)
        {
            List<object> columValues = new List<object>();
            BillDataSource.BillExpressContext ctx;
            object tempValue;
            foreach (var item in DataObjCol)
            {
                ctx = CreateExpCtx(item);
                if (!ctx.TryGetValue(key, out tempValue))
                {
                    value = null;
                    return false;
                }
                columValues.Add(tempValue);
            }
            // PackageRetValue returns the list unchanged, so the value is a List<object> in row
            // order.
            value = RetValueFactory.PackageRetValue(columValues);

            return true;
        }

        private bool TryGetFunctionByKey(string key, out object value)
        {
            return FunctionManager.TryGetFuncionDelegate(this, key, out value);
        }

        /// <summary>
        /// Each call builds a new context from the shared business info and data source, so rows
        /// are evaluated independently.
        /// </summary>
        BillDataSource.BillExpressContext CreateExpCtx(DynamicObject dataObj)
        {
          return BillDataSource.ExpFactory.CreateExpContext(dataObj, this.BillBusinessInfo, this.BillDataSource);
        }
    }
}
