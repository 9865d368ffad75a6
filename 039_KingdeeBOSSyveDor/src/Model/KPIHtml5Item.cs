/*
 * Carries one KPI result as plain settable properties: its id, name, amount, accounting system,
 * per-key values, organization ids, type and any error text. The constructor fills none of them,
 * so KPIValues and OrgIDs stay null until assigned.
 */
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.SyveDor.Model;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Kingdee.BOS.SyveDor.Model
{
    public class KPIHtml5Item
    {
        public long KPIID
        {
            get;
            set;
        }

        public string KPIName
        {
            get;
            set;
        }

        public float Amount
        {
            get;
            set;
        }

        public string AcctSystemName
        {
            get;
            set;
        }

        public long AcctSystemID
        {
            get;
            set;
        }

        public Dictionary<string, float> KPIValues
        {
            get;
            set;
        }

        public string ErrorMessage { get; set; }

        public List<long> OrgIDs
        {
            get;
            set;
        }

        public string KPIType
        {
            get;
            set;
        }
        public KPIHtml5Item()
        {
        }
    }
}
