/*
 * Copies the rows of the current report page into a second temp table and builds the SQL filter
 * fragments that the report's queries use. GetCurPageData takes the rows of _tmpDataTbl that match
 * the page's organization and owner, the user's filter and the data isolation rule, and copies
 * them into _tmpCurDataTbl, giving each a new GUID. BuildCommonFilter, BuildCloseOrgBillFilter and
 * BuildCloseOrgInvBalFilter return WHERE fragments, assembled with GetDynamicObjectFilter and
 * JoinFilterString. GetInvGroupField and GetInvGroupFullField turn the displayed fields into
 * grouping column lists. UpdateReserveQty fills the two reserve quantity columns of a temp table,
 * and SetDspInsteadColumns maps id columns to their display columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.App.Data;

using IxbeNo.SCM.App.Core; 
using IxbeNo.SCM.Contracts;
using IxbeNo.BD.Contracts; 
using IxbeNo.Core.SCM;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存综合查询报表
    /// </summary>
    public partial class StockQueryRpt : SysReportBaseService
    {
        /// <summary>
        /// Reads the current page's organization and owner from _pagerParm and copies every
        /// qualifying row of _tmpDataTbl once into _tmpCurDataTbl, in a single statement.
        /// </summary>
        private void GetCurPageData(IRptParams filter, List<BaseDataTempTable> listBaseDataTempTable)
        {
            StringBuilder iSql = new StringBuilder();
            // The '$$' markers are stripped from the filter string; an empty result adds no user
            // condition.
            string strFilter = filter.FilterParameter.FilterString.Replace("$$", "").Trim();//取过滤条件
            string strSort = filter.FilterParameter.SortString; //取排序条件
            // FMASTERID is needed when it or FCMATERIALNAME is displayed, or when the sort
            // mentions FCMATERIALNUMBER, the column SetDspInsteadColumns shows in place of
            // FMASTERID. In that case the target list and the select list each gain one column,
            // and the material join is added.
            bool haveMasterId = _disPlayFields.Exists(m => m == "FMASTERID") || _disPlayFields.Exists(m => m == "FCMATERIALNAME") || (strSort.ToUpperInvariant().Contains("FCMATERIALNUMBER"));
            // This list serves as the select list and, with the T0. prefix removed, as the target
            // column list, so a single edit here keeps both in step.
            string tmpFieldName = @"T0.FSTOCKORGID,T0.FSTOCKORGNUMBER,T0.FSTOCKORGNAME,
                                T0.FOWNERTYPEID,T0.FOWNERTYPENAME,T0.FOWNERID,T0.FOWNERNUMBER,T0.FOWNERNAME,
                                T0.FKEEPERTYPEID,T0.FKEEPERTYPENAME,T0.FKEEPERID,T0.FKEEPERNUMBER,T0.FKEEPERNAME,
                                T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBOMID,T0.FBOMNO,T0.FAUXPROPID,T0.FAUXPROP,T0.FAUXPROPIDR,
                                T0.FSTOCKLOCID,T0.FSTOCKLOC,T0.FSTOCKLOCIDR,  
                                T0.FMATERIALGROUP_FNUMBER,T0.FMATERIALGROUP, 
                                T0.FMATERIALTYPEID,T0.FMATERIALTYPENAME, 
                                T0.FMATERIALID,T0.FMATERIALNUMBER,T0.FMATERIALNAME,T0.FMATERIALMODEL,T0.FERPCLSID,
                                T0.FLOT,T0.FLOTNO,
                                T0.FSTOCKID,T0.FSTOCKNUMBER,T0.FSTOCKNAME,T0.FSTOCKGROUP, 
                                T0.FSTOCKSTATUSID,T0.FSTOCKSTATUSNUMBER,T0.FSTOCKSTATUSNAME,
                                T0.FLOTSUPPLIERID,T0.FLOTSUPPLIERNUMBER,T0.FLOTSUPPLIERNAME,  
                                T0.FMTONO,T0.FORDERBY,T0.FSTOCKUNITID,T0.FBASEUNITID,T0.FBASEQTY,T0.FSECUNITID,T0.FSECQTY,T0.FBASEQYLQTY,T0.FBASERYLQTY";
            // The join text is built from the filter before FormatMoreFilter may rewrite strFilter
            // for the WHERE clause.
            string strFlexFilter = GetJoinFelxSql(strFilter ,_tmpDataTbl);
   
            iSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} ( ", _tmpCurDataTbl));
            iSql.AppendLine("FGUID,");
            iSql.AppendLine(tmpFieldName.Replace("T0.",""));
            if (haveMasterId)
            {
                iSql.Append(",FMASTERID");
            }
            iSql.AppendLine(")");
            // NEWID() gives every copied row its own GUID, so rows stay distinct even when all
            // other columns are equal.
            iSql.AppendLine("SELECT NEWID() AS FGUID,");
            iSql.AppendLine(tmpFieldName);
            if (haveMasterId)
            {
                iSql.Append(",T1.FMASTERID");
            }
            iSql.AppendFormat(" FROM {0} T0 ", _tmpDataTbl);
            if(!string.IsNullOrEmpty(strFlexFilter))
            {
                iSql.AppendLine(strFlexFilter);
            }
            // Whenever FMASTERID is requested, this inner join drops rows whose FMATERIALID has no
            // T_BD_MATERIAL record.
            if (haveMasterId)
            {
                iSql.AppendLine(" INNER JOIN T_BD_MATERIAL T1 ON T1.FMATERIALID=T0.FMATERIALID ");
            }
            // Starts with a true condition so that each later clause can begin with AND.
            StringBuilder whereClsauseSb = new StringBuilder(" WHERE 1=1 ");
            if (IsSplitPageByOrg)
            {
                // Example: page organization 100 and owner 'BD_Supplier' 5 give " AND
                // T0.FSTOCKORGID=100  AND T0.FOWNERTYPEID='BD_Supplier' AND T0.FOWNERID=5 ".
                whereClsauseSb.AppendFormat(" AND T0.FSTOCKORGID={0} ", this._pagerParm.StockOrgId.ToString()); 
            }
            if (isSplitPageByOwner)
            {
                whereClsauseSb.AppendFormat(" AND T0.FOWNERTYPEID='{0}' AND T0.FOWNERID={1} ", this._pagerParm.OwnerType, this._pagerParm.OwnerId.ToString()); 
            }
            if (!string.IsNullOrEmpty(strFilter))
            {
                if (haveMasterId)
                {
                    // Only when the master id join is present is the filter passed by reference,
                    // with alias T0, to FormatMoreFilter, which may rewrite it before it is
                    // appended.
                    FormatMoreFilter("T0", ref strFilter);
                }
                whereClsauseSb.AppendFormat(" AND {0} ",strFilter);
            }

            IBDCommonService bdCommonService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(this.Context);
            // The isolation SQL is requested for this report's rule configuration and the given
            // base data temp tables. Its aliases are then renamed one by one to T0 columns, so the
            // rule applies to the temp table. Owner supplier and customer rules map to
            // FOWNERSUPPLYID and FOWNERCUSTID, the columns the history API insert derives from the
            // owner type.
            string iSqlTemp = bdCommonService.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_StockQueryRpt", listBaseDataTempTable);
            iSqlTemp = iSqlTemp.Replace("ORG.FOrgID", "T0.FSTOCKORGID");
            iSqlTemp = iSqlTemp.Replace("TBS.FStockId", "T0.FSTOCKID");
            iSqlTemp = iSqlTemp.Replace("TM.FMATERIALID", "T0.FMATERIALID");
            iSqlTemp = iSqlTemp.Replace("TBSS.FStockStatusId", "T0.FSTOCKSTATUSID");
            iSqlTemp = iSqlTemp.Replace("TBM.FID", "T0.FBOMID");
            iSqlTemp = iSqlTemp.Replace("LOTM.FLOTID", "T0.FLOT");
            iSqlTemp = iSqlTemp.Replace("TMC.FCATEGORYID", "T0.FMATERIALTYPEID");
            iSqlTemp = iSqlTemp.Replace("TOSU.FSupplierId", "T0.FOWNERSUPPLYID");
            iSqlTemp = iSqlTemp.Replace("TOCU.FCUSTID", "T0.FOWNERCUSTID");
            iSqlTemp = iSqlTemp.Replace("TUB.FUNITID", "T0.FBASEUNITID");

            // The text is appended exactly as returned, with no AND added here, and is skipped
            // when it is null, empty or whitespace.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(iSqlTemp))
            {
                whereClsauseSb.AppendLine(iSqlTemp);
            }
            iSql.AppendLine(whereClsauseSb.ToString());
            DBUtils.Execute(this.Context, iSql.ToString());
        }

        /// <summary>
        /// 构造公共过滤字符串
        /// </summary>
        private string BuildCommonFilter(IRptParams filter, string stockOrgFieldName, string materialFieldName, string stockFieldName, string lotFieldName, string materialforbidFieldName)
        {
            // The organization clause is always present, so the result is never empty and callers
            // can prefix it with AND.
            string result = string.Empty;
            string strFilter = string.Empty;

            DynamicObject dyCustomFilter = filter.FilterParameter.CustomFilter;

            //出入库字段不存在后生成的结果集中
            //Hoding库存组织过滤：有权限的库存组织+已关闭且关账截止日为查询日期后关的库存组织 
            result = string.Format(" {0} IN({1}) ", stockOrgFieldName, _stkOrgIdCollect);

            //物料过滤
            strFilter = GetDynamicObjectFilter(materialFieldName, (DynamicObject)dyCustomFilter["FBeginMaterial"], (DynamicObject)dyCustomFilter["FEndMaterial"]);
            // Each range is joined in parentheses through JoinFilterString, and an empty range
            // adds nothing. Example: materials M01 to M09 give " a.FSTOCKORGID IN(...)  \n AND
            // (c.FNUMBER>=N'M01' \n AND (c.FNUMBER<=N'M09'))".
            result = JoinFilterString(result, strFilter);

            //仓库过滤
            strFilter = GetDynamicObjectFilter(stockFieldName, (DynamicObject)dyCustomFilter["FBeginStock"], (DynamicObject)dyCustomFilter["FEndStock"]);
            result = JoinFilterString(result, strFilter);

            //批号过滤
            strFilter = GetDynamicObjectFilter(lotFieldName, (DynamicObject)dyCustomFilter["FBEGINLOT"], (DynamicObject)dyCustomFilter["FENDLOT"]);
            // Lot bounds come from FBEGINLOT and FENDLOT and filter the lot field the caller
            // passes, which is d.FNUMBER in the history API route.
            result = JoinFilterString(result, strFilter);

            //是否显示禁用物料
            if (!Convert.ToBoolean(dyCustomFilter["FShowForbidMaterial"]))
            {
                // Convert.ToBoolean returns false for a null value, so a missing
                // FShowForbidMaterial also limits rows to forbid status 'A'.
                strFilter = string.Format("{0}='A'", materialforbidFieldName);
                result = JoinFilterString(result, strFilter);
            }

            return result;
        }

        /// <summary>
        /// Returns one parenthesised condition per organization in dic, joined by OR: the date
        /// field must lie between that organization's date and queryDate, inclusive. An empty
        /// dictionary returns an empty string. Example: organizations 100 and 200 give "(F &gt;=
        /// d100 AND F &lt;= q AND org=100) OR (F &gt;= d200 AND F &lt;= q AND org=200) ".
        /// </summary>
        private string BuildCloseOrgBillFilter(Dictionary<long, DateTime> dic, DateTime queryDate, string stockOrgFieldName, string dateFieldName)
        {
            StringBuilder result = new StringBuilder();

            // i counts from 1, so the last key (i equal to count) is written without a trailing
            // OR.
            int i = 1;
            int count = dic.Keys.Count;
            foreach (var orgid in dic.Keys)
            {
                if (i == count)
                {
                    result.AppendFormat("({0} >= {1} AND {0} <= {2} AND {3}={4}) ", dateFieldName, GetKsqlDatetime(dic[orgid]), GetKsqlDatetime(queryDate), stockOrgFieldName, orgid);
                }
                else
                {
                    result.AppendFormat("({0} >= {1} AND {0} <= {2} AND {3}={4}) OR ", dateFieldName, GetKsqlDatetime(dic[orgid]), GetKsqlDatetime(queryDate), stockOrgFieldName, orgid);
                }
                ++i;
            }

            return result.ToString();
        }

        /// <summary>
        /// Builds a balance condition on alias TSE. Organizations in _haveClosedOrgIds match
        /// balance type 0 on the day before their date in dic; the rest match balance type 1 on
        /// that date itself. Example: closed organization 100 with day D and open organization 200
        /// with day E give a type 0 group for 100 at D minus one, OR a type 1 group for 200 at E. A
        /// group with no organizations is left out, and an empty dic yields an empty string.
        /// </summary>
        private string BuildCloseOrgInvBalFilter(Dictionary<long, DateTime> dic)
        {
            StringBuilder result = new StringBuilder();
            List<string> listT = new List<string>();
            List<string> listF = new List<string>();

            foreach (var orgid in dic.Keys)
            {
                if (_haveClosedOrgIds.Exists(m => m == orgid))
                {
                    listT.Add(string.Format(" ( TSE.FSTOCKORGID={0} AND TSE.FBALDATE ={1} ) ", orgid, GetKsqlDatetime(Convert.ToDateTime(dic[orgid]).AddDays(-1))));
                }
                else
                {
                    listF.Add(string.Format(" ( TSE.FSTOCKORGID={0} AND TSE.FBALDATE ={1} ) ", orgid, GetKsqlDatetime(Convert.ToDateTime(dic[orgid]))));
                }
            }

            if (listT.Count > 0)
            {
                result.AppendFormat("((TSE.FBALTYPE = 0 AND ({0})))", string.Join(" OR ", listT));
            }
            // OR is written only when both groups exist, so a single group never has a dangling
            // OR.
            if (listT.Count > 0 && listF.Count > 0)
            {
                result.AppendLine(" OR ");
            }
            if (listF.Count > 0)
            {
                result.AppendFormat("((TSE.FBALTYPE = 1 AND ({0})))", string.Join(" OR ", listF));
            }

            return result.ToString();
        }

        /// <summary>
        /// Builds key&gt;=N'from' and key&lt;=N'to' from the Number values of the two objects,
        /// joined with AND when both exist. Quotes are doubled, and the N prefix makes the literals
        /// Unicode. With neither bound set it returns an empty string, which JoinFilterString then
        /// skips.
        /// </summary>
        private string GetDynamicObjectFilter(string filterKey, DynamicObject from, DynamicObject to)
        {
            string strFilter = string.Empty;

            // >= from
            if (GetDataByKey(from, "Number").Length > 0)
            {
                strFilter = string.Format("{0}>=N'{1}'", filterKey, from["Number"].ToString().Replace("'", "''"));
            }

            // <= to
            if (GetDataByKey(to, "Number").Length > 0)
            {
                strFilter = JoinFilterString(strFilter, string.Format("{0}<=N'{1}'", filterKey, to["Number"].ToString().Replace("'", "''")));
            }

            return strFilter;
        }

        /// <summary>
        /// When one side is empty the other is returned unchanged. Otherwise the second is wrapped
        /// in parentheses after a newline and AND, so an OR inside it stays grouped; for example A
        /// and B give "A \n AND (B)".
        /// </summary>
        private string JoinFilterString(string filter1, string filter2)
        {
            if (StringUtils.IsEmpty(filter1))
            {
                return filter2;
            }

            if (StringUtils.IsEmpty(filter2))
            {
                return filter1;
            }

            return string.Format("{0} \n AND ({1})", filter1, filter2);
        }
        /// <summary>
        /// Maps each displayed field to the id column it groups by, so number and name fields share
        /// their id and FLOT groups on FLOTNO. Each grouping column is emitted once, in
        /// _disPlayFields order, as "XXX.column," with a trailing comma, and strAnd receives
        /// matching " AND T0.column=T1.column" conditions. Example: FSTOCKNUMBER, FSTOCKNAME, FLOT
        /// return "XXX.FSTOCKID,XXX.FLOTNO,". Unmapped fields are ignored, so with no match both
        /// outputs are empty.
        /// </summary>
        private string GetInvGroupField(IRptParams filter, ref string strAnd)
        {
            List<string> haveUseField = new List<string>(); //已经使用的字段
            Dictionary<string, string> dicFields = new Dictionary<string, string>();
            dicFields.Add("FSTOCKORGID", "FSTOCKORGID");
            dicFields.Add("FSTOCKORGNUMBER", "FSTOCKORGID");
            dicFields.Add("FSTOCKORGNAME", "FSTOCKORGID");
            dicFields.Add("FOWNERTYPEID", "FOWNERTYPEID");
            dicFields.Add("FOWNERTYPENAME", "FOWNERTYPEID");
            dicFields.Add("FOWNERID", "FOWNERID");
            dicFields.Add("FOWNERNUMBER", "FOWNERID");
            dicFields.Add("FOWNERNAME", "FOWNERID");

            dicFields.Add("FSTOCKID", "FSTOCKID");
            dicFields.Add("FSTOCKNUMBER", "FSTOCKID");
            dicFields.Add("FSTOCKNAME", "FSTOCKID");

            dicFields.Add("FBOMID", "FBOMID");
            dicFields.Add("FBOMNO", "FBOMID");

            dicFields.Add("FAUXPROPID", "FAUXPROPID");
            dicFields.Add("FAUXPROP", "FAUXPROPID");

            dicFields.Add("FLOT", "FLOTNO");
            dicFields.Add("FLOTNO", "FLOTNO");
            dicFields.Add("FSTOCKSTATUSID", "FSTOCKSTATUSID");
            dicFields.Add("FSTOCKSTATUSNUMBER", "FSTOCKSTATUSID");
            dicFields.Add("FSTOCKSTATUSNAME", "FSTOCKSTATUSID");
            dicFields.Add("FSTOCKLOCID", "FSTOCKLOCID");
            dicFields.Add("FSTOCKLOC", "FSTOCKLOCID");
            dicFields.Add("FKEEPERTYPEID", "FKEEPERTYPEID");
            dicFields.Add("FKEEPERTYPENAME", "FKEEPERTYPEID");
            dicFields.Add("FKEEPERID", "FKEEPERID");
            dicFields.Add("FKEEPERNUMBER", "FKEEPERID");
            dicFields.Add("FKEEPERNAME", "FKEEPERID");
            dicFields.Add("FPRODUCEDATE", "FPRODUCEDATE");
            dicFields.Add("FEXPIRYDATE", "FEXPIRYDATE");
            StringBuilder sb = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            string key = string.Empty;
            foreach (string item in this._disPlayFields)
            {
                key = item;
                // haveUseField stops a second display field from adding a column that is already
                // present.
                if (dicFields.Keys.Contains(key) && !haveUseField.Contains(dicFields[key]))
                {
                    sb.Append("XXX.");
                    sb.Append(dicFields[key]);
                    sb.Append(",");
                    sb2.Append(" AND T0.");
                    sb2.Append(dicFields[key]);
                    sb2.Append("=T1.");
                    sb2.Append(dicFields[key]);
                    haveUseField.Add(dicFields[key]);
                }
            }
            strAnd = sb2.ToString();
            return sb.ToString();
        }
        /// <summary>
        /// Maps each displayed field to the full set of columns it needs, so an id, number or name
        /// brings its sibling columns along. Returns them comma-separated, in display order,
        /// without duplicates. FCMATERIALNAME maps to T0.FMASTERID, matching the FMASTERID column
        /// that GetCurPageData adds for it.
        /// </summary>
        private string GetInvGroupFullField(IRptParams filter, ref string strAnd)
        {
            List<string> haveUseField = new List<string>(); //已经使用的字段
            Dictionary<string, string> dicFields = new Dictionary<string, string>();
            dicFields.Add("FSTOCKORGID", "T0.FSTOCKORGID,T0.FSTOCKORGNUMBER,T0.FSTOCKORGNAME");
            dicFields.Add("FSTOCKORGNAME", "T0.FSTOCKORGID,T0.FSTOCKORGNUMBER,T0.FSTOCKORGNAME");
            dicFields.Add("FMATERIALID", "T0.FMATERIALID,T0.FMATERIALNUMBER,T0.FMATERIALNAME");
            dicFields.Add("FMATERIALNAME", "T0.FMATERIALID,T0.FMATERIALNUMBER,T0.FMATERIALNAME");
            dicFields.Add("FMATERIALMODEL", "T0.FMATERIALMODEL");
            dicFields.Add("FERPCLSID", "T0.FERPCLSID");
            dicFields.Add("FMATERIALGROUP", "T0.FMATERIALGROUP");
            dicFields.Add("FMATERIALTYPEID", "T0.FMATERIALTYPEID,T0.FMATERIALTYPENAME");
            dicFields.Add("FSTOCKID", "T0.FSTOCKID,T0.FSTOCKNUMBER,T0.FSTOCKNAME");
            dicFields.Add("FSTOCKNUMBER", "T0.FSTOCKID,T0.FSTOCKNUMBER,T0.FSTOCKNAME");
            dicFields.Add("FSTOCKNAME", "T0.FSTOCKID,T0.FSTOCKNUMBER,T0.FSTOCKNAME");
            dicFields.Add("FSTOCKLOCID", "T0.FSTOCKLOCID,T0.FSTOCKLOC");
            dicFields.Add("FSTOCKLOC", "T0.FSTOCKLOCID,T0.FSTOCKLOC");
            dicFields.Add("FSTOCKLOCIDR", "T0.FSTOCKLOCIDR");
            dicFields.Add("FSTOCKSTATUSID", "T0.FSTOCKSTATUSID,T0.FSTOCKSTATUSNUMBER,T0.FSTOCKSTATUSNAME");
            dicFields.Add("FOWNERTYPEID", "T0.FOWNERTYPEID,T0.FOWNERTYPENAME");
            dicFields.Add("FOWNERID", "T0.FOWNERID,T0.FOWNERNUMBER,T0.FOWNERNAME");
            dicFields.Add("FOWNERNUMBER", "T0.FOWNERID,T0.FOWNERNUMBER,T0.FOWNERNAME");
            dicFields.Add("FOWNERNAME", "T0.FOWNERID,T0.FOWNERNUMBER,T0.FOWNERNAME");
            dicFields.Add("FKEEPERTYPEID", "T0.FKEEPERTYPEID,T0.FKEEPERTYPENAME");
            dicFields.Add("FKEEPERID", "T0.FKEEPERID,T0.FKEEPERNUMBER,T0.FKEEPERNAME");
            dicFields.Add("FKEEPERNUMBER", "T0.FKEEPERID,T0.FKEEPERNUMBER,T0.FKEEPERNAME");
            dicFields.Add("FKEEPERNAME", "T0.FKEEPERID,T0.FKEEPERNUMBER,T0.FKEEPERNAME");
            dicFields.Add("FPRODUCEDATE", "T0.FPRODUCEDATE");
            dicFields.Add("FEXPIRYDATE", "T0.FEXPIRYDATE");

            dicFields.Add("FBOMID", "T0.FBOMID,T0.FBOMNO");
            dicFields.Add("FAUXPROPID", "T0.FAUXPROPID,T0.FAUXPROP");
            dicFields.Add("FAUXPROP", "T0.FAUXPROPID,T0.FAUXPROP");
            dicFields.Add("FAUXPROPIDR", "T0.FAUXPROPIDR");
            dicFields.Add("FLOT", "T0.FLOT,T0.FLOTNO");
            dicFields.Add("FLOTNO", "T0.FLOT,T0.FLOTNO");
            dicFields.Add("FMTONO", "T0.FMTONO");
            dicFields.Add("FBASEUNITID", "T0.FBASEUNITID");
            dicFields.Add("FSTOCKUNITID", "T0.FSTOCKUNITID");
            dicFields.Add("FSECUNITID", "T0.FSECUNITID");
            dicFields.Add("FMATERIALGROUP_FNUMBER", "T0.FMATERIALGROUP_FNUMBER");
            dicFields.Add("FSTOCKGROUP", "T0.FSTOCKGROUP");
            dicFields.Add("FMASTERID","T0.FMASTERID");
            dicFields.Add("FCMATERIALNAME", "T0.FMASTERID");
            dicFields.Add("FLOTSUPPLIERID", "T0.FLOTSUPPLIERID,T0.FLOTSUPPLIERNUMBER,T0.FLOTSUPPLIERNAME");
            dicFields.Add("FLOTSUPPLIERNAME", "T0.FLOTSUPPLIERID,T0.FLOTSUPPLIERNUMBER,T0.FLOTSUPPLIERNAME");
            StringBuilder sb = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            string key = string.Empty;
            foreach (string item in this._disPlayFields)
            {
                key = item;
                if (dicFields.Keys.Contains(key) && !haveUseField.Contains(dicFields[key]))
                {
                    sb.Append(dicFields[key]);
                    sb.Append(",");
                    sb2.Append(" AND T0.");
                    sb2.Append(dicFields[key]);
                    sb2.Append("=T1.");
                    sb2.Append(dicFields[key]);
                    haveUseField.Add(dicFields[key]);
                }
            }
            // Without organization paging the organization columns are always added, keeping rows
            // of different organizations apart. Example: displaying only FMATERIALNAME gives
            // "T0.FMATERIALID,T0.FMATERIALNUMBER,T0.FMATERIALNAME,T0.FSTOCKORGID,T0.FSTOCKORGNUMBER,T0.FSTOCKORGNAME".
            if (!IsSplitPageByOrg && !haveUseField.Contains(dicFields["FSTOCKORGID"]))
            {
                sb.Append(dicFields["FSTOCKORGID"]);
                sb.Append(",");
                sb2.Append(" AND T0.");
                sb2.Append(dicFields["FSTOCKORGID"]);
                sb2.Append("=T1.");
                sb2.Append(dicFields["FSTOCKORGID"]);
                haveUseField.Add(dicFields["FSTOCKORGID"]);
            }

            if (sb.Length > 0)
            {
                // Substring drops only the final comma.
                return sb.ToString().Substring(0, sb.Length - 1);
            }
            sb2.Append(" AND T0.FMATERIALID=T1.FMATERIALID ");
            // Reached only when organization paging is on and no displayed field is mapped, since
            // otherwise the organization columns were appended above; the material id then serves
            // as the sole column.
            return "T0.FMATERIALID";
        }

        // 更新预留数量
        private void UpdateReserveQty(string tableName, string primaryKey)
        {
            //为关联预留分录，建索引，提高速度
            string strIndexSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ({2})", tableName.ToUpper().Replace("TMP", "IL"), tableName, primaryKey);
            // The index is created only if KSQL_INDEXES has no entry of that name, so repeated
            // calls on the same table skip it. The name is the upper-cased table name with TMP
            // replaced by IL, built on the primaryKey column.
            DBUtils.Execute(this.Context, strIndexSql);

            // IsUsePLNReserve decides below whether every link type counts or only link type '4'.
            CommonService cgaldeRo = new CommonService();
            bool isUsePLNReserve = cgaldeRo.IsUsePLNReserve(this.Context);

            // For each key, sums reserve link entries whose supply is 'STK_Inventory' with a
            // positive quantity: type '3' goes into FBASEQYLQTY and type '1' into FBASERYLQTY.
            // Example: entries of 5 (type '3') and 2 (type '1') for one key set 5 and 2. Only
            // matched rows are updated, so rows with no link entry keep their previous values.
            string strMerSql = string.Format(@"MERGE INTO {0} IT
                                                USING ( SELECT  T2.{1} ,
                                                                SUM(CASE WHEN TK.FRESERVETYPE = '3' THEN TKE.FBASEQTY
                                                                         ELSE 0
                                                                    END) AS FBASEQYLQTY ,
                                                                SUM(CASE WHEN TK.FRESERVETYPE = '1' THEN TKE.FBASEQTY
                                                                         ELSE 0
                                                                    END) AS FBASERYLQTY
                                                        FROM    T_PLN_RESERVELINKENTRY TKE
                                                                INNER JOIN T_PLN_RESERVELINK TK ON TK.FID = TKE.FID
                                                                INNER JOIN {0} T2 ON TKE.FSUPPLYINTERID = T2.{1}
                                                                                                 AND TKE.FSUPPLYFORMID = 'STK_Inventory'
                                                                                                 AND TKE.FBASEQTY > 0 {2}
                                                       GROUP BY  T2.{1}
                                                      ) IT2
                                                ON ( IT.{1} = IT2.{1})
                                                WHEN MATCHED THEN
                                                    UPDATE SET IT.FBASEQYLQTY = IT2.FBASEQYLQTY,IT.FBASERYLQTY=IT2.FBASERYLQTY;",tableName, primaryKey,
                                                    isUsePLNReserve ? "" : " AND TKE.FLINKTYPE = '4' ");
            DBUtils.Execute(this.Context, strMerSql);
        }

        /// <summary>
        /// 替换列
        /// </summary>
        private void SetDspInsteadColumns()
        {
            // A new dictionary replaces any previous one on each call, so repeated calls do not
            // hit duplicate keys in Add. Each entry maps an id column to the column shown in its
            // place.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();
            //库存组织替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKORGID", "FSTOCKORGNUMBER");
            //物料替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            //物料分类替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMATERIALTYPENAME");
            //仓库替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNUMBER");
            //库存状态
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNAME");
            //物料清单替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNO");
            //基本单位替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBASEUNITID", "FBASEUNITNAME");
            //库存单位替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKUNITID", "FSTOCKUNITNAME");
            //辅助单位替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSECUNITID", "FSECUNITNAME");
            //所有者类型替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEID", "FOWNERTYPENAME");
            //保管者类型替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERTYPEID", "FKEEPERTYPENAME");
            //批号替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FLOT", "FLOTNO");
            //内码替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMASTERID", "FCMATERIALNUMBER");
            //辅助属性替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXPROPID", "FAUXPROP");
            //库存仓位替换
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKLOCID", "FSTOCKLOC");
            //替换供应商批号编码
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FLOTSUPPLIERID", "FLOTSUPPLIERNUMBER");
        }
    }
}
