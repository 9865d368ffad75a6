/*
 * Base converter that subclasses specialize by overriding CanConvert and choosing a reading
 * helper; by itself it claims no type. WriteJson emits public, non-indexed instance properties not
 * marked JsonIgnore, renamed by DataMember on DataContract classes, after a WriteJsonExtProps
 * hook. The reading helpers walk a JSON object property by property. ReadJsonWithObjectPrivateProp
 * sets members directly as it reads. ReadJsonWithInstClsObjectPrivateProp and
 * ReadJsonWithObjectSefDeserialize first buffer values into a JSONObject and pick a concrete type
 * from the "___InstClassType__" marker. ReadJsonToObject only buffers. NewTargetObject supplies
 * the instances.
 */
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Kingdee.BOS.JSON
{
    public class KDEntityBaseJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type valueType)
        {
            // Always false, so registering this base converter alone takes over no type.
            return false;
        }
        public override void WriteJson(JsonWriter writer, object value,JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Subclasses add properties here. JsonWithInstClassNameConverter writes its type
            // marker this way, ahead of every regular property.
            this.WriteJsonExtProps(writer, value, serializer);


            Type type = value.GetType();
            bool bHasDataContractAttr = KDJsonConverterHelper.HasClassAttribute(type, typeof(DataContractAttribute));

            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var propInfo in properties)
            {
                //JSON序列化时忽略的属性
                if (KDJsonConverterHelper.HasPropertyAttribute(propInfo, typeof(JsonIgnoreAttribute), true))
                {
                    continue;
                }
                // Indexers are skipped because GetValue with null arguments cannot read them.
                if (propInfo.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                string propName = propInfo.Name;
                object propValue = propInfo.GetValue(value, null);

                DataMemberAttribute dataMemberAttribute = null;
                // DataMember names apply only when the class has DataContract. For example, a
                // property Code marked [DataMember(Name="code")] is written as "code". A blank
                // Name keeps "Code".
                if (bHasDataContractAttr && KDJsonConverterHelper.HasPropertyAttribute(propInfo, out dataMemberAttribute, true))
                {
                    propName = dataMemberAttribute != null && !string.IsNullOrWhiteSpace(dataMemberAttribute.Name) ? dataMemberAttribute.Name : propName;
                }
                writer.WritePropertyName(propName);
                serializer.Serialize(writer, propValue);
            }


            writer.WriteEndObject();
        }
        protected virtual void WriteJsonExtProps(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
        /// <summary>
        /// Steps through the top-level properties without storing them and returns null in every
        /// case; subclasses override this or call the helpers below.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object instance = null;
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            try
            {
                reader.Read();
                while (reader.TokenType == JsonToken.PropertyName)
                {
                    string propName = ((object)reader.Value).ToString();
                    reader.Read();
                    object propValue = reader.Value;
                    reader.Read();
                }
                
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return instance;
        }

        /// <summary>
        /// Resolution order: null, abstract or interface types give a bare object. Otherwise a
        /// parameterless constructor, public or not, is used. Failing that, a DynamicObjectView
        /// subtype with a DynamicObject constructor is built from DynamicObject.None. Anything else
        /// throws.
        /// </summary>
        protected virtual object NewTargetObject(Type objectType)
        {
            if (objectType == null || objectType.IsAbstract || objectType.IsInterface)
            {
                return new object();
            }

            System.Reflection.ConstructorInfo ci = GetDefaultConstructor(objectType, true);
            if (ci != null)
            {
                return ci.Invoke(null);
            }
            if (typeof(DynamicObjectView).IsAssignableFrom(objectType))
            {
                System.Reflection.ConstructorInfo ci1 = objectType.GetConstructor(
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null, new Type[] { typeof(DynamicObject) }, null);
                if (ci1 != null)
                {
                    return ci1.Invoke(new object[] { DynamicObject.None });
                }
            }

            throw new Exception(string.Format("Could not get constructor for {0}.", objectType.Name));
        }
        private System.Reflection.ConstructorInfo GetDefaultConstructor(Type t, bool nonPublic)
        {
            // With nonPublic true, private and protected parameterless constructors are found as
            // well.
            System.Reflection.BindingFlags bf = nonPublic ? BindingFlags.Public | BindingFlags.NonPublic : BindingFlags.Public;
            return t.GetConstructor(bf | BindingFlags.Instance, null, new Type[0], null);
        }
        protected virtual object ReadJsonWithObjectPrivateProp(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // The instance is created before any property is read, so properties are assigned one
            // at a time in document order.
            object instance = this.NewTargetObject(objectType);
            try
            {
                Type parentType = objectType;
                reader.Read();
                while (reader.TokenType == JsonToken.PropertyName)
                {
                    string propName = ((object)reader.Value).ToString();
                    reader.Read();

                    // Lookup is case-sensitive and includes non-public properties. Names with no
                    // matching property are skipped with reader.Skip, which leaves the reader on
                    // the value's last token.
                    PropertyInfo propInfo = parentType.GetProperty(propName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    if (propInfo != null)
                    {
                        // The value is deserialized to the property's declared type and consumed
                        // even when the property has no setter.
                        object propValue = serializer.Deserialize(reader, propInfo.PropertyType);
                        if (propInfo.CanWrite)
                        {
                            propInfo.SetValue(instance, propValue, null);
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                    // Moves onto the next PropertyName or EndObject, which ends the loop.
                    reader.Read();
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return instance;
        }
        protected virtual JSONObject ReadJsonToObject(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JSONObject jsonInst = null;
            try
            {
                string objTyp = objectType.ToString();
                JSONObject jret = new JSONObject();
                reader.Read();
                while (reader.TokenType == JsonToken.PropertyName)
                {
                    string propName = ((object)reader.Value).ToString();
                    reader.Read();
                    // Each value is deserialized without a target type, so objects and arrays stay
                    // as the serializer's generic representation.
                    object propValue = serializer.Deserialize(reader);
                    // The type marker is read but not stored, so the returned JSONObject holds
                    // only the data properties.
                    if ("___InstClassType__".Equals(propName))
                    {
                        string instCls = (string)propValue;
                    }
                    else
                    {
                        jret[propName] = propValue;
                    }

                    reader.Read();
                }
                jsonInst = jret;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return jsonInst;
        }
        protected virtual object ReadJsonWithInstClsObjectPrivateProp(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            object instance = null;
            // Without a marker in the JSON, the declared type's name is the default and objectType
            // is used below.
            string instClsType = objectType.ToString();
            JSONObject jrst = new JSONObject();
            reader.Read();
            while (reader.TokenType == JsonToken.PropertyName)
            {
                string propName = ((object)reader.Value).ToString();
                reader.Read();
                object propValue = serializer.Deserialize(reader);
                if ("___InstClassType__".Equals(propName))
                {
                    // The marker can name a subtype, which is built instead of objectType when it
                    // passes the check below.
                    instClsType = (string)propValue;
                }
                else
                {
                    jrst[propName] = propValue;
                }
                reader.Read();
            }
            // Falls back to objectType when the name does not resolve or names a type not
            // assignable to it. For example, a marker naming an unrelated class still yields the
            // declared type.
            Type typ = string.IsNullOrWhiteSpace(instClsType) ? objectType : Type.GetType(instClsType);
            if (typ == null || (objectType != null && !objectType.IsAssignableFrom(typ)))
            {
                typ = objectType;
            }
            instance = NewTargetObject(typ);
            // Buffered values are applied only after the instance exists, by property name through
            // SetPropertyValue with the serializer's read converters.
            JsonConverter[] cvts = KDJsonConverterHelper.GetReadConverters(serializer.Converters.ToArray());
            foreach (var kv in jrst)
            {
                KDJsonConverterHelper.SetPropertyValue(instance, kv.Key, kv.Value, cvts);
            }
            return instance;
        }
        protected virtual object ReadJsonWithObjectSefDeserialize(JsonReader reader, Type objectType, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JSONObject jret = new JSONObject();
            Type parentType = objectType;
            reader.Read();
            while (reader.TokenType == JsonToken.PropertyName)
            {
                string propName = ((object)reader.Value).ToString();
                reader.Read();
                object propValue = serializer.Deserialize(reader);
                jret[propName] = propValue;
                reader.Read();
            }
            //若objectType是抽象类，则获取当中反序列化的类型
            Type instanceType = GetInstClassNameType(jret, parentType);
            if (instanceType != null && parentType != instanceType)
            {
                parentType = instanceType;
            }
            object instance = this.NewTargetObject(parentType);

            //读取 Deserialize 方法并调用
            System.Reflection.MethodInfo miDeserialize = parentType.GetMethod("Deserialize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
           
            if (miDeserialize == null && parentType.BaseType != null)
            {
                miDeserialize = parentType.BaseType.GetMethod("Deserialize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            }

            if (miDeserialize != null)
            {
                miDeserialize.Invoke(instance,new object[] { jret,serializer });
            }
            
            return instance;
        }
        /// <summary>
        /// Returns defType unless the marker names a type that resolves after GetInstTypeAsmStr
        /// normalizes it, differs from defType, and is assignable to defType; a null defType
        /// accepts any resolved type.
        /// </summary>
        protected Type GetInstClassNameType(JSONObject jret,Type defType)
        {
            Type instanceType = defType;
            string className = string.Empty;
            if (jret.TryGetValue("___InstClassType__", string.Empty, out className) && !string.IsNullOrWhiteSpace(className))
            {
                string asmTypeStr = className;
                if (!string.IsNullOrWhiteSpace(asmTypeStr))
                {
                    Type typ22 = Type.GetType(KDJsonConverterHelper.GetInstTypeAsmStr(asmTypeStr, true));
                    if (typ22 != null && defType != typ22 && (defType == null || defType.IsAssignableFrom(typ22)))
                    {
                        instanceType = typ22;
                    }
                }
            }
            return instanceType;
        }
        /// <summary>
        /// Reads the current value as targetType, or as the reader's own value type when targetType
        /// is null or object.
        /// </summary>
        protected static object ReadValue(JsonReader reader, JsonSerializer serializer, Type targetType)
        {
            object jvalue = reader.Value;
            try
            {
                Type foundType = targetType;
                if (foundType == null || foundType == typeof(object))
                {
                    foundType = reader.ValueType;
                }

                // Primitives, strings and value types (IsClass false) come straight from
                // reader.Value; other classes go through serializer.Deserialize.
                bool isPrimitiveValue = foundType != null
                    &&( foundType.IsPrimitive
                       || foundType == typeof(string) || foundType.IsClass == false);

                jvalue = isPrimitiveValue ? reader.Value : serializer.Deserialize(reader, targetType);
                // A string target takes the value's text; for example, a numeric 12 becomes "12".
                // Other primitive or value targets convert reader.Value through
                // KDObjectConverter.ConvertObjectToType.
                if (jvalue != null && foundType == typeof(string))
                {
                    jvalue = jvalue.ToString();
                }
                else if (isPrimitiveValue)
                {
                    jvalue = KDObjectConverter.ConvertObjectToType(reader.Value, foundType, new System.Web.Script.Serialization.JavaScriptSerializer());
                }
            }
            catch (Exception exp)
            {
            }
            // If any step throws, the exception is swallowed and whatever jvalue held at that
            // point is returned, starting from the raw reader.Value.
            return jvalue;
        }
    }
}
