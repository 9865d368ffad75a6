using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.WorkFlowCalendar
{
	// Token: 0x020003E7 RID: 999
	public class CalendarMap : DynamicObjectView
	{
		// Token: 0x06002894 RID: 10388 RVA: 0x001A33A9 File Offset: 0x001A15A9
		public CalendarMap() : this(new DynamicObject(CalendarMap.CalendarMapType))
		{
		}

		// Token: 0x06002895 RID: 10389 RVA: 0x001A33BB File Offset: 0x001A15BB
		public CalendarMap(DynamicObject obj) : base(obj)
		{
		}

		// Token: 0x06002897 RID: 10391 RVA: 0x001A33C4 File Offset: 0x001A15C4
		public static implicit operator CalendarMap(DynamicObject obj)
		{
			// Wraps the given object without copying it, so changes made through this view write
			// straight into that same DynamicObject.
			return new CalendarMap(obj);
		}

		public static implicit operator DynamicObject(CalendarMap view)
		{
		    return view == null ? null : view.DataEntity;
		}

		// Token: 0x1700234C RID: 9036
		// (get) Token: 0x06002898 RID: 10392 RVA: 0x001A33CC File Offset: 0x001A15CC
		// (set) Token: 0x06002899 RID: 10393 RVA: 0x001A33DE File Offset: 0x001A15DE
		public long MapId
		{
			get
			{
				// The unboxing cast needs the stored value to be a boxed long; a value held as int
				// or any other type throws an InvalidCastException here.
				return (long)CalendarMap.MapIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarMap.MapIdProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x1700234D RID: 9037
		// (get) Token: 0x0600289A RID: 10394 RVA: 0x001A33F1 File Offset: 0x001A15F1
		// (set) Token: 0x0600289B RID: 10395 RVA: 0x001A3403 File Offset: 0x001A1603
		public long Id
		{
			get
			{
				return (long)CalendarMap.IdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarMap.IdProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x1700234E RID: 9038
		// (get) Token: 0x0600289C RID: 10396 RVA: 0x001A3416 File Offset: 0x001A1616
		// (set) Token: 0x0600289D RID: 10397 RVA: 0x001A3428 File Offset: 0x001A1628
		public long DeptId
		{
			get
			{
				return (long)CalendarMap.DeptIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarMap.DeptIdProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x1700234F RID: 9039
		// (get) Token: 0x0600289E RID: 10398 RVA: 0x001A343B File Offset: 0x001A163B
		// (set) Token: 0x0600289F RID: 10399 RVA: 0x001A344D File Offset: 0x001A164D
		public long OrgId
		{
			get
			{
				return (long)CalendarMap.OrgIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CalendarMap.OrgIdProperty.SetValue(this.DataEntity, value);
			}
		}

		// Token: 0x0400180C RID: 6156
		public static readonly DynamicObjectType CalendarMapType = new DynamicObjectType("CalendarMap", null, null, DataEntityTypeFlag.None, new object[]
		{
			new DataEntityTypeAttribute
			{
				// Maps this type to the table T_WF_CalendarMap; each property below maps to a
				// column through its own Alias.
				Alias = "T_WF_CalendarMap"
			}
		});

		// Token: 0x0400180D RID: 6157
		public static readonly DynamicProperty MapIdProperty = CalendarMap.CalendarMapType.RegisterSimpleProperty("MapId", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute(true)
			{
				// MapId is the primary key, stored in FMapId, so Id is an ordinary column (FId)
				// that many rows may share.
				Alias = "FMapId",
				PrimaryKey = true
			}
		});

		// Token: 0x0400180E RID: 6158
		public static readonly DynamicProperty IdProperty = CalendarMap.CalendarMapType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				// Id, OrgId and DeptId are plain long columns; nothing here checks that they point
				// at existing records.
				Alias = "FId"
			}
		});

		// Token: 0x0400180F RID: 6159
		public static readonly DynamicProperty OrgIdProperty = CalendarMap.CalendarMapType.RegisterSimpleProperty("OrgId", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FOrgId"
			}
		});

		// Token: 0x04001810 RID: 6160
		public static readonly DynamicProperty DeptIdProperty = CalendarMap.CalendarMapType.RegisterSimpleProperty("DeptId", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FDeptId"
			}
		});
	}
}
