/*
 * Flat identity record for one application host: its id, numeric role type with a text
 * description, IPv4 address, operating system and host name.
 */
namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    public class AppHostBaseInfo
    {
        public string HostId { get; set; }
        public int RoleType { get; set; }
        public string RoleDesc { get; set; }
        public string Ip4 { get; set; }
        public string OS { get; set; }
        public string HostName { get; set; }
    }
}
