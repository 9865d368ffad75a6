using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata
{
	/// <summary>
	/// 辅助资料类型视图对象
	/// </summary>
	[Serializable]
	public class FlexType : DynamicObjectView
	{
		#region 动态对象类型

		/// <summary>
		/// 辅助资料动态对象类型
		/// </summary>
		public static readonly DynamicObjectType FlexTypeType;

		#endregion

		/// <summary>
		/// The type is registered under alias T_BAS_FLEX but declares no properties here, so every
		/// property below reads DataEntity by raw column name; renaming a column means changing the
		/// string key in the matching accessor.
		/// </summary>
		static FlexType()
		{
			// The string keys used by the accessors must match the columns present on whatever
			// DynamicObject is wrapped, since this type registers none of them.
			FlexTypeType = new DynamicObjectType("FlexType", null, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BAS_FLEX" });
		}

		#region 构造函数

		/// <summary>
		/// 辅助资料类型构造函数
		/// </summary>
		/// <param name="obj">动态对象</param>
		public FlexType(DynamicObject obj)
			: base(obj)
		{
		}

		/// <summary>
		/// 隐含转换辅助资料类型视图对象
		/// </summary>
		/// <param name="obj">动态对象</param>
		/// <returns></returns>
		public static implicit operator FlexType(DynamicObject obj)
		{
			// A null record gives a null view rather than a wrapper around null, so callers can
			// test the converted result for null.
			if (obj == null)
			{
				return null;
			}
			return new FlexType(obj);
		}

		#endregion

		#region 属性

		#region Id
		/// <summary>
		/// 辅助资料ID
		/// </summary>
		/// <remarks>
		/// 字段定义元数据:[主键]_FID_Int32_False_False_T_BAS_FLEX_0
		/// </remarks>
		public long Id
		{
			get
			{
				// Convert.ToInt64 widens whatever numeric type FID is stored as, so an Int32
				// column still reads as a long.
				return Convert.ToInt64(DataEntity["FID"]);
			}
			set
			{
				DataEntity["FID"] = value;
			}
		}
		#endregion

		#region Name
		/// <summary>
		/// 辅助资料名称
		/// </summary>
		/// <remarks>
		/// 字段定义元数据:[基础]_FNAME_String_False_False_T_BAS_FLEX_0
		/// </remarks>
		public string Name
		{
			get
			{
				return (string)this.DataEntity["FNAME"];
			}
			set
			{
				this.DataEntity["FNAME"] = value;
			}
		}
		#endregion

		#region IsDependBaseInfo
		/// <summary>
		/// 是否依赖资料资料添加
		/// </summary>
		/// <remarks>
		/// 字段定义元数据:_FISDEPENDBASEINFO_String_False_False_T_BAS_FLEX_0
		/// </remarks>
		public bool IsDependBaseInfo
		{
			get
			{
				// The direct (string) cast throws if the stored value is not a string.
				string isDependBaseInfo = (string)this.DataEntity["FISDEPENDBASEINFO"];
				// Only the exact text "1" counts as true; null, "0" and any other text read as
				// false.
				return "1".Equals(isDependBaseInfo);
			}
		}
		#endregion

		#region BaseInfo
		/// <summary>
		/// 基础资料ID
		/// </summary>
		/// <remarks>
		/// 字段定义元数据:_FBASEINFO_String_False_False_T_BAS_FLEX_0
		/// </remarks>
		public string BaseInfo
		{
			get
			{
				return (string)this.DataEntity["FBASEINFO"];
			}
			set
			{
				this.DataEntity["FBASEINFO"] = value;
			}
		}
		#endregion

		#region FormId
		/// <summary>
		/// 建档表单
		/// </summary>
		/// <remarks>
		/// 字段定义元数据:_FFORMID_String_False_False_T_BAS_FLEX_0
		/// </remarks>
		public string FormId
		{
			get
			{
				return (string)this.DataEntity["FFORMID"];
			}
			set
			{
				this.DataEntity["FFORMID"] = value;
			}
		}
		#endregion

		#region Separator
		/// <summary>
		/// 分隔符
		/// </summary>
		/// <remarks>
		/// 字段定义元数据:_FSEPARATOR_String_False_False_T_BAS_FLEX_0
		/// </remarks>
		public string Separator
		{
			get
			{
				return (string)this.DataEntity["FSEPARATOR"];
			}
			set
			{
				this.DataEntity["FSEPARATOR"] = value;
			}
		}
		#endregion

		#region PreDefinedValCom
		/// <summary>
		/// 预定义价值组合
		/// </summary>
		/// <remarks>
		/// 是否预定义价值组合
		/// 字段定义元数据:_FPREDEFINED_String_False_False_T_BAS_FLEX_0
		/// </remarks>
		public bool PreDefinedValCom
		{
			get
			{
				// Same rule as IsDependBaseInfo: the exact string "1" is true and everything else
				// is false.
				string preDefinedValCom = (string)this.DataEntity["FPREDEFINED"];
				return "1".Equals(preDefinedValCom);
			}
		}
		#endregion

		#region ValComFormId
		/// <summary>
		/// 预定义价值组合界面名称
		/// </summary>
		/// <remarks>
		/// 字段定义元数据:_FVALCOMFORMID_String_False_False_T_BAS_FLEX_0
		/// </remarks>
		public string ValComFormId
		{
			get
			{
				return (string)this.DataEntity["FVALCOMFORMID"];
			}
			set
			{
				this.DataEntity["FVALCOMFORMID"] = value;
			}
		}
		#endregion

		#region DisplayNameSpecies
		/// <summary>
		/// 显示名称格式
		/// </summary>
		/// <remarks>
		/// 未定义=0,代码=1,名称=2,代码_分隔符_名称=3,类型_分隔符_名称=4
		/// 字段定义元数据:_FDISPLAYNAMESPECIES_Int16_False_False_T_BAS_FLEX_0
		/// </remarks>
		public EnumDisplayNameSpecies DisplayNameSpecies
		{
			get
			{
				// The stored short is cast without a range check, so a value such as 7 comes back
				// as an undefined EnumDisplayNameSpecies member.
				return (EnumDisplayNameSpecies)Convert.ToInt16(this.DataEntity["FDISPLAYNAMESPECIES"]);
			}
		}
		#endregion

		#region DisplayFormat
		/// <summary>
		/// 选择方式
		/// </summary>
		/// <remarks>
		/// 未定义=0,弹出框选=1,固定列表=2
		/// 字段定义元数据:_FDISPLAYFORMAT_Int16_False_False_T_BAS_FLEX_0
		/// </remarks>
		public Format DisplayFormat
		{
			get
			{
				// Convert.ToInt16 accepts any numeric column type and narrows it to short.
				short format = Convert.ToInt16(this.DataEntity["FDISPLAYFORMAT"]);
				// Only 1 maps to POPUPBOX. Every other stored value, including 0 (None) and
				// out-of-range numbers, falls through to FIXEDCOLUMN, so this getter never returns
				// None.
				if (format == (short)Format.POPUPBOX)
				{
					return Format.POPUPBOX;
				}
				return Format.FIXEDCOLUMN;
			}
		}
		#endregion

		#endregion

		#region 枚举

		/// <summary>
		/// 格式枚举定义
		/// </summary>
		[Serializable]
		public enum Format
		{
			/// <summary>
			/// 未定义
			/// </summary>
			None = 0,
			/// <summary>
			/// 弹出框选
			/// </summary>
			POPUPBOX = 1,
			/// <summary>
			/// 固定列表
			/// </summary>
			FIXEDCOLUMN = 2,
		    CODE_WITH_NAME = 3,
		    Number = 4,
		    Relation = 5,
		    /// <summary>
		    /// 详细显示. 6 is the next free number, chosen without evidence.
		    /// </summary>
		    Details = 6,
		    /// <summary>
		    /// 简短显示. 7 is the next free number, chosen without evidence.
		    /// </summary>
		    Short = 7,
		    /// <summary>默认（同None：未定义）</summary>
		    Default = None,
		    /// <summary>
		    /// 表格显示. 8 is the next free number, chosen without evidence.
		    /// </summary>
		    DisplayTable = 8,
		    /// <summary>
		    /// 名称. 9 is the next free number, chosen without evidence.
		    /// </summary>
		    Name = 9
		}

		/// <summary>
		/// 显示名称格式枚举定义
		/// </summary>
		[Serializable]
		public enum EnumDisplayNameSpecies
		{
			/// <summary>
			/// 未定义
			/// </summary>
			None = 0,
			/// <summary>
			/// 代码
			/// </summary>
			CODE = 1,
			/// <summary>
			/// 名称
			/// </summary>
			NAME = 2,
			/// <summary>
			/// 代码_分隔符_名称
			/// </summary>
			CODEANDNAME = 3,
			/// <summary>
			/// 类型_分隔符_名称
			/// </summary>
			TYPEANDNAME = 4,
			/// <summary>
			/// 同CODE
			/// </summary>
			Number = CODE,
			/// <summary>
			/// 同NAME
			/// </summary>
			Name = NAME,
			/// <summary>
			/// 同TYPEANDNAME
			/// </summary>
			TypeAndName = TYPEANDNAME,
			/// <summary>
			/// 同CODEANDNAME
			/// </summary>
			FormatAll = CODEANDNAME,
		    FlexDisplayName = 5,
		    /// <summary>
		    /// 汇总显示. 6 is the next free number, chosen without evidence.
		    /// </summary>
		    SummaryView = 6,
		    /// <summary>
		    /// 自动. 7 is the next free number, chosen without evidence.
		    /// </summary>
		    Auto = 7,
		    /// <summary>表单显示. 8 is the next free number, chosen without evidence.</summary>
		    FormDisplay = 8
		}

		#endregion
	}
}
