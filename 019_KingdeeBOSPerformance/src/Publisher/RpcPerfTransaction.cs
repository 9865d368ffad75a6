/*
 * Head record for a group of RPC events on one thread, written to t_hc_rpcservicehead. Its
 * RpcBytes grows as each RpcPerfEvent ends, and OnEnd names it after the context's module and
 * caller. SetSql writes it together with the timing and GC figures it inherits.
 */
using System;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.Performance.Publisher
{
    public class RpcPerfTransaction : BasePerfTransaction
    {
        public long RpcBytes { get; set; }
        public long HttpBytes { get; set; }

        public RpcPerfTransaction()
        {
            TableName = "t_hc_rpcservicehead";
        }

        /// <summary>
        /// This constructor sets the same TableName as the parameterless one.
        /// </summary>
        public RpcPerfTransaction(PerformanceContext ctx,bool autoStart)
        {
            TableName = "t_hc_rpcservicehead";
            // The context is assigned before Start so that it is in place when starting.
            this.CurrentContext = ctx;
            if (autoStart)
            {
                this.Start();
            }
        }

        public override void OnStart()
        {
            // Nothing is captured when this transaction starts.
            ;
        }

        public override void OnEnd()
        {
            // For example, ModuleName "Sales" and CallerName "Save" give the name "Sales.Save".
            this.Name = this.CurrentContext.ModuleName + "." + this.CurrentContext.CallerName;
        }

        public override void SetSql()
        {
            string formatSql = @"insert into " + this.TableName + @"(ftransname,fid,fservername,ftransid,fclient,fdurations,fstarttime,fendtime,fcputime,fgctime,fgcbytes,fwaitedtime,fusertransid,ftotaltime,frpcbytes,fhttpbytes) values('{0}',{1},'{2}','{3}','{4}',{5},"
                + (this.CurrentContext.DatabaseType == 3 ? "'{6}','{7}'" : "to_timestamp('{6}','yyyy-mm-dd hh24:mi:ss.ff3'),to_timestamp('{7}','yyyy-mm-dd hh24:mi:ss.ff3')") + @",{8},{9},{10},{11},'{12}',{13},{14},{15});";
            // fclient joins IpAddress and ComputerName with no separator, and text fields are
            // quote-escaped. DatabaseType 3 takes both times as quoted strings, while other types
            // wrap them in to_timestamp.
            this.SQL = string.Format(formatSql, EscapeSqlText(this.Name), this.EventCount, this.ServerName, this.Id, EscapeSqlText(this.CurrentContext.IpAddress+this.CurrentContext.ComputerName), this.DurationMS,
                this.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                this.EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), this.CPUTime, this.GCTime, 
                this.GCNum, this.WaitedTime, EscapeSqlText(this.UserTransId), this.EventsTotalTime, this.RpcBytes, this.HttpBytes);
            
        }

        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
