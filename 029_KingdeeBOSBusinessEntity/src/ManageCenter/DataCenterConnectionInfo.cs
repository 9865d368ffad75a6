/*
 * Serializable record of a data center's id, name and code, together with its connection text.
 */
using System;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
	[Serializable]
    public class DataCenterConnectionInfo
    {
        public string DBId { get; set; }

        public string DBName { get; set; }

        public string DBCode { get; set; }
        
        public string Connection { get; set; }
    }
}
