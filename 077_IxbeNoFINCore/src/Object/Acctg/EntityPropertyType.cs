/*
 * Builds and caches, for each CLR type, a description read by reflection: the two table names from
 * the type's BalanceEntityAttribute, and each public property carrying a BalanceFieldAttribute
 * paired with that attribute. GetEntityProperty is the public entry point: it returns the cached
 * instance, or builds one through InitalEntityType and stores it, so later calls for the same type
 * return the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Attributes;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// 实体属性类型
    /// </summary>
    public class EntityPropertyType
    {
        /// <summary>
        /// 电子账表实体类型与成本核算实体类型结果反射缓存
        /// </summary>
        static Dictionary<Type, EntityPropertyType> BalanceEntityTypeDic = new Dictionary<Type, EntityPropertyType>();

        /// <summary>
        /// Private, so instances are created only in InitalEntityType; FieldAttributes starts empty
        /// and is filled there.
        /// </summary>
        private EntityPropertyType(string acctgTableName, string stockTableName)
        {
            this.EntityAcctgTableName = acctgTableName;
            this.EntityStockTableName = stockTableName;
            this.FieldAttributes = new Dictionary<PropertyInfo, BalanceFieldAttribute>();
        }
        /// <summary>
        /// 初始化实体类型
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        private static EntityPropertyType InitalEntityType(Type entityType)
        {
            // With inherit set to false, only attributes declared on the type itself count;
            // First() throws InvalidOperationException when there are none.
            var balanceEntity = entityType.GetCustomAttributes(typeof(BalanceEntityAttribute), false);
            BalanceEntityAttribute attribute = balanceEntity.First() as BalanceEntityAttribute;
            EntityPropertyType entityPropertyType = new EntityPropertyType(attribute.AcctgTableName, attribute.StockTableName);
            // GetProperties returns public properties, including inherited ones; a property
            // without BalanceFieldAttribute is left out of FieldAttributes.
            PropertyInfo[] properties = entityType.GetProperties();
            foreach (var prop in properties)
            {
                var propAttribute = prop.GetCustomAttributes(typeof(BalanceFieldAttribute), false);
                if (!ListUtils.IsEmpty(propAttribute))
                {
                    // If a property carries more than one BalanceFieldAttribute, only the first is
                    // kept.
                    var fieldAttribute = propAttribute.First() as BalanceFieldAttribute;
                    entityPropertyType.FieldAttributes.Add(prop, fieldAttribute);
                }
            }
            return entityPropertyType;
        }

        /// <summary>
        /// 获取实体类型属性
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public static EntityPropertyType GetEntityProperty(Type objectType)
        {
            EntityPropertyType entityPropertyType;
            // Returns the instance built on the first call for this type; entries are never
            // removed from the cache.
            if (BalanceEntityTypeDic.TryGetValue(objectType, out entityPropertyType))
            {
                return entityPropertyType;
            }
            else
            {
                entityPropertyType = InitalEntityType(objectType);
                // The type is added only after InitalEntityType succeeds, so a type that throws is
                // attempted again on the next call.
                BalanceEntityTypeDic.Add(objectType, entityPropertyType);
                return entityPropertyType;
            }
        }
        /// <summary>
        /// 电子账表表名
        /// </summary>
        public string EntityAcctgTableName { get; private set; }
        /// <summary>
        /// 仓库表名
        /// </summary>
        public string EntityStockTableName { get; private set; }

        /// <summary>
        /// 电子账表字段属性
        /// </summary>
        public Dictionary<PropertyInfo, BalanceFieldAttribute> FieldAttributes { get; private set; }
    }
}
