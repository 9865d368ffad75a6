/*
 * Holds the stock query report's shared state and helper steps: fields that record the temporary
 * tables created during a run, the chosen display columns and the query dates, plus methods that
 * build extra joins, rewrite advanced filters, set decimal precision, check amount permission and
 * drop temporary tables. GetDisplayFields fills _disPlayFields, which ShowFieldHasPriceAmount
 * reads, so it must run first. GetJoinFelxSql builds the auxiliary-property and stock-location
 * tables at most once per run and stores their names. DropTmpTbl later drops every stored table
 * and blanks the names. StockRptPager carries the keys of one report page, and StockRptEnums
 * defines the report's option values.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.SCM.App;
using IxbeNo.Core.SCM;
using IxbeNo.BD.Common.BusinessEntity;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Permission;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.App.Core;
using Kingdee.BOS.Core.Enums;
using System.Collections;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存查询报表
    /// </summary>
    public partial class StockQueryRpt : SysReportBaseService
    {
        #region 成员变量
        /// <summary>
        /// 按库存组织分页
        /// </summary>
        private bool IsSplitPageByOrg = true;

        /// <summary>
        /// 按货主分页
        /// </summary>
        private bool isSplitPageByOwner = true;

        /// <summary>
        /// BOS报表的数据基础库存数据临时表名
        /// </summary>
        private string _tmpDataTbl = "";

        /// <summary>
        /// 临时汇总数据表
        /// </summary>
        private string _tmpCurDataTbl = "";

        /// <summary>
        /// 出入库新单价数据表名
        /// </summary>
        private string _tmpIONewPriceDataTbl = "TM_STK_NEWIOAMOUNTPRICE";

        /// <summary>
        /// 暂估价表
        /// </summary>
        private string _tmpPRICEBillDataTbl = "";

        /// <summary>
        /// 拆分表单BOS执行临时表
        /// </summary>
        private string _tmpBillDataTbl = "";

        /// <summary>
        /// 库存组织集合
        /// </summary>
        private string _stkOrgIdCollect = "";

        /// <summary>
        /// 当前组织ID
        /// </summary>
        private string _curStockOrgId = "";

        /// <summary>
        /// 库存状态类型
        /// </summary>
        private string _queryStockType = "Now";

        /// <summary>
        /// 安全库存可用量计算类型
        /// </summary>
        private string _avQtyCalculateType = "1";
        /// <summary>
        /// 历史快照查询日期
        /// </summary>
        private DateTime _stockHisQueryDate = DateTime.Now;

        /// <summary>
        /// 价格快照日期
        /// </summary>
        private DateTime _ioNewPriceQueryDate = DateTime.Now;

        /// <summary>
        /// 已结账组织集合
        /// </summary>
        private List<long> _haveClosedOrgIds = new List<long>();

        /// <summary>
        /// 报表显示字段
        /// </summary>
        private List<string> _disPlayFields = new List<string>();

        // 辅助属性数据
        private Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();
        /// <summary>
        /// Name of the auxiliary-property table built by GetJoinFelxSql; an empty value means it
        /// has not been built yet, which both that method and DropTmpTbl test before acting.
        /// </summary>
        private string tempAuxTableName = string.Empty;

        // 仓位数据
        private Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();
        /// <summary>
        /// Name of the stock-location table built by GetJoinFelxSql, kept and cleared the same way
        /// as tempAuxTableName.
        /// </summary>
        private string tempStockLocTableName = string.Empty;

        // 临时表名集合，储存本次创建的所有临时表
        private List<string> tempNames = new List<string>();
        #endregion

        /// <summary>
        /// 获取时间格式
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private string GetKsqlDatetime(DateTime dateTime)
        {
            // Wraps the time in a KSQL timestamp literal to whole seconds; milliseconds are
            // dropped, and the 24-hour HH pattern keeps afternoon times distinct from morning
            // ones.
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        /// <summary>
        /// 获取报表显示字段
        /// </summary>
        /// <param name="filter"></param>
        private void GetDisplayFields(IRptParams filter)
        {
            // Reset on each call so columns from an earlier query do not linger in the list.
            _disPlayFields = new List<string>();
            foreach (ColumnField columnField in filter.FilterParameter.ColumnInfo)
            {
                // A flex (custom) column reports its parent field key, so the parent's key is
                // stored instead of the column's own; every key is upper-cased so later exact
                // comparisons, such as in ShowFieldHasPriceAmount, match.
                string fieldKey = "";
                //自定义字段时FlexParentFieldKey不为空
                if (string.IsNullOrWhiteSpace(columnField.FlexParentFieldKey))
                {
                    fieldKey = columnField.Key.ToUpperInvariant();
                }
                else
                {
                    fieldKey = columnField.FlexParentFieldKey.ToUpperInvariant();
                }

                // Skips empty keys and duplicates, so two flex columns sharing one parent add that
                // parent only once.
                if (!string.IsNullOrEmpty(fieldKey) && !_disPlayFields.Exists(m => m == fieldKey))
                    _disPlayFields.Add(fieldKey);
            }
        }

        /// <summary>
        /// 因为辅助属性代码及仓位代码字段过长，表连接匹配查询列需控制在900字节内
        /// 所以辅助属性代码及仓位代码字段单独组装临时表，提高查询数据库效率
        /// </summary>
        /// <param name="moreFilter"></param>
        /// <param name="tableName"></param>
        private string GetJoinFelxSql(string moreFilter, string tableName)
        {
            StringBuilder sqlJoin = new StringBuilder();
            string sqlTmp = string.Empty;

            // 业务编码获取服务
            IBDFlexService bdFlexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);

            // The auxiliary-property join is added only when the filter text mentions that field;
            // the filter is upper-cased first, so any casing of the name matches.
            if (moreFilter.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
            {
                // The helper table is built only on the first call that needs it; later calls
                // reuse the stored name, so the distinct ids are read from tableName once per run.
                if (string.IsNullOrEmpty(tempAuxTableName))
                {
                    sqlTmp = string.Format("select distinct FAUXPROPID from {0} ", tableName);
                    // Reads the distinct ids present in the source table, so the helper table
                    // covers only values the report rows actually hold.
                    IList<long> auxPropIds = DBUtils.ExecuteDynamicObject(Context, sqlTmp).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();
                    // The returned name is stored so later calls reuse the table and DropTmpTbl
                    // can drop it; auxPropDatas is handed to the service along with the ids.
                    tempAuxTableName = bdFlexService.CreateAuxPropData(this.Context, auxPropDatas, auxPropIds, "FAUXPROPID", 1);
                }
                // Joins on alias T0, so the query this text is appended to must alias its main
                // table as T0.
                sqlJoin.AppendFormat("  LEFT JOIN {0} ON T0.FAUXPROPID={0}.FAUXPROPID  ", tempAuxTableName);
            }
            if (moreFilter.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)
            {
                if (string.IsNullOrEmpty(tempStockLocTableName))
                {
                    sqlTmp = string.Format("select distinct FSTOCKLOCID from {0} ", tableName);
                    IList<long> stockLocIds = DBUtils.ExecuteDynamicObject(Context, sqlTmp).Select(p => Convert.ToInt64(p["FSTOCKLOCID"])).ToList();
                    // Same pattern for stock locations, with its own dictionary, its own stored
                    // name and a different last argument.
                    tempStockLocTableName = bdFlexService.CreateAuxPropData(this.Context, stockLocDatas, stockLocIds, "FSTOCKLOCID", 0);
                }
                sqlJoin.AppendFormat("  LEFT JOIN {0} ON T0.FSTOCKLOCID={0}.FSTOCKLOCID  ", tempStockLocTableName);
            }
            // Returns an empty string when neither field appears in the filter, so callers can
            // append the result unconditionally.
            return sqlJoin.ToString();
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        private void DropTmpTbl()
        {
            // Every recorded name is collected and its field blanked at once, so a second call
            // finds nothing left and drops nothing twice.
            List<string> lstTables = new List<string>();
            if (!string.IsNullOrWhiteSpace(_tmpDataTbl))
            {
                lstTables.Add(_tmpDataTbl);
                _tmpDataTbl = "";
            }
            if (!string.IsNullOrWhiteSpace(_tmpBillDataTbl))
            {
                lstTables.Add(_tmpBillDataTbl);
                _tmpBillDataTbl = "";
            }

            if (!string.IsNullOrWhiteSpace(_tmpCurDataTbl))
            {
                lstTables.Add(_tmpCurDataTbl);
                _tmpCurDataTbl = "";
            }

            // 删除辅助属性临时表
            if (!string.IsNullOrWhiteSpace(tempAuxTableName))
            {
                lstTables.Add(tempAuxTableName);
                tempAuxTableName = "";
            }

            // 删除仓位临时表
            if (!string.IsNullOrWhiteSpace(tempStockLocTableName))
            {
                lstTables.Add(tempStockLocTableName);
                tempStockLocTableName = "";
            }

            // 删除创建的其它临时表
            if (tempNames.Count > 0)
            {
                // Tables registered in tempNames during the run are dropped as well, and the list
                // is cleared for the next run.
                lstTables.AddRange(tempNames);
                tempNames.Clear();
            }

            if (lstTables.Count > 0)
            {
                // Which drop path is taken depends on _isBusy: when it is set,
                // RptCommon.ClearTableData receives the names; otherwise the temporary table
                // service drops them.
                if (_isBusy)
                {
                    // 当前为服务或并发状态，不使用当前上下文的连接删除表
                    RptCommon.ClearTableData(Context, lstTables.ToArray());
                }
                else
                {
                    // 使用该对象删除临时表
                    ITemporaryTableService tempTbService = Kingdee.BOS.App.ServiceHelper.GetService<ITemporaryTableService>();
                    // The names are passed as a set, so a name recorded in two places is passed
                    // only once.
                    tempTbService.DropTable(Context, new HashSet<string>(lstTables));
                }
            }
        }

        /// <summary>
        /// 检查选择的字段中有否显示金额
        /// </summary>
        /// <returns></returns>
        private bool ShowFieldHasPriceAmount()
        {
            bool priceShown = false;

            // Compared against the upper-case keys from GetDisplayFields, so the match is exact;
            // the method returns false until that list has been filled.
            string[] fields = new string[] { "FSTOCKPRICE", "FBASEPRICE", "FSECPRICE", "FAMOUNT" };

            priceShown = _disPlayFields.Exists(m => fields.Contains(m));

            return priceShown;
        }

        /// <summary>
        /// 设置小数位
        /// </summary>
        private void SetDecimalControl()
        {
            // Each entry pairs a report value column with the column that holds its precision:
            // stock-unit quantities use FSTOCKUNITPRE, base-unit quantities FBASEUNITPRE, the
            // secondary quantity FSECUNITPRE, the three prices FPRICEPRE and the amount
            // FAMOUNTPRE.
            List<DecimalControlField> decimalControls = new List<DecimalControlField>();
            DecimalControlField field = new DecimalControlField();

            field.ByDecimalControlFieldName = "FSTOCKQYLQTY";
            field.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControls.Add(field);


            // A new object is created for every entry because the list stores references; reusing
            // one instance would leave every entry holding the last names set.
            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FSTOCKQTY";
            field.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FSTOCKRYLQTY";
            field.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FSTOCKAVQTY";
            field.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FBASEQTY";
            field.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FBASEQYLQTY";
            field.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FBASERYLQTY";
            field.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FBASEAVQTY";
            field.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FSECQTY";
            field.DecimalControlFieldName = "FSECUNITPRE";
            decimalControls.Add(field);


            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FSTOCKPRICE";
            field.DecimalControlFieldName = "FPRICEPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FBASEPRICE";
            field.DecimalControlFieldName = "FPRICEPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FSECPRICE";
            field.DecimalControlFieldName = "FPRICEPRE";
            decimalControls.Add(field);

            field = new DecimalControlField();
            field.ByDecimalControlFieldName = "FAmount";
            field.DecimalControlFieldName = "FAMOUNTPRE";
            decimalControls.Add(field);

            // Assigning the list replaces whatever precision list ReportProperty held before.
            this.ReportProperty.DecimalControlFieldList = decimalControls;
        }

        /// <summary>
        /// 判断当前用户有否权限查询金额
        /// </summary>
        /// <returns></returns>
        private bool IsCanViewAmount(string fromId)
        {
            // Asks the permission service whether the current user passes one fixed function
            // permission on the form named by fromId; the answer comes from authResult.Passed.
            var service = Kingdee.BOS.Contracts.ServiceFactory.GetPermissionService(this.Context);
            var authResult = service.FuncPermissionAuth(this.Context, new BusinessObject { Id = fromId }, "1ff7fbd3148440809820b8f039a228a9");
            // The service is closed as soon as the check returns, before the result is read.
            Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);

            return authResult.Passed;
        }

        /// <summary>
        /// 处理高级过滤条件
        /// </summary>
        /// <param name="tableAs">物理表表名</param>
        /// <param name="morefilter">过滤条件</param>
        private void FormatMoreFilter(string tableAs, ref string morefilter)
        {
            // <Filter><FilterRow><Left>.</Left><FieldName>FQty</FieldName><Compare>=</Compare><Value1>1</Value1></FilterRow></Filter> 
            var str = morefilter.Replace("ISNULL(", "")
                                .Replace("isnull(", "")
                                .Replace(",' ')", "")
                                .Replace("(", "")
                                .Replace(")", "");
            // Every comparison operator is turned into '=' so each condition can later be split
            // into field name and value on that one character.
            var arr = new string[] { ">=", "<=", "<>", ">", "<", "!=", "LIKE", "IN", "NOT LIKE", "NOT IN"
                                          , "like", "in", "not like", "not in"
            };
            foreach (var v in arr)
            {
                str = str.Replace(v, "=");
            }
            //截取包含的字段名
            var newarr = str.Split(new string[] { " AND ", " OR ", " and ", " or ", " And ", " Or " }, StringSplitOptions.RemoveEmptyEntries);
            List<string> fieldlist = new List<string>();
            foreach (var item in newarr)
            {
                var arrVal = item.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                // Pieces without a value after '=' carry no usable field name and are skipped.
                if (arrVal.Length > 1)
                {
                    var fieldName = arrVal[0].TrimStart();
                    // Auxiliary-property and stock-location names are kept out of the list, so
                    // they are never given the table prefix.
                    var ignoreLot = fieldName.ToUpperInvariant().Contains("FAUXPROPID")
                        || fieldName.ToUpperInvariant().Contains("FSTOCKLOCID");

                    if (!fieldlist.Exists(m => m == fieldName) && !(ignoreLot)) // 辅助属性代码字段过长，暂不处理
                        fieldlist.Add(fieldName);
                }
            }
            foreach (var field in fieldlist)
            {
                // Example: with tableAs T0 and filter "FQty >= 1 AND FLot = 'A'", the names found
                // are "FQty " and "FLot " (TrimStart keeps the trailing space), and the filter
                // becomes "T0.FQty >= 1 AND T0.FLot = 'A'".
                morefilter = morefilter.Replace(field, string.Format("{0}.{1}", tableAs, field));
            }
        }
    }

    /// <summary>
    /// Fixed key for one report page, built from the stock organisation plus an optional material
    /// and owner; no setters exist, so the values stay as constructed.
    /// </summary>
    public class StockRptPager
    {
        long _stockOrgId = 0;

        long _materialId = 0;

        string _ownerType;

        long _ownerId = 0;

        /// <summary>
        /// Builds a page keyed by organisation and owner; the material stays 0.
        /// </summary>
        public StockRptPager(long stockOrgId, string ownerType, long ownerId)
        {
            this._stockOrgId = stockOrgId;
            this._ownerType = ownerType;
            this._ownerId = ownerId;
        }

        public StockRptPager(long stockOrgId, long materialId, string ownerType, long ownerId)
        {
            this._stockOrgId = stockOrgId;
            this._materialId = materialId;
            this._ownerType = ownerType;
            this._ownerId = ownerId;
        }

        /// <summary>
        /// Builds a page keyed by organisation and material; the owner id stays 0 and OwnerType
        /// stays null.
        /// </summary>
        public StockRptPager(long stockOrgId, long materialId)
        {
            this._stockOrgId = stockOrgId;
            this._materialId = materialId;
        }

        /// <summary>
        /// Builds a page keyed by organisation alone; the material and owner id are 0 and OwnerType
        /// is null.
        /// </summary>
        public StockRptPager(long stockOrgId)
        {
            this._stockOrgId = stockOrgId;
        }

        public long StockOrgId
        {
            get { return _stockOrgId; }

        }

        public long MaterialId
        {
            get { return _materialId; }
        }

        public string OwnerType
        {
            get { return _ownerType; }
        }

        public long OwnerId
        {
            get { return _ownerId; }
        }
    }

    /// <summary>
    /// 枚举类型
    /// </summary>
    public class StockRptEnums : BOSEnums
    {
        /// <summary>
        /// Summary basis values start at 1; KdStkAndMt (3) and KdMtrlAndStk (7) combine the same
        /// two keys, organisation and material, under separate codes.
        /// </summary>
        public enum Enu_SummaryBasis
        {
            /// <summary>
            /// 物料类别
            /// </summary>
            KdMtrlType = 1,
            /// <summary>
            /// 库存组织
            /// </summary>
            KdStock = 2,
            /// <summary>
            /// 库存组织和物料
            /// </summary>
            KdStkAndMt = 3,
            /// <summary>
            /// 物料和批次
            /// </summary>
            KdMtrlAndLot = 4,
            /// <summary>
            /// 物料和辅助属性
            /// </summary>
            KdMtrlAndAux = 5,
            /// <summary>
            /// 物料和辅助属性和批次
            /// </summary>
            KdMtrlAndAuxAndLot = 6,
            /// <summary>
            /// 物料和库存组织
            /// </summary>
            KdMtrlAndStk = 7
        }

        /// <summary>
        /// Chooses whether quantities are summed before or after values at or below 0 are shown as
        /// 0, per the descriptions below.
        /// </summary>
        public enum Enu_StockQtyRule
        {
            /// <summary>
            /// 先汇总数量，再锁定数量小于或等于0则显示为0
            /// </summary>
            KdSumBefore = 0,
            /// <summary>
            /// 先锁定数量小于或等于0则显示为0，再进行数量汇总
            /// </summary>
            KdConvertBefore = 1
        }

        /// <summary>
        /// Source of the opening unit price, numbered 1 to 5.
        /// </summary>
        public enum Enu_QcSrcPrice
        {
            /// <summary>
            /// 最近单据收入价
            /// </summary>
            KdNewInPrice = 1,
            /// <summary>
            /// 最近单据发出价
            /// </summary>
            KdNewOutPrice = 2,
            /// <summary>
            /// 仅期初库存均价
            /// </summary>
            KdQcAvgPrice = 3,
            /// <summary>
            /// 期末库存均价
            /// </summary>
            KdQmAvgPrice = 4,

            KdNextAvgPrice = 5
        }

        /// <summary>
        /// How an opening price of zero is handled, numbered 1 to 4.
        /// </summary>
        public enum Enu_QcZeroPriceType
        {
            /// <summary>
            /// 不处理
            /// </summary>
            KdZero = 1,
            /// <summary>
            /// 按历史均价平衡
            /// </summary>
            KdHisBalAvg = 2,
            /// <summary>
            /// 最近单据收入价
            /// </summary>
            KdNewInPrice = 3,
            /// <summary>
            /// 最近单据发出价
            /// </summary>
            KdNewOutPrice = 4
        }

        /// <summary>
        /// 库龄报表期初单价为零时的取价（过滤字段 ZeroBegPriceType，与库龄分析表读取的取值相同：
        /// 2 按存货余额重算，3 取最新入库价，4 取最新出库价）
        /// </summary>
        public enum Enu_ZeroQcPriceType
        {
            LastInPrice = 2,
            LastInOutPrice = 3,
            LastOutPrice = 4
        }

        /// <summary>
        /// Source of the unit price for inbound and outbound rows: the bill's costing price (1) or
        /// the opening price (2).
        /// </summary>
        public enum Enu_IoSrcPrice
        {
            /// <summary>
            /// 以单据核算单价为准
            /// </summary>
            KdStkBillPrice = 1,
            /// <summary>
            /// 期初均价为准
            /// </summary>
            KdQcPrice = 2
        }
    }
}
