/*
 * Maps field metadata types to adapter types and builds a new adapter for a given field, which
 * keeps value extraction apart from the printing logic. The static constructor fills a concurrent
 * type-to-type map. CreateFieldAdapter looks up the field's runtime type and, when that type has
 * no exact entry, retries with its base types. It creates the adapter through its parameterless
 * constructor, then calls InitObject and InitParams in that order. FieldAdapter, registered for
 * the base Field type, reads the field's property from a DynamicObject and returns null whenever
 * the object, the property name or the property is missing.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// 字段数据处理
    /// </summary>
    /// <remarks>抽离字段、取值等逻辑，使与业务逻辑分开，使代码更易扩展</remarks>
    internal static class FieldDataHandler
    {
        /// <summary>
        /// 字段适配器类型映射
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Type> DataAdatpterMap;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static FieldDataHandler()
        {
            DataAdatpterMap = new ConcurrentDictionary<Type, Type>();
            // These instances are created only to capture their runtime types, since the map
            // stores types and not objects. The entry for Field itself is where a field type with
            // no closer entry can land once the base-type walk reaches Field.
            RegistDataAdapter(new Field(), new FieldAdapter());
            RegistDataAdapter(new BaseDataField(), new BaseDataFieldAdapter());
            RegistDataAdapter(new MulAssistantField(), new MulAssistantFieldAdapter());
            RegistDataAdapter(new MulBaseDataField(), new MulBaseDataFieldAdapter());
        }

        /// <summary>
        /// 创建字段适配器
        /// </summary>
        /// <param name="dataProvider">数据提供器</param>
        /// <param name="field">字段</param>
        /// <param name="args">适配器所需的参数</param>
        /// <returns>适配器</returns>
        public static IFieldAdapter CreateFieldAdapter(this BaseDataProvider dataProvider, Field field, params object[] args)
        {
            if (field == null)
            {
                return null;
            }
            // The runtime type is used for the lookup, so a subclass is matched by its own entry
            // first, not by the declared Field type.
            Type fieldType = field.GetType();
            // 指定继承深度为1，表示只会顺着直接基类去寻找匹配
            AbstractFieldAdapter adapter = CreateAdapter(fieldType, 1);
            if (adapter == null)
            {
                return null;
            }
            // InitObject binds the field and provider before InitParams receives the caller's
            // extra arguments. CreateAdapter builds a new instance on every call, so this state
            // belongs to this adapter only.
            adapter.InitObject(field, dataProvider);
            adapter.InitParams(args);
            return adapter;
        }

        /// <summary>
        /// 创建适配器
        /// </summary>
        /// <param name="type">字段类型</param>
        /// <param name="deep">继承深度</param>
        /// <returns>适配器</returns>
        private static AbstractFieldAdapter CreateAdapter(Type type, int deep = 1)
        {
            if (type == null)
            {
                return null;
            }
            if (DataAdatpterMap.ContainsKey(type))
            {
                // An exact match on the runtime type wins. Activator.CreateInstance needs the
                // registered adapter type to have a public parameterless constructor.
                var tempAdapter = Activator.CreateInstance(DataAdatpterMap[type]) as AbstractFieldAdapter;
                if (tempAdapter != null)
                {
                    return tempAdapter;
                }
            }

            // 指定继承深度为1，表示只会顺着直接基类去寻找匹配
            var currDepth = deep;
            // With no exact entry, the same search runs on type.BaseType, so a BaseDataField
            // subclass with no entry of its own can resolve to the BaseDataField adapter. The
            // chain ends with null once BaseType is null past object, and RecursionLimitUtils.Run
            // receives a limit of 100 on the depth counter.
            return RecursionLimitUtils.Run(ref currDepth, 100, () =>
            {
                return CreateAdapter(type.BaseType, currDepth);
            });
        }

        /// <summary>
        /// 注册数据处理器，全局只读，只能由文档中心统一注册
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="adapter">适配器</param>
        internal static void RegistDataAdapter<T1, T2>(T1 field, T2 adapter) where T1 : Field where T2 : AbstractFieldAdapter
        {
            if (field == null || adapter == null)
            {
                return;
            }
            // The key is the field's runtime type, so registering the same field type again
            // replaces the earlier adapter type instead of throwing.
            DataAdatpterMap[field.GetType()] = adapter.GetType();
        }
    }

    /// <summary>
    /// 字段适配器基类
    /// </summary>
    internal abstract class AbstractFieldAdapter : IFieldAdapter
    {
        /// <summary>
        /// 初始化数据提供器与字段
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataProvider"></param>
        public abstract void InitObject(Field field, BaseDataProvider dataProvider);
        /// <summary>
        /// By default the extra arguments are ignored; a subclass may override this to use what
        /// CreateFieldAdapter forwards.
        /// </summary>
        public virtual void InitParams(params object[] args) { }

        /// <summary>
        /// The base default returns null, so an adapter that does not override this yields no
        /// value.
        /// </summary>
        public virtual object GetValue(DynamicObject dataObj)
        {
            return null;
        }
    }

    /// <summary>
    /// 字段适配处理器
    /// </summary>
    internal class FieldAdapter : AbstractFieldAdapter
    {
        /// <summary>
        /// 适配字段
        /// </summary>
        private Field adapterField;

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataProvider"></param>
        public override void InitObject(Field field, BaseDataProvider dataProvider)
        {
            this.adapterField = field;
        }

        /// <summary>
        /// 获取字段所代表的值
        /// </summary>
        /// <param name="dataObj">动态对象</param>
        /// <returns></returns>
        public override object GetValue(DynamicObject dataObj)
        {
            if (dataObj == null)
            {
                return null;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.adapterField.PropertyName))
            {
                return null;
            }
            // A property the object's type does not define returns null rather than letting the
            // indexer fail.
            if (!dataObj.DynamicObjectType.Properties.ContainsKey(this.adapterField.PropertyName))
            {
                return null;
            }
            return dataObj[this.adapterField.PropertyName];
        }
    }
}
