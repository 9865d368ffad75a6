/*
 * Builds the SQL pieces that bill-specific subclasses use to copy stock movements into a report
 * temp table, and holds the filter state those subclasses share. A caller sets the report
 * parameters with SetRptParms, the column names with InitialFullField, and the table, organization
 * list and quantity columns with Initial. InitialOrgDate reads RptParam, FFullDate and
 * FFullStockOrgId. BuildFullFilter reads all of these and loops over the dates stored by
 * InitialOrgDate, so it runs last. Together they produce the opening filter qcDateFilter, the
 * period filter qzDateFilter and the common filter comFilter, which subclass overrides of
 * GetFullSql and GetQcDataSql combine with GetInsertSql or GetInsertQcSql and the optional joins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 获取单据上库存期初的数据;后续需要新的单据类型时，继承本类并实现此接口 
    /// </summary>
    public class AbstractClassStockDetailGetData : SysReportBaseService
    {
        #region Objects

        /// <summary>
        /// 构造
        /// </summary>
        public AbstractClassStockDetailGetData()
        {

        }


        #endregion

        #region 附加属性设定

        /// <summary>
        /// 单据类型的标识ID，需要在报表数据服务插件中保存起来
        /// </summary>
        public string FBillFormId { get; set; }

        /// <summary>
        /// 父报表的过滤条件对象
        /// </summary>
        public DynamicObject ParentReportCustomerFilter { get; set; }

        #endregion

        #region 属性字段描述

        /// <summary>
        /// 临时表表名
        /// </summary>
        protected string tmpFullTbl = String.Empty;

        /// <summary>
        /// 公共过滤语句
        /// </summary>
        protected string comFilter = String.Empty;

        /// <summary>
        /// 期间日期范围的过滤
        /// </summary>
        protected string qzDateFilter = string.Empty;

        /// <summary>
        /// 期初日期过滤
        /// </summary>
        protected string qcDateFilter = string.Empty;

        /// <summary>
        /// 单据状态过滤语句（比公共的语句多出一些字段）
        /// </summary>
        protected string billStatusFilter = String.Empty;

        /// <summary>
        /// 库存组织过滤语句
        /// </summary>
        protected string stkOrgFilter = String.Empty;

        /// <summary>
        /// 物料禁用过滤语句
        /// </summary>
        protected string forbidFilter = String.Empty;

        /// <summary>
        /// 物料所属组织的临时字段
        /// </summary>
        protected string FFullStockOrgId = String.Empty;

        /// <summary>
        /// 货主类型-临时表的字段
        /// </summary>
        protected string FFullOwnerType = String.Empty;

        /// <summary>
        /// 货主-临时表的字段
        /// </summary>
        protected string FFullOwnerId = String.Empty;

        /// <summary>
        /// 库存单据的日期-满足语法
        /// </summary>
        protected string FFullDate = String.Empty;

        /// <summary>
        /// 单据分录表名
        /// </summary>
        protected string FEntryTable = String.Empty;

        /// <summary>
        /// 单据分录主键字段
        /// </summary>
        protected string FEntryIdKey = String.Empty;

        /// <summary>
        /// 物料编码
        /// </summary>
        protected string FMaterialId = String.Empty;

        /// <summary>
        /// 仓库编码
        /// </summary>
        protected string FStockId = String.Empty;

        /// <summary>
        /// 批号
        /// </summary>
        protected string FLotNo = String.Empty;

        /// <summary>
        /// 单据状态
        /// </summary>
        protected string FDocumnetStatus = String.Empty;

        /// <summary>
        /// 物料禁用状态
        /// </summary>
        protected string FMaterialForbid = String.Empty;

        /// <summary>
        /// 物料过滤语句
        /// </summary>
        protected string mtrlFilter = String.Empty;

        /// <summary>
        /// 仓库过滤语句
        /// </summary>
        protected string stkFilter = String.Empty;

        /// <summary>
        /// 批号过滤语句
        /// </summary>
        protected string lotFilter = String.Empty;

        /// <summary>
        /// Per stock-organization date, keyed by organization ID and stored by InitialOrgDate. Both
        /// date filters build one OR branch per key. With an empty dictionary, BuildFullFilter
        /// falls back to its single begin-to-end range.
        /// </summary>
        protected Dictionary<long, DateTime> dctOrgDate = new Dictionary<long, DateTime>();
        /// <summary>
        /// Per-organization flag stored by InitialOrgDate together with the dates.
        /// </summary>
        protected Dictionary<long, bool> dctOrgClosed = new Dictionary<long, bool>();

        /// <summary>
        /// 参数传递过来的
        /// </summary>
        protected List<string> _lstColStr = new List<string>();

        /// <summary>
        /// Groups the names that describe one interval type: drop-down text, report column, source
        /// bill, quantity field names, salesperson field and the bill types it covers.
        /// </summary>
        private class IntervalTypeInfo
        {
            /// <summary>
            /// 时段类型.对应报表参数下拉框的文本
            /// </summary>
            public string IntervalTxt { get; set; }

            /// <summary>
            /// 时段类型名称.对应报表的列名
            /// </summary>
            public string IntervalName { get; set; }

            /// <summary>
            /// 时段类型对应的单据
            /// </summary>
            public string BillSouce { get; set; }

            /// <summary>
            /// 库单数量字段名
            /// </summary>
            public string StockKey { get; set; }

            /// <summary>
            /// 基础单位数量的字段名
            /// </summary>
            public string BaseKey { get; set; }

            /// <summary>
            /// 辅单位数量的字段名
            /// </summary>
            public string AuxKey { get; set; }

            /// <summary>
            /// 业务员的字段名
            /// </summary>
            public string CreateColKey { get; set; }

            /// <summary>
            /// 时段类型包含的单据来源实际类型
            /// </summary>
            public List<string> BillTypeSouce { get; set; }
        }


        /// <summary>
        /// 数量字段SQL语句-针对当前某一个时段SQL语句
        /// </summary>
        protected string _sStockQTY = String.Empty;
        /// <summary>
        /// Base-unit quantity column name, taken from the first entry of the list given to Initial.
        /// Subclasses use it as the alias of the base quantity in GetFullSql.
        /// </summary>
        protected string _sBaseQTY = String.Empty;
        /// <summary>
        /// Auxiliary-unit quantity column name, taken from the third entry of that list.
        /// </summary>
        protected string _sAuxQTY = String.Empty;

        /// <summary>
        /// 标识数值是对库存的增加还是减少，0+ 1-   默认增加
        /// </summary>
        protected bool _bIsInFlag = true;
        #endregion

        #region 参数设定

        /// <summary>
        /// 报表参数对象
        /// </summary>
        protected IRptParams RptParam;

        /// <summary>
        /// 是否不显示无变动的物料
        /// </summary>
        protected bool isNoHappenNoShow = false;

        /// <summary>
        /// 生成插入全集表的SQL语法
        /// </summary>
        protected string GetInsertSql()
        {
            // The target columns are 19 fixed dimension columns followed by the names given to
            // Initial. INSERT…SELECT matches columns by position, so each subclass SELECT must
            // list its values in this order and supply exactly one value per extra name.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"     INSERT /*+ APPEND */ INTO {0} (
                                            --FGUID ,
                                            FFormId ,               --单据类型(FormId)
                                            FMATERIALID  ,					--物料ID
                                            FSTOCKORGID  ,                    --库存组织ID
                                           FOWNERTYPEID ,	     --货主类别ID
                                            FOWNERID  ,                    --货主ID 
                                            FKEEPERTYPEID ,		--保管者类型
                                            FKEEPERID  ,				    --保管者
                                            FSTOCKID ,                       --仓库ID
                                            FStockLocId  ,		            --仓位ID(注意)
                                            FSTOCKSTATUSID  ,					--库存状态
                                            FAuxPropId  ,		             --辅助属性
                                            FLotID  ,					    --批号主档ID
                                            --FLotNo  ,			--批号
                                            --FCATEGORYID  ,					--存货类别ID
                                            FPRODUCEDATE ,        --生成日期
                                            FEXPIRYDATE  ,        --有效期
                                            --FBOMNumber  ,         --BOM版本
                                            FBOMID ,                  -----------新增
                                            FMTONO,             --计划跟踪号
                                            --FGROUPId  ,		           --仓库分组(FId)
                                            FBASEUNITID  ,					--基本单位ID
                                            FUnitID  ,		                --库存单位ID
                                            FSECUNITID , 				--辅助单位ID
                                            {1}
                                    ) ", tmpFullTbl
                                        , String.Join(",", _lstColStr));
            // The trailing line break makes the SELECT that a subclass appends start on its own
            // line.
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// 生成插入全集表的SQL语法-针对期初的数据
        /// </summary>
        protected string GetInsertQcSql()
        {
            // Uses the same 19 fixed columns as GetInsertSql, then three fixed opening-quantity
            // columns instead of the caller's list, so it does not need names from Initial. The
            // subclass SELECT supplies the base, stock and auxiliary quantities in that order.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"     INSERT /*+ APPEND */ INTO {0} ( 
                                            FFormId ,               --单据类型(FormId)
                                            FMATERIALID  ,					--物料ID
                                            FSTOCKORGID  ,                    --库存组织ID
                                            FOWNERTYPEID ,	     --货主类别ID
                                            FOWNERID  ,                    --货主ID 
                                            FKEEPERTYPEID ,		--保管者类型
                                            FKEEPERID  ,				    --保管者
                                            FSTOCKID ,                       --仓库ID
                                            FStockLocId  ,		            --仓位ID(注意)
                                            FSTOCKSTATUSID  ,					--库存状态
                                            FAuxPropId  ,		             --辅助属性
                                            FLotID  ,					    --批号主档ID 
                                            FPRODUCEDATE ,        --生成日期
                                            FEXPIRYDATE  ,        --有效期 
                                            FBOMID ,                  -----------新增
                                            FMTONO,             --计划跟踪号 
                                            FBASEUNITID  ,					--基本单位ID
                                            FUnitID  ,		                --库存单位ID
                                            FSECUNITID , 				--辅助单位ID
                                            FBASEQTY_qc,
                                            FQTY_qc,
                                            FSECQTY_qc
                                    ) ", tmpFullTbl);
            sb.AppendLine();
            return sb.ToString();
        }

        #endregion

        #region 构造生成临时表字段和SQL语法过滤

        /// <summary>
        /// 参数设定
        /// </summary>
        public virtual void Initial(string fullTblName, string stkOrgIdCollect, List<string> intervalColStr, bool isInFlag, bool isNoHappenNoShow = false)
        {
            // The temp table named here is the target of every INSERT built later.
            tmpFullTbl = fullTblName;
            // BuildFullFilter puts this string verbatim inside IN(...), so it must already be a
            // comma-separated list of organization IDs.
            stkOrgFilter = stkOrgIdCollect;

            // A null or empty list keeps the earlier column names. A non-empty list must hold at
            // least three entries, in the order base, stock, auxiliary, or the indexing below
            // throws. The whole list is also kept as the extra column list for GetInsertSql.
            if (intervalColStr != null && intervalColStr.Count() > 0)
            {
                _lstColStr = intervalColStr;
                _sBaseQTY = intervalColStr[0];
                _sStockQTY = intervalColStr[1];
                _sAuxQTY = intervalColStr[2];
            }

            // In the subclasses only GetQcDataSql reads this flag: true makes the opening
            // quantities negative, false keeps the stored sign.
            _bIsInFlag = isInFlag;

            this.isNoHappenNoShow = isNoHappenNoShow;
        }

        /// <summary>
        /// 库存组织的关帐期间初始化
        /// </summary>
        public virtual void InitialOrgDate(Dictionary<long, DateTime> dct, Dictionary<long, bool> closed)
        {
            // Both dictionaries are kept by reference, so later changes by the caller show up
            // here.
            dctOrgDate = dct;
            dctOrgClosed = closed;

            // RptParam is read even when a parent filter is set, so SetRptParms must run first.
            // The parent report's filter, when present, replaces the report's own filter.
            DynamicObject repFilter = RptParam.FilterParameter.CustomFilter;
            if (this.ParentReportCustomerFilter != null)
            {
                repFilter = this.ParentReportCustomerFilter;
            }

            // This is the start of the report period. orgBeginDate is recomputed for each
            // organization below.
            DateTime dtBegin = Convert.ToDateTime(repFilter["BeginDate"]);
            DateTime orgBeginDate = dtBegin;

            StringBuilder sqlFilter = new StringBuilder();
            foreach (long orgId in this.dctOrgDate.Keys)
            {
                // The window starts at the earlier of the organization's date and the report begin
                // date. If an organization's date is three days before the begin date, its window
                // covers those three days. If the date is on or after the begin date, start and
                // end are both the start of the begin day, and the window selects nothing.
                orgBeginDate = (dctOrgDate[orgId] < dtBegin) ? dctOrgDate[orgId] : dtBegin;

                // Branches are joined with OR, so a row matches when its date falls in the window
                // of its own organization.
                if (sqlFilter != null && sqlFilter.Length > 0)
                {
                    sqlFilter.Append(" OR ");
                }

                // The lower bound is inclusive at the start of orgBeginDate's day and the upper
                // bound is exclusive at the start of the begin day. A movement dated on the begin
                // day therefore falls in the period filter, not the opening one.
                sqlFilter.Append(string.Format(" ( {0}>={1} AND {0}<{2} AND {3}={4} ) "
                            , this.FFullDate, this.GetKsqlDatetime(DateTimeFormatUtils.BeginDateTimeOfDay(orgBeginDate)),
                             this.GetKsqlDatetime(DateTimeFormatUtils.BeginDateTimeOfDay(dtBegin)), this.FFullStockOrgId, orgId));
            }

            // The outer parentheses keep the OR chain together when callers append " AND
            // (comFilter)".
            this.qcDateFilter = " ( " + sqlFilter.ToString() + " ) ";
        }

        /// <summary>
        /// Must be called before InitialOrgDate and BuildFullFilter, which use RptParam without a
        /// null check.
        /// </summary>
        public void SetRptParms(IRptParams filter)
        {
            RptParam = filter;
        }

        /// <summary>
        /// 全集表相关字段初始化
        /// </summary>
        public virtual void InitialFullField()
        {
            //各单据统一都是临时表的字段-查询语句中不再额外构建
            this.FFullStockOrgId = "T.FSTOCKORGID";
            this.FFullOwnerType = "E.FOWNERTYPEID";
            this.FFullOwnerId = "E.FOWNERID";
            // FFullDate and FFullStockOrgId are embedded in both date filters and in the
            // organization filter, so this method must run before InitialOrgDate and
            // BuildFullFilter.
            this.FFullDate = "T.FDATE";

            // The TM. and TBS. prefixes must match the aliases used in LinkMaterialTable and
            // LinkStockTable. Those joins are added only when FilterIncludeMaterial and
            // FilterIncludeStock find the prefixes in comFilter.
            this.FMaterialId = "TM.FNUMBER";
            this.FMaterialForbid = "TM.FFORBIDSTATUS";
            this.FStockId = "TBS.FNUMBER";
            this.FLotNo = "E.FLOT_TEXT";

            this.FDocumnetStatus = "T.FDOCUMENTSTATUS";

            //这几个属性下的单据不同处理
            this.FEntryTable = "";
            // Subclasses override this method, call it first, and then set FEntryTable to their
            // own entry table.
            this.FEntryIdKey = "E.FENTRYID";
        }

        /// <summary>
        /// 全集表的查询语句条件设定
        /// </summary>
        public virtual void BuildFullFilter()
        {
            // lotFilter is cleared first because the lot branches below only add to it.
            lotFilter = String.Empty;
            String sFilter = String.Empty;
            String sFilter1 = String.Empty;

            // Picks the filter object the same way as InitialOrgDate.
            DynamicObject repFilter = RptParam.FilterParameter.CustomFilter;
            if (this.ParentReportCustomerFilter != null)
            {
                repFilter = this.ParentReportCustomerFilter;
            }

            //截止公共的组织-主要是临时表里的库存组织ID-不能是主库存组织ID
            sFilter = string.Format(" {0} IN({1}) ", this.FFullStockOrgId, this.stkOrgFilter);

            //物料
            sFilter1 = GetDynamicObjectFilter(FMaterialId, (DynamicObject)repFilter["BeginMaterialId"],
                                              (DynamicObject)repFilter["EndMaterialId"]);
            // mtrlFilter and stkFilter keep the material and stock conditions on their own, apart
            // from comFilter. When neither bound of a range has a number, the result is empty and
            // JoinFilterString leaves sFilter unchanged.
            mtrlFilter = sFilter1;
            sFilter = JoinFilterString(sFilter, sFilter1);

            //仓库
            sFilter1 = GetDynamicObjectFilter(FStockId, (DynamicObject)repFilter["BeginStockId"],
                                              (DynamicObject)repFilter["EndStockId"]);
            stkFilter = sFilter1;
            sFilter = JoinFilterString(sFilter, sFilter1);

            //批号
            if (repFilter["BeginLotNo_Text"] != null && repFilter["BeginLotNo_Text"].ToString().Trim().Length > 0)
            {
                // Lot bounds are compared as text on E.FLOT_TEXT, with single quotes doubled. The
                // N'...' form makes the literal Unicode.
                sFilter1 = String.Format(" {0}>=N'{1}' ", FLotNo,
                                         repFilter["BeginLotNo_Text"].ToString().Replace("'", "''"));
                lotFilter = JoinFilterString(lotFilter, sFilter1);
                sFilter = JoinFilterString(sFilter, sFilter1);
            }
            if (repFilter["EndLotNo_Text"] != null && repFilter["EndLotNo_Text"].ToString().Trim().Length > 0)
            {
                sFilter1 = String.Format(" {0}<=N'{1}' ", FLotNo, repFilter["EndLotNo_Text"].ToString().Replace("'", "''"));
                lotFilter = JoinFilterString(lotFilter, sFilter1);
                sFilter = JoinFilterString(sFilter, sFilter1);
            }
            //开始批号和截止批号都为空时，不做批号过滤
            if ((repFilter["BeginLotNo_Text"] == null || repFilter["BeginLotNo_Text"].ToString().Trim().Length < 1)
                && (repFilter["EndLotNo_Text"] == null || repFilter["EndLotNo_Text"].ToString().Trim().Length < 1))
            {
                lotFilter = "";
            }

            //单据状态-该条件拼接到各自的单据里去-- A：创建；B：审核中；C：已审核；Z：暂存
            if ((repFilter["BillStatus"] != null) && !string.IsNullOrWhiteSpace(repFilter["BillStatus"].ToString()))
            {
                // A comma-separated status list becomes an IN list: "B,C" gives T.FDOCUMENTSTATUS
                // IN ('B','C'). Quotes in the value are doubled before the commas are replaced.
                sFilter1 = string.Format("{0} IN ('{1}')", this.FDocumnetStatus, repFilter["BillStatus"].ToString().Replace("'", "''").Replace(",", "','"));

                sFilter = JoinFilterString(sFilter, sFilter1);

                // billStatusFilter holds only the status and cancel conditions, without the
                // organization, material, stock or lot parts.
                this.billStatusFilter = sFilter1;
            }

            //禁用物料的过滤
            if (!Convert.ToBoolean(repFilter["ShowForbidMaterial"]))
            {
                // When forbidden materials are hidden, only rows whose forbid status is 'A' stay.
                // This adds a TM. reference to comFilter, so the material join is added even when
                // no material range is given.
                sFilter1 = String.Format("{0}='A'", FMaterialForbid);
                this.forbidFilter = sFilter1;
                sFilter = JoinFilterString(sFilter, sFilter1);
            }
            else
            {
                this.forbidFilter = "";
            }

            //未作废状态
            sFilter1 = " T.FCANCELSTATUS='A' ";
            sFilter = JoinFilterString(sFilter, sFilter1);

            // The cancel-status condition goes into both comFilter and billStatusFilter.
            this.billStatusFilter = JoinFilterString(this.billStatusFilter, sFilter1);

            //公共的Filter字段
            this.comFilter = sFilter;

            // endDate is the end of the report end day as a timestamp literal. It is shared by
            // every organization branch below.
            DateTime orgBeginDate, beginDate = Convert.ToDateTime(repFilter["BeginDate"]);
            string endDate = GetKsqlDatetime(DateTimeFormatUtils.EndDateTimeOfDay(Convert.ToDateTime(repFilter["EndDate"])));

            StringBuilder sqlFilter = new StringBuilder();
            bool def = false;
            orgBeginDate = beginDate;
            foreach (long orgId in this.dctOrgDate.Keys)
            {
                // An organization whose date is later than the begin date starts its window at
                // that date, and def records that at least one such organization exists. For
                // example, if one organization is dated two days after the begin date, its rows
                // count from its own date while the others count from the begin date.
                if (this.dctOrgDate[orgId] > beginDate)
                {
                    orgBeginDate = this.dctOrgDate[orgId];
                    def = true;
                }
                else
                {
                    orgBeginDate = beginDate;
                }

                // Branches are joined with OR, one per organization, as in InitialOrgDate.
                if (sqlFilter.Length > 0)
                {
                    sqlFilter.Append(" OR ");
                }

                sqlFilter.Append(string.Format(" ( {0}>={1} AND {0}<={2} AND {3}={4} ) "
                    , this.FFullDate, this.GetKsqlDatetime(DateTimeFormatUtils.BeginDateTimeOfDay(orgBeginDate)), endDate
                    , this.FFullStockOrgId, orgId));
            }

            // Per-organization windows are used only when some organization starts later.
            // Otherwise every window would equal the report range, so one range without
            // organization checks replaces them.
            if (def)
            {
                this.qzDateFilter = string.Format(" ( {0} ) ", sqlFilter);
            }
            else
            {
                // Both bounds are inclusive: from the start of the begin day to the end of the end
                // day.
                this.qzDateFilter = string.Format(" {0}>={1} AND {0}<={2} "
                    , this.FFullDate
                    , this.GetKsqlDatetime(
                    DateTimeFormatUtils.BeginDateTimeOfDay(Convert.ToDateTime(repFilter["BeginDate"]))),
                    this.GetKsqlDatetime(
                    DateTimeFormatUtils.EndDateTimeOfDay(Convert.ToDateTime(repFilter["EndDate"]))));
            }
        }
        #endregion

        #region 虚函数
        /// <summary>
        /// 获取单据上库存期初的组装；后续需要新的单据类型时，继承本类并实现此接口
        /// </summary>
        public virtual void GetFullSql(List<SqlObject> lstSql)
        {

        }

        /// <summary>
        /// 全集数据的库存期初数据赛查看
        /// </summary>
        /// <param name="lstSql"></param>
        public virtual void GetQcDataSql(List<SqlObject> lstSql)
        {

        }

        #endregion

        #region 基础方法

        /// <summary>
        /// Adds the material join only when comFilter mentions the TM alias. It must therefore be
        /// called after BuildFullFilter and before the WHERE clause is appended. It is virtual, so
        /// a subclass can join differently.
        /// </summary>
        protected virtual void LinkMaterialTable(StringBuilder sb)
        {
            if (FilterIncludeMaterial())
            {
                sb.AppendLine(@" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }
        }

        /// <summary>
        /// Follows the same rule for the stock table and the TBS alias.
        /// </summary>
        protected void LinkStockTable(StringBuilder sb)
        {
            if (FilterIncludeStock())
            {
                sb.AppendLine(@" INNER JOIN T_BD_STOCK TBS ON E.FSTOCKID=TBS.FSTOCKID ");
            }
        }


        /// <summary>
        /// Testing IndexOf &gt; 0 rather than &gt;= 0 is enough here: comFilter always begins with
        /// " T.FSTOCKORGID IN(...)", so the alias never sits at position 0. Before BuildFullFilter
        /// has run, comFilter is empty and the result is false.
        /// </summary>
        protected bool FilterIncludeMaterial()
        {
            //物料编码字段/名称字段/规格型号字段  都是存在于T_BD_MATERIAL中的字段;
            if (comFilter.IndexOf("TM.") > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The TBS. prefix enters comFilter only through the stock range.
        /// </summary>
        protected bool FilterIncludeStock()
        {
            //仓库编码字段/名称字段/允许负库存标记(FERPCLSID)  都是存在于T_BD_STOCK中的字段;
            if (comFilter.IndexOf("TBS.") > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取WHERE时四个业务方面主件信息的以及批号、bom版本关联语句 
        /// </summary>
        protected string LinkStockBillFilter()
        {
            // Joins to a table aliased TSBD on every dimension column. Production and expiry dates
            // also count as equal when both sides are NULL, because NULL = NULL is not true in
            // SQL.
            return @" T.FSTOCKORGID=TSBD.FSTOCKORGID AND E.FMATERIALID=TSBD.FMATERIALID 
                                AND E.FOWNERTYPEID=TSBD.FOWNERTYPEID AND E.FOWNERID=TSBD.FOWNERID
                                AND E.FKEEPERTYPEID=TSBD.FKEEPERTYPEID AND E.FKEEPERID=TSBD.FKEEPERID 
                                AND E.FSTOCKID=TSBD.FSTOCKID AND E.FStockLocId=TSBD.FStockLocId 
                                AND E.FSTOCKSTATUSID=TSBD.FSTOCKSTATUSID
                                AND E.FAuxPropId=TSBD.FAuxPropId AND E.FLOT=TSBD.FLOTID
                                AND (E.FPRODUCEDATE=TSBD.FPRODUCEDATE OR (E.FPRODUCEDATE IS NULL AND TSBD.FPRODUCEDATE  IS NULL))
                                AND (E.FEXPIRYDATE=TSBD.FEXPIRYDATE OR (E.FEXPIRYDATE IS NULL AND TSBD.FEXPIRYDATE  IS NULL))
                                AND E.FBOMID=TSBD.FBOMID  AND E.FMTONO = TSBD.FMTONO ";


        }

        /// <summary>
        /// 动态对象取值
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // Returns empty for a null object, a null value, or a value that is only whitespace,
            // so callers can simply test Length > 0.
            if (dy != null && dy[key] != null && !String.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 动态对象取值拼接
        /// </summary>
        /// <param name="filterKey"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetDynamicObjectFilter(string filterKey, DynamicObject from, DynamicObject to)
        {
            // For example, a begin number A'1 with no end number gives TM.FNUMBER>=N'A''1'. With
            // both numbers set, the result is the lower bound, then AND and the upper bound in
            // parentheses. With neither, it is empty.
            string strFilter = string.Empty;
            if (GetDataByKey(from, "Number").Length > 0)
            {
                strFilter = string.Format("{0}>=N'{1}'", filterKey,
                 ((DynamicObject)from)["Number"].ToString().Replace("'", "''"));

            }
            if (GetDataByKey(to, "Number").Length > 0)
            {
                strFilter = JoinFilterString(strFilter, string.Format("{0}<=N'{1}'", filterKey,
                    ((DynamicObject)to)["Number"].ToString().Replace("'", "''")));
            }

            return strFilter;
        }

        /// <summary>
        /// 获取物料过滤条件的运算连接符
        /// </summary>
        protected string JoinFilterString(string filter1, string filter2)
        {
            // Skips empty operands so no dangling AND appears: "X" and "Y" give "X \n AND (Y)",
            // while "" and "Y" give "Y". Only the second operand gets parentheses, so a first
            // operand containing OR must bring its own.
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
        /// 获取的时间前后带引号
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        protected string GetKsqlDatetime(DateTime dateTime, bool isShortDate = false)
        {
            // The short form gives a quoted date. The default gives the ODBC timestamp escape {ts
            // '...'} with 24-hour time to the second, so fractional seconds are dropped.
            if (isShortDate)
            {
                return "'" + dateTime.ToString("yyyy-MM-dd") + "'";
            }
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }
        #endregion
    }
}
