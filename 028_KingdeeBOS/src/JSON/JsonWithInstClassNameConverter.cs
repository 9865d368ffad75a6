/*
 * Writes objects of types marked with JsonWithInstClassNameAttribute. It uses the base class's
 * public-property writer and adds a "___InstClassType__" property naming the runtime type, so
 * reading code can rebuild the concrete class. CanRead is false, so Json.NET never calls its
 * ReadJson and reading is left to other converters.
 */
using System;
using Newtonsoft.Json;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.JSON
{
    public class JsonWithInstClassNameConverter : KDEntityBaseJsonConverter
    {
         public override bool CanConvert(Type valueType)
         {
             // Matches only when HasWriteConverter, given this converter, reports no write
             // converter for the type.
             return KDJsonConverterHelper.HasClassAttribute(valueType, typeof(JsonWithInstClassNameAttribute)) 
             && !KDJsonConverterHelper.HasWriteConverter(valueType, this, null);
         }

         protected override void WriteJsonExtProps(JsonWriter writer, object value, JsonSerializer serializer)
         {
             base.WriteJsonExtProps(writer, value, serializer);

             if (value != null)
             {
                 // Records the runtime type, not the declared one. For example, a subclass
                 // instance held in a base-typed property is written with the subclass's name.
                 writer.WritePropertyName("___InstClassType__");
                 
                 Type value_Type  = value.GetType();
                 
                 string className = KDJsonConverterHelper.GetInstTypeAsmStr(value_Type, true);
                 serializer.Serialize(writer,className);
             }
         }   
             
         public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
         {
             return base.ReadJson(reader, objectType, existingValue, serializer);
         }
         public override bool CanRead
         {
             get
             {
                 //这里只用作写操作
                 return false;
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
