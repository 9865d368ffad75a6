/*
 * Matches one address by comparing the configured text with the incoming address's
 * IpAddressString, ignoring case.
 */
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.IPSecurity.Rule
{
    /// <summary>
    /// SingleIPMatchRule
    /// </summary>
    public class SingleIPMatchRule : IIPMatchRule
    {
        /// <summary>
        /// The _strip address
        /// </summary>
        private string _strIpAddress = string.Empty;
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleIPMatchRule"/> class.
        /// </summary>
        /// <param name="strIpAddres">The string ip addres.</param>
        public SingleIPMatchRule(string strIpAddres)
        {
            _strIpAddress = strIpAddres;
            // The text is stored before this check, but an empty value still makes the constructor
            // throw, so no instance ever holds one.
            if (StringUtils.IsEmpty(strIpAddres))
            {
                throw new System.ArgumentException("the parameter strIpAddres is null or empty.");
            }
        }
        /// <summary>
        /// Determines whether the specified ip address is match.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns></returns>
        public bool IsMatch(IPAddressExtend ipAddress)
        {
            // The comparison is textual, so the configured address must be written the way
            // IPAddress.ToString prints it. For example, "0:0:0:0:0:0:0:1" never equals "::1".
            if (string.Equals(_strIpAddress, ipAddress.IpAddressString, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }
    }
}
