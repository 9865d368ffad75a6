/*
 * Serializable filter for querying logged-on users by tenant, data center and site. UserId is
 * nullable and UserIds holds a list, so a query can name one user, several users, or none.
 */
using Kingdee.BOS.JSON;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    [Serializable]
    public class LoggedOnUserQueryPara
    {
        public string TenantId { get; set; }

        public string DBId { get; set; }
        public bool IsAll { get; set; }
        public string SiteId { get; set; }
        public long? UserId { get; set; }
        public List<long> UserIds { get; set; }
    }
}
