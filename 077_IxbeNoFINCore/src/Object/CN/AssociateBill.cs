/*
 * Holds a link from a source bill id to an associated bill id, with FormId naming the upstream
 * bill type; it stores data and has no behaviour.
 */
using System;

namespace IxbeNo.FIN.Core.Object.CN
{
    public class AssociateBill
    {
        /// <summary>
        /// 来源单据Id
        /// </summary>
        public long SrcBillId
        {
            get;
            set;
        }

        /// <summary>
        /// 关联单据Id
        /// </summary>
        public long AssociateBillId
        {
            get;
            set;
        }

        /// <summary>
        /// 单据标识，上游单据标识
        /// </summary>
        public string FormId
        {
            get;
            set;
        }
    }
}
