/*
 * Status of a site at a given time, with the site's id and its MC URL.
 */
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    public class SiteStateInfo
    {
        public DateTime Time { get; set; }

        public SiteStatus SiteStatus { get; set; }

        public string Id { get; set; }

        public string McUrl { get; set; }
    }
}
