/*
 * Converts a Context to and from JSON with Newtonsoft.Json. ReadJson first collects every
 * top-level property into a JSONObject. It then maps each key onto a new Context: named keys get
 * their own conversion, keys prefixed with CPSS_ carry a nested JSON string that
 * DeserializeCPSSProperty parses, and any other non-null key goes to
 * KDJsonConverterHelper.SetPropertyValue. WriteJson writes the full property set, but a context
 * whose ClientType is WebApi goes to WriteJsonApi, which writes a shorter list. The key names
 * written here must match the ones ReadJson checks, or a value falls into the generic branch.
 */
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;

namespace Kingdee.BOS {

    /// <summary>
    /// 上下文JSON序列化帮助类
    /// </summary>
    public class ContextConverter : JsonConverter {

        /// <summary>
        /// Marks keys whose value is itself serialized JSON text; ReadJson strips these five
        /// characters to get the property name back, so "CPSS_Region" becomes "Region".
        /// </summary>
        private const string C_ComplexPropPrefix = "CPSS_";

        public ContextConverter() : base() { }

        /// <summary>
        /// Matches only the exact Context type, so CanConvert does not select this converter for
        /// derived types.
        /// </summary>
        public override bool CanConvert(Type objectType) {
            return objectType == typeof(Context);
        }

        /// <summary>
        /// 反序化JSON字符串到上下文
        /// </summary>
        /// <param name="reader">Json读取字符流</param>
        /// <param name="objectType">上下文类型</param>
        /// <param name="existingValue">请保留，无实际作用</param>
        /// <param name="serializer">Json序列化器</param>
        /// <returns>新的上下文</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {

            // A JSON null yields a null Context rather than an empty one.
            if (reader.TokenType == JsonToken.Null) {
                return null;
            }

            // Properties that are absent from the JSON keep whatever values the Context
            // constructor gives them.
            Context ctx = new Context();
            KDDebugObjectPropSerialChecker propChecker = new KDDebugObjectPropSerialChecker(typeof(Context));

            JSONObject jsonRootObj = new JSONObject();
            // 解析
            reader.Read();
            // The reader starts on StartObject, and the Read above moves it to the first property
            // name. After Deserialize the reader sits on the value's last token, so the Read at
            // the end of each pass steps to the next name, and the loop ends at EndObject. Nested
            // objects and arrays are stored as objects here and are turned back into text later
            // with ToString.
            while (reader.TokenType == JsonToken.PropertyName) {
                string propName = reader.Value.ToString();
                reader.Read();
                object propValue = serializer.Deserialize(reader);
                jsonRootObj[propName] = propValue;
                reader.Read();
            }

            // Fetched once and reused for every nested Deserialize and SetPropertyValue call
            // below.
            JsonConverter[] formattings = KDJsonConverterHelper.GetReadConverters();


