using System.Reflection;

namespace Kingdee.BOS.CallStack
{
    /// <summary>
    /// Process-wide cache of call decisions. Nothing shown here ever removes an entry.
    /// </summary>
    internal class MethodCallValidStateCache
    {
        private static MethodCallValidStateCache _Instance;

        private MethodCallValidStateContianer _stateContianer;

        public static MethodCallValidStateCache Instance
        {
            get
            {
                return _Instance;
            }
        }

        static MethodCallValidStateCache()
        {
            _Instance = new MethodCallValidStateCache();
        }

        private MethodCallValidStateCache()
        {
            _stateContianer = new MethodCallValidStateContianer();
        }

        public MethodCallValidState GetMethodCallValidState(System.Reflection.MethodBase callMethodBase, System.Reflection.MethodBase calledMethodBase)
        {
            // The key uses the type's ToString and the method name only. Caller Ns.A.Run calling
            // Ns.B.Save gives "Ns.A.Run_Ns.B.Save", so overloads of the same name share one entry.
            string cacheKey = string.Format("{0}.{1}_{2}.{3}", callMethodBase.DeclaringType, callMethodBase.Name, calledMethodBase.DeclaringType, calledMethodBase.Name);
            return _stateContianer.Get(cacheKey);
        }

        public void SetMethodCallValidState(MethodCallValidState methodCallValidState)
        {
            // Must build exactly the same key as the lookup above, or cached results are never
            // found.
            string cacheKey = string.Format("{0}.{1}_{2}.{3}", methodCallValidState.CallMethodBase.DeclaringType, methodCallValidState.CallMethodBase.Name, methodCallValidState.CalledMethodBase.DeclaringType, methodCallValidState.CalledMethodBase.Name);
            _stateContianer.AddOrUpdate(cacheKey, methodCallValidState);
        }
    }
}
