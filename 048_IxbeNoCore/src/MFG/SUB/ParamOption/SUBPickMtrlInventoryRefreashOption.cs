/*
 * Serializable pair of one stock organization id and a list of material ids.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    [Serializable]
    public class SUBPickMtrlInventoryRefreashOption
    {
        public long stockOrgId { get; set; }
        public List<long> materialId { get; set; } 
    }
}
