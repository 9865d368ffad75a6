/*
 * Turns a data center's ServerInstance string into a ServerInstanceInfo. For an Oracle data center
 * the string is cut into host, port and SID by finding the first "//", the first ":" and the last
 * "/". A SQL Server data center's string is copied unchanged as the server name. Any other data
 * center type yields an object with all three fields unset.
 */
namespace Kingdee.BOS.DataCenterInfo
{
    using System;

    /// <summary>
    /// 数据中心辅助类
    /// </summary>
    public static class DataCenterInfoUtils
    {
        /// <summary>
        /// 从数据中心配置中提前服务器的解析信息
        /// </summary>
        /// <param name="dataCenterInfo"></param>
        /// <returns></returns>
        public static ServerInstanceInfo GetServerInstanceInfo(AbstarctDataCenterInfo dataCenterInfo)
        {
            // An Oracle data center with a null or empty ServerInstance returns this object with
            // ServerName, ServerSID and ServerPort all still null. A null dataCenterInfo throws on
            // the property read below.
            ServerInstanceInfo serverInstanceInfo = new ServerInstanceInfo();
            string serverInstanceInfoTemp = dataCenterInfo.ServerInstance;

            //ORACLE数据中心的数据在这些数据('Provider=""; Data Source="";User ID="";password="";')中需要分拆
            if (dataCenterInfo is OracleDataCenterInfo)
            {
                if (!string.IsNullOrEmpty(serverInstanceInfoTemp))
                {
                    //serverInstanceInfo应该是'Provider=""; Data Source="//ServerName:1521/orcl";User ID="";password="";'这样的字符串
                    //           正常情况下取出的ServerName=ServerName, serverSID=orcl,serverPort=1521
                    string serverName = "";
                    // Each of the three parts is filled independently. A part whose markers fail
                    // its check keeps its default, so ServerName stays empty while SID and port
                    // stay "orcl" and "1521".
                    string serverSID = "orcl";
                    string serverPort = "1521";

                    //找到ServerName的启始位置
                    int startIndex1 = serverInstanceInfoTemp.IndexOf("//");

                    //找到ServerName的终止位置
                    int endIndex1 = serverInstanceInfoTemp.IndexOf(":");
                    
                    //找到ServerSID的启始位置
                    int startIndex2 = serverInstanceInfoTemp.LastIndexOf("/");

                    //找到serverPort的启始位置根据serverSID的终止位置：startIndex2,取出ServerPort
                    if (startIndex1 >= 0 && endIndex1 > startIndex1 + 2 && endIndex1 < serverInstanceInfoTemp.Length - 1) //2为"//"的长度
                    {
                        // Worked trace on 'Data Source="//srv:1521/orcl";': "//" at 13, ":" at 18
                        // and the last "/" at 23 give "srv" here and then "1521" for the port. The
                        // SID stops at the closing quote at 28, which gives "orcl".
                        serverName = serverInstanceInfoTemp.Substring(startIndex1 + 2, endIndex1 - startIndex1 - 2);
                    }                    
                    if (endIndex1 >= 0 && startIndex2 > endIndex1 + 1 && startIndex2 < serverInstanceInfoTemp.Length - 1)
                    {
                        serverPort = serverInstanceInfoTemp.Substring(endIndex1 + 1, startIndex2 - endIndex1 - 1);
                    }
                    if (startIndex2 > 0 && startIndex2 < serverInstanceInfoTemp.Length - 1)
                    {
                        // SID is the text after the last "/" up to the next quote or ";", or up to the
                        // end of the string when neither follows. Example: "//db1:1521/orcl" gives indices 0, 5
                        // and 10, which yield "db1", "1521" and "orcl".
                        int endIndex2 = serverInstanceInfoTemp.IndexOfAny(new char[] { '"', '\'', ';' }, startIndex2 + 1);
                        if (endIndex2 < 0)
                        {
                            endIndex2 = serverInstanceInfoTemp.Length;
                        }
                        serverSID = serverInstanceInfoTemp.Substring(startIndex2 + 1, endIndex2 - startIndex2 - 1);
                    }

                    serverInstanceInfo.ServerName = serverName;
                    serverInstanceInfo.ServerSID = serverSID;
                    serverInstanceInfo.ServerPort = serverPort;
                }
            }
            else if (dataCenterInfo is SqlServerDataCenterInfo)
            {
                //SQLSERVER数据中心不变
                serverInstanceInfo.ServerName = serverInstanceInfoTemp;
            }

            return serverInstanceInfo;
        }
    }
}
