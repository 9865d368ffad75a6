/*
 * Decides whether one method may call another, based on the call attributes on the called method
 * and its class. The overloads without a caller argument take the methods from the live stack. All
 * paths meet in the two-argument ValidateMethodCall, which answers from MethodCallValidStateCache
 * when it can, and otherwise runs ValidateMethodCallState and caches the result. Calls within one
 * assembly, and methods without call attributes, always pass; otherwise the first attribute that
 * matches the caller passes the call, and if none matches, the call is refused.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.CallStack
{
    public class CallStackValidator
    {
        /// <summary>
        /// Call this from inside the protected method. Frames 0 and 1 are GetCallMethodBase and
        /// this overload, so frame 2 is the protected method and frame 3 is its caller.
        /// </summary>
        public static bool ValidateMethodCall()
        {
            System.Reflection.MethodBase methodBase = StackFrameExtensions.GetCallMethodBase(3);
            System.Reflection.MethodBase calledMethodBase = StackFrameExtensions.GetCallMethodBase(2);
            return ValidateMethodCall(methodBase, calledMethodBase);
        }

        /// <summary>
        /// The argument names the protected method; frame 3 is the caller of whichever method
        /// invoked this overload.
        /// </summary>
        public static bool ValidateMethodCall(System.Reflection.MethodBase calledMethodBase)
        {
            System.Reflection.MethodBase methodBase = StackFrameExtensions.GetCallMethodBase(3);
            return ValidateMethodCall(methodBase, calledMethodBase);
        }

        public static bool ValidateMethodCall(System.Reflection.MethodBase callMethodBase, System.Reflection.MethodBase calledMethodBase)
        {
            // The cache key reads both methods' declaring types, so a null method throws here
            // before any check runs.
            MethodCallValidState callValidState = MethodCallValidStateCache.Instance.GetMethodCallValidState(callMethodBase, calledMethodBase);
            if (callValidState != null)
            {
                return callValidState.IsValidState;
            }
            bool isValidState = ValidateMethodCallState(callMethodBase, calledMethodBase);
            // Refusals are cached as well as passes, so a refused pair is refused again without
            // rescanning attributes.
            MethodCallValidStateCache.Instance.SetMethodCallValidState(new MethodCallValidState() { CalledMethodBase = calledMethodBase, CallMethodBase = callMethodBase, IsValidState = isValidState });
            return isValidState;
        }

        private static bool ValidateMethodCallState(System.Reflection.MethodBase callMethodBase, System.Reflection.MethodBase calledMethodBase)
        {
            // A caller in the callee's own assembly needs no attribute.
            if (calledMethodBase.DeclaringType.Assembly == callMethodBase.DeclaringType.Assembly)
            {
                return true;
            }

            MethodCallDescription methodDescription = CallDescriptionProvider.Instance.GetMethodCallDescription(calledMethodBase);
            if (methodDescription == null)
            {
                return true;
            }

            List<AbstractCallAttribute> callAttribues = methodDescription.CallAttribues;
            // A method without a description or with an empty attribute list is unrestricted.
            if (callAttribues == null || callAttribues.Count < 1)
            {
                return true;
            }
            // Every attribute kind is resolved against the caller's assembly, not the callee's.
            Assembly callAssembly = Assembly.GetAssembly(callMethodBase.DeclaringType);
            //计算通过状态，默认false
            bool passState = false;
            // The attributes act as alternatives: the loop stops at the first match, so adding
            // attributes can only widen who may call.
            foreach (var item in callAttribues)
            {
                CallMethodAttribute callMethodAttribute = item as CallMethodAttribute;
                if (callMethodAttribute == null)
                {
                    CallClassAttribute callClassAttribute = item as CallClassAttribute;
                    if (callClassAttribute != null)
                    {
                        string callTypeName = callClassAttribute.TypeName;
                        // Assembly.GetType returns null unless the full name of a type defined in
                        // the caller's assembly is given, and the found type must equal the
                        // caller's declaring type. Example: with [CallClass("N.X")], caller
                        // N.X.Run in assembly B passes, but caller N.Y.Run in B does not.
                        Type type = callAssembly.GetType(callTypeName);
                        if (type != null && type == callMethodBase.DeclaringType)
                        {
                            passState = true;
                            break;
                        }
                    }
                    CallAssemblyAttribute callAssemblyAttribute = item as CallAssemblyAttribute;
                    if (callAssemblyAttribute != null)
                    {
                        string calledAssemblyName = callAssemblyAttribute.AssemblyName;
                        string callAssemblyName = callAssembly.GetName().Name;
                        // The assembly's simple name has no version or key; on a mismatch the loop
                        // moves to the next attribute.
                        if (!StringUtils.EqualsIgnoreCase(callAssemblyName, calledAssemblyName))
                        {
                            continue;
                        }
                        passState = true;
                        break;
                    }
                    // Attributes of other kinds are skipped.
                    continue;
                }
                string callTypeName1 = callMethodAttribute.TypeName;
                // As with CallClass, the type is found by its full name in the caller's assembly;
                // the caller's declaring type and method name must both match.
                Type type2 = callAssembly.GetType(callTypeName1);
                if (type2 == null)
                {
                    continue;
                }
                string callMethodName = callMethodAttribute.MethdoName;
                if (type2 != callMethodBase.DeclaringType || callMethodBase.Name != callMethodName)
                {
                    continue;
                }
                // Type.GetMethods() finds public methods only. Overloads with the same name
                // are all accepted.
                System.Reflection.MethodInfo methodInfo = type2.GetMethods().FirstOrDefault(m => m.Name == callMethodName);
                if (methodInfo == null)
                {
                    continue;
                }
                passState = true;
                break;
            }
            // Stays false when no attribute matched, which refuses the call.
            return passState;
        }
    }
}
