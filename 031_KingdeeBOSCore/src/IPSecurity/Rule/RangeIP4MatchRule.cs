/*
 * Matches IPv4 addresses that lie between two bounds, inclusive at both ends, by comparing the
 * numeric AddressLong values that IP4AddressExtend computes. The bounds are parsed and checked
 * once in the constructor, which throws for empty text, unparsable text or a lower bound above the
 * upper one. IPv6 addresses never match.
 */
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.IPSecurity.Rule
{
    /// <summary>
    /// RangeIP4MatchRule
    /// </summary>
    public class RangeIP4MatchRule : IIPMatchRule
    {
        /// <summary>
        /// The ip address ex1
        /// </summary>
        private IP4AddressExtend _ip4AddressExtend1 = null;
        /// <summary>
        /// The ip address ex2
        /// </summary>
        private IP4AddressExtend _ip4AddressExtend2 = null;
        /// <summary>
        /// The _strip address1
        /// </summary>
        private string _strIpAddress1 = string.Empty;
        /// <summary>
        /// The _strip address2
        /// </summary>
        private string _strIpAddress2 = string.Empty;
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeIP4MatchRule"/> class.
        /// </summary>
        /// <param name="strIpAddres1">The string ip addres1.</param>
        /// <param name="strIpAddres2">The string ip addres2.</param>
        /// <exception cref="System.ArgumentException">
        /// the parameter strIpAddres1 is null or empty.
        /// or
        /// the parameter strIpAddres2 is null or empty.
        /// or
        /// the parameter strIpAddres1 is more then strIpAddres2.strIpAddres1: + strIpAddres2 + ,strIpAddres1: + strIpAddres1
        /// </exception>
        public RangeIP4MatchRule(string strIpAddres1, string strIpAddres2)
        {
            if (StringUtils.IsEmpty(strIpAddres1))
            {
                throw new System.ArgumentException("the parameter strIpAddres1 is null or empty.");
            }
            if (StringUtils.IsEmpty(strIpAddres2))
            {
                throw new System.ArgumentException("the parameter strIpAddres2 is null or empty.");
            }
            // IP4AddressExtend uses IPAddress.Parse, so an invalid bound throws FormatException
            // rather than ArgumentException.
            _ip4AddressExtend1 = new IP4AddressExtend(strIpAddres1);
            _ip4AddressExtend2 = new IP4AddressExtend(strIpAddres2);
            // Equal bounds are allowed and form a range of a single address.
            if (_ip4AddressExtend1.AddressLong > _ip4AddressExtend2.AddressLong)
            {
                throw new System.ArgumentException(string.Format("the parameter strIpAddres1 is more then strIpAddres2.strIpAddres1:{0},strIpAddres1:{1}", strIpAddres2, strIpAddres1));
            }
        }
        /// <summary>
        /// Determines whether the specified ip address is match.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns></returns>
        public bool IsMatch(IPAddressExtend ipAddress)
        {
            // IPv6 is turned away before any numeric conversion.
            if (ipAddress.IsIPV6)
            {
                return false;
            }
            IP4AddressExtend ip4AddressExtend = new IP4AddressExtend(ipAddress.IPAddress);
            // Both ends are inclusive. With bounds whose numeric values are 100 and 200, the
            // values 100, 150 and 200 match, while 99 and 201 do not.
            if (ip4AddressExtend.AddressLong < _ip4AddressExtend1.AddressLong
                 || ip4AddressExtend.AddressLong > _ip4AddressExtend2.AddressLong)
            {
                return false;
            };
            return true;
        }
    }
}
