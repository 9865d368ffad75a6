/*
 * Builds the SQL WHERE fragments and INSERT prefixes that subclasses use to fill two temporary
 * tables for a stock ledger report: a list table of stock organisation and owner pairs, and a
 * detail table of material movement rows. A caller must call Initial, InitialGetData or
 * InitialGetList, SetRptParms, SetPageBase and SetCloseDate before BuildGetDataFilter or
 * BuildListFilter, because the builders read every one of those fields. The builders store their
 * results in the shared filter-string fields. Subclasses then read those fields in GetDataSql and
 * GetListSql and append finished statements to the caller's list. Every value is inlined into the
 * SQL text rather than passed as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using System.Data;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.SCM.App.Stock.Report.StockAccount
{
    /// <summary>
    /// 库存账获取数据抽象类
    /// </summary>
    public abstract class AbstractStockAccountGetData
    {
        /// <summary>
        /// 上下文
        /// </summary>
        protected Context context;
        /// <summary>
        /// 明细筛选条件
        /// </summary>
        protected string GetDetailFilterString = "";
        /// <summary>
        /// 初始明细筛选条件
        /// </summary>
        protected string GetDetailInitFilterString = "";
        /// <summary>
        /// 插入数据SQL
        /// </summary>
        protected string INSERTDATASQL = "";
        /// <summary>
        /// Name of the temporary table that INSERTDATASQL writes to; it is set only by Initial.
        /// </summary>
        protected string tempDetailTableName = "";
        /// <summary>
        /// 库存组织字段名
        /// </summary>
        protected string STOCKORGIDFIELD = "";
        /// <summary>
        /// 货主类型字段名
        /// </summary>
        protected string OWNERTYPEIDFIELD = "";
        /// <summary>
        /// 货主字段名
        /// </summary>
        protected string OWNERIDFIELD = "";
        /// <summary>
        /// 物料字段名
        /// </summary>
        protected string MATERIALNUMBERFIELD = "";
        /// <summary>
        /// 禁用字段名
        /// </summary>
        protected string MATERIALFORBIDFIELD = "";
        /// <summary>
        /// 仓库字段名
        /// </summary>
        protected string STOCKNUMBERFIELD = "";
        /// <summary>
        /// 库存状态字段名
        /// </summary>
        protected string STOCKSTATUSFIELD = "";
        /// <summary>
        /// 单据状态字段名
        /// </summary>
        protected string DOCUMENTSTATUSFIELD = "";
        /// <summary>
        /// 日期字段名
        /// </summary>
        protected string DATEFIELD = "";
        /// <summary>
        /// Start of the opening-balance range: GetInitDateFilter uses it as the inclusive lower
        /// bound, and a subclass may also use it in GetDateFilter.
        /// </summary>
        protected DateTime CloseDate;
        /// <summary>
        /// 报表参数
        /// </summary>
        protected IRptParams RptParams;
        /// <summary>
        /// 页面参数
        /// </summary>
        protected StockAccountBase PageBase;
        /// <summary>
        /// Name of the temporary table that INSERTLISTSQL writes to; it is set only by Initial.
        /// </summary>
        protected string tempListTableName = "";
        /// <summary>
        /// 列表筛选条件
        /// </summary>
        protected string GetListFilterString = "";
        /// <summary>
        /// 插入列表SQL
        /// </summary>
        protected string INSERTLISTSQL = "";
        /// <summary>
        /// 库存组织字段名
        /// </summary>
        protected string GETLISTSTOCKORGIDFIELD = "";
        /// <summary>
        /// 货主类型字段名
        /// </summary>
        protected string GETLISTOWNERTYPEIDFIELD = "";
        /// <summary>
        /// 货主字段名
        /// </summary>
        protected string GETLISTOWNERNUMBERFIELD = "";
        /// <summary>
        /// 日期字段名
        /// </summary>
        protected string GETLISTDATEFIELD = "";
        /// <summary>
        /// 初始化临时表及插入数据sql
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="listtableName"></param>
        /// <param name="detailtableName"></param>
        public virtual void Initial(Context ctx, string listtableName, string detailtableName)
        {
            // Subclass SQL reads context.UserLocale to pick localized names, so this must be set
            // before GetDataSql or GetListSql runs.
            context = ctx;
            tempListTableName = listtableName;
            tempDetailTableName = detailtableName;
            // Only the INSERT prefix is built here; a subclass appends a SELECT whose columns must
            // match these eight in the same order, because INSERT ... SELECT maps columns by
            // position.
            INSERTLISTSQL = string.Format("INSERT INTO {0} (FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOWNERNUMBER,FOWNERNAME) ",
                                                            tempListTableName);

            // The detail column list is fixed; every SELECT a subclass appends must supply the
            // same number of columns in this exact order.
            INSERTDATASQL = string.Format("INSERT INTO {0} (FFLAG,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPEC,FDATE,FAUXPROPID,\r\n    FLOTNO,FSTOCKID,FSTOCKSTATUS,FBILLNAME,FBILLTYPENAME,FBILLNO,FBASEINUNITID,FBASEINUNITNAME,FBASEINQTY,FBASEINPRICE,\r\n\tFSTOCKINUNITID,FSTOCKINUNITNAME,FSTOCKINQTY,FSTOCKINPRICE,FAUXINUNITID,FAUXINUNITNAME,FAUXINQTY,FAUXINPRICE,FINAMOUNT,\r\n\tFBASEOUTUNITID,FBASEOUTUNITNAME,FBASEOUTQTY,FBASEOUTPRICE,FSTOCKOUTUNITID,FSTOCKOUTUNITNAME,FSTOCKOUTQTY,FSTOCKOUTPRICE,\r\n\tFAUXOUTUNITID,FAUXOUTUNITNAME,FAUXOUTQTY,FAUXOUTPRICE,FOUTAMOUNT,FBASEENDUNITID,FBASEENDUNITNAME,FBASEENDQTY,FBASEENDPRICE,\r\n\tFSTOCKENDUNITID,FSTOCKENDUNITNAME,FSTOCKENDQTY,FSTOCKENDPRICE,FAUXENDUNITID,FAUXENDUNITNAME,FAUXENDQTY,FAUXENDPRICE,FENDAMOUNT) ", tempDetailTableName);
        }

        /// <summary>
        /// 初始化获取数据常量
        /// </summary>
        public virtual void InitialGetData()
        {
            // These are table-alias-qualified column names, so any subclass query that uses the
            // detail filters must alias its tables as thead, tentry, tm, ts and tss.
            STOCKORGIDFIELD = "thead.FStockOrgId";
            OWNERTYPEIDFIELD = "tentry.FOwnerTypeId";
            OWNERIDFIELD = "tentry.FOwnerId";
            MATERIALNUMBERFIELD = "tm.FNumber";
            MATERIALFORBIDFIELD = "tm.FForbidStatus";
            STOCKNUMBERFIELD = "ts.FNumber";
            STOCKSTATUSFIELD = "tss.FNumber";
            DOCUMENTSTATUSFIELD = "thead.FDocumentStatus";
            DATEFIELD = "thead.FDate";
        }
        /// <summary>
        /// 设置报表参数
        /// </summary>
        /// <param name="filter"></param>
        public void SetRptParms(IRptParams filter)
        {
            RptParams = filter;
        }
        /// <summary>
        /// 设置单据相关参数
        /// </summary>
        /// <param name="pageparm"></param>
        public void SetPageBase(StockAccountBase pageparm)
        {
            PageBase = pageparm;
        }
        /// <summary>
        /// 关帐日期参数设置
        /// </summary>
        /// <param name="closedate"></param>
        public void SetCloseDate(DateTime closedate)
        {
            CloseDate = closedate;
        }
        /// <summary>
        /// 构建获取数据过滤条件
        /// </summary>
        public virtual void BuildGetDataFilter()
        {
            // The stock filter is shared by two results: the opening-balance filter (close date up
            // to start date) and the period filter (start date to end date).
            string newfilter = "";
            string getfilter = "";
            DynamicObject customfilter = RptParams.FilterParameter.CustomFilter;

            //库存过滤条件
            newfilter = string.Format(" {0} = {1} and {2} = '{3}' and {4} = {5} ",
                                        STOCKORGIDFIELD, PageBase.StockOrgId.ToString(), OWNERTYPEIDFIELD, PageBase.OwnerTypeId.ToString().Replace("'", "''"), OWNERIDFIELD, PageBase.OwnerId.ToString());
            //获取物料
            getfilter = GetDynamicObjectFilter(MATERIALNUMBERFIELD, (DynamicObject)customfilter["FromMaterialId"], (DynamicObject)customfilter["ToMaterialId"]);
            // JoinFilterString skips an empty side, so a material range left blank adds nothing to
            // the filter.
            newfilter = JoinFilterString(newfilter, getfilter);
            //获取库存信息
            getfilter = GetDynamicObjectFilter(STOCKNUMBERFIELD, (DynamicObject)customfilter["FromStockId"], (DynamicObject)customfilter["ToStockId"]);
            newfilter = JoinFilterString(newfilter, getfilter);
            //获取库存状态
            getfilter = GetDynamicObjectFilter(STOCKSTATUSFIELD, (DynamicObject)customfilter["FromStockStatus"], (DynamicObject)customfilter["ToStockStatus"]);
            newfilter = JoinFilterString(newfilter, getfilter);
            //是否显示禁用的物料
            if (!Convert.ToBoolean(customfilter["ShowForbidMaterial"]))
            {
                // When forbidden materials are hidden, only materials whose forbid status is 'A'
                // are kept.
                getfilter = string.Format("{0}='A'", MATERIALFORBIDFIELD);
                newfilter = JoinFilterString(newfilter, getfilter);
            }
            //获取单据状态
            if (customfilter["BillStatus"] != null &&
                !string.IsNullOrWhiteSpace(customfilter["BillStatus"].ToString()))
            {
                // A comma-separated status list becomes an IN list. For example, "A,B" becomes
                // thead.FDocumentStatus IN ('A','B'). Single quotes are doubled before the commas
                // are split, so each value stays inside its literal.
                getfilter = string.Format("{0} IN ('{1}')", DOCUMENTSTATUSFIELD, customfilter["BillStatus"].ToString().Replace("'", "''").Replace(",", "','"));
                newfilter = JoinFilterString(newfilter, getfilter);
            }
            //明细初始数据获取
            getfilter = GetInitDateFilter(customfilter);
            // The opening-balance filter is branched off here, before the period dates are added,
            // so it never carries the StartDate to EndDate condition.
            GetDetailInitFilterString = JoinFilterString(newfilter, getfilter);
            //明细数据筛选
            getfilter = GetDateFilter(customfilter);
            newfilter = JoinFilterString(newfilter, getfilter);
            // By this point newfilter holds the stock conditions and the period range, and this is
            // what the detail movement query uses.
            GetDetailFilterString = newfilter;
        }
        /// <summary>
        /// 获取明细日期过滤条件
        /// </summary>
        /// <param name="dyobj"></param>
        /// <returns></returns>
        public virtual string GetDateFilter(DynamicObject dyobj)
        {
            // Both bounds are inclusive, and they compare against the full timestamp that
            // GetKSQlFormat produces.
            return string.Format("{0} >= {1} and {0} <= {2} ", DATEFIELD,
                    GetKSQlFormat(Convert.ToDateTime(dyobj["StartDate"])),
                    GetKSQlFormat(Convert.ToDateTime(dyobj["EndDate"])));
        }
        /// <summary>
        /// 获取初始数据日期过滤条件
        /// </summary>
        /// <param name="dyobj"></param>
        /// <returns></returns>
        public virtual string GetInitDateFilter(DynamicObject dyobj)
        {
            // The range is half-open: it includes CloseDate and excludes StartDate, so rows dated
            // exactly at StartDate fall only into the period filter.
            return string.Format("{0} >= {1} and {0} < {2} ", DATEFIELD,
                    GetKSQlFormat(CloseDate),
                    GetKSQlFormat(Convert.ToDateTime(dyobj["StartDate"])));
        }
        /// <summary>
        /// 获取明细数据sql
        /// </summary>
        /// <param name="sqllist"></param>
        public virtual void GetDataSql(List<SqlObject> sqllist)
        {
        }
        /// <summary>
        /// 获取列表sql
        /// </summary>
        /// <param name="sqllist"></param>
        public virtual void GetListSql(List<SqlObject> sqllist)
        {
        }
        /// <summary>
        /// 初始化常量
        /// </summary>
        public virtual void InitialGetList()
        {
            // These aliases differ from the detail ones (for example, the owner is filtered by
            // towner number rather than tentry id), so list queries must use thead and towner.
            GETLISTSTOCKORGIDFIELD = "thead.FSTOCKORGID";
            GETLISTOWNERTYPEIDFIELD = "thead.FOWNERTYPEID";
            GETLISTOWNERNUMBERFIELD = "towner.FNUMBER";
            GETLISTDATEFIELD = "thead.FDATE";
        }
        /// <summary>
        /// 构建获取列表过滤条件
        /// </summary>
        public virtual void BuildListFilter()
        {
            DynamicObject customfilter = RptParams.FilterParameter.CustomFilter;
            string getfilter = "";
            string newfilter = "";

            // The organisation filter arrives as comma-separated text and is split here.
            string tempStockOrgId = customfilter["StockOrgId"].ToString();
            //只保留数字形式的组织内码
            tempStockOrgId = string.Join(",", tempStockOrgId.Split(',').Select(s => s.Trim())
                                                .Where(s => { long id; return long.TryParse(s, out id); }).ToArray());
            // If no numeric id survives, no organisation condition is added at all. For example,
            // "100, x ,200" becomes "100,200", which yields thead.FSTOCKORGID in (100,200).
            if (!string.IsNullOrWhiteSpace(tempStockOrgId))
            {
                getfilter = string.Format("{0} in ({1}) ", GETLISTSTOCKORGIDFIELD, tempStockOrgId);
            }
            // The organisation condition, or an empty string, seeds the chain that the other
            // conditions join onto.
            newfilter = getfilter;
            //获取货主
            getfilter = GetOwnerFilter(customfilter);
            newfilter = JoinFilterString(newfilter, getfilter);
            //获取是否只列示存在收发存的货主信息
            if (Convert.ToBoolean(customfilter["NoHappenNoShow"]))
            {
                // Restricting the list by header date keeps only owners with a document in the
                // report period, so owners with no movement drop out of the list.
                getfilter = string.Format("{0} >= {1} and {0} <= {2} ", GETLISTDATEFIELD,
                                                GetKSQlFormat(Convert.ToDateTime(customfilter["StartDate"])), GetKSQlFormat(Convert.ToDateTime(customfilter["EndDate"])));
                newfilter = JoinFilterString(newfilter, getfilter);
            }
            // GetListSql in a subclass reads this value; an empty string means the subclass adds
            // no WHERE clause.
            GetListFilterString = newfilter;
        }

        /// <summary>
        /// 构建动态属性列表类过滤字符串
        /// </summary>
        /// <param name="filterKey"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetDynamicObjectFilter(string filterKey, DynamicObject from, DynamicObject to)
        {
            // Numbers are compared as strings, so the range is lexical. With only From set the
            // result is "key >= 'n'", with only To set it is "key <= 'n'", and with neither it is
            // an empty string.
            string datafilter = "";
            if (from != null)
            {
                // Quotes in the number are doubled so the value cannot end the SQL string literal.
                datafilter = string.Format("{0} >= '{1}'", filterKey, from["Number"].ToString().Replace("'", "''"));
            }
            if (to != null)
            {
                // When both ends are present, JoinFilterString yields "(key <= 'to') AND (key >=
                // 'from')".
                datafilter = JoinFilterString(datafilter, string.Format("{0} <= '{1}'", filterKey, to["Number"].ToString().Replace("'", "''")));
            }
            return datafilter;
        }
        /// <summary>
        /// 获取货主的查询条件
        /// </summary>
        /// <param name="dyobj"></param>
        /// <returns></returns>
        private string GetOwnerFilter(DynamicObject dyobj)
        {
            // Any owner type other than the four handled below leaves this empty, so no owner
            // restriction is applied.
            string newfilter = "";
            //全部
            string selecttype = dyobj["OwnerTypeId"].ToString();
            if (selecttype == "All")
            {
                // For "All", each owner type is paired with its own number range, and the three
                // pairs are ORed together, so a range set for customers does not restrict
                // suppliers.
                newfilter = string.Format("(({0}) OR ({1}) OR ({2}))",
                    JoinFilterString(string.Format("{0} = '{1}'", GETLISTOWNERTYPEIDFIELD, "BD_OwnerOrg"),
                                        GetDynamicObjectFilter(GETLISTOWNERNUMBERFIELD, (DynamicObject)dyobj["FromOrgId"], (DynamicObject)dyobj["ToOrgId"])),
                    JoinFilterString(string.Format("{0} = '{1}'", GETLISTOWNERTYPEIDFIELD, "BD_Customer"),
                                        GetDynamicObjectFilter(GETLISTOWNERNUMBERFIELD, (DynamicObject)dyobj["FromCustId"], (DynamicObject)dyobj["ToCustId"])),
                    JoinFilterString(string.Format("{0} = '{1}'", GETLISTOWNERTYPEIDFIELD, "BD_Supplier"),
                                        GetDynamicObjectFilter(GETLISTOWNERNUMBERFIELD, (DynamicObject)dyobj["FromSupplyId"], (DynamicObject)dyobj["ToSupplyId"])));
            }
            //所属组织
            if (selecttype == "BD_OwnerOrg")
            {
                // This single-type branch produces the same pairing as one arm of the "All" case.
                newfilter = JoinFilterString(string.Format("{0} = '{1}'", GETLISTOWNERTYPEIDFIELD, "BD_OwnerOrg"),
                                            GetDynamicObjectFilter(GETLISTOWNERNUMBERFIELD, (DynamicObject)dyobj["FromOrgId"], (DynamicObject)dyobj["ToOrgId"]));
            }
            //客户
            if (selecttype == "BD_Customer")
            {
                newfilter = JoinFilterString(string.Format("{0} = '{1}'", GETLISTOWNERTYPEIDFIELD, "BD_Customer"),
                                                GetDynamicObjectFilter(GETLISTOWNERNUMBERFIELD, (DynamicObject)dyobj["FromCustId"], (DynamicObject)dyobj["ToCustId"]));
            }
            //供应商
            if (selecttype == "BD_Supplier")
            {
                newfilter = JoinFilterString(string.Format("{0} = '{1}'", GETLISTOWNERTYPEIDFIELD, "BD_Supplier"),
                                                GetDynamicObjectFilter(GETLISTOWNERNUMBERFIELD, (DynamicObject)dyobj["FromSupplyId"], (DynamicObject)dyobj["ToSupplyId"]));
            }
            // The result is at most one of the four forms, because the type string matches exactly
            // one branch or none.
            return newfilter;
        }
        /// <summary>
        /// 联接筛选条件字符串(空值处理)
        /// </summary>
        /// <param name="filter1"></param>
        /// <param name="filter2"></param>
        /// <returns></returns>
        protected string JoinFilterString(string filter1, string filter2)
        {
            // If either side is empty, the other side is returned unwrapped, so chains of optional
            // conditions never produce an empty "()" group.
            if (StringUtils.IsEmpty(filter1))
            {
                return filter2;
            }
            if (StringUtils.IsEmpty(filter2))
            {
                return filter1;
            }
            // The operands are emitted in reverse order. For example, ("a", "b") gives "(b) AND
            // (a)". Because the operator is AND, the order does not change which rows match.
            return string.Format("({0}) AND ({1})", filter2, filter1);
        }
        /// <summary>
        /// 获取日期数据库格式
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        protected string GetKSQlFormat(DateTime dateTime)
        {
            // Month and day are written without leading zeros; for example, month 3 day 5 at 08:00
            // becomes {ts'yyyy-3-5 08:00:00'}, with the year filled in.
            return "{ts'" + dateTime.ToString("yyyy-M-d HH:mm:ss") + "'}";
        }
    }
}
