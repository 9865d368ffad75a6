/*
 * Flags supply entries that point at purchase order lines with nothing left to receive. The open
 * quantity is FStockBaseQty minus FSTOCKBASESTOCKINQTY minus FBASECHECKCUTPAYQTY, with each NULL
 * read as 0. Entries where that value is zero or below are returned with it as BusinessQty and
 * passed to AddExpEntry with tag "S".
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
	public class PurOrderDataPolicy : AbstractDataPolicy
	{
		/// <summary>
		/// 策略描述
		/// </summary>
		/// <returns></returns>
		protected override string GetPolicyDesc()
		{
			return ResManager.LoadKDString("采购订单", "0151515153517000020888", SubSystemType.MFG);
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
			string expMsg = ResManager.LoadKDString("采购订单关闭后残留的预留", "0151515153517000020889", SubSystemType.MFG);
			// Example: ordered 100, stocked in 80 and cut 20 gives 0, which is <= 0, so the entry
			// is reported with BusinessQty 0; a cut of 15 leaves 5 and the entry is skipped. The
			// INNER JOINs drop entries whose order line no longer exists.
			string sql = string.Format(@" 
SELECT {0}, 
ISNULL(T1.FSEQ, 0) AS BillSeq, 
ISNULL(T1.FStockBaseQty, 0.0) - ISNULL(T1R.FSTOCKBASESTOCKINQTY, 0.0) - ISNULL(T1R.FBASECHECKCUTPAYQTY, 0.0) AS BusinessQty, 
N'{1}' AS ExpMsg 
FROM {2} TRLE 
LEFT JOIN {3} TRL ON TRL.FID=TRLE.FID 
INNER JOIN T_PUR_POORDERENTRY T1 ON T1.FENTRYID=TRLE.FINTSUPPLYENTRYID AND TRLE.FSUPPLYFORMID='PUR_purchaseorder' 
INNER JOIN T_PUR_POORDERENTRY_R T1R ON T1R.FENTRYID=T1.FENTRYID AND ISNULL(T1.FStockBaseQty, 0.0) - ISNULL(T1R.FSTOCKBASESTOCKINQTY, 0.0) - ISNULL(T1R.FBASECHECKCUTPAYQTY, 0.0)<=0 
", RLEFieldNames, expMsg?.Replace("'", "''"), RDAOption.TM_PLN_RESERVELINKENTRY, RDAOption.TM_PLN_RESERVELINK);

			DynamicObjectCollection dyc = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sql, null, null,
																					 System.Data.CommandType.Text);

			this.AddExpEntry(dyc, "S");
		}
	}
}
