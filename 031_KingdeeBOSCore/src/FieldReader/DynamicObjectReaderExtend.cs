/*
 * Extension helpers for reading ids and entry collections off DynamicObject instances by property
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.FieldReader
{
    public static class DynamicObjectReaderExtend
    {
       
        /// <summary>
        /// Builds the id property name of a lookup field, e.g. PropertyName "Material" gives
        /// "Material_Id".
        /// </summary>
        public static string GetLookUpFieldIdPropertyName(Field field) 
        {
            return string.Format("{0}_Id", field.PropertyName);    
        }
        /// <summary>
        /// Returns the property value as text, or null when the value is null.
        /// </summary>
        public static string GetFieldIdValue(this DynamicObject dyObj, string strFieldIdPropertyName)
        {
            object objdyIdProValue = dyObj[strFieldIdPropertyName];
            string strLookUpValueId = null;
            if (objdyIdProValue != null)
            {
                strLookUpValueId = objdyIdProValue.ToString();
            }
            return strLookUpValueId;
        }

        public static DynamicObjectCollection GetEntityDynamicObjectCollection(this DynamicObject dyObj, Entity entity)
        {
            if (dyObj == null)
                return null;

            // The name comes from the entity's DynamicProperty; a missing property or a value that
            // is not a DynamicObjectCollection yields null.
            if (DynamicObjectUtils.Contains(dyObj, entity.DynamicProperty.Name))
            {
                return dyObj[entity.DynamicProperty.Name] as DynamicObjectCollection;
            }
            return null;
        }

        public static string GetDynamicObjectId(this DynamicObject dyObj)
        {
            object id = dyObj["Id"];
            if (id != null)
                return Convert.ToString(id);

            // A null Id gives an empty string, not null, unlike GetFieldIdValue.
            return "";
        }

        /// <summary>
        /// Returns each distinct Id string once; no order is promised by the HashSet, and a null Id
        /// throws NullReferenceException.
        /// </summary>
        public static List<string> GetDynamicObjectPKIds(IEnumerable<DynamicObject> dyObjects) 
        {
            HashSet<string> hasSetIds = new HashSet<string>();

            foreach (var dyObject in dyObjects) 
            {
                string id = dyObject["Id"].ToString();
                if (!hasSetIds.Contains(id)) 
                {
                    hasSetIds.Add(id);
                }
            }
        
            return hasSetIds.ToList();
        }
    }
}
