using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.WorkFlowCalendar
{
	// Token: 0x020003E5 RID: 997
	public class CalendarTemlpate : DynamicObjectView
	{
		// Token: 0x06002876 RID: 10358 RVA: 0x001A2DAD File Offset: 0x001A0FAD
		public CalendarTemlpate() : this(new DynamicObject(CalendarTemlpate.CalendarTemlpateType))
		{
		}

		// Token: 0x06002877 RID: 10359 RVA: 0x001A2DBF File Offset: 0x001A0FBF
		public CalendarTemlpate(DynamicObject obj) : base(obj)
		{
		}

		// Token: 0x06002879 RID: 10361 RVA: 0x001A2DC8 File Offset: 0x001A0FC8
		public static implicit operator CalendarTemlpate(DynamicObject obj)
		{
			return new CalendarTemlpate(obj);
		}

		// Token: 0x1700233A RID: 9018
		// (get) Token: 0x0600287A RID: 10362 RVA: 0x001A2DD0 File Offset: 0x001A0FD0
		// (set) Token: 0x0600287B RID: 10363 RVA: 0x001A2DE2 File Offset: 0x001A0FE2
		public long Id
		{
			get
			{
				return (long)CalendarTemlpate.IdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpate.IdProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x1700233B RID: 9019
		// (get) Token: 0x0600287C RID: 10364 RVA: 0x001A2DF5 File Offset: 0x001A0FF5
		// (set) Token: 0x0600287D RID: 10365 RVA: 0x001A2E07 File Offset: 0x001A1007
		public DateTime EffectDate
		{
			get
			{
				return (DateTime)CalendarTemlpate.EffectDateProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpate.EffectDateProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x1700233C RID: 9020
		// (get) Token: 0x0600287E RID: 10366 RVA: 0x001A2E1A File Offset: 0x001A101A
		// (set) Token: 0x0600287F RID: 10367 RVA: 0x001A2E2C File Offset: 0x001A102C
		public DateTime ExpireDate
		{
			get
			{
				return (DateTime)CalendarTemlpate.ExpireDateProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpate.ExpireDateProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x1700233D RID: 9021
		// (get) Token: 0x06002880 RID: 10368 RVA: 0x001A2E3F File Offset: 0x001A103F
		// (set) Token: 0x06002881 RID: 10369 RVA: 0x001A2E51 File Offset: 0x001A1051
		public LocaleValue Name
		{
			get
			{
				return (LocaleValue)CalendarTemlpate.NameProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarTemlpate.NameProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x17002341 RID: 9025
		// (get) Token: 0x0600288C RID: 10380 RVA: 0x001A2FD3 File Offset: 0x001A11D3
		// (set) Token: 0x0600288D RID: 10381 RVA: 0x001A2FE8 File Offset: 0x001A11E8
		public CalendarTemplateType CalType
		{
			get
			{
				// The type is kept as a string column, so reading parses the text to an int and
				// casts it; non-numeric text throws a FormatException, and a number with no
				// matching member still casts without error.
				return (CalendarTemplateType)int.Parse(CalendarTemlpate.CalTypeProperty.GetValueFast(this.DataEntity).ToString());
			}
			set
			{
				// Writes the numeric value as text, for example Workflow becomes "2", so the
				// column keeps the form the getter parses.
				CalendarTemlpate.CalTypeProperty.SetValueFast(this.DataEntity, ((int)value).ToString());
			}
		}

		// Token: 0x17002342 RID: 9026
		// (get) Token: 0x0600287F RID: 10367 RVA: 0x001A2E79 File Offset: 0x001A1079
		public DynamicObjectViewCollection<CalendarTemlpateData> CalendarTemlpateDatas
		{
			get
			{
				// The wrapper is built once on first access and then reused, so every caller sees
				// the same view over the same detail collection.
				if (this._calendarTemlpateDatas == null)
				{
					this._calendarTemlpateDatas = new DynamicObjectViewCollection<CalendarTemlpateData>((DynamicObjectCollection)CalendarTemlpate.CalendarTemlpateDatasProperty.GetValue(this.DataEntity));
				}
				return this._calendarTemlpateDatas;
			}
		}

		// Token: 0x0400180C RID: 6156
		public static readonly DynamicObjectType CalendarTemlpateType = new DynamicObjectType("CalendarTemlpate", null, null, DataEntityTypeFlag.None, new object[]
		{
			new DataEntityTypeAttribute
			{
				// The template header is stored in T_ENG_WORKCALRULE; its detail rows live in
				// T_ENG_WORKCALRULEDATA.
				Alias = "T_ENG_WORKCALRULE"
			}
		});

		// Token: 0x0400180D RID: 6157
		public static readonly DynamicProperty IdProperty = CalendarTemlpate.CalendarTemlpateType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute(true)
			{
				Alias = "FId",
				PrimaryKey = true
			}
		});

		// Token: 0x0400180E RID: 6158
		public static readonly DynamicProperty EffectDateProperty = CalendarTemlpate.CalendarTemlpateType.RegisterSimpleProperty("EffectDate", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FEFFECTDATE"
			}
		});

		// Token: 0x0400180F RID: 6159
		public static readonly DynamicProperty ExpireDateProperty = CalendarTemlpate.CalendarTemlpateType.RegisterSimpleProperty("ExpireDate", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FEXPIREDATE"
			}
		});

		// Token: 0x04001810 RID: 6160
		public static readonly DynamicProperty NameProperty = Kingdee.BOS.Core.Metadata.FieldElement.LocaleHelper.RegisterLocaleProperty(CalendarTemlpate.CalendarTemlpateType, "Name", typeof(string), new object[]
		{
			new SimplePropertyAttribute
			{
				// Name is registered as a locale property, so it holds one value per language
				// rather than a single string.
				Alias = "FNAME"
			}
		}, typeof(long));

		// Token: 0x04001811 RID: 6161
		public static readonly DynamicProperty CalTypeProperty = CalendarTemlpate.CalendarTemlpateType.RegisterSimpleProperty("CalType", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				// Declared as string and not int, which is why CalType converts in both
				// directions.
				Alias = "FCALTYPE"
			}
		});

		// Token: 0x04001812 RID: 6162
		public static readonly DynamicProperty CalendarTemlpateDatasProperty = CalendarTemlpate.CalendarTemlpateType.RegisterCollectionProperty("CalendarTemlpateDatas", CalendarTemlpateData.CalendarTemlpateDataType, null, new object[0]);

		// Token: 0x04001813 RID: 6163
		private DynamicObjectViewCollection<CalendarTemlpateData> _calendarTemlpateDatas;
	}
}
