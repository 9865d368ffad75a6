using System;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.WorkFlowCalendar
{
	/// <summary>
	/// 日历模板详细数据
	/// </summary>
	// Token: 0x020003E6 RID: 998
	public class CalendarTemlpateData : DynamicObjectView
	{
		/// <summary>
		/// 类型定义
		/// </summary>
		// Token: 0x0400180D RID: 6157
		public static readonly DynamicObjectType CalendarTemlpateDataType = new DynamicObjectType("CalendarTemlpateData", null, null, DataEntityTypeFlag.None, new object[]
		{
			new DataEntityTypeAttribute
			{
				// Each row is one detail entry of a template, keyed by FENTRYID; FId holds the id
				// of the owning template.
				Alias = "T_ENG_WORKCALRULEDATA"
			}
		});

		// Token: 0x0400180E RID: 6158
		public static readonly DynamicProperty EntryIdProperty = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("EntryId", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute(true)
			{
				// EntryId is the primary key; Id is a separate non-key column, so many entries can
				// share one Id.
				Alias = "FENTRYID",
				PrimaryKey = true
			}
		});

		// Token: 0x0400180F RID: 6159
		public static readonly DynamicProperty IdProperty = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FId"
			}
		});

		// Token: 0x04001810 RID: 6160
		public static readonly DynamicProperty IsWorkTimeProperty = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("IsWorkTime", typeof(bool), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				// The bool is stored as a fixed-length column of a single character rather than as
				// a bit column.
				Alias = "FIsWorkTime",
				DbType = DbType.StringFixedLength,
				Size = 1
			}
		});

		// Token: 0x04001811 RID: 6161
		public static readonly DynamicProperty WeekIdProperty = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("WeekId", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				// WeekId is kept as free text; this class applies no format or range to it.
				Alias = "FWEEKID"
			}
		});

		// Token: 0x04001812 RID: 6162
		public static readonly DynamicProperty WorkHoursProperty = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("WorkHours", typeof(decimal), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				// Stored as decimal so fractional hours such as 7.5 survive without rounding.
				Alias = "FWorkHours"
			}
		});

		// Token: 0x04001813 RID: 6163
		public static readonly DynamicProperty PeriodStart1Property = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("PeriodStart1", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				// Each entry holds at most two work periods, start1 to end1 and start2 to end2; no
				// check here keeps a start before its end or stops the two periods from
				// overlapping.
				Alias = "FPeriodStart1"
			}
		});

		// Token: 0x04001814 RID: 6164
		public static readonly DynamicProperty PeriodEnd1Property = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("PeriodEnd1", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FPeriodEnd1"
			}
		});

		// Token: 0x04001815 RID: 6165
		public static readonly DynamicProperty PeriodStart2Property = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("PeriodStart2", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FPeriodStart2"
			}
		});

		// Token: 0x04001816 RID: 6166
		public static readonly DynamicProperty PeriodEnd2Property = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("PeriodEnd2", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FPeriodEnd2"
			}
		});

		// Token: 0x04001817 RID: 6167
		public static readonly DynamicProperty DateStyleProperty = CalendarTemlpateData.CalendarTemlpateDataType.RegisterSimpleProperty("DateStyle", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FDATESTYLE"
			}
		});

		// Token: 0x1700232F RID: 9007
		// (get) Token: 0x0600281C RID: 10268 RVA: 0x001A0EC8 File Offset: 0x0019F0C8
		// (set) Token: 0x0600281D RID: 10269 RVA: 0x001A0EDA File Offset: 0x0019F0DA
		public long Id
		{
			get
			{
				return (long)CalendarTemlpateData.IdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.IdProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002330 RID: 9008
		// (get) Token: 0x0600281E RID: 10270 RVA: 0x001A0EED File Offset: 0x0019F0ED
		// (set) Token: 0x0600281F RID: 10271 RVA: 0x001A0EFF File Offset: 0x0019F0FF
		public long EntryId
		{
			get
			{
				return (long)CalendarTemlpateData.EntryIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.EntryIdProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002331 RID: 9009
		// (get) Token: 0x06002820 RID: 10272 RVA: 0x001A0F12 File Offset: 0x0019F112
		// (set) Token: 0x06002821 RID: 10273 RVA: 0x001A0F24 File Offset: 0x0019F124
		public bool IsWorkTime
		{
			get
			{
				// Unboxing to bool throws if the stored value is null or of another type.
				return (bool)CalendarTemlpateData.IsWorkTimeProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.IsWorkTimeProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002332 RID: 9010
		// (get) Token: 0x06002822 RID: 10274 RVA: 0x001A0F37 File Offset: 0x0019F137
		// (set) Token: 0x06002823 RID: 10275 RVA: 0x001A0F49 File Offset: 0x0019F149
		public string WeekId
		{
			get
			{
				return (string)CalendarTemlpateData.WeekIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.WeekIdProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002333 RID: 9011
		// (get) Token: 0x06002824 RID: 10276 RVA: 0x001A0F5C File Offset: 0x0019F15C
		// (set) Token: 0x06002825 RID: 10277 RVA: 0x001A0F6E File Offset: 0x0019F16E
		public decimal WorkHours
		{
			get
			{
				return (decimal)CalendarTemlpateData.WorkHoursProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.WorkHoursProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002334 RID: 9012
		// (get) Token: 0x06002826 RID: 10278 RVA: 0x001A0F81 File Offset: 0x0019F181
		// (set) Token: 0x06002827 RID: 10279 RVA: 0x001A0F93 File Offset: 0x0019F193
		public DateTime PeriodStart1
		{
			get
			{
				// DateTime is a value type, so a null stored value makes this cast throw rather
				// than return a default.
				return (DateTime)CalendarTemlpateData.PeriodStart1Property.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.PeriodStart1Property.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002335 RID: 9013
		// (get) Token: 0x06002828 RID: 10280 RVA: 0x001A0FA6 File Offset: 0x0019F1A6
		// (set) Token: 0x06002829 RID: 10281 RVA: 0x001A0FB8 File Offset: 0x0019F1B8
		public DateTime PeriodEnd1
		{
			get
			{
				return (DateTime)CalendarTemlpateData.PeriodEnd1Property.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.PeriodEnd1Property.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002336 RID: 9014
		// (get) Token: 0x0600282A RID: 10282 RVA: 0x001A0FCB File Offset: 0x0019F1CB
		// (set) Token: 0x0600282B RID: 10283 RVA: 0x001A0FDD File Offset: 0x0019F1DD
		public DateTime PeriodStart2
		{
			get
			{
				return (DateTime)CalendarTemlpateData.PeriodStart2Property.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.PeriodStart2Property.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002337 RID: 9015
		// (get) Token: 0x0600282C RID: 10284 RVA: 0x001A0FF0 File Offset: 0x0019F1F0
		// (set) Token: 0x0600282D RID: 10285 RVA: 0x001A1002 File Offset: 0x0019F202
		public DateTime PeriodEnd2
		{
			get
			{
				return (DateTime)CalendarTemlpateData.PeriodEnd2Property.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpateData.PeriodEnd2Property.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002338 RID: 9016
		// (get) Token: 0x0600282E RID: 10286 RVA: 0x001A1015 File Offset: 0x0019F215
		// (set) Token: 0x0600282F RID: 10287 RVA: 0x001A102A File Offset: 0x0019F22A
		public CalendarTemplateDateType DateStyle
		{
			get
			{
				// Parses the stored text to an int and casts it. "2" gives RestDay, and "0" gives
				// Zero, which is separate from None (4); an unparsable string throws.
				return (CalendarTemplateDateType)int.Parse(CalendarTemlpateData.DateStyleProperty.GetValueFast(this.DataEntity).ToString());
			}
			set
			{
				// Stores the enum's number as text, for example Holiday becomes "3".
				CalendarTemlpateData.DateStyleProperty.SetValueFast(this.DataEntity, ((int)value).ToString());
			}
		}

		// Token: 0x06002830 RID: 10288 RVA: 0x001A103C File Offset: 0x0019F23C
		public CalendarTemlpateData() : this(new DynamicObject(CalendarTemlpateData.CalendarTemlpateDataType))
		{
		}

		// Token: 0x06002832 RID: 10290 RVA: 0x001A104E File Offset: 0x0019F24E
		public CalendarTemlpateData(DynamicObject obj) : base(obj)
		{
		}

		// Token: 0x06002834 RID: 10292 RVA: 0x001A1057 File Offset: 0x0019F257
		public static implicit operator CalendarTemlpateData(DynamicObject obj)
		{
			// Lets a DynamicObject be assigned directly where a CalendarTemlpateData is expected,
			// wrapping that same object.
			return new CalendarTemlpateData(obj);
		}
	}
}
