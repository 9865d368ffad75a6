/*
 * Resolves business field keys against form metadata and reads their entities, property names or
 * values from a bill's data packages. Every key-based method first calls GetField on the metadata
 * and throws a localized business exception when it finds nothing, while a blank key in the value
 * and name readers returns null before that check. GetValue over a whole set finds the entity rows
 * holding the field and then reads from the first row through the single-entity overload.
 * LoadExtendedData wraps one dynamic object into the set form the other readers expect.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Linq;
namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 关于解析表单数据的公共方法类
    /// </summary>
    internal static class FormDataReadUtil
    {
        #region 读取对应单据属性
        /// <summary>
        /// 根据取值Key获取实体数据包
        /// </summary>
        public static ExtendedDataEntity[] GetFieldDataEntities(BusinessInfo info, ExtendedDataEntitySet dataEntitySet, string key)
        {
            // GetField returns null for an unknown key, which the next check turns into an
            // exception rather than a null result.
            var field = info.GetField(key);
            if (field == null)
            {
                throw new KDBusinessException(string.Empty, ResManager.LoadKDString("找不到字段对应关系实体键", "004001030001630", SubSystemType.SCM, new object[0]));
            }

            // The field's EntityKey names the header or entry it lives on, so the result holds
            // every row of that entity in the set.
            return dataEntitySet.FindByEntityKey(field.EntityKey);
        }
        /// <summary>
        /// 影响属性取Id
        /// </summary>
        /// <param name="info"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetFieldDataEntitiesId(BusinessInfo info, string key)
        {
            var field = info.GetField(key);
            if (field == null)
            {
                var msg = string.Format(ResManager.LoadKDString("在单据数据包中找不到字段{0}", "004114030009578", SubSystemType.SCM, new object[0]), key);
                throw new KDBusinessException(string.Empty, msg);
            }

            // Returns only the key of the owning entity, not any data, so it works without a data
            // package.
            return field.EntityKey;
        }

        /// <summary>
        /// 请以DataEntity进行取值
        /// </summary>
        /// <param name="info"></param>
        /// <param name="item"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetLinkTable(BusinessInfo info, ExtendedDataEntity item, string key)
        {
            // A blank key is treated as "not configured" and yields null without touching the
            // metadata.
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }
            var field = info.GetField(key);
            if (field == null)
            {
                var msg = string.Format(ResManager.LoadKDString("在单据数据包中找不到字段{0}", "004114030009578", SubSystemType.SCM, new object[0]), key);
                throw new KDBusinessException(string.Empty, msg);
            }

            try
            {
                // The link collection is read from a property formed by appending "_Link" to the
                // entity key, e.g. entity key "FEntity" gives "FEntity_Link".
                return item[field.EntityKey + "_Link"] as DynamicObjectCollection;
            }
            catch
            {
                // Any exception from the property lookup is swallowed, so callers get null both
                // when the property is absent and when the lookup fails.
                return null;
            }
        }

        /// <summary>
        /// 影响属性取值
        /// </summary>
        /// <param name="info"></param>
        /// <param name="key"></param>
        /// <param name="dyObj"></param>
        /// <returns></returns>
        public static object GetValue(BusinessInfo info, string key, ExtendedDataEntity dyObj)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }
            var field = info.GetField(key);
            if (field == null)
            {
                var msg = string.Format(ResManager.LoadKDString("在单据数据包中找不到字段{0}", "004114030009578", SubSystemType.SCM, new object[0]), key);
                throw new KDBusinessException(string.Empty, msg);
            }

            // Reads by PropertyName, not by the key itself, since the data object is indexed by
            // property name.
            return dyObj[field.PropertyName];
        }
        /// <summary>
        /// 影响属性取值
        /// </summary>
        /// <param name="info"></param>
        /// <param name="key"></param>
        /// <param name="dataEntitySet"></param>
        /// <returns></returns>
        public static object GetValue(BusinessInfo info, string key, ExtendedDataEntitySet dataEntitySet)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }
            var field = info.GetField(key);
            if (field == null)
            {
                var msg = string.Format(ResManager.LoadKDString("在单据数据包中找不到字段{0}", "004114030009578", SubSystemType.SCM, new object[0]), key);
                throw new KDBusinessException(string.Empty, msg);
            }

            // Passing field.Key resolves the field a second time inside GetFieldDataEntities.
            var entityDataPackage = GetFieldDataEntities(info, dataEntitySet, field.Key);
            if (entityDataPackage != null && entityDataPackage.Count() > 0)
            {
                // Only the first row is read, so for an entry field with several rows the other
                // rows' values are ignored.
                return GetValue(info, key, entityDataPackage[0]);
            }

            return null;
        }
        /// <summary>
        /// 根据动态对象及其元数据信息拼装ExtendedDataEntitySet对象
        /// </summary>
        public static ExtendedDataEntitySet LoadExtendedData(BusinessInfo info, DynamicObject dataEntity)
        {
            var dataEntitySet = new ExtendedDataEntitySet();
            var dynamicObjectses = new DynamicObject[] { dataEntity };
            // Parse builds the extended entities for the header and every entity described by the
            // metadata from this single object.
            dataEntitySet.Parse(dynamicObjectses, info);
            return dataEntitySet;
        }

        /// <summary>
        /// 读取动态对象的主键ID
        /// </summary>
        /// <param name="dynamicObject">动态实体</param>
        /// <param name="key">主键属性名</param>
        /// <returns></returns>
        public static long GetDynamicObjectId(DynamicObject dynamicObject, string key)
        {
            if (dynamicObject == null)
            {
                // A missing object maps to 0 instead of throwing.
                return 0;
            }
            // A null property value also converts to 0, so a result of 0 can mean either no object
            // or no id.
            return Convert.ToInt64(dynamicObject[key]);
        }
        /// <summary>
        /// 获取对应属性的属性名称
        /// </summary>
        /// <param name="info"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        internal static string GetPropertyName(BusinessInfo info, string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }
            var field = info.GetField(key);
            if (field == null)
            {
                var msg = string.Format(ResManager.LoadKDString("在单据数据包中找不到字段{0}", "004114030009578", SubSystemType.SCM, new object[0]), key);
                throw new KDBusinessException(string.Empty, msg);
            }
            // Returns the name used to index data objects, which may differ from the field key
            // passed in.
            return field.PropertyName;
        }
        #endregion
    }
}
