/*
 * Flags supply-side reserve-link entries that point at an on-hand inventory record reserved beyond
 * its quantity. After the base OnExecute runs, one query sums FBASEQTY over all entries that point
 * at the same inventory FID. It keeps every entry whose inventory row holds less than that sum.
 * Each row carries the inventory quantity as BusinessQty and a localized message, and the rows go
 * to AddExpEntry with tag "S".
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
	public class InventoryDataPolicy : AbstractDataPolicy
	{
		/// <summary>
		/// 策略描述
		/// </summary>
		/// <returns></returns>
		protected override string GetPolicyDesc()
		{
			return ResManager.LoadKDString("即时库存", "0151515153517000020878", SubSystemType.MFG);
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
			// The message is placed inside an N'' SQL literal, so its single quotes are doubled
			// before formatting.
			string expMsg = ResManager.LoadKDString("预留库存数量大于即时库存数量的预留", "0151515153517000020879", SubSystemType.MFG);
			// Example: an inventory row with FBASEQTY 10 is reserved by two entries of 6 and 5, so
			// INVQTY is 11 and 10 < 11; both entries are returned, each with BusinessQty 10.
			string sql = string.Format(@" 
SELECT {0}, 
0 AS BillSeq, 
ISNULL(T0.FBASEQTY, 0.0) AS BusinessQty, 
N'{1}' AS ExpMsg 
FROM {2} TRLE 
LEFT JOIN T_STK_INVENTORY T0 ON T0.FID=TRLE.FSUPPLYINTERID AND TRLE.FSUPPLYFORMID='STK_Inventory' 
LEFT JOIN {3} TRL ON TRL.FID=TRLE.FID 
WHERE TRLE.FSUPPLYFORMID ='STK_Inventory' AND TRLE.FSUPPLYINTERID IN ( 
    SELECT A.FID FROM T_STK_INVENTORY A 
    INNER JOIN ( 
        SELECT FSUPPLYINTERID, SUM(FBASEQTY) AS INVQTY 
        FROM {2} WHERE FSUPPLYFORMID='STK_Inventory' GROUP BY FSUPPLYINTERID
    ) B ON A.FID=B.FSUPPLYINTERID AND A.FBASEQTY<B.INVQTY ) 
", RLEFieldNames, expMsg?.Replace("'", "''"), RDAOption.TM_PLN_RESERVELINKENTRY, RDAOption.TM_PLN_RESERVELINK);

			DynamicObjectCollection dyc = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sql, null, null,
																					 System.Data.CommandType.Text);

			// "S" is the tag used throughout these files for rows read from reserve-link entries
			// (TRLE).
			this.AddExpEntry(dyc, "S");
		}
	}
}
