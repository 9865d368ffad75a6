/*
 * Converts BoolDataEntityState to a JSON object and back. The object holds DataEntityDirty,
 * DirtyArray, FromDatabase, either ReflectedType or PReflectedType, and PkSnapSet. Writing reads
 * the state's public members. Reading builds a fresh state and pushes values back by reflection
 * into the private fields _dirtyArray and _properties and the non-public PkSnapshotSet property.
 * The property collection is rebuilt from one of two sources: a serialized DynamicObjectType, or
 * the assembly-qualified name of a CLR type whose entity metadata supplies the properties.
 * DataEntityDirty is written but not read back.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity.CLR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.JSON
{
    /// <summary> 
    /// BOS云平台中，针对BoolDataEntityState的JSON转换器，为LINQ短名称所用
    /// 序列化为一个JSON对象
    /// </summary> 
    public class DataEntityStateConverter : KDEntityBaseJsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The empty state is created before the null check; a JSON null still returns null
            // rather than this instance.
            BoolDataEntityState obj = new BoolDataEntityState(null, null, null, false);
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            try
            {
                // These read converters are reused below when the ReflectedType text is
                // deserialized a second time.
                JsonConverter[] cvts = KDJsonConverterHelper.GetReadConverters(serializer.Converters.ToArray());
                DynamicObjectType dynType = null;
                // Steps onto the first PropertyName; each branch below starts with the reader on
                // that property's value.
                reader.Read();
                while (reader.TokenType == JsonToken.PropertyName)
                {
                    string propName = ((object)reader.Value).ToString();
                    reader.Read();
                    //进入属性值开始
                    if ("DirtyArray".Equals(propName))
                    {
                        // A JSON array has no reader.Value, so it is deserialized into a JArray
                        // here.
                        object propValue = reader.Value == null ? serializer.Deserialize(reader) : reader.Value;
                        JArray jarrProp = propValue as JArray;
                        if (jarrProp != null && jarrProp.Count > 0)
                        {
                            // Each element's text goes through Convert.ToBoolean. For example,
                            // [true,false,true] becomes a three-bit BitArray with bits 0 and 2
                            // set. An empty or non-array value leaves _dirtyArray as the
                            // constructor set it.
                            BitArray bitarr = new BitArray(jarrProp.Count);
                            for (int ii = 0; ii < jarrProp.Count; ii++)
                            {
                                bitarr.Set(ii, Convert.ToBoolean(jarrProp[ii].ToString()));
                            }
                            //获取属性_dirtyArray字段内容
                            FieldInfo fiDirtyArray = obj.GetType().GetField("_dirtyArray", BindingFlags.Instance | BindingFlags.NonPublic);
                            if (fiDirtyArray != null)
                            {
                                fiDirtyArray.SetValue(obj, bitarr);
                            }
                        }
                    }
                    else if ("FromDatabase".Equals(propName))
                    {
                        object propValue = reader.Value == null ? serializer.Deserialize(reader) : reader.Value;

                        //设置FromDatabase
                        PropertyInfo propFromDatabase = obj.GetType().GetProperty("FromDatabase",
                            BindingFlags.Instance | BindingFlags.Public);
                        if (propFromDatabase != null)
                        {
                            // The value is converted through its text, so a JSON true, whose Value
                            // is a bool with text "True", gives true.
                            propFromDatabase.SetValue(obj, Convert.ToBoolean(propValue.ToString()), null);
                        }
                    }
                    else if ("ReflectedType".Equals(propName))
                    {
                        object propValue = reader.Value == null ? serializer.Deserialize(reader) : reader.Value;
                        if (propValue != null)
                        {
                            // ReflectedType was written as a nested object. It arrives here as a
                            // parsed token, and its JSON text is deserialized again with the read
                            // converters into a DynamicObjectType whose Properties become the
                            // state's property collection.
                            dynType = KDJsonConverterHelper.Deserialize(propValue.ToString(), typeof(DynamicObjectType), cvts) as DynamicObjectType;

                            FieldInfo fiPropInfo = obj.GetType().GetField("_properties", BindingFlags.Instance | BindingFlags.NonPublic);
                            if (fiPropInfo != null)
                            {
                                fiPropInfo.SetValue(obj, dynType.Properties);
                            }
                        }
                    }
                    else if ("PReflectedType".Equals(propName)) //属性集合类型的反射类型
                    {
                        object oPropValue = reader.Value == null ? serializer.Deserialize(reader) : reader.Value;
                        if (oPropValue != null)
                        {
                            // PReflectedType holds an assembly-qualified type name. The CLR entity
                            // type built for it supplies the properties stored in _properties.
                            Type propTyp = Type.GetType(oPropValue.ToString());
                            IDataEntityType propDynTyp = Kingdee.BOS.Orm.Metadata.DataEntity.CLR.DataEntityType.GetDataEntityType(propTyp);
                            FieldInfo fiPropInfo = obj.GetType().GetField("_properties", BindingFlags.Instance | BindingFlags.NonPublic);
                            if (fiPropInfo != null)
                            {
                                fiPropInfo.SetValue(obj, propDynTyp.Properties);
                            }
                        }
                    }
                    else if ("PkSnapSet".Equals(propName))//主键快照集
                    {
                        PropertyInfo propPkSnap = obj.GetType().GetProperty("PkSnapshotSet", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (propPkSnap != null)
                        {
                            // PkSnapshotSet is deserialized directly from the reader, which sits
                            // on the value's start token.
                            propPkSnap.SetValue(obj, serializer.Deserialize<PkSnapshotSet>(reader), null);
                        }

                        
                    }
                    // Moves past the value onto the next PropertyName or the closing EndObject.
                    reader.Read();
                }

            }
            catch (Exception exp)
            {
                throw exp;
            }
            return obj;
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            BoolDataEntityState boolState = (BoolDataEntityState)value;

            writer.WriteStartObject();

            writer.WritePropertyName("DataEntityDirty");
            serializer.Serialize(writer, boolState.DataEntityDirty);

            writer.WritePropertyName("DirtyArray");
            serializer.Serialize(writer, boolState.DirtyArray);

            writer.WritePropertyName("FromDatabase");
            serializer.Serialize(writer, boolState.FromDatabase);

            //动态属性的CLR类的类型
            if (boolState.Properties is DynamicPropertyCollection)
            {
                writer.WritePropertyName("ReflectedType");
                serializer.Serialize(writer, ((DynamicPropertyCollection)boolState.Properties).ReflectedType);
            }
            else if (boolState.Properties.Count > 0/*** 若为0个时，则不处理 ***/)
            {//属性集合的类型
                writer.WritePropertyName("PReflectedType");
                // Uses the type that declares the first property's PPropertyInfo.
                // GetInstTypeAsmStr turns it into the name that Type.GetType resolves on read.
                serializer.Serialize(writer, Kingdee.BOS.JSON.KDJsonConverterHelper.GetInstTypeAsmStr(((DataEntityProperty)boolState.Properties[0]).PPropertyInfo.ReflectedType, true));
            }


            writer.WritePropertyName("PkSnapSet");
            serializer.Serialize(writer, boolState.PkSnapSet);

            writer.WriteEndObject();

        }
        
        /// <summary>
        /// Matching is by prefix of the full type name, so any type whose full name begins with
        /// either string is claimed.
        /// </summary>
        public override bool CanConvert(Type valueType)
        {
            //这里匹配它的基类或它自己
            return valueType.FullName.StartsWith("Kingdee.BOS.Orm.DataEntity.BoolDataEntityState")
            || valueType.FullName.StartsWith("Kingdee.BOS.Orm.DataEntity.DataEntityState");
        }

        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }

    }
}
