/*
 * Records one request made from a web page as a child event of the WebUIPerfTransaction open on
 * the current thread. OnStart reads the raw URL and content length from the HttpRequest given to
 * the constructor, plus user, data center and OU from the context. OnEnd refines the byte counts
 * through an extractor, adds this event's duration and bytes to the parent, and copies the
 * parent's user transaction id, name, database type and DBId. SetSql writes the result as an
 * insert into t_hc_webuientry.
 */
using System;
using System.Web;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.Performance.Publisher
{
    /// <summary>
    /// 基于WebUI的请求事件
    /// </summary>
    public class WebUIPerfEvent : BasePerfEvent
    {
        /// <summary>
        /// Backing fields for the string properties, whose getters return "" for null.
        /// </summary>
        private string _currenturl;
        private string _querystring;
        private string _datacentername;
        private string _currentusername;
        private string _ou;
        /// <summary>
        /// WebUI请求方法名称
        /// </summary>
        public string CurrentURL { get { if (_currenturl != null) { return _currenturl; } return ""; } set { _currenturl = value; } }
        /// <summary>
        /// WebUI接口名称
        /// </summary>
        public string QueryString { get { if (_querystring != null) { return _querystring; } return ""; } set { _querystring = value; } }
        /// <summary>
        /// 数据中心
        /// </summary>
        public string DataCenterName { get { if (_datacentername != null) { return _datacentername; } return ""; } set { _datacentername = value; } }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string CurrentUserName { get { if (_currentusername != null) { return _currentusername; } return ""; } set { _currentusername = value; } }
        /// <summary>
        /// 用户OU
        /// </summary>
        public string OU { get { if (_ou != null) { return _ou; } return ""; } set { _ou = value; } }
        /// <summary>
        /// 请求和响应的的总的字节数
        /// </summary>
        public Int64 Bytes { get; set; }
        /// <summary>
        /// 网络延迟时间
        /// </summary>
        public Int64 NetTime { get; set; }
        /// <summary>
        /// RPC的父对象事务ID
        /// </summary>
        protected override string ParentTransId
        {
            get
            {
                return PerfTransContainer.GetTransId<WebUIPerfTransaction>();
            }
        }
        private HttpRequest request;
        /// <summary>
        /// Kept after OnEnd; a new extractor is created on every OnEnd.
        /// </summary>
        private IRPCPerfParameterExtractor perfExtractor;

        public WebUIPerfEvent()
        {
            TableName = "t_hc_webuientry";
        }

        /// <summary>
        /// Only this constructor stores the request that OnStart reads from.
        /// </summary>
        public WebUIPerfEvent(HttpRequest request)
        {
            this.request = request;

        }

        public override void OnStart()
        {
            this.CurrentURL = this.request.RawUrl;
            this.CurrentUserName = this.CurrentContext.UserName;
            // The declared request length, replaced in OnEnd when an extractor is available.
            this.RequestContentBytes = this.request.ContentLength;
            this.DataCenterName = this.CurrentContext.DataCenterName;
            this.CurrentUserName = this.CurrentContext.UserName;
            this.OU = this.CurrentContext.OU;
        }

        public override void OnEnd()
        {
            try
            {
                //collect message info
                perfExtractor = PerfExtractorFactory.CreateRPCExtractor(this.CurrentContext.CollectionType, this.CurrentContext.Parameters);

                if (perfExtractor != null)
                {
                    this.RequestContentBytes = perfExtractor.ExtractRequestTotalBytes();
                    this.ResponseContentBytes = perfExtractor.ExtractResponseTotalBytes();
                }
                //将rpc的数据统计到事务中，统一发送到服务器
                var wpt = PerfTransContainer.TryGet(this.ParentTransId) as WebUIPerfTransaction;
                // Sums across events, so two events of 120 ms and 80 ms add 200 to the parent's
                // RpcTime. If no WebUIPerfTransaction is open on this thread, wpt is null here and
                // the catch below reports it.
                wpt.RpcTime += (long)this.DurationMS;
                this.Bytes = this.RequestContentBytes + this.ResponseContentBytes;
                wpt.RpcBytes += this.Bytes;
                this.UserTransId = wpt.UserTransId;
                // Takes whatever Name the parent holds at this moment.
                this.MethodName = wpt.Name;
                this.DataCenterName = this.CurrentContext.DataCenterName;
                this.OU = this.CurrentContext.OU;
                this.EventType = PerfEventType.WebUIEvent;
                // Copied so that SetSql uses the parent's database type for the timestamp form.
                this.CurrentContext.DatabaseType = wpt.CurrentContext.DatabaseType;
                this.CurrentContext.DBId = wpt.CurrentContext.DBId;
            }
            catch (Exception ex)
            {
                PerformanceExceptionManager.Raise(new PerformanceException("Raise errror when collection the info of event", ex));
            }
        }

        public override void SetSql()
        {
            // For DatabaseType 3 the start time goes in as a quoted string. For any other value it
            // is wrapped in to_timestamp, matching the "yyyy-MM-dd HH:mm:ss.fff" text written
            // below.
            string formatSql = @"insert into "+this.TableName+@"(feventname,fservername,fcallstack,feventseq,feventid,fpeventid,fdurations,fstarttime,fmethodname,furl,fquerystring,fdatacenter,fuser,forg,fbytes,fnettranstime) values('{0}','{1}','{2}',{3},'{4}','{5}',{6},"
                + (this.CurrentContext.DatabaseType == 3 ? "'{7}'" : "to_timestamp('{7}','yyyy-mm-dd hh24:mi:ss.ff3')") + @",'{8}','{9}','{10}','{11}','{12}','{13}',{14},{15});";
            this.SQL = string.Format(formatSql, "", this.ServerName, this.CallStackTrace, this.EventOrder, this.Id, this.ParentTransId,
                this.DurationMS, 
                this.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), EscapeSqlText(this.MethodName), EscapeSqlText(this.CurrentURL),
                EscapeSqlText(this.QueryString), EscapeSqlText(this.DataCenterName), EscapeSqlText(this.CurrentUserName), EscapeSqlText(this.OU), this.Bytes, this.NetTime);
           
        }

        /// <summary>
        /// Doubles single quotes so text stays inside its quoted literal; null passes through.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
