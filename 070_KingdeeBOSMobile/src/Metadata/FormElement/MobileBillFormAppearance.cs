using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.BarElement;

namespace Kingdee.BOS.Mobile.Metadata.FormElement
{
	/// <summary>
	/// 移动端表单外观元数据
	/// </summary>
	[Serializable]
	public class MobileBillFormAppearance : FormAppearance
	{
		public MobileBillFormAppearance() : this("") { }
		public MobileBillFormAppearance(string key)
			: base(key)
		{
			// Every new instance starts with ShowFloatBar and PagePullRefreshEvent false. This
			// matches the DefaultValue on PagePullRefreshEvent.
			ElementType = 1400;
			ShowFloatBar = false;
			PagePullRefreshEvent = false;
		}
		/// <summary>
		/// 业务类型
		/// </summary>
		[DefaultValue(1400)]
		[SimpleProperty]
		public override int ElementType { get { return base.ElementType; } set { base.ElementType = value; } }

		/// <summary>
		/// 背景图
		/// </summary>
		[DefaultValue("")]
		[SimpleProperty]
		public string BackGroundImage { get; set; }

		/// <summary>
		/// 背景颜色
		/// </summary>
		[SimpleProperty]
		[DefaultValue("")]
		public string BackColor { get; set; }

		/// <summary>
		/// 顶栏菜单图
		/// </summary>
		[SimpleProperty]
		[DefaultValue("")]
		public string TopMenuImage { get; set; }

		/// <summary>
		/// 顶栏菜单背景色
		/// </summary>
		[DefaultValue("")]
		[SimpleProperty]
		public string TopMenuColor { get; set; }

		/// <summary>
		/// 适配方式：0宽度优先 1高度优先
		/// </summary>
		[DefaultValue("0")]
		[SimpleProperty]
		public string ResolutionType { get; set; }

		/// <summary>
		/// 侧滑菜单
		/// </summary>
		[ComplexProperty]
		public BarDataManager SlideMenu { get; set; }

		/// <summary>
		/// 顶栏菜单
		/// </summary>
		[ComplexProperty]
		public BarDataManager TopMenu { get; set; }

		/// <summary>
		/// 列表视图的顶栏菜单
		/// </summary>
		[ComplexProperty]
		public BarDataManager ListTopMenu { get; set; }

		/// <summary>
		/// 长按菜单
		/// </summary>
		[ComplexProperty]
		public BarDataManager LongClickMenu { get; set; }

		/// <summary>
		/// 默认按钮
		/// </summary>
		[SimpleProperty]
		public string AcceptButton { get; set; }

		/// <summary>
		/// 是否显示悬浮框
		/// </summary>
		[SimpleProperty]
		public bool ShowFloatBar { get; set; }

		/// <summary>
		/// 是否自定义屏幕尺寸
		/// </summary>
		[SimpleProperty]
		public bool CustomScreenRatio { get; set; }

		/// <summary>
		/// 屏幕适配方式：0宽度优先 1高度优先 2按照当前屏幕 3自定义屏幕尺寸
		/// </summary>
		private int _layoutType;
		/// <summary>
		/// The getter treats 0 as unset. It replaces 0 with 3 when CustomScreenRatio is on,
		/// otherwise with 2, so a stored 0 is never returned. For any other value it sets
		/// CustomScreenRatio to whether the value is 3. Reading therefore writes both fields. For
		/// example, _layoutType 0 with CustomScreenRatio true reads as 3 and stays 3.
		/// </summary>
		[SimpleProperty]
		public int LayoutType
		{
			get
			{
				if (_layoutType == 0)
				{
					if (CustomScreenRatio)
						_layoutType = 3;
					else
						_layoutType = 2;
				}
				else
					CustomScreenRatio = _layoutType == 3;

				return _layoutType;
			}
			set
			{
				// Stored as given. CustomScreenRatio is only brought in line on the next read.
				_layoutType = value;
			}
		}

		/// <summary>
		/// 列表于详情页是否支持下拉刷新
		/// </summary>
		[SimpleProperty]
		[DefaultValue(false)]
		public bool PagePullRefreshEvent { get; set; }
	}
}
