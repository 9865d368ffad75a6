/*
 * Wraps an address with its text form and with flags telling whether it is IPv4 or IPv6. Match
 * rules receive this wrapper, so each rule can compare either the text or the parsed address.
 */
using System.Net;
using System.Net.Sockets;

namespace Kingdee.BOS.Core.IPSecurity
{
    /// <summary>
    /// IPAddressExtend
    /// </summary>
    public class IPAddressExtend
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressExtend"/> class.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        public IPAddressExtend(IPAddress ipAddress)
        {
            this.IPAddress = ipAddress;
            // A null address leaves the text null and both flags false.
            if (this.IPAddress != null)
            {
                // The text is the output of IPAddress.ToString, so it is in that method's
                // normalised form rather than the form in which the address was written.
                this.IpAddressString = ipAddress.ToString();
                this.IsIPV4 = this.IPAddress.AddressFamily == AddressFamily.InterNetwork;
                this.IsIPV6 = this.IPAddress.AddressFamily == AddressFamily.InterNetworkV6;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressExtend"/> class.
        /// </summary>
        /// <param name="strIpAddress">The string ip address.</param>
        public IPAddressExtend(string strIpAddress)
        {
            IPAddress ipAddress = null;
            // The text is stored exactly as given, even when parsing fails. In that case IPAddress
            // stays null and both flags stay false, so callers must not assume IPAddress is set.
            this.IpAddressString = strIpAddress;
            if (System.Net.IPAddress.TryParse(strIpAddress, out ipAddress))
            {
                this.IPAddress = ipAddress;
                this.IsIPV4 = this.IPAddress.AddressFamily == AddressFamily.InterNetwork;
                this.IsIPV6 = this.IPAddress.AddressFamily == AddressFamily.InterNetworkV6;
            }
        }
        /// <summary>
        /// Gets the IP address.
        /// </summary>
        /// <value>
        /// The IP address.
        /// </value>
        public IPAddress IPAddress { get; private set; }
        /// <summary>
        /// Gets or sets the ip address string.
        /// </summary>
        /// <value>
        /// The ip address string.
        /// </value>
        public string IpAddressString { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is ipv4.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is ipv4; otherwise, <c>false</c>.
        /// </value>
        public bool IsIPV4 { get; private set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is ipv6.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is ipv6; otherwise, <c>false</c>.
        /// </value>
        public bool IsIPV6 { get; private set; }
    }
}
