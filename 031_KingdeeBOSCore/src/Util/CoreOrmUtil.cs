using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Globalization;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// Orm工具类
    /// </summary>
    public static class CoreOrmUtil
    {
        /// <summary>
        /// 通过字符串反序列化为bill
        /// </summary>
        /// <param name="info"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static DynamicObject DeserializeFromString(BusinessInfo info, string xml)
        {
            // The binder is built from the form metadata in info so that the XML can be mapped
            // onto that form's dynamic object types; the serializer reads through it. The result
            // is cast to DynamicObject, so a root that deserializes to any other type throws
            // InvalidCastException.
            DcxmlBinder binder = new DynamicObjectDcxmlBinder(info);
            DcxmlSerializer serializer = new DcxmlSerializer(binder);
            serializer.ColloctionIgnorePKValue = true;  // 忽略实体集合项的主键指，让PropertyAdapter方式load数据时，集合项的主键指都为空
            // A fixed culture (LCID 2052) is set on the binder before deserializing, rather than
            // leaving it to the calling thread's culture.
            CultureInfo ci = new CultureInfo(2052);
            binder.Culture = ci;
            DynamicObject bill = (DynamicObject) serializer.DeserializeFromString(xml, null);
            return bill;
        }

        /// <summary>
        /// 将原DynamicObject行数据复制到新DynamicObject中
        /// 包括单据头，单据体，明细序时簿字段
        /// </summary>
        /// <param name="srcObj"></param>
        /// <param name="desObj"></param>
        /// <param name="info"></param>
        /// <param name="e"></param>
        public static void CopyDynamicObject(DynamicObject srcObj, DynamicObject desObj, BusinessInfo info, CopyDynamicObjectAge e)
        {
            // Only entities that are not sub-entities are walked here. Sub-entry entities are
            // reached later through their parent rows in CopyEntryRowData, so each row is copied
            // under the right parent. e may be null, and then no primary keys are copied.
            List<Entity> entitys = info.GetIsNotSubEntity();
            foreach (Entity entity in entitys)
            {
                CopyEntity(entity, srcObj, desObj, e);
            }
        }

        /// <summary>
        /// Entities are dispatched by ElementType. An entity whose element type is none of the four
        /// values handled below is skipped, and its data in desObj is left untouched.
        /// </summary>
        private static void CopyEntity(Entity entity, DynamicObject srcObj, DynamicObject desObj, CopyDynamicObjectAge e)
        {
            //复制单据头Head->字段
            if (entity.ElementType == 34 || entity.ElementType == 38)
            {
                CopyHeadEntity(entity, srcObj, desObj, e);
                return;
            }
            //复制单据体，明细序时簿Entry
            if (entity.ElementType == 35 || entity.ElementType == 48)
            {
                CopyEntryEntity(entity, srcObj, desObj, e);
                return;
            }
        }

        //复制单据头
        private static void CopyHeadEntity(Entity entity, DynamicObject srcObj, DynamicObject desObj, CopyDynamicObjectAge e)
        {
            // Head fields sit directly on the root object, so the row copier runs on srcObj and
            // desObj themselves.
            if (entity is HeadEntity)
            {
                CopyEntryRowData(entity, srcObj, desObj, e);
                return;
            }
            //单据体头
            if (entity is SubHeadEntity)
            {
                // A sub-head is stored as a collection under EntryName, and only its first source
                // row is copied. When the source collection is missing or empty, the destination
                // is neither cleared nor changed.
                DynamicObjectCollection dycol = srcObj[entity.EntryName] as DynamicObjectCollection;
                if (dycol != null && dycol.Count > 0)
                {
                    DynamicObject oldObj = (DynamicObject)dycol[0];
                    DynamicObjectCollection desdycol = desObj[entity.EntryName] as DynamicObjectCollection;
                    // The destination is cleared and then gets exactly one fresh row. Any rows
                    // already there are discarded.
                    desdycol.Clear();
                    //单据体行，默认只有1行
                    DynamicObject desObj1 = new DynamicObject(oldObj.DynamicObjectType);
                    desdycol.Add(desObj1);
                    CopyEntryRowData(entity, oldObj, desObj1, e);
                }
            }
        }

        //复制单据体，明细序时簿
        private static void CopyEntryEntity(Entity entity, DynamicObject srcObj, DynamicObject desObj, CopyDynamicObjectAge e)
        {
            // Entities with EntityType 2 are skipped, and their destination collection keeps its
            // current rows.
            if (entity.EntityType == 2) return;
            DynamicObjectCollection dycol = srcObj[entity.EntryName] as DynamicObjectCollection;
            DynamicObjectCollection descol = desObj[entity.EntryName] as DynamicObjectCollection;
            // Clearing first makes the destination end up with the same rows as the source, in the
            // same order. For example, 3 source rows over 5 existing destination rows leave 3
            // rows.
            descol.Clear();
            for (int i = 0; i < dycol.Count; i++)
            {
                DynamicObject oldObj = (DynamicObject)dycol[i];
                //单据体的新项
                DynamicObject newObj = new DynamicObject(entity.DynamicObjectType);
                if (!string.IsNullOrWhiteSpace(entity.SeqFieldKey))
                {
                    //过滤Seq是System.Int..而oldObj["Seq"]是String的case.
                    DynamicProperty seqProperty;
                    // Seq is copied only when the entity declares a seq field key and the source
                    // row type has a property literally named "Seq". Otherwise TryGetValue leaves
                    // seqProperty null and the new row keeps its own Seq.
                    oldObj.DynamicObjectType.Properties.TryGetValue("Seq", out seqProperty);
                    if (seqProperty != null)
                    {
                        newObj["Seq"] = oldObj["Seq"];
                    }
                }
                // The row is filled before it is added to descol. The sub-entry copy below adds it
                // first.
                CopyEntryRowData(entity, oldObj, newObj, e);
                descol.Add(newObj);
            }
        }

        /// <summary>
        /// One row copier is shared by head, sub-head, entry and sub-entry rows. It copies Id only
        /// when e asks for it, and then each field of the entity, and then recurses into child
        /// sub-entries.
        /// </summary>
        private static void CopyEntryRowData(Entity entity, DynamicObject oldObj, DynamicObject newObj, CopyDynamicObjectAge e)
        {
            //复制主键
            if (e != null && e.IsCopyPrimeKey)
            {
                newObj["Id"] = oldObj["Id"];
            }
            foreach (Field field in entity.Fields)
            {
                CopyFieldValue(field, oldObj, newObj, e);
            }
            // Only an EntryEntity carries child sub-entries. CopySubEntryEntityRowData calls back
            // into this method, so the copy goes as deep as the metadata nests.
            if (entity is EntryEntity && ((EntryEntity)entity).ChildEntitys.Count > 0)
            {
                foreach (SubEntryEntity subEntity in ((EntryEntity)entity).ChildEntitys)
                {
                    CopySubEntryEntityRowData(subEntity, oldObj, newObj, e);
                }
            }
        }

        private static void CopySubEntryEntityRowData(SubEntryEntity subEntity, DynamicObject parentOldObj, DynamicObject parentNewObj, CopyDynamicObjectAge e)
        {
            if (subEntity.EntityType == 2) return;
            // Sub-entry collections are read through the sub-entity's DynamicProperty on the
            // parent rows, not looked up by name.
            DynamicObjectCollection srcSubCol = (DynamicObjectCollection)subEntity.DynamicProperty.GetValueFast(parentOldObj);
            DynamicObjectCollection descol = (DynamicObjectCollection)subEntity.DynamicProperty.GetValueFast(parentNewObj);
            // The destination is cleared before the null check. A null or empty source therefore
            // leaves it empty, unlike the sub-head case.
            descol.Clear();
            if (srcSubCol != null && srcSubCol.Count > 0)
            {
                for (int i = 0; i < srcSubCol.Count; i++)
                {
                    DynamicObject oldObj = (DynamicObject)srcSubCol[i];
                    //子单据体的新项
                    DynamicObject newObj = new DynamicObject(subEntity.DynamicObjectType);
                    descol.Add(newObj);
                    if (!StringUtils.IsEmpty(subEntity.SeqFieldKey))
                    {
                        //过滤Seq是System.Int..而oldObj["Seq"]是String的case.
                        DynamicProperty seqProperty;
                        oldObj.DynamicObjectType.Properties.TryGetValue("Seq", out seqProperty);
                        if (seqProperty != null)
                        {
                            newObj["Seq"] = oldObj["Seq"];
                        }
                    }
                    CopyEntryRowData(subEntity, oldObj, newObj, e);
                }
            }
        }

        /// <summary>
        /// Fields without a DynamicProperty are skipped. For most field types the source value
        /// object itself is assigned to the new row, with no copy made here.
        /// </summary>
        private static void CopyFieldValue(Field field, DynamicObject oldObj, DynamicObject newObj, CopyDynamicObjectAge e)
        {
            if (field.DynamicProperty == null) return;
            object objVal = field.DynamicProperty.GetValueFast(oldObj);
            object newVal = null;
            //如果关联数量，需要单独copy
            if (field is RelatedFlexGroupField)
            {
                newVal = ObjectUtils.CreateCopy(objVal);
                // The companion property is addressed by name, PropertyName plus "_Id". For
                // example, PropertyName "F1" reads and writes "F1_Id".
                string refIdKey = field.PropertyName + "_Id";
                newObj[refIdKey] = oldObj[refIdKey];
            }
            else
            {
                newVal = objVal;
            }
            //多基础资料
            if (field is MulBaseDataField)
            {
                // The reference collection is cloned with ObjectUtils.CreateCopy. Each cloned item
                // is then processed and appended to the collection the new row already holds,
                // which is not cleared first. The branch returns, so field.DynamicProperty is
                // never set for this field.
                MulBaseDataField f = field as MulBaseDataField;
                DynamicObjectCollection objcol = (DynamicObjectCollection)f.RefEntityDynamicProperty.GetValueFast(oldObj);
                //多基础资料集合的新项
                DynamicObjectCollection newObjcol = ObjectUtils.CreateCopy(objcol) as DynamicObjectCollection;
                DynamicObjectCollection descol = (DynamicObjectCollection)f.RefEntityDynamicProperty.GetValueFast(newObj);
                for (int i = 0; i < objcol.Count; i++)
                {
                    DynamicObject oldObjColItem = (DynamicObject)newObjcol[i];
                    //多基础资料集合的新项
                    DynamicObject newObjColItem = (DynamicObject)newObjcol[i];
                    //复制多基础资料集合里每一项
                    DynamicPropertyCollection properties = f.RefEntityDynamicObjectType.Properties;
                    foreach (DynamicProperty dp in properties)
                    {
                        // Unless e asks for key copying, the property whose name matches the
                        // reference type's primary key is reset to its DefaultValue. The copied
                        // items then don't carry the source keys.
                        if ((e == null || !e.IsCopyPrimeKey) && f.RefEntityDynamicObjectType.PrimaryKey.Name == dp.Name)
                        {
                            //如果基础资料集合里有主键,则将主键赋默认值
                            dp.SetValue(oldObjColItem, dp.DefaultValue);
                            continue;
                        }
                        object objColVal = dp.GetValueFast(newObjColItem);
                        dp.SetValue(oldObjColItem, objColVal);
                    }
                    ((DataEntityBase)oldObjColItem).DataEntityState.SetDirty(true);
                    descol.Add(oldObjColItem);
                }
                return;
            }
            //多辅助属性
            if (field is MulAssistantField)
            {
                // Multi-assistant fields go through the same clone, key-reset, mark-dirty and
                // append steps as the multi-base-data branch above.
                MulAssistantField f = field as MulAssistantField;
                DynamicObjectCollection objcol = (DynamicObjectCollection)f.RefEntityDynamicProperty.GetValueFast(oldObj);
                //多辅助属性集合的新项
                DynamicObjectCollection newObjcol = ObjectUtils.CreateCopy(objcol) as DynamicObjectCollection;
                DynamicObjectCollection descol = (DynamicObjectCollection)f.RefEntityDynamicProperty.GetValueFast(newObj);
                for (int i = 0; i < objcol.Count; i++)
                {
                    DynamicObject oldObjColItem = (DynamicObject)newObjcol[i];
                    //多辅助属性集合的新项
                    DynamicObject newObjColItem = (DynamicObject)newObjcol[i];
                    //复制多辅助属性集合里每一项
                    DynamicPropertyCollection properties = f.RefEntityDynamicObjectType.Properties;
                    foreach (DynamicProperty dp in properties)
                    {
                        if ((e == null || !e.IsCopyPrimeKey) && f.RefEntityDynamicObjectType.PrimaryKey.Name == dp.Name)
                        {
                            //如果辅助属性集合里有主键,则将主键赋默认值
                            dp.SetValue(oldObjColItem, dp.DefaultValue);
                            continue;
                        }
                        object objColVal = dp.GetValueFast(newObjColItem);
                        dp.SetValue(oldObjColItem, objColVal);
                    }
                    ((DataEntityBase)oldObjColItem).DataEntityState.SetDirty(true);
                    descol.Add(oldObjColItem);
                }
                return;
            }

            //如果关联数量
            if (field is RelatedFlexGroupField)
            {
                // The value set here is the CreateCopy made at the top of this method, and the
                // RefID companion is copied from the source row as well.
                field.DynamicProperty.SetValue(newObj, newVal);
                object val1 = ((RelatedFlexGroupField)field).RefIDDynamicProperty.GetValueFast(oldObj);
                ((RelatedFlexGroupField)field).RefIDDynamicProperty.SetValue(newObj, val1);
                return;
            }
            //如大文本
            if (field is LargeTextField)
            {
                // For large text fields, the Tag companion property is copied along with the main
                // value.
                field.DynamicProperty.SetValue(newObj, newVal);
                object val1 = ((LargeTextField)field).TagDynamicProperty.GetValueFast(oldObj);
                ((LargeTextField)field).TagDynamicProperty.SetValue(newObj, val1);
                return;
            }
            //批号
            if (field is LotField)
            {
                // For lot fields, the Text companion property is copied along with the main value.
                field.DynamicProperty.SetValue(newObj, newVal);
                object val1 = ((LotField)field).TextDynamicProperty.GetValueFast(oldObj);
                ((LotField)field).TextDynamicProperty.SetValue(newObj, val1);
                return;
            }
            //如是基础资料文本字段
            if (field is BaseDataTextField)
            {
                // These type checks run in order and each one returns. A field that matches more
                // than one type gets only the first matching branch's companion copy.
                field.DynamicProperty.SetValue(newObj, newVal);
                object val1 = ((BaseDataTextField)field).TextDynamicProperty.GetValueFast(oldObj);
                ((BaseDataTextField)field).TextDynamicProperty.SetValue(newObj, val1);
                return;
            }
            //如是基础资料
            if (field is BaseDataField)
            {
                // For base data fields, the RefID companion is copied alongside the referenced
                // value.
                field.DynamicProperty.SetValue(newObj, newVal);
                object val1 = ((BaseDataField)field).RefIDDynamicProperty.GetValueFast(oldObj);
                ((BaseDataField)field).RefIDDynamicProperty.SetValue(newObj, val1);
                return;
            }
            // Every other field type gets a plain assignment of the source value.
            field.DynamicProperty.SetValue(newObj, newVal);
        }
    }

    /// <summary>
    /// 复制动态属性对象业务规则
    /// </summary>
    public class CopyDynamicObjectAge
    {
        /// <summary>
        /// 是否复制主键
        /// </summary>
        public bool IsCopyPrimeKey { get; set; }
    }
}
