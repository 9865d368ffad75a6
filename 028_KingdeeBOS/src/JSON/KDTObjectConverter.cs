/*
 * Obsolete read-only converter for types whose simple name is Object, in any namespace. It
 * collects the properties of the incoming JSON object and rebuilds a JSON string from them.
 * DeserializeByInstClassName then picks the instance type, so a "___InstClassType__" entry can
 * select a type assignable to the declared one.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON
{
    [Obsolete("Disabled By Perf.")]
    public class KDTObjectConverter : KDEntityBaseJsonConverter
    {
        public override bool CanConvert(Type valueType)
        {
            return "Object".Equals(valueType.Name, StringComparison.Ordinal)
                && !KDJsonConverterHelper.HasReadConverter(valueType, this);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object val = null;

            if (JsonToken.Null == reader.TokenType)
            {
                return null;
            }

            try
            {
                JSONObject jsonObj = new JSONObject();
                // This moves past StartObject. Each pass then reads a name, its value and the next
                // token, and the loop ends on EndObject, leaving the reader on the object's last
                // token. A null reader.Value marks a nested object, an array or a null literal,
                // which serializer.Deserialize reads whole.
                reader.Read();
                while (JsonToken.PropertyName == reader.TokenType)
                {
                    string propName = ((object)reader.Value).ToString();
                    reader.Read();
                    object propVal = null == reader.Value
                        ? serializer.Deserialize(reader)
                        : reader.Value;

                    jsonObj[propName] = propVal;

                    reader.Read();
                }

                var jsonStr = jsonObj.ToJSONString();
                var instTypeStr = KDJsonConverterHelper.GetInstTypeAsmStr(objectType, true);
                var cvrs = KDJsonConverterHelper.GetReadConverters(serializer);
                val = KDJsonConverterHelper.DeserializeByInstClassName(jsonStr, instTypeStr, cvrs);
            }
            catch (Exception e)
            {
                throw e;
            }

            return val;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }
    }

}
