/*
 * Parameter set for allocating base data in batches: AllocationParameterInfo plus the counts
 * PKIdCount and OrgCount, with a way to derive a plain AllocationParameterInfo from it.
 */
using System.Collections.Generic;

using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS;

namespace Kingdee.BOS.Core.BaseData
{
    public class BatchAllocationParameterInfo : AllocationParameterInfo
    {
        public int PKIdCount { get; set; }
        public int OrgCount { get; set; }
        public BatchAllocationParameterInfo(BusinessInfo baseDataBusinessInfo)
            : base(baseDataBusinessInfo)
        {
        }
        public BatchAllocationParameterInfo(BusinessInfo baseDataBusinessInfo, long createOrgId)
            : base(baseDataBusinessInfo, createOrgId)
        {

        }
        /// <summary>
        /// Builds a new AllocationParameterInfo that copies the creation organization, business
        /// info, run way, log id, DestOrgId, inherit path, auto submit and audit flag, log flag,
        /// operation number and parameters, but starts with empty DestOrgIds and PkIds for the
        /// caller to fill per batch; PKIdCount and OrgCount are not carried over.
        /// </summary>
        public AllocationParameterInfo GetAllocationParameterInfo()
        {
            return new AllocationParameterInfo(this.BaseDataBusinessInfo, this.CreateOrgId)
            {
                AllocateLogId = this.AllocateLogId,
                AllocationRunWay = this.AllocationRunWay,
                BaseDataBusinessInfo = this.BaseDataBusinessInfo,
                CreateOrgId = this.CreateOrgId,
                DestOrgId = this.DestOrgId,
                DestOrgIds = new long[] { },
                InheritPath = this.InheritPath,
                IsAutoSubmitAndAudit = this.IsAutoSubmitAndAudit,
                IsLogResult = this.IsLogResult,
                OperationNumber = this.OperationNumber,
                Parameters = this.Parameters,
                PkIds = new List<string>(),

            };
        }
    }
}
