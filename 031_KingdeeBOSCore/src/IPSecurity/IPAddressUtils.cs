/*
 * Helpers for IP address text. They split and join ranges written as two addresses around "~",
 * check that text is a valid address or a valid dotted IPv4 address, and order two IPv4 addresses
 * by the numeric value that IP4AddressExtend computes. Validation combines IPAddress.TryParse with
 * a dotted-quad pattern, so short forms that the parser accepts are rejected as IPv4.
 */
using System;
using System.Net;
using Kingdee.BOS.Util;
using System.Text.RegularExpressions;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.IPSecurity
{
    /// <summary>
    /// IP地址的正确格式验证规则
    /// </summary>
    public static class IPAddressUtils
    {
        /// <summary>
        /// The ip separator
        /// </summary>
        public const string IP_Separator = "~";
        /// <summary>
        /// Gets the ip address range.
        /// </summary>
        /// <param name="strIPAddressRange">The string ip address range.</param>
        /// <returns></returns>
        public static string[] GetIPAddressRange(string strIPAddressRange)
        {
            // Null or empty text gives an empty array.
            if (StringUtils.IsEmpty(strIPAddressRange))
            {
                return new string[0];
            }
            // Only a split into exactly two non-empty parts counts as a range. "a~b" gives two
            // entries, while "a~b~c" or "a~" come back as a single entry holding the whole text
            // unchanged.
            string[] strIPAddresss = strIPAddressRange.Split(new string[] { IP_Separator }, StringSplitOptions.RemoveEmptyEntries);
            if (strIPAddresss != null && strIPAddresss.Length == 2)
            {
                return new string[] { strIPAddresss[0], strIPAddresss[1] };
            }
            return new string[] { strIPAddressRange };
        }
        /// <summary>
        /// Joins the ip address range.
        /// </summary>
        /// <param name="strIPAddress1">The ip address1.</param>
        /// <param name="strIPAddress2">The ip address2.</param>
        /// <returns></returns>
        public static string JoinIPAddressRange(string strIPAddress1, string strIPAddress2)
        {
            // Nothing is validated here. GetIPAddressRange splits the joined text back into its
            // two parts.
            return strIPAddress1 + IP_Separator + strIPAddress2;
        }
        /// <summary>
        /// Determines whether [is valid ip address] [the specified str ip address].
        /// </summary>
        /// <param name="strIPAddress">The string ip address.</param>
        /// <returns></returns>
        public static bool IsValidIPAddress(string strIPAddress)
        {
            if (StringUtils.IsEmpty(strIPAddress))
            {
                return false;
            }
            System.Net.IPAddress ipAddress = null;
            // TryParse accepts both IPv4 and IPv6 text.
            if (System.Net.IPAddress.TryParse(strIPAddress, out ipAddress))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Determines whether [is valid ip4address] [the specified str ip address].
        /// </summary>
        /// <param name="strIPAddress">The string ip address.</param>
        /// <returns></returns>
        public static bool IsValidIP4Address(string strIPAddress)
        {
            if (StringUtils.IsEmpty(strIPAddress))
            {
                return false;
            }
            bool isTrue = IsValidIPAddress(strIPAddress);
            if (!isTrue) { return false; }
            // The pattern looks anywhere in the text for four dot-separated numbers from 0 to 255.
            // So "10", which TryParse accepts as an IPv4 value, is rejected, and so is IPv6 text
            // such as "::1".
            Regex regexIP = new Regex(@"((25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))");
            if (regexIP.IsMatch(strIPAddress))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compare ip range2 and ip range1
        /// </summary>
        /// <param name="strIPAddress1"></param>
        /// <param name="strIPAddress2"></param>
        /// <returns></returns>
        public static int CompareIP4(string strIPAddress1, string strIPAddress2)
        {
            // An invalid first address returns 2 and an invalid second one returns -2. When both
            // are invalid, the first check wins and 2 is returned.
            if (!IsValidIP4Address(strIPAddress1))
            {
                return 2;
            }
            if (!IsValidIP4Address(strIPAddress2))
            {
                return -2;
            }
            System.Net.IPAddress ipAddress1 = null;
            if (!System.Net.IPAddress.TryParse(strIPAddress1, out ipAddress1))
            {
                return 2;
            }
            System.Net.IPAddress ipAddress2 = null;
            if (!System.Net.IPAddress.TryParse(strIPAddress2, out ipAddress2))
            {
                return -2;
            }
            IP4AddressExtend ip4AddressExtend1 = new IP4AddressExtend(ipAddress1);
            IP4AddressExtend ip4AddressExtend2 = new IP4AddressExtend(ipAddress2);
            // For valid input, the result is -1, 0 or 1 as the first address's numeric value is
            // below, equal to or above the second's.
            if (ip4AddressExtend1.AddressLong < ip4AddressExtend2.AddressLong)
            {
                return -1;
            }
            else if (ip4AddressExtend1.AddressLong == ip4AddressExtend2.AddressLong )
            {
                return 0;
            }
            return 1;
        }
    }
}
