/*
 * Records one RPC call as a child event of the RpcPerfTransaction open on the current thread.
 * OnStart captures the user name. OnEnd measures the total time and gets request and response
 * sizes and the remote interface from an extractor chosen by the context's collection type. It
 * then adds the byte total to the parent transaction and copies the parent's user transaction id,
 * database type and DBId onto this event. SetSql turns the fields into one insert into
 * t_hc_rpcserviceentry, using the timestamp form of that database type.
 */
using System;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.Performance.Publisher
{
    /// <summary>
    /// 基于OP的请求事件
    /// </summary>
    public class RpcPerfEvent : BasePerfEvent
    {
        /// <summary>
        /// Backing fields for the string properties; their getters return "" for null, so SetSql
        /// never formats a null for these columns.
        /// </summary>
        private string _rpcmethodname;
        private string _remoteinterface;
        private string _datacentername;
        private string _currentusername;
        private string _ou;
        /// <summary>
        /// 基于OP请求方法名称
        /// </summary>
        public string RpcMethodName { get { if (_rpcmethodname != null) { return _rpcmethodname; } return ""; } set { _rpcmethodname = value; } }
        /// <summary>
        /// 基于OP接口名称
        /// </summary>
        public string RemoteInterface { get { if (_remoteinterface != null) { return _remoteinterface; } return ""; } set { _remoteinterface = value; } }
        /// <summary>
        /// 总共的请求时间
        /// </summary>
        public TimeSpan TotalDuration { get; set; }
        /// <summary>
        /// 请求的网络延迟时间
        /// </summary>
        public TimeSpan NetTransferDuration { get; set; }
        /// <summary>
        /// 请求和响应的的总的字节数
        /// </summary>
        public Int64 Bytes { get; set; }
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
        public RpcPerfEvent()
        {
            TableName = "t_hc_rpcserviceentry";
        }

        public override void OnStart()
        {
            this.CurrentUserName = this.CurrentContext.UserName;
        }

        public override void OnEnd()
        {
            try
            {
                // Measured from StartTime to TestDateTime.Now, so it covers the whole interval
                // until OnEnd runs.
                this.TotalDuration = TestDateTime.Now - this.StartTime;
                this.RpcMethodName = this.CurrentContext.CallerName;
                //collect message info
                var extractor = PerfExtractorFactory.CreateRPCExtractor(this.CurrentContext.CollectionType, this.CurrentContext.Parameters);

                // With no extractor for this collection type, the byte counts and RemoteInterface
                // keep their earlier values.
                if (extractor != null)
                {
                    this.RequestContentBytes = extractor.ExtractRequestTotalBytes();
                    this.ResponseContentBytes = extractor.ExtractResponseTotalBytes();
                    this.RemoteInterface = extractor.ExtractRemoteInterface();
                }
                this.DataCenterName = this.CurrentContext.DataCenterName;
                this.CurrentUserName = this.CurrentContext.UserName;
                this.OU = this.CurrentContext.OU;
                // For example, 300 request bytes and 700 response bytes give Bytes = 1000.
                this.Bytes = this.RequestContentBytes + this.ResponseContentBytes;
                this.EventType = PerfEventType.RPCEvent;
                //将rpc的数据统计到事务中，统一发送到服务器
                this.DataCenterName = this.CurrentContext.DataCenterName;
                this.OU = this.CurrentContext.OU;
                // The parent is found by the id of the RpcPerfTransaction on this thread. If there
                // is none, or it has another type, pt is null and the next line throws into the
                // catch below, which reports the failure; the fields set above stay in place.
                var pt = PerfTransContainer.TryGet(this.ParentTransId) as RpcPerfTransaction;
                // Each event adds its own bytes, so two events of 1000 and 250 bytes raise the
                // parent's RpcBytes by 1250.
                pt.RpcBytes += (this.RequestContentBytes + this.ResponseContentBytes);
                this.UserTransId = pt.UserTransId;
                // Copied so that SetSql writes timestamps in the form of the parent's database
                // type; SetSql must therefore run after OnEnd to get it.
                this.CurrentContext.DatabaseType = pt.CurrentContext.DatabaseType;
                this.CurrentContext.DBId = pt.CurrentContext.DBId;
            }
            catch (Exception ex)
            {
                PerformanceExceptionManager.Raise(new PerformanceException("Raise errror when collection the info of event", ex));
            }
        }

        public override void SetSql()
        {
            // DatabaseType 3 takes the timestamp as a quoted string; every other value wraps it in
            // to_timestamp with the format of the string written below.
            string formatSql = @"insert into "+this.TableName+@"(feventname,fservername,fcallstack,feventseq,feventid,fpeventid,fdurations,fstarttime,fmethodname,frpcmethodname,frpcinterface,ftotaltime,frpctime,fbytes,fdatacenter,fuser,forg) values('{0}','{1}','{2}',{3},'{4}','{5}',{6},"
                + (this.CurrentContext.DatabaseType == 3 ? "'{7}'" : "to_timestamp('{7}','yyyy-mm-dd hh24:mi:ss.ff3')") + @",'{8}','{9}','{10}',{11},'{12}',{13},'{14}','{15}','{16}');";
            // Durations are written as whole milliseconds of the full span. For example, a duration
            // of 1.25 s writes 1250.
            this.SQL = string.Format(formatSql, "", this.ServerName, this.CallStackTrace, this.EventOrder, this.Id, this.ParentTransId, this.DurationMS,
                this.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), this.MethodName, EscapeSqlText(this.RpcMethodName), EscapeSqlText(this.RemoteInterface), (long)this.TotalDuration.TotalMilliseconds,
                (long)this.NetTransferDuration.TotalMilliseconds, this.Bytes, EscapeSqlText(this.DataCenterName), EscapeSqlText(this.CurrentUserName), EscapeSqlText(this.OU));
           
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside its quoted literal, for example a'b
        /// becomes a''b; null passes through and string.Format writes it as empty.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Resolved on each read from the transaction container, so the parent must be open on the
        /// same thread both when this event ends and when SetSql runs.
        /// </summary>
        protected override string ParentTransId
        {
            get
            {
                return PerfTransContainer.GetTransId<RpcPerfTransaction>();
            }
        }
    }
    

    public class RpcPerfEventParameters
    {
        public string RemoteInterface { get; set; }
        public TimeSpan TotalDuration { get; set; }
        public Int64 RequectContentBytes { get; set; }
        public Int64 ResponseContentBytes { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan NetTransferDuration { get; set; }
    }
}
