/*
 * Base for calendar tree node views that wrap a DynamicObject and read and write its fields
 * through properties registered once on a shared dynamic type named tempObject. The static
 * DynamicObjectType is declared before the property registrations because static initializers run
 * in textual order and every registration uses it. Apart from the Parent link, a view keeps all
 * its data in DataEntity, so a change made through a view changes the wrapped object. Subclasses
 * name their node type and parent node type and build a tree node. GetCacheKey combines the node
 * type and Id into a lookup key.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using System;
using static IxbeNo.Core.MFG.ENG.ParamOption.DiffCalendarOption;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.ENG.Calendar
{
    [Serializable]
    public abstract class AbstractBaseDataView
    {
        /// <summary>
        /// 动态对象类型
        /// </summary>
        public static DynamicObjectType DynamicObjectType
            = new DynamicObjectType("tempObject");

        #region inner

        /// <summary>
        /// Id属性
        /// </summary>
        private static DynamicProperty IdProperty = DynamicObjectType.RegisterSimpleProperty("Id", typeof(long), 0);

        /// <summary>
        /// 父节点的Id属性
        /// </summary>
        private static DynamicProperty ParentIdProperty
            = DynamicObjectType.RegisterSimpleProperty("ParentId", typeof(long), 0);

        /// <summary>
        /// 编号属性
        /// </summary>
        private static DynamicProperty NumberProperty
            = DynamicObjectType.RegisterSimpleProperty("Number", typeof(string), string.Empty);

        /// <summary>
        /// 名称属性
        /// </summary>
        private static DynamicProperty NameProperty
            = DynamicObjectType.RegisterSimpleProperty("Name", typeof(string), string.Empty);

        /// <summary>
        /// 入账日历的属性
        /// </summary>
        private static DynamicProperty CalIdProperty
            = DynamicObjectType.RegisterSimpleProperty("CalId", typeof(long), 0);

        /// <summary>
        /// 工作中心下的资源数量属性
        /// </summary>
        private static DynamicProperty ResCountProperty
            = DynamicObjectType.RegisterSimpleProperty("ResCount", typeof(long), 0);

        /// <summary>
        /// 资源的FormId属性
        /// </summary>
        private static DynamicProperty FormIdProperty
            = DynamicObjectType.RegisterSimpleProperty("FormId", typeof(string), string.Empty);

        #endregion

        /// <summary>
        /// Every property below reads and writes the object passed here.
        /// </summary>
        public AbstractBaseDataView(DynamicObject dataEntity)
        {
            this.DataEntity = dataEntity;
        }

        /// <summary>
        /// 对应的源DynamicObject
        /// </summary>
        public DynamicObject DataEntity { get; private set; }

        /// <summary>
        /// 父节点对象信息
        /// </summary>
        public AbstractBaseDataView Parent { get; set; }

        /// <summary>
        /// Id属性
        /// </summary>
        public long Id
        {
            // Id is part of GetCacheKey and of the tree node ids that subclasses build, so
            // changing it changes both.
            get { return IdProperty.GetValue<long>(this.DataEntity); }
            set { IdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// FormId属性
        /// </summary>
        public string FormId
        {
            get { return FormIdProperty.GetValue<string>(this.DataEntity); }
            set { FormIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 编号属性
        /// </summary>
        public string Number
        {
            get { return NumberProperty.GetValue<string>(this.DataEntity); }
            set { NumberProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 名称属性
        /// </summary>
        public string Name
        {
            get { return NameProperty.GetValue<string>(this.DataEntity); }
            set { NameProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 入账日历属性
        /// </summary>
        public long CalId
        {
            get { return CalIdProperty.GetValue<long>(this.DataEntity); }
            set { CalIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 父节点类型
        /// </summary>
        public abstract Enu_CalendarOwnerLayerType ParentNodeType { get; }

        /// <summary>
        /// 当前节点类型
        /// </summary>
        public abstract Enu_CalendarOwnerLayerType NodeType { get; }

        /// <summary>
        /// Each subclass builds the tree node for its view; EquipmentData reads Parent.Id here, so
        /// Parent must be set before the call.
        /// </summary>
        internal abstract TreeNode ToTreeNodeObject();

        internal string GetCacheKey()
        {
            // Example: if NodeType cast to int were 5 and Id were 1001, the key is "5_1001"; the
            // type part keeps views of different node types that share an Id apart.
            return string.Format("{0}_{1}", (int)this.NodeType, this.Id);
        }
    }
}
