/*
 * Reads and writes object properties by name through cached delegates. The first access to a
 * (type, property name) pair builds a getter or setter and stores it in a concurrent dictionary
 * keyed by that pair. The delegate is emitted as IL when the accessor and the declaring type are
 * public, and uses reflection otherwise. SetPropertyValue adds coercion for int and bool targets
 * and routes DBNull to a separate reset handler. The other helpers use these accessors on designer
 * elements. dealAction passes newKey and oldKey to reverse-action classes named by an element's
 * action services. The two default-value methods copy an element type's declared defaults onto an
 * element.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Reflection.Emit;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.DesignerInteface;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Metadata.Util
{
    /// <summary>
    /// 属性辅助类
    /// </summary>
    public static class PropertyUtil
    {
        #region 快速读取属性值
        #region 属性Get/Set缓存

        // 属性get/set访问器缓存
        private static ConcurrentDictionary<Tuple<Type, string>, Func<object, object>> _getValueHandlers
            = new ConcurrentDictionary<Tuple<Type, string>, Func<object, object>>();
        /// <summary>
        /// Setter cache with the same key shape as the getter cache; it stores the wrapped
        /// delegates from MakeSafeSetMethod.
        /// </summary>
        private static ConcurrentDictionary<Tuple<Type, string>, Action<object, object>> _setValueHandlers
            = new ConcurrentDictionary<Tuple<Type, string>, Action<object, object>>();

        private static Func<object, object> GetGetHandler(Type t, string propertyName)
        {
            var key = Tuple.Create(t, propertyName);

            // GetOrAdd may run MakeGetMethod more than once under a race but keeps only one
            // delegate. An exception from MakeGetMethod adds nothing to the cache, so a bad
            // property name throws again on every call.
            return _getValueHandlers.GetOrAdd(key, MakeGetMethod);
        }

        private static Func<object, object> MakeGetMethod(Tuple<Type, string> key)
        {
            // The lookup uses the runtime type passed in, and GetProperty(name) finds only public
            // properties; it throws AmbiguousMatchException when several public properties share
            // the name.
            var property = key.Item1.GetProperty(key.Item2);

            if (property is null)
            {
                throw new ArgumentOutOfRangeException(key.Item2,
                    string.Format(ResManager.LoadKDString("类型{0}不存在属性{1}", "002022030011971", SubSystemType.BOS), key.Item1, key.Item2));
            }

            var method = property.GetGetMethod();

            if (method is null)
            {
                throw new ArgumentOutOfRangeException(key.Item2,
                    string.Format(ResManager.LoadKDString("类型{0}的属性{1}不包含Get操作", "002022030011974", SubSystemType.BOS), key.Item1, key.Item2));
            }

            var type = key.Item1;

            // GetGetMethod() returns only a public accessor, so in practice this branch turns on
            // type.IsPublic. That is false for internal types and for every nested type, even a
            // nested public one, and those take the reflection path.
            if (method.IsPublic && type.IsPublic)
            {
                var destType = new[] { typeof(object) };

                var handler = new DynamicMethod("GetValue", typeof(object), destType);
                var il = handler.GetILGenerator(256);

                // The DynamicMethod has no owner type, so its IL is bound by visibility rules. It
                // casts the argument to the declaring type, calls the getter and boxes the result;
                // Box leaves a reference unchanged, so the same IL serves value and reference
                // properties.
                il.Emit(OpCodes.Ldarg, 0);
                il.Emit(OpCodes.Castclass, type);
                il.Emit(OpCodes.Callvirt, method);
                il.Emit(OpCodes.Box, property.PropertyType);
                il.Emit(OpCodes.Ret);

                return (Func<object, object>)handler.CreateDelegate(typeof(Func<object, object>));
            }
            else
            {
                //动态emit不支持私有属性
                return obj => property.GetValue(obj, null);
            }
        }

        private static Action<object, object> GetSetHandler(Type t, string propertyName)
        {
            var key = Tuple.Create(t, propertyName);

            // Setters go through MakeSafeSetMethod, so the int and bool coercion is built into the
            // cached delegate.
            return _setValueHandlers.GetOrAdd(key, MakeSafeSetMethod);
        }

        private static Action<object, object> MakeSafeSetMethod(Tuple<Type, string> key)
        {
            var action = MakeSetMethod(key, out var type);

            // Example: setting an int property to the string "12" or a long 12 passes through
            // Convert.ToInt32 and arrives as a boxed int 12, and a null becomes 0. Without this,
            // the emitted Unbox_Any accepts only a boxed int; int? and other numeric types are not
            // covered.
            if (type == typeof(int))
            {
                return (obj, value) =>
                {
                    value = Convert.ToInt32(value);
                    action(obj, value);
                };
            }

            if (type == typeof(bool))
            {
                return (obj, value) =>
                {
                    // Example: "1" or 1 becomes true via ToInt32 then ToBoolean, where any nonzero
                    // int is true, and "0" becomes false, when StringUtils.IsInt accepts the
                    // trimmed text. Otherwise text such as "True" goes through Convert.ToBoolean's
                    // string parsing. value.ToString() means a null value throws here.
                    if (StringUtils.IsInt(value.ToString().Trim()))
                        value = Convert.ToBoolean(Convert.ToInt32(value));
                    else
                        value = Convert.ToBoolean(value);

                    action(obj, value);
                };
            }

            return action;
        }

        private static Action<object, object> MakeSetMethod(Tuple<Type, string> key, out Type propertyType)
        {
            var property = key.Item1.GetProperty(key.Item2);

            if (property is null)
            {
                throw new ArgumentOutOfRangeException(key.Item2,
                    string.Format(ResManager.LoadKDString("类型{0}不存在属性{1}", "002022030011971", SubSystemType.BOS), key.Item1, key.Item2));
            }

            propertyType = property.PropertyType;

            // GetSetMethod() returns only a public setter, so a property with a private or missing
            // setter throws below. As with getters, the emitted path then depends on
            // type.IsPublic.
            var method = property.GetSetMethod();

            if (method is null)
            {
                throw new ArgumentOutOfRangeException(key.Item2,
                    string.Format(ResManager.LoadKDString("类型{0}的属性{1}不包含Set操作", "002022030011977", SubSystemType.BOS), key.Item1, key.Item2));
            }

            var type = key.Item1;

            if (method.IsPublic && type.IsPublic)
            {
                var destType = new[] { typeof(object), typeof(object) };

                var handler = new DynamicMethod("SetValue", typeof(void), destType);
                var il = handler.GetILGenerator(256);

                // Unbox_Any on a value-type property needs exactly that boxed type, hence the int
                // and bool coercion upstream. For a reference-type property it acts as a class
                // cast, so a value of the wrong class throws InvalidCastException.
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Castclass, type);
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Unbox_Any, property.PropertyType);
                il.Emit(OpCodes.Callvirt, method);
                il.Emit(OpCodes.Ret);

                return (Action<object, object>)handler.CreateDelegate(typeof(Action<object, object>));
            }
            else
            {
                //动态emit不支持私有属性
                return (obj, value) => property.SetValue(obj, value, null);
            }
        }

        #endregion

        #region 获取值
        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="obj">目标对象</param>
        /// <param name="propertyName">属性名称</param>
        /// <returns></returns>
        public static object GetPropertyValue(this object obj, string propertyName)
        {
            // Unlike SetPropertyValue, a null target throws here; the runtime type of obj, not its
            // declared type, selects the cached getter.
            if (obj is null) throw new ArgumentNullException("obj");

            return GetGetHandler(obj.GetType(), propertyName)(obj);
        }
        #endregion

        #region 设置值
        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="obj">目标对象</param>
        /// <param name="propertyName">属性名称</param>
        /// <param name="value">属性值</param>
        public static void SetPropertyValue(this object obj, string propertyName, object value)
        {
            // A null target is ignored without error.
            if (obj == null) return;

            // DBNull.Value, as found in database rows, is sent to GetResetHandler instead of the
            // setter. The cast or Convert call in the setter would throw on it.
            if (Equals(value, DBNull.Value))
            {
                GetResetHandler(obj.GetType(), propertyName)(obj);
            }
            else
            {
                GetSetHandler(obj.GetType(), propertyName)(obj, value);
            }
        }

        /// <summary>
        /// With bReflectOnly true, the caches and coercion are bypassed for plain reflection; a
        /// null target or unknown property name is ignored instead of throwing.
        /// </summary>
        public static void SetPropertyValue(this object obj, string propertyName, object value, bool bReflectOnly)
        {
            if (bReflectOnly)
            {
                if (obj != null)
                {
                    var property = obj.GetType().GetProperty(propertyName); ;
                    if (property != null)
                    {
                        property.SetValue(obj, value, null);
                    }
                }
            }
            else
            {
                SetPropertyValue(obj, propertyName, value);
            }
        }
        #endregion

        private static Action<object> GetResetHandler(Type type, string propertyName)
        {
            return obj =>
            {
                return;
            };
        }
        #endregion

        #region appaerance处理
        /// <summary>
        /// Only Field elements (UpdateActions) and ButtonAppearance elements (ClickActions) are
        /// handled, and Field is tested first. For any other element actionName stays null and the
        /// loop does not run.
        /// </summary>
        public static void dealAction(AbstractElement element, string newKey, string oldKey)
        {
            string[] actionName = null;
            if (element is Field)
            {
                actionName = new string[] { "UpdateActions" };
            }
            else if (element is ControlElement.ButtonAppearance)
            {
                actionName = new string[] { "ClickActions" };
            }
            for (int i = 0; actionName != null && i < actionName.Length; i++)
            {
                // Read through the cached getter: the property must exist on the element's runtime
                // type, and a value that is not a List<FormBusinessService> makes the cast throw.
                var actionList = (List<FormBusinessService>)PropertyUtil.GetPropertyValue(element, actionName[i]);
                dealKeyInAction(newKey, oldKey, actionList);
            }
        }
        /// <summary>
        /// A null list is skipped, as is any service with an empty ReverseActionClass. Each
        /// remaining service gets a new instance of the class resolved through TypesContainer,
        /// built by its parameterless constructor and cast to IReverseAction. That instance
        /// receives both keys and the service itself.
        /// </summary>
        private static void dealKeyInAction(string newKey, string oldKey, List<FormBusinessService> actionList)
        {
            if (actionList != null)
            {
                string actionClass;
                Type cls;
                foreach (FormBusinessService service in actionList)
                {
                    actionClass = service.ReverseActionClass;
                    if (StringUtils.IsEmpty(actionClass))
                    {
                        continue;
                    }
                    cls = TypesContainer.GetOrRegister(actionClass);
                    var action = (IReverseAction)cls.InvokeMember(null, BindingFlags.CreateInstance, null, null, null);
                    action.dealKeyInAction(newKey, oldKey, service);
                }
            }
        }
        #endregion

        #region appaerance默认值
        /// <summary>
        /// Sets ElementType and Caption from the element type, then applies each appearance
        /// property whose DefaultValue is nonblank after trimming; DefaultValue must not be null,
        /// since Trim is called on it.
        /// </summary>
        public static void SetAppearenceDefaultValue(Appearance ap, ElementType elementType, int LocaleId)
        {
            ap.ElementType = elementType.Id;
            ap.Caption = elementType.Name;

            List<ElementProperty> proList = elementType.GetAppearancePropertys();
            LocaleValue lv;
            foreach (ElementProperty ep in proList)
            {
                if (ep.DefaultValue.Trim().Length > 0)
                {
                    // For localizable properties only the LocaleId entry is assigned. A
                    // LocaleValue is created and set on the element first when the property
                    // currently holds none.
                    if (ep.IsLocalizable)
                    {
                        lv = PropertyUtil.GetPropertyValue(ap, ep.PropertyName) as LocaleValue;
                        if (lv == null)
                        {
                            lv = new LocaleValue();
                            PropertyUtil.SetPropertyValue(ap, ep.PropertyName, lv);
                        }
                        lv[LocaleId] = ep.DefaultValue;
                    }
                    else
                    {
                        // Defaults are strings, so int and bool properties rely on the coercion in
                        // MakeSafeSetMethod, e.g. "1" becomes 1 or true. A property of another
                        // value type fails in the emitted unbox.
                        PropertyUtil.SetPropertyValue(ap, ep.PropertyName, ep.DefaultValue);
                    }
                }
            }
        }
        #endregion

        #region 业务元素默认值
        /// <summary>
        /// Same steps as SetAppearenceDefaultValue, but over the element type's business
        /// properties, and the element type's name goes to Name rather than Caption.
        /// </summary>
        public static void SetBusinessDefaultValue(Element ba, ElementType elementType, int LocaleId)
        {
            ba.ElementType = elementType.Id;
            ba.Name = elementType.Name;

            List<ElementProperty> proList = elementType.GetBusinessPropertys();
            LocaleValue lv;
            foreach (ElementProperty ep in proList)
            {
                if (ep.DefaultValue.Trim().Length > 0)
                {
                    if (ep.IsLocalizable)
                    {
                        lv = PropertyUtil.GetPropertyValue(ba, ep.PropertyName) as LocaleValue;
                        if (lv == null)
                        {
                            lv = new LocaleValue();
                            PropertyUtil.SetPropertyValue(ba, ep.PropertyName, lv);
                        }
                        lv[LocaleId] = ep.DefaultValue;
                    }
                    else
                    {
                        PropertyUtil.SetPropertyValue(ba, ep.PropertyName, ep.DefaultValue);
                    }
                }
            }
        }
        #endregion
    }
}
