/*
 * Checks both sides of reservations against planned orders, in two passes. A planned order counts
 * as valid only when its FRELEASESTATUS is '0', '1' or '2' and its FFIRMQTY is above zero. The
 * first pass takes demand links (TRL) whose FINTDEMANDID has no valid order and sends them with
 * tag "D". The second takes supply entries (TRLE) whose FINTSUPPLYID has no valid order and sends
 * them with tag "S".
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
	public class PlanOrderDataPolicy : AbstractDataPolicy
	{
		/// <summary>
		/// 策略描述
		/// </summary>
		/// <returns></returns>
		protected override string GetPolicyDesc()
		{
			return ResManager.LoadKDString("计划订单", "015094000003127", SubSystemType.MFG);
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
			// Quotes are doubled at load time because the message is interpolated straight into an
			// N'' literal.
			string expMsg = ResManager.LoadKDString("计划订单已删除或业务状态无效（非计划，需求确认，供应确认）的需求预留", "0151515153517000020883", SubSystemType.MFG)?.Replace("'", "''");
			// Demand pass: BusinessQty is the planned-order BOM entry's FBASEMUSTQTY, which is
			// NULL when that entry no longer exists.
			var sql = $@" 
SELECT {RLFieldNames}, 
T1.FSEQ AS BillSeq, 
T1.FBASEMUSTQTY AS BusinessQty, 
N'{expMsg}' AS ExpMsg 
FROM {RDAOption.TM_PLN_RESERVELINK} TRL 
LEFT JOIN T_PLN_PLBOMENTRY T1 ON T1.FENTRYID=TRL.FINTDEMANDENTRYID AND TRL.FDEMANDFORMID='PLN_PLANORDER' 
WHERE TRL.FDEMANDFORMID='PLN_PLANORDER' AND NOT EXISTS ( 
    SELECT 1 FROM T_PLN_PLANORDER TT WHERE TT.FRELEASESTATUS IN('0','1','2') AND TT.FFIRMQTY>0 AND TT.FID=TRL.FINTDEMANDID ) 
";
			DynamicObjectCollection dyc = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sql, null, null,
																					 System.Data.CommandType.Text);

			this.AddExpEntry(dyc, "D");

			// expMsg, sql and dyc are reused for the supply pass; the demand rows were already
			// handed to AddExpEntry above.
			expMsg = ResManager.LoadKDString("计划订单已删除或业务状态无效（非计划，需求确认，供应确认）的供应预留", "0151515153517000020884", SubSystemType.MFG)?.Replace("'", "''");
			// Supply pass: BillSeq is fixed at 0 because the supply is matched on the order
			// header, and BusinessQty falls back to 0.0 when the order row is gone.
			sql = $@" 
SELECT {RLEFieldNames}, 
0 AS BillSeq, 
ISNULL(T0.FBASEFIRMQTY, 0.0) AS BusinessQty, 
N'{expMsg}' AS ExpMsg 
FROM {RDAOption.TM_PLN_RESERVELINKENTRY} TRLE 
LEFT JOIN T_PLN_PLANORDER T0 ON T0.FID=TRLE.FINTSUPPLYID AND TRLE.FSUPPLYFORMID='PLN_PLANORDER' 
LEFT JOIN {RDAOption.TM_PLN_RESERVELINK} TRL ON TRL.FID=TRLE.FID 
WHERE TRLE.FSUPPLYFORMID='PLN_PLANORDER' AND NOT EXISTS ( 
    SELECT 1 FROM T_PLN_PLANORDER TT WHERE TT.FRELEASESTATUS IN('0','1','2') AND TT.FFIRMQTY>0 AND TT.FID=TRLE.FINTSUPPLYID ) 
";
			dyc = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sql, null, null,
																					 System.Data.CommandType.Text);

			this.AddExpEntry(dyc, "S");
		}
	}
}
