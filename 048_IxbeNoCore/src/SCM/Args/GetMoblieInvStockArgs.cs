/*
 * Serializable query for a mobile stock lookup by material, search text, flex value, and lists of
 * stock organization and stock IDs.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;

namespace IxbeNo.Core.SCM.Args
{
    [Serializable]
    public class GetMoblieInvStockArgs
    {
        public string SearchItems { get; set; }
        public long MasterId { get; set; }
        public long MaterialId { get; set; }
        public string flex { get; set; }
        public List<long> StockOrgIdList { get; set; }
        public List<long> StockIdList { get; set; } 

        public GetMoblieInvStockArgs()
        {
            // Both ID lists start empty so callers can add to them without a null check.
            StockOrgIdList = new List<long>();
            StockIdList = new List<long>();
        }
    }
}
