/*
 * Describes one demand split: the source demand, the original demand row and the new row made from
 * it, together with the new row's quantity, priority, optional date and a yield rate. The
 * parameterless constructor creates empty OriBillInfo objects for all three rows, and the
 * three-argument one stores its arguments as given.
 */
using System;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    [Serializable]
    public class DemandSplictRow
    {
        private OriBillInfo _srcDemandInfo;
        private OriBillInfo _oriDemandInfo;
        private OriBillInfo _newDemandInfo;
        /// <summary>
        /// The field initializer runs before either constructor body, so YieldRate is 100 after
        /// both constructors; for example, new DemandSplictRow(a, b, c).YieldRate is 100 until it
        /// is set.
        /// </summary>
        private decimal _yieldRate = 100;

        public DemandSplictRow()
        {
            _srcDemandInfo = new OriBillInfo();
            _oriDemandInfo = new OriBillInfo();
            _newDemandInfo = new OriBillInfo();
        }

        public DemandSplictRow(OriBillInfo srcDemandInfo, OriBillInfo oriDemandInfo, OriBillInfo newDemandInfo)
        {
            this._srcDemandInfo = srcDemandInfo;
			this._oriDemandInfo = oriDemandInfo;
			this._newDemandInfo = newDemandInfo;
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

        public OriBillInfo OriDemandInfo
        {
            get
            {
                return _oriDemandInfo;
            }
            set
            {
                _oriDemandInfo = value;
            }
        }

        public OriBillInfo NewDemandInfo
        {
            get
            {
                return _newDemandInfo;
            }
            set
            {
                _newDemandInfo = value;
            }
        }

		public decimal NewDemandQty { get; set; }

		public long newDemandPriority { get; set; }

        /// <summary>
        /// Nullable, so readers must handle a split that carries no new date.
        /// </summary>
        public DateTime? NewDemandDate { get; set; }

        public decimal YieldRate
        {
            get
            {
                return _yieldRate;
            }
            set
            {
                _yieldRate = value;
            }
        }
    }
}
