/*
 * Carries one converted row between reserve steps: the source, target and inventory bill infos,
 * plus customer, department, employee and supply organization ids and two quantities. It can be
 * built empty, from a source/target pair, or implicitly from a BusinessFlowConvertInfo, so
 * platform conversion results can be passed wherever a ConvertRowInfo is expected.
 */
using System;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    [Serializable]
    public class ConvertRowInfo
    {
        private OriBillInfo _srcBillInfo;
        private OriBillInfo _targetBillInfo;
        private OriBillInfo _InventoryInfo;
        private long _CustId;
        private long _DeptId;
        private long _EmpId;

        public ConvertRowInfo()
        {
            // The parameterless path gives all three bill infos non-null empty objects and zeroes
            // the three ids.
            _srcBillInfo = new OriBillInfo();
            _targetBillInfo = new OriBillInfo();
            _InventoryInfo = new OriBillInfo();

            _CustId = 0;
            _DeptId = 0;
            _EmpId = 0;
        }

        /// <summary>
        /// This constructor sets only the source and target bill infos. InventoryInfo stays null,
        /// and the ids, SupplyOrgId and the quantities keep their default of zero.
        /// </summary>
        public ConvertRowInfo(OriBillInfo srcBillInfo, OriBillInfo targetBillInfo)
        {
            this._srcBillInfo = srcBillInfo;
			this._targetBillInfo = targetBillInfo;
        }

        public OriBillInfo SrcBillInfo
        {
            get
            {
                return _srcBillInfo;
            }
            set
            {
                _srcBillInfo = value;
            }
        }

        public OriBillInfo TargetBillInfo
        {
            get
            {
                return _targetBillInfo;
            }
            set
            {
                _targetBillInfo = value;
            }
        }

        public OriBillInfo InventoryInfo
        {
            get
            {
                return _InventoryInfo;
            }
            set
            {
                _InventoryInfo = value;
            }
        }

        public long CustId
        {
            get
            {
                return _CustId;
            }
            set
            {
                _CustId = value;
            }
        }

        public long DeptId
        {
            get
            {
                return _DeptId;
            }
            set
            {
                _DeptId = value;
            }
        }

        public long EmpId
        {
            get
            {
                return _EmpId;
            }
            set
            {
                _EmpId = value;
            }
        }

        public long SupplyOrgId { get; set; }

		public decimal BaseQty { get; set; }

        public decimal SecInvQty { get; set; }

        /// <summary>
        /// Assigns the same bill info objects held by blConvertRow and maps BaseConvertQty to
        /// BaseQty. CustId, DeptId and EmpId come out as zero. A null argument throws
        /// NullReferenceException at the first property read.
        /// </summary>
        public static implicit operator ConvertRowInfo(BusinessFlowConvertInfo blConvertRow)
        {
            return new ConvertRowInfo()
            {
                SrcBillInfo = blConvertRow.SrcBillInfo,
                TargetBillInfo = blConvertRow.TargetBillInfo,
                InventoryInfo = blConvertRow.InventoryInfo,
                SupplyOrgId = blConvertRow.SupplyOrgId,
                BaseQty = blConvertRow.BaseConvertQty,
                SecInvQty = blConvertRow.SecInvQty
            };
        }
    }
}
