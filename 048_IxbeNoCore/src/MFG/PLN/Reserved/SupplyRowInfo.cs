/*
 * Extends DemandRowInfo with the supply row tied to that demand, plus a base quantity, yield rate
 * and link type. The parameterless constructor gives all three bill infos non-null empty objects.
 */
using System;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    [Serializable]
    public class SupplyRowInfo :DemandRowInfo
    {
        private OriBillInfo _supplyInfo;

        public SupplyRowInfo() : base()
        {
            _supplyInfo = new OriBillInfo();
        }

        public SupplyRowInfo(OriBillInfo srcDemandInfo, OriBillInfo demandInfo,OriBillInfo supplyInfo)
            : base(srcDemandInfo, demandInfo)
        {
            this._supplyInfo = supplyInfo;
        }

        public OriBillInfo SupplyInfo
        {
            get
            {
                return _supplyInfo;
            }
            set
            {
                _supplyInfo = value;
            }
        }

        public decimal BaseQty { get; set; }

        /// <summary>
        /// Unlike DemandSplictRow, which starts at 100, this yield rate starts at 0 until it is
        /// set.
        /// </summary>
        public decimal YieldRate { get; set; }

        public string LinkType { get; set; }
    }
}
