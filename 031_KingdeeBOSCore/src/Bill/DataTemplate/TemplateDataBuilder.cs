/*
 * Turns a bill data package into a TemplateData tree. BuildTemplateData gets the
 * parent-to-children map from DataTemplateHelper.FindSubEntitys and starts at the first entity.
 * FillEntityData recursively copies each row's storable field values, then adds, for every child
 * entity, a TemplateDataCollection keyed by the child's key with one node per row. Multi-select
 * basedata values become string arrays of ids, basedata values become the referenced object's
 * primary key value, and other values are copied as stored.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Bill.DataTemplate
{
    public static class TemplateDataBuilder
    {
        /// <summary>
        /// 构建数据模板
        /// </summary>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="obj">数据包</param>
        /// <returns>模板数据包</returns>
        public static TemplateData BuildTemplateData(BusinessInfo businessInfo, DynamicObject obj)
        {
            Dictionary<string, List<Entity>> dctSubEntitys = DataTemplateHelper.FindSubEntitys(businessInfo);
            // The first entity in Entrys is the root, and its Key is what the map is searched
            // with, so only entries filed under that key become its children.
            Entity rootEntity = businessInfo.Entrys[0];
            TemplateData templateData = new TemplateData();
            // FillEntityData never reassigns the node it receives, so this instance is filled in
            // place and returned.
            FillEntityData(businessInfo, dctSubEntitys, rootEntity, obj, ref templateData);
            return templateData;
        }

        /// <summary>
        /// 填充分录数据
        /// </summary>
        /// <param name="info">配置</param>
        /// <param name="dctSubEntitys">子分录</param>
        /// <param name="entity">分录</param>
        /// <param name="activeRow">行数据</param>
        /// <param name="tempateData">模板值</param>
        /// <param name="currDepth">当前递归深度</param>
        private static void FillEntityData(BusinessInfo info, Dictionary<string, List<Entity>> dctSubEntitys, Entity entity, DynamicObject activeRow, ref TemplateData tempateData, int currDepth = 1)
        {
            // The depth value after this call, under a limit of 100, is the one handed to every
            // child call, so nesting depth is checked once per level.
            RecursionLimitUtils.Run(ref currDepth, 100, "TemplateDataBuilder->FillEntityData");

            tempateData.EntryKey = entity.Key;
            // Field keys and child entity keys share one dictionary; Dictionary.Add throws if a
            // child entity key equals a field key already stored here.
            FillMyFieldsValue(activeRow, tempateData, entity);

            List<Entity> list = null;
            if (dctSubEntitys.ContainsKey(entity.Key))
            { //如果当前节点有子分录，才进行递归查找
                list = dctSubEntitys[entity.Key];
            }
            // An entity with no entry in the map, or an empty list, is a leaf and ends the
            // recursion.
            if (ListUtils.IsEmpty(list)) { return; }

            foreach (Entity subEntity in list)
            {
                // A child with no DynamicProperty gets no collection at all in FieldValues.
                if (subEntity.DynamicProperty == null) { continue; }
                var subTemplateDataColl = new TemplateDataCollection();
                // The collection is added before any rows are read, so a child with zero rows
                // still shows up as an empty collection.
                tempateData.FieldValues.Add(subEntity.Key, subTemplateDataColl);
                DynamicObjectCollection collection = subEntity.DynamicProperty.GetValue(activeRow) as DynamicObjectCollection;

                foreach (DynamicObject row in collection)
                {
                    TemplateData subTemplateData = new TemplateData();
                    subTemplateDataColl.Add(subTemplateData);
                    // Each row gets its own fresh node, filled by the same routine at the next
                    // level.
                    FillEntityData(info, dctSubEntitys, subEntity, row, ref subTemplateData, currDepth);
                }
            }
        }

        /// <summary>
        /// 构建分录字段值
        /// </summary>
        /// <param name="obj">构建</param>
        /// <param name="templateData">模板数据结构</param>
        /// <param name="entity">分录</param>
        private static void FillMyFieldsValue(DynamicObject obj, TemplateData templateData, Entity entity)
        {
            // 所有字段进行判断
            foreach (Field field in entity.Fields)
            {
                // 单据状态
                if (field is BillStatusField)
                {
                    // Status, bill number, proxy and base-property fields are never copied,
                    // whatever their import setting.
                    continue;
                }
                // 单据编号
                if (field is BillNoField)
                {
                    continue;
                }
                // 代理类型
                if (field is ProxyField)
                {
                    continue;
                }
                //基本信息不保存
                if (field is BasePropertyField)
                {
                    continue;
                }
                // A null stored value is skipped, so the key is left out of FieldValues rather
                // than stored with null.
                if (obj[field.PropertyName] == null) { continue; }
                // The remaining fields must also pass the import check.
                if (!IsAllowSaveToTemplate(field))
                {
                    continue;
                }
                object objValue = null;
                // The multi-select test comes first, so such a field takes its own branch even
                // where it would also match the BaseDataField test.
                if (field is MulBaseDataField)
                {
                    objValue = BuildMulBaseDataFieldValue(obj, field);
                }
                else if (field is BaseDataField)
                {
                    objValue = BuildBaseDataFieldValue(obj, field);
                }
                else
                {
                    objValue = obj[field.PropertyName];
                }

                templateData.FieldValues.Add(field.Key, objValue);
            }
        }

        /// <summary>
        /// Returns true for a status field or a field whose IsImportFieldControl returns true, and
        /// false otherwise.
        /// </summary>
        private static bool IsAllowSaveToTemplate(Field field)
        {
            // 状态始终允许保存
            if (field is BillStatusField)
            { return true; }
            //勾选了允许导入的字段
            if (field.IsImportFieldControl())
            {
                return true;
            } 
            return false;
        }

        /// <summary>
        /// For a field with PropertyName P, each selected row's "P_Id" value is turned into a
        /// string, so three selected rows give a three-element array in collection order.
        /// </summary>
        private static object BuildMulBaseDataFieldValue(DynamicObject obj, Field field)
        {
            // This reads by field.PropertyName, the same name the null check in the caller used.
            var collection = obj[field.PropertyName] as DynamicObjectCollection;
            var result = new string[collection.Count];
            var idx = 0;
            foreach (var mulItemObj in collection)
            {
                result[idx] = Convert.ToString(mulItemObj[field.PropertyName + "_Id"]);
                idx++;
            }
            return result;
        }

        /// <summary>
        /// Returns the value stored under the referenced type's PrimaryKey, or null when the stored
        /// value is not a DynamicObject.
        /// </summary>
        private static object BuildBaseDataFieldValue(DynamicObject obj, Field field)
        {
            BaseDataField baseDataField = field as BaseDataField;
            DynamicObject value = obj[field.PropertyName] as DynamicObject;
            if(value != null)
            {
                var retVal = value[baseDataField.RefFormDynamicObjectType.PrimaryKey];
                return retVal;
            }
            return null;
        }
    }
}
