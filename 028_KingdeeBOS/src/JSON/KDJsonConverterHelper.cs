/*
 * Static JSON helpers for the converters. Most members pass their arguments unchanged to
 * JsonConverterHelper, while a few carry their own logic. ConvertHasContextPropObjct and
 * DeserializeByInstClassName both honour a "___InstClassType__" string in the JSON. It picks a
 * concrete type only when that type is assignable to the expected one; otherwise the expected type
 * is kept. ConvertHasContextPropObjct also lifts out Context-typed properties, deserializes them
 * on their own and assigns them after the main object is built. AppendStaticStrList fills keyword
 * dictionaries of the shape ExistKeyWords takes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.JSON
{
    public static class KDJsonConverterHelper
    {
        /// <summary>
        /// Deserializes content into targetType and handles Context-typed properties separately.
        /// Whenever the special path does not apply, defaultHandler supplies the result, which is
        /// returned as is.
        /// </summary>
        public static object ConvertHasContextPropObjct(string content, Type targetType
            , JsonConverter[] converters, Func<object> defaultHandler)
        {
            object res = null;
            var type = targetType;
            var tmpType = typeof(Context);
            
            // A target that is Context itself always goes to defaultHandler.
            if(tmpType != targetType)
            {
                var dynPmsFlags = BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.SetField | BindingFlags.SetProperty;
                var allProps = type.GetProperties(dynPmsFlags);
                // Only the exact Context type matches, so a property declared as a subclass of
                // Context is not lifted out.
                var ctxProps = allProps.Where((pp) => pp.PropertyType == tmpType).ToArray();

                // The special path runs when the type has at least one Context property or carries
                // JsonWithInstClassNameAttribute.
                if(ctxProps != null && (ctxProps.Length > 0 || HasClassAttribute(targetType, typeof(JsonWithInstClassNameAttribute))))
                {
                    var children = new Dictionary<PropertyInfo, object>();
                    // content must be a JSON object or the null literal. Other shapes make this
                    // call throw. A null result leaves res null and skips every assignment below.
                    var jObj = JsonConvert.DeserializeObject<JObject>(content);

                    if (null != jObj)
                    {
                        foreach (var ctxProp in ctxProps)
                        {
                            Context ctx = null;
                            JToken jTok = null;
                            if (jObj.TryGetValue(ctxProp.Name, out jTok) && null != jTok)
                            {
                                // Each Context value is deserialized alone with the supplied
                                // converters. Its key is then set to JSON null, so the main pass
                                // sees null there instead of reading the Context again.
                                ctx = JsonConvert.DeserializeObject(jTok.ToString(), tmpType, converters) as Context;
                                jObj[ctxProp.Name] = null; //清空相关key
                                children[ctxProp] = ctx; //注入数据供后续
                            }
                        }

                        // The concrete type may come from the JSON's type marker; see GetInstType.
                        var tmpTargetType = GetInstType(jObj, type);
                        res = JsonConvert.DeserializeObject(jObj.ToString(), tmpTargetType, converters);
                    }

                    // Contexts are assigned only after the main object exists; one that
                    // deserialized to null is skipped.
                    foreach (var kv in children)
                    {
                        if (kv.Key != null && kv.Value != null)
                        {
                            kv.Key.SetValue(res, kv.Value, null);
                        }
                    }

                }
                else
                {
                    res = defaultHandler();
                }
            }
            else
            {
                res = defaultHandler();
            }

            return res;
        }

        /// <summary>
        /// Returns the type named by the "___InstClassType__" string when it resolves and is
        /// defType or derives from it. Every other case gives defType: a blank or missing marker,
        /// an unresolvable name, an unrelated type, or any exception while reading the marker. For
        /// example, with defType IShape, a marker naming a class that implements IShape returns
        /// that class, while a marker naming an unrelated class returns IShape.
        /// </summary>
        private static Type GetInstType(JObject jobj, Type defType)
        {  
            Type type = defType;
            try
            {
                var cvrInstStr = jobj.Value<string>("___InstClassType__");
                var cvrInstType = string.IsNullOrWhiteSpace(cvrInstStr)
                    ? defType : System.Type.GetType(cvrInstStr);
                type = cvrInstType;

                if (type == null || !defType.IsAssignableFrom(type))
                {
                    type = defType;
                }
            }
            catch (Exception)
            {
                type = defType;
            }

            return type;
        }

        /// <summary>
        /// From here on, the members pass their arguments unchanged to JsonConverterHelper, except
        /// AppendStaticStrList, Deserialize&lt;T&gt; and DeserializeByInstClassName.
        /// </summary>
        public static bool HasPropertyAttribute(PropertyInfo pi
            , Type attribType, bool inherit = true)
        {
            return JsonConverterHelper.HasPropertyAttribute(pi, attribType, inherit);
        }

        public static bool HasPropertyAttribute<T>(PropertyInfo pi
            , out T attr, bool inherit = true)
        {
            return JsonConverterHelper.HasPropertyAttribute<T>(pi, out attr, inherit);
        }

        public static bool HasClassAttribute(Type clsType, Type attribType)
        {
            return JsonConverterHelper.HasClassAttribute(clsType, attribType);
        }

        public static bool SetPropertyValue(object targetInst, string propName
            , object propVal, JsonConverter[] cvrs)
        {
            return JsonConverterHelper.SetPropertyValue(targetInst, propName, propVal, cvrs);            
        }

        public static string GetInstTypeAsmStr(Type valueType, bool withAsm = true)
        {
            return JsonConverterHelper.GetInstTypeAsmStr(valueType, withAsm);
        }

        public static string GetInstTypeAsmStr(string typeName, bool excludeAsm = false)
        {
            return JsonConverterHelper.GetInstTypeAsmStr(typeName, excludeAsm);
        }

        public static JsonConverter[] GetReadConverters(JsonSerializer serializer)
        {
            return JsonConverterHelper.GetReadConverters(serializer);
        }

        public static JsonConverter[] GetReadConverters(JsonConverter[] jsonConverters)
        {
            return JsonConverterHelper.GetReadConverters(jsonConverters);
        }

        public static JsonConverter[] GetReadConverters()
        {
            return JsonConverterHelper.GetReadConverters();
        }

        public static JsonConverter[] GetWriteConverters(JsonSerializer serializer)
        {
            return JsonConverterHelper.GetWriteConverters(serializer);
        }

        public static JsonConverter[] GetWriteConverters(JsonConverter[] jsonConverters)
        {
            return JsonConverterHelper.GetWriteConverters(jsonConverters);
        }

        public static JsonConverter[] GetWriteConverters()
        {
            return JsonConverterHelper.GetWriteConverters();
        }

        public static JsonConverter[] GetAllConverters()
        {
            return JsonConverterHelper.GetAllConverters();
        }

        public static void InitJsonConverters(ConcurrentBag<JsonConverter> cvrs)
        {
            JsonConverterHelper.InitJsonConverters(cvrs);
        }

        public static bool HasReadConverter(Type objectType, JsonConverter curCvr, Type[] excludeCvrTypes = null)
        {
            return JsonConverterHelper.HasReadConverter(objectType, curCvr, excludeCvrTypes);
        }

        public static bool HasWriteConverter(Type objectType, JsonConverter curCvr, Type[] excludeCvrTypes = null)
        {
            return JsonConverterHelper.HasWriteConverter(objectType, curCvr, excludeCvrTypes);
        }

        /// <summary>
        /// Merges a ';'-separated keyword list into dict with keys lowercased by ToLowerInvariant.
        /// A plain entry maps to true, an entry starting with '!' maps its remainder to false, and
        /// later entries overwrite earlier ones. A list beginning with "*x*" first clears dict, and
        /// a standalone "*x*" entry is skipped. For example "*x*;Abc;!Def" empties dict and leaves
        /// abc=true and def=false. A null or blank list changes nothing.
        /// </summary>
        public static void AppendStaticStrList(string addStrs, ConcurrentDictionary<string, bool> dict)
        {
            string self = "*x*";
            string strs = addStrs;
            if (!string.IsNullOrWhiteSpace(strs))
            {
                bool clear = !string.IsNullOrWhiteSpace(strs) && strs.StartsWith(self);

                if (clear)
                {
                    dict.Clear();
                }

                string[] keywords = string.IsNullOrWhiteSpace(strs) ? new string[0]
                    : strs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach(var kw in keywords)
                {
                    if(!string.IsNullOrWhiteSpace(kw) && !self.Equals(kw))
                    {
                        string lkw = kw.ToLowerInvariant();
                        bool skip = lkw.StartsWith("!");
                        string rkw = skip ? lkw.Substring(1) : lkw;
                        dict[rkw] = !skip;
                    }
                }
            }
        }

        public static bool ExistKeyWords(string lurl, ConcurrentDictionary<string, bool> keywords)
        {
            return JsonConverterHelper.ExistKeyWords(lurl, keywords);
        }

        public static object Deserialize(object tmpObj, Type targetType
            , JsonConverter[] converters = null)
        {
            return JsonConverterHelper.Deserialize(tmpObj, targetType, converters);
        }

        /// <summary>
        /// The cast throws when the result is not a T, including a null result for a non-nullable
        /// value type T.
        /// </summary>
        public static T Deserialize<T>(string jsonStr, JsonConverter[] converters = null)
        {
            Type inter = typeof(T);
            object res = JsonConverterHelper.Deserialize(jsonStr, inter, converters);
            return (T) res;
        }

        public static object Deserialize(string jsonStr, Type targetType
            , JsonConverter[] converters = null)
        {
            return JsonConverterHelper.Deserialize(jsonStr, targetType, converters);
        }

        /// <summary>
        /// Deserializes jsonStr into the type named by its "___InstClassType__" string, or into
        /// defType when there is none. It returns null instead of throwing, because every exception
        /// is logged with defType and swallowed.
        /// </summary>
        public static object DeserializeByInstClassName(string jsonStr, string defType, JsonConverter[] converters = null)
        {
            object val = null;
            try
            {
                string tmpDefType = defType;
                // Surrounding whitespace is removed before the '{' test, and a null or blank
                // jsonStr becomes the empty string.
                string content = string.IsNullOrWhiteSpace(jsonStr) ? string.Empty : jsonStr.Trim();
                JToken jtok = JsonConvert.DeserializeObject<JToken>(content);

                //尝试加载实际的type
                if (content.StartsWith("{")) 
                {
                    JObject jobj = jtok as JObject;
                    JToken tmpToken = null;
                    // Only a non-blank string value of the marker replaces defType; a marker of
                    // any other JSON type is ignored.
                    if (jobj.TryGetValue("___InstClassType__",
                        out tmpToken) && null != tmpToken && tmpToken.Type == JTokenType.String)
                    {
                        var tmpType = (string) tmpToken;
                        if (!string.IsNullOrWhiteSpace(tmpType))
                        {
                            tmpDefType = tmpType;
                        }
                    }
                }

                // The name is tried through GetInstTypeAsmStr with false first, and with true only
                // when Type.GetType resolves nothing.
                Type targetType = string.IsNullOrWhiteSpace(tmpDefType) ? null :
                    Type.GetType(JsonConverterHelper.GetInstTypeAsmStr(tmpDefType, false));

                if (targetType == null)
                {
                    targetType = Type.GetType(JsonConverterHelper.GetInstTypeAsmStr(tmpDefType, true));
                }

                Type expectType = string.IsNullOrWhiteSpace(defType) ? null :
                    Type.GetType(JsonConverterHelper.GetInstTypeAsmStr(defType, false))
                    ?? Type.GetType(JsonConverterHelper.GetInstTypeAsmStr(defType, true));
                // The marker's type is kept only if it resolved and is assignable to the resolved
                // defType; otherwise the expected type is used. When the marker is absent or
                // equals defType, this check is not made.
                if (tmpDefType != defType
                    && (targetType == null || expectType == null || !expectType.IsAssignableFrom(targetType)))
                {
                    targetType = expectType;
                }

                // An abstract or interface target yields null. A target that resolved to nothing
                // makes this line throw, and the catch below turns that into a logged null result.
                if (!targetType.IsAbstract && !targetType.IsInterface)
                {
                    if (converters == null)
                    {
                        converters = GetReadConverters();
                    }

                    object oval = null;
                    Type tt = targetType;
                    //尝试判定是否加载到object, 如果是,则切换到JObject解析,否则按原始类型加载
                    if (tt == typeof(object))
                    {
                        tt = typeof(JObject);
                        if (content == "{}")
                        {
                            oval = Newtonsoft.Json.JsonConvert.DeserializeObject(content, tt);
                        }
                        else
                        {
                            oval = JsonConverterHelper.Deserialize(content, tt, converters);
                        }
                        
                    }
                    else
                    {
                        oval = JsonConverterHelper.Deserialize(content, tt, converters);
                    }
                    
                    val = oval;
                }

            }
            catch (Exception e)
            {
                Logger.Error("BOS", defType, e);
            }

            return val;
        }
        
        public static string Serialize(object value, JsonConverter[] converters = null)
        {
            return JsonConverterHelper.Serialize(value, converters);
        }

        public static bool SetToWithInstClassNameAttr(Type targetType)
        {
            return JsonConverterHelper.SetToWithInstClassNameAttr(targetType);
        }
    }
}
