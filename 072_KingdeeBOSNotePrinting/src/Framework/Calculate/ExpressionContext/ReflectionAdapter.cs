/*
 * Gives dynamic, read-only access to the public properties of any reference object, found by
 * reflection under the exact member name requested. The report title and print data adapters
 * derive from it and only change how the object renders as text.
 */
namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class ReflectionAdapter<T>:System.Dynamic.DynamicObject where T : class
    {
        protected readonly T AdaterObj;
        private System.Type _reflectionType;
        public ReflectionAdapter(T adpaterObj)
        {
            AdaterObj = adpaterObj;
            // The runtime type is taken, so properties declared on a subclass are visible. A null
            // object throws here.
            _reflectionType = AdaterObj.GetType();
        }
        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            // A missing or write-only property returns false, which leaves the dynamic binder to
            // report the member as unresolved.
            var propertyInfo = _reflectionType.GetProperty(binder.Name);
            if (propertyInfo == null || !propertyInfo.CanRead)
            {
                result = null;
                return false;
            }
            result = propertyInfo.GetValue(AdaterObj, null);
            return true;
        }
    }
}
