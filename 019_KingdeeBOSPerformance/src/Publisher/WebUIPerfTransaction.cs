/*
 * Head record for a web page request, written to t_hc_webuihead. While it is open, each
 * WebUIPerfEvent adds its duration and byte count to RpcTime and RpcBytes, and RpcNum mirrors the
 * event count. OnEnd takes the name from the context's ModuleName, and SetSql writes all counters
 * in one insert.
 */
using System;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.Performance.Publisher
{
    public class WebUIPerfTransaction : BasePerfTransaction
    {

        public WebUIPerfTransaction()
        {
            TableName = "t_hc_webuihead";
        }

        public bool isFirst { get; set; }

        /// <summary>
        /// rpc远程请求的执行时间
        /// </summary>
        public long RpcTime { get; set; }

        /// <summary>
        /// Rpc远程请求的网络延迟时间
        /// </summary>
        public long NetTime { get; set; }

        /// <summary>
        /// Rpc远程请求次数
        /// </summary>
        public long RpcNum { get { return this.EventCount; } }

        /// <summary>
        /// rpc远程请求字节数
        /// </summary>
        public long RpcBytes { get; set; }

        /// <summary>
        /// Written to fwaittime; nothing in this class sets it.
        /// </summary>
        public long WaitTime { get; set; }
        /// <summary>
        /// 线程处于等待状态的次数
        /// </summary>
        public long WaitNum { get; set; }
        /// <summary>
        /// 线程处于等待状态的时候所消耗的字节数
        /// </summary>
        public long WaitBytes { get; set; }

        /// <summary>
        /// Written to foperatertimes; nothing in this class sets it.
        /// </summary>
        public long OperationNum { get; set; }
        public override void OnStart()
        {
        }

        public override void OnEnd()
        {
            // For requests started by PerfTransactionModule, ModuleName holds the full request
            // URL, so that becomes the name.
            this.Name = this.CurrentContext.ModuleName;
        }

        public override void SetSql()
        {
            // Uses twenty-one placeholders, {0} to {20}. RpcNum goes to frpctimes and RpcBytes to
            // frpcdbbytes. DatabaseType 3 takes both times as quoted strings, while other types
            // use to_timestamp.
            string formatSql = @"insert into " + this.TableName + @"(ftransname,fid,fservername,ftransid,fclient,fdurations,fstarttime,fendtime,fcputime,fgctime,fgcbytes,fwaitedtime,fusertransid,ftotaltime,frpctotaltime,frpcnettime,frpctimes,frpcdbbytes,fwaittime,fwaittimes,foperatertimes) values('{0}',{1},'{2}','{3}','{4}',{5},"
                + (this.CurrentContext.DatabaseType == 3 ? "'{6}','{7}'" : "to_timestamp('{6}','yyyy-mm-dd hh24:mi:ss.ff3'),to_timestamp('{7}','yyyy-mm-dd hh24:mi:ss.ff3')") + @",{8},{9},{10},{11},'{12}',{13},{14},{15},{16},{17},{18},{19},{20})";
            this.SQL = string.Format(formatSql, EscapeSqlText(this.Name), this.EventCount, this.ServerName, this.Id, EscapeSqlText(this.CurrentContext.IpAddress+this.CurrentContext.ComputerName), this.DurationMS, 
                this.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                this.EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), this.CPUTime, this.GCTime, 
                this.GCNum, this.WaitedTime, EscapeSqlText(this.UserTransId), this.EventsTotalTime, this.RpcTime, this.NetTime, this.RpcNum, this.RpcBytes, this.WaitTime, this.WaitNum, this.OperationNum);
          
        }

        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
