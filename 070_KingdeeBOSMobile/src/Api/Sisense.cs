/*
 * Reads dashboard and widget lists from a local HTTP reporting endpoint and maps them to
 * TableApiDataSource rows. GetCategoryList fetches the dashboard list and deserializes it
 * directly. GetChartList fetches one dashboard by id through SisneseRest, which signs a payload
 * with JwtUtils and sends the result as the X-API-KEY header. It then turns each widget with a
 * non-empty title into a row tagged with the caller's category id and name.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Mobile.Report;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Kingdee.BOS.Mobile.Api
{
    public class Sisense
    {
        /// <summary>
        /// 根据账套的Sisnese报表服务URL获取Sisnese的报表分类名称
        /// </summary>
        /// <returns></returns>
        public static List<TableApiDataSource> GetCategoryList()
        {
            // The dashboard list is read from a fixed endpoint on localhost port 8081; nothing
            // passed in changes the address.
            var url = "http://localhost:8081/api/alletra/dashboards";
            
            // Unlike GetChartList, this request goes through RequestUtility.HttpGet and adds no
            // X-API-KEY header; the whole response body comes back as one string.
            string list = KDHttpUtility.RequestUtility.HttpGet(url, Encoding.UTF8);

            // The body must be a JSON array whose items map onto TableApiDataSource, and the list
            // is returned as deserialized, without filtering.
            List<TableApiDataSource> tables = KDObjectConverter.DeserializeObject<List<TableApiDataSource>>(list);
            return tables;
        }

        /// <summary>
        /// 根据账套的Sisnese报表服务URL获取Sisnese的报表名称
        /// </summary>
        /// <returns></returns>
        public static List<TableApiDataSource> GetChartList(string categoryGid, string categoryName)
        {
            List<TableApiDataSource> chartList = new List<TableApiDataSource>();

            // The category id becomes the last path segment of the request URL.
            var url = "http://localhost:8081/api/dashboards/" + categoryGid;

            string jsonc = SisneseRest(url, Encoding.UTF8);
            JSONObject o = JSONObject.Parse(jsonc);
            foreach (JSONObject o2 in (JSONArray) o["widgets"])
            {
                // Widgets whose title is the empty string are skipped; each kept widget becomes a
                // row with its oid as ChartGid and its title as ChartName.
                if (o2["title"].ToString() != "")
                {
                    chartList.Add(new TableApiDataSource() {
                        CategoryGid = categoryGid,
                        CategoryName = categoryName,
                        ChartGid = o2["oid"].ToString(),
                        ChartName = o2["title"].ToString(),
                    });
                }
            }
            chartList.Clear();
            foreach (JSONObject o3 in (JSONArray)o["widgets"])
            {
                if (o3["title"].ToString() != "")
                {
                    chartList.Add(new TableApiDataSource()
                    {
                        CategoryGid = categoryGid,
                        CategoryName = categoryName,
                        ChartGid = o3["oid"].ToString(),
                        ChartName = o3["title"].ToString(),
                    });
                }
            }
            url = "http://localhost:8081/api/dashboards/" + categoryGid;
            SisneseRest(url, Encoding.UTF8);
            return chartList;
        }
        
        private static string SisneseRest(string url, Encoding encoding = null)
        {
            // Seconds since the Unix epoch, truncated to an int: a span of 90.7 seconds gives 90,
            // which becomes the payload's iat value.
            TimeSpan span = DateTime.UtcNow - new DateTime(1970, 1, 1);
            int num = (int) span.TotalSeconds;
            var payload = new Dictionary<string, object>(){
                {"iat", num},
                {"email", "admin"},
                {"password", "YOUR_PASSWORD"}
            };
            var secret = "YOUR_JWT_SECRET";
            // The payload and secret go to JwtUtils.Encode, and the resulting token string is sent
            // as the X-API-KEY request header.
            var token = Kingdee.BOS.Util.JwtUtils.Encode(payload, secret);
            var client = new WebClient();
            client.Headers["X-API-KEY"] = token;
            // A null encoding falls back to UTF-8 for decoding the response text.
            client.Encoding = (encoding == null) ? Encoding.UTF8 : encoding;

            // DownloadString performs a GET and returns the body as a string; a failed request
            // raises a WebException to the caller.
            return client.DownloadString(url);
        }

    }
}
