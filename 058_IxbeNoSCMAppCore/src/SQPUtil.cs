/*
 * Supports the quote/price simulation code with shared helpers. It builds a blank bill data object
 * by opening a form through a runtime-created import bill view, and it reads the accounting
 * dimension and the current year and period from system tables. It gets exchange rates from the
 * finance service and runs MERGE SQL adjusted to the database type. It also creates the session
 * temp tables for raw-material detail, products and cost prices, maps price-source letters to
 * field values, and rounds decimals up. SQProdInfo carries one product's quantities, units and
 * cost and price figures.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts.FIN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 询价管理相关工具类
    /// </summary>
    public class SQPUtil
    {
        /// <summary>
        /// 获取新的动态对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static DynamicObject GetNewDynamicObject(Context ctx, String formId)
        {
            // CreateBillView only initializes the view in add-new status. CreateNewModelData must
            // run before Model.DataObject is read so that the model holds a newly created data
            // object rather than nothing.
            IBillView view = CreateBillView(ctx, formId);
            view.CreateNewModelData();
            return view.Model.DataObject;
        }

        /// <summary>
        /// 创建视图
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private static IBillView CreateBillView(Context ctx, string formId)
        {
            IMetaDataService mms = ServiceFactory.GetMetaDataService(ctx);

            // The cast uses `as`, so if formId loads metadata that is not a FormMetadata, meta is
            // null and the next line throws a NullReferenceException.
            FormMetadata meta = mms.Load(ctx, formId, true) as FormMetadata;

            Form form = meta.BusinessInfo.GetForm();

            // The view class is resolved by name from the Kingdee.BOS.Web assembly at run time. If
            // that assembly cannot be loaded, Type.GetType returns null and
            // Activator.CreateInstance throws ArgumentNullException.
            Type type = Type.GetType("Kingdee.BOS.Web.Import.ImportBillView,Kingdee.BOS.Web");
            IDynamicFormViewService view = (IDynamicFormViewService)Activator.CreateInstance(type);
            // The open parameter is built before Initialize because Initialize consumes it
            // together with the resource provider taken from form.GetForgaldeRoProvider(false).
            BillOpenParameter openParam = CreateOpenParameter(ctx, meta);
            IResourceServiceProvider provider = form.GetForgaldeRoProvider(false);
            view.Initialize(openParam, provider);
            // The `as` cast yields null if the created view does not implement IBillView, and
            // GetNewDynamicObject would then fail at CreateNewModelData.
            return view as IBillView;
        }

        /// <summary>
        /// 创建打开参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="meta"></param>
        /// <returns></returns>
        private static BillOpenParameter CreateOpenParameter(Context ctx, FormMetadata meta)
        {
            Form form = meta.BusinessInfo.GetForm();
            // The form Id and the layout Id both come from the same loaded metadata, so the view
            // opens that form with its own layout.
            BillOpenParameter openParam = new BillOpenParameter(form.Id, meta.GetLayoutInfo().Id);
            openParam.Context = ctx;
            openParam.ServiceName = form.ForgaldeRoName;
            // A new GUID is generated on every call, so each view created through
            // GetNewDynamicObject gets a distinct page id.
            openParam.PageId = Guid.NewGuid().ToString();
            openParam.FormMetaData = meta;
            // ADDNEW together with a null PkValue opens the form as a new, unsaved bill instead of
            // loading an existing one.
            openParam.Status = OperationStatus.ADDNEW;
            openParam.PkValue = null;
            openParam.CreateFrom = CreateFrom.Default;
            openParam.GroupId = "";
            openParam.ParentId = 0;
            openParam.DefaultBillTypeId = "";
            openParam.DefaultBusinessFlowId = "";//default businessInfo
            // Sets the custom parameter ShowConfirmDialogWhenChangeOrg to false for this view,
            // which is never shown to a user.
            openParam.SetCustomParameter("ShowConfirmDialogWhenChangeOrg", false);
            // The form's own plug-ins are created here and stored under FormConst.PlugIns, so the
            // view built from this parameter receives them.
            List<AbstractDynamicFormPlugIn> plugs = form.CreateFormPlugIns();
            openParam.SetCustomParameter(FormConst.PlugIns, plugs);
            return openParam;
        }
        #region 基础
        
        /// <summary>
        /// Returns the FDIMENSIONID of T_HS_CALDIMENSIONS for one accounting system, finance org
        /// and accounting policy. The three ids are formatted directly into the SQL text.
        /// </summary>
        public static long GetDimensionIDByAcctPolicy(Context ctx, long accountSystemID, long accountOrgID, long acctPolicyId)
        {
            string sqlbase = string.Format(@"SELECT FDIMENSIONID FROM {0} WHERE FACCTSYSTEMID={1} AND FFINORGID={2} 
            AND FACCTPOLICYID = {3} ", "T_HS_CALDIMENSIONS", accountSystemID, accountOrgID, acctPolicyId);
      
            // The third argument is the default value, so 0 comes back when no row matches.
            return DBUtils.ExecuteScalar<long>(ctx, sqlbase, 0, null);
        }

        /// <summary>
        /// Returns (current year, current period) from the system profile rows for the given
        /// category, "HS" by default. Either value stays 0 if its key is missing.
        /// </summary>
        public static Tuple<int, int> GetSystemCurrYearPeriod(Context ctx, long acctSystemID, long acctOrgID, long acctPolicyId,string strSystemKey="HS")
        {
            int currYear = 0;
            int currPeroid = 0;
            DynamicObjectCollection ent =GetSystemEnableInfo(ctx, acctSystemID,acctOrgID,acctPolicyId, strSystemKey);
            // With no rows the result is (0, 0), so callers must treat 0 as "not found".
            if (ent == null || ent.Count==0)
            {
                return new Tuple<int, int>(currYear, currPeroid);
            }
            // Only CurrentYear and CurrentPeriod are used, and FKEY is compared
            // case-insensitively. If several rows share a key, for example one per account book,
            // the last row read wins. Example: rows CurrentPeriod="12" and no CurrentYear row give
            // (0, 12). A non-numeric FVALUE makes Convert.ToInt32 throw FormatException.
            foreach (DynamicObject item in ent)
            {
                if ( StringUtils.EqualsIgnoreCase(item["FKEY"].ToString(), "CurrentYear"))
                {
                    currYear = Convert.ToInt32(item["FVALUE"]);
                }
                if (StringUtils.EqualsIgnoreCase(item["FKEY"].ToString(), "CurrentPeriod"))
                {
                    currPeroid = Convert.ToInt32(item["FVALUE"]);
                }
            }
            return new Tuple<int, int>(currYear, currPeroid);
        }

        /// <summary>
        /// 取得启用会计期间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="acctOrgID"></param>
        /// <param name="acctPolicyId"></param>
        /// <param name="strSystemKey"></param>
        public static DynamicObjectCollection GetSystemEnableInfo(Context ctx, long acctSystemID, long acctOrgID, long acctPolicyId,string strSystemKey="HS")
        {
            // Reads the start and current year/period entries of T_BAS_SYSTEMPROFILE for one
            // accounting system, org, policy and category.
            StringBuilder strSql = new StringBuilder();
            //账簿启用区间会计期间
            string strFKey = "'StartDate','StartYear','StartPeriod','CurrentYear','CurrentPeriod'";
            //账簿启用区间会计期间
            strSql.Append(" select FACCOUNTBOOKID,FKEY,FVALUE from T_BAS_SYSTEMPROFILE");
            // The FKEY list is a fixed literal built into the text. The four filter values are
            // bound as parameters.
            strSql.AppendFormat(" where FACCTSYSTEMID=@FacctSysId and FOrgID=@FacctOrgId and FACCTPOLICYID=@FacctPolicyId and fcategory=@Fcategory and FKEY IN({0})", strFKey);
            strSql.AppendLine(" ");

            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@FacctSysId", KDDbType.Int64, acctSystemID));
            sqlParams.Add(new SqlParam("@FacctOrgId", KDDbType.Int64, acctOrgID));
            sqlParams.Add(new SqlParam("@FacctPolicyId", KDDbType.Int64, acctPolicyId));
            sqlParams.Add(new SqlParam("@Fcategory", KDDbType.String, strSystemKey));

            // Each returned row has FACCOUNTBOOKID, FKEY and FVALUE. GetSystemCurrYearPeriod reads
            // only FKEY and FVALUE.
            return DBUtils.ExecuteDynamicObject(ctx,
                strSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
        }


        // 取得两种币别之间的汇率
        public static decimal GetExchangeRate(Context ctx, long fromcurrId, long tocurrId, long exchangerateType, DateTime billdate)
        {
            // Starts at 1, so converting a currency to itself returns 1 without calling the
            // finance service.
            decimal rate = 1;

            if (fromcurrId != tocurrId)
            {
                // This ServiceFactory is the one from IxbeNo.BD.Contracts, not the Kingdee
                // ServiceFactory used in CreateBillView.
                IFINServiceForCommon finService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(ctx);
                // The rate depends on the rate type and the bill date and is returned exactly as
                // the service gives it.
                rate = finService.GetExchangeBusRate(ctx, fromcurrId, tocurrId, exchangerateType, billdate);
            }

            return rate;
        }
        #endregion

        #region SQL
        /// <summary>
        /// 执行Merge SQL，处理Oracle方言后执行
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sql">SQL</param>
        public static void ExecuteMergeSQL(Context ctx, string sql)
        {
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                sql = string.Format("/*dialect*/\r\n{0};", sql);
            }
            else
            {
                // A plain text replace: "ISNULL(a,0)" becomes "NVL(a,0)". Only the exact
                // upper-case token "ISNULL(" with no space before the bracket is changed.
                sql = sql.Replace("ISNULL(", "NVL(");
                sql = string.Format("/*dialect*/\r\n{0}", sql);
            }
            DBUtils.Execute(ctx, sql);
        }

        public static string CreateSimulateResultTable(Context ctx)
        {
            // Creates a session temp table from the TM_SAL_SIMULATERAWDETAIL template with one row
            // layout per raw-material detail line. The returned name is the real table name that
            // later SQL must use.
            string tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_SIMULATERAWDETAIL",
                @"(FGID VARCHAR(36),
FENTRYID VARCHAR(36),
FROWINDEX INT,
FPRODUCTID INT,
FBOMENTRYID INT,
FMATERIALID INT,
FMATERIALMASTERID INT,
FAUXPROPID INT,
FLEVEL INT,
FUNITID INT,
FERPCLSID VARCHAR(20),
FMATBOMID INT,
FBOMBOMID INT,
FQTY DECIMAL(23,10),
FRAWPRICESOURCE VARCHAR(20),
FRAWPRICE DECIMAL(23,10),
FRAWTAXPRICE DECIMAL(23,10),
FRAWPRICEOLD DECIMAL(23,10),
FRAWAMOUNT DECIMAL(23,10),
FRAWREFAMOUNT DECIMAL(23,10),
FRAWSRCPRICE DECIMAL(23,10),
FRAWSRCTAXPRICE DECIMAL(23,10),
FRAWSRCCURRENCYID INT,
FREFPRICE DECIMAL(23,10),
FREFTAXPRICE DECIMAL(23,10),
FREFPRICEOLD DECIMAL(23,10),
FREFPRICESOURCE VARCHAR(20),
FREFSRCPRICE DECIMAL(23,10),
FREFSRCTAXPRICE DECIMAL(23,10),
FREFSRCCURRENCYID INT,
FSUBEXPENSE DECIMAL(23,10),
FSUBTAXEXPENSE DECIMAL(23,10),
FSUBEXPSOURCE VARCHAR(20),
FSUBREFEXPENSE DECIMAL(23,10),
FSUBREFTAXEXPENSE DECIMAL(23,10),
FSUBREFEXPSOURCE VARCHAR(20),
FSUBSRCEXPENSE DECIMAL(23,10),
FSUBSRCTAXEXPENSE DECIMAL(23,10),
FSUBSRCCURRENCYID INT,
FSUBSRCREFEXPENSE DECIMAL(23,10),
FSUBSRCREFTAXEXPENSE DECIMAL(23,10),
FSUBSRCREFCURRENCYID INT,
FSUBAMOUNT DECIMAL(23,10),
FSUBREFAMOUNT DECIMAL(23,10),
FSTDLABORTIME DECIMAL(23,10),
FSTDWAGE DECIMAL(23,10),
FVFO DECIMAL(23,10),
FPCSPRICE DECIMAL(23,10),
FLABOREXPENSE DECIMAL(23,10),
FMANUFACTUREEXPENSE DECIMAL(23,10),
FPCSAMOUNT DECIMAL(23,10),
FEXPCURRENCYID INT,
FEXPEXCHANGERATE DECIMAL(23,10),
FFIXSCRAPQTY DECIMAL(23,10),
FSCRAPRATE DECIMAL(23,10),
FPARENTENTRYID VARCHAR(36),
FNUMERATORLOT DECIMAL(23,10),
FDENOMINATORLOT DECIMAL(23,10),
FSUPPLYORGID INT,
FISENDLEVEL CHAR(1),
FMATERIALTYPE VARCHAR(20),
FPRICEUNITID INT,
FREFPRICEUNITID INT,
FSUBPRICEUNITID INT,
FSUBREFPRICEUNITID INT,
FFLAG CHAR(1),
FREPLACEGROUP INT,
FISCALC CHAR(1),
FISSKIP CHAR(1),
FMPRICEUNITID INT,
FPRICEUNITQTY DECIMAL(23,10),
FSUBPRICEUNITREFEXPENSE DECIMAL(23,10),
FSUBPRICEUNITEXPENSE DECIMAL(23,10),
FPRICEUNITRAWPRICE DECIMAL(23,10),
FPRICEUNITREFPRICE DECIMAL(23,10),
FRAWPRICE_1 DECIMAL(23,10),
FREFPRICE_1 DECIMAL(23,10),
FSUBEXPENSE_1 DECIMAL(23,10),
FSUBREFEXPENSE_1 DECIMAL(23,10)
)");

            // The index on (FPRODUCTID, FMATERIALID) is added after the table exists and speeds
            // lookups by product and material.
            string sql = string.Format(" CREATE INDEX IDX_TM_SAL_SIMRAWDETAILID ON {0} (FPRODUCTID,FMATERIALID) ", tableName);
            DBUtils.CreateSessionTemplateTableIndex(ctx, sql);
            return tableName;
        }
        public static string CreateSimulateProductTable(Context ctx)
        {
            // Product-level temp table. Several columns mirror SQProdInfo fields, such as FQTY,
            // FPRICE, FTAXPRICE, FQUOTECOST and FCOSTUPRATE.
            string tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_SIMULATEPRODUCT",
                 @"(FGID VARCHAR(36),
FROWINDEX INT,
FPRODUCTID INT,
FAUXPROPID INT,
FBOMID INT,
FUNITID INT,
FISINCLUDETAX CHAR(1),
FPRODUCTMASTERID INT,
FBASEUNITID INT,
FQTY DECIMAL(23,10),
FPRICEUNITID INT,
FPRICEUNITQTY DECIMAL(23,10),
FPRICE DECIMAL(23,10),
FTAXPRICE DECIMAL(23,10),
FRAWCOST DECIMAL(23,10),
FSUBEXPENSE DECIMAL(23,10),
FMANUFACTUREEXPENSE DECIMAL(23,10),
FLABOREXPENSE DECIMAL(23,10),
FPRICEAMOUNT DECIMAL(23,10),
FCUSTOMEXPENSE DECIMAL(23,10),
FQUOTECOST DECIMAL(23,10),
FCOSTUPRATE DECIMAL(23,10),
FTAXRATE DECIMAL(23,10),
FNOCOSTEXPENSE DECIMAL(23,10),
FTHISSUBEXPENSE DECIMAL(23,10),
FTHISSUBTAXEXPENSE DECIMAL(23,10),
FTHISSUBEXPSOURCE VARCHAR(20),
FTHISSUBPRICEUNITID INT,
FTHISSUBCURRENCYID INT,
FTHISSUBAMOUNT DECIMAL(23,10),
FSUPPLYORGID  INT,
FERPCLSID VARCHAR(20)
)");

            // Indexes FPRODUCTID only and returns the generated table name, not the template name.
            string sql = string.Format(" CREATE INDEX IDX_TM_SAL_SIMRAWDETAILID ON {0} (FPRODUCTID) ", tableName);
            DBUtils.CreateSessionTemplateTableIndex(ctx, sql);
            return tableName;
        }
        /// <summary>
        /// 根据单头价格配置的价格来源获取产品信息表或原材料清单表的相应价格来源
        /// </summary>
        /// <param name="priceType"></param>
        /// <param name="priceSource"></param>
        /// <returns></returns>
        public static string GetAssitPriceSource(string priceType, string priceSource)
        {
            // The empty string is the result for any priceType or priceSource not listed below.
            string assitSource = ""; //原材料清单表和产品信息表的核心字段值不一致，单头价格配置的价格来源也不一致
            // priceType is matched case-insensitively and priceSource case-sensitively. For
            // example, ("raw","A") returns the RAW "A" value, while ("RAW","a") returns "". A null
            // priceType throws NullReferenceException.
            switch (priceType.ToUpperInvariant())
            {
                case "RAW":
                    switch (priceSource)
                    {
                        case "A": //  03	采购订单价格
                            assitSource = "5a1e198557fbc5";
                            break;

                        case "E": //  01	标准成本
                            assitSource = "5a1e333c57fc35";
                            break;

                        case "D": //  04	核算成本
                            assitSource = "5a1e19c057fbcb";
                            break;

                        case "C": //  05	当月国内采购均价
                            assitSource = "5a1e19b057fbc9";
                            break;

                        case "B": //  06	当月国外采购均价
                            assitSource = "5a1e199f57fbc7";
                            break;

                        case "Q": //  07	上月采购均价
                            assitSource = "5a1e19ce57fbcd";
                            break;

                        case "Z": //  09	手工录入
                            assitSource = "5a11213157fc33";
                            break;

                        case "F":
                            assitSource = "cd12293457fab3";
                            break;

                        case "G":
                            assitSource = "cd12293457fab4";
                            break;
                    }
                    break;

                // The same letter can map differently per type. "C" under SUB returns the value
                // that "D" gives under RAW, while "Q" and "Z" return the same values in all three
                // types.
                case "SUB":
                    switch (priceSource)
                    {
                        case "Q": //  07	上月采购均价
                            assitSource = "5a1e19ce57fbcd";
                            break;

                        case "C":
                            assitSource = "5a1e19c057fbcb";
                            break;

                        case "B":
                            assitSource = "5a1e4eae57fcb9";
                            break;

                        case "A": //  02	采购其他费用
                            assitSource = "ca11213157ab42";
                            break;

                        case "Z": //  09	手工录入
                            assitSource = "5a11213157fc33";
                            break;
                    }
                    break;

                // SELF accepts only Q, P and Z. Any other letter returns "".
                case "SELF":
                    switch (priceSource)
                    {
                        case "Q": //上月采购均价 07
                            assitSource = "5a1e19ce57fbcd";
                            break;

                        case "P":
                            assitSource = "5a1e1a6657fbe2";
                            break;

                        case "Z": //  09	手工录入
                            assitSource = "5a11213157fc33";
                            break;
                    }
                    break;
            }
            return assitSource;
        }

        public static string CreateCostPriceTempTable(Context ctx)
        {
            // Cost-price temp table with one price per org, material master and auxiliary
            // property. Unlike the two tables above, no index is created for it.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_SPCOSTPRICE",
            @"( FORGID                  int,
                        FMATERIALMASTERID       int,
                        FAUXPROPID              int,                   
                        FCOSTPRICE              decimal(23,10) )");

        }
        /// <summary>
        /// 修约传入的小数，如果将科学计算法的小数仍然以科学计数法返回，传入的小数将会大于16位。
        /// </summary>
        /// <param name="d"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        public static decimal DeCeiling(decimal d, int scalar)
        {
            //修约数
            long bs = GetBs(scalar);

            //乘以修约数
            decimal d1 = Math.Ceiling(d * Convert.ToDecimal(bs));

            //保留小数位
            decimal result = decimal.Round((d1 / Convert.ToDecimal(bs)), scalar);

            // d has been scaled by 10^scalar, rounded up, scaled back and rounded to scalar
            // places. Example: d=1.231, scalar=2 gives 123.1, then 124, then 1.24. Negative values
            // move toward zero: -1.239 gives -123.9, then -123, then -1.23.
            return result;
        }

        /// <summary>
        /// Returns 10^scalar as a long, used as the scale factor by DeCeiling. For example, scalar
        /// 2 gives 100 and scalar 0 gives 1.
        /// </summary>
        public static long GetBs(int scalar)
        {

            // Math.Pow works in double. A negative scalar gives a fraction that Convert.ToInt64
            // turns into 0, which makes DeCeiling divide by zero. A scalar of 19 or more exceeds
            // long and throws OverflowException.
            return Convert.ToInt64(Math.Pow(10, scalar));
        }
        #endregion
    }

    #region 数据结构
    /// <summary>
    /// 物料售价模拟API使用信息基类
    /// </summary>
    public class SQProdInfo
    {
        /// <summary>
        /// These are plain public fields with no validation. Numbers default to 0 and ProdType to
        /// null until a caller fills them in.
        /// </summary>
        public string ProdType; //产品类型--内部

        public long ProductId; //产品ID
        public long AuxPropId; //辅助属性
        public long UnitId; //用量单位--即模拟数量对应的单位
        public long BomId; //BOM

        public decimal Qty; //数量
        public decimal MaterialCost; //材料费
        public decimal SubExpense; //委外加工费
        public decimal ManufactureExpense; //制造费
        public decimal LaborExpense; //加工费
        public decimal CustomExpense; //特殊费
        public decimal PcsAmount; // PCS成本
        public decimal QuoteCost; //报价成本单价
        public decimal Price; //单价(不含税)
        public decimal TaxPrice; //单价(含税)
        public decimal TaxRate; // 税率
        public decimal CostUpRate; //成本上浮比例
        public decimal CustomUnCountCost;		//特殊费-不计入成本
        public long PriceUnitId;		//计价单位
        public long BaseUnitId;		//基本单位

        public decimal BaseUnitQty;	//基本单位数量
        public decimal PriceUnitQty; //计价单位数量

        // 如果是多供应商，保持与模拟结果相同供应商
        public long SupplyOrgId; //供应商核心，针对原材料清单而言

        // 物料映射ID
        public long MaterialMapId;
        /// <summary>
        /// 产品明细数量占总数量的比例
        /// </summary>
        public decimal RateByTotal;
    }
    #endregion
}
