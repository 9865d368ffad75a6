/*
 * Holds an IP address together with its bytes and a numeric form that reads the bytes most
 * significant first, so addresses can be ordered by comparing AddressLong.
 */
using System;

namespace Kingdee.BOS.Core.IPSecurity
{
    /// <summary>
    /// IP4AddressExtend
    /// </summary>
    public class IP4AddressExtend
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IP4AddressExtend"/> class.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        public IP4AddressExtend(System.Net.IPAddress ipAddress)
        {
            this.IPAddress = ipAddress;
            // Address and AddressLong are computed once at construction and cannot change
            // afterwards.
            this.Address = ipAddress.GetAddressBytes();
            this.AddressLong = this.ToLong(this.Address);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IP4AddressExtend"/> class.
        /// </summary>
        /// <param name="strIpAddress">The string ip address.</param>
        public IP4AddressExtend(string strIpAddress)
        {
            // IPAddress.Parse throws on text that is not an address. This constructor leaves the
            // IPAddress property null.
            System.Net.IPAddress ipAddress = System.Net.IPAddress.Parse(strIpAddress);
            this.Address = ipAddress.GetAddressBytes();
            this.AddressLong = this.ToLong(this.Address);
        }
        /// <summary>
        /// To the long.
        /// </summary>
        /// <param name="byteAddressArray">The byte address array.</param>
        /// <returns></returns>
        protected Int64 ToLong(byte[] byteAddressArray)
        {
            Int64 ipAddress = 0;
            foreach (byte item in byteAddressArray)
            {
                // Each byte shifts the running total left by eight bits, so bytes 1, 2, 3 and 4
                // give 16909060. The four bytes of an IPv4 address always fit in an Int64.
                ipAddress <<= 8;
                ipAddress += (item & 0xff);
            }
            return ipAddress;
        }
        /// <summary>
        /// Gets the IP address.
        /// </summary>
        /// <value>
        /// The IP address.
        /// </value>
        public System.Net.IPAddress IPAddress { get; private set; }


        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <value>
        /// The address.
        /// </value>
        public byte[] Address { get; private set; }
        /// <summary>
        /// Gets the address long.
        /// </summary>
        /// <value>
        /// The address long.
        /// </value>
        public Int64 AddressLong { get; private set; }
    }
}
