/*
 * Builds the shared data pipeline behind the stock movement reports: the document-type query
 * plugins are registered, each one writes its journal and opening rows into one full temporary
 * table, and that table is split into pages by stock organization and optionally by owner. For
 * each page, rows are copied with their display names into a report temporary table. Later batches
 * of UPDATE statements fill in prices, amounts, stock-unit quantities and user names on that
 * table, and subclasses turn the result into detail, book or summary views. All of these steps
 * share the temporary table names and the filter state held in the fields, so the call order
 * matters: GetOrgDate before GetPageDt, CreateFullTbl before the plugins write, and
 * ReBuildCurPageTable before each page's insert. DropTmpTbl releases the tables, or only clears
 * their rows while a query is running.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.App.Stock.Report.StockDetail;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Common base of the stock movement reports (detail, book, summary, negative, bill list,
    /// transfer-out-not-in); the detail data sources read the calling report's kind from RptType.
    /// </summary>
    public class StockRptCommon : SysReportBaseService
    {
        /// <summary>
        /// Form id of the direct transfer bill.
        /// </summary>
        public const string STRFORMID_STK_TransferDirect = "STK_TransferDirect";

        /// <summary>
        /// Kind of stock report that asks a detail data source for rows.
        /// </summary>
        public enum RptType
        {
            /// <summary>
            /// Of these kinds, only Negative changes the SQL built in this class: GetDetailDataSql
            /// adds the three unit names and the approve date to both its column list and its
            /// SELECT for it. The other kinds share one column layout.
            /// </summary>
            Detail,
            Book,
            Negative,
            StockBillList
        }

        /// <summary> 报表类型（由子类构造时设定） </summary>
        protected RptType _rptType;

        /// <summary> 正在取数（取数期间不重入） </summary>
        protected bool _isBusy;

        /// <summary> 由汇总表联查进入 </summary>
        protected bool _isFromSummary;

        /// <summary> 二次过滤 </summary>
        protected bool _secondFilter;

        /// <summary> 全量统计数据临时表 </summary>
        protected string tmpFullTbl = string.Empty;

        /// <summary> 报表数据临时表 </summary>
        protected string tmpRptTbl = string.Empty;

        /// <summary> 明细数据临时表 </summary>
        protected string tmpDetailRptTbl = string.Empty;

        /// <summary> 本次取数创建的其它临时表，取数结束统一删除 </summary>
        protected List<string> tmpTableNames = new List<string>();

        /// <summary> 当前分页数据 </summary>
        protected DataTable pageDt;

        /// <summary> 当前分页参数（库存组织、货主） </summary>
        protected StockRptPager pagerParm;

        /// <summary> 按库存组织分页 </summary>
        protected bool IsSplitPageByOrg;

        /// <summary> 按货主分页 </summary>
        protected bool isSplitPageByOwner;

        /// <summary> 库存组织ID集合（逗号分隔） </summary>
        protected string stkOrgIdCollect = string.Empty;

        /// <summary> 当前库存组织ID </summary>
        protected string stockOrgId = string.Empty;

        /// <summary> 各库存组织取数起始日期（关账日期次日或启用日期） </summary>
        protected Dictionary<long, DateTime> dctOrgDate = new Dictionary<long, DateTime>();

        /// <summary> 报表开始日期前已关账的库存组织 </summary>
        protected Dictionary<long, bool> dctOrgClosed = new Dictionary<long, bool>();

        /// <summary> 报表开始日期 </summary>
        protected DateTime beginDate;

        /// <summary> 父报表联查带入的过滤条件 </summary>
        protected string parentFilter = string.Empty;

        /// <summary> 父报表的过滤字符串 </summary>
        protected string ParentReportFilterString = string.Empty;

        /// <summary>
        /// 父报表客户端传入进来的自定义过滤条件
        /// </summary>
        public DynamicObject ParentReportCustomerFilter { get; set; }

        /// <summary> 更多过滤条件（快捷过滤） </summary>
        protected string moreFilter = string.Empty;

        /// <summary> 更多过滤条件格式化后的SQL </summary>
        protected string moreFilterFormat = string.Empty;

        /// <summary> 无发生额不显示 </summary>
        protected bool isNoHappenNoShow;

        /// <summary> 无结存不显示 </summary>
        protected bool isNoBalanceNoShow;

        /// <summary> 数量为零不显示 </summary>
        protected bool isNoQtyNoShow;

        /// <summary> 无发生额且无期初不显示 </summary>
        protected bool isNoHappenNoQCNoShow;

        /// <summary> 数量为零时不显示结存金额 </summary>
        protected bool isNoRemainAmout;

        /// <summary> 有查看金额权限 </summary>
        protected bool canViewAmount;

        /// <summary> 期初单价来源 </summary>
        protected StockRptEnums.Enu_QcSrcPrice qcSrcPrice;

        /// <summary> 收发单价来源 </summary>
        protected StockRptEnums.Enu_IoSrcPrice ioSrcPrice;

        protected IViewService iserver;
        protected FormMetadata flexMetadata;
        protected FormMetadata flexStockLocMetadata;
        /// <summary>
        /// These two caches are filled by CreateAuxPropData in GetJoinFelxSql. AuxArg and LocArg
        /// wrap the same instances, so values read for filtering are also seen when display values
        /// are resolved.
        /// </summary>
        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();
        protected Dictionary<string, KeyValuePair<string, string>> auxPropValues;
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;

        /// <summary> 辅助属性临时表 </summary>
        protected string tempAuxTableName = string.Empty;

        /// <summary> 仓位临时表 </summary>
        protected string tempStockLocTableName = string.Empty;

        /// <summary>
        /// 设置动态反转列：ID列显示为编码/名称列（子类在此基础上增改）
        /// </summary>
        protected virtual void SetDspInsteadColumns()
        {
            // A new dictionary replaces any earlier one on every call, so an override must call
            // this base method first and then add its own pairs; calling it afterwards would wipe
            // the subclass entries.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKORGID", "FSTOCKORGNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMATERIALTYPENAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOWNERNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERID", "FKEEPERNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FDEPARTMENTID", "FDEPARTMENTNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBASEUNITID", "FBASEUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKUNITID", "FSTOCKUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSECUNITID", "FSECUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNO");
        }

        /// <summary>
        /// 读取过滤界面的通用条件：更多过滤（高级过滤串 + 父报表联查条件）、不显示选项、报表开始日期、单价来源
        /// </summary>
        protected virtual void SetFilter(IRptParams filter)
        {
            // CustomFilter may be null; every read below goes through GetFilterBool or an explicit
            // null check, so a report without a custom filter model gets all switches false.
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            // A null filter string becomes empty. Otherwise it is trimmed and every "$$" sequence
            // is removed before it is combined with the drill-down condition.
            string filterString = filter.FilterParameter.FilterString == null ? string.Empty : filter.FilterParameter.FilterString.Trim().Replace("$$", "");
            // parentFilter must already be set by the caller when this runs, or the drill-down
            // condition is not included. The null-coalescing guard covers the case where
            // JoinFilterString passes a null second argument straight through.
            this.moreFilter = JoinFilterString(filterString, this.parentFilter) ?? string.Empty;
            this.isNoHappenNoShow = GetFilterBool(dyFilter, "NoHappenNoShow");
            this.isNoBalanceNoShow = GetFilterBool(dyFilter, "NoBalanceNoShow");
            this.isNoQtyNoShow = GetFilterBool(dyFilter, "NoQtyNoShow");
            this.isNoHappenNoQCNoShow = GetFilterBool(dyFilter, "NoHappenNoQCNoShow");
            this.isNoRemainAmout = GetFilterBool(dyFilter, "NoRemainAmout");
            // The price source is overwritten only when the filter model has the property and a
            // non-blank value. Otherwise the field keeps its earlier value, which is the enum's
            // zero value on a fresh instance.
            if (dyFilter != null && dyFilter.DynamicObjectType.Properties.Contains("QCPriceSource") && !string.IsNullOrWhiteSpace(Convert.ToString(dyFilter["QCPriceSource"])))
            {
                this.qcSrcPrice = (StockRptEnums.Enu_QcSrcPrice)Convert.ToInt32(dyFilter["QCPriceSource"]);
            }
            this.IsHsStockFields = GetFilterBool(dyFilter, "FIsHsStockField");
            // 报表开始日期：与 GetOrgDate 取同一过滤对象（联查时为父报表的过滤条件）
            DynamicObject dateFilter = this.ParentReportCustomerFilter ?? dyFilter;
            if (dateFilter != null && dateFilter.DynamicObjectType.Properties.Contains("BeginDate") && dateFilter["BeginDate"] != null)
            {
                // When no BeginDate is available, beginDate is left unchanged rather than reset,
                // so GetDetailDataSql and the opening price queries use whatever value it already
                // held.
                this.beginDate = Convert.ToDateTime(dateFilter["BeginDate"]);
            }
            // Same rule as the opening price source: no property, or a blank value, leaves
            // ioSrcPrice unchanged.
            if (dyFilter != null && dyFilter.DynamicObjectType.Properties.Contains("IOPriceSource") && !string.IsNullOrWhiteSpace(Convert.ToString(dyFilter["IOPriceSource"])))
            {
                this.ioSrcPrice = (StockRptEnums.Enu_IoSrcPrice)Convert.ToInt32(dyFilter["IOPriceSource"]);
            }
        }

        /// <summary>
        /// 过滤对象中的勾选项；过滤模型没有该属性时为 false
        /// </summary>
        private static bool GetFilterBool(DynamicObject dyFilter, string key)
        {
            // A null filter, a model without the property, or a null value all read as unchecked.
            // This lets one helper serve reports whose filter forms lack some options.
            if (dyFilter == null || !dyFilter.DynamicObjectType.Properties.Contains(key) || dyFilter[key] == null)
            {
                return false;
            }
            // Convert.ToBoolean accepts a bool or the strings "True"/"False"; any other text
            // throws FormatException.
            return Convert.ToBoolean(dyFilter[key]);
        }

        /// <summary>
        /// 由更多过滤条件生成报表数据表上的 WHERE 子句（无条件时为空串）
        /// </summary>
        protected virtual void SetMoreFilterFormat()
        {
            // The field is cleared first, so an empty filter on a later query removes the clause
            // built for an earlier one.
            this.moreFilterFormat = string.Empty;
            if (!string.IsNullOrWhiteSpace(this.moreFilter))
            {
                // For example, moreFilter "FSTOCKID>0" becomes " WHERE (FSTOCKID>0) ", with the
                // condition wrapped in parentheses so an OR inside it cannot escape the WHERE.
                this.moreFilterFormat = string.Format(" WHERE ({0}) ", this.moreFilter);
            }
        }

        /// <summary>
        /// 分页（库存组织、货主）及换算率字段，与 GetRptFieldSql 一起组成报表数据表的字段
        /// </summary>
        protected string GetListPageFieldSql()
        {
            // The list has no leading or trailing comma; a caller joining it to GetRptFieldSql
            // must add the separator itself. FSTOREURNUM/FSTOREURNOM are the conversion factors
            // used by GetUpdateStkQtySql.
            return "FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOWNERNUMBER,FOWNERNAME,FSTOREURNUM,FSTOREURNOM";
        }

        /// <summary>
        /// 报表数据临时表的公共字段（不含 FGUID 与分页字段）；regexNull 时辅助属性、仓位显示列取空串
        /// </summary>
        protected virtual string GetRptFieldSql(bool regexNull = false)
        {
            // The fields follow the column names created by CreateRptTable, minus FGUID and the
            // paging fields. The text ends without a trailing comma, so the caller can append it
            // directly to a column list or a SELECT.
            StringBuilder sbFields = new StringBuilder();
            sbFields.AppendLine(" FORDERBY,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE,FSTOCKIO, ");
            sbFields.AppendLine(" FMATERIALID,FMATERIALNO,FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,FERPCLSID,FMATERIALGROUP_FNUMBER,FMATERIALGROUP,FMATERIALTYPEID,FMATERIALTYPENAME, ");
            // With regexNull, the display column becomes a one-space literal aliased to the same
            // name. The column count and order stay the same, so a copy into the report table
            // still lines up by position while the text is blank.
            sbFields.AppendLine(regexNull ? " FAUXPROPID,' ' AS FAUXPROP,FAUXPROPIDR, " : " FAUXPROPID,FAUXPROP,FAUXPROPIDR, ");
            sbFields.AppendLine(" FLOTNO,FSTOCKID,FSTOCKNUMBER,FSTOCKNAME,FDEPARTMENTID,FDEPARTMENTNAME, ");
            // The same one-space substitution applies to the stock location display column, for
            // the same reason.
            sbFields.AppendLine(regexNull ? " FSTOCKLOCID,' ' AS FSTOCKLOC,FSTOCKLOCIDR, " : " FSTOCKLOCID,FSTOCKLOC,FSTOCKLOCIDR, ");
            sbFields.AppendLine(" FSTOCKSTATUSID,FSTOCKSTATUSNUMBER,FSTOCKSTATUSNAME,FKEEPERTYPEID,FKEEPERTYPENAME,FKEEPERID,FKEEPERNUMBER,FKEEPERNAME, ");
            sbFields.AppendLine(" FPRODUCEDATE,FEXPIRYDATE,FBOMID,FBOMNO,FMTONO,FDATE,FCREATEDATE,FAPPROVEDATE, ");
            sbFields.AppendLine(" FFORMID,FBILLNAME,FBILLID,FBILLSEQID,FBILLNO,FBILLTYPE,FBILLTYPENAME, ");
            sbFields.AppendLine(" FBASEUNITID,FBASEUNITNAME,FSTOCKUNITID,FSTOCKUNITNAME,FSECUNITID,FSECUNITNAME, ");
            sbFields.AppendLine(" FBASEQCQTY,FSTOCKQCQTY,FSECQCQTY,FBASEQCPRICE,FQCAMOUNT, ");
            sbFields.AppendLine(" FBASEINQTY,FSTOCKINQTY,FSECINQTY,FBASEINPRICE,FINAMOUNT, ");
            sbFields.AppendLine(" FBASEOUTQTY,FSTOCKOUTQTY,FSECOUTQTY,FBASEOUTPRICE,FOUTAMOUNT, ");
            sbFields.AppendLine(" FBASEJCQTY,FSTOCKJCQTY,FSECJCQTY,FBASEJCPRICE,FSTOCKJCPRICE,FSECJCPRICE,FJCAMOUNT,FIOPRICE,FIOAMOUNT, ");
            sbFields.AppendLine(" FNOTE,FCREATORID,FCREATORNumber,FCREATORName,FMODIFIERID,FMODIFIERNumber,FMODIFIERName,FAPPROVERID,FAPPROVERNumber,FAPPROVERName,FSTOCKFLAG ");
            return sbFields.ToString();
        }

        /// <summary>
        /// 明细取数时在单据列（FBILLNO）之后追加的取值字段；公共部分没有附加字段，子类在此追加（以逗号开头）
        /// </summary>
        protected virtual string GetRptValueSql()
        {
            // The returned text is appended twice in GetDetailDataSql: after FBILLNO in the INSERT
            // column list and after T1.FBILLNO in the SELECT. An override must therefore start
            // with a comma and name columns that exist both in the report table and, unqualified,
            // in the full table.
            return string.Empty;
        }

        /// <summary>
        /// 设置小数位控制：数量按各自单位精度，单价、金额按核算精度
        /// </summary>
        protected void SetDecimalControl()
        {
            // Each value column is tied to a precision column that is stored on the same row.
            // GetDetailDataSql fills those precision columns per row from the unit and currency
            // records, so rounding follows each material's own units.
            List<DecimalControlField> decimalControlFields = new List<DecimalControlField>();
            string[] baseQtyFields = { "FBASEQCQTY", "FBASEINQTY", "FBASEOUTQTY", "FBASEJCQTY" };
            string[] stockQtyFields = { "FSTOCKQCQTY", "FSTOCKINQTY", "FSTOCKOUTQTY", "FSTOCKJCQTY" };
            string[] secQtyFields = { "FSECQCQTY", "FSECINQTY", "FSECOUTQTY", "FSECJCQTY" };
            string[] priceFields = { "FBASEQCPRICE", "FBASEINPRICE", "FBASEOUTPRICE", "FBASEJCPRICE", "FSTOCKJCPRICE", "FSECJCPRICE", "FIOPRICE" };
            string[] amountFields = { "FQCAMOUNT", "FINAMOUNT", "FOUTAMOUNT", "FJCAMOUNT", "FIOAMOUNT" };
            // For example, FBASEINQTY on a row whose FBASEUNITPRE is 2 is displayed with two
            // decimals, while the same column on another material's row may use four.
            AddDecimalControlFields(decimalControlFields, baseQtyFields, "FBASEUNITPRE");
            AddDecimalControlFields(decimalControlFields, stockQtyFields, "FSTOCKUNITPRE");
            AddDecimalControlFields(decimalControlFields, secQtyFields, "FSECUNITPRE");
            AddDecimalControlFields(decimalControlFields, priceFields, "FPRICEPRE");
            AddDecimalControlFields(decimalControlFields, amountFields, "FAMOUNTPRE");
            // The list is replaced rather than merged, so a subclass that needs extra decimal
            // controls must add them after calling this method.
            this.ReportProperty.DecimalControlFieldList = decimalControlFields;
        }

        private static void AddDecimalControlFields(List<DecimalControlField> decimalControlFields, string[] fieldNames, string precisionFieldName)
        {
            foreach (string fieldName in fieldNames)
            {
                // One control entry is added per field name; the same name passed twice would
                // create two entries, because nothing checks for duplicates.
                DecimalControlField decimalControlField = new DecimalControlField();
                decimalControlField.ByDecimalControlFieldName = fieldName;
                decimalControlField.DecimalControlFieldName = precisionFieldName;
                decimalControlFields.Add(decimalControlField);
            }
        }

        /// <summary> 已注册的单据取数插件（键：单据标识大写） </summary>
        protected Dictionary<string, AbstractStockDetailGetData> rptBills = new Dictionary<string, AbstractStockDetailGetData>();

        /// <summary>
        /// 注册报表取数单据：默认插件 + T_BAS_UPDATESTOCKRPTSET 中为本报表（或所有报表）设置的插件；并取本报表的查看金额权限
        /// </summary>
        /// <param name="rptType">报表标识</param>
        protected void RegisterRptBill(string rptType)
        {
            // 查看金额权限（按报表标识）
            this.canViewAmount = RptHelper.CheckViewAmount(base.Context, rptType);
            // Registration starts from an empty map, so calling this again for another report does
            // not keep plugins from an earlier one.
            this.rptBills.Clear();
            Dictionary<string, Type> defaultPlugIns = GetDefaultPlugIns();
            foreach (KeyValuePair<string, Type> item in defaultPlugIns)
            {
                // Keys are upper-cased so that settings rows written in any case replace the same
                // entry, e.g. "STK_InStock" and "stk_instock" both land on "STK_INSTOCK". A new
                // plugin instance is created for every registration.
                this.rptBills[item.Key.ToUpper()] = (AbstractStockDetailGetData)Activator.CreateInstance(item.Value);
            }
            // Rows whose FRPTTYPE is empty or a single space apply to every report; rows naming
            // this report's type apply only here. The report type is passed as a parameter, not
            // inlined.
            string sql = "SELECT FBILLFORMID,FCLASSNAME FROM T_BAS_UPDATESTOCKRPTSET WHERE FRPTTYPE = @RptType OR FRPTTYPE = '' OR FRPTTYPE = ' '";
            SqlParam rptSetParam = new SqlParam("@RptType", KDDbType.AnsiString, rptType);
            // Rows are applied in the order they are returned, and there is no ORDER BY. If both a
            // general row and a report-specific row name the same form, whichever comes later
            // overwrites the other.
            DynamicObjectCollection plugInSet = DBUtils.ExecuteDynamicObject(base.Context, sql, null, null, CommandType.Text, new SqlParam[] { rptSetParam });
            foreach (DynamicObject plugIn in plugInSet)
            {
                string formId = Convert.ToString(plugIn["FBILLFORMID"]);
                string className = Convert.ToString(plugIn["FCLASSNAME"]);
                if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(className))
                {
                    // Rows missing either the form id or the class name are ignored, so a
                    // half-filled settings row never removes or replaces a default plugin.
                    continue;
                }
                // SETNULL 表示该单据不参与本报表取数
                if (string.Equals(className.Trim(), "SETNULL", StringComparison.OrdinalIgnoreCase))
                {
                    // Removal applies whether the entry came from the defaults or from an earlier
                    // row; a later row for the same form can still register it again.
                    this.rptBills.Remove(formId.ToUpper());
                    continue;
                }
                // If the class cannot be resolved, or the resolved type does not derive from
                // AbstractStockDetailGetData, the row is skipped and any default plugin for that
                // form stays registered.
                Type plugInType = TypesContainer.GetOrRegister(className);
                AbstractStockDetailGetData bill = plugInType == null ? null : Activator.CreateInstance(plugInType) as AbstractStockDetailGetData;
                if (bill != null)
                {
                    this.rptBills[formId.ToUpper()] = bill;
                }
            }
        }

        /// <summary>
        /// 默认的单据取数插件
        /// </summary>
        private static Dictionary<string, Type> GetDefaultPlugIns()
        {
            // A new map is built on every call, keyed by form id in mixed case; RegisterRptBill
            // upper-cases the keys, so the case used here does not matter.
            Dictionary<string, Type> plugIns = new Dictionary<string, Type>();
            plugIns["STK_InvInit"] = typeof(InvInitGetData);
            plugIns["STK_InvBal"] = typeof(StkInvGetData);
            plugIns["STK_InStock"] = typeof(StkInStockGetData);
            plugIns["PUR_ReceiveBill"] = typeof(PurReceiveGetData);
            plugIns["PUR_MRB"] = typeof(PurMrbGetData);
            plugIns["PRD_INSTOCK"] = typeof(PrdInStockGetData);
            plugIns["PRD_RETSTOCK"] = typeof(PrdRetStockGetData);
            plugIns["PRD_PickMtrl"] = typeof(PrdPickMtrlGetData);
            plugIns["PRD_ReturnMtrl"] = typeof(PrdReturnMtrlGetData);
            plugIns["PRD_FeedMtrl"] = typeof(PrdFeedMtrlGetData);
            plugIns["REM_INSTOCK"] = typeof(RemInstockGetData);
            plugIns["REM_OUTSTOCK"] = typeof(RemOutStockGetData);
            plugIns["REM_PickMtrl"] = typeof(RemPickMtrlGetData);
            plugIns["REM_ReturnMtrl"] = typeof(RemReturnMtrlGetData);
            plugIns["REM_TransferDirect"] = typeof(REMTransferDirectGetData);
            plugIns["SP_InStock"] = typeof(SPInStockGetData);
            plugIns["SP_OutStock"] = typeof(SPOutStockGetData);
            plugIns["SP_PickMtrl"] = typeof(SPPickMtrlGetData);
            plugIns["SP_ReturnMtrl"] = typeof(SPReturnMtrlGetData);
            // The direct transfer bill uses the shared constant, so other code that checks this
            // form id compares against the same text.
            plugIns[STRFORMID_STK_TransferDirect] = typeof(STKTransferDirectGetData);
            plugIns["STK_TRANSFEROUT"] = typeof(StkTransferOutGetData);
            plugIns["STK_TRANSFERIN"] = typeof(StkTransferInGetData);
            plugIns["SAL_OUTSTOCK"] = typeof(SalOutStockGetData);
            plugIns["SAL_RETURNSTOCK"] = typeof(SalReturnStockGetData);
            plugIns["STK_AssembledApp"] = typeof(StkAssembledAppGetData);
            plugIns["STK_LOTADJUST"] = typeof(StkLotAdjustGetData);
            plugIns["STK_MISCELLANEOUS"] = typeof(StkMisCellaneousGetData);
            plugIns["STK_MisDelivery"] = typeof(StkMisDeliveryGetData);
            plugIns["STK_OEMInStock"] = typeof(StkOEMInStockGetData);
            plugIns["STK_OEMInStockRETURN"] = typeof(StkOEMInStockReturnGetData);
            plugIns["STK_StatusConvert"] = typeof(StkStatusConvertGetData);
            plugIns["STK_StockConvert"] = typeof(StkStockConvertGetData);
            plugIns["STK_StockCountGain"] = typeof(StkStockCountGainGetData);
            plugIns["STK_StockCountLoss"] = typeof(StkStockCountLossGetData);
            plugIns["SUB_EXCONSUME"] = typeof(SubExconSumeGetData);
            plugIns["SUB_FEEDMTRL"] = typeof(SubFeedMtrlGetData);
            plugIns["SUB_PickMtrl"] = typeof(SubPickMtrlGetData);
            plugIns["SUB_RETURNMTRL"] = typeof(SubReturnMtrlGetData);
            return plugIns;
        }

        /// <summary>
        /// 按用户表更新报表数据中创建人、修改人、审核人的编码和名称
        /// </summary>
        protected void UpdateCreatorName(string tableName)
        {
            // A blank table name makes this a no-op, so it can be called before the report table
            // exists.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }
            string[] userFields = { "FCREATOR", "FMODIFIER", "FAPPROVER" };
            List<SqlObject> lstSql = new List<SqlObject>();
            foreach (string userField in userFields)
            {
                // Each user field is filled by two correlated subqueries on the user table; for
                // FCREATOR the code writes FUSERACCOUNT into FCREATORNumber and FNAME into
                // FCREATORName. Rows whose id is 0 or less are not touched, and an id with no user
                // row gets NULL in both columns.
                string sql = string.Format(@" UPDATE {0} SET {1}Number = (SELECT TU.FUSERACCOUNT FROM T_SEC_USER TU WHERE TU.FUSERID = {0}.{1}ID),
 {1}Name = (SELECT TU.FNAME FROM T_SEC_USER TU WHERE TU.FUSERID = {0}.{1}ID) WHERE {1}ID > 0 ", tableName, userField);
                lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            }
            // The three UPDATE statements (creator, modifier, approver) run as one batch.
            DBUtils.ExecuteBatch(this.Context, lstSql);
        }

        /// <summary>
        /// 报表数据临时表索引（行标识、物料、排序标志）
        /// </summary>
        protected void CreateRptTableIndex()
        {
            // Without a report table there is nothing to index, so the method returns quietly.
            if (string.IsNullOrWhiteSpace(tmpRptTbl))
            {
                return;
            }
            string[] indexFields = { "FGUID", "FMATERIALID", "FORDERBY" };
            foreach (string indexField in indexFields)
            {
                // The index name joins the table name to the field name minus its leading "F",
                // e.g. IDX_<table>_GUID for FGUID. That keeps names unique per session table.
                string indexName = string.Format("IDX_{0}_{1}", tmpRptTbl, indexField.Substring(1));
                // The existence check makes repeated calls for the same table harmless, because an
                // index already created is skipped.
                string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ({2})", indexName, tmpRptTbl, indexField);
                DBUtils.CreateSessionTemplateTableIndex(this.Context, sql);
            }
        }

        /// <summary>
        /// 删除本页取数时建立的辅助属性、仓位编码临时表（下一页按本页数据重建）
        /// </summary>
        protected void DropBuilderSessionTempTable()
        {
            // Both names are reset to empty, so the next call to GetJoinFelxSql rebuilds the
            // lookup tables from the next page's ids instead of reusing this page's.
            HashSet<string> tables = new HashSet<string>();
            if (!string.IsNullOrWhiteSpace(tempAuxTableName))
            {
                tables.Add(tempAuxTableName);
                tempAuxTableName = "";
            }
            if (!string.IsNullOrWhiteSpace(tempStockLocTableName))
            {
                tables.Add(tempStockLocTableName);
                tempStockLocTableName = "";
            }
            if (tables.Count > 0)
            {
                // The tables are dropped through the temporary table service in one call; with
                // neither table present, no service call is made.
                ServiceHelper.GetService<ITemporaryTableService>().DropTable(base.Context, tables);
            }
        }

        /// <summary>
        /// 更多过滤条件引用辅助属性、仓位时，关联其编码临时表（编码过长，单独成表以控制连接列宽度）
        /// </summary>
        protected string GetJoinFelxSql(string moreFilter, string tableName, string alias)
        {
            StringBuilder sqlJoin = new StringBuilder();
            if (string.IsNullOrWhiteSpace(moreFilter))
            {
                // An empty filter needs no joins, and the lookup tables are not built at all.
                return string.Empty;
            }
            IBDFlexService bdFlexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);
            // The test is a case-insensitive substring search over the whole filter, including
            // quoted text, so any mention of FAUXPROPID, even as part of FAUXPROPIDR, builds and
            // joins the lookup table.
            if (moreFilter.ToUpperInvariant().IndexOf("FAUXPROPID") >= 0)
            {
                // The lookup table is built once and reused until DropBuilderSessionTempTable or
                // DropTmpTbl clears the name. Later calls with a different tableName therefore
                // join against ids taken from the first table.
                if (string.IsNullOrEmpty(tempAuxTableName))
                {
                    string sqlTmp = string.Format("select distinct FAUXPROPID from {0} ", tableName);
                    // Only the distinct ids present in the source table are loaded, which keeps
                    // the lookup table to the rows the query can actually reach.
                    IList<long> auxPropIds = DBUtils.ExecuteDynamicObject(Context, sqlTmp).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();
                    tempAuxTableName = bdFlexService.CreateAuxPropData(this.Context, auxPropDatas, auxPropIds, "FAUXPROPID", 1);
                }
                // The join is on the caller's alias, so the alias must be the same one used later
                // for the filter's plain columns, e.g. "T1" in GetDetailDataSql.
                sqlJoin.AppendFormat("  LEFT JOIN {0} ON {1}.FAUXPROPID={0}.FAUXPROPID  ", tempAuxTableName, alias);
            }
            if (moreFilter.ToUpperInvariant().IndexOf("FSTOCKLOCID") >= 0)
            {
                if (string.IsNullOrEmpty(tempStockLocTableName))
                {
                    string sqlTmp = string.Format("select distinct FSTOCKLOCID from {0} ", tableName);
                    IList<long> stockLocIds = DBUtils.ExecuteDynamicObject(Context, sqlTmp).Select(p => Convert.ToInt64(p["FSTOCKLOCID"])).ToList();
                    tempStockLocTableName = bdFlexService.CreateAuxPropData(this.Context, stockLocDatas, stockLocIds, "FSTOCKLOCID", 0);
                }
                // The stock location lookup follows the same build-once rule and is joined by
                // FSTOCKLOCID on the same alias.
                sqlJoin.AppendFormat("  LEFT JOIN {0} ON {1}.FSTOCKLOCID={0}.FSTOCKLOCID  ", tempStockLocTableName, alias);
            }
            return sqlJoin.ToString();
        }

        /// <summary>
        /// 把更多过滤条件中的报表列改写为本查询的取值：映射表中的列换成对应表达式，
        /// 其余报表列加上别名前缀；引号内的文字不动；FAUXPROPID.xxx / FSTOCKLOCID.xxx 指向 GetJoinFelxSql 关联的编码临时表
        /// </summary>
        protected void FormatMoreFilter(string alias, Dictionary<string, string> fieldMap, ref string moreFilter)
        {
            if (string.IsNullOrWhiteSpace(moreFilter))
            {
                return;
            }
            // Splitting on single quotes puts text outside string literals at even indexes and
            // literal contents at odd ones, so only even parts are rewritten. For example,
            // "FLOTNO='F1' AND FSTOCKID>0" splits into "FLOTNO=", "F1" and " AND FSTOCKID>0". A
            // doubled quote inside a literal gives an empty part, which keeps the parity intact.
            string[] parts = moreFilter.Split('\'');
            for (int i = 0; i < parts.Length; i += 2)
            {
                // The pattern matches a word starting with F that is not preceded by a word
                // character, a dot, # or @. That excludes already-qualified names and parameters.
                // A following "(" excludes function calls, and any following dot is captured in
                // the "dot" group.
                parts[i] = System.Text.RegularExpressions.Regex.Replace(parts[i], @"(?<![\w\.#@])F[A-Za-z0-9_]+\b(?!\s*\()(?<dot>\s*\.)?", m =>
                {
                    // The name is compared without the captured dot and spaces, but unmatched
                    // branches return m.Value, so the original spacing is kept.
                    string name = m.Value.TrimEnd('.', ' ');
                    if (m.Groups["dot"].Success)
                    {
                        // For example, "FAUXPROPID.FNUMBER" becomes "<aux table>.FNUMBER" when
                        // GetJoinFelxSql has built that table. If the table does not exist, the
                        // dotted name is left as written.
                        if (string.Equals(name, "FAUXPROPID", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(tempAuxTableName))
                        {
                            return tempAuxTableName + ".";
                        }
                        if (string.Equals(name, "FSTOCKLOCID", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(tempStockLocTableName))
                        {
                            return tempStockLocTableName + ".";
                        }
                        return m.Value;
                    }
                    // SQL 关键字
                    if (name.Equals("FROM", StringComparison.OrdinalIgnoreCase) || name.Equals("FULL", StringComparison.OrdinalIgnoreCase) || name.Equals("FOR", StringComparison.OrdinalIgnoreCase))
                    {
                        return m.Value;
                    }
                    // The lookup is a case-insensitive linear scan of the map, and the mapped
                    // expression is trimmed, e.g. "FMATERIALNUMBER" becomes "TM.FNUMBER".
                    foreach (KeyValuePair<string, string> item in fieldMap)
                    {
                        if (string.Equals(item.Key, m.Value, StringComparison.OrdinalIgnoreCase))
                        {
                            return item.Value.Trim();
                        }
                    }
                    // Any other report column is qualified with the alias, e.g. "FSTOCKID>0" with
                    // alias T1 becomes "T1.FSTOCKID>0".
                    return alias + "." + m.Value;
                });
            }
            // Joining with the same quote character restores every literal exactly as it was.
            moreFilter = string.Join("'", parts);
        }

        /// <summary>
        /// 报表表头：日期范围、物料范围、仓库范围
        /// </summary>
        protected ReportTitles BuildRptTitle(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            // Without a custom filter, the title set is returned empty rather than filled with
            // placeholder ranges.
            if (dyFilter == null)
            {
                return reportTitles;
            }
            if (dyFilter.DynamicObjectType.Properties.Contains("BeginDate") && dyFilter.DynamicObjectType.Properties.Contains("EndDate"))
            {
                // Each end is formatted yyyy-MM-dd, and a missing end becomes empty, so only a
                // begin date gives "<begin>--" and neither gives "--".
                string dateScope = string.Format("{0}--{1}",
                    dyFilter["BeginDate"] == null ? string.Empty : Convert.ToDateTime(dyFilter["BeginDate"]).ToString("yyyy-MM-dd"),
                    dyFilter["EndDate"] == null ? string.Empty : Convert.ToDateTime(dyFilter["EndDate"]).ToString("yyyy-MM-dd"));
                reportTitles.AddTitle("FDateScope", dateScope);
            }
            if (dyFilter.DynamicObjectType.Properties.Contains("BeginMaterialId") && dyFilter.DynamicObjectType.Properties.Contains("EndMaterialId"))
            {
                // Values that are not DynamicObject become null through the "as" cast and count as
                // unset in GetTitleScrope.
                reportTitles.AddTitle("FMaterialScope", GetTitleScrope(dyFilter["BeginMaterialId"] as DynamicObject, dyFilter["EndMaterialId"] as DynamicObject));
            }
            if (dyFilter.DynamicObjectType.Properties.Contains("BeginStockId") && dyFilter.DynamicObjectType.Properties.Contains("EndStockId"))
            {
                reportTitles.AddTitle("FStockScope", GetTitleScrope(dyFilter["BeginStockId"] as DynamicObject, dyFilter["EndStockId"] as DynamicObject));
            }
            return reportTitles;
        }

        /// <summary>
        /// 报表数据表中由 FDATE 得到年度、年月文字的 SQL 表达式：[0] 年度（yyyy），[1] 年月（yyyy-MM）
        /// </summary>
        protected string[] GetYMSqlByRegionDateFormat(Context ctx)
        {
            // Both variants produce the same text. Oracle uses TO_CHAR masks; the other branch
            // uses CONVERT style 120 (yyyy-mm-dd hh:mi:ss) truncated to 4 and 7 characters, giving
            // the year and the year-month.
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                return new string[] { "TO_CHAR(FDATE,'YYYY')", "TO_CHAR(FDATE,'YYYY-MM')" };
            }
            return new string[] { "CONVERT(VARCHAR(4),FDATE,120)", "CONVERT(VARCHAR(7),FDATE,120)" };
        }

        /// <summary>
        /// 已审核的仓位维度：allNum 维度列（T_BAS_FLEXVALUESDETAIL 上的列名）→ 维度编码，allName 维度列 → 维度名称
        /// </summary>
        protected void GetAllFlexValues(Context ctx, ref Dictionary<string, string> allNum, ref Dictionary<string, string> allName)
        {
            // Only rows with FDOCUMENTSTATUS 'C' and a non-blank flex number are read. Names come
            // from the user's locale, and a missing translation yields a null name through the
            // LEFT JOIN.
            string flexSql = @" SELECT LF.FFLEXNUMBER AS FKEY,LF.FNUMBER AS FNUMBER,LFL.FNAME AS FNAME
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID AND LFL.FLOCALEID = @LocaleId
                                WHERE LF.FDOCUMENTSTATUS = 'C' AND LF.FFLEXNUMBER <> ' ' ORDER BY LF.FID ";
            SqlParam localeParam = new SqlParam("@LocaleId", KDDbType.Int32, ctx.UserLocale.LCID);
            DynamicObjectCollection flexValues = DBUtils.ExecuteDynamicObject(ctx, flexSql, null, null, CommandType.Text, new SqlParam[] { localeParam });
            foreach (DynamicObject flexValue in flexValues)
            {
                string key = Convert.ToString(flexValue["FKEY"]);
                // Because rows are ordered by FID, the first row for a key wins and later
                // duplicates are skipped. allName is not checked, so a key present in allName but
                // absent from allNum makes Add throw ArgumentException.
                if (string.IsNullOrWhiteSpace(key) || allNum.ContainsKey(key))
                {
                    continue;
                }
                allNum.Add(key, Convert.ToString(flexValue["FNUMBER"]));
                allName.Add(key, Convert.ToString(flexValue["FNAME"]));
            }
        }

        /// <summary>
        /// 创建全量流水临时表（各单据取数插件 GetInsertSql / GetInsertQcSql 写入的字段）
        /// </summary>
        protected void CreateFullTbl()
        {
            // An existing full table is released through DropTmpTbl(false), which also drops the
            // report, detail and flex lookup tables and the extra tables. All of these must be
            // rebuilt after this call.
            if (!string.IsNullOrWhiteSpace(tmpFullTbl))
            {
                DropTmpTbl(false);
            }
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            // A fresh session table name is created each time, so stale readers of the old name do
            // not see the new rows.
            tmpFullTbl = dbService.CreateTemporaryTableName(this.Context);
            StringBuilder sSql = new StringBuilder();
            sSql.AppendFormat("CREATE TABLE {0} (", tmpFullTbl);
            // These columns are the target of the plugins' inserts. Numeric columns default to 0
            // and text columns to a single space, so a plugin may leave out any column it does not
            // supply.
            sSql.AppendLine(" FSTOCKORGID int not null default 0, FOWNERTYPEID varchar(36) not null default ' ', FOWNERID int not null default 0, ");
            sSql.AppendLine(" FENTRYTABLE varchar(36) not null default ' ', FBILLENTRYID int not null default 0, ");
            sSql.AppendLine(" FORDERBY int not null default 0, FSTOCKIO varchar(1) not null default ' ', FIOPRICE decimal(23,10) not null default 0, FIOAMOUNT decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FMATERIALID int not null default 0, FCURRID int not null default 0, FAUXPROPID int not null default 0, FDATE datetime null, FCREATEDATE datetime null, FLOTNO nvarchar(255) not null default ' ', ");
            sSql.AppendLine(" FSTOCKID int not null default 0, FDEPARTMENTID int not null default 0, FSTOCKLOCID int not null default 0, FSTOCKSTATUSID int not null default 0, ");
            sSql.AppendLine(" FKEEPERTYPEID varchar(36) not null default ' ', FKEEPERID int not null default 0, FPRODUCEDATE datetime null, FEXPIRYDATE datetime null, FBOMID int not null default 0, ");
            sSql.AppendLine(" FFORMID varchar(36) not null default ' ', FBILLNAME nvarchar(100) not null default ' ', FBILLID int not null default 0, FBILLSEQID int not null default 0, FBILLNO nvarchar(255) not null default ' ', ");
            sSql.AppendLine(" FBILLTYPE varchar(36) not null default ' ', FDOCUMENTSTATUS char(1) not null default ' ', FMTONO nvarchar(255) not null default ' ', ");
            sSql.AppendLine(" FBASEQCQTY decimal(23,10) not null default 0, FBASEQCPRICE decimal(23,10) not null default 0, FSECQCQTY decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEINQTY decimal(23,10) not null default 0, FBASEINPRICE decimal(23,10) not null default 0, FSECINQTY decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEOUTQTY decimal(23,10) not null default 0, FBASEOUTPRICE decimal(23,10) not null default 0, FSECOUTQTY decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FNOTE nvarchar(2000) not null default ' ', FAPPROVEDATE datetime null, FSRCBILLTYPE varchar(36) not null default ' ', FSRCBILLNO nvarchar(255) not null default ' ', ");
            sSql.AppendLine(" FCUSTID int not null default 0, FSUPPLIERID int not null default 0, ");
            sSql.AppendLine(" FCREATORID int not null default 0, FMODIFIERID int not null default 0, FAPPROVERID int not null default 0, FSTOCKFLAG char(1) not null default ' ', ");
            sSql.AppendLine(" FUNITID int not null default 0, FAUXUNITID int not null default 0, FINQTY decimal(23,10) not null default 0, FAUXINQTY decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FOUTQTY decimal(23,10) not null default 0, FAUXOUTQTY decimal(23,10) not null default 0 ");
            sSql.AppendLine(")");
            // The DDL runs in its own RequiresNew scope and commits independently, so the table
            // exists even if an outer transaction later rolls back.
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                DBUtils.Execute(this.Context, sSql.ToString());
                scope.Complete();
            }
        }

        /// <summary>
        /// 各注册单据把流水、期初写入全量表，再按库存组织（按货主分页时再按货主）生成分页数据
        /// </summary>
        protected void GetPageDt(IRptParams filter)
        {
            // As with the start date in SetFilter, the parent report's filter takes precedence, so
            // a drill-down uses the parent's owner paging choice.
            DynamicObject dyFilter = ParentReportCustomerFilter ?? filter.FilterParameter.CustomFilter;
            // Paging by organization is always on here, which makes GetDetailDataSql take the
            // single-organization branch that reads pagerParm.
            this.IsSplitPageByOrg = true;
            this.isSplitPageByOwner = GetFilterBool(dyFilter, "SplitPageByOwner");
            List<SqlObject> lstSql = new List<SqlObject>();
            // Each plugin gets the same sequence of calls: context and parent filter first, then
            // the target table and organization list, its field set, the report parameters, the
            // organization start dates, its filter, and finally its SQL. The full table and
            // dctOrgDate must therefore already exist, i.e. CreateFullTbl and GetOrgDate must run
            // before this method.
            foreach (AbstractStockDetailGetData bill in this.rptBills.Values)
            {
                bill.Context = this.Context;
                bill.ParentReportCustomerFilter = this.ParentReportCustomerFilter;
                bill.Initial(this.tmpFullTbl, this.stkOrgIdCollect);
                bill.InitialFullField();
                bill.SetRptParms(filter);
                bill.InitialOrgDate(this.dctOrgDate, this.dctOrgClosed);
                bill.BuildFullFilter();
                bill.GetFullSql(lstSql);
            }
            // All plugin statements run in one batch; when every plugin was removed by settings,
            // nothing is executed and the full table stays empty.
            if (lstSql.Count > 0)
            {
                DBUtils.ExecuteBatch(this.Context, lstSql);
            }
            StringBuilder strSql = new StringBuilder();
            // DISTINCT makes each row a page: one per organization, or one per organization and
            // owner pair when owner paging is on.
            strSql.AppendLine(" SELECT DISTINCT T1.FSTOCKORGID,TORG.FNUMBER AS FSTOCKORGNUMBER,TORGL.FNAME AS FSTOCKORGNAME ");
            if (this.isSplitPageByOwner)
            {
                strSql.AppendLine(" ,T1.FOWNERTYPEID,TMWL.FNAME AS FOWNERTYPENAME,T1.FOWNERID,TKW.FNUMBER AS FOWNERNUMBER,TKWL.FNAME AS FOWNERNAME ");
            }
            strSql.AppendLine(string.Format(" FROM {0} T1 ", this.tmpFullTbl));
            strSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSTOCKORGID=TORG.FORGID ");
            strSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID=@LocaleId ");
            if (this.isSplitPageByOwner)
            {
                strSql.AppendLine(" LEFT JOIN T_META_OBJECTTYPE_L TMWL ON T1.FOWNERTYPEID=TMWL.FID AND TMWL.FLOCALEID=@LocaleId ");
                strSql.AppendLine(" LEFT JOIN V_ITEMCLASS_OWNER TKW ON T1.FOWNERID=TKW.FITEMID ");
                strSql.AppendLine(" LEFT JOIN V_ITEMCLASS_OWNER_L TKWL ON T1.FOWNERID=TKWL.FITEMID AND TKWL.FLOCALEID=@LocaleId ");
                // Pages are ordered by organization number and then owner number, so the page
                // order matches what the user sees in the organization list.
                strSql.AppendLine(" ORDER BY FSTOCKORGNUMBER,FOWNERNUMBER ");
            }
            else
            {
                strSql.AppendLine(" ORDER BY FSTOCKORGNUMBER ");
            }
            SqlParam localeParam = new SqlParam("@LocaleId", KDDbType.Int32, this.Context.UserLocale.LCID);
            // Each row of pageDt later feeds pagerParm for one call of GetDetailDataSql.
            this.pageDt = DBUtils.ExecuteDataSet(this.Context, strSql.ToString(), new List<SqlParam> { localeParam }).Tables[0];
        }

        /// <summary>
        /// 创建报表数据临时表：分页字段（GetListPageFieldSql）、公共字段（GetRptFieldSql）及各报表追加的字段
        /// </summary>
        protected void CreateListTbl()
        {
            if (!string.IsNullOrWhiteSpace(tmpRptTbl))
            {
                // Only the page-level tables are dropped here; the full table survives, so all
                // pages can be built from one plugin run.
                DropTmpTbl(true);
            }
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            tmpRptTbl = dbService.CreateTemporaryTableName(this.Context);
            // The report table gets no extra columns; CreateDetialTable is the caller that adds
            // FMASTERID.
            CreateRptTable(tmpRptTbl, string.Empty);
        }

        /// <summary>
        /// 建报表数据表（extraColumns：以逗号开头的附加字段定义）
        /// </summary>
        private void CreateRptTable(string tableName, string extraColumns)
        {
            // The column set covers every name that GetRptFieldSql, GetListPageFieldSql and the
            // UPDATE statements in this class refer to. extraColumns is inserted after FSTOCKFLAG
            // and must start with a comma, while an empty string leaves the definition unchanged.
            StringBuilder sSql = new StringBuilder();
            sSql.AppendFormat("CREATE TABLE {0} (", tableName);
            sSql.AppendLine(" FGUID varchar(36) not null default ' ', FORDERBY int not null default 0, FSTOCKIO varchar(1) not null default ' ', ");
            sSql.AppendLine(" FBASEUNITPRE int not null default 0, FSTOCKUNITPRE int not null default 0, FSECUNITPRE int not null default 0, FPRICEPRE int not null default 0, FAMOUNTPRE int not null default 0, ");
            sSql.AppendLine(" FUNITPRE int not null default 0, FAUXUNITPRE int not null default 0, FSTOREURNUM decimal(23,10) not null default 0, FSTOREURNOM decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FSTOCKORGID int not null default 0, FSTOCKORGNUMBER nvarchar(255) null, FSTOCKORGNAME nvarchar(255) null, ");
            sSql.AppendLine(" FOWNERTYPEID varchar(36) not null default ' ', FOWNERTYPENAME nvarchar(255) null, FOWNERID int not null default 0, FOWNERNUMBER nvarchar(255) null, FOWNERNAME nvarchar(255) null, ");
            sSql.AppendLine(" FMATERIALID int not null default 0, FMATERIALNO nvarchar(255) null, FMATERIALNUMBER nvarchar(255) null, FMATERIALNAME nvarchar(255) null, FMATERIALMODEL nvarchar(510) null, ");
            sSql.AppendLine(" FCMATERIALNUMBER nvarchar(255) null, FCMATERIALNAME nvarchar(255) null, FERPCLSID varchar(36) null, FMATERIALGROUP_FNUMBER nvarchar(255) null, FMATERIALGROUP nvarchar(255) null, ");
            sSql.AppendLine(" FMATERIALTYPEID int not null default 0, FMATERIALTYPENAME nvarchar(255) null, FSTOCKGROUP nvarchar(255) null, ");
            sSql.AppendLine(" FAUXPROPID int not null default 0, FAUXPROP nvarchar(2000) null, FAUXPROPIDR nvarchar(2000) null, FLOTNO nvarchar(255) null, ");
            sSql.AppendLine(" FSTOCKID int not null default 0, FSTOCKNUMBER nvarchar(255) null, FSTOCKNAME nvarchar(255) null, FDEPARTMENTID int not null default 0, FDEPARTMENTNAME nvarchar(255) null, ");
            sSql.AppendLine(" FSTOCKLOCID int not null default 0, FSTOCKLOC nvarchar(2000) null, FSTOCKLOCIDR nvarchar(2000) null, FSTOCKPOSNUMBER nvarchar(2000) null, ");
            sSql.AppendLine(" FSTOCKSTATUSID int not null default 0, FSTOCKSTATUSNUMBER nvarchar(255) null, FSTOCKSTATUSNAME nvarchar(255) null, ");
            sSql.AppendLine(" FKEEPERTYPEID varchar(36) not null default ' ', FKEEPERTYPENAME nvarchar(255) null, FKEEPERID int not null default 0, FKEEPERNUMBER nvarchar(255) null, FKEEPERNAME nvarchar(255) null, ");
            sSql.AppendLine(" FPRODUCEDATE datetime null, FEXPIRYDATE datetime null, FBOMID int not null default 0, FBOMNO nvarchar(255) null, FMTONO nvarchar(255) null, ");
            sSql.AppendLine(" FDATE datetime null, FCREATEDATE datetime null, FAPPROVEDATE datetime null, FTXTYEAR nvarchar(20) null, FTXTYM nvarchar(20) null, ");
            sSql.AppendLine(" FFORMID varchar(36) null, FBILLNAME nvarchar(255) null, FBILLID int not null default 0, FBILLSEQID int not null default 0, FBILLNO nvarchar(255) null, ");
            sSql.AppendLine(" FBILLTYPE varchar(36) null, FBILLTYPENAME nvarchar(255) null, FENTRYTABLE varchar(36) null, FBILLENTRYID int not null default 0, FDOCUMENTSTATUS char(1) null, FCURRID int not null default 0, ");
            sSql.AppendLine(" FBASEUNITID int not null default 0, FBASEUNITNAME nvarchar(255) null, FSTOCKUNITID int not null default 0, FSTOCKUNITNAME nvarchar(255) null, FSECUNITID int not null default 0, FSECUNITNAME nvarchar(255) null, ");
            sSql.AppendLine(" FUNITID int not null default 0, FUNITNAME nvarchar(255) null, FAUXUNITID int not null default 0, FAUXUNITNAME nvarchar(255) null, ");
            sSql.AppendLine(" FBASEQCQTY decimal(23,10) not null default 0, FSTOCKQCQTY decimal(23,10) not null default 0, FSECQCQTY decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEQCPRICE decimal(23,10) not null default 0, FSTOCKQCPRICE decimal(23,10) not null default 0, FSECQCPRICE decimal(23,10) not null default 0, FQCAMOUNT decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEINQTY decimal(23,10) not null default 0, FSTOCKINQTY decimal(23,10) not null default 0, FSECINQTY decimal(23,10) not null default 0, FINQTY decimal(23,10) not null default 0, FAUXINQTY decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEINPRICE decimal(23,10) not null default 0, FSTOCKINPRICE decimal(23,10) not null default 0, FSECINPRICE decimal(23,10) not null default 0, FINAMOUNT decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEOUTQTY decimal(23,10) not null default 0, FSTOCKOUTQTY decimal(23,10) not null default 0, FSECOUTQTY decimal(23,10) not null default 0, FOUTQTY decimal(23,10) not null default 0, FAUXOUTQTY decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEOUTPRICE decimal(23,10) not null default 0, FSTOCKOUTPRICE decimal(23,10) not null default 0, FSECOUTPRICE decimal(23,10) not null default 0, FOUTAMOUNT decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEJCQTY decimal(23,10) not null default 0, FSTOCKJCQTY decimal(23,10) not null default 0, FSECJCQTY decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FBASEJCPRICE decimal(23,10) not null default 0, FSTOCKJCPRICE decimal(23,10) not null default 0, FSECJCPRICE decimal(23,10) not null default 0, FJCAMOUNT decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FIOPRICE decimal(23,10) not null default 0, FIOAMOUNT decimal(23,10) not null default 0, ");
            sSql.AppendLine(" FNOTE nvarchar(2000) null, FSRCBILLTYPEID varchar(36) null, FSRCBILLTYPE nvarchar(255) null, FSRCBILLNO nvarchar(255) null, ");
            sSql.AppendLine(" FCUSTID int not null default 0, FCUSTRNAME nvarchar(255) null, FSUPPLIERID int not null default 0, FSUPPLIERNAME nvarchar(255) null, ");
            sSql.AppendLine(" FCREATORID int not null default 0, FCREATORNumber nvarchar(255) null, FCREATORName nvarchar(255) null, ");
            sSql.AppendLine(" FMODIFIERID int not null default 0, FMODIFIERNumber nvarchar(255) null, FMODIFIERName nvarchar(255) null, ");
            sSql.AppendLine(" FAPPROVERID int not null default 0, FAPPROVERNumber nvarchar(255) null, FAPPROVERName nvarchar(255) null, FSTOCKFLAG char(1) null ");
            sSql.AppendLine(extraColumns);
            sSql.AppendLine(")");
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                // As in CreateFullTbl, the CREATE runs in its own committed scope.
                DBUtils.Execute(this.Context, sSql.ToString());
                scope.Complete();
            }
        }

        /// <summary>
        /// 取某页数据前准备报表数据表：表已建则清空上页数据，否则新建
        /// </summary>
        protected void ReBuildCurPageTable()
        {
            if (string.IsNullOrWhiteSpace(tmpRptTbl))
            {
                // The first page creates the table. Later pages only delete the previous rows,
                // which keeps the table and any indexes from CreateRptTableIndex.
                CreateListTbl();
                return;
            }
            RptCommon.ClearTableData(base.Context, new string[] { tmpRptTbl });
        }

        /// <summary>
        /// 根据明细账数据，插排查期初记录
        /// </summary>
        /// <param name="lstSql"></param>
        /// <param name="listBaseDataTempTable"></param>
        protected void GetDetailDataSql(List<SqlObject> lstSql,
            List<BaseDataTempTable> listBaseDataTempTable, string sReportId)
        {
            // The isolation SQL applies the data rules configured for sReportId in
            // T_BAS_RptDataRuleConfig, using the base data temporary tables supplied by the
            // caller.
            IBDCommonService baseDataService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(Context);
            string strBaseDataIsolationSql = baseDataService.GetBaseDataIsolationSql(Context,
                "T_BAS_RptDataRuleConfig", sReportId, listBaseDataTempTable);
            // The isolation SQL is written against other aliases; these replacements point its
            // owner, creator and organization columns at T1 of this query.
            strBaseDataIsolationSql = strBaseDataIsolationSql.Replace("TOSU.FSupplierId", "T1.FOWNERSUPPLYID");
            strBaseDataIsolationSql = strBaseDataIsolationSql.Replace("TOCU.FCUSTID", "T1.FOWNERCUSTID");
            strBaseDataIsolationSql = strBaseDataIsolationSql.Replace("SecUser.FUserID", "T1.FCREATORID");
            strBaseDataIsolationSql = strBaseDataIsolationSql.Replace("Org.FOrgID", "T1.FSTOCKORGID");

            StringBuilder strSql = new StringBuilder();
            // The column list must stay in step, one for one, with the SELECT list below,
            // including the Negative-only unit names and approve date.
            strSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} ( ", tmpRptTbl));  // 期初数据插入到明细数据中
            strSql.AppendLine(
                " FGUID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FMATERIALID,FERPCLSID,FDATE,FCREATEDATE,FSTOREURNUM,FSTOREURNOM,FORDERBY,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,");
            strSql.AppendLine(
                " FAMOUNTPRE,FSTOCKIO,FIOPRICE,FIOAMOUNT,FBASEUNITID,FSTOCKUNITID,FSECUNITID, ");
            strSql.AppendLine(" FBASEQCQTY,FBASEQCPRICE,FSECQCQTY, ");
            strSql.AppendLine(" FBASEINQTY,FBASEINPRICE,FSECINQTY, ");
            strSql.AppendLine(" FBASEOUTQTY,FBASEOUTPRICE,FSECOUTQTY, ");
            // 分组字段
            strSql.Append("FMATERIALNO,FMATERIALNUMBER,");
            strSql.Append("FMATERIALNAME,");
            strSql.Append("FMATERIALMODEL,");
            strSql.Append("FMATERIALGROUP_FNUMBER,");
            strSql.Append("FMATERIALGROUP,");
            strSql.Append("FLOTNO,");
            strSql.Append("FAUXPROPID,");
            strSql.Append("FAUXPROPIDR,");
            strSql.Append("FSTOCKID,");
            strSql.Append("FDEPARTMENTID,");
            strSql.Append("FSTOCKLOCID,");
            strSql.Append("FSTOCKLOCIDR,");
            strSql.Append("FSTOCKSTATUSID,");
            strSql.Append("FKEEPERID,");
            strSql.Append("FPRODUCEDATE,");
            strSql.Append("FEXPIRYDATE,");
            strSql.Append("FBOMID,");
            strSql.Append("FMTONO,");
            strSql.Append("FSTOCKORGNUMBER,");
            strSql.Append("FSTOCKORGNAME,");
            strSql.Append("FOWNERTYPENAME,");
            strSql.Append("FOWNERNUMBER,");
            strSql.Append("FOWNERNAME,");
            strSql.Append(" FMATERIALTYPEID,FMATERIALTYPENAME, ");
            strSql.Append("FSTOCKNUMBER,");
            strSql.Append(" FSTOCKNAME, ");
            strSql.Append(" FDEPARTMENTNAME, ");
            strSql.Append("FSTOCKSTATUSNUMBER,");
            strSql.Append(" FSTOCKSTATUSNAME, ");
            strSql.Append(" FKEEPERTYPEID,FKEEPERTYPENAME, ");
            strSql.Append("FKEEPERNUMBER,");
            strSql.Append(" FKEEPERNAME, ");
            strSql.Append(" FBOMNO, ");
            // Unit names and the approve date are included only for the Negative report type, and
            // the same condition guards the matching SELECT expressions and joins.
            if (_rptType == RptType.Negative)
            {
                strSql.AppendLine(" FBASEUNITNAME,FSTOCKUNITNAME,FSECUNITNAME, ");
            }

            strSql.AppendLine(" FBILLTYPE,FBILLTYPENAME, ");
            strSql.AppendLine(" FFORMID,FBILLNAME,FBILLID,FBILLSEQID,FBILLNO ");    // 单据类型标志
            strSql.AppendLine(GetRptValueSql());
            strSql.AppendLine(" ,FNOTE ");  // 备注
            strSql.AppendLine(
                " ,FCREATORID,FCREATORNumber,FCREATORName,FMODIFIERID,FMODIFIERNumber,FMODIFIERName,FAPPROVERID,FAPPROVERNumber,FAPPROVERName,FSTOCKFLAG ");
            if (_rptType == RptType.Negative)
            {
                strSql.AppendLine(" ,FAPPROVEDATE ");
            }

            strSql.AppendLine(" ) ");

            // 期初数据、日记账数据
            strSql.AppendLine(" SELECT NEWID() AS FGUID,T1.FSTOCKORGID,T1.FOWNERTYPEID,T1.FOWNERID,T1.FMATERIALID,TMB.FERPCLSID AS FERPCLSID,T1.FDATE,T1.FCREATEDATE,");
            strSql.AppendLine(
                " TMS.FSTOREURNUM AS FSTOREURNUM,TMS.FSTOREURNOM AS FSTOREURNOM,T1.FORDERBY,ISNULL(TUB.FPRECISION,0) AS FBASEUNITPRE,ISNULL(TUS.FPRECISION,0) AS FSTOCKUNITPRE, ");
            // Missing precisions fall back to 0 for units, 6 for price and 2 for amount.
            strSql.AppendLine(
                "  ISNULL(TUA.FPRECISION,0) AS FSECUNITPRE,ISNULL(TCU.FPRICEDIGITS,6) AS FPRICEPRE,ISNULL(TCU.FAMOUNTDIGITS,2) FAMOUNTPRE,");
            strSql.AppendLine(
                " T1.FSTOCKIO,T1.FIOPRICE,T1.FIOAMOUNT,TMB.FBASEUNITID AS FBASEUNITID,TMS.FSTOREUNITID AS FSTOCKUNITID,ISNULL(TMS.FAUXUNITID, 0) AS FSECUNITID, ");
            strSql.AppendLine(" T1.FBASEQCQTY,T1.FBASEQCPRICE,T1.FSECQCQTY, ");
            strSql.AppendLine(" T1.FBASEINQTY,T1.FBASEINPRICE,T1.FSECINQTY, ");
            strSql.AppendLine(" T1.FBASEOUTQTY,T1.FBASEOUTPRICE,T1.FSECOUTQTY, ");
            // Both material number columns receive the same material number; FMATERIALNO and
            // FMATERIALNUMBER differ only in how later code uses them.
            strSql.AppendLine(" TM.FNUMBER AS FMATERIALNO,TM.FNUMBER AS FMATERIALNUMBER,");
            // Each GetFieldFormatString call ends with a comma, so the next appended expression is
            // always another column and the list stays valid.
            strSql.Append(GetFieldFormatString("FMATERIALNAME", "TML.FNAME"));
            strSql.Append(GetFieldFormatString("FMATERIALMODEL", "TML.FSPECIFICATION"));
            strSql.Append(GetFieldFormatString("FMATERIALGROUP_FNUMBER", "ISNULL(TMG.FNUMBER, ' ')"));
            strSql.Append(GetFieldFormatString("FMATERIALGROUP", "ISNULL(TMGL.FNAME, ' ')"));
            strSql.Append(GetFieldFormatString("FLOTNO", "T1.FLOTNO"));
            strSql.Append(GetFieldFormatString("FAUXPROPID", "T1.FAUXPROPID"));
            // The ...IDR columns receive the same raw id as FAUXPROPID and FSTOCKLOCID, which
            // keeps a copy of the id next to the column that may later be replaced by display
            // text.
            strSql.Append(GetFieldFormatString("FAUXPROPIDR", "T1.FAUXPROPID"));
            strSql.Append(GetFieldFormatString("FSTOCKID", "T1.FSTOCKID"));
            strSql.Append(GetFieldFormatString("FDEPARTMENTID", "T1.FDEPARTMENTID"));
            strSql.Append(GetFieldFormatString("FSTOCKLOCID", "T1.FSTOCKLOCID"));
            strSql.Append(GetFieldFormatString("FSTOCKLOCIDR", "T1.FSTOCKLOCID"));
            strSql.Append(GetFieldFormatString("FSTOCKSTATUSID", "T1.FSTOCKSTATUSID"));
            strSql.Append(GetFieldFormatString("FKEEPERID", "T1.FKEEPERID"));
            strSql.Append(GetFieldFormatString("FPRODUCEDATE", "T1.FPRODUCEDATE"));
            strSql.Append(GetFieldFormatString("FEXPIRYDATE", "T1.FEXPIRYDATE"));
            strSql.Append(GetFieldFormatString("FBOMID", "T1.FBOMID"));
            strSql.Append(GetFieldFormatString("FMTONO", "T1.FMTONO"));
            strSql.Append(GetFieldFormatString("FSTOCKORGNUMBER", "TORG.FNUMBER"));
            strSql.Append("TORGL.FNAME AS FSTOCKORGNAME,");

            // The owner type id is mapped to localized text for supplier and customer. Every other
            // type id, including blanks, falls into the ELSE branch and gets the business
            // organization text.
            strSql.AppendFormat(
                "CASE T1.FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{0}' WHEN 'BD_Customer' THEN N'{1}' ELSE N'{2}' END AS FOWNERTYPENAME, ",
                ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM));
            strSql.Append(GetFieldFormatString("FOWNERNUMBER", "TKW.FNumber"));
            strSql.Append("TKWL.FNAME AS FOWNERNAME,");
            // A material without a category translation gets an empty type name instead of NULL.
            strSql.AppendLine("TMB.FCATEGORYID AS FMATERIALTYPEID,ISNULL(TMTL.FNAME,'') AS FMATERIALTYPENAME, ");
            strSql.Append(GetFieldFormatString("FSTOCKNUMBER", "TBS.FNUMBER"));
            strSql.AppendLine(" TBSL.FNAME AS FSTOCKNAME, ");
            strSql.AppendLine(" TDEPTL.FNAME AS FDEPARTMENTNAME, ");
            strSql.Append(GetFieldFormatString("FSTOCKSTATUSNUMBER", "TBSS.FNUMBER"));
            strSql.AppendLine(" TBSSL.FNAME AS FSTOCKSTATUSNAME, ");
            strSql.AppendLine(" T1.FKEEPERTYPEID, ");
            // This second CASE is aliased FOWNERTYPENAME, although its position in the column list
            // matches FKEEPERTYPENAME, so the value is inserted by position into FKEEPERTYPENAME.
            strSql.AppendFormat(
                "CASE T1.FKEEPERTYPEID WHEN 'BD_Supplier' THEN N'{0}' WHEN 'BD_Customer' THEN N'{1}' ELSE N'{2}' END AS FOWNERTYPENAME, ",
                ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM));
            strSql.Append(GetFieldFormatString("FKEEPERNUMBER", "TKP.FNumber"));
            strSql.AppendLine(" TKPL.FNAME AS FKEEPERNAME, ");
            strSql.AppendLine(" TBM.FNUMBER AS FBOMNO, ");
            if (_rptType == RptType.Negative)
            {
                strSql.AppendLine(
                    " TULB.FNAME AS FBASEUNITNAME,TULS.FNAME AS FSTOCKUNITNAME,TULA.FNAME AS FSECUNITNAME, ");
            }

            // The bill type name comes from the user's locale; a missing translation leaves it
            // NULL.
            strSql.AppendLine(" T1.FBILLTYPE, TBTL.FNAME AS FBILLTYPENAME, ");
            strSql.AppendLine(" T1.FFORMID,T1.FBILLNAME,T1.FBILLID,T1.FBILLSEQID,T1.FBILLNO ");   // 单据类型标志
            strSql.AppendLine(GetRptValueSql());
            strSql.AppendLine(" ,T1.FNOTE ");   // 备注
            strSql.AppendLine(
                " ,T1.FCREATORID,T1.FCREATORNumber,T1.FCREATORName,T1.FMODIFIERID,T1.FMODIFIERNumber,T1.FMODIFIERName,T1.FAPPROVERID,T1.FAPPROVERNumber,T1.FAPPROVERName,T1.FSTOCKFLAG ");
            if (_rptType == RptType.Negative)
            {
                strSql.AppendLine(" ,T1.FAPPROVEDATE ");
            }

            // The SELECT reads from the full table filled by the plugins in GetPageDt, so that
            // method must already have run.
            strSql.AppendLine(string.Format(" FROM {0} T1 ", this.tmpFullTbl));
            // Inner joins to material, stock and base and stock units drop any journal row whose
            // material, warehouse or unit record is missing.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID=TM.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON T1.FMATERIALID=TMB.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK TMS ON T1.FMATERIALID=TMS.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON T1.FSTOCKID=TBS.FSTOCKID ");
            strSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSTOCKORGID=TORG.FORGID  ");
            strSql.AppendLine(
                " LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON T1.FSTOCKORGID=TORGL.FORGID AND TORGL.FLOCALEID=@LocaleId  ");
            strSql.AppendLine(" LEFT JOIN T_BD_MATERIAL_L TML ON T1.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID= @LocaleId ");
            strSql.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID ");
            strSql.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP=TMGL.FID AND TMGL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(" LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMB.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(" LEFT JOIN T_BAS_BILLTYPE_L TBTL ON T1.FBILLTYPE=TBTL.FBILLTYPEID AND TBTL.FLOCALEID= @LocaleId ");
            strSql.AppendFormat(" LEFT JOIN {0} TKP ON T1.FKEEPERID=TKP.FITEMID ", "V_ITEMCLASS_KEEPER");
            strSql.AppendFormat(" LEFT JOIN {0} TKPL ", "V_ITEMCLASS_KEEPER_L");
            strSql.AppendLine(" ON T1.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID= @LocaleId ");
            strSql.AppendFormat(" LEFT JOIN {0} TKW ON T1.FOWNERID=TKW.FITEMID ", "V_ITEMCLASS_OWNER");
            strSql.AppendFormat(" LEFT JOIN {0} TKWL ", "V_ITEMCLASS_OWNER_L");
            strSql.AppendLine("  ON T1.FOWNERID=TKWL.FITEMID AND TKWL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(" LEFT JOIN T_BD_STOCK_L TBSL ON T1.FSTOCKID=TBSL.FSTOCKID AND TBSL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(" LEFT JOIN T_BD_STOCKSTATUS TBSS ON T1.FSTOCKSTATUSID=TBSS.FSTOCKSTATUSID ");
            strSql.AppendLine(" LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON T1.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(" INNER JOIN T_BD_UNIT TUB ON TMB.FBASEUNITID=TUB.FUNITID ");
            strSql.AppendLine(" INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID ");
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID=TUA.FUNITID ");
            if (_rptType == RptType.Negative)
            {
                strSql.AppendLine(
                    " LEFT JOIN T_BD_UNIT_L TULB ON TMB.FBASEUNITID=TULB.FUNITID AND TULB.FLOCALEID= @LocaleId ");
                strSql.AppendLine(
                    " LEFT JOIN T_BD_UNIT_L TULS ON TMS.FSTOREUNITID=TULS.FUNITID AND TULS.FLOCALEID= @LocaleId ");
                strSql.AppendLine(
                    " LEFT JOIN T_BD_UNIT_L TULA ON TMS.FAUXUNITID=TULA.FUNITID AND TULA.FLOCALEID= @LocaleId ");
            }

            strSql.AppendLine(
                " LEFT JOIN T_BD_DEPARTMENT_L TDEPTL ON TDEPTL.FDEPTID=T1.FDEPARTMENTID AND TDEPTL.FLOCALEID= @LocaleId ");
            // The currency join supplies FPRICEDIGITS and FAMOUNTDIGITS; when T1.FCURRID has no
            // currency row, the ISNULL defaults in the SELECT apply.
            strSql.AppendLine(" LEFT JOIN T_BD_CURRENCY TCU ON T1.FCURRID=TCU.FCURRENCYID ");
            strSql.AppendLine(" LEFT JOIN T_ENG_BOM TBM ON T1.FBOMID=TBM.FID ");

            // 增加过滤条件
            StringBuilder sbFilter = new StringBuilder();
            // 库存组织
            if (IsSplitPageByOrg)
            {
                // pagerParm must hold the page being built. dctOrgDate must contain its
                // organization, otherwise the indexer below throws KeyNotFoundException.
                sbFilter.AppendLine(string.Format(" T1.FSTOCKORGID={0}  ", pagerParm.StockOrgId));
                // Three kinds of row are kept: FORDERBY -200 rows without a form id dated from the
                // organization's start date up to before beginDate, FORDERBY -200 rows with form
                // 'STKINV' dated exactly on the start date, and every FORDERBY 0 row regardless of
                // date. For example, with a start date in one month and beginDate two months
                // later, the first kind covers the movements in between.
                sbFilter.AppendLine(
                    string.Format(
                        " AND ((T1.FORDERBY=-200 AND T1.FFORMID is null AND T1.FDATE>={0} AND T1.FDATE<{1}) OR (T1.FORDERBY=-200 AND T1.FFORMID='STKINV' AND T1.FDATE={0}) OR  FORDERBY=0)",
                        GetKsqlDatetime(dctOrgDate[pagerParm.StockOrgId]), GetKsqlDatetime(beginDate)));
            }
            else
            {
                // Without paging by organization, the same condition is repeated for each
                // organization in dctOrgDate and joined with OR; the first entry has no leading
                // OR.
                int i = 0;
                // When dctOrgDate is empty, the loop adds nothing and no organization condition is
                // applied.
                foreach (var kvp in dctOrgDate)
                {
                    if (i == 0)
                    {
                        sbFilter.AppendFormat(
                            " (T1.FSTOCKORGID={2} AND ((T1.FORDERBY=-200 AND T1.FFORMID is null AND T1.FDATE>={0} AND T1.FDATE<{1}) OR (T1.FORDERBY=-200 AND T1.FFORMID='STKINV' AND T1.FDATE={0}) OR  FORDERBY=0) ) ",
                            GetKsqlDatetime(dctOrgDate[kvp.Key]), GetKsqlDatetime(beginDate), kvp.Key);
                    }
                    else
                    {
                        sbFilter.AppendFormat(
                            " OR (T1.FSTOCKORGID={2} AND ((T1.FORDERBY=-200 AND T1.FFORMID is null AND T1.FDATE>={0} AND T1.FDATE<{1}) OR (T1.FORDERBY=-200 AND T1.FFORMID='STKINV' AND T1.FDATE={0}) OR  FORDERBY=0) ) ",
                            GetKsqlDatetime(dctOrgDate[kvp.Key]), GetKsqlDatetime(beginDate), kvp.Key);
                    }

                    i++;
                }
            }

            // 货主分页
            if (isSplitPageByOwner)
            {
                // The AND is added only when an earlier condition exists, so the WHERE never
                // starts with a connective.
                string strAND = !string.IsNullOrWhiteSpace(sbFilter.ToString()) ? "AND" : "";
                // The owner type is inlined as a quoted literal and the owner id as a raw number,
                // both taken from the current page.
                sbFilter.AppendLine(string.Format(" {0} T1.FOWNERTYPEID='{1}' AND T1.FOWNERID={2} ", strAND,
                    pagerParm.OwnerType, pagerParm.OwnerId));
            }
            // 基础资料隔离条件
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strBaseDataIsolationSql))
            {
                if (!string.IsNullOrWhiteSpace(sbFilter.ToString()))
                {
                    // The isolation SQL is appended exactly as returned, so it must carry its own
                    // leading connective; this is why the first-condition branch below strips its
                    // first characters.
                    sbFilter.AppendLine(strBaseDataIsolationSql);
                }
                else
                {
                    // When the isolation condition is the first one, its first four characters are
                    // dropped so that the WHERE starts with the condition itself.
                    sbFilter.AppendLine(strBaseDataIsolationSql.Substring(4));
                }
            }

            // The rewrite works on a local copy, so this.moreFilter keeps the user's original
            // column names for the next page and for other queries.
            string strMoreFilter = this.moreFilter;
            if (!string.IsNullOrEmpty(strMoreFilter))
            {
                // Extra filters may refer to flex columns, which need their own joins against T1
                // before the WHERE clause is added.
                string strJoinSql = GetJoinFelxSql(strMoreFilter, this.tmpFullTbl, "T1");
                if (!string.IsNullOrWhiteSpace(strJoinSql))
                {
                    strSql.AppendLine(strJoinSql);
                }

                // Maps report column names used in the extra filter to the joined source columns
                // of this query, so FormatMoreFilter can rewrite the filter against those joins.
                Dictionary<string, string> dctJoinBill = new Dictionary<string, string>();
                dctJoinBill.Add("FSTOCKORGNUMBER", "TORG.FNUMBER ");
                dctJoinBill.Add("FSTOCKORGNAME", "TORGL.FNAME ");
                dctJoinBill.Add("FMATERIALNUMBER", "TM.FNUMBER ");
                dctJoinBill.Add("FMATERIALNAME", "TML.FNAME ");
                dctJoinBill.Add("FMATERIALMODEL", "TML.FSPECIFICATION ");
                dctJoinBill.Add("FMATERIALGROUP_FNUMBER", "TMG.FNUMBER ");
                dctJoinBill.Add("FMATERIALGROUP", "TMGL.FNAME ");
                dctJoinBill.Add("FERPCLSID", "TMB.FERPCLSID ");
                dctJoinBill.Add("FMATERIALTYPEID", "TMB.FCATEGORYID ");
                dctJoinBill.Add("FMATERIALTYPENAME", "TMTL.FNAME ");
                dctJoinBill.Add("FBOMNO", "TBM.FNUMBER ");
                dctJoinBill.Add("FSTOCKNUMBER", "TBS.FNUMBER ");
                dctJoinBill.Add("FSTOCKNAME", "TBSL.FNAME ");
                dctJoinBill.Add("FSTOCKGROUP", "TSGL.FNAME ");
                dctJoinBill.Add("FSTOCKSTATUSNUMBER", "TBSS.FNUMBER ");
                dctJoinBill.Add("FSTOCKSTATUSNAME", "TBSSL.FNAME ");
                dctJoinBill.Add("FOWNERNUMBER", "TKW.FNumber ");
                dctJoinBill.Add("FOWNERNAME", "TKWL.FNAME ");
                dctJoinBill.Add("FKEEPERNUMBER", "TKP.FNumber ");
                dctJoinBill.Add("FKEEPERNAME", "TKPL.FNAME ");
                dctJoinBill.Add("FDEPARTMENTNAME", "TDEPTL.FNAME ");
                dctJoinBill.Add("FKEEPERTYPENAME", "TMOL.FNAME ");
                dctJoinBill.Add("FBILLTYPENAME", "TBTL.FNAME ");
                // After rewriting, e.g. "FMATERIALNUMBER LIKE 'A%'" becomes "TM.FNUMBER LIKE 'A%'"
                // and "FLOTNO='X'" becomes "T1.FLOTNO='X'", with the quoted text left untouched.
                FormatMoreFilter("T1", dctJoinBill, ref strMoreFilter);

                // The rewritten filter is parenthesised so that an OR inside it cannot combine
                // with the organization and owner conditions.
                string strAND = !string.IsNullOrWhiteSpace(sbFilter.ToString()) ? "AND" : "";
                sbFilter.AppendLine(string.Format(" {0} ({1})", strAND, strMoreFilter));
            }

            if (!string.IsNullOrWhiteSpace(sbFilter.ToString()))
            {
                // With no condition at all, no WHERE is added and every row in the full table is
                // copied.
                strSql.AppendFormat(" WHERE ({0})", sbFilter.ToString());
            }

            // @LocaleId is the only bound parameter; organization ids, dates and owner values are
            // inlined as text in the WHERE.
            List<SqlParam> listParam = new List<SqlParam>
            {
                new SqlParam("@LocaleId", DbType.Int32, this.Context.UserLocale.LCID)
            };
            // The statement is only queued; the caller decides when the batch runs, together with
            // the UPDATE statements built by the other methods.
            lstSql.Add(new SqlObject(strSql.ToString(), listParam));
        }

        /// <summary>
        /// Returns " src AS key, " with a trailing comma, so each call must be followed by another
        /// column.
        /// </summary>
        protected string GetFieldFormatString(string fieldKey, string srcFieldName)
        {
            // For example, GetFieldFormatString("FLOTNO", "T1.FLOTNO") returns " T1.FLOTNO AS
            // FLOTNO, ".
            return string.Format(" {0} AS {1}, ", srcFieldName, fieldKey);
        }

        /// <summary>
        /// 期初单价：按期初单价来源取各物料的基本单位期初单价（byBillPrice 时最近收入/发出价取单据核算单价，否则取收发金额折算的价格）；
        /// 明细类报表只更新期初行（FORDERBY=-100），汇总表更新全部行
        /// </summary>
        protected List<SqlObject> GetUpdateQcPriceSql(IRptParams filter, bool byBillPrice)
        {
            List<SqlObject> lstSql = new List<SqlObject>();
            // When byBillPrice is set, only rows with FORDERBY -100 are updated. In every case,
            // only rows with a non-zero base opening quantity receive a price.
            string rowFilter = byBillPrice ? " AND FORDERBY=-100 " : string.Empty;
            string priceSql;
            switch (this.qcSrcPrice)
            {
                case StockRptEnums.Enu_QcSrcPrice.KdNewInPrice:
                case StockRptEnums.Enu_QcSrcPrice.KdNewOutPrice:
                    // 'I' selects receipt rows and 'O' issue rows, along with the matching price
                    // and quantity columns.
                    string io = this.qcSrcPrice == StockRptEnums.Enu_QcSrcPrice.KdNewInPrice ? "I" : "O";
                    string priceField = io == "I" ? "FBASEINPRICE" : "FBASEOUTPRICE";
                    string qtyField = io == "I" ? "FBASEINQTY" : "FBASEOUTQTY";
                    // With byBillPrice, the document's own base price is used. Otherwise the price
                    // is derived as FIOAMOUNT divided by quantity, e.g. amount 150 over quantity
                    // 50 gives 3. A zero quantity gives 0, so the division cannot fail. When
                    // several rows share the latest date before @BeginDate, MAX picks the highest
                    // price.
                    string price = byBillPrice ? "F." + priceField : string.Format("CASE WHEN F.{0}<>0 THEN TO_DECIMAL(F.FIOAMOUNT/F.{0},23,10) ELSE 0 END", qtyField);
                    // 报表开始日期前最近一张收入（发出）单据的单价
                    priceSql = string.Format(@"(SELECT MAX({0}) FROM {1} F WHERE F.FMATERIALID=R.FMATERIALID AND F.FSTOCKIO='{2}' AND F.FORDERBY=0 AND F.{3}<>0
 AND F.FDATE=(SELECT MAX(G.FDATE) FROM {1} G WHERE G.FMATERIALID=R.FMATERIALID AND G.FSTOCKIO='{2}' AND G.FORDERBY=0 AND G.{3}<>0 AND G.FDATE<@BeginDate))",
                        price, this.tmpFullTbl, io, qtyField);
                    break;
                // The average is taken over every full-table row of the material, with no date or
                // organization limit. For example, opening 10 at 2, a receipt of 5 for 15 and an
                // issue of 3 for 9 give (20+15-9)/(10+5-3) = 26/12 ≈ 2.1666666667. A zero net
                // quantity yields 0.
                case StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice:
                    // 期末库存均价：（期初金额 + 收入金额 - 发出金额）/（期初数量 + 收入数量 - 发出数量）
                    priceSql = string.Format(@"(SELECT CASE WHEN SUM(F.FBASEQCQTY+F.FBASEINQTY-F.FBASEOUTQTY)<>0 THEN TO_DECIMAL(SUM(F.FBASEQCQTY*F.FBASEQCPRICE
 + CASE WHEN F.FSTOCKIO='I' THEN F.FIOAMOUNT ELSE 0 END - CASE WHEN F.FSTOCKIO='O' THEN F.FIOAMOUNT ELSE 0 END)/SUM(F.FBASEQCQTY+F.FBASEINQTY-F.FBASEOUTQTY),23,10) ELSE 0 END
 FROM {0} F WHERE F.FMATERIALID=R.FMATERIALID)", this.tmpFullTbl);
                    break;
                // Only FORDERBY -200 rows count. For example, 10 at 2 and 30 at 3 give (20+90)/40
                // = 2.75, and a zero total quantity yields 0.
                default:
                    // 期初库存均价：期初金额 / 期初数量
                    priceSql = string.Format(@"(SELECT CASE WHEN SUM(F.FBASEQCQTY)<>0 THEN TO_DECIMAL(SUM(F.FBASEQCQTY*F.FBASEQCPRICE)/SUM(F.FBASEQCQTY),23,10) ELSE 0 END
 FROM {0} F WHERE F.FMATERIALID=R.FMATERIALID AND F.FORDERBY=-200)", this.tmpFullTbl);
                    break;
            }
            // R.FMATERIALID is replaced by the report table's own qualified column, which ties
            // each subquery to the row being updated. ISNULL turns a material with no qualifying
            // source row into price 0.
            string sql = string.Format(" UPDATE {0} SET FBASEQCPRICE=ISNULL({1},0) WHERE FBASEQCQTY<>0 {2}", this.tmpRptTbl, priceSql.Replace("R.FMATERIALID", this.tmpRptTbl + ".FMATERIALID"), rowFilter);
            // @BeginDate is passed for every price source, although only the latest receipt and
            // issue queries refer to it.
            lstSql.Add(new SqlObject(sql, new List<SqlParam> { new SqlParam("@BeginDate", KDDbType.DateTime, this.beginDate) }));
            return lstSql;
        }

        /// <summary>
        /// 期初金额 = 期初单价 × 期初数量；期初行的结存单价、金额从期初起算
        /// </summary>
        protected void GetUpdteQcAmount(List<SqlObject> lstSql)
        {
            // This must run after GetUpdateQcPriceSql. The amount is price times quantity, rounded
            // to the row's FAMOUNTPRE, e.g. 2.75 × 40 with precision 2 gives 110.00. The running
            // balance columns start from the same values.
            string sql = string.Format(@" UPDATE {0} SET FQCAMOUNT=ROUND(TO_DECIMAL(FBASEQCPRICE*FBASEQCQTY,23,10),FAMOUNTPRE),
 FBASEJCPRICE=FBASEQCPRICE,FJCAMOUNT=ROUND(TO_DECIMAL(FBASEQCPRICE*FBASEQCQTY,23,10),FAMOUNTPRE) WHERE FORDERBY=-100 ", this.tmpRptTbl);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
        }

        /// <summary>
        /// 收发单价、金额：以单据核算单价为准时取单据单价（有核算金额的取核算金额），以期初均价为准时取本组期初单价
        /// </summary>
        protected void GetUpdateIoPriceSql(List<SqlObject> lstSql, IRptParams filter)
        {
            string sql;
            if (this.ioSrcPrice == StockRptEnums.Enu_IoSrcPrice.KdQcPrice)
            {
                // Every in/out row of a material gets the highest opening price among that
                // material's FORDERBY -100 rows, for both receipts and issues. A material with no
                // such row gets 0.
                sql = string.Format(@" UPDATE {0} SET FBASEINPRICE=ISNULL((SELECT MAX(Q.FBASEQCPRICE) FROM {0} Q WHERE Q.FORDERBY=-100 AND Q.FMATERIALID={0}.FMATERIALID),0),
 FBASEOUTPRICE=ISNULL((SELECT MAX(Q.FBASEQCPRICE) FROM {0} Q WHERE Q.FORDERBY=-100 AND Q.FMATERIALID={0}.FMATERIALID),0) WHERE FORDERBY=0 ", this.tmpRptTbl);
                lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            }
            else
            {
                // A price is derived from FIOAMOUNT only when both the amount and the base
                // quantity are non-zero, e.g. 120 over 40 gives 3. Otherwise the price already
                // stored on the row is kept.
                sql = string.Format(@" UPDATE {0} SET FBASEINPRICE=CASE WHEN FSTOCKIO='I' AND FIOAMOUNT<>0 AND FBASEINQTY<>0 THEN TO_DECIMAL(FIOAMOUNT/FBASEINQTY,23,10) ELSE FBASEINPRICE END,
 FBASEOUTPRICE=CASE WHEN FSTOCKIO='O' AND FIOAMOUNT<>0 AND FBASEOUTQTY<>0 THEN TO_DECIMAL(FIOAMOUNT/FBASEOUTQTY,23,10) ELSE FBASEOUTPRICE END WHERE FORDERBY=0 ", this.tmpRptTbl);
                lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            }
            // Amounts are recomputed from whichever price the previous statement left and rounded
            // to FAMOUNTPRE. This only works because the statement is queued after the price
            // update in the same list.
            sql = string.Format(@" UPDATE {0} SET FINAMOUNT=ROUND(TO_DECIMAL(FBASEINPRICE*FBASEINQTY,23,10),FAMOUNTPRE),
 FOUTAMOUNT=ROUND(TO_DECIMAL(FBASEOUTPRICE*FBASEOUTQTY,23,10),FAMOUNTPRE) WHERE FORDERBY=0 ", this.tmpRptTbl);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
        }

        /// <summary>
        /// 数值格式数据：由基本单位单价、金额折算库存单位、辅助单位的期初、收入、发出单价
        /// </summary>
        protected void GetUpdateSql(List<SqlObject> lstSql)
        {
            // Stock and secondary unit prices are base amounts divided by the quantity in that
            // unit, e.g. FQCAMOUNT 110 over FSTOCKQCQTY 4 gives 27.5. A zero quantity gives 0.
            // Stock quantities (GetUpdateStkQtySql) and amounts must be set before this runs.
            string sql = string.Format(@" UPDATE {0} SET
 FSTOCKQCPRICE=CASE WHEN FSTOCKQCQTY<>0 THEN TO_DECIMAL(FQCAMOUNT/FSTOCKQCQTY,23,10) ELSE 0 END,
 FSECQCPRICE=CASE WHEN FSECQCQTY<>0 THEN TO_DECIMAL(FQCAMOUNT/FSECQCQTY,23,10) ELSE 0 END,
 FSTOCKINPRICE=CASE WHEN FSTOCKINQTY<>0 THEN TO_DECIMAL(FINAMOUNT/FSTOCKINQTY,23,10) ELSE 0 END,
 FSECINPRICE=CASE WHEN FSECINQTY<>0 THEN TO_DECIMAL(FINAMOUNT/FSECINQTY,23,10) ELSE 0 END,
 FSTOCKOUTPRICE=CASE WHEN FSTOCKOUTQTY<>0 THEN TO_DECIMAL(FOUTAMOUNT/FSTOCKOUTQTY,23,10) ELSE 0 END,
 FSECOUTPRICE=CASE WHEN FSECOUTQTY<>0 THEN TO_DECIMAL(FOUTAMOUNT/FSECOUTQTY,23,10) ELSE 0 END ", this.tmpRptTbl);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
        }

        /// <summary>
        /// 格式化固定列（放在最后）：期初行的单据名称；没有查看金额权限时清空单价、金额
        /// </summary>
        protected void GetPreFormatSql(List<SqlObject> lstSql)
        {
            // The opening rows get the localized opening balance label as their bill name, passed
            // as a parameter.
            string sql = string.Format(" UPDATE {0} SET FBILLNAME=@QcBillName WHERE FORDERBY=-100 ", this.tmpRptTbl);
            lstSql.Add(new SqlObject(sql, new List<SqlParam> { new SqlParam("@QcBillName", KDDbType.String, ResManager.LoadKDString("期初结存", "004021030000814", SubSystemType.SCM)) }));
            // Without amount permission, every price and amount column is zeroed. This must be the
            // last queued price or amount update, because any later one would write the values
            // back.
            if (!this.canViewAmount)
            {
                sql = string.Format(@" UPDATE {0} SET FBASEQCPRICE=0,FSTOCKQCPRICE=0,FSECQCPRICE=0,FQCAMOUNT=0,FBASEINPRICE=0,FSTOCKINPRICE=0,FSECINPRICE=0,FINAMOUNT=0,
 FBASEOUTPRICE=0,FSTOCKOUTPRICE=0,FSECOUTPRICE=0,FOUTAMOUNT=0,FBASEJCPRICE=0,FSTOCKJCPRICE=0,FSECJCPRICE=0,FJCAMOUNT=0,FIOPRICE=0,FIOAMOUNT=0 ", this.tmpRptTbl);
                lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            }
        }

        /// <summary>
        /// 取存货核算字段（过滤字段 FIsHsStockField，SetFilter 读取）
        /// </summary>
        protected bool IsHsStockFields { get; set; }

        /// <summary>
        /// 创建明细数据临时表（汇总表先出明细再按分组汇总）：报表数据表的字段加原始物料 FMASTERID
        /// </summary>
        protected void CreateDetialTable()
        {
            if (!string.IsNullOrWhiteSpace(tmpDetailRptTbl))
            {
                // An existing detail table is only emptied and reused. A new one is created with
                // the report table's columns plus FMASTERID.
                RptCommon.ClearTableData(base.Context, new string[] { tmpDetailRptTbl });
                return;
            }
            tmpDetailRptTbl = ServiceHelper.GetService<IDBService>().CreateTemporaryTableName(this.Context);
            CreateRptTable(tmpDetailRptTbl, " ,FMASTERID int not null default 0 ");
        }

        /// <summary> 辅助属性、仓位显示值的取值服务（由各报表的分页数据调用） </summary>
        protected StockFlexService FlexService
        {
            get
            {
                // The service is created lazily on first use and kept for the lifetime of the
                // report instance.
                if (this.flexService == null)
                {
                    this.flexService = new StockFlexService();
                }
                return this.flexService;
            }
        }
        private StockFlexService flexService;

        /// <summary> 辅助属性的取值参数（维度、元数据、已读取的值） </summary>
        protected StockFlexService.FlexArg AuxArg
        {
            get
            {
                if (this.auxArg == null)
                {
                    // The argument wraps the same auxPropDatas dictionary that GetJoinFelxSql
                    // fills, so ids already read are not loaded again.
                    this.auxArg = new StockFlexService.FlexArg(this.auxPropDatas);
                }
                return this.auxArg;
            }
        }
        private StockFlexService.FlexArg auxArg;

        /// <summary> 仓位的取值参数 </summary>
        protected StockFlexService.FlexArg LocArg
        {
            get
            {
                if (this.locArg == null)
                {
                    this.locArg = new StockFlexService.FlexArg(this.stockLocDatas);
                }
                return this.locArg;
            }
        }
        private StockFlexService.FlexArg locArg;

        /// <summary> 分组时由显示列折算到的维度列 </summary>
        private static readonly Dictionary<string, string> InvGroupKeys = new Dictionary<string, string>
        {
            { "FSTOCKORGID", "FSTOCKORGID" }, { "FSTOCKORGNUMBER", "FSTOCKORGID" }, { "FSTOCKORGNAME", "FSTOCKORGID" },
            { "FOWNERTYPEID", "FOWNERTYPEID" }, { "FOWNERTYPENAME", "FOWNERTYPEID" },
            { "FOWNERID", "FOWNERID" }, { "FOWNERNUMBER", "FOWNERID" }, { "FOWNERNAME", "FOWNERID" },
            { "FKEEPERTYPEID", "FKEEPERTYPEID" }, { "FKEEPERTYPENAME", "FKEEPERTYPEID" },
            { "FKEEPERID", "FKEEPERID" }, { "FKEEPERNUMBER", "FKEEPERID" }, { "FKEEPERNAME", "FKEEPERID" },
            { "FMATERIALID", "FMATERIALID" }, { "FMATERIALNO", "FMATERIALID" }, { "FMATERIALNUMBER", "FMATERIALID" }, { "FMATERIALNAME", "FMATERIALID" }, { "FMATERIALMODEL", "FMATERIALID" },
            { "FMATERIALTYPEID", "FMATERIALTYPEID" }, { "FMATERIALTYPENAME", "FMATERIALTYPEID" },
            { "FAUXPROPID", "FAUXPROPID" }, { "FAUXPROP", "FAUXPROPID" }, { "FAUXPROPIDR", "FAUXPROPIDR" },
            { "FLOTNO", "FLOTNO" }, { "FSTOCKID", "FSTOCKID" }, { "FSTOCKNUMBER", "FSTOCKID" }, { "FSTOCKNAME", "FSTOCKID" },
            { "FSTOCKLOCID", "FSTOCKLOCID" }, { "FSTOCKLOC", "FSTOCKLOCID" }, { "FSTOCKLOCIDR", "FSTOCKLOCIDR" },
            { "FSTOCKSTATUSID", "FSTOCKSTATUSID" }, { "FSTOCKSTATUSNUMBER", "FSTOCKSTATUSID" }, { "FSTOCKSTATUSNAME", "FSTOCKSTATUSID" },
            { "FPRODUCEDATE", "FPRODUCEDATE" }, { "FEXPIRYDATE", "FEXPIRYDATE" }, { "FMTONO", "FMTONO" }, { "FBOMID", "FBOMID" }, { "FBOMNO", "FBOMID" },
            { "FBASEUNITID", "FBASEUNITID" }, { "FBASEUNITNAME", "FBASEUNITID" }, { "FSTOCKUNITID", "FSTOCKUNITID" }, { "FSTOCKUNITNAME", "FSTOCKUNITID" },
            { "FSECUNITID", "FSECUNITID" }, { "FSECUNITNAME", "FSECUNITID" },
            { "FMASTERID", "FMASTERID" }, { "FCMATERIALNUMBER", "FMASTERID" }, { "FCMATERIALNAME", "FMASTERID" }
        };

        /// <summary>
        /// 分组字段（各报表 GetInvGroupFieldSql 的公共部分）：过滤界面显示列中的维度列，addSelectKey 追加其显示列和排序，
        /// addBaseKey 补足物料及各单位（数量换算所需）；orderBy 以逗号结尾，groupExp 为逗号分隔的维度列
        /// </summary>
        protected string BuildInvGroupFieldSql(IRptParams filter, Action<StringBuilder, StringBuilder, string> addSelectKey,
            Action<StringBuilder, string, string> addBaseKey, bool withStockOrg, ref string orderBy, ref string groupExp)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbOrder = new StringBuilder();
            List<string> keys = new List<string>();
            foreach (Kingdee.BOS.Core.CommonFilter.ColumnField field in filter.FilterParameter.ColumnInfo)
            {
                // Flex sub-columns are grouped under their parent field key, and keys are
                // upper-cased to match the map.
                string key = (string.IsNullOrWhiteSpace(field.FlexParentFieldKey) ? field.Key : field.FlexParentFieldKey).ToUpperInvariant();
                string idKey;
                // Columns that are not in the map are skipped, a dimension is added only once, and
                // the organization is left out unless withStockOrg is set. For example,
                // FMATERIALNUMBER and FMATERIALNAME both resolve to FMATERIALID and produce a
                // single entry.
                if (!InvGroupKeys.TryGetValue(key, out idKey) || keys.Contains(idKey) || (!withStockOrg && idKey == "FSTOCKORGID"))
                {
                    continue;
                }
                keys.Add(idKey);
                // 原始物料只有显示列在报表数据表中
                if (idKey != "FMASTERID")
                {
                    // FMASTERID is recorded in keys but not written to the select text;
                    // addSelectKey is still called so the caller can add its display columns and
                    // ordering.
                    sb.Append(idKey).Append(",");
                }
                addSelectKey(sb, sbOrder, idKey);
            }
            foreach (string baseKey in new string[] { "FMATERIALID", "FBASEUNITID", "FSTOCKUNITID", "FSECUNITID" })
            {
                // The callback decides whether a base key is appended. The key counts as a
                // grouping column only when the text then contains it followed by a comma.
                addBaseKey(sb, baseKey, baseKey);
                if (!keys.Contains(baseKey) && sb.ToString().Contains(baseKey + ","))
                {
                    keys.Add(baseKey);
                }
            }
            // FMASTERID is removed from the group expression because only its display columns
            // exist in the report table.
            keys.Remove("FMASTERID");
            // The caller's orderBy is extended, not replaced, and each added part ends with the
            // separator provided by addSelectKey.
            orderBy += sbOrder.ToString();
            groupExp = string.Join(",", keys);
            // The trailing comma left by the appends is trimmed, so the result can be placed
            // directly into a SELECT or GROUP BY list.
            return sb.ToString().TrimEnd(',');
        }

        /// <summary>
        /// 由基本单位数量按物料库存单位换算率（库存数量 = 基本数量 × FSTOREURNOM / FSTOREURNUM，按库存单位精度舍入）
        /// 更新报表数据的库存单位期初、收入、发出数量
        /// </summary>
        protected void GetUpdateStkQtySql(List<SqlObject> lstSql)
        {
            // For example, base quantity 24 with FSTOREURNOM 1 and FSTOREURNUM 12 gives 2, rounded
            // to FSTOCKUNITPRE. When either factor is 0, the base quantity is copied unchanged, so
            // the division can never be by zero.
            string qtyFmt = "ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN {0} ELSE TO_DECIMAL(TO_DECIMAL({0}*FSTOREURNOM,23,10)/FSTOREURNUM,23,10) END,FSTOCKUNITPRE)";
            string sql = string.Format(" UPDATE {0} SET FSTOCKQCQTY={1},FSTOCKINQTY={2},FSTOCKOUTQTY={3} ",
                tmpRptTbl,
                string.Format(qtyFmt, "FBASEQCQTY"),
                string.Format(qtyFmt, "FBASEINQTY"),
                string.Format(qtyFmt, "FBASEOUTQTY"));
            // The balance quantity columns are not set here; the statement updates every row of
            // the report table, with no FORDERBY condition.
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
        }

        /// <summary>
        /// 拼接两个过滤条件：任一为空时返回另一个，否则以 AND 连接（第二个条件加括号）
        /// </summary>
        protected string JoinFilterString(string filter1, string filter2)
        {
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(filter1))
            {
                return filter2;
            }
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(filter2))
            {
                return filter1;
            }
            // For example, "A" and "B" give "A \n AND (B)". Only the second condition is
            // bracketed, so a first condition containing OR must already carry its own
            // parentheses.
            return string.Format("{0} \n AND ({1})", filter1, filter2);
        }

        /// <summary>
        /// KSQL 日期常量：短日期 'yyyy-MM-dd'，否则 {ts 'yyyy-MM-dd HH:mm:ss'}
        /// </summary>
        protected string GetKsqlDatetime(DateTime dateTime, bool isShortDate = false)
        {
            if (isShortDate)
            {
                // The short form is a plain quoted date; the default form is the KSQL timestamp
                // escape with the time of day included.
                return "'" + dateTime.ToString("yyyy-MM-dd") + "'";
            }
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        /// <summary>
        /// 取过滤对象中某键的值；对象为空、键值为空或空白时返回空串
        /// </summary>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // The value is returned as text only when it is non-null and not blank, so callers can
            // test Length to decide whether a range end was set.
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
                return dy[key].ToString();
            return string.Empty;
        }

        /// <summary>
        /// 报表表头的范围文字："A(名称)--B(名称)"、"A(名称)--"、"--B(名称)"，两端都未设时为“全部”
        /// </summary>
        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string title = string.Empty;
            // For example, both ends set gives "A(Name A)--B(Name B)", only the start gives
            // "A(Name A)--", and only the end gives "--B(Name B)".
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                title = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                title += "--";
                title += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                title = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                title += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                title = "--";
                title += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else
            {
                // With neither end set, the localized "all" text is shown instead of an empty
                // range.
                title = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return title;
        }

        /// <summary>
        /// 写取数过程的调试日志
        /// </summary>
        protected void WriteDebugInfo(string message)
        {
            // Messages are logged under one fixed category and prefixed with the concrete report
            // class name, so different reports can be told apart in the same log.
            Logger.Info("STK_StockRpt", string.Format("{0} {1}", this.GetType().Name, message));
        }

        /// <summary>
        /// 删除本报表占用的临时表
        /// </summary>
        /// <param name="onlyCurPageTable">只删除当前页的临时表（保留全量数据表）</param>
        protected void DropTmpTbl(bool onlyCurPageTable = false)
        {
            var delTbList = new List<string>();
            // With onlyCurPageTable, the full table is kept so further pages can be built from the
            // same plugin output; every other table is always released.
            if (!onlyCurPageTable && !string.IsNullOrWhiteSpace(tmpFullTbl))
            {
                delTbList.Add(tmpFullTbl);
                tmpFullTbl = "";
            }
            if (!string.IsNullOrWhiteSpace(tmpRptTbl))
            {
                delTbList.Add(tmpRptTbl);
                tmpRptTbl = "";
            }
            if (!string.IsNullOrWhiteSpace(tmpDetailRptTbl))
            {
                delTbList.Add(tmpDetailRptTbl);
                tmpDetailRptTbl = "";
            }
            if (!string.IsNullOrWhiteSpace(tempAuxTableName))
            {
                delTbList.Add(tempAuxTableName);
                tempAuxTableName = "";
            }
            if (!string.IsNullOrWhiteSpace(tempStockLocTableName))
            {
                delTbList.Add(tempStockLocTableName);
                tempStockLocTableName = "";
            }
            if (tmpTableNames.Count > 0)
            {
                // Extra table names registered by subclasses are released too and the list is
                // cleared, with blank entries skipped.
                delTbList.AddRange(tmpTableNames.Where(t => !string.IsNullOrWhiteSpace(t)));
                tmpTableNames.Clear();
            }
            if (delTbList.Count > 0)
            {
                // 取数期间只清空数据，不销毁表
                if (_isBusy)
                {
                    // While a query is running, the collected tables are emptied rather than
                    // dropped; in both branches the field names have already been reset to empty
                    // above.
                    RptCommon.ClearTableData(base.Context, delTbList.ToArray());
                }
                else
                {
                    var ttService = ServiceHelper.GetService<ITemporaryTableService>();
                    ttService.DropTable(base.Context, new HashSet<string>(delTbList));
                }
            }
        }

        /// <summary>
        /// 取各库存组织的取数起始日期：报表开始日期前最近一次关账日期的次日，没有关账的取库存启用日期
        /// </summary>
        protected void GetOrgDate(DynamicObject dyFilter)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE ");
            strSql.AppendLine(" FROM T_STK_CLOSEPROFILE ");
            // stkOrgIdCollect is inlined into IN (...), so it must be a non-empty, comma-separated
            // list of numeric ids. A null BeginDate converts to DateTime.MinValue, which matches
            // no close rows.
            strSql.AppendLine(string.Format(" WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE<{1} ", stkOrgIdCollect, GetKsqlDatetime(Convert.ToDateTime(dyFilter["BeginDate"]), false)));
            strSql.AppendLine(" GROUP BY FORGID ");
            // New dictionaries replace the old ones instead of being cleared. Plugins given the
            // old instances through InitialOrgDate would not see these values, so this must run
            // before GetPageDt.
            dctOrgDate = new Dictionary<long, DateTime>();
            dctOrgClosed = new Dictionary<long, bool>();
            var dySets = DBUtils.ExecuteDynamicObject(this.Context, strSql.ToString());
            if (dySets != null && dySets.Count() > 0)
            {
                foreach (DynamicObject objDy in dySets)
                {
                    long lOrgId = Convert.ToInt64(objDy["FORGID"]);
                    if (!dctOrgDate.ContainsKey(lOrgId))
                    {
                        DateTime closeTime;
                        // A null close date falls back to the stock start date and does not mark
                        // the organization as closed.
                        if (objDy["FCLOSEDATE"] == null || string.IsNullOrWhiteSpace(objDy["FCLOSEDATE"].ToString()))
                        {
                            closeTime = GetStkBeginDate(lOrgId);
                        }
                        else
                        {
                            // The start date is the day after the last close, e.g. a close on the
                            // 31st gives the 1st of the next month, and the organization is marked
                            // closed.
                            closeTime = Convert.ToDateTime(objDy["FCLOSEDATE"]).AddDays(1);
                            dctOrgClosed[lOrgId] = true;
                        }
                        dctOrgDate.Add(lOrgId, closeTime);
                    }
                }
            }
            // Organizations with no close row before the begin date get their stock start date and
            // no closed flag, so every listed organization ends up with an entry in dctOrgDate.
            foreach (var item in stkOrgIdCollect.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long orgId = Convert.ToInt64(item);
                if (!dctOrgDate.ContainsKey(orgId))
                {
                    dctOrgDate.Add(orgId, GetStkBeginDate(orgId));
                }
            }
        }

        /// <summary>
        /// 获取库存组织库存启用日期
        /// </summary>
        protected DateTime GetStkBeginDate(long stockOrgId)
        {
            // If the service returns null, the minimum system date is used, so every earlier row
            // from that organization passes the date condition in GetDetailDataSql.
            DateTime dtBeginDate = KDTimeZone.MinSystemDateTime;
            IStartStockService startStockService = IxbeNo.SCM.Contracts.ServiceFactory.GetService<IStartStockService>(this.Context);
            object obj = startStockService.GetUpdateStockDate(this.Context, stockOrgId);
            if (obj != null)
            {
                dtBeginDate = Convert.ToDateTime(obj);
            }
            return dtBeginDate;
        }
    }
}
