/*
 * Adapts expression contexts and object lists to .NET dynamic member access. RetValueFactory is
 * the single place where a gathered column of values is packaged; at present it returns the list
 * itself. ExpressContextAdapter forwards dynamic member gets and sets by name to a
 * Scripting.ExpressionContext. CollectionDynamicObjAdapter reads one member from every object in a
 * list and refuses all writes.
 */
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Dynamic;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    static class RetValueFactory
    {

        /// <summary>
        /// Returns the same list instance, without copying or wrapping it.
        /// </summary>
        public static object PackageRetValue(List<object> srcValue)
        {
           return srcValue;
        }
    }

    internal class ExpressContextAdapter : DynamicObject
    {

        readonly Scripting.ExpressionContext ExpCtx;

        public ExpressContextAdapter(Scripting.ExpressionContext expCtx)
        {
            this.ExpCtx = expCtx;
        }

        /// <summary>
        /// The member name is passed to the context unchanged, so whether the lookup ignores case
        /// is up to that context.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return this.ExpCtx.TryGetValue(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            return ExpCtx.TrySetValue(binder.Name, value);
        }
    }

    internal class CollectionDynamicObjAdapter : DynamicObject
    {

        readonly List<DynamicObject> DataObjColl;

        public CollectionDynamicObjAdapter(List<DynamicObject> dataObjColl)
        {
            this.DataObjColl = dataObjColl;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            // Matched by exact case, unlike the contexts, which ignore case. The raw list is
            // returned as it is, even when it is null.
            if (binder.Name == ("ActiveObject"))
            {
                result = DataObjColl;
                return true;
            }

            if (DataObjColl == null)
            {
                return false;
            }
            List<object> list = new List<object>();
            foreach (var item in DataObjColl)
            {
                // If any item does not expose the member, the whole read fails. An empty list
                // succeeds with an empty result.
                if (!item.TryGetMember(binder, out object itemRet))
                {
                    return false;
                }
                list.Add(itemRet);
            }

            result = RetValueFactory.PackageRetValue(list);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            return false;
        }
    }
}
