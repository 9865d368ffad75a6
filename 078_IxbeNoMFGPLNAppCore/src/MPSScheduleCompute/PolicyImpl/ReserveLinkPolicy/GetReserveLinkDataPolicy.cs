/*
 * Reads the ComputeData rows of the compute bill and turns each into a source-bill reference (bill
 * number, form, internal id and entry id). It then asks the reserve-link query service for
 * reservations in which those bills are the demand side. When links come back, the whole list is
 * stored on the shared option. Each link is also indexed by demand form, internal id and entry id,
 * so later policies can find the reservation for a given demand row.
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
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.ReserveLinkPolicy
{
	/// <summary>
	/// 获取预留数据策略（按需求单据查询）
	/// </summary>
	public class GetReserveLinkDataPolicy : AbstractMPSDataPolicy
	{
		/// <summary>
		/// 按需求队列查询预留数据
		/// </summary>
		public override void Run()
		{
			DynamicObjectCollection computeDatas = this.Option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("ComputeData", null);
			List<OriBillInfo> oriBillInfos = new List<OriBillInfo>();
			foreach (DynamicObject computeData in computeDatas)
			{
				OriBillInfo oriBillInfo = new OriBillInfo();
				oriBillInfo.BillNo = computeData.GetDynamicValue<string>("RelationBillNo",null);
				oriBillInfo.FormID = computeData.GetDynamicValue<string>("RelationFormId_Id",null);
				oriBillInfo.InterID = computeData.GetDynamicValue<string>("RelationInterId",null);
				// Only the entry id falls back to an empty string when missing; the other fields
				// fall back to null.
				oriBillInfo.EntryID = computeData.GetDynamicValue<string>("RelationEntryId", string.Empty);
				oriBillInfos.Add(oriBillInfo);
            }
            var service = AppServiceContext.GetService<IReserveLinkQueryService>();
            var reserveLinkDatas = service.GetReserveLinkByType(this.Context, oriBillInfos, PLN_ReserveModel.Enu_ReserveQueryType.KdDemand);
			if (!ListUtils.IsEmpty(reserveLinkDatas))
			{
				this.Option.ReserveLinkDatas = reserveLinkDatas.ToList();
				foreach (var item in reserveLinkDatas)
				{
					var rowData=(ReserveLinkView)item;
					// For example, demand form A, internal id 100 and entry 5 give the key
					// "A_100_5".
					string dicKey= $"{rowData.DemandFormID_Id}_{rowData.DemandInterID}_{rowData.DemandEntryID}";
					// The indexer overwrites, so if two links share a demand key, only the later
					// one is kept.
					this.Option.DicReserveLinkDatas[dicKey] =(DynamicObject)rowData;
                }
            }
            this.WriteProgressData(string.Format("按需求队列获取预留关系{0}条记录.", reserveLinkDatas.Length));
        }
    }
}
