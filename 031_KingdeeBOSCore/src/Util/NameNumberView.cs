/*
 * Defines two display entities layered over a dynamic data package: the first adds a string code
 * to the inherited name view, and the second adds a long master ID on top of that. Each class
 * builds its DynamicObjectType once in a static constructor, deriving it from the parent's type so
 * the inherited properties carry over. Each then registers one extra simple property, and an
 * instance accessor reads and writes that property on the wrapped data entity.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    ///     基础资料控件显示的实体，主要用于在控件中显示名称-编码
    /// </summary>
    [Serializable]
    public class NameNumberView : NameView
    {
        /// <summary>
        ///     实体类型
        /// </summary>
        public static readonly DynamicObjectType NameNumberViewType;

        static NameNumberView()
        {
            // Deriving from NameViewType gives this type the name view's properties as well as its
            // own.
            NameNumberViewType = new DynamicObjectType("NameNumberView", NameViewType);
            DynamicObjectType objType = NameNumberViewType;
            // The property is named Number on the entity and is mapped by alias to FNumber.
            NumberProperty = objType.RegisterSimpleProperty("Number", typeof(string), null, false, new SimplePropertyAttribute {Alias = "FNumber"});
        }

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="obj">数据实体</param>
        public NameNumberView(DynamicObject obj) : base(obj) { }

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="model">表单模型</param>
        /// <param name="dataEntity">数据实体</param>
        public NameNumberView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }

        /// <summary>
        ///     编码
        /// </summary>
        public string Number
        {
            // Reads and writes go through the registered property on the wrapped entity; this
            // object keeps no copy of the value.
            get => (string)NumberProperty.GetValue(DataEntity);
            set => NumberProperty.SetValue(DataEntity, value);
        }

        /// <summary>
        ///     编码字段属性
        /// </summary>
        public static readonly DynamicProperty NumberProperty;
    }


    /// <summary>
    ///     基础资料控件显示的实体,主要用于在控件中显示名称-编码-主键
    /// </summary>
    [Serializable]
    public class NameNumberMasterIdView : NameNumberView
    {
        /// <summary>
        ///     实体类型
        /// </summary>
        public static readonly DynamicObjectType NameNumberMasterIdViewType;

        /// <summary>
        ///     主键字段属性
        /// </summary>
        public static readonly DynamicProperty msterIDProperty;

        static NameNumberMasterIdView()
        {
            // Built on NameNumberViewType, so the chain runs name, then number, then master ID.
            NameNumberMasterIdViewType = new DynamicObjectType("NameNumberMasterIdView", NameNumberViewType);
            DynamicObjectType objType = NameNumberMasterIdViewType;
            msterIDProperty = objType.RegisterSimpleProperty("msterID", typeof(long), null, false, new SimplePropertyAttribute {Alias = "FMASTERID"});
        }

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="obj">数据实体</param>
        public NameNumberMasterIdView(DynamicObject obj) : base(obj) { }

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="model">表单模型</param>
        /// <param name="dataEntity">数据实体</param>
        public NameNumberMasterIdView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }

        /// <summary>
        ///     主键
        /// </summary>
        public long MsterID
        {
            // The stored object is unboxed directly to long, so it must hold a long value.
            get => (long)msterIDProperty.GetValue(DataEntity);
            set => msterIDProperty.SetValue(DataEntity, value);
        }
    }
}
