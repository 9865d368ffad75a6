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
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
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
        /// 读取过滤界面的通用条件：更多过滤（高级过滤串 + 父报表联查条件）、不显示选项、单价来源
        /// </summary>
        protected virtual void SetFilter(IRptParams filter)
        {
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            string filterString = filter.FilterParameter.FilterString == null ? string.Empty : filter.FilterParameter.FilterString.Trim().Replace("$$", "");
            this.moreFilter = JoinFilterString(filterString, this.parentFilter) ?? string.Empty;
            this.isNoHappenNoShow = GetFilterBool(dyFilter, "NoHappenNoShow");
            this.isNoBalanceNoShow = GetFilterBool(dyFilter, "NoBalanceNoShow");
            this.isNoQtyNoShow = GetFilterBool(dyFilter, "NoQtyNoShow");
            this.isNoHappenNoQCNoShow = GetFilterBool(dyFilter, "NoHappenNoQCNoShow");
            this.isNoRemainAmout = GetFilterBool(dyFilter, "NoRemainAmout");
            if (dyFilter != null && dyFilter.DynamicObjectType.Properties.Contains("QCPriceSource") && !string.IsNullOrWhiteSpace(Convert.ToString(dyFilter["QCPriceSource"])))
            {
                this.qcSrcPrice = (StockRptEnums.Enu_QcSrcPrice)Convert.ToInt32(dyFilter["QCPriceSource"]);
            }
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
            if (dyFilter == null || !dyFilter.DynamicObjectType.Properties.Contains(key) || dyFilter[key] == null)
            {
                return false;
            }
            return Convert.ToBoolean(dyFilter[key]);
        }

        /// <summary>
        /// 由更多过滤条件生成报表数据表上的 WHERE 子句（无条件时为空串）
        /// </summary>
        protected virtual void SetMoreFilterFormat()
        {
            this.moreFilterFormat = string.Empty;
            if (!string.IsNullOrWhiteSpace(this.moreFilter))
            {
                this.moreFilterFormat = string.Format(" WHERE ({0}) ", this.moreFilter);
            }
        }

        /// <summary>
        /// 分页（库存组织、货主）及换算率字段，与 GetRptFieldSql 一起组成报表数据表的字段
        /// </summary>
        protected string GetListPageFieldSql()
        {
            return "FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOWNERNUMBER,FOWNERNAME,FSTOREURNUM,FSTOREURNOM";
        }

        /// <summary>
        /// 报表数据临时表的公共字段（不含 FGUID 与分页字段）；regexNull 时辅助属性、仓位显示列取空串
        /// </summary>
        protected virtual string GetRptFieldSql(bool regexNull = false)
        {
            StringBuilder sbFields = new StringBuilder();
            sbFields.AppendLine(" FORDERBY,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE,FSTOCKIO, ");
            sbFields.AppendLine(" FMATERIALID,FMATERIALNO,FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,FERPCLSID,FMATERIALGROUP_FNUMBER,FMATERIALGROUP,FMATERIALTYPEID,FMATERIALTYPENAME, ");
            sbFields.AppendLine(regexNull ? " FAUXPROPID,' ' AS FAUXPROP,FAUXPROPIDR, " : " FAUXPROPID,FAUXPROP,FAUXPROPIDR, ");
            sbFields.AppendLine(" FLOTNO,FSTOCKID,FSTOCKNUMBER,FSTOCKNAME,FDEPARTMENTID,FDEPARTMENTNAME, ");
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
            return string.Empty;
        }

        /// <summary>
        /// 设置小数位控制：数量按各自单位精度，单价、金额按核算精度
        /// </summary>
        protected void SetDecimalControl()
        {
            List<DecimalControlField> decimalControlFields = new List<DecimalControlField>();
            string[] baseQtyFields = { "FBASEQCQTY", "FBASEINQTY", "FBASEOUTQTY", "FBASEJCQTY" };
            string[] stockQtyFields = { "FSTOCKQCQTY", "FSTOCKINQTY", "FSTOCKOUTQTY", "FSTOCKJCQTY" };
            string[] secQtyFields = { "FSECQCQTY", "FSECINQTY", "FSECOUTQTY", "FSECJCQTY" };
            string[] priceFields = { "FBASEQCPRICE", "FBASEINPRICE", "FBASEOUTPRICE", "FBASEJCPRICE", "FSTOCKJCPRICE", "FSECJCPRICE", "FIOPRICE" };
            string[] amountFields = { "FQCAMOUNT", "FINAMOUNT", "FOUTAMOUNT", "FJCAMOUNT", "FIOAMOUNT" };
            AddDecimalControlFields(decimalControlFields, baseQtyFields, "FBASEUNITPRE");
            AddDecimalControlFields(decimalControlFields, stockQtyFields, "FSTOCKUNITPRE");
            AddDecimalControlFields(decimalControlFields, secQtyFields, "FSECUNITPRE");
            AddDecimalControlFields(decimalControlFields, priceFields, "FPRICEPRE");
            AddDecimalControlFields(decimalControlFields, amountFields, "FAMOUNTPRE");
            this.ReportProperty.DecimalControlFieldList = decimalControlFields;
        }

        private static void AddDecimalControlFields(List<DecimalControlField> decimalControlFields, string[] fieldNames, string precisionFieldName)
        {
            foreach (string fieldName in fieldNames)
            {
                DecimalControlField decimalControlField = new DecimalControlField();
                decimalControlField.ByDecimalControlFieldName = fieldName;
                decimalControlField.DecimalControlFieldName = precisionFieldName;
                decimalControlFields.Add(decimalControlField);
            }
        }

        /// <summary> 已注册的单据取数插件（键：单据标识大写） </summary>
        protected Dictionary<string, AbstractStockDetailGetData> rptBills = new Dictionary<string, AbstractStockDetailGetData>();

        /// <summary>
        /// 注册报表取数单据：默认插件 + T_BAS_UPDATESTOCKRPTSET 中为本报表（或所有报表）设置的插件
        /// </summary>
        /// <param name="rptType">报表标识</param>
        protected void RegisterRptBill(string rptType)
        {
            this.rptBills.Clear();
            Dictionary<string, Type> defaultPlugIns = GetDefaultPlugIns();
            foreach (KeyValuePair<string, Type> item in defaultPlugIns)
            {
                this.rptBills[item.Key.ToUpper()] = (AbstractStockDetailGetData)Activator.CreateInstance(item.Value);
            }
            string sql = "SELECT FBILLFORMID,FCLASSNAME FROM T_BAS_UPDATESTOCKRPTSET WHERE FRPTTYPE = @RptType OR FRPTTYPE = '' OR FRPTTYPE = ' '";
            SqlParam rptSetParam = new SqlParam("@RptType", KDDbType.AnsiString, rptType);
            DynamicObjectCollection plugInSet = DBUtils.ExecuteDynamicObject(base.Context, sql, null, null, CommandType.Text, new SqlParam[] { rptSetParam });
            foreach (DynamicObject plugIn in plugInSet)
            {
                string formId = Convert.ToString(plugIn["FBILLFORMID"]);
                string className = Convert.ToString(plugIn["FCLASSNAME"]);
                if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(className))
                {
                    continue;
                }
                // SETNULL 表示该单据不参与本报表取数
                if (string.Equals(className.Trim(), "SETNULL", StringComparison.OrdinalIgnoreCase))
                {
                    this.rptBills.Remove(formId.ToUpper());
                    continue;
                }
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
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }
            string[] userFields = { "FCREATOR", "FMODIFIER", "FAPPROVER" };
            List<SqlObject> lstSql = new List<SqlObject>();
            foreach (string userField in userFields)
            {
                string sql = string.Format(@" UPDATE {0} SET {1}Number = (SELECT TU.FUSERACCOUNT FROM T_SEC_USER TU WHERE TU.FUSERID = {0}.{1}ID),
 {1}Name = (SELECT TU.FNAME FROM T_SEC_USER TU WHERE TU.FUSERID = {0}.{1}ID) WHERE {1}ID > 0 ", tableName, userField);
                lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            }
            DBUtils.ExecuteBatch(this.Context, lstSql);
        }

        /// <summary>
        /// 报表数据临时表索引（行标识、物料、排序标志）
        /// </summary>
        protected void CreateRptTableIndex()
        {
            if (string.IsNullOrWhiteSpace(tmpRptTbl))
            {
                return;
            }
            string[] indexFields = { "FGUID", "FMATERIALID", "FORDERBY" };
            foreach (string indexField in indexFields)
            {
                string indexName = string.Format("IDX_{0}_{1}", tmpRptTbl, indexField.Substring(1));
                string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ({2})", indexName, tmpRptTbl, indexField);
                DBUtils.CreateSessionTemplateTableIndex(this.Context, sql);
            }
        }

        /// <summary>
        /// 删除本页取数时建立的辅助属性、仓位编码临时表（下一页按本页数据重建）
        /// </summary>
        protected void DropBuilderSessionTempTable()
        {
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
                return string.Empty;
            }
            IBDFlexService bdFlexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);
            if (moreFilter.ToUpperInvariant().IndexOf("FAUXPROPID") >= 0)
            {
                if (string.IsNullOrEmpty(tempAuxTableName))
                {
                    string sqlTmp = string.Format("select distinct FAUXPROPID from {0} ", tableName);
                    IList<long> auxPropIds = DBUtils.ExecuteDynamicObject(Context, sqlTmp).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();
                    tempAuxTableName = bdFlexService.CreateAuxPropData(this.Context, auxPropDatas, auxPropIds, "FAUXPROPID", 1);
                }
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
            string[] parts = moreFilter.Split('\'');
            for (int i = 0; i < parts.Length; i += 2)
            {
                parts[i] = System.Text.RegularExpressions.Regex.Replace(parts[i], @"(?<![\w\.#@])F[A-Za-z0-9_]+\b(?!\s*\()(?<dot>\s*\.)?", m =>
                {
                    string name = m.Value.TrimEnd('.', ' ');
                    if (m.Groups["dot"].Success)
                    {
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
                    foreach (KeyValuePair<string, string> item in fieldMap)
                    {
                        if (string.Equals(item.Key, m.Value, StringComparison.OrdinalIgnoreCase))
                        {
                            return item.Value.Trim();
                        }
                    }
                    return alias + "." + m.Value;
                });
            }
            moreFilter = string.Join("'", parts);
        }

        /// <summary>
        /// 报表表头：日期范围、物料范围、仓库范围
        /// </summary>
        protected ReportTitles BuildRptTitle(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            if (dyFilter == null)
            {
                return reportTitles;
            }
            if (dyFilter.DynamicObjectType.Properties.Contains("BeginDate") && dyFilter.DynamicObjectType.Properties.Contains("EndDate"))
            {
                string dateScope = string.Format("{0}--{1}",
                    dyFilter["BeginDate"] == null ? string.Empty : Convert.ToDateTime(dyFilter["BeginDate"]).ToString("yyyy-MM-dd"),
                    dyFilter["EndDate"] == null ? string.Empty : Convert.ToDateTime(dyFilter["EndDate"]).ToString("yyyy-MM-dd"));
                reportTitles.AddTitle("FDateScope", dateScope);
            }
            if (dyFilter.DynamicObjectType.Properties.Contains("BeginMaterialId") && dyFilter.DynamicObjectType.Properties.Contains("EndMaterialId"))
            {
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
            string flexSql = @" SELECT LF.FFLEXNUMBER AS FKEY,LF.FNUMBER AS FNUMBER,LFL.FNAME AS FNAME
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID AND LFL.FLOCALEID = @LocaleId
                                WHERE LF.FDOCUMENTSTATUS = 'C' AND LF.FFLEXNUMBER <> ' ' ORDER BY LF.FID ";
            SqlParam localeParam = new SqlParam("@LocaleId", KDDbType.Int32, ctx.UserLocale.LCID);
            DynamicObjectCollection flexValues = DBUtils.ExecuteDynamicObject(ctx, flexSql, null, null, CommandType.Text, new SqlParam[] { localeParam });
            foreach (DynamicObject flexValue in flexValues)
            {
                string key = Convert.ToString(flexValue["FKEY"]);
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
            if (!string.IsNullOrWhiteSpace(tmpFullTbl))
            {
                DropTmpTbl(false);
            }
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            tmpFullTbl = dbService.CreateTemporaryTableName(this.Context);
            StringBuilder sSql = new StringBuilder();
            sSql.AppendFormat("CREATE TABLE {0} (", tmpFullTbl);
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
            DynamicObject dyFilter = ParentReportCustomerFilter ?? filter.FilterParameter.CustomFilter;
            this.IsSplitPageByOrg = true;
            this.isSplitPageByOwner = GetFilterBool(dyFilter, "SplitPageByOwner");
            List<SqlObject> lstSql = new List<SqlObject>();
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
            if (lstSql.Count > 0)
            {
                DBUtils.ExecuteBatch(this.Context, lstSql);
            }
            StringBuilder strSql = new StringBuilder();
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
                strSql.AppendLine(" ORDER BY FSTOCKORGNUMBER,FOWNERNUMBER ");
            }
            else
            {
                strSql.AppendLine(" ORDER BY FSTOCKORGNUMBER ");
            }
            SqlParam localeParam = new SqlParam("@LocaleId", KDDbType.Int32, this.Context.UserLocale.LCID);
            this.pageDt = DBUtils.ExecuteDataSet(this.Context, strSql.ToString(), new List<SqlParam> { localeParam }).Tables[0];
        }

        /// <summary>
        /// 创建报表数据临时表：分页字段（GetListPageFieldSql）、公共字段（GetRptFieldSql）及各报表追加的字段
        /// </summary>
        protected void CreateListTbl()
        {
            if (!string.IsNullOrWhiteSpace(tmpRptTbl))
            {
                DropTmpTbl(true);
            }
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            tmpRptTbl = dbService.CreateTemporaryTableName(this.Context);
            StringBuilder sSql = new StringBuilder();
            sSql.AppendFormat("CREATE TABLE {0} (", tmpRptTbl);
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
            sSql.AppendLine(")");
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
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
                CreateListTbl();
                return;
            }
            RptCommon.ClearTableData(base.Context, new string[] { tmpRptTbl });
        }

        /// <summary>
        /// 由基本单位数量按物料库存单位换算率（库存数量 = 基本数量 × FSTOREURNOM / FSTOREURNUM，按库存单位精度舍入）
        /// 更新报表数据的库存单位期初、收入、发出数量
        /// </summary>
        protected void GetUpdateStkQtySql(List<SqlObject> lstSql)
        {
            string qtyFmt = "ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN {0} ELSE TO_DECIMAL(TO_DECIMAL({0}*FSTOREURNOM,23,10)/FSTOREURNUM,23,10) END,FSTOCKUNITPRE)";
            string sql = string.Format(" UPDATE {0} SET FSTOCKQCQTY={1},FSTOCKINQTY={2},FSTOCKOUTQTY={3} ",
                tmpRptTbl,
                string.Format(qtyFmt, "FBASEQCQTY"),
                string.Format(qtyFmt, "FBASEINQTY"),
                string.Format(qtyFmt, "FBASEOUTQTY"));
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
            return string.Format("{0} \n AND ({1})", filter1, filter2);
        }

        /// <summary>
        /// KSQL 日期常量：短日期 'yyyy-MM-dd'，否则 {ts 'yyyy-MM-dd HH:mm:ss'}
        /// </summary>
        protected string GetKsqlDatetime(DateTime dateTime, bool isShortDate = false)
        {
            if (isShortDate)
            {
                return "'" + dateTime.ToString("yyyy-MM-dd") + "'";
            }
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        /// <summary>
        /// 取过滤对象中某键的值；对象为空、键值为空或空白时返回空串
        /// </summary>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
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
                title = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return title;
        }

        /// <summary>
        /// 写取数过程的调试日志
        /// </summary>
        protected void WriteDebugInfo(string message)
        {
            Logger.Info("STK_StockRpt", string.Format("{0} {1}", this.GetType().Name, message));
        }

        /// <summary>
        /// 删除本报表占用的临时表
        /// </summary>
        /// <param name="onlyCurPageTable">只删除当前页的临时表（保留全量数据表）</param>
        protected void DropTmpTbl(bool onlyCurPageTable = false)
        {
            var delTbList = new List<string>();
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
                delTbList.AddRange(tmpTableNames.Where(t => !string.IsNullOrWhiteSpace(t)));
                tmpTableNames.Clear();
            }
            if (delTbList.Count > 0)
            {
                // 取数期间只清空数据，不销毁表
                if (_isBusy)
                {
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
            strSql.AppendLine(string.Format(" WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE<{1} ", stkOrgIdCollect, GetKsqlDatetime(Convert.ToDateTime(dyFilter["BeginDate"]), false)));
            strSql.AppendLine(" GROUP BY FORGID ");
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
                        if (objDy["FCLOSEDATE"] == null || string.IsNullOrWhiteSpace(objDy["FCLOSEDATE"].ToString()))
                        {
                            closeTime = GetStkBeginDate(lOrgId);
                        }
                        else
                        {
                            closeTime = Convert.ToDateTime(objDy["FCLOSEDATE"]).AddDays(1);
                            dctOrgClosed[lOrgId] = true;
                        }
                        dctOrgDate.Add(lOrgId, closeTime);
                    }
                }
            }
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
