/*
 * Extension methods that build a DcxmlSerializer from form metadata and use it to turn a
 * DynamicObject into XML text and back. Every serializer comes from the BusinessInfo overload, so
 * both directions share the same binder settings and culture. The model-based Deserialize also
 * walks the whole result and marks each object as loaded from the database. It then copies the
 * primary-key snapshot of the model's current data onto the result.
 */
using System.Globalization;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 为BusinessInfo、DynamicFormModel增加DCXmlSerializer相关的方便方法
    /// </summary>
    public static class DcxmlSerializerHelper
    {
        /// <summary>
        /// 基于BusinessInfo构建DCXmlSerializer
        /// </summary>
        public static DcxmlSerializer GetDcxmlSerializer(this BusinessInfo businessInfo)
        {
            DcxmlBinder dcxmlBinder = new DynamicObjectDcxmlBinder(businessInfo);
            // The binder's OnlyDbProperty restriction is switched off.
            dcxmlBinder.OnlyDbProperty = false;

            DcxmlSerializer dcxmlSerializer = new DcxmlSerializer(dcxmlBinder);
            // A fixed culture built from LCID 2052 is set on the binder, so every serializer made
            // here uses the same culture whatever the caller's culture is.
            CultureInfo culture = new CultureInfo(2052);
            dcxmlBinder.Culture = culture;
            return dcxmlSerializer;
        }

        /// <summary>
        /// 基于DynamicFormModel构建DCXmlSerializer
        /// </summary>
        public static DcxmlSerializer GetDcxmlSerializer(this IDynamicFormModel model)
        {
            return model.BusinessInfo.GetDcxmlSerializer();
        }

        /// <summary>
        /// 将DynamicFormModel 中当前数据序列化成XML
        /// </summary>
        public static string Serialize(this IDynamicFormModel model, DynamicObject dataObject = null)
        {
            DcxmlSerializer dcxmlSerializer = model.GetDcxmlSerializer();
            // Passing no dataObject serializes the model's current DataObject.
            string xmlStr = dcxmlSerializer.SerializeToString(dataObject ?? model.DataObject, null);

            if (!StringUtils.IsEmpty(xmlStr))
            {
                return xmlStr;
            }
            // Anything StringUtils.IsEmpty treats as empty is returned as an empty string.
            return "";
        }

        /// <summary>
        /// 根据businessInfo 反序列化XML得到 dataObject
        /// </summary>
        public static DynamicObject Deserialize(this BusinessInfo businessInfo, string xml)
        {
            DcxmlSerializer dcxmlSerializer = businessInfo.GetDcxmlSerializer();
            // The "as" cast yields null if the root is not a DynamicObject, so callers must check
            // the result.
            DynamicObject dataObject = dcxmlSerializer.DeserializeFromString(xml, null) as DynamicObject;

            return dataObject;
        }

        /// <summary>
        /// 将XML当前数据反序列化到DynamicFormModel中
        /// </summary>
        public static DynamicObject Deserialize(this IDynamicFormModel model, string xml)
        {
            DcxmlSerializer dcxmlSerializer = model.GetDcxmlSerializer();
            DynamicObject dataObject = dcxmlSerializer.DeserializeFromString(xml, null) as DynamicObject;
            OrmUtils.DataEntityWalker(new DynamicObject[] { dataObject }, dataObject.DynamicObjectType, e =>
            {
                foreach (DynamicObject obj in e.DataEntities.Cast<DynamicObject>())
                {
                    // Each entity at every level of the tree is marked as loaded from the
                    // database.
                    obj.GetDataEntityType().SetFromDatabase(obj);
                }
            });
            // This runs after the walk. The primary-key snapshot is read from the model's current
            // DataObject, so the deserialized object carries the keys of the data already held by
            // the model.
            dataObject.GetDataEntityType().SetPkSnapshot(dataObject, model.DataObject.GetDataEntityType().GetPkSnapshot(model.DataObject));
            return dataObject;
        }
    }
}
