/*
 * Pairs a demand row with the source demand it came from. The parameterless constructor starts
 * both as empty OriBillInfo objects; the two-argument one stores what it is given, including null.
 * SupplyRowInfo builds on this pair by adding a supply side.
 */
using System;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    [Serializable]
    public class DemandRowInfo
    {
        private OriBillInfo _srcDemandInfo;
        private OriBillInfo _demandInfo;

        public DemandRowInfo()
        {
            _srcDemandInfo = new OriBillInfo();
            _demandInfo = new OriBillInfo();
        }

        public DemandRowInfo(OriBillInfo srcDemandInfo, OriBillInfo demandInfo)
        {
            this._srcDemandInfo = srcDemandInfo;
			this._demandInfo = demandInfo;
        }

        public OriBillInfo SrcDemandInfo
        {
            get
            {
                return _srcDemandInfo;
            }
            set
            {
                _srcDemandInfo = value;
            }
        }

        public OriBillInfo DemandInfo
        {
            get
            {
                return _demandInfo;
            }
            set
            {
                _demandInfo = value;
            }
        }
    }
}
