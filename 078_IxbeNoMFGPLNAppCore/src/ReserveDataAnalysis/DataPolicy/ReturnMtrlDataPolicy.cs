/*
 * Flags demand links left behind by deleted production or subcontract return-material lines. Each
 * UNION ALL branch LEFT JOINs its entry table and keeps only links with no matching entry. As a
 * result, BillSeq and BusinessQty always come out as 0 through ISNULL. The message shows which
 * form the link belongs to, and the rows go to AddExpEntry with tag "D".
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
	public class ReturnMtrlDataPolicy : AbstractDataPolicy
	{
		/// <summary>
		/// 策略描述
		/// </summary>
		/// <returns></returns>
		protected override string GetPolicyDesc()
		{
			return ResManager.LoadKDString("生产/委外退料单", "0151515153517000020892", SubSystemType.MFG);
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
			string prdExpMsg = ResManager.LoadKDString("生产退料单删除行残留的预留", "0151515153517000020893", SubSystemType.MFG);
			string subExpMsg = ResManager.LoadKDString("委外退料单删除行残留的预留", "0151515153517000020894", SubSystemType.MFG);
			// The form id is checked in WHERE rather than in the join, so each branch's IS NULL
			// test applies only to links of its own form.
			string sql = string.Format(@" 
SELECT {0}, 
ISNULL(T1.FSEQ, 0) AS BillSeq, 
ISNULL(T1.FBASEQTY, 0.0) AS BusinessQty, 
N'{1}' AS ExpMsg 
FROM {3} TRL 
LEFT JOIN T_PRD_RETURNMTRLENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID 
WHERE TRL.FDEMANDFORMID='PRD_ReturnMtrl' AND T1.FENTRYID IS NULL 

UNION ALL 

SELECT {0}, 
ISNULL(T1.FSEQ, 0) AS BillSeq, 
ISNULL(T1.FBASEQTY, 0.0) AS BusinessQty, 
N'{2}' AS ExpMsg 
FROM {3} TRL 
LEFT JOIN T_SUB_RETURNMTRLENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID 
WHERE TRL.FDEMANDFORMID='SUB_RETURNMTRL' AND T1.FENTRYID IS NULL 

", RLFieldNames, prdExpMsg?.Replace("'", "''"), subExpMsg?.Replace("'", "''"), RDAOption.TM_PLN_RESERVELINK);

			DynamicObjectCollection dyc = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sql, null, null,
																					 System.Data.CommandType.Text);

			this.AddExpEntry(dyc, "D");
		}
	}
}
