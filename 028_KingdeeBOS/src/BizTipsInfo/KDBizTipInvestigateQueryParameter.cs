/*
 * Adds an upload-status filter to the shared query defaults and builds a SQL WHERE fragment for
 * the detail query. GetFilterClauseWihtKeyDefault yields either the FISUPLOAD test or an
 * always-true placeholder. GetFilterClauseWihtKey builds on that fragment and adds a parameterised
 * FMODIFYDATE bound only when ModifyDate holds a usable date.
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
    /// 业务提示详情查询参数
    /// </summary>
    [Serializable]
    [DataContract]
    public class KDBizTipInvestigateQueryParameter : KDBizTipsQueryParameterBase
    {
        public KDBizTipInvestigateQueryParameter()
        {
            // -1 disables the FISUPLOAD filter. The base constructor has already set ModifyDate to
            // DateTime.MinValue, so a fresh instance filters on neither field.
            this.UploadType = -1;
        }
        
        /// <summary>
        /// 是否已上传：1：是 -1：否
        /// </summary>
        [DataMember]
        public int UploadType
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

            // The default part always comes first, so each later clause can start with " AND ".
            sbWhere.Append(this.GetFilterClauseWihtKeyDefault());

            // Both tests must pass: the date must not be DateTime.MinValue, and it must lie above
            // the smallest value SQL datetime accepts. Any other value adds the bound and its
            // parameter to the caller's list.
            if (this.ModifyDate.Date != DateTime.MinValue && this.ModifyDate > SqlDateTime.MinValue)
            {
                sbWhere.Append(" AND FMODIFYDATE > @MODIFYDATE");
                sqlParams.Add(new SqlParam("@MODIFYDATE", KDDbType.DateTime, obj.ModifyDate));
            }
            
            return sbWhere.ToString();
        }

        /// <summary>
        /// 获取查询过滤条件语句——
        /// </summary>
        /// <returns></returns>
        public string GetFilterClauseWihtKeyDefault()
        {
            StringBuilder sbWhere = new StringBuilder();

            // With UploadType 1 this gives " FISUPLOAD = '1' ". With the default -1 it gives " 1 =
            // 1 ", which still lets callers append " AND ..." clauses.
            if (this.UploadType != -1)
            {
                sbWhere.Append(string.Format(" FISUPLOAD = '{0}' ", this.UploadType));
            }
            else
            {
                sbWhere.Append(" 1 = 1 ");
            }
            
            return sbWhere.ToString();
        }
    }
}
