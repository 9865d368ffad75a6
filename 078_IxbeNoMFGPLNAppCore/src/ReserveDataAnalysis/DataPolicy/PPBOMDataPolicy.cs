/*
 * Reports every demand-side reserve link whose demand form is a production or subcontract PPBOM
 * change document. No condition on the change entry's state is applied, so every link with
 * FDEMANDFORMID 'PRD_PPBOMChange' or 'SUB_PPBOMChange' is returned. Each row is labelled with the
 * message for its kind and passed to AddExpEntry with tag "D".
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
	public class PPBOMDataPolicy : AbstractDataPolicy
	{
		/// <summary>
		/// 策略描述
		/// </summary>
		/// <returns></returns>
		protected override string GetPolicyDesc()
		{
			return ResManager.LoadKDString("生产/委外用料清单", "0151515153517000020885", SubSystemType.MFG);
		}

		/// <summary>
		/// 策略动作
		/// </summary>
		public override void OnExecute()
		{
			base.OnExecute();

			//产生异常数据源
			GetRLExpData();
		}

		/// <summary>
		/// 预留单数据
		/// </summary>
		private void GetRLExpData()
		{
			string prdExpMsg = ResManager.LoadKDString("生产用料清单变更单产生的预留", "0151515153517000020886", SubSystemType.MFG);
			string subExpMsg = ResManager.LoadKDString("委外用料清单变更单产生的预留", "0151515153517000020887", SubSystemType.MFG);
			// The LEFT JOINs keep links whose change entry no longer exists; for those links FSEQ
			// and FBASEMUSTQTY come back NULL, because no ISNULL wraps them here.
			string sql = string.Format(@" 
SELECT {0}, 
T1.FSEQ AS BillSeq, 
T1.FBASEMUSTQTY AS BusinessQty, 
N'{1}' AS ExpMsg 
FROM {3} TRL 
LEFT JOIN T_PRD_PPBOMCHANGEENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID AND TRL.FDEMANDFORMID='PRD_PPBOMChange' 
WHERE TRL.FDEMANDFORMID='PRD_PPBOMChange' 

UNION ALL 

SELECT {0}, 
T1.FSEQ AS BillSeq, 
T1.FBASEMUSTQTY AS BusinessQty, 
N'{2}' AS ExpMsg 
FROM {3} TRL 
LEFT JOIN T_SUB_PPBOMCHANGEENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID AND TRL.FDEMANDFORMID='SUB_PPBOMChange' 
WHERE TRL.FDEMANDFORMID='SUB_PPBOMChange' 
", RLFieldNames, prdExpMsg?.Replace("'", "''"), subExpMsg?.Replace("'", "''"), RDAOption.TM_PLN_RESERVELINK);

			DynamicObjectCollection dyc = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sql, null, null,
																					 System.Data.CommandType.Text);

			this.AddExpEntry(dyc, "D");
		}
	}
}
