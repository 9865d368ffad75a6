using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Util
{
	/// <summary>
	/// 根据数据行构造的简易DymamicObjectView, 暂应用于ComboBox的数据行构造只有Id的View, 需要Context中没有View时进行的构造View的场合
	/// 可以继承做其他动态对象的彷造View使用
	/// </summary>
	[Serializable]
    public class IdView : DynamicObjectView4Model
    {
		/// <summary>
		/// Every IdView shares this one type, so the "Id" property is registered once, when the
		/// class is first loaded.
		/// </summary>
		public static readonly DynamicObjectType IdViewType = new DynamicObjectType("IdView");

		/// <summary>
		/// Id
		/// </summary>
		public static readonly DynamicProperty IdProperty = IdViewType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FId" });

		/// <summary>
		/// 根据传入的数据包和Model构造
		/// </summary>
		/// <param name="obj">数据包</param>
		public IdView(DynamicObject obj) : base(obj) { }

		/// <summary>
		/// 根据传入的数据包DynamicObjectNull和Model构造
		/// </summary>
		/// <param name="model">数据包</param>
		/// <param name="dataEntity">数据包</param>
		public IdView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }

		/// <summary>
		/// 单据头FId
		/// </summary>
		public Int64 Id
		{
			// The cast to Int64 unboxes whatever the property holds, so the stored value must be a
			// boxed long and not another numeric type.
			get { return (Int64)IdProperty.GetValue(DataEntity); }
			set { IdProperty.SetValue(DataEntity, value); }
		}
	}
}
