/*
 * Reports demand links on direct transfer documents whose header has FDOCUMENTSTATUS 'C'. Because
 * both joins are INNER, links whose entry or header is gone are not reported here. The rows go to
 * AddExpEntry with tag "D".
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
	public class TransferDirectDataPolicy : AbstractDataPolicy
	{
		/// <summary>
		/// 策略描述
		/// </summary>
		/// <returns></returns>
		protected override string GetPolicyDesc()
		{
			return ResManager.LoadKDString("直接调拨单", "0151515153517000020895", SubSystemType.MFG);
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
			string expMsg = ResManager.LoadKDString("直接调拨单审核后未释放的异常预留", "0151515153517000020896", SubSystemType.MFG);
			// FSEQ and FBASEQTY need no ISNULL, because the INNER JOIN guarantees the entry row
			// exists.
			string sql = string.Format(@" 
SELECT {0}, 
T1.FSEQ AS BillSeq, 
T1.FBASEQTY AS BusinessQty, 
N'{1}' AS ExpMsg 
FROM {2} TRL 
INNER JOIN T_STK_STKTRANSFERINENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID AND TRL.FDEMANDFORMID='STK_TransferDirect' 
INNER JOIN T_STK_STKTRANSFERIN T0 ON T1.FID=T0.FID AND T0.FDOCUMENTSTATUS='C' 
", RLFieldNames, expMsg?.Replace("'", "''"), RDAOption.TM_PLN_RESERVELINK);

			DynamicObjectCollection dyc = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sql, null, null,
																					 System.Data.CommandType.Text);

			this.AddExpEntry(dyc, "D");
		}
	}
}
