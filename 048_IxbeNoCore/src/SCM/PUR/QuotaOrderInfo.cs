/*
 * Carries the inputs for a quota order run: requisition header and entry ids, the organization,
 * summary fields as text, and a flag. Each property only wraps its field.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.PUR
{
    public class QuotaOrderInfo
    {
        /// <summary>
        /// Both id lists start as null and are never created here, so a caller must assign them
        /// before anything enumerates them.
        /// </summary>
        List<long> lstFids;

        public List<long> LstFids
        {
            get { return lstFids; }
            set { lstFids = value; }
        }
        List<long> lstEntryIds;

        public List<long> LstEntryIds
        {
            get { return lstEntryIds; }
            set { lstEntryIds = value; }
        }
        long orgId;

        public long OrgId
        {
            get { return orgId; }
            set { orgId = value; }
        }
        string summaryFields;

        public string SummaryFields
        {
            get { return summaryFields; }
            set { summaryFields = value; }
        }
        bool chkMtono;

        public bool ChkMtono
        {
            get { return chkMtono; }
            set { chkMtono = value; }
        }
    }
}
