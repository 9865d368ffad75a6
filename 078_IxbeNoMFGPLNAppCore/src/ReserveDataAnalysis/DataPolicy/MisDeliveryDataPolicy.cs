/*
 * Finds demand-side reserve links on miscellaneous delivery documents that still hold a
 * reservation they should not. The first half of a UNION ALL keeps links whose FINTDEMANDENTRYID
 * matches no T_STK_MISDELIVERYENTRY row, so ISNULL turns their seq and quantity into 0. The second
 * half keeps links whose entry still exists under a header with FDOCUMENTSTATUS 'C'. Both halves
 * use RLFieldNames, and the rows go to AddExpEntry with tag "D".
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
	public class MisDeliveryDataPolicy : AbstractDataPolicy
	{
		/// <summary>
		/// 策略描述
		/// </summary>
		/// <returns></returns>
		protected override string GetPolicyDesc()
		{
			return ResManager.LoadKDString("其他出库单", "0151515153517000020880", SubSystemType.MFG);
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
			//已删分录
			string expMsg = ResManager.LoadKDString("其他出库单删除行残留的预留", "0151515153517000020881", SubSystemType.MFG);
			//已审核单据
			string expMsg2 = ResManager.LoadKDString("其他出库单审核后未释放的预留", "0151515153517000020882", SubSystemType.MFG);
			// {1} and {2} give each branch its own message, so a row's ExpMsg shows which
			// condition matched it; {3} is the link table in both FROM clauses.
			string sql = string.Format(@" 
SELECT {0}, 
ISNULL(T1.FSEQ, 0) AS BillSeq, 
ISNULL(T1.FBASEQTY, 0.0) AS BusinessQty, 
N'{1}' AS ExpMsg 
FROM {3} TRL 
LEFT JOIN T_STK_MISDELIVERYENTRY T1 ON T1.FENTRYID=TRL.FINTDEMANDENTRYID 
WHERE TRL.FDEMANDFORMID='STK_MisDelivery' AND T1.FENTRYID IS NULL 

UNION ALL 

SELECT {0}, 
ISNULL(T1.FSEQ, 0) AS BillSeq, 
ISNULL(T1.FBASEQTY, 0.0) AS BusinessQty, 
N'{2}' AS ExpMsg 
FROM {3} TRL 
INNER JOIN T_STK_MISDELIVERYENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID AND TRL.FDEMANDFORMID='STK_MisDelivery'  
INNER JOIN T_STK_MISDELIVERY T0 ON T1.FID=T0.FID AND T0.FDOCUMENTSTATUS ='C'
 ", RLFieldNames, expMsg?.Replace("'", "''"), expMsg2?.Replace("'", "''"), RDAOption.TM_PLN_RESERVELINK);

			DynamicObjectCollection dyc = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sql, null, null,
																					 System.Data.CommandType.Text);

			// "D" is the tag used throughout these files for rows read from reserve-link headers
			// (TRL).
			this.AddExpEntry(dyc, "D");
		}
	}
}
