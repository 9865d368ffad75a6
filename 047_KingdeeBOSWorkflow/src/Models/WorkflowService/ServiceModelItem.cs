using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Models.WorkflowService
{
	/// <summary>
	/// 工作流服务数据实体模型专用
	/// </summary>
	// Token: 0x02000A43 RID: 2627
	[Serializable]
	[DataEntityType]
	public class ServiceModelItem
	{
		// Token: 0x170044A2 RID: 17570
		// (get) Token: 0x06006EA2 RID: 28322 RVA: 0x00420971 File Offset: 0x0041EB71
		// (set) Token: 0x06006EA3 RID: 28323 RVA: 0x00420979 File Offset: 0x0041EB79
		[SimpleProperty(true)]
		public long Id { get; set; }

		// Token: 0x170044A3 RID: 17571
		// (get) Token: 0x06006EA4 RID: 28324 RVA: 0x00420982 File Offset: 0x0041EB82
		// (set) Token: 0x06006EA5 RID: 28325 RVA: 0x0042098A File Offset: 0x0041EB8A
		[SimpleProperty]
		public string Number { get; set; }

		// Token: 0x170044A4 RID: 17572
		// (get) Token: 0x06006EA6 RID: 28326 RVA: 0x00420993 File Offset: 0x0041EB93
		// (set) Token: 0x06006EA7 RID: 28327 RVA: 0x0042099B File Offset: 0x0041EB9B
		[SimpleProperty]
		public LocaleValue Name { get; set; }

		// Token: 0x170044A5 RID: 17573
		// (get) Token: 0x06006EA8 RID: 28328 RVA: 0x004209A4 File Offset: 0x0041EBA4
		// (set) Token: 0x06006EA9 RID: 28329 RVA: 0x004209AC File Offset: 0x0041EBAC
		[SimpleProperty]
		public string ServiceName { get; set; }
	}
}
