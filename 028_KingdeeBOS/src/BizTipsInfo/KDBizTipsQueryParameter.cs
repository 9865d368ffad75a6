/*
 * Builds the SQL WHERE fragment and its parameter list for the main business-tip query. The
 * constructors start ModifyDate at the manager's last recorded modify date, so by default only
 * tips changed after that point match. GetFilterClauseWihtKey first takes the
 * FISUNHIT/FISUNHITUPLOAD part from GetFilterClauseWihtKeyDefault, using UnhitType. It then
 * appends one parameterised " AND" clause for each base-class criterion that is set, adding the
 * matching SqlParam to the caller's list. The returned text has no WHERE keyword.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Kingdee.BOS.BizTipsInfo
{
    /// <summary>
    /// 业务提示查询参数
    /// </summary>
    [Serializable]
    [DataContract]
    public class KDBizTipsQueryParameter : KDBizTipsQueryParameterBase
    {
        public KDBizTipsQueryParameter()
        {
            this.UnhitUploadType = -1;
            // The implicit base() call has already set the base defaults. Here ModifyDate is
            // overwritten with the manager's last modify date.
            this.ModifyDate = KDBizTipsManager.GetInstance(this.AppContext).GetLastModifyDate();
        }

        /// <summary>
        /// Applies the same UnhitUploadType and ModifyDate defaults as the parameterless constructor,
        /// using the given context.
        /// </summary>
        public KDBizTipsQueryParameter(bool isAll, Context ctx)
            : base()
        {
            this.UnhitUploadType = -1;
            this.IsAll = isAll;
            // AppContext must be assigned before the manager lookup on the next line, because that
            // lookup is keyed by this context.
            this.AppContext = ctx;
            this.ModifyDate = KDBizTipsManager.GetInstance(this.AppContext).GetLastModifyDate();
        }

        /// <summary>
        /// 未命中是否已经上传
        /// </summary>
        [DataMember]
        public int UnhitUploadType
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to GetFilterClauseWihtKeyDefault as the unhit code. Its int default of 0 produces
        /// the FISUNHIT = '0' clause unless the value is changed.
        /// </summary>
        [DataMember]
        public int UnhitType
        {
            get;
            set;
        }

        /// <summary>
        /// 获取查询过滤条件语句——带参数查询
        /// </summary>
        /// <param name="sqlParams"></param>
        /// <returns></returns>
        public string GetFilterClauseWihtKey(ref List<SqlParam> sqlParams)
        {
            var obj = this;

            StringBuilder sbWhere = new StringBuilder();

            sbWhere.Append(this.GetFilterClauseWihtKeyDefault(this.UnhitType));

            if (!string.IsNullOrWhiteSpace(this.FID))
            {
                sbWhere.Append(" AND FID = @ID");
                sqlParams.Add(new SqlParam("@ID", KDDbType.AnsiString, obj.FID));
            }
            // Date and number are alternatives. FNUMBER is filtered only when no usable ModifyDate
            // exists. For example, ModifyDate = MinValue with Number "N1" gives "FISUNHIT = '0'
            // AND FNUMBER = @V_NUMBER".
            if (this.ModifyDate.Date != DateTime.MinValue && this.ModifyDate > SqlDateTime.MinValue)
            {
                sbWhere.Append(" AND FMODIFYDATE > @MODIFYDATE");
                sqlParams.Add(new SqlParam("@MODIFYDATE", KDDbType.DateTime, obj.ModifyDate));
            }
            else if (!string.IsNullOrWhiteSpace(obj.Number))
            {
                sbWhere.Append(" AND FNUMBER = @V_NUMBER");
                sqlParams.Add(new SqlParam("@V_NUMBER", KDDbType.AnsiString, obj.Number));
            }

            if (obj.ExtendType >= 0)
            {
                sbWhere.Append(" AND FExtendType = @ExtendType");
                sqlParams.Add(new SqlParam("@ExtendType", KDDbType.Int32, obj.ExtendType));
            }

            // IsSysPreset is sent as a string parameter, so 0 or 1 is compared as '0' or '1'.
            if (obj.IsSysPreset >= 0)
            {
                sbWhere.Append(" AND FISSYSPRESET = @ISSYSPRESET");
                sqlParams.Add(new SqlParam("@ISSYSPRESET", KDDbType.AnsiString, obj.IsSysPreset.ToString()));
            }

            if (!string.IsNullOrWhiteSpace(obj.DocumentStatus))
            {
                sbWhere.Append(" AND FDOCUMENTSTATUS = @DOCUMENTSTATUS");
                sqlParams.Add(new SqlParam("@DOCUMENTSTATUS", KDDbType.AnsiString, obj.DocumentStatus));
            }

            // ExcludeCreatedOrTemp defaults to true, so A and Z tips stay out unless a caller
            // turns it off. This is a literal clause, with no parameter added.
            if (this.ExcludeCreatedOrTemp)
            {
                sbWhere.Append(" AND FDOCUMENTSTATUS <> 'A' AND FDOCUMENTSTATUS <> 'Z'");
            }

            if (!string.IsNullOrWhiteSpace(obj.ForbidStatus))
            {
                sbWhere.Append(" AND FFORBIDSTATUS = @FORBIDSTATUS");
                sqlParams.Add(new SqlParam("@FORBIDSTATUS", KDDbType.AnsiString, obj.ForbidStatus));
            }

            return sbWhere.ToString();
        }

        /// <summary>
        /// 获取查询过滤条件语句——
        /// </summary>
        /// <param name="unhit">0-配置了的；-1-没有配置的；1-只要命中了的</param>
        /// <returns></returns>
        public string GetFilterClauseWihtKeyDefault(int unhit = 0)
        {
            StringBuilder sbWhere = new StringBuilder();

            if (unhit == -1)
            {
                sbWhere.Append("1 = 1");
            }
            else
            {
                sbWhere.Append(string.Format("FISUNHIT = '{0}'", unhit));
            }

            if (this.UnhitUploadType != -1)
            {
                sbWhere.Append(string.Format(" AND FISUNHITUPLOAD = '{0}'", this.UnhitUploadType));
            }

            return sbWhere.ToString();
        }
    }
}
