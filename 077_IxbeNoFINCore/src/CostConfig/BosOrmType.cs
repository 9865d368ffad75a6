/*
 * Builds a tree that describes an entity type and its collection properties from Kingdee BOS ORM
 * attributes, then assigns keys to new instances. The constructor reads the table alias and the
 * primary-key property, and records every instance whose key is zero. It also builds one child
 * node for each collection property, fed the lists gathered from all parent instances.
 * SetPrimaryKeyValue walks the same tree and gives the keyless instances of each type ids taken
 * from a dictionary keyed by type.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxbeNo.FIN.Core.CostConfig
{
    /// <summary>
    /// Bos类型
    /// </summary>
    public class BosOrmType
    {

        /// <summary>
        /// 主键属性
        /// </summary>
        public PropertyInfo PrimaryKey { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 无主键
        /// </summary>
        public List<object> NoKeyValueObjects { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public Type ObjectType { get; set; }

        /// <summary>
        /// 集合
        /// </summary>
        public List<BosOrmType> CollectionProperty { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="type"></param>
        /// <param name="lts"></param>
        public BosOrmType(Type type, List<System.Collections.IList> lts)
        {
            ObjectType = type;
            CollectionProperty = new List<BosOrmType>();
            //得到表名
            DataEntityTypeAttribute dataEntityType = type.GetCustomAttributes(typeof(DataEntityTypeAttribute), false).FirstOrDefault() as DataEntityTypeAttribute;
            // The type must carry DataEntityTypeAttribute, and its Alias becomes TableName.
            TableName = dataEntityType.Alias;
            //属性
            PropertyInfo[] properts = type.GetProperties();
            foreach (PropertyInfo item in properts)
            {
                SimplePropertyAttribute simple = item.GetCustomAttributes(typeof(SimplePropertyAttribute), false).FirstOrDefault() as SimplePropertyAttribute;
                // If several properties are marked as primary key, the one visited last wins.
                if (simple != null && simple.PrimaryKey)
                {
                    PrimaryKey = item;
                }
                CollectionPropertyAttribute collproperty = item.GetCustomAttributes(typeof(CollectionPropertyAttribute), false).FirstOrDefault() as CollectionPropertyAttribute;
                if (collproperty != null)
                {
                    Collproperty(lts, item);
                }
            }
            NoKeyValueObjects = new List<object>();

            foreach (System.Collections.IList item in lts)
            {
                foreach (object obj in item)
                {
                    // Convert.ToInt64 turns a null key into 0, so null and zero keys both count as
                    // needing an id.
                    if (Convert.ToInt64(PrimaryKey.GetValue(obj)) == 0)
                    {
                        NoKeyValueObjects.Add(obj);
                    }
                }
            }
        }

        private void Collproperty(List<System.Collections.IList> lts, PropertyInfo property)
        {
            Type t = property.PropertyType.GetGenericArguments()[0];
            List<System.Collections.IList> nLts = new List<System.Collections.IList>();
            foreach (System.Collections.IList item in lts)
            {
                foreach (object obj in item)
                {
                    // Collects this property's list from every parent instance, so one child node
                    // covers the rows of this collection across all parents.
                    nLts.Add(property.GetValue(obj) as System.Collections.IList);
                }
            }
            CollectionProperty.Add(new BosOrmType(t, nLts));
        }

        /// <summary>
        /// 设置主键
        /// </summary>
        /// <param name="ormType"></param>
        /// <param name="ids"></param>
        public void SetPrimaryKeyValue(BosOrmType ormType, Dictionary<Type, long[]> ids)
        {
            // The dictionary is read only when there are keyless objects, so a type without any
            // needs no entry. Otherwise its array must hold at least that many ids, given out in
            // list order: with three keyless rows and ids {101,102,103}, the first row gets 101.
            if (ormType.NoKeyValueObjects.Count > 0)
            {
                int i = 0;
                long[] orgIds = ids[ormType.ObjectType];
                foreach (object obj in ormType.NoKeyValueObjects)
                {
                    ormType.PrimaryKey.SetValue(obj, orgIds[i]);
                    i++;
                }
            }
            // Recursing into the child nodes means one call on the root fills keys at every level.
            foreach (var item in ormType.CollectionProperty)
            {
                ormType.SetPrimaryKeyValue(item, ids);
            }
        }

    }
}
