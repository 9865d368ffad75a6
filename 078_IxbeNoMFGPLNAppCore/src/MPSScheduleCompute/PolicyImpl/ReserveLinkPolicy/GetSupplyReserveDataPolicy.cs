/*
 * Loads the reservations already made against the compute bill's SupplyData rows and takes those
 * quantities off the supply before scheduling. Each supply row becomes a source-bill reference,
 * and the service is queried by supply. Reserved base quantities are summed per form, internal id
 * and entry key. The sums are then subtracted from BaseQty and BaseSupplyQty on the matching rows.
 * Rows with nothing left to allocate are removed from the bill's collection, so later policies see
 * only supply that is still free.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.ReserveLinkPolicy
{
	/// <summary>
	/// 获取预留数据策略（按供应查询）
	/// </summary>
	public class GetSupplyReserveDataPolicy : AbstractMPSDataPolicy
	{
		/// <summary>
		/// 按供应队列查询预留数据
		/// </summary>
		public override void Run()
		{
            DynamicObjectCollection computeDatas = this.Option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("SupplyData", null);
			List<OriBillInfo> oriBillInfos = new List<OriBillInfo>();
			foreach (DynamicObject computeData in computeDatas)
			{
				OriBillInfo oriBillInfo = new OriBillInfo();
				oriBillInfo.BillNo = computeData.GetDynamicValue<string>("RelationBillNo", null);
				oriBillInfo.FormID = computeData.GetDynamicValue<string>("RelationFormId_Id", null);
				oriBillInfo.InterID = computeData.GetDynamicValue<string>("RelationInterId", null);
				oriBillInfo.EntryID = computeData.GetDynamicValue<string>("RelationEntryId", string.Empty).Trim();
				oriBillInfos.Add(oriBillInfo);
            }
            var service = AppServiceContext.GetService<IReserveLinkQueryService>();
            var reserveLinkDatas = service.GetReserveLinkByType(this.Context, oriBillInfos, PLN_ReserveModel.Enu_ReserveQueryType.KdSupply);
			Dictionary<string/*按供应的单据类型_单据内码_行内码*/, decimal /*已预留总数量*/> dicReserve = new Dictionary<string, decimal>();
            if (!ListUtils.IsEmpty(reserveLinkDatas))
			{
				//先把已经按此供应进行预留的数量总和，统计为一个字典
				foreach (var item in reserveLinkDatas)
				{
					var rowData= (ReserveLinkView)item;
					foreach (ReserveLinkView.Entity re in rowData.EntityList)
					{
						// Trimming the entry id here, as in the lookup key built below, means
						// a padded RelationEntryId on a compute row will still match.
						string dicKey = $"{re.SupplyFormID_Id}_{re.SupplyInterID}_{re.SupplyEntryID.Trim()}";
						// Several link entries can point at the same supply line, and their
						// quantities add up; entries of 30 and 20 give 50.
						if (!dicReserve.ContainsKey(dicKey))
							dicReserve[dicKey] = 0;
						dicReserve[dicKey] += re.BaseSupplyQty;
					}
				}
            }
			//修正已分配后的数量
			string keyBase;
			decimal SumQty;
			long lessThan = 0, zeroThanQty = 0;
			foreach (var demand in computeDatas)
			{
				keyBase = $"{demand.GetDynamicValue<string>("RelationFormId_Id", null)}_{demand.GetDynamicValue<string>("RelationInterId", null)}_{demand.GetDynamicValue<string>("RelationEntryId", string.Empty).Trim()}";
				// Supply rows with no reservation keep their quantities unchanged.
				if (dicReserve.TryGetValue(keyBase, out SumQty))
				{
					var QtyOld= demand.GetDynamicValue<decimal>("BaseQty", 0m);
					demand.SetDynamicObjectItemValue("BaseQty", QtyOld- SumQty);
					//剩余数量校验
					var QtyNew = demand.GetDynamicValue<decimal>("BaseSupplyQty", 0m);
					// With BaseQty 100, BaseSupplyQty 80 and 50 reserved, the row ends with 50 and
					// 30.
					demand.SetDynamicObjectItemValue("BaseSupplyQty", QtyNew - SumQty);
					// When more is reserved than the supply row offered, the counter records it
					// and the row's quantity goes negative.
					if (QtyNew< SumQty)
					{
						lessThan++;
					}
				}
			}
			//去除可分配数量小于等于0的数据
			for(int i = computeDatas.Count-1; i >= 0 ;i--)
			{
				var demand = computeDatas[i];
				decimal noBackQty = 0;
					noBackQty = demand.GetDynamicValue<decimal>("BaseSupplyQty", 0m);
				// This also drops rows that had no reservation but already had zero or negative
				// supply, so this count can be larger than the shortfall count.
				if (noBackQty <= 0)
				{
					computeDatas.Remove(demand);
					zeroThanQty++;
				}
			}
            this.WriteProgressData(string.Format("按供应记录加载的预留关系{0}条.", reserveLinkDatas.Length));
            this.WriteProgressData(string.Format("可能存在供应数量<预留数量，数量异常的供应{0}条.", lessThan));
            this.WriteProgressData(string.Format("加载预留关系后，按供应数量-预留数量扣减小于0的供应{0}条.", zeroThanQty));
        }
    }
}
