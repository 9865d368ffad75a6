/*
 * Sends one signed JSON request to a GY endpoint and logs the exchange. GYPost signs the text with
 * GYSignUtil, posts it through GYERPDataOperate, reads the reply as GYResultInfo, and then passes
 * the request, the reply and the times to InserPostGYLog, which inserts one row into
 * T_SCM_INVOKEILOG.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.FilterCondition;
using IxbeNo.FIN.Core.ForCNConst;

namespace IxbeNo.FIN.Core.GY
{
    public class GYClient
    {
        /// <summary>
        /// content must be JSON object text, because the sign field is spliced in as text.
        /// Exceptions from the post, the parsing or the logging reach the caller.
        /// </summary>
        public static string GYPost(Context ctx, string methodName,string content, string cerpurl, string secret)
        {
          
            string resultStr = "";
            try
            {
                string status = content;
                // The signature is the MD5 of secret + content + secret. Then ,"sign":"<hash>" is
                // placed before each '}', so {"a":1} becomes {"a":1,"sign":"<hash>"}.
                status = status.Replace("}", "signplace}");
                string sign = status.Replace("signplace", "");
                GYSignUtil signUtil = new GYSignUtil();

                string signString = secret + sign + secret;
                string gysign = signUtil.Sign(signString);

                string param = status.Replace("signplace", ",\"sign\":\"" + gysign + "\"");
                GYERPDataOperate dataOperate = new GYERPDataOperate();

                // Read before the post, so the log's FDATETIME is the start time and FENDDATETIME,
                // read during logging, is the end time.
                DateTime dt = TimeServiceHelper.GetSystemDateTime(ctx);
                resultStr = dataOperate.RequestGYERP(param, cerpurl);
               
                // A null reply is returned without parsing or logging.
                if (resultStr == null)
                {
                    return resultStr;
                }
                var result = KDObjectConverter.DeserializeObject<GYResultInfo>(resultStr);

                string resultFlag = "";
                resultFlag = result.Success ? "success" : "failure";
                InserPostGYLog(ctx, cerpurl, "PUSH", methodName, param, dt, resultFlag, resultStr);
                return resultStr;
            }
            catch (Exception e)
            {
                resultStr = e.Message;
                throw;
            }

        }
        /// <summary>
        /// 请求日志记录
        /// </summary>
        private static void InserPostGYLog(Context ctx, string url, string type, string interfaceName, string parameter,
        DateTime datetime, string resultflag, string msg)
        {
            // Removing the dashes from a GUID gives each log row a 32-character id.
            string logId = Guid.NewGuid().ToString().Replace("-", "");
            DateTime systemTime = TimeServiceHelper.GetSystemDateTime(ctx);
            string insertSql = @"INSERT INTO T_SCM_INVOKEILOG(FLOGID,FTYPE,FURL,FINTERFACENAME,FPARAMETER,FDATETIME,FRESULTFLAG,FMESSAGE,FENDDATETIME)
VALUES(@logId,@type,@url,@interfaceName,@parameter,@datetime,@resultflag,@msg,@enddatetime)";
            SqlParam[] arrParam = new SqlParam[] {
            new SqlParam("@logId",KDDbType.String, logId),
            new SqlParam("@type",KDDbType.String , type),
            new SqlParam("@url",KDDbType.String ,url),
            new SqlParam("@interfaceName",KDDbType.String , interfaceName),
            new SqlParam("@parameter",KDDbType.String , parameter),
            new SqlParam("@datetime",KDDbType.DateTime ,datetime),
            new SqlParam("@resultflag",KDDbType.String , resultflag),
            new SqlParam("@msg",KDDbType.String , msg),
            new SqlParam("@enddatetime",KDDbType.DateTime , systemTime)};
            DBServiceHelper.Execute(ctx, insertSql, arrParam.ToList());
        }

    }
}
