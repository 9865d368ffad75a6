using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata
{
	/// <summary>
	/// 辅助资料实体数据包视图（数据包格式：T_BAS_FLEXVALUES * T_BAS_FLEXVALUESENTRY）
	/// </summary>
	public class FlexValuesEntry : DynamicObjectView
	{
		/// <summary>
		/// 实体数据类型
		/// </summary>
		public static readonly DynamicObjectType FlexValuesEntryType;

		#region 动态属性集
		/// <summary>
		/// 实体主键（映射到 <see cref="FEntryId"/>）
		/// </summary>
		public static readonly DynamicProperty EntryIdProperty;

		/// <summary>
		/// 编码（映射到 <see cref="FNumber"/>）
		/// </summary>
		public static readonly DynamicProperty NumberProperty;

		/// <summary>
		/// 名称（映射到 <see cref="FName"/>）
		/// </summary>
		public static readonly DynamicProperty DataValueProperty;

		/// <summary>
		/// 描述（映射到 <see cref="FDescription"/>）
		/// </summary>
		public static readonly DynamicProperty DescriptionProperty;

		/// <summary>
		/// 所属组ID（映射到 <see cref="FId"/>）
		/// </summary>
		public static readonly DynamicProperty IdProperty;

		/// <summary>
		/// 组内序号（映射到 <see cref="FSeq"/>）
		/// </summary>
		public static readonly DynamicProperty SeqProperty;
		#endregion

		/// <summary>
		/// All views share this one type, built once per AppDomain; the accessors below read the
		/// static property fields, so every property must be registered here.
		/// </summary>
		static FlexValuesEntry()
		{
			// No parent type. The alias binds the entry type to table T_BAS_FLEXVALUESENTRY.
			FlexValuesEntryType = new DynamicObjectType("FlexValuesEntry",
				null,
				null,
				DataEntityTypeFlag.None,
				new DataEntityTypeAttribute { Alias = "T_BAS_FLEXVALUESENTRY" });
			// EntryId is the only property marked as primary key. Id and Seq are plain columns.
			EntryIdProperty = FlexValuesEntryType.RegisterSimpleProperty("EntryId", typeof(int),
				null,
				false,
				new SimplePropertyAttribute(true) { Alias = "FEntryId", PrimaryKey = true });
			NumberProperty = FlexValuesEntryType.RegisterSimpleProperty("Number", typeof(string),
				null,
				false,
				new SimplePropertyAttribute { Alias = "fNumber" });
			// Name and Description are registered as locale properties, so they hold a LocaleValue
			// and not a plain string. Their getters cast accordingly.
			DataValueProperty = LocaleHelper.RegisterLocaleProperty(FlexValuesEntryType, "Name", typeof(string),
				new SimplePropertyAttribute { Alias = "FName" }, typeof(String));
			DescriptionProperty = LocaleHelper.RegisterLocaleProperty(FlexValuesEntryType, "Description", typeof(string),
				new SimplePropertyAttribute { Alias = "FDescription" }, typeof(String));
			// Id holds the owning group's key, so many entries share one Id and are ordered within
			// it by Seq.
			IdProperty = FlexValuesEntryType.RegisterSimpleProperty("Id", typeof(int),
				null,
				false,
				new SimplePropertyAttribute { Alias = "FId" });
			SeqProperty = FlexValuesEntryType.RegisterSimpleProperty("Seq", typeof(int),
				null,
				false,
				new SimplePropertyAttribute { Alias = "FSeq" });
		}

		/// <summary>
		/// 使用指定的 数据包对象 实例化一个 辅助资料 实体视图
		/// </summary>
		public FlexValuesEntry(DynamicObject obj) : base(obj) { }

		/// <summary>
		/// 隐式转换 数据包对象 到 视图
		/// </summary>
		/// <param name="obj">数据包对象</param>
		public static implicit operator FlexValuesEntry(DynamicObject obj)
		{
			// No null check here; the argument goes straight to the base constructor.
			return new FlexValuesEntry(obj);
		}

		/// <summary>
		/// 实体主键（映射到 <see cref="FEntryId"/>）
		/// </summary>
		public int EntryId
		{
			// The direct cast unboxes, so the stored value must be a boxed int; null or another
			// numeric type throws on read.
			get { return (int)EntryIdProperty.GetValue(DataEntity); }
			set { EntryIdProperty.SetValue(DataEntity, value); }
		}

		/// <summary>
		/// 编码（映射到 <see cref="fNumber"/>）
		/// </summary>
		public string Number
		{
			get { return (string)NumberProperty.GetValue(DataEntity); }
			set { NumberProperty.SetValue(DataEntity, value); }
		}

		/// <summary>
		/// 名称（映射到 <see cref="FName"/>）
		/// </summary>
		public LocaleValue Name
		{
			get { return (LocaleValue)DataValueProperty.GetValue(DataEntity); }
			set { DataValueProperty.SetValue(DataEntity, value); }
		}

		/// <summary>
		/// 描述（映射到 <see cref="FDescription"/>）
		/// </summary>
		public LocaleValue Description
		{
			get { return (LocaleValue)DescriptionProperty.GetValue(DataEntity); }
			set { DescriptionProperty.SetValue(DataEntity, value); }
		}

		/// <summary>
		/// 所属组ID（映射到 <see cref="FId"/>）
		/// </summary>
		public int Id
		{
			get { return (int)IdProperty.GetValue(DataEntity); }
			set { IdProperty.SetValue(DataEntity, value); }
		}

		/// <summary>
		/// 组内序号（映射到 <see cref="FSeq"/>）
		/// </summary>
		public int Seq
		{
			get { return (int)SeqProperty.GetValue(DataEntity); }
			set { SeqProperty.SetValue(DataEntity, value); }
		}
	}
}
