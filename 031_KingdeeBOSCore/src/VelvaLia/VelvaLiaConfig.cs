namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// Settings for linking a data center to a VelvaLia account and app.
    /// </summary>
    public class VelvaLiaConfig
    {
        public string GDCid { get; set; }

        public string DataCenterId { get; set; }

        public string DataCenterNumber { get; set; }

        public string DataCenterName { get; set; }

        public string Eid { get; set; }

        public string Openid { get; set; }

        public string Name { get; set; }

        public string AppId { get; set; }
        public int RuleType
        {
            get;
            set;
        }
        public string Url { get; set; }
    }
}
