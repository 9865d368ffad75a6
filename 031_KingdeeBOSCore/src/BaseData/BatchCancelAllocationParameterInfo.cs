/*
 * Parameter set for cancelling base-data allocation in batches: CancelAllocationParameterInfo plus
 * PKIdCount and OrgCount, with a way to derive a plain CancelAllocationParameterInfo from it.
 */
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS;
namespace Kingdee.BOS.Core.BaseData
{
    public class BatchCancelAllocationParameterInfo : CancelAllocationParameterInfo
    {
        public int PKIdCount { get; set; }
        public int OrgCount { get; set; }
        public BatchCancelAllocationParameterInfo(BusinessInfo baseDataBusinessInfo)
            : base(baseDataBusinessInfo)
        {
        }
        public BatchCancelAllocationParameterInfo(BusinessInfo baseDataBusinessInfo, long createOrgId)
            : base(baseDataBusinessInfo, createOrgId)
        {

        }
        /// <summary>
        /// Builds a new CancelAllocationParameterInfo with the same creation organization, business
        /// info, run way, log id, DestOrgId, inherit path, log flag, operation number and
        /// parameters, but with empty DestOrgIds and PkIds for the caller to fill; no submit or
        /// audit flag is copied, and the batch counts are dropped.
        /// </summary>
        public CancelAllocationParameterInfo GetAllocationParameterInfo()
        {
            return new CancelAllocationParameterInfo(this.BaseDataBusinessInfo, this.CreateOrgId)
            {
                AllocateLogId = this.AllocateLogId,
                AllocationRunWay = this.AllocationRunWay,
                BaseDataBusinessInfo = this.BaseDataBusinessInfo,
                CreateOrgId = this.CreateOrgId,
                DestOrgId = this.DestOrgId,
                DestOrgIds = new long[] { },
                InheritPath = this.InheritPath,
                IsLogResult = this.IsLogResult,
                OperationNumber = this.OperationNumber,
                Parameters = this.Parameters,
                PkIds = new List<string>(),

            };
        }
    }

}
