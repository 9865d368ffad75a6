/*
 * Reads and writes dictionaries with string keys as plain JSON objects and keeps whether their key
 * comparer ignores case. Writing puts the base extra properties first, then a "_comparer_type_ig"
 * marker for an ignore-case comparer, then the entries. Reading builds the target through
 * NewTargetObject and restores the comparer from that marker before any entry is added. It then
 * fills the dictionary through its indexer, converting each value to the indexer's value type.
 * Both directions use reflection, so the same code serves Dictionary and IDictionary of any value
 * type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON
{
    public class KDJsonDictStrKeyJsonConverter : KDEntityBaseJsonConverter
    {
        /// <summary>
        /// Reserved key for the ignore-case flag. On read it is matched ignoring case and never
        /// becomes an entry, so a real entry with this key does not survive a round trip.
        /// </summary>
        private const string C_ComparerTypeKey = "_comparer_type_ig";
        public override object ReadJson(JsonReader reader, Type objectType,
            object existingValue, JsonSerializer serializer)
        {
            JSONObject jsonObj = base.ReadJsonToObject(reader, objectType, existingValue, serializer) as JSONObject;
            object targetObject = this.NewTargetObject(objectType);
            if (targetObject != null && jsonObj != null)
            {
                objectType = targetObject.GetType();

                // The comparer is set before any entry is inserted, because the dictionary places
                // each entry by the hash of the comparer in force when it is added.
                if (jsonObj.ContainsKey(C_ComparerTypeKey))
                {
                    var comparerType = jsonObj.GetValue(C_ComparerTypeKey, string.Empty);
                    object comparer = null;
                    // Only a value that reads as the text True, compared ignoring case, selects
                    // StringComparer.OrdinalIgnoreCase; anything else keeps the comparer the
                    // instance was built with.
                    if (bool.TrueString.Equals(comparerType, StringComparison.OrdinalIgnoreCase))
                    {
                        comparer = StringComparer.OrdinalIgnoreCase;
                    }

                    if (comparer != null)
                    {
                        // The private field "comparer" is written directly. When the runtime type
                        // has no field of that name, the comparer silently stays as constructed.
                        var comparerFld = objectType.GetField("comparer",
                        BindingFlags.Instance | BindingFlags.NonPublic);
                        if (comparerFld != null)
                        {
                            comparerFld.SetValue(targetObject, comparer);
                        }
                    }
                }

                // The public indexer setter is found by its accessor name set_Item. Its second
                // parameter gives the value type, e.g. int for Dictionary<string, int>, and each
                // JSON value is deserialized to that type with the serializer's read converters.
                var tarIdxerSetter = objectType.GetMethod("set_Item"
                    , BindingFlags.Public | BindingFlags.Instance);

                if (tarIdxerSetter != null)
                {
                    var cvrs = KDJsonConverterHelper.GetReadConverters(serializer.Converters.ToArray());
                    var svsPms = tarIdxerSetter.GetParameters();
                    if (svsPms != null && svsPms.Length > 1)
                    {
                        var valueType = svsPms[1] == null ? typeof(object) : svsPms[1].ParameterType;
                        foreach (var kv in jsonObj)
                        {
                            // Blank keys are dropped, as is the comparer marker.
                            if (!C_ComparerTypeKey.Equals(kv.Key, StringComparison.OrdinalIgnoreCase)
                                && !string.IsNullOrWhiteSpace(kv.Key))
                            {
                                var tmpObj = KDJsonConverterHelper.Deserialize(kv.Value, valueType, cvrs);
                                tarIdxerSetter.Invoke(targetObject, new object[] { kv.Key, tmpObj });
                            }
                        }
                    }
                }
            }

            return targetObject;
        }

        /// <summary>
        /// A null value is written as an empty object "{}".
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (null != value)
            {
                WriteJsonExtProps(writer, value, serializer);
                var objectType = value.GetType();
                if(objectType != null)
                {
                    var propKeys = objectType.GetProperty("Keys"
                        , BindingFlags.Public | BindingFlags.Instance);
                    var idxPmGetter = objectType.GetMethod("get_Item"
                        , BindingFlags.Public | BindingFlags.Instance);

                    if (propKeys != null && idxPmGetter != null)
                    {
                        // Keys must be an ICollection<string>; otherwise only the extra properties
                        // are written. Blank keys are skipped, matching the read side.
                        var keys = propKeys.GetValue(value, null) as ICollection<string>;
                        if (keys != null)
                        {
                            foreach (var pm in keys)
                            {
                                if (!string.IsNullOrWhiteSpace(pm))
                                {
                                    writer.WritePropertyName(pm);
                                    var pmVal = idxPmGetter.Invoke(value, new object[] { pm });
                                    serializer.Serialize(writer, pmVal);
                                }
                            }
                        }
                    }
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the marker, serialized as true, after the base extra properties. This happens
        /// only when the comparer has a private _ignoreCase field set to true; a comparer without
        /// that field counts as case-sensitive and writes no marker.
        /// </summary>
        protected override void WriteJsonExtProps(JsonWriter writer
            , object value, JsonSerializer serializer)
        {
            base.WriteJsonExtProps(writer, value, serializer);

            if (null != value)
            {
                var targetObjtype = value.GetType();
                if (targetObjtype != null)
                {
                    var comparerProp = targetObjtype.GetProperty("Comparer");
                    if (comparerProp != null)
                    {
                        var comparerInst = comparerProp.GetValue(value, null);
                        if (comparerInst != null)
                        {
                            Type comType = comparerInst.GetType();
                            var ignoreCaseFld = comType == null ? null : comType.GetField("_ignoreCase",
                                BindingFlags.NonPublic | BindingFlags.Instance);
                            var ignoreCaseFlg = ignoreCaseFld == null ? (object)false : ignoreCaseFld.GetValue(comparerInst);
                            if (true.Equals(ignoreCaseFlg))
                            {
                                writer.WritePropertyName(C_ComparerTypeKey);
                                serializer.Serialize(writer, ignoreCaseFlg);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For an interface type, the instance type comes from GetInstTypeAsmStr and Type.GetType.
        /// base.NewTargetObject receives that resolved type, which is null if the name does not
        /// resolve.
        /// </summary>
        protected override object NewTargetObject(Type objectType)
        {
            object result = null;
            if (null != objectType && objectType.IsInterface)
            {
                var instTypeStr = KDJsonConverterHelper.GetInstTypeAsmStr(objectType, true);
                var typedCls = Type.GetType(instTypeStr);
                result = base.NewTargetObject(typedCls);
            }
            else
            {
                result = base.NewTargetObject(objectType);
            }

            return result;
        }

        /// <summary>
        /// Matches on the prefix of the generic type's full name. Dictionary&lt;string, T&gt; and
        /// IDictionary&lt;string, T&gt; qualify; Dictionary&lt;int, string&gt; and
        /// SortedDictionary&lt;string, T&gt; do not.
        /// </summary>
        public override bool CanConvert(Type valueType)
        {
            return valueType.FullName.StartsWith("System.Collections.Generic.Dictionary`2[[System.String")
                || valueType.FullName.StartsWith("System.Collections.Generic.IDictionary`2[[System.String");
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }
    }

}
