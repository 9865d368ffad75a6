/*
 * Extends the library's IsoDateTimeConverter on the read side only. A date string that contains
 * 'T' and has its first space after position 14 is parsed here; everything else goes to the base
 * reader.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// 通过继承Newtonsoft.Json原生IsoDateTimeConverter, 重写该类以
    /// 支持更多的日期格式解析
    /// </summary>
    public class KDDateTimeJsonConverter : IsoDateTimeConverter
    {
        public KDDateTimeJsonConverter()
            : base()
        {
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteJson(writer, value, serializer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object rawVal = reader.Value;  //基类中的解析, 初始的val是 reader.Value 这个量;
            object targetVal = existingValue; 
            string tmpVal = rawVal == null ? string.Empty : rawVal.ToString();
            // idx is -1 when there is no 'T', and also when there is a 'T' but no space, so both
            // cases take the base path.
            int idx = tmpVal.Contains("T") ? tmpVal.IndexOf(" ") : -1;

            //系统基类解析 `T`表后的部分也按年月日进行解析, 这里忽略这部分,直接截断来
            //进行解析
            if (idx > 14)  //默认已经存在年与月日之间的-及月日的-
            {
                DateTime tmpDt = DateTime.MinValue; 
                // Every space becomes '+', and the text is then parsed with the converter's
                // Culture and DateTimeStyles. For example "2020-01-02T03:04:05 08:00" has its
                // space at 19, becomes "2020-01-02T03:04:05+08:00" and parses with that offset.
                if(DateTime.TryParse(tmpVal.Replace(" ", "+"), Culture, DateTimeStyles, out tmpDt))
                {
                    targetVal = tmpDt;
                }
                else
                {
                    tmpVal = tmpVal.Substring(0, idx - 1);
                    // DateTime.Parse throws a FormatException when this cut text still does not
                    // parse.
                    targetVal = DateTime.Parse(tmpVal, this.Culture, this.DateTimeStyles);
                }
            }
            else
            {
                targetVal = base.ReadJson(reader, objectType, existingValue, serializer);
            }

            return targetVal;
        }
    }

}
