/*
 * Builds help-page URLs by appending a query string made from a parameter dictionary to one of
 * several fixed page addresses; two of the methods also hand the result to the operating system to
 * open. Each builder joins the entries as key=value pairs separated by '&', in dictionary
 * enumeration order, and drops the trailing '&'. A null or empty dictionary gives the bare page
 * address. Keys are never encoded. The custom, video and document builders URL-encode values as
 * UTF-8, while the help and system builders insert values as given.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Diagnostics; 

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 云帮助URL拼接工具
    /// </summary>
    public class CloudHelpUtils
    {
        /// <summary>
        /// 云帮助页面
        /// </summary>
        private static string CloudHelpUrl = "http://help.vendor.example/alletra/CloudHelp/HelpContent_details.aspx";

        /// <summary>
        /// 云帮助系统级Url
        /// </summary>
        private static string CloudHelpSystemUrl = "http://help.vendor.example/alletra/CloudHelp/HelpContent_System.aspx";

        /// <summary>
        /// 云帮助自定义内容
        /// </summary>
        private static string CloudCustomUrl = "http://help.vendor.example/alletra/CloudHelp/CustomInsertHelpContent.aspx";

        /// <summary>
        /// 视频展示url
        /// </summary>
        private static string CloudVodShowUrl = "http://help.vendor.example/alletra/CloudHelp/CloudHelp_VodDetails.aspx";

        public static string CloudVodUrl = "http://help.vendor.example/alletra/FileUpLoadServices/UploadFiles";

        /// <summary>
        /// 文档展示url
        /// </summary>
        private static string CloudDocUrl = "http://help.vendor.example/alletra/CloudHelp/HelpContent_DocDetails.aspx";

        #region 根路径参数
        public static string BOS_IDE_APP = "App";
        public static string BOS_IDE_META = "Des";
        #endregion

        #region 跳转对应URL
        /// <summary>
        /// 打开云帮助
        /// </summary>
        public static void OpenCloudHelp(Dictionary<string, string> myParaMeters)
        {
            string url = GetCloudHelpUrl(myParaMeters);
            // Process.Start with a URL opens it with the default handler on the machine running
            // this code, not on any remote client.
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// 拼接云帮助URL
        /// </summary>
        public static string GetCloudHelpUrl(Dictionary<string, string> myParaMeters)
        {
            string str = "";
            string url = "";
            if (myParaMeters != null && myParaMeters.Count > 0)
            {
                foreach (var item in myParaMeters)
                {
                    // Strings are concatenated per entry, so {a:1, b:2} builds "a=1&b=2&".
                    str += item.Key + "=" + item.Value + "&";
                }
            }
            if (str.Length == 0)
            {
                url = CloudHelpUrl;
            }
            else
            {
                // Substring removes the final '&', giving page?a=1&b=2. Values are inserted
                // exactly as given.
                url = CloudHelpUrl + "?" + str.Substring(0, str.Length - 1);
            }
            return url;
        }

        /// <summary>
        /// 打开系统级帮助
        /// </summary>
        public static string GetCloudHelpSystemUrl(Dictionary<string, string> myParaMeters)
        {
            // Same construction as GetCloudHelpUrl against the system-level page; it only returns
            // the URL and opens nothing.
            string str = "";
            string url = "";
            if (myParaMeters != null && myParaMeters.Count > 0)
            {
                foreach (var item in myParaMeters)
                {
                    str += item.Key + "=" + item.Value + "&";
                }
            }
            if (str.Length == 0)
            {
                url = CloudHelpSystemUrl;
            }
            else
            {
                url = CloudHelpSystemUrl + "?" + str.Substring(0, str.Length - 1);
            }
            return url;
        }

        /// <summary>
        /// 打开自定义帮助系统
        /// </summary>
        public static void CustomCloudHelp(Dictionary<string, string> myParaMeters)
        {
            string str = "";
            string url = "";
            if (myParaMeters != null && myParaMeters.Count > 0)
            {
                foreach (var item in myParaMeters)
                {
                    // Values are URL-encoded as UTF-8 so non-ASCII text and reserved characters
                    // survive, while keys still go in as given.
                    str += item.Key + "=" + HttpUtility.UrlEncode(item.Value, Encoding.UTF8)+ "&";
                }
            }
            if (str.Length == 0)
            {
                url = CloudCustomUrl;
            }
            else
            {
                url = CloudCustomUrl + "?" + str.Substring(0, str.Length - 1);
            }

            // Unlike GetCloudHelpUrl, this builds and opens the URL in one step and returns
            // nothing.
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// 获取视频展现Url
        /// </summary>
        public static string GetCloudVodShowUrl(Dictionary<string, string> myParaMeters)
        {
            string str = "";
            string url = "";
            if (myParaMeters != null && myParaMeters.Count > 0)
            {
                foreach (var item in myParaMeters)
                {
                    // Same encoded construction as CustomCloudHelp, but the URL is returned
                    // instead of opened.
                    str += item.Key + "=" +HttpUtility.UrlEncode (item.Value,Encoding.UTF8)+ "&";
                }
            }
            if (str.Length == 0)
            {
                url = CloudVodShowUrl;
            }
            else
            {
                url = CloudVodShowUrl + "?" + str.Substring(0, str.Length - 1);
            }
            return url;
        }

        /// <summary>
        /// 获取文档展现Url
        /// </summary>
        public static string GetCloudDocUrl(Dictionary<string, string> myParaMeters)
        {
            string str = "";
            string url = "";
            if (myParaMeters != null && myParaMeters.Count > 0)
            {
                foreach (var item in myParaMeters)
                {
                    // Same encoded construction, targeting the document page.
                    str += item.Key + "=" + HttpUtility.UrlEncode(item.Value, Encoding.UTF8) + "&";
                }
            }
            if (str.Length == 0)
            {
                url = CloudDocUrl;
            }
            else
            {
                url = CloudDocUrl + "?" + str.Substring(0, str.Length - 1);
            }
            return url;
        }
        #endregion
    }
}
