namespace Kingdee.BOS.Util
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    //获取运行本机的IP地址
    public class LocalIp
    {
        /// <summary>
        /// Lookup errors from Dns.GetHostEntry are not caught here and reach the caller.
        /// </summary>
        public static string GetLocalIp()
        {
            // Returned when the host has no addresses or only IPv6 addresses.
            string ipAddress = "127.0.0.1";
            //1.当存在多网历的时，可能IpFormHost[0] 不是颙用的IP地址，而是vmware等虚拟机的IP地址
            //2.IpFormHost[0] 返回的IP地址如果在AF_INET6族中，将会产生异常:{"Unable to sign the request. The certificate used has a public key algorithm, that is not supported."};
            IPAddress[] ipFormHost = Dns.GetHostEntry(Environment.MachineName).AddressList;

            if (ipFormHost.Length > 0)
            {
                // If the first entry is IPv6, the first IPv4 entry after it is taken.
                if (ipFormHost[0].AddressFamily == AddressFamily.InterNetworkV6)
                {
                    for (int i = 1; i < ipFormHost.Length; i++)
                    {
                        if (ipFormHost[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            ipAddress = ipFormHost[i].ToString();
                            break;
                        }
                    }
                }
                else
                {
                    ipAddress = ipFormHost[0].ToString();
                }
            }
            return ipAddress;
        }
    }
}
