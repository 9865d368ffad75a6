/*
 * Supplies a counting function to expressions. A registered instance is a template that
 * GetFunctionDefine or GetFunctionDefineV2 copies with the current context and data, and
 * GetFuncDefine returns Count as a one-argument delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    [Serializable]
    public class CountFunctionDefine : AbstractFuncDefine
    {
        public CountFunctionDefine()
            : base()
        {
        }

        public CountFunctionDefine(Context ctx, object dyObj)
        {
            this.m_ctx = ctx;
            this.m_obj = dyObj;
        }

        public CountFunctionDefine(Context ctx, IDictionary<string, object> obj)
        {
            this.m_ctx = ctx;
            this.m_objV2 = obj;
        }

        public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
        {
            return new CountFunctionDefine(ctx, obj);
        }

        public override IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj)
        {
            return new CountFunctionDefine(ctx, obj);
        }

        public object Count(object value)
        {
            IEnumerable enu = value as IEnumerable;

            // Counts by stepping the enumerator without reading items, so a list of 3 nulls gives
            // 3 and a string counts its characters; null or any non-sequence gives 0.
            if (enu != null)
            {
                int count = 0;
                IEnumerator it = enu.GetEnumerator();
                while (it.MoveNext())
                {
                    count++;
                }
                return count;
            }
            else return 0;
        }

        public override object GetFuncDefine()
        {
            return new Func<object, object>(this.Count);
        }
    }
}
