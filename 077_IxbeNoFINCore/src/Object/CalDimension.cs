/*
 * Holds one organization's cost-accounting context: accounting system, organization, policy,
 * current and start periods, and status flags. It also looks up that context's dimension id in a
 * row collection given to the constructor. DimensionId is computed from the current AcctSystemId,
 * AcctOrgId and AcctPolicyId, so those three must be set before it returns anything but 0.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 成本维度信息
    /// </summary>
    public class CalDimension
    {
        /// <summary>
        /// Rows searched by GetDimensionId; with the parameterless constructor this stays null and
        /// DimensionId is always 0.
        /// </summary>
        private DynamicObjectCollection _dimensions;
        public long AcctSystemId { get; set; }
        public long AcctOrgId { get; set; }
        public NumberNameId AcctOrg { get; set; }
        public long AcctPolicyId { get; set; }
        public int CurYear { get; set; }
        public int CurPeriod { get; set; }
        public long CurrencyId { get; set; }
        public int StartYear { get; set; }
        public int StartPeriod { get; set; }
        public bool IsCloseOpenStatus { get; set; }
        public bool IsStarted { get; set; }
        public bool IsEndInit { get; set; }
        public bool IsDefSys { get; set; }
        public bool IsChxNoCostAlloct { get; set; }
        public bool IsChxNoStockAdj { get; set; }

        public CalDimension()
        {
        }

        public CalDimension(DynamicObjectCollection dimensions)
        {
            _dimensions = dimensions;
        }

        /// <summary>
        /// Nothing is cached: each read reruns the lookup, so changing any of the three ids changes
        /// the result.
        /// </summary>
        public long DimensionId
        {
            get
            {
                return GetDimensionId();
            }
        }

        /// <summary>
        /// 开帐后，组织是否执行实际成本工作业务
        /// </summary>
        public bool ActivityCost { get; set; }

        /// <summary>
        /// 组织一次开帐时结账日期
        /// </summary>
        public string StopCBDate { get; set; }
        /// <summary>
        /// 组织一次开帐时结账的结账人
        /// </summary>
        public long StopCBModifier { get; set; }

        /// <summary>
        /// Returns 0 when any of the three ids is 0 or there are no rows. Otherwise it keeps the
        /// rows whose FACCTSYSTEMID, FFINORGID and FACCTPOLICYID all equal the properties and
        /// returns FDIMENSIONID of the first match in collection order, or 0 if none match. For
        /// example, ids 1, 100 and 2 matching two rows with dimensions 7 then 9 give 7.
        /// </summary>
        private long GetDimensionId()
        {
            if (AcctSystemId == 0 || AcctOrgId == 0 || AcctPolicyId == 0)
            {
                return 0;
            }
            if (_dimensions == null || _dimensions.Count == 0)
            {
                return 0;
            }
            long dsnId = 0;
            var dsnIds = _dimensions.Where(r => Convert.ToInt64(r["FACCTSYSTEMID"]) == AcctSystemId
                && Convert.ToInt64(r["FFINORGID"]) == AcctOrgId
                && Convert.ToInt64(r["FACCTPOLICYID"]) == AcctPolicyId).Select(r => Convert.ToInt64(r["FDIMENSIONID"])).ToList();

            if (dsnIds != null && dsnIds.Count > 0)
            {
                dsnId = dsnIds[0];
            }

            return dsnId;
        }
    }
}
