using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Models.WorkflowService
{
	// Token: 0x02000301 RID: 769
	[Serializable]
	[DataEntityType]
	public class InvokeServiceModel
	{
		// Token: 0x17001A93 RID: 6803
		// (get) Token: 0x0600219A RID: 8602 RVA: 0x0014EC88 File Offset: 0x0014CE88
		// (set) Token: 0x0600219B RID: 8603 RVA: 0x0014EC90 File Offset: 0x0014CE90
		[SimpleProperty]
		public bool IsBatchTransaction { get; set; }

		// Token: 0x17001A94 RID: 6804
		// (get) Token: 0x0600219C RID: 8604 RVA: 0x0014EC99 File Offset: 0x0014CE99
		// (set) Token: 0x0600219D RID: 8605 RVA: 0x0014ECA1 File Offset: 0x0014CEA1
		[CollectionProperty]
		public Collection<long> ServiceList { get; set; }
	}
}
