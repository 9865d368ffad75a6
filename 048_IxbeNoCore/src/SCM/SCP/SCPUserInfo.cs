namespace IxbeNo.Core.SCM.SCP
{
    /// <summary>
    /// A supplier-collaboration user as the SCP mobile service hands it out (058 SCPMobileService).
    /// </summary>
    public class SCPUserInfo
    {
        public long UserId { get; set; }

        public string UserName { get; set; }

        public string SupplierName { get; set; }

        public string SupplierNumber { get; set; }

        public string EMail { get; set; }

        public string Phone { get; set; }

        /// <summary>"1" enabled, "2" forbidden.</summary>
        public string Status { get; set; }

        public string SupplierEid { get; set; }
    }
}
