/*
 * Expression context over a plain list of data objects that reads property values directly, with
 * no business info or bill data source. "ActiveObject", matched ignoring case, returns one
 * PrintExpressContext adapter per row. Any other key is tried as a property present on every row,
 * giving a column of values, and otherwise as a function from
 * AggregateSimpleDynamicObjFuncFactory. Writes are always refused.
 */
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class AggregateSimpleDynamicObjFuncExpContext : NExpContext, IExpRuntime
    {
        public List<DynamicObject> DataObjCol
        {
            get;
            private set;
        }

        public AggregateSimpleDynamicObjFuncExpContext(List<DynamicObject> dataObjCol)
        {
            this.DataObjCol = dataObjCol;
            //该方法must in. 
            this.BindSetField(TrySetValueHandler);
            //该方法must in. 
            this.BindGetField(TryGetValueHandler);
        }

        public AbstractExpRuntimeFuncFactory GetFuncFactory()
        {
            return new AggregateSimpleDynamicObjFuncFactory(this);
        }

        /// <summary>
        /// Always false, so expressions cannot assign through this context.
        /// </summary>
        bool TrySetValueHandler(string key, object newValue)
        {
            return false;
        }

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

        private List<ExpressContextAdapter> GetCalcList()
        {
            List<ExpressContextAdapter> list = new List<ExpressContextAdapter>();
            // A null or empty list gives an empty list rather than null, so callers can always
            // enumerate the result.
            if (ListUtils.IsEmpty(DataObjCol))
            {
                return list;
            }

            PrintExpressContext ctx;
            ExpressContextAdapter adapter;
            foreach (var item in DataObjCol)
            {
                ctx = new PrintExpressContext(item);
                adapter = new ExpressContextAdapter(ctx);
                list.Add(adapter);
            }
            return list;
        }

        /// <summary>
        /// Unlike the bill-based context, a null or empty list makes field lookup fail, so the key
        /// falls through to the function lookup.
        /// </summary>
        private bool TryGetFieldByKey(string key, out object value)
        {
            List<object> columValues = new List<object>();
            if (ListUtils.IsEmpty(DataObjCol))
            {
                value = null;
                return false;
            }
            object tempValue;
            foreach (var item in DataObjCol)
            {
                // Every row's type must declare the property. If one row lacks it, the whole
                // lookup fails even when the other rows have it.
                if (item.DynamicObjectType.Properties.ContainsKey(key))
                {
                    // A null property value is still added, which keeps the column aligned with
                    // the rows.
                    tempValue = item[key];
                }
                else
                {
                    value = null;
                    return false;
                }
                columValues.Add(tempValue);
            }
            value = RetValueFactory.PackageRetValue(columValues);
            return true;
        }

        private bool TryGetFunctionByKey(string key, out object value)
        {
            return FunctionManager.TryGetFuncionDelegate(this, key, out value);
        }

    }
}
