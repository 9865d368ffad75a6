/*
 * Walks an object graph through the data entity types supplied by Binder and appends a
 * LocaleValueItem to a caller-owned list for each localized simple property it finds. Each item id
 * is a dotted path: the root's type name, then property names and, inside collections, each item's
 * primary key; for example, root type A, collection Entries, item key 7 and property Caption give
 * A.Entries.7.Caption. When a base object of the same type is supplied, the walk follows it in
 * parallel, pairs collection items by primary key and records only new or changed values;
 * otherwise every localized value is recorded.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using System.Collections.Concurrent;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 多语言项构建器
    /// </summary>
    public class MultiLangItemBuilder
    {       

        /// <summary>
        /// Dcxml序列化器
        /// </summary>
        public DcxmlBinder Binder { get; set; }

        /// <summary>
        /// 简体中文语言ID  为了更简单明了的区分  之前处理逻辑 里面用的2052
        /// </summary>
        public int SourceLocaleId { get; set; }

        /// <summary>
        /// 繁体中文语言ID 为了更简单明了的区分 之前处理逻辑 里面用的3076
        /// </summary>
        public int DestLocaleId { get; set; }

        /// <summary>
        /// 集合
        /// </summary>
        private List<LocaleValueItem> LocaleValueItems { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="list"></param>
        /// <param name="binder"></param>
        public MultiLangItemBuilder(List<LocaleValueItem> list,DcxmlBinder binder)
        {
            // The list is kept by reference and only appended to, so results build up across calls
            // and the caller sees them directly.
            this.LocaleValueItems = list;
            this.Binder = binder;
        }


        public void BuilderResouces(Object currentEntity, Object baseEntity = null)
        {
            // Entry point; the root id is the runtime type name of currentEntity, so a null entity
            // throws NullReferenceException here, before the private overload's null check runs.
            BuilderResouces(currentEntity, currentEntity.GetType().Name, baseEntity);
        }

        private void BuilderResouces(Object currentEntity, string parentId, object baseEntity = null)
        {
            if (currentEntity == null)
            {
                return;
            }
            // Entry entities whose EntityType is SubEntity are skipped together with everything
            // beneath them, as are types flagged Serializble below.
            if (currentEntity is EntryEntity && ((EntryEntity)currentEntity).EntityType == (int)Kingdee.BOS.Core.Enums.BOSEnums.Enum_EntityType.SubEntity)
            {
                return;
            }

            IDataEntityType currentEntityType = this.Binder.GetDataEntityType(currentEntity);
            // Comparison mode applies only when a base object exists and Binder returns the very
            // same data entity type object for both; every other case falls to the
            // record-everything branch below.
            var isShouldCompare = ShouldCompare(currentEntityType, baseEntity);
            //如果当前实体类型与基实体类型一致时
            if (isShouldCompare)
            {
                if (currentEntityType.Flag == DataEntityTypeFlag.Serializble)//不为I类型才继续处理
                {
                    return;
                }
                //遍历属性
                foreach (IDataEntityProperty metadata in currentEntityType.Properties)
                {
                    // The id extends the parent path by the property name; when
                    // Binder.OnlyDbProperty is set, properties marked DB-ignored are then skipped.
                    string id = parentId + "." + metadata.Name;
                    //当属性是数据库实体属性时
                    if (!Binder.OnlyDbProperty || !Kingdee.BOS.Orm.OrmUtils.IsDbIgnore(metadata))
                    {
                        //当属性为简单属性
                        if (metadata is ISimpleProperty)
                        {
                            // In this branch only non-empty LocaleValue instances are considered,
                            // so empty ones produce no item.
                            var currentValue = metadata.GetValue(currentEntity);

                            //当前属性值不能为null,且为本地化值
                            if ((currentValue is LocaleValue) && currentValue != null && ((LocaleValue)currentValue).Count > 0)
                            {
                                //获取属性基类的值
                                var baseValue = metadata.GetValue(baseEntity) as LocaleValue;
                                // Because && binds tighter than ||, an item is added when the base
                                // has no LocaleValue here, when both sides have source-locale text
                                // that differs, or when both sides have destination-locale text
                                // that differs. A locale missing on either side never counts as a
                                // change. Example: base source text Save against current Submit
                                // yields an item; the base lacking destination text while the
                                // current has it yields none.
                                var simpleChinese = currentValue as LocaleValue;
                                // 由于自不同的位置创建新对象深拷贝，因此先决条件中不能使用引用相等，需要通过区域ID判断是否相等
                                if (baseValue == null || (
                                        baseValue[this.SourceLocaleId] != null
                                        && simpleChinese[this.SourceLocaleId] != null
                                        && !baseValue[this.SourceLocaleId].Equals(simpleChinese[this.SourceLocaleId])
                                    ||
                                        baseValue[this.DestLocaleId] != null
                                        && simpleChinese[this.DestLocaleId] != null
                                        && !baseValue[this.DestLocaleId].Equals(simpleChinese[this.DestLocaleId])
                                    ))
                                {
                                    var localValueItem = new LocaleValueItem
                                    {
                                        Id = id,
                                        Inherited = true, //从父类继承而来的都为true
                                        DataEntity = currentEntity,
                                        Property = metadata as ISimpleProperty
                                    };
                                    LocaleValueItems.Add(localValueItem);

                                }
                            }
                        }
                        else
                        {
                            var currentValue = metadata.GetValue(currentEntity);
                            //处理复杂属性
                            if (metadata is IComplexProperty)
                            {
                                // The base's matching complex value is passed down so the nested
                                // object is compared too; if that value is null or of another
                                // type, the nested walk records everything.
                                var baseValue = metadata.GetValue(baseEntity);
                                BuilderResouces(currentValue, id, baseValue);
                            }
                            else
                            {
                                if (metadata is ICollectionProperty)
                                {
                                    //处理集合属性
                                    BuilderCollectionReources(metadata as ICollectionProperty, currentEntityType, currentEntity, baseEntity, id);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a base to compare, a null type also ends the walk here.
                if (currentEntityType == null || currentEntityType.Flag == DataEntityTypeFlag.Serializble)//不为I类型才继续处理
                {
                    return;
                }
                //遍历属性
                foreach (IDataEntityProperty metadata in currentEntityType.Properties)
                {
                    string id = parentId + "." + metadata.Name;
                    //当属性为简单属性
                    var currentValue = metadata.GetValue(currentEntity);
                    // Unlike the comparison branch, this branch neither applies the OnlyDbProperty
                    // filter nor requires a non-empty LocaleValue, so every non-null LocaleValue,
                    // even an empty one, gets an item with Inherited false.
                    if (metadata is ISimpleProperty)
                    {
                        //当前属性值为本地化值
                        if (currentValue is LocaleValue)
                        {
                            LocaleValueItem valueItem = new LocaleValueItem
                            {
                                Id = id,
                                Inherited = false,
                                DataEntity = currentEntity,
                                Property = metadata as ISimpleProperty
                            };
                            LocaleValueItems.Add(valueItem);
                        }
                    }
                    else if (metadata is IComplexProperty)
                    {
                        // No base value is passed, so the whole subtree is also recorded in full.
                        BuilderResouces(currentValue, id);
                    }
                    else
                    {
                        //处理集合属性
                        IList enumerable = currentValue as IList;
                        // Any property that is neither simple nor complex is treated as a
                        // collection; a value that is not an IList is skipped, and an item without
                        // a primary key makes GetPk throw.
                        if (enumerable != null)
                        {
                            foreach (object item in enumerable)
                            {
                                string itemId = id + "." + GetPk(item).ToString();
                                BuilderResouces(item, itemId);
                            }
                        }
                    }
                }
            }
        }

        private void BuilderCollectionReources(ICollectionProperty property, IDataEntityType currentEntityType, object currentEntity, object baseEntity, string parentId)
        {
            var currentValue = property.GetValue(currentEntity);
            var baseValue = property.GetValue(baseEntity);
            if (currentValue == null)
            {
                return;
            }
            //如果基类没有集合类型的值时
            if (baseValue == null)
            {
                // With no base collection, each current item is walked in full under an id built
                // from its primary key.
                var currentList = currentValue as IList;
                if (currentList == null)
                {
                    return;
                }

                foreach (object item in currentList)
                {
                    BuilderResouces(item, parentId + "." + GetPk(item).ToString());
                }
            }
            else
            {
                var currentList = currentValue as IList;
                if (currentList == null)
                {
                    return;
                }
                // The base collection must expose IEnumerable<object>; a List of any reference
                // type qualifies through covariance, while a list of a value type does not and
                // triggers the exception below.
                var baseList = baseValue as IEnumerable<object>;
                if (baseList == null)
                {
                    throw new Exception(string.Format(ResManager.LoadKDString("发现其（基列表）属性的返回类型{0}不支持IEnumerable接口。", "002024030011785", SubSystemType.BOSCOMMON), property.PropertyType));
                }

                foreach (object item in currentList)
                {
                    //获取基类对象
                    object baseObject = GetBaseObject(baseList, item);
                    string itemId = parentId + "." + GetPk(item).ToString();
                    BuilderResouces(item, itemId, baseObject);
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first base item whose primary key Equals the current
        /// item's key, or null if none does; every base item must also have a primary key, or GetPk
        /// throws.
        /// </summary>
        public object GetBaseObject(IEnumerable baseList, object curentObject)
        {
            var curentPk = GetPk(curentObject);
            foreach (var item in baseList)
            {
                var basePk = GetPk(item);
                if (basePk.Equals(curentPk))
                {
                    return item;
                }
            }

            return null;
        }


        private object GetPk(object obj)
        {
            // Throws when the item's data entity type defines no primary key or when the key's
            // value is null, so every collection item the walk reaches must carry a key.
            var pk = this.Binder.GetDataEntityType(obj).PrimaryKey;
            if (pk == null)
            {
                throw new Exception(string.Format(ResManager.LoadKDString("发现其明细类型{0}没有定义主键。", "002024030011788", SubSystemType.BOSCOMMON), Binder.GetDataEntityType(obj).Name));
            }

            var value = pk.GetValue(obj);
            if (value == null)
            {
                throw new Exception(string.Format(ResManager.LoadKDString("发现其明细类型主键为空。", "002024030011791", SubSystemType.BOSCOMMON)));
            }
            return value;
        }

        /// <summary>
        /// 判断是否需要比较
        /// </summary>
        /// <param name="currentEntityType"></param>
        /// <param name="baseEntity"></param>
        /// <returns></returns>
        private bool ShouldCompare(IDataEntityType currentEntityType, object baseEntity)
        {
            // Compares the two type objects returned by Binder by reference; a null base always
            // yields false.
            if (baseEntity != null)
            {
                IDataEntityType baseEntityType = this.Binder.GetDataEntityType(baseEntity);
                if (currentEntityType != null && currentEntityType == baseEntityType)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
