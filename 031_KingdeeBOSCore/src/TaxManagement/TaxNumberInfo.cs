/*
 * Carries an organization's code, name and key together with its tax number.
 */
namespace Kingdee.BOS.Core.TaxManagement
{
    public class TaxNumberInfo
    {
        public string OrganizationCode { get; set; }
        public string OrganizationName { get; set; }
        public string TaxNumber { get; set; }
        public long OrgKey { get; set; }
    }
}
