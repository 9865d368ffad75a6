/*
 * Forwards a plugin method call to an object of another registered type, but only when plugin hot
 * update is enabled in configuration. CallLastVersionOfThisMethod gets the type that
 * TypesContainer returns for the caller's instance type and reads the calling method's name from
 * the stack. It then reuses or creates a target of that type, copies the caller's context onto it
 * and invokes the same-named method by reflection. A locked shared cache maps caller instances to
 * targets, and each result goes into a per-thread field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 插件热更新：在已注册的新版本插件类型上调用与当前方法同名的方法
    /// </summary>
    public static class HotUpdate
    {
        /// <summary>
        /// Kept per thread and overwritten by every successful call on that thread. Read ReturnValue right
        /// after a call that returned true.
        /// </summary>
        [ThreadStatic]
        private static object returnValue = null;
        public static object ReturnValue
        {
            get
            {
                return returnValue;
            }
        }
        /// <summary>
        /// 实例化已注册的新版本插件类型，复制上下文后调用其中与调用方同名的方法；返回值通过ReturnValue获取
        /// </summary>
        /// <param name="instance">当前插件实例</param>
        /// <param name="paras">外部方法入参</param>
        /// <returns>true：已调用新版本方法  false：未调用</returns>
        public static bool CallLastVersionOfThisMethod(object instance, params object[] paras)
        {
            object target;
            System.Reflection.MethodInfo method;
            try
            {
                // 是否启用特性
                if (!KDConfiguration.Current.IsEnablePlugInHotUpdate)
                {
                    return false;
                }
                if (instance == null)
                {
                    return false;
                }
                // The lookup key is the full type name, a comma and the assembly's simple name
                // with no version, e.g. "Ns.MyPlugIn,MyAssembly".
                var typeFullName = instance.GetType().FullName + "," + instance.GetType().Assembly.GetName().Name;
                var type = TypesContainer.GetOrRegister(typeFullName);
                // If the registered type is the instance's own type, there is nothing else to
                // call, so the caller runs its own body.
                if (instance.GetType() == type)
                {
                    return false;
                }
                StackTrace stackTrace = new StackTrace();
                // Frame 1 is the method that called CallLastVersionOfThisMethod, and only its name
                // is used to find the target method.
                StackFrame frame = stackTrace.GetFrame(1);
                if (frame == null)
                {
                    return false;
                }
                System.Reflection.MethodBase methodBase = frame.GetMethod();
                if (methodBase == null)
                {
                    return false;
                }
                // 控制内存
                object cached = null;
                lock (cache)
                {
                    cache.TryGetValue(instance, out cached);
                }
                // A cached target is reused only while it matches the registered type; otherwise a
                // new target is built and overwrites the entry.
                if (cached != null && cached.GetType() == type)
                {
                    target = cached;
                }
                else
                {
                    // Activator.CreateInstance needs a parameterless constructor, so types without
                    // one make the caller run its own code.
                    if (!type.GetConstructors().Any(r => r.GetParameters().Length == 0))
                    {
                        return false;
                    }
                    target = Activator.CreateInstance(type);
                    // Each branch copies the state its plugin base class needs from the caller to
                    // the target through dynamic SetContext calls. A type that matches no branch
                    // gets no context, and any exception thrown here makes the catch return false.
                    if (type.IsSubclassOf(Type.GetType("Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn,Kingdee.BOS.Core")))
                    {
                        dynamic f1 = instance;
                        dynamic f2 = target;
                        f2.SetContext(f1.Context, f1.View);
                    }
                    else if (type.IsSubclassOf(Type.GetType("Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractOperationServicePlugIn,Kingdee.BOS.Core")))
                    {
                        dynamic f1 = instance;
                        dynamic f2 = target;
                        f2.SetContext(f1.Context, f1.BusinessInfo, f1.FormOperation, f1.Option);
                    }
                    else if (type.IsSubclassOf(Type.GetType("Kingdee.BOS.Core.Report.PlugIn.AbstractSysReportServicePlugIn,Kingdee.BOS.Core")))
                    {
                        dynamic f1 = instance;
                        dynamic f2 = target;
                        f2.SetContext(f1.Context, f1.BusinessInfo);
                    }
                    else if (type.IsSubclassOf(Type.GetType("Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.AbstractConvertPlugIn,Kingdee.BOS.Core")))
                    {
                        dynamic f1 = instance;
                        dynamic f2 = target;
                        f2.SetContext(f1.Context, f1.OperationResult, f1.Option);
                    }
                    else if (type.IsSubclassOf(Type.GetType("Kingdee.BOS.Workflow.App.Core.PlugIn.AbstractWorkflowExtPlugIn,Kingdee.BOS.Workflow.App.Core")))
                    {
                        dynamic f1 = instance;
                        dynamic f2 = target;
                        f2.SetContext(f1.Context);
                    }

                    lock (cache)
                    {
                        // When the cache holds more than 1000 entries it is emptied before the new
                        // entry is added, so it never exceeds 1001 entries.
                        if (cache.Count > 1000)
                        {
                            cache.Clear();
                        }

                        cache[instance] = target;
                    }
                }
                // The search covers public and non-public instance methods by name only; if
                // overloads make the name ambiguous, GetMethod throws and the call returns false.
                method = target.GetType().GetMethod(methodBase.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (method == null)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            // Invoke is outside the try, so exceptions from the target method reach the caller and
            // do not turn into false.
            returnValue = method.Invoke(target, paras);
            return true;


        }

        private static Dictionary<object, object> cache = new Dictionary<object, object>();
    }
}
