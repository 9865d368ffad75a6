/*
 * Provides the XML serializer for workflow data entities and the binder it uses. InitializeBinder
 * scans the given assemblies for types carrying DataEntityTypeAttribute, adds UserMember, and
 * stores a binder in a static field. WorkflowSerializer.Default builds one serializer from that
 * binder on first access and keeps it. The binder adds handling for ILocaleValue values in
 * comparison, reading and writing, drops the "`1" arity marker from bound names, and falls back to
 * the ORM type of any entity it does not know.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Workflow.Hosting;
using Kingdee.BOS.WorkflowMember;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Workflow
{
    internal class WorkflowSerializeBinder : ListDcxmlBinder
    {
        #region private Members
        private static readonly Type T_ATTR_DATAENTITYTYPE = typeof(DataEntityTypeAttribute);

        /// <summary>
        /// Null until InitializeBinder runs; the Default serializer and the parameterless
        /// serializer constructor read it as it stands at that moment.
        /// </summary>
        private static WorkflowSerializeBinder _current;
        #endregion

        private WorkflowSerializeBinder(IEnumerable<IDataEntityType> dts) : base(dts)
        { }

        public static WorkflowSerializeBinder Current
        {
            get
            {
                return _current;
            }
        }

        public static void InitializeBinder(IEnumerable<Assembly> assemblies)
        {
            // Fifty is only the starting capacity; the list grows as more types are found.
            List<IDataEntityType> dts = new List<IDataEntityType>(50);
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // Only types marked with DataEntityTypeAttribute are registered; a type the
                    // ORM cannot describe stops initialization with InitializeException naming
                    // that type.
                    if (Attribute.IsDefined(type, T_ATTR_DATAENTITYTYPE))
                    {
                        try
                        {
                            dts.Add(OrmUtils.GetDataEntityType(type));
                        }
                        catch (Exception ex)
                        {
                            throw new InitializeException("Fail to parse element to IDataEntityType: " + type.FullName, ex);
                        }
                    }
                }
            }
            // UserMember is always added after the scanned types, even when no assemblies are
            // given.
            dts.Add(OrmUtils.GetDataEntityType(typeof(UserMember)));
            // Each call replaces the static binder, but a Default serializer already built keeps
            // the binder it was created with.
            _current = new WorkflowSerializeBinder(dts);
        }


        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            var dt = base.GetDataEntityType(dataEntity);
            // Entities of types outside the registered list still get a type description, built
            // from their runtime type.
            if (dt == null && dataEntity!=null)
            {
                dt = OrmUtils.GetDataEntityType(dataEntity.GetType());
            }
            return dt;
        }


        public override string BindToName(IDataEntityType dt)
        {
            string nm =  base.BindToName(dt);
            // Removes the generic arity suffix, so a bound name such as "Holder`1" is written as
            // "Holder".
            return nm.Replace("`1", string.Empty);
        }


        public override Func<object, object, bool> BindEqualsFunc(Type dataType, Func<object, object, bool> defaultFunc)
        {
            if (typeof(ILocaleValue).IsAssignableFrom(dataType))
            {
                // Two locale values are equal when both are null, or when they hold the same
                // number of entries and every key of the first maps to the same text in the
                // second.
                return delegate(object a, object b)
                {
                    ILocaleValue src = (ILocaleValue)a;
                    ILocaleValue dst = (ILocaleValue)b;
                    if (src == null)
                    {
                        if (dst == null)
                            return true;
                        return false;
                    }
                    if (dst == null)
                        return false;
                    if (src.Count() != dst.Count())
                        return false;
                    foreach (var item in src)
                    {
                        if (dst[item.Key] != item.Value)
                            return false;
                    }
                    return true;
                };
            }
            return base.BindEqualsFunc(dataType, defaultFunc);
        }

        protected override Action<ISimpleProperty, System.Xml.XmlReader, object> BindReadAction(System.Type dataType, Action<ISimpleProperty, System.Xml.XmlReader, object> defaultAction)
        {
            if (typeof(ILocaleValue).IsAssignableFrom(dataType))
            {
                return delegate(ISimpleProperty property, System.Xml.XmlReader reader, object entity)
                {
                    // An empty element leaves the property unchanged instead of setting an empty
                    // locale value; non-empty text is parsed with the binder's culture.
                    string str = reader.ReadString();
                    if (!string.IsNullOrEmpty(str))
                    {
                        ILocaleValue value = LocaleValue.Parse(str, this.Culture);
                        (property as IDataEntityProperty).SetValue(entity, value);
                    }
                };
            }
            return base.BindReadAction(dataType, defaultAction);
        }

        public override Func<ISimpleProperty, object, object, string> BindToStringFunc(Type dataType, Func<ISimpleProperty, object, object, string> defaultFunc, out bool isCData)
        {
            if (typeof(ILocaleValue).IsAssignableFrom(dataType))
            {
                isCData = false;
                // Writes each entry as "/key/value" with any "/" inside the value doubled, so one
                // entry with key 2052 and text "a/b" becomes "/2052/a//b"; a null value writes
                // nothing.
                return delegate(ISimpleProperty property, object dataEntity, object value)
                {
                    if (value == null)
                        return null;
                    var localeValue = value as ILocaleValue;
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in localeValue)
                    {
                        sb.Append("/");
                        sb.Append(item.Key);
                        sb.Append("/");
                        sb.Append(item.Value.Replace("/", "//"));
                    }
                    return sb.ToString();
                };
            }
            return base.BindToStringFunc(dataType, defaultFunc, out isCData);
        }
    }

    /// <summary>
    /// 工作流序列化反序列化
    /// </summary>
    public class WorkflowSerializer : DcxmlSerializer
    {
        /// <summary>
        /// Built lazily by Default and never reset afterwards.
        /// </summary>
        private static WorkflowSerializer _default;

        /// <summary>
        /// 默认序列化程序
        /// </summary>
        public static WorkflowSerializer Default
        {
            get
            {
                if (_default == null)
                    _default = new WorkflowSerializer(WorkflowSerializeBinder.Current);
                return _default;
            }
        }

        /// <summary>
        /// The type initializer runs WorkflowLoader initialization once, if it has not already
        /// happened, before any serializer of this type is built.
        /// </summary>
        static WorkflowSerializer()
        {
            if (!WorkflowLoader.IsInitialized)
                WorkflowLoader.Initialize();
        }

        #region public methods
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public WorkflowSerializer() : base(WorkflowSerializeBinder.Current) { }
        
        /// <summary>
        /// 指定Binder构造一个新的序列化器
        /// </summary>
        public WorkflowSerializer(DcxmlBinder binder) : base(binder) { }

        /// <summary>
        /// 指定数据实体类型集构造一个新的序列化器
        /// </summary>
        public WorkflowSerializer(IEnumerable<IDataEntityType> dts) : base(dts) { }

        /// <summary>
        /// 反序列化
        /// </summary>
        public T Deserialize<T>(string xml)
        {
            // The caller's T must match the root object the XML describes, or the cast throws.
            return (T)DeserializeFromString(xml, null);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        public string Serialize(object obj)
        {
            return this.SerializeToString(obj, null);
        }

        /// <summary>
        /// 序列化成Base64字符串
        /// </summary>
        public string SerializeToBase64(object obj)
        {
            // The XML is encoded as UTF-8 before Base64, and DeserializeFromBase64 reverses both
            // steps in the same order.
            string xml = Serialize(obj);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(xml));
        }
        /// <summary>
        /// 从Base64字符串反序列化
        /// </summary>
        public T DeserializeFromBase64<T>(string base64Code)
        {
            // Text that is not valid Base64 makes Convert.FromBase64String throw before any XML is
            // read.
            Byte[] cd = Convert.FromBase64String(base64Code);
            string xml = Encoding.UTF8.GetString(cd, 0, cd.Length);
            return (T)DeserializeFromString(xml, null);
        }

        #endregion
    }
}
