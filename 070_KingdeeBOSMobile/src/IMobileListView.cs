/*
 * Mobile list view contract: beyond the desktop list and form views it carries writable slots for
 * the mobile bill's business info, its source bill's business info and the mobile bill layout,
 * plus a way to close the pop-up layer.
 */
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Mobile
{
	/// <summary>
	/// 单据列表界面接口定义
	/// </summary>
	public interface IMobileListView : IListView, IDynamicFormView
	{
		/// <summary>
		/// 业务对象数据属性
		/// </summary>
		BusinessInfo MobileBillBusinessInfo { get; set; }

		/// <summary>
		/// 源业务对象数据属性
		/// </summary>
		BusinessInfo SrcBillBusinessInfo { get; set; }

		/// <summary>
		/// 移动单据布局信息属性
		/// </summary>
		LayoutInfo MobileBillLayoutInfo { get; set; }

		/// <summary>
		/// Read-only and typed as the mobile list open parameter, so callers reach its metadata,
		/// offset style and layer options without a cast.
		/// </summary>
		MobileListOpenParameter OpenParameter { get; }

		/// <summary>
		/// 关闭弹出层
		/// </summary>
		void CloseLayer();
	}
}
