/*
 * Extends the shared appearance metadata with control styling and turns it into what the client
 * consumes. CreateControl writes a JSON description with id, position, size and style, and leaves
 * out optional values that sit at their defaults or are empty. GetBindState and GetBindStateCore
 * produce the disabled and visible state that AllowInput later reads back. Per-status visibility
 * and locking come from the Visible and Locked bit masks: view, new and edit each test one Visible
 * bit, new and edit test one Locked bit, and view is always locked. LockedExt mirrors the
 * VisibleExt flag-string scheme of the base class.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Enums;
using static Kingdee.BOS.Core.Enums.BOSEnums;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class ControlAppearance : Appearance
	{
		//对齐方式
		public const int TEXTALIGN_DEFAULT = 0, TEXTALIGN_LEFT = 1, TEXTALIGN_CENTER = 3, TEXTALIGN_RIGHT = 2;

        /// <summary>
        /// Holds null rather than an empty string; see the Container setter.
        /// </summary>
        private string _container;

        /// <summary>
        /// Backing field for LockedExt; the getter turns null back into an empty string.
        /// </summary>
        private string lockedExt = "";
		//校验不通过规则：不满足锁定条件，即被锁定，在新建、编辑和查看时均不可用
		public const int LOCK_NEW = 0x01 << 0, LOCK_EDIT = 0x01 << 1, LOCK_AUTIDING = 0x01 << 2, LOCK_FILTERSHOWHIDE = 0x01 << 3;
		#region 前端绑定到控件的状态上的属性
		/// <summary>
		/// 控制是否可输入和是否可用
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		public static bool AllowInput(JSONObject state)
		{
			// A missing visible key counts as visible, but a missing disabled key counts as
			// disabled, so an empty state object never allows input. Example: {visible:true,
			// disabled:false} gives true; {visible:true} alone gives false. Both values must be
			// boxed bools for the casts.
			object val = null;
			bool visible = true;
			if (state.TryGetValue(FS_VISIBLE, out val))
				visible = (bool)val;
			// 不可见, 则不可编辑
			if (!visible)
				return false;

			bool disabled = true;
			if (state.TryGetValue(FS_DISABLED, out val))
				disabled = (bool)val;
			return visible && !disabled;
		}

		/// <summary>
		/// Key names shared by CreateControl, GetBindStateCore and AllowInput for the client-side
		/// state object.
		/// </summary>
		internal const string FS_DISABLED = "disabled",//前端状态，指示可用性
			FS_VISIBLE = "visible",//前端状态，指示可见性
			FS_PRECISION = "decimalPrecision",//前端状态，指示可精度
			FS_NUMFMTINFO = "NumFmtInfo";//前端状态，指示数字格式化信息
		#endregion

		#region 所有子类通用的属性定义
		#region 序列化参数

		/// <summary>
		/// 锁定性默认值
		/// </summary>
		public const int DfLocked = 0x0;

        #endregion
        /// <summary>
        /// Runs the base default chain, so layout defaults are seeded, but DefaultTextAlign stays
        /// TEXTALIGN_DEFAULT rather than the TEXTALIGN_LEFT that the keyed constructor sets.
        /// </summary>
        public ControlAppearance()
        {
            this.InitialValue();
        }

        public ControlAppearance(string key) : base(key)
		{
			this.DefaultTextAlign = TEXTALIGN_LEFT;
			this.InitialValue();
		}

        /// <summary>
        /// AutoHeight, EntityKey and MobileAutoHeight are set to the values their DefaultValue
        /// attributes declare; Dock starts at 0.
        /// </summary>
        private void InitialValue()
        {
            this.Dock = 0;
            this.AutoHeight = true;
            this.EntityKey = BILL_HEAD;
            this.MobileAutoHeight = false;
        }

		/// <summary>
		/// 控件样式
		/// </summary>
		[SimpleProperty]
		public virtual int Style { get; set; }

		/// <summary>
		/// 文本对齐方式
		/// </summary>
		[SimpleProperty]
		public int TextAlign { get; set; }

		/// <summary>
		/// 标题对齐方式
		/// </summary>
		[SimpleProperty]
		public int TitleAlign { get; set; }

		/// <summary>
		/// 提示
		/// </summary>
		public string ToolTip { get; set; }

		/// <summary>
		/// 默认文本对齐方式
		/// </summary>
		public int DefaultTextAlign { get; protected set;}

		/// <summary>
		/// 是否显示标题
		/// </summary>
		[SimpleProperty]
		public int ShowTitle { get; set; }

		/// <summary>
		/// 是否显示菜单
		/// </summary>
		[SimpleProperty]
		public int ShowMenu { get; set; }

		/// <summary>
		/// 停靠方式
		/// </summary>
		[SimpleProperty]
		public virtual int Dock { get; set; }

		/// <summary>
		/// 判断是否显示标题
		/// </summary>
		public bool isShowTitle()
		{
			// Any nonzero ShowTitle counts as shown; isShowMenu treats ShowMenu the same way.
			return this.ShowTitle != 0;
		}

		/// <summary>
		/// 是否横向滚动条
		/// </summary>
		[SimpleProperty]
		public int Hscroll { get; set; }

		/// <summary>
		/// 是否纵向滚动条
		/// </summary>
		[SimpleProperty]
		public int Vscroll { get; set; }

		/// <summary>
		/// 边界距离
		/// </summary>
		[SimpleProperty]
		public virtual string Margin { get; set; }

		/// <summary>
		/// 内部边界
		/// </summary>
		[SimpleProperty]
		public string Padding { get; set; }

		[SimpleProperty]
		public string BorderWidth { get; set; }

		[SimpleProperty]
		public string BorderColor { get; set; }

		[SimpleProperty]
		public string BackColor { get; set; }

		[SimpleProperty]
		public string TextColor { get; set; }

		/// <summary>
		/// 判断该菜单是否可显示。
		/// </summary>
		public bool isShowMenu()
		{
			return this.ShowMenu != 0;
		}

		/// <summary>
		/// 控件数据源主键（字段）
		/// </summary>
		[DefaultValue(BILL_HEAD)]
		[SimpleProperty]
		public string EntityKey { get; set; }

		/// <summary>
		/// 控件关联模型
		/// </summary>
		[SimpleProperty]
        public virtual string ControlKey { get; set; }
		/// <summary>
		/// 确定是否要序列化 ControlKey 属性。
		/// ControlKey不为空或空格时序列化
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeControlKey()
		{
            return !StringUtils.IsEmpty(this.ControlKey);
        }

		[DefaultValue(null)]
		[SimpleProperty]
		public string Container
		{
			get { return _container; }
			set
			{
				// An empty string is stored as null so the value matches DefaultValue(null);
				// afterwards a blank container and no container look the same.
				if (value == string.Empty)
				{
					value = null;
				}
				_container = value;
			}
		}

		/// <summary>
		/// 控件ZOrder顺序
		/// </summary>
		[SimpleProperty]
		public int ZOrderIndex { get; set; }

		/// <summary>
		/// 控件的Tab顺序
		/// </summary>
		[SimpleProperty]
		public int Tabindex { get; set; }

		/// <summary>
		/// 字体
		/// </summary>
		[SimpleProperty]
		public string Font { get; set; }

		/// <summary>
		/// 手机端是否换行显示
		/// </summary>
		[SimpleProperty]
		public virtual bool LineWrap { get; set; }

		/// <summary>
		/// 可否扩展高度
		/// </summary>
		[DefaultValue(true)]
		[SimpleProperty]
		public virtual bool AutoHeight { get; set; }
		/// <summary>
		/// 扩展类控件是否允许在手机端向下自动扩展
		/// </summary>
		[DefaultValue(false)]
		[SimpleProperty]
		public bool MobileAutoHeight { get; set; }

		/// <summary>
		/// 创建控件json对象（ct）
		/// </summary>
		public virtual JSONObject CreateControl()
		{
			// The id is the key upper-cased with invariant culture, so keys that differ only in
			// case produce the same id.
			var ctlJson = new JSONObject();
			// ID
			ctlJson.Put("id", Key.ToUpperInvariant());
			// 此判断不能去掉，因为当此控件作为容器，会添加子控件，此时如果此控件停靠，则会布局不正确。
			if (this.Dock != 5)
			{
				// x
				ctlJson.Put("x", (int)Left);
				// y
				ctlJson.Put("y", (int)Top);
				// width
				ctlJson.Put("width", (int)Width);
				// height
				ctlJson.Put("height", (int)Height);
			}
			// zindex 容器中的兄弟控件布局顺序
			ctlJson.Put("zindex", ZOrderIndex);
			// dock 停靠方式
			ctlJson.Put("dock", Dock);
			// Style, scroll and lineWrap are always written. Most entries below are written only
			// when they differ from their defaults or are non-empty, which keeps the JSON short.
			ctlJson.Put("style", Style);
			ctlJson.Put("hscroll", Hscroll);
			ctlJson.Put("vscroll", Vscroll);
			ctlJson.Put("lineWrap", LineWrap);
            // autoheight is written only when false, since true is the default; mobileAutoHeight
            // only when true, since false is its default.
            if (!this.AutoHeight)
                ctlJson.Put("autoheight", AutoHeight);

            if (this.MobileAutoHeight)
                ctlJson.Put("mobileAutoHeight", MobileAutoHeight);

            // 初始化时不可见，则输出隐藏状态
            if (!this.IsInitialLoadVisible())
				ctlJson.Put(FS_VISIBLE, false);			
			// A whitespace-only font is dropped; the border, color, margin and padding entries are
			// skipped when StringUtils.IsEmpty reports them empty.
			if (!string.IsNullOrWhiteSpace(this.Font))
				ctlJson.Put("font", this.Font);

            if (!StringUtils.IsEmpty(this.BorderWidth)){ 
                ctlJson.Put("borderwidth", this.BorderWidth);            
            }            
            if (!StringUtils.IsEmpty(this.BorderColor))
            {
                ctlJson.Put("bordercolor", this.BorderColor);
            }
            // TextColor and BackColor go out under the names forecolor and backcolor.
            if (!StringUtils.IsEmpty(this.TextColor))
            {
                ctlJson.Put("forecolor", this.TextColor);
            }
            if (!StringUtils.IsEmpty(this.BackColor))
            {
                ctlJson.Put("backcolor", this.BackColor);
            }
            if (!StringUtils.IsEmpty(this.Margin))
            {
                ctlJson.Put("margin", this.Margin);
            }
            if (!StringUtils.IsEmpty(this.Padding))
            {
                ctlJson.Put("padding", this.Padding);
            }
            return ctlJson;
		}

		/// <summary>
		/// 创建控件json对象（ct）
		/// </summary>
		/// <param name="design">是否为设计器创建</param>
		/// <returns></returns>
		public virtual JSONObject CreateControl(bool design)
		{
			// Design stays set on the instance after this call, so later parameterless
			// CreateControl and IsInitialLoadVisible calls keep seeing it.
			Design = design;
			return this.CreateControl();
		}

		/// <summary>
		/// 业务服务类型
		/// </summary>
		public override int BusinessServiceType {
			get { return 3; }
		}

		/// <summary>
		/// 获取控件的绑定数据，默认返回空对象，子类可覆盖此方法。
		/// </summary>
		/// <param name="arg">此方法的参数集合</param>
		/// <returns></returns>
		public virtual JSONObject GetBindValue(ControlBindValueArgs arg)
		{
			// Returns a new empty object on each call; overrides supply the bound data.
			return new JSONObject();
		}

		/// <summary>
		/// 获取此控件相关的前端状态值，控件在单据中不可见时返回空对象。
		/// </summary>
		/// <param name="view">当前表单视图</param>
		/// <returns></returns>
		public JSONObject GetBindState(IDynamicFormView view)
		{
			// Only the VIS_BILL bit is tested here. A control hidden in the bill sends an empty
			// object, which AllowInput reads as disabled.
			if (this.IsBillVisible())
				return GetBindStateCore(view);
			else
				// 直接返回，不包含任何属性，可省有些数据传输量
				return new JSONObject();
		}

		/// <summary>
		/// 根据样式管理器获取控件的可用性和可见性状态
		/// </summary>
		/// <param name="view">当前表单视图</param>
		/// <returns></returns>
		public virtual JSONObject GetBindStateCore(IDynamicFormView view)
		{
			// A null view, or a view without a style manager, yields enabled and visible.
			// Otherwise GetEnabled is inverted into disabled and GetVisible is copied into
			// visible. Both keys are always written, so AllowInput never falls back to its
			// defaults for this object.
			IStyleManager styleManager = view != null ? view.StyleManager : null;
			var state = new JSONObject();
			if (styleManager != null && !styleManager.GetEnabled(this))
				state.Put(FS_DISABLED, true);
			else
				state.Put(FS_DISABLED, false);

			if (styleManager != null && !styleManager.GetVisible(this))
				state.Put(FS_VISIBLE, false);
			else
				state.Put(FS_VISIBLE, true);
			return state;
		}

		/// <summary>
		/// 以多语言返回控件相关属性，用于导出“翻译出版物”到翻译平台进行翻译
		/// </summary>
		/// <returns></returns>
		public virtual JSONObject GetLanguageValue()
		{
			var json = new JSONObject();
			// Only Caption is exported, under the key text; overrides can add more entries.
			json["text"] = this.Caption.ToString();
			return json;
		}

        /// <summary>
        /// 是否需要绑定数据, 用于区分哪些控件需要绑定数据
        /// </summary>
        /// <param name="operationStatus"></param>
        /// <returns></returns>
        public virtual bool IsNeedBindData(OperationStatus operationStatus)
        {
            // Binding follows per-status visibility, so a control hidden in the current status
            // gets no bound data; statuses other than view, new and edit always bind.
            return this.IsVisible(operationStatus);
        }

		/// <summary>
		/// 是否可见, 根据元数据定义以及打开单据的新建，编辑和查看状态综合判断
		/// </summary>
		public virtual bool IsVisible(OperationStatus operationStatus)
		{
			// VIEW, ADDNEW and EDIT each test one Visible bit: 0x20 (VIS_VIEW), 0x40 (VIS_NEW) and
			// 0x80 (VIS_EDIT); any other status counts as visible. Example: Visible 0xA1 (bill,
			// view, edit) hides the control only in ADDNEW.
			if (operationStatus == OperationStatus.VIEW)
			{
				return this.IsViewVisible();
			}
			else if (operationStatus == OperationStatus.ADDNEW)
			{
				return this.IsNewVisible();
			}
			else if (operationStatus == OperationStatus.EDIT)
			{
				return this.IsEditVisible();
			}
			return true;
		}
		/// <summary>
		/// 是否锁定，根据元数据定义以及打开单据的新建，编辑和查看状态综合判断
		/// </summary>
		public virtual bool IsLocked(OperationStatus operationStatus)
		{
			// A set Locked bit means locked: 0x1 (LOCK_NEW) in ADDNEW and 0x2 (LOCK_EDIT) in EDIT.
			// VIEW is always locked, and other statuses never are. Example: Locked 0x2 leaves new
			// documents editable but locks the control while editing; DfLocked, 0, locks in
			// neither.
			if (operationStatus == OperationStatus.ADDNEW)
			{
				return this.IsNewLock();
			}
			else
			{
				if (operationStatus == OperationStatus.EDIT)
				{
					return this.IsEditLock();
				}
				// 查看状态总不允许编辑
				else if (operationStatus == OperationStatus.VIEW)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 是否控件在单据中可见
		/// </summary>
		public virtual bool IsBillVisible()
		{
			// 0x1 is the VIS_BILL bit.
			return (this.Visible & 0x1) == 0x1;
		}
		/// <summary>
		/// 判断控件可视性是否适应单据的查看状态
		/// </summary>
		private bool IsViewVisible()
		{
			return (this.Visible & 0x20) == 0x20;
		}
		/// <summary>
		/// 判断控件可视性是否适应单据的编辑状态
		/// </summary>
		private bool IsEditVisible()
		{
			return (this.Visible & 0x80) == 0x80;
		}
		/// <summary>
		/// 判断控件可视性是否适应单据的新建状态
		/// </summary>
		/// <returns></returns>
		private bool IsNewVisible()
		{
			return (this.Visible & 0x40) == 0x40;
		}
		/// <summary>
		/// 判断控件可用性是否适应单据的新建状态
		/// </summary>
		private bool IsNewLock()
		{
			return (this.Locked & 0x1) == 0x1;
		}
		/// <summary>
		/// 判断控件可用性是否适应单据的编辑状态
		/// </summary>
		private bool IsEditLock()
		{
			return (this.Locked & 0x2) == 0x2;
		}


		/// <summary>
		/// 锁定权限的特征值，用来控制控件锁定状态下，某些功能需要处于可用状态
		/// </summary>
		[DefaultValue("")]
		[SimpleProperty]
		public virtual string LockedExt
		{
			get
			{
				// Null becomes an empty string, so the flag helpers below can read Length without
				// a null check.
				if (this.lockedExt == null)
					this.lockedExt = "";

				return this.lockedExt;
			}
			set
			{
				this.lockedExt = value;
			}
		}

		/// <summary>
		/// 获取特征值
		/// </summary>
		/// <param name="locked"></param>
		/// <returns></returns>
		public bool GetLockedExtValue(Enu_LockedExtIndex locked)
		{
			// Same rules as GetVisibleExtValue: an empty string or an out-of-range index reads as
			// true, and only a stored '0' gives false.
			int position = (int)locked;
			if(StringUtils.IsEmpty(this.LockedExt))
				return true;
			char[] visibleChars = this.LockedExt.ToCharArray();
			return position >= visibleChars.Length || position < 0 || visibleChars[position] == '1';
		}

		/// <summary>
		/// 设置特征值
		/// </summary>
		/// <param name="locked"></param>
		/// <param name="value"></param>
		public void SetLockedExtValue(Enu_LockedExtIndex locked, bool value)
		{
			// Pads with '1' up to the index before writing. Example: LockedExt "0" with index 2
			// and false becomes "011", then "010".
			int position = (int)locked;

			//补齐特征字符串
			if (this.LockedExt.Length < position + 1)
			{
				for (int i = this.LockedExt.Length; i <= position; i++)
					this.LockedExt += '1';
			}
			char[] visibleChar = this.LockedExt.ToCharArray();
			visibleChar[position] = (value ? '1' : '0');
			this.LockedExt = string.Join("", visibleChar);
		}

		/// <summary>
		/// 判断锁定权限的特征值是否设置过
		/// </summary>
		/// <param name="locked"></param>
		/// <returns></returns>
		public bool IsSetLockedExtValue(Enu_LockedExtIndex locked)
		{
			// True only when the index lies inside the stored string, whatever character is there;
			// this lets callers tell a stored '1' from the implicit default.
			int position = (int)locked;
			if (StringUtils.IsEmpty(this.LockedExt))
				return false;
			char[] lockedChars = this.LockedExt.ToCharArray();
			if (position < lockedChars.Length && position >= 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion
	}
}
