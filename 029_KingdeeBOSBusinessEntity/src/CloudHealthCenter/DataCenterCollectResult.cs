/*
 * Base record for per-data-center results: host, data center id and database name.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    [Serializable]
    public class DataCenterCollectResult
    {
        public String HostId { set; get; }
        public String DataCenterId { get; set; }

        public string DataBaseName { get; set; }
    }
}
