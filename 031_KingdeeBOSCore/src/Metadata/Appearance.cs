/*
 * Holds the layout, caption and visibility metadata that form elements share, and checks it in the
 * designer. Position and size are locale-keyed string values. The constructor seeds them with the
 * same defaults that the ShouldSerialize and GetDefaultValue helpers use, so a new element starts
 * at its defaults. Visibility combines the Visible bit mask with VisibleExt, a string of '0' and
 * '1' characters indexed by Enu_VisibleExtIndex. The list and organization queries prefer a stored
 * character and otherwise fall back to the VIS_DEFAULT bit. Check runs the base checks, then
 * appends caption and size warnings, each tagged through SetCheckResultSource so the row names the
 * element by its caption or its key.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Designer;

using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using static Kingdee.BOS.Core.Enums.BOSEnums;

namespace Kingdee.BOS.Core.Metadata
{
	[Serializable]
	public class Appearance : AbstractElement
	{
		/// <summary>
		/// Visible is a bit mask built from the VIS_ flags below. DfVisible is int.MaxValue, so
		/// every flag bit is set and a new element counts as visible for bill, list, view, new,
		/// edit and every other flag, VIS_DEFAULT included.
		/// </summary>
		public const int DfVisible = 2147483647;
		public const int VIS_BILL = 1;
		public const int VIS_LIST = 2;
		public const int VIS_NOVIS_DESIGN = 4;
		public const int VIS_ONLYDESIGNPOPERTY = 8;
		public const int VIS_AUTIDING = 16;
		public const int VIS_VIEW = 32;
		public const int VIS_NEW = 64;
		public const int VIS_EDIT = 128;
		public const int VIS_FILTER = 256;
		public const int VIS_SORT = 512;
		public const int VIS_DEFAULT = 1024;
		public const int VIS_MOBILEBUSINESS = 2048;
		public const int VIS_PRINT = 4096;
		public const int VIS_QKQUERY = 8192;
		public const int VIS_EVENT = 16384;
		public const int VIS_LISTLINK = 32768;
		public const int VIS_LISTF8 = 65536;
		public const string FORM_KEY = "_BILL";
		public const string BILL_HEAD = "FBillHead";
		/// <summary>
		/// 标识当前是否处于设计器状态。可以设置提供的一些元数据在设计态表现设计运行态不一样的情况。
		/// </summary>
		public bool Design
		{
			get;set;
		}
		public Appearance() : this("")
		{
		}
		/// <summary>
		/// Starts as an empty LocaleValue rather than null, so a new element never has a null
		/// Caption when the checks or ToString read it.
		/// </summary>
		private LocaleValue _caption = new LocaleValue();

        /// <summary>
        /// Backing field for VisibleExt; the getter turns null back into an empty string, so the
        /// flag helpers can read Length without a null check.
        /// </summary>
        private string visibleExt = "";

        /// <summary>
        /// Locale 2052 is seeded with the same values that GetDefaultValueLeft, Top, Height and
        /// LabelWidth return, so these four start at their defaults; Width stays an empty
        /// LocaleValue.
        /// </summary>
        public Appearance(string key) : base(key)
		{
			this.Visible = DfVisible;
			this.Top = new LocaleValue();
			this.Left = new LocaleValue();
			this.Width = new LocaleValue();
			this.Height = new LocaleValue();
			this.LabelWidth = new LocaleValue();
			this.Height[2052] = "21";
			this.Top[2052] = "0";
			this.Left[2052] = "0";
			this.LabelWidth[2052] = "0";
			this.Design = false;
		}
		/// <summary>
		/// 初始化时可见
		/// </summary>
		public virtual bool IsInitialLoadVisible()
		{
			// Design short-circuits the flag, so in the designer an element loads visible even
			// when InitialLoadVisible is stored as '0'.
			return Design || GetVisibleExtValue(Enu_VisibleExtIndex.InitialLoadVisible);
		}

		/// <summary>
		/// 获取特征值
		/// </summary>
		/// <param name="visible"></param>
		/// <returns></returns>
		public bool GetVisibleExtValue(Enu_VisibleExtIndex visible)
		{
			// An empty string, or an index outside the string, reads as true, so flags that were
			// never stored count as on and only an explicit '0' turns one off. Example: VisibleExt
			// "101" gives false at index 1 and true at index 5.
			int position = (int)visible;
			if (StringUtils.IsEmpty(this.VisibleExt))
				return true;
			char[] visibleChars = this.VisibleExt.ToCharArray();
			return position >= visibleChars.Length || position < 0 || visibleChars[position] == '1';
		}

		/// <summary>
		/// 判断是否设置特征值visisbleExt长度
		/// </summary>
		/// <returns></returns>
		public bool IsSetVisibleExtValue(Enu_VisibleExtIndex visible)
		{
			// Unlike GetVisibleExtValue, this tells a stored character apart from the implicit
			// true: it is true only when the index falls inside the current string, whatever
			// character sits there.
			int position = (int)visible;
			if (StringUtils.IsEmpty(this.VisibleExt))
				return false;
			char[] visibleChars = this.VisibleExt.ToCharArray();
            if(position < visibleChars.Length && position >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
		}


		/// <summary>
		/// 设置特征值
		/// </summary>
		/// <param name="visible"></param>
		/// <param name="value"></param>
		public void SetVisibleExtValue(Enu_VisibleExtIndex visible, bool value)
		{
			// Positions up to the index are padded with '1', so padded flags keep the on meaning
			// that GetVisibleExtValue gave them while absent. Example: VisibleExt "" with index 3
			// and false becomes "1111", then "1110".
			int position = (int)visible;

			//补齐特征字符串
			if (this.VisibleExt.Length < position + 1)
			{
				for (int i = this.VisibleExt.Length; i <= position; i++)
					this.VisibleExt += '1';
			}
			char[] visibleChar = this.VisibleExt.ToCharArray();
			visibleChar[position] = (value ? '1' : '0');
			this.VisibleExt = string.Join("", visibleChar);
		}


		/// <summary>
		/// 可视性是否为默认值
		/// </summary>
		/// <returns></returns>
		public bool IsDefaultVisible()
		{
			// Tests bit 1024; a new element has it set because DfVisible includes it.
			return (this.Visible & VIS_DEFAULT) == VIS_DEFAULT;
		}

		/// <summary>
		/// 是否显示快捷查询区域中的过滤面板
		/// </summary>
		/// <returns></returns>
		public bool IsFQkFilterVisible()
		{
			// True when the flag was never stored or is stored as '1'; only a stored '0' hides the
			// filter panel.
			return !this.IsSetVisibleExtValue(Enu_VisibleExtIndex.IsFQkFilterVisible) || GetVisibleExtValue(Enu_VisibleExtIndex.IsFQkFilterVisible);
		}

		/// <summary>
		/// 序时簿中是否显示查选
		/// </summary>
		public bool IsListSelectVisible()
		{
			// An explicitly stored flag wins; otherwise the VIS_DEFAULT bit of Visible decides.
			// The trace, single-organization and multi-organization queries below follow the same
			// pattern.
			if (IsSetVisibleExtValue(Enu_VisibleExtIndex.FormSelectVisible))
			{
                return GetVisibleExtValue(Enu_VisibleExtIndex.FormSelectVisible);
			}
            else
			{
                return IsDefaultVisible();
			}
		}

		/// <summary>
		/// 序时簿中是否显示上下查
		/// </summary>
		public bool IsListTraceVisible()
		{
			// Same rule as IsListSelectVisible, keyed by UpDownVisible.
			if (IsSetVisibleExtValue(Enu_VisibleExtIndex.UpDownVisible))
			{
                return GetVisibleExtValue(Enu_VisibleExtIndex.UpDownVisible);
			}
            else
			{
                return IsDefaultVisible();
			}
		}

		/// <summary>
		/// 单组织时显示
		/// </summary>
		public bool IsSingleOrgVisible()
		{
			// Same rule, keyed by SingleOrgVisible; MultiVisible below works the same way.
			if (IsSetVisibleExtValue(Enu_VisibleExtIndex.SingleOrgVisible))
			{
                return GetVisibleExtValue(Enu_VisibleExtIndex.SingleOrgVisible);
			}
            else
			{
                return IsDefaultVisible();
			}
		}
		/// <summary>
		/// 多组织时显示
		/// </summary>
		public bool IsMultiOrgVisible()
		{
			if (IsSetVisibleExtValue(Enu_VisibleExtIndex.MultiVisible))
			{
                return GetVisibleExtValue(Enu_VisibleExtIndex.MultiVisible);
			}
            else
			{
                return IsDefaultVisible();
			}
		}

		/// <summary>
		/// 控件左边的坐标
		/// </summary>
        [SimpleProperty]
        public virtual LocaleValue Left { get; set; }
		/// <summary>
		/// 确定是否要序列化 Left 属性。
		/// 等于 0 时不序列化。
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeLeft()
		{
			// Follows the .NET ShouldSerialize naming pattern and is not called in this class; it
			// returns false while Left still equals "0".
			return !CompareLocaleValue(Left, "0");
		}

		/// <summary>
		/// Returns the same "0" under locale 2052 that the constructor seeds and that
		/// ShouldSerializeLeft treats as the default.
		/// </summary>
		private LocaleValue GetDefaultValueLeft()
		{
			return new LocaleValue("0", 2052);
		}

		/// <summary>
		/// 控件上边的坐标
		/// </summary>
        [SimpleProperty]
        public virtual LocaleValue Top { get; set; }
		/// <summary>
		/// 确定是否要序列化 Top 属性。
		/// 等于 0 时不序列化。
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeTop()
		{
			return !this.CompareLocaleValue(Top, "0");
		}
		private LocaleValue GetDefaultValueTop()
		{
			return new LocaleValue("0", 2052);
		}

		/// <summary>
		/// 控件的高度
		/// </summary>
        [SimpleProperty]
        public virtual LocaleValue Height { get; set; }

		/// <summary>
		/// 确定是否要序列化 Height 属性。
		/// 等于 21 时不序列化。
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeHeight()
		{
			// Height's default is "21", matching the constructor, so only a changed height counts
			// as worth serializing.
			return !this.CompareLocaleValue(Height, "21");
		}
		private LocaleValue GetDefaultValueHeight()
		{
			return new LocaleValue("21", 2052);
		}

		/// <summary>
		/// 标签宽度
		/// </summary>
        [SimpleProperty]
        public LocaleValue LabelWidth { get; set; }
		/// <summary>
		/// 确定是否要序列化 LabelWidth 属性。
		/// 等于 0 时不序列化。
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeLabelWidth()
		{
			return !this.CompareLocaleValue(LabelWidth, "0");
		}
		private LocaleValue GetDefaultValueLabelWidth()
		{
			return new LocaleValue("0", 2052);
		}

		/// <summary>
		/// 控件的宽度
		/// </summary>
        [SimpleProperty]
        public virtual LocaleValue Width { get; set; }

		/// <summary>
		/// 控件可视性
		/// </summary>
        [SimpleProperty]
        [DefaultValue(DfVisible)]
        public virtual int Visible { get; set; }
		
		/// <summary>
		/// The flag string that GetVisibleExtValue, IsSetVisibleExtValue and SetVisibleExtValue
		/// work on; DefaultValue("") matches the empty string the getter returns in place of null.
		/// </summary>
		[SimpleProperty]
		[DefaultValue("")]
		public virtual string VisibleExt
		{
			get
			{
                if (this.visibleExt == null)
                    this.visibleExt = "";

				return this.visibleExt;
			}
			set
			{
				this.visibleExt = value;
			}
		}

		/// <summary>
		/// 控件在交叉面板的单位（列）数，如果是1则为单列，如果是2则为2列，依次类推。
		/// </summary>
        [SimpleProperty]
        public int Option { get; set; }
		/// <summary>
		/// 控件的操作状态：新建、编辑、审核等操作中的可用性
		/// </summary>
        [SimpleProperty]
        public virtual int Locked { get; set; }

		/// <summary>
		/// 标题名称
		/// </summary>
		[SimpleProperty]
		public virtual LocaleValue Caption
		{
			get
			{
				return this._caption;
			}
			set
			{
				this._caption = value;
			}
		}
		/// <summary>
		/// 确定是否要序列化 Caption 属性。
		/// 标题不为空时序列化。
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeCaption()
		{
            // Caption is serialized only when ListUtils.IsEmpty reports the locale collection as
            // non-empty; the field initializer and GetDefaultValueCaption both give an empty one.
            return !ListUtils.IsEmpty(this.Caption);
        }
		private LocaleValue GetDefaultValueCaption()
		{
			return new LocaleValue();
		}


		public override string ToString()
		{
			// Joins key and caption text; for example key FName with caption Name gives
			// "FName_Name".
			return this.Key + "_" + (string)this.Caption;
		}

		/// <summary>
		/// 检查元素属性设置：在基类检查的基础上检查标题和宽高
		/// </summary>
		/// <param name="metadata">正在检查的业务模型</param>
		/// <param name="currentLocaleId">设计器当前语言环境</param>
		/// <param name="propertys">要检查的控件的设计器属性集合</param>
		/// <param name="isv">检查工具</param>
		/// <returns>返回检查结果集</returns>
		public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
		{
			// Base results come first, then the caption and size warnings are appended to the same
			// result set, so rows follow this call order.
			var checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
			this.CheckCaption(metadata, propertys, checkResult);//标题检查
			this.CheckSize(metadata, propertys, checkResult);//检查宽高属性空值
			return checkResult;
		}

		/// <summary>
		/// 标题检查
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="propertys"></param>
		/// <param name="checkResult"></param>
		private void CheckCaption(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			// The check runs only when the designer property list includes a Caption definition;
			// capDef.Name supplies the property caption shown in the result row.
			string captionKey = "Caption";
			ElementProperty capDef = null;
            //仅对设置过标题的属性进行检查
            if (!TryGetPropertyDefine(propertys, captionKey, out capDef))
                return;

            if (string.IsNullOrWhiteSpace(this.Caption.ToString()))
			{
				string resultBuffer = ResManager.LoadKDString("未设置标题，将不利于与其他元素区分", "002024030022653", SubSystemType.BOS);
				var checkRow = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Warning, resultBuffer);
				this.SetCheckResultSource(metadata, captionKey, capDef.Name.ToString(), ref checkRow);
				checkResult.Add(checkRow);
			}
		}

		/// <summary>
		/// 检查宽高属性空值
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="propertys"></param>
		/// <param name="checkResult"></param>
		private void CheckSize(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			// A Height that is empty or not an integer leaves TryParse at 0, so it warns the same
			// as an explicit 0 or a negative value. Example: "21" passes, while "" or "abc" warns.
			string propKey = "Height";
			ElementProperty propDef = null;
			int val = 0;
			Int32.TryParse(this.Height.ToString(), out val);
			if (TryGetPropertyDefine(propertys, propKey, out propDef) && val <= 0)
			{
				string resultBuffer = ResManager.LoadKDString("高度必须大于0", "002024030022654", SubSystemType.BOS);
				var checkRow = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Warning, resultBuffer);
				this.SetCheckResultSource(metadata, propKey, propDef.Name.ToString(), ref checkRow);
				checkResult.Add(checkRow);
			}

			// Width is checked the same way. The constructor leaves Width empty, so an element
			// whose width was never set gets this warning whenever a Width definition is present.
			string propKeyWidth = "Width";
			ElementProperty propDefWidth = null;
			int valWidth = 0;
			Int32.TryParse(this.Width.ToString(), out valWidth);
			if (TryGetPropertyDefine(propertys, propKeyWidth, out propDefWidth) && valWidth <= 0)
			{
				string resultBuffer = ResManager.LoadKDString("宽度必须大于0", "002024030022655", SubSystemType.BOS);
				var checkRow = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Warning, resultBuffer);
				this.SetCheckResultSource(metadata, propKeyWidth, propDefWidth.Name.ToString(), ref checkRow);
				checkResult.Add(checkRow);
			}
		}

		/// <summary>
		/// 定位检查异常的元数据（控件级）
		/// </summary>
		/// <param name="metadata">检查的元数据范围</param>
		/// <param name="propName">检查的属性</param>
		/// <param name="propCaption">属性显示的标题</param>
		/// <param name="resultrow">检查行结果对象</param>
		protected override void SetCheckResultSource(AbstractBusinessMetadata metadata, string propName, string propCaption, ref PropertyCheckResultRow resultrow)
		{
			// The base fills the row first; this override then sets ElementName to the caption, or
			// to Key when the caption is blank, so rows stay identifiable for untitled elements.
			base.SetCheckResultSource(metadata, propName, propCaption, ref resultrow);

			var caption = this.Caption.ToString();
			resultrow.ElementName = string.IsNullOrWhiteSpace(caption) ? this.Key : caption;
		}

		/// <summary>
		/// 控件改变时，影响元数据的接口
		/// 目前，表单动态增减控件的事件影响元数据，理论上合理
		/// </summary>
		/// <param name="model"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		public virtual string OnPropertyChanged(IMetaDataDesignerModel model, Kingdee.BOS.Core.Designer.PropertyChangedEventArgs e)
		{
			// The base implementation changes nothing and returns an empty string; overrides
			// supply a result.
			return string.Empty;
		}

		/// <summary>
		/// With IsLanguageSerialize on, every stored locale entry must equal targetVal: one
		/// differing language makes the property serialize, and an empty collection counts as
		/// equal. Otherwise only the string conversion of the LocaleValue is compared.
		/// </summary>
		private bool CompareLocaleValue(LocaleValue localeVal, string targetVal)
		{
			if (KDConfiguration.Current.IsLanguageSerialize)
			{
				foreach (var item in localeVal)
				{
					if (item.Value != targetVal)
						return false;
				}
				return true;
			}
			else
				return (string)localeVal == targetVal;
		}
	}
}
