/*
 * Describes one parent-child link between two BOSTable entries and moves data along it. The child
 * entity's dynamic property is cached at construction. GetItems reads that collection property off
 * a parent data object, and GetParent follows the object's Parent link. BOSDynamicRow walks chains
 * of these relations upward with GetParent or downward with GetItems, and BOSRule collects them
 * into a rule's dependency relations.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 表示已建立的父子表的包含关系，其中父表与子表之间使用集合类型的导航属性进行导航。此类不能被继承。
    /// </summary>
    [Serializable]
    public sealed class BOSRelation : Relation<BOSTable, BOSField, BOSRelation, BOSRule>
    {
        /// <summary>
        /// 使用业务实体元数据和父子实体索引，初始化一个包含导航属性的已建立的父子表关系的新实例。
        /// </summary>
        /// <param name="businessInfo">业务实体元数据。</param>
        /// <param name="parentTable">父表定义。</param>
        /// <param name="childTable">子表定义。</param>
        public BOSRelation(BusinessInfo businessInfo, BOSTable parentTable, BOSTable childTable)
        {
            _businessInfo = businessInfo;
            _parentTable = parentTable;
            _childTable = childTable;
            // The child entity's own property is its collection slot on the parent object, which
            // is why GetItems reads it from the parent row.
            _colProperty = _childTable.Entity.DynamicProperty;
            _parentType = _parentTable.Entity.DynamicObjectType;
        }

        /// <summary>
        /// 获取父表。
        /// </summary>
        public override BOSTable ParentTable
        {
            get
            {
                return _parentTable;
            }
        }

        /// <summary>
        /// 获取子表。
        /// </summary>
        public override BOSTable ChildTable
        {
            get
            {
                return _childTable;
            }
        }

        /// <summary>
        /// 获取依赖实体包含的所有子项数据实体的集合。
        /// </summary>
        /// <param name="dataEntity">依赖实体。</param>
        /// <returns>依赖实体包含的所有子项数据实体的集合。</returns>
        public override IEnumerable<object> GetItems(object dataEntity)
        {
            // The argument must be a DynamicObject of the parent table. The stored collection is
            // cast to IEnumerable<object>.
            return (IEnumerable<object>)this._colProperty.GetValueFast((DynamicObject)dataEntity);
        }

        /// <summary>
        /// 获取当前子项数据实体的依赖实体。
        /// </summary>
        /// <param name="dataEntity">当前实体。</param>
        /// <returns>依赖实体。</returns>
        public override object GetParent(object dataEntity)
        {
            // The parent comes from the data object's own Parent link, not from the relation's
            // tables. dataEntity must be a DynamicObject.
            return ((DynamicObject)dataEntity).Parent;
        }

        #region 私有变量
        /// <summary>
        /// 组织业务实体的元素。
        /// </summary>
        private BusinessInfo _businessInfo;

        /// <summary>
        /// 子表。
        /// </summary>
        private BOSTable _childTable;
        /// <summary>
        /// 子表的集合属性。
        /// </summary>
        private DynamicProperty _colProperty;
        /// <summary>
        /// 父表类型。
        /// </summary>
        private DynamicObjectType _parentType;
        /// <summary>
        /// 父表。
        /// </summary>
        private BOSTable _parentTable;
        #endregion
    }
}
