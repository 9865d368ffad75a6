/*
 * Sets the quantity factor and weight on the shared option. It picks a quantity priority table for
 * the material, converts the order quantity into that table's base unit, and takes the bracket
 * with the largest start not above the converted quantity. Organization flags and weights are
 * cached per organization in the option, like the other factor steps.
 */
using System.Linq;
using Kingdee.BOS;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.PriorityCalc.CalAction
{
    public class CalcQtyAction : AbstractCalAction
    {
        public CalcQtyAction(Context ctx, PriorityCalcOption option) : base(ctx, option)
        {
        }

        public override void Do()
        {
            base.Do();
            #region 数量优先级

            //方案-是否计算数量 参数MFG_PLNParam.IsCalcAmountLoad
            Option.QtyFactor = 0;
            // Zeroed up front so every early return below leaves quantity contributing nothing to
            // Cal.
            Option.QtyWeight = 0;
            bool isCalcQtyPress = true;
            if (!Option.DctIsCalcQtyPress.TryGetValue(Option.OrgId, out isCalcQtyPress))
            {
                isCalcQtyPress = AppServiceContext.GetMFGService<MFG.Contracts.ICommonService>().GetSystemProfile<bool>(Context, Option.OrgId, "MFG_PLNParam", "IsCalcAmountLoad");
                Option.DctIsCalcQtyPress[Option.OrgId] = isCalcQtyPress;
            }
            if (!isCalcQtyPress)
                return;

            //取物料属性“数量优先级”；为空则取同单位组的通用数量优先级参数
            long qtyPriorityId = 0;
            long qtyFactorBaseUnitId = 0;
            long unitGroupId = 0;
            DynamicObject qtyFactorData;
            // Without material data all three ids stay 0, which sends the lookup below to the
            // general table for unit group 0.
            if (Option.DctMtrlFactorDatas.TryGetValue(Option.MaterialId, out qtyFactorData))
            {
                qtyPriorityId = qtyFactorData.GetDynamicValue<long>("FQTYFACTORID");
                qtyFactorBaseUnitId = qtyFactorData.GetDynamicValue<long>("FBASEUNITID");
                unitGroupId = qtyFactorData.GetDynamicValue<long>("FUNITGROUPID");
            }
            DynamicObject qtyQpriorityData;
            if (qtyPriorityId == 0)
            {
                // With no material-specific table, the first table with PARAMTYPE "2" that is
                // flagged general and shares the material's unit group is used.
                qtyQpriorityData = Option.DctProprityDatas.Values.Where(w => w.GetDynamicValue<string>("PARAMTYPE") == "2"
                                                   && w.GetDynamicValue<bool>("ISGENERALPARAM")
                                                   && w.GetDynamicValue<long>("UnitGroup_Id") == unitGroupId).FirstOrDefault();
            }
            else
            {
                // An id missing from DctProprityDatas leaves the out value null, which the check
                // below turns into an early return.
                Option.DctProprityDatas.TryGetValue(qtyPriorityId, out qtyQpriorityData);
            }
            if (qtyQpriorityData.IsNullOrEmpty())
                return;
            var qtyLst = qtyQpriorityData.GetDynamicValue<DynamicObjectCollection>("Entity");
            // The table's unit comes from its first entry; an empty entry list gives 0.
            long qtyQpriorityBaseUnitId = qtyLst.IsEmpty() ? 0 : qtyLst.First().GetDynamicValue<long>("BaseUnitID_Id");
            UnitConvert mtrlDestQtyConvert = AppServiceContext.BDService.GetUnitConvertRate(Context, new GetUnitConvertRateArgs
            {
                MasterId = 0,
                SourceUnitId = qtyFactorBaseUnitId,
                DestUnitId = qtyQpriorityBaseUnitId
            });
            var destQty = mtrlDestQtyConvert.ConvertQty(Option.Qty, "");
            // E.g. with starts 0, 100 and 500 and a converted quantity of 250, starts 0 and 100
            // qualify, and the last after ordering (100) supplies the priority; a quantity below
            // every start matches nothing.
            var qtyFactor = qtyLst.Where(w => w.GetDynamicValue<decimal>("BaseQtyStart") <= destQty).OrderBy(o => o.GetDynamicValue<decimal>("BaseQtyStart")).LastOrDefault();

            if (qtyFactor.IsNullOrEmpty())
                return;
            Option.QtyFactor = qtyFactor.GetDynamicValue<int>("Priority");
            decimal qtyWigthTmp = 0;
            if (Option.DctQtyWeight.TryGetValue(Option.OrgId, out qtyWigthTmp))
            {
                Option.QtyWeight = qtyWigthTmp;
            }
            else
            {
                // The weight is only looked up once a bracket has matched, so it stays 0
                // otherwise, and it is then cached in DctQtyWeight.
                Option.QtyWeight = AppServiceContext.GetMFGService<MFG.Contracts.ICommonService>().GetSystemProfile<decimal>(Context, Option.OrgId, "MFG_PLNParam", "AmountWeight");
                Option.DctQtyWeight[Option.OrgId] = Option.QtyWeight;
            }
            #endregion
        }

    }
}