            foreach (KeyValuePair<string, object> kvp in jsonRootObj) {
                string propStrName = kvp.Key;
                propChecker.RemoveProp(propStrName);

                // 反序列化属性
                if (propStrName.StartsWith(C_ComplexPropPrefix)) {
                    // Strips the prefix. The value stored under a CPSS_ key is a JSON string, so
                    // it is passed on unchanged for DeserializeCPSSProperty to parse.
                    string propInnerName = kvp.Key.Substring(C_ComplexPropPrefix.Length);
                    propChecker.RemoveProp(propInnerName);
                    DeserializeCPSSProperty(ctx, propInnerName, kvp.Value, formattings);
                }
                // 基本属性
                else if (propStrName.Equals(nameof(Context.UserLocale))) {
                    // The locale is rebuilt from its culture name, such as "zh-CN"; a null leaves
                    // the default.
                    if (kvp.Value != null) {
                        ctx.UserLocale = new System.Globalization.CultureInfo(kvp.Value.ToString());
                    }
                } else if (propStrName.Equals(nameof(Context.LogLocale))) {
                    // WriteJson writes "" when LogLocale is null. The empty check turns that back
                    // into an unset LogLocale instead of the invariant culture that new
                    // CultureInfo("") would give.
                    string locale = (string)kvp.Value;
                    if (!string.IsNullOrEmpty(locale)) {
                        ctx.LogLocale = new CultureInfo(locale);
                    }
                } else if (propStrName.Equals("DBid")) {
                    // The key is "DBid", the one WriteJson writes first. The later "DBId" entry
                    // that WriteJson also writes does not match this case-sensitive test and
                    // reaches the generic SetPropertyValue branch.
                    ctx.DBId = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.DatabaseType))) {
                    // Enums travel as integers. Convert is used because Newtonsoft reads JSON
                    // integers back as long, not int, and a null becomes 0.
                    ctx.DatabaseType = (DatabaseType)Convert.ToInt32(kvp.Value);
                } else if (propStrName.Equals(nameof(Context.UseLanguages))) {
                    if (kvp.Value != null) {
                        // The array was read as a token object. ToString turns it back into JSON
                        // text, which the helper deserializes into the typed list.
                        ctx.UseLanguages = KDJsonConverterHelper.Deserialize<List<LanguageInfo>>(kvp.Value.ToString(), formattings);
                    }
                } else if (propStrName.Equals(nameof(Context.UserId))) {
                    // Convert.ToInt64 accepts the long that Newtonsoft produces for integers and
                    // returns 0 for null.
                    ctx.UserId = Convert.ToInt64(kvp.Value);
                } else if (propStrName.Equals(nameof(Context.UserName))) {
                    ctx.UserName = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.CustomName))) {
                    ctx.CustomName = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.DisplayVersion))) {
                    ctx.DisplayVersion = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.DataCenterName))) {
                    ctx.DataCenterName = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.UserToken))) {
                    ctx.UserToken = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.CurrentOrganizationInfo))) {
                    if (kvp.Value != null) {
                        // Uses the same text round trip as UseLanguages, here into an
                        // OrganizationInfo.
                        ctx.CurrentOrganizationInfo = KDJsonConverterHelper.Deserialize<OrganizationInfo>(kvp.Value.ToString(), formattings);
                    }
                } else if (propStrName.Equals(nameof(Context.IsCH_ZH_AutoTrans))) {
                    // Convert.ToBoolean turns a null into false.
                    ctx.IsCH_ZH_AutoTrans = Convert.ToBoolean(kvp.Value);
                } else if (propStrName.Equals(nameof(Context.ClientType))) {
                    ctx.ClientType = (ClientType)Convert.ToInt32(kvp.Value);
                } else if (propStrName.Equals(nameof(Context.WeiboAuthInfo))) {
                    if (kvp.Value != null) {
                        ctx.WeiboAuthInfo = KDJsonConverterHelper.Deserialize<KDOAuthInfo>(kvp.Value.ToString(), formattings);
                    }
                } else if (propStrName.Equals(nameof(Context.CurrentUserTimeZone)) || propStrName.Equals("UTimeZone")) {
                    // Both the property name and the short "UTimeZone" key that WriteJson uses
                    // land here. The token is converted to text because DeserializeCPSSProperty
                    // casts its value to string. WriteJson also writes CPSS_CurrentUserTimeZone,
                    // so this property can be set twice, and the key processed last decides the
                    // result.
                    if (kvp.Value != null) {
                        DeserializeCPSSProperty(ctx, propStrName, kvp.Value.ToString(), formattings);
                    }
                } else if (propStrName.Equals(nameof(Context.SystemTimeZone)) || propStrName.Equals("STimeZone")) {
                    // Handles the system time zone the same way under either of its two keys; it
                    // can also be set a second time by CPSS_SystemTimeZone.
                    if (kvp.Value != null) {
                        DeserializeCPSSProperty(ctx, propStrName, kvp.Value.ToString(), formattings);
                    }
                } else if (propStrName.Equals(nameof(Context.GDCID))) {
                    ctx.GDCID = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.SessionId))) {
                    ctx.SessionId = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.TenantId))) {
                    ctx.TenantId = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.DataCenterNumber))) {
                    ctx.DataCenterNumber = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.Gsid))) {
                    ctx.Gsid = (string)kvp.Value;
                } else if (propStrName.Equals(nameof(Context.TRLevel))) {
                    // Convert narrows the long read from JSON to the int this property holds.
                    ctx.TRLevel = Convert.ToInt32(kvp.Value);
                } else if (propStrName.Equals(nameof(Context.IsMultiOrg))) {
                    ctx.IsMultiOrg = Convert.ToBoolean(kvp.Value);
                } else if (kvp.Value != null) {
                    object obj = kvp.Value;
                    KDJsonConverterHelper.SetPropertyValue(ctx, propStrName, obj, formattings);
                }
            }

            return ctx;
        }

        private object ReadValue(JsonReader reader) {
            reader.Read();
            return reader.Value;
        }

        /// <summary>
        /// Parses a JSON string into one Context property. It returns the SetPropertyValue result,
        /// or true for the two time zones. Time zones are read as KDTimeZoneEx and converted with
        /// ParseToKDTimeZone. Any other name has its text parsed by JsonConvert.DeserializeObject
        /// and then assigned by name. The value must be a string, as the casts require.
        /// </summary>
        private bool DeserializeCPSSProperty(Context ctx, string propName, object value, JsonConverter[] converters = null) {
            // 反序列化属性
            JsonConverter[] formattings = converters;
            bool flag = true;
            if ((propName.Equals(nameof(Context.CurrentUserTimeZone)) || propName.Equals("UTimeZone")) && value != null) {
                KDTimeZoneEx tz = KDJsonConverterHelper.Deserialize<KDTimeZoneEx>((String)value, formattings);
                ctx.CurrentUserTimeZone = KDTimeZoneEx.ParseToKDTimeZone(tz);
            } else if ((propName.Equals(nameof(Context.SystemTimeZone)) || propName.Equals("STimeZone")) && value != null) {
                KDTimeZoneEx tz = KDJsonConverterHelper.Deserialize<KDTimeZoneEx>((String)value, formattings);
                ctx.SystemTimeZone = KDTimeZoneEx.ParseToKDTimeZone(tz);
            } else {
                // Untyped parsing yields a token or a primitive, so SetPropertyValue receives the
                // parsed structure rather than the raw text.
                object ret = JsonConvert.DeserializeObject((String)value);
                flag = KDJsonConverterHelper.SetPropertyValue(ctx, propName, ret, formattings);
            }

            return flag;
        }

        /// <summary>
        /// 序化上下文为JSON字符串
        /// 请留意：本方法绑定了上下文对象的类型信息，所以不要直接序列化Context。而是通过KDJsonConverterHelper的Serialize方法，否则会因为执行方法的对象（如KDContext）导致找不到转换器而无法序列化
        /// </summary>
        /// <param name="writer">Json写入字符流</param>
        /// <param name="value">上下文对象</param>
        /// <param name="serializer">Json序列化器</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            Context ctx = (Context)value;

            // A WebApi context gets the reduced key set from WriteJsonApi and none of the CPSS_
            // entries.
            if (ctx.ClientType == ClientType.WebApi) {
                WriteJsonApi(writer, value, serializer);
                return;
            }

            writer.WriteStartObject();

            // Reads UserLocale.Name directly, so a Context with a null UserLocale cannot be
            // written.
            WriteSimpleProperty(writer, nameof(Context.UserLocale), ctx.UserLocale.Name);
            if (ctx.LogLocale != null) {
                WriteSimpleProperty(writer, nameof(Context.LogLocale), ctx.LogLocale.Name);
            } else {
                // A null LogLocale is written as an empty string, which ReadJson treats as not
                // set.
                WriteSimpleProperty(writer, nameof(Context.LogLocale), "");
            }

            // Written under "DBid" because that is the key ReadJson maps to DBId; the same value
            // is written again as "DBId" further down.
            WriteSimpleProperty(writer, "DBid", ctx.DBId);
            WriteSimpleProperty(writer, nameof(Context.DatabaseType), (int)ctx.DatabaseType);
            WriteSimpleProperty(writer, nameof(Context.SessionId), ctx.SessionId);
            WriteComplexProperty(writer, nameof(Context.UseLanguages), ctx.UseLanguages, serializer);
            WriteSimpleProperty(writer, nameof(Context.UserId), ctx.UserId);
            WriteSimpleProperty(writer, nameof(Context.UserName), ctx.UserName);
            WriteSimpleProperty(writer, nameof(Context.CustomName), ctx.CustomName);
            WriteSimpleProperty(writer, nameof(Context.DisplayVersion), ctx.DisplayVersion);
            WriteSimpleProperty(writer, nameof(Context.DataCenterName), ctx.DataCenterName);
            WriteSimpleProperty(writer, nameof(Context.UserToken), ctx.UserToken);
            WriteComplexProperty(writer, nameof(Context.CurrentOrganizationInfo), ctx.CurrentOrganizationInfo, serializer);
            WriteSimpleProperty(writer, nameof(Context.IsCH_ZH_AutoTrans), ctx.IsCH_ZH_AutoTrans);
            WriteSimpleProperty(writer, nameof(Context.ClientType), (int)ctx.ClientType);
            WriteComplexProperty(writer, nameof(Context.WeiboAuthInfo), ctx.WeiboAuthInfo, serializer);
            // Time zones are converted to KDTimeZoneEx and written as nested objects under short
            // keys, which ReadJson accepts alongside the full property names.
            WriteComplexProperty(writer, "UTimeZone", KDTimeZoneEx.Parse(ctx.CurrentUserTimeZone), serializer);
            WriteComplexProperty(writer, "STimeZone", KDTimeZoneEx.Parse(ctx.SystemTimeZone), serializer);

            WriteSimpleProperty(writer, nameof(Context.GDCID), ctx.GDCID);
            WriteSimpleProperty(writer, nameof(Context.Gsid), ctx.Gsid);
            WriteSimpleProperty(writer, nameof(Context.TRLevel), ctx.TRLevel);
            // Keys without a dedicated branch in ReadJson, such as ProductEdition and
            // ContextResultType, are restored only through SetPropertyValue by name.
            WriteSimpleProperty(writer, nameof(Context.ProductEdition), ctx.ProductEdition);
            WriteSimpleProperty(writer, nameof(Context.DataCenterNumber), ctx.DataCenterNumber);
            WriteSimpleProperty(writer, nameof(Context.ContextResultType), ctx.ContextResultType);
            WriteSimpleProperty(writer, nameof(Context.TenantId), ctx.TenantId);
            WriteSimpleProperty(writer, nameof(Context.IsDeployAsPublicCloud), ctx.IsDeployAsPublicCloud);
            WriteSimpleProperty(writer, nameof(Context.AutoFillLanWhenSave), ctx.AutoFillLanWhenSave);
            WriteSimpleProperty(writer, nameof(Context.CallerName), ctx.CallerName);
            WriteSimpleProperty(writer, nameof(Context.CallStack), ctx.CallStack);
            WriteSimpleProperty(writer, nameof(Context.ComputerName), ctx.ComputerName);
            WriteSimpleProperty(writer, nameof(Context.ConsoleFormId), ctx.ConsoleFormId);
            WriteSimpleProperty(writer, nameof(Context.ConsolePageId), ctx.ConsolePageId);
            WriteSimpleProperty(writer, nameof(Context.ContextId), ctx.ContextId);
            WriteSimpleProperty(writer, nameof(Context.CreateContextGuid), ctx.CreateContextGuid);
            WriteSimpleProperty(writer, nameof(Context.CurrentServerName), ctx.CurrentServerName);
            // Enum values are written as integers, so whatever reads them back receives a number,
            // not an enum name.
            WriteSimpleProperty(writer, nameof(Context.DatabaseCategory), (int)ctx.DatabaseCategory);
            WriteSimpleProperty(writer, nameof(Context.DBId), ctx.DBId);
            WriteSimpleProperty(writer, nameof(Context.EntryRole), ctx.EntryRole);
            WriteSimpleProperty(writer, nameof(Context.FullClientIP), ctx.FullClientIP);
            WriteSimpleProperty(writer, nameof(Context.GateWayIp), ctx.GateWayIp);
            WriteSimpleProperty(writer, nameof(Context.IpAddress), ctx.IpAddress);
            WriteSimpleProperty(writer, nameof(Context.IsMultiOrg), ctx.IsMultiOrg);
            WriteSimpleProperty(writer, nameof(Context.IsStartTimeZoneTransfer), ctx.IsStartTimeZoneTransfer);
            WriteSimpleProperty(writer, nameof(Context.IsViewOnly), ctx.IsViewOnly);
            WriteSimpleProperty(writer, nameof(Context.KDPassportId), ctx.KDPassportId);
            WriteSimpleProperty(writer, nameof(Context.LogDbId), ctx.LogDbId);
            WriteSimpleProperty(writer, nameof(Context.LoginName), ctx.LoginName);
            WriteSimpleProperty(writer, nameof(Context.LoginTimestamp), ctx.LoginTimestamp);
            WriteSimpleProperty(writer, nameof(Context.ModuleName), ctx.ModuleName);
            WriteSimpleProperty(writer, nameof(Context.NetCtrlMonitorIDForDataCenterM), ctx.NetCtrlMonitorIDForDataCenterM);
            WriteSimpleProperty(writer, nameof(Context.QueryDBId), ctx.QueryDBId);
            WriteSimpleProperty(writer, nameof(Context.ServerUrl), ctx.ServerUrl);
            WriteSimpleProperty(writer, nameof(Context.ServiceType), (int)ctx.ServiceType);
            WriteSimpleProperty(writer, nameof(Context.TransIsolationLevel), (int)ctx.TransIsolationLevel);
            WriteSimpleProperty(writer, nameof(Context.UserTransactionId), ctx.UserTransactionId);

            // Values with the CPSS_ prefix are serialized to JSON text by KDJsonConverterHelper
            // and written as plain strings, so ReadJson sees a string and hands it to
            // DeserializeCPSSProperty. The time zones appear here a second time, besides UTimeZone
            // and STimeZone.
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.CurrentUserTimeZone), KDJsonConverterHelper.Serialize(KDTimeZoneEx.Parse(ctx.CurrentUserTimeZone)));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.SystemTimeZone), KDJsonConverterHelper.Serialize(KDTimeZoneEx.Parse(ctx.SystemTimeZone)));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.ClientInfo), KDJsonConverterHelper.Serialize(ctx.ClientInfo));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.DBClientInfo), KDJsonConverterHelper.Serialize(ctx.DBClientInfo));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.LightApp), KDJsonConverterHelper.Serialize(ctx.LightApp));
            // When LogDBContext is the same object as ctx, serializing it would write this context
            // inside itself again and again without end, so that case is left out.
            if ((object)ctx != (object)ctx.LogDBContext)
                WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.LogDBContext), KDJsonConverterHelper.Serialize(ctx.LogDBContext));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.Region), KDJsonConverterHelper.Serialize(ctx.Region));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.SysLanguageIds), KDJsonConverterHelper.Serialize(ctx.SysLanguageIds));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.SysLanguages), KDJsonConverterHelper.Serialize(ctx.SysLanguages));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.ThirdApp), KDJsonConverterHelper.Serialize(ctx.ThirdApp));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.UseLanguageIds), KDJsonConverterHelper.Serialize(ctx.UseLanguageIds));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.UserX509Certificate), KDJsonConverterHelper.Serialize(ctx.UserX509Certificate));
            WriteSimpleProperty(writer, C_ComplexPropPrefix + nameof(Context.WXApp), KDJsonConverterHelper.Serialize(ctx.WXApp));

            writer.WriteEndObject();
        }

        /// <summary>
        /// Lets the serializer write the value, so nested objects and lists become JSON objects and
        /// arrays instead of strings.
        /// </summary>
        private void WriteComplexProperty(JsonWriter writer, string prop, object value, JsonSerializer serializer) {

            writer.WritePropertyName(prop);
            serializer.Serialize(writer, value);
        }

        /// <summary>
        /// WriteValue accepts only primitive-like values such as strings, numbers, booleans and
        /// null. A complex object must go through WriteComplexProperty or be serialized to text
        /// first.
        /// </summary>
        private void WriteSimpleProperty(JsonWriter writer, string prop, object value) {
            writer.WritePropertyName(prop);
            writer.WriteValue(value);
        }

        /// <summary>
        /// 通过WebAPI调用时序化上下文，只写关键的属性，不允许将上下文传回给客户端
        /// </summary>
        public void WriteJsonApi(JsonWriter writer, object value, JsonSerializer serializer) {
            // Writes the same leading keys as WriteJson, in the same order, and stops after
            // IsDeployAsPublicCloud. Later fields such as IpAddress and CallStack are left out,
            // and so are all CPSS_ entries.
            Context ctx = (Context)value;

            writer.WriteStartObject();

            WriteSimpleProperty(writer, nameof(Context.UserLocale), ctx.UserLocale.Name);
            if (ctx.LogLocale != null) {
                WriteSimpleProperty(writer, nameof(Context.LogLocale), ctx.LogLocale.Name);
            } else {
                WriteSimpleProperty(writer, nameof(Context.LogLocale), "");
            }

            WriteSimpleProperty(writer, "DBid", ctx.DBId);
            WriteSimpleProperty(writer, nameof(Context.DatabaseType), (int)ctx.DatabaseType);
            WriteSimpleProperty(writer, nameof(Context.SessionId), ctx.SessionId);
            WriteComplexProperty(writer, nameof(Context.UseLanguages), ctx.UseLanguages, serializer);
            WriteSimpleProperty(writer, nameof(Context.UserId), ctx.UserId);
            WriteSimpleProperty(writer, nameof(Context.UserName), ctx.UserName);
            WriteSimpleProperty(writer, nameof(Context.CustomName), ctx.CustomName);
            WriteSimpleProperty(writer, nameof(Context.DisplayVersion), ctx.DisplayVersion);
            WriteSimpleProperty(writer, nameof(Context.DataCenterName), ctx.DataCenterName);
            WriteSimpleProperty(writer, nameof(Context.UserToken), ctx.UserToken);
            WriteComplexProperty(writer, nameof(Context.CurrentOrganizationInfo), ctx.CurrentOrganizationInfo, serializer);
            WriteSimpleProperty(writer, nameof(Context.IsCH_ZH_AutoTrans), ctx.IsCH_ZH_AutoTrans);
            WriteSimpleProperty(writer, nameof(Context.ClientType), (int)ctx.ClientType);
            WriteComplexProperty(writer, nameof(Context.WeiboAuthInfo), ctx.WeiboAuthInfo, serializer);
            WriteComplexProperty(writer, "UTimeZone", KDTimeZoneEx.Parse(ctx.CurrentUserTimeZone), serializer);
            WriteComplexProperty(writer, "STimeZone", KDTimeZoneEx.Parse(ctx.SystemTimeZone), serializer);

            WriteSimpleProperty(writer, nameof(Context.GDCID), ctx.GDCID);
            WriteSimpleProperty(writer, nameof(Context.Gsid), ctx.Gsid);
            WriteSimpleProperty(writer, nameof(Context.TRLevel), ctx.TRLevel);
            WriteSimpleProperty(writer, nameof(Context.ProductEdition), ctx.ProductEdition);
            WriteSimpleProperty(writer, nameof(Context.DataCenterNumber), ctx.DataCenterNumber);
            WriteSimpleProperty(writer, nameof(Context.ContextResultType), ctx.ContextResultType);
            WriteSimpleProperty(writer, nameof(Context.TenantId), ctx.TenantId);
            WriteSimpleProperty(writer, nameof(Context.IsDeployAsPublicCloud), ctx.IsDeployAsPublicCloud);

            writer.WriteEndObject();
        }
    }


    public class KDDebugObjectPropSerialChecker {

        private Dictionary<string, Type> pisSDict = new Dictionary<string, Type>();

        private Dictionary<string, Type> pisCDict = new Dictionary<string, Type>();

        public KDDebugObjectPropSerialChecker(Type ty) {
        }

        public void RemoveProp(string propName) {
        }

        public string GetMissProps() {
            StringBuilder sb = new StringBuilder();

            return sb.ToString();
        }

    }
}
