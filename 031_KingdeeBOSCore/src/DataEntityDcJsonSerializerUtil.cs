/*
 * Converts a DynamicObject to JSON text and back, using a binder built from the given entity type.
 * Both methods set up the binder and DcJsonSerializer the same way and create fresh instances on
 * every call, so no state is shared between calls and the two directions stay symmetric.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON.DynamicObjectSerialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using System.Globalization;

namespace Kingdee.BOS.Core
{
    public class DataEntityDcJsonSerializerUtil
    {
        /// <summary>
        /// 动态类型转换为Json
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        public static string SerializeToString(IDataEntityType dt, DynamicObject dataObject)
        {
            DcxmlBinder dcxmlBinder = new DynamicObjectDcxmlBinder(dt);
            dcxmlBinder.OnlyDbProperty = false;

            DcJsonSerializer dcFormSerializer = new DcJsonSerializer(dcxmlBinder);
            dcFormSerializer.SerializeComplexProperty = false;

            // The culture is assigned to the binder after the serializer was built around it; it
            // only has to be in place before the serialize call below.
            CultureInfo culture = new CultureInfo(2052);
            dcxmlBinder.Culture = culture;

            string json = dcFormSerializer.SerializeToString(dataObject, null);
            return json;
        }


        /// <summary>
        /// 动态类型反序列化
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static DynamicObject DeserializeFromString(IDataEntityType dt, string jsonString)
        {
            DcxmlBinder dcxmlBinder = new DynamicObjectDcxmlBinder(dt);
            dcxmlBinder.OnlyDbProperty = false;

            DcJsonSerializer dcFormSerializer = new DcJsonSerializer(dcxmlBinder);
            dcFormSerializer.SerializeComplexProperty = false;

            CultureInfo culture = new CultureInfo(2052);
            dcxmlBinder.Culture = culture;

            // The cast throws InvalidCastException if the serializer returns anything other than a
            // DynamicObject; a null result passes through as null.
            DynamicObject dyObj = (DynamicObject)dcFormSerializer.DeserializeFromString(jsonString, null);
            return dyObj;
        }
    }
}
