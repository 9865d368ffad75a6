/*
 * Shared cache of validation results, keyed by a string built from the caller's and callee's
 * declaring types and signatures. CallStackValidator reads from it first and writes to it after
 * each fresh check. The private constructor leaves Instance as the only object, and no member
 * removes entries, so a stored result is reused for as long as Instance lives.
 */
using System.Reflection;

namespace Kingdee.BOS.CallStack
{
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

        /// <summary>
        /// Example key for caller N.X.Run(int) calling A.B.M(): "N.X.Void Run(Int32)_A.B.Void M()".
        /// </summary>
        public MethodCallValidState GetMethodCallValidState(System.Reflection.MethodBase callMethodBase, System.Reflection.MethodBase calledMethodBase)
        {
            // The key uses the type's ToString and the method's signature text, which includes the
            // parameter types, so overloads of the same name get separate entries.
            string cacheKey = string.Format("{0}.{1}_{2}.{3}", callMethodBase.DeclaringType, callMethodBase.ToString(), calledMethodBase.DeclaringType, calledMethodBase.ToString());
            return _stateContianer.Get(cacheKey);
        }

        public void SetMethodCallValidState(MethodCallValidState methodCallValidState)
        {
            // Must build exactly the key that GetMethodCallValidState builds; otherwise stored
            // states would never be found, so the two formats must change together.
            string cacheKey = string.Format("{0}.{1}_{2}.{3}", methodCallValidState.CallMethodBase.DeclaringType, methodCallValidState.CallMethodBase.ToString(), methodCallValidState.CalledMethodBase.DeclaringType, methodCallValidState.CalledMethodBase.ToString());
            _stateContianer.AddOrUpdate(cacheKey, methodCallValidState);
        }
    }
}
