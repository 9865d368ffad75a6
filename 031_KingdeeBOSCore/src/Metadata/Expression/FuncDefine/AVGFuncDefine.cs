/*
 * Supplies an averaging function to expressions. FunctionManage keeps one instance as a template
 * and calls GetFunctionDefine or GetFunctionDefineV2 to make a copy bound to the current context
 * and data; that copy's GetFuncDefine hands out AVG as a one-argument delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    [Serializable]
    public class AVGFuncDefine : AbstractFuncDefine
    {
        public AVGFuncDefine()
            : base()
        {
        }

        public AVGFuncDefine(Context ctx, object obj)
        {
            this.m_ctx = ctx;
            this.m_obj = obj;
        }

        public AVGFuncDefine(Context ctx, IDictionary<string, object> obj)
        {
            this.m_ctx = ctx;
            this.m_objV2 = obj;
        }

        public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
        {
            return new AVGFuncDefine(ctx, obj);
        }

        public override IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj)
        {
            return new AVGFuncDefine(ctx, obj);
        }

        public object AVG(object value)
        {
            IEnumerable enu = value as IEnumerable;

            if (enu != null)
            {
                decimal sum = 0;
                int num = 0;
                foreach (var v in enu)
                {
                    decimal d = Convert.ToDecimal(v);
                    sum += d;
                    num++;
                }
                // An empty sequence yields the running sum, 0; otherwise 2, 4 and 9 give 15 / 3 =
                // 5. A non-sequence argument is returned unchanged, and an item that cannot
                // convert to decimal makes Convert throw.
                return num == 0 ? sum : sum / num;
            }
            else return value;
        }

        public override object GetFuncDefine()
        {
            return new Func<object, object>(this.AVG);
        }
    }
}
