/*
 * Builds a simulated sales quote by running a fixed chain of steps inside one session scope. The
 * steps create three temporary tables, resolve the accounting system, base currency and digit
 * settings, and expand each quoted product's bill of materials through the manufacturing service.
 * They then price materials, components, expenses and self-made parts, sum the amounts onto
 * product rows and create the quote bill. The SimulateParameter instance is the shared state
 * between steps: table names, IDs and digit counts written by early steps are read by later ones.
 * Failures are logged and returned in the result rather than thrown.
 */
namespace IxbeNo.SCM.App.Core
{
    using Kingdee.BOS;
    using Kingdee.BOS.App;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Log;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.BD.Contracts;
    using IxbeNo.BD.Contracts.MFG;
    using IxbeNo.Core.BD;
    using IxbeNo.Core.BD.ServiceArgs;
    using IxbeNo.Core.MFG;
    using IxbeNo.Core.MFG.ENG.BomExpand;
    using IxbeNo.Core.MFG.ENG.ParamOption;
    using IxbeNo.SCM.Contracts;
    using IxbeNo.SCM.Core.SAL;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using ServiceFactory = IxbeNo.BD.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        /// <summary>
        /// The call order carries the data flow: the temp tables must exist before anything writes
        /// to them, InitParamExt must set AmountScalar before SumPriceToProduct reads it, and
        /// ExpandProductBomInfo must fill both tables before any pricing step reads them.
        /// </summary>
        public SimulateResult CreateSimulateQuotePrice(Context ctx, SimulateParameter args)
        {
            // The result is created up front so the catch block always has an object to mark. If
            // CreateSimulateQuoteBill has already returned and DeleteTempTable then throws, the
            // returned bill result is kept but flagged as failed.
            SimulateResult result = new SimulateResult();
            try
            {
                // An exception in any step jumps straight to the catch, so DeleteTempTable runs
                // only when every earlier step has succeeded.
                using (var scope = new SessionScope())
                {
                    // 创建临时表
                    this.CreateTempTable(ctx, args);

                    // 初始化参数
                    this.InitParamExt(ctx, args);

                    // 展开物料清单(引用的是物料清单展开逻辑)
                    this.ExpandProductBomInfo(ctx, args);

                    // 原材料价格获取
                    this.GetRawPriceInfo(ctx, args);

                    // 下级组件价格获取
                    this.GetSubPriceInfo(ctx, args);

                    // 费用获取
                    this.GetNewExpenseInfo(ctx, args.TmpSimulateProductTableName, args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.QuoteOrgId);

                    // 从报价费用获取
                    this.GetCustomExpenseInfo(ctx, args);

                    // 计算报价金额 组件获取完成后计算
                    this.CalcSubItemAmount(ctx, args.TmpSimulateResultTableName);

                    // 自制件的金额获取
                    this.GetSelfMadePriceInfo(ctx, args);

                    // 金额汇总到产品行
                    this.SumPriceToProduct(ctx, args.TmpSimulateProductTableName, args.TmpSimulateResultTableName, args.AmountScalar, false);

                    // 创建报价单
                    result = this.CreateSimulateQuoteBill(ctx, args);

                    // 删除临时表
                    this.DeleteTempTable(ctx, args);
                }
            }
            catch (Exception ex)
            {
                // The exception message is copied into the result, so the caller sees the failure
                // through IsSuccess and Message instead of through an exception.
                Logger.Error("SAL", ex.Message, ex);
                result.IsSuccess = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParamExt(Context ctx, SimulateParameter args)
        {
            // 获取默认账套
            string sqlAcctSystem = "SELECT FACCTSYSTEMID FROM T_ORG_ACCOUNTSYSTEM WHERE FISDEFAULT = '1' ";
            // ExecuteScalar falls back to 0 when no default account system exists, and every later
            // lookup in this method then filters on that 0.
            long acctsystemID = DBUtils.ExecuteScalar<long>(ctx, sqlAcctSystem, 0);
            args.AcctSystemId = acctsystemID;

            // 账套组织ID
            sqlAcctSystem = string.Format("SELECT T1.FMAINORGID FROM T_ORG_ACCTSYSENTRY T1\r\n" +
                "\tJOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID\r\n" +
                "\tWHERE T1.FACCTSYSTEMID = {0} AND ( FMAINORGID = {1}  OR T3.FSUBORGID = {1} )", acctsystemID, args.QuoteOrgId);
            // The quote organization matches either as the main organization of an account-system
            // entry or as a sub-organization in its detail. Only the first column of the first
            // returned row is used.
            long acctOrgId = DBUtils.ExecuteScalar<long>(ctx, sqlAcctSystem, 0);
            args.AcctOrgId = acctOrgId;

            // 账套方案ID 
            sqlAcctSystem = string.Format("SELECT T1.FDEFACCTPOLICY FROM T_ORG_ACCTSYSENTRY T1 WHERE T1.FACCTSYSTEMID = {0} AND T1.FMAINORGID={1} ", acctsystemID, acctOrgId);
            // The policy is looked up for the main organization found above, not for the quote
            // organization itself.
            long policyId = DBUtils.ExecuteScalar<long>(ctx, sqlAcctSystem, 0);
            args.AcctPolicyId = policyId;

            // 获取核算本位币
            sqlAcctSystem = string.Format("SELECT FCURRENCYID \r\n" +
                "FROM T_FA_ACCTPOLICY \r\n" +
                "WHERE FACCTPOLICYID = {0} ", policyId);
            // If any earlier lookup returned 0, this query also finds nothing, and BaseCurrencyId
            // ends up 0.
            long baseCurrencyId = DBUtils.ExecuteScalar<long>(ctx, sqlAcctSystem, 0);
            args.BaseCurrencyId = baseCurrencyId;

            // 获取精度
            sqlAcctSystem = string.Format("SELECT FPRICEDIGITS,FAMOUNTDIGITS FROM T_BD_CURRENCY WHERE FCURRENCYID = {0}", args.QuoteCurrencyId);
            var dataSet = DBUtils.ExecuteDynamicObject(ctx, sqlAcctSystem, null, null, CommandType.Text).FirstOrDefault();
            // When the currency row is missing, PriceScalar and AmountScalar keep whatever values
            // args already held.
            if (!ObjectUtils.IsNullOrEmpty(dataSet))
            {
                args.PriceScalar = Convert.ToInt32(dataSet["FPRICEDIGITS"]);
                args.AmountScalar = Convert.ToInt32(dataSet["FAMOUNTDIGITS"]);
            }
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        private void CreateTempTable(Context ctx, SimulateParameter args)
        {
            // 报价产品表
            var ProductTbl = SQPUtil.CreateSimulateProductTable(ctx);
            // The names are stored on args because every later step, and DeleteTempTable, reaches
            // the tables only through these properties.
            args.TmpSimulateProductTableName = ProductTbl;

            // 报价结果表
            var ResultTbl = SQPUtil.CreateSimulateResultTable(ctx);
            args.TmpSimulateResultTableName = ResultTbl;

            // 成本价格获取表
            var CostTbl = SQPUtil.CreateCostPriceTempTable(ctx);
            args.TmpCostPriceTableName = CostTbl;
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        private void DeleteTempTable(Context ctx, SimulateParameter args)
        {
            // These drops depend on the same args instance that CreateTempTable filled. Passing a
            // different parameter object would leave the tables in place.
            DBUtils.DropSessionTemplateTable(ctx, args.TmpSimulateProductTableName);
            DBUtils.DropSessionTemplateTable(ctx, args.TmpSimulateResultTableName);
            DBUtils.DropSessionTemplateTable(ctx, args.TmpCostPriceTableName);
        }

        #region 产品物料清单展开
        /// <summary>
        ///  构建物料清单展开查询条件 构建了数据源
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected virtual List<DynamicObject> BuildBomExpandSourceData(Context ctx, SimulateParameter args)
        {
            // Builds one source row per ProductInfo entry, added in ProductInfo order.
            // ExpandProductBomInfo later relies on that order to map source rows back to quote
            // lines.
            List<DynamicObject> sourceData = new List<DynamicObject>();
            // The conversion service is fetched once and reused for every product line.
            IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
            foreach (var item in args.ProductInfo)
            {
                long bomId = item.BomId;
                long prodId = item.ProductId;
                long unitId = item.UnitId;
                long baseUnitId = item.BaseUnitId;
                long suppierId = item.SuppleOrgId;
                decimal qty = item.Qty;

                BomForwardSourceDynamicRow expandRowData = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                (expandRowData as BomForwardSourceDynamicRow).MaterialId_Id = prodId;
                (expandRowData as BomForwardSourceDynamicRow).BomId_Id = bomId;

                // 数量转换为基本单位数量
                GetUnitConvertRateArgs unitConvertRateArgs = new GetUnitConvertRateArgs();
                unitConvertRateArgs.MaterialId = item.ProductId;
                unitConvertRateArgs.DestUnitId = baseUnitId;
                unitConvertRateArgs.SourceUnitId = unitId;
                // The rate is looked up per material, from the line's unit to its base unit. With
                // a rate of 12, for example, a Qty of 2 becomes a NeedQty of 24, so the expansion
                // works in base units.
                UnitConvert usedUnitConvert = unitConvertService.GetUnitConvertRate(ctx, unitConvertRateArgs);
                decimal getQty = usedUnitConvert.ConvertQty(qty, "");

                (expandRowData as BomForwardSourceDynamicRow).NeedQty = getQty;
                (expandRowData as BomForwardSourceDynamicRow).UnitId_Id = unitId;
                (expandRowData as BomForwardSourceDynamicRow).BaseUnitId_Id = baseUnitId;
                (expandRowData as BomForwardSourceDynamicRow).SupplyOrgId_Id = suppierId;
                (expandRowData as BomForwardSourceDynamicRow).TimeUnit = 1.ToString();
                // Only the underlying DataEntity is handed to the expansion service, not the typed
                // wrapper.
                sourceData.Add(expandRowData.DataEntity);
            }
            return sourceData;
        }

        /// <summary>
        /// 初始化物料清单展开参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private MemBomExpandOption_ForPSV InitializeBomQueryOption(Context ctx)
        {
            // Virtual and skip rows are neither deleted nor expanded here. Skip rows therefore
            // come back in the result, and ExpandProductBomInfo records them in FISSKIP.
            MemBomExpandOption_ForPSV result = null;
            result = new MemBomExpandOption_ForPSV();
            result.ExpandLevelTo = 0;  // 展开层级
            result.ExpandVirtualMaterial = false; // 展开子项下阶虚拟件     
            result.DeleteVirtualMaterial = false;  // 删除虚拟件行      
            result.DeleteSkipRow = false; // 删除跳层行
            result.ExpandSkipRow = false; // 展开跳项件
            result.IsShowOutSource = false; // 关联委外
            result.BomExpandId = SequentialGuid.NewGuid().ToString(); // 对应一次BOM展开的事务中ID           
            result.ParentCsdYieldRate = true; // 父项考虑成品率
            result.ChildCsdYieldRate = true; // 子项考虑成品率
            result.CsdSubstitution = true; // 考虑物料替代
            result.Option.SetVariableValue("requireDataPermission", true);
            result.IsConvertUnitQty = true; // 数量是否换算为基本单位数量
            return result;
        }

        /// <summary>
        /// 通过调用物料清单展开获取原数据源
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        private DynamicObject ExpandProductBomInfoByMFG(Context ctx, SimulateParameter args)
        {
            // A fresh option object, and with it a fresh expansion ID, is built on each call.
            MemBomExpandOption_ForPSV option = InitializeBomQueryOption(ctx); // 查询条件
            List<DynamicObject> sourceData = BuildBomExpandSourceData(ctx, args); // 数据源
            IMFGServiceForSCM service = ServiceFactory.GetMFGServiceForSCM(ctx);
            // The returned object carries the BomExpandSource and BomExpandResult collections that
            // ExpandProductBomInfo reads.
            return service.ExpandBomForward(ctx, sourceData, option);
        }
        #endregion

        #region 产品物料清单展开

        /// <summary>
        /// 获取结果临时表DataTable
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable dtPrepareDataTable(string tableName)
        {
            // Column names must match the result temp table for BulkInserts to map them. FENTRYID
            // is the primary key, so adding a second row with the same RowId throws a
            // ConstraintException. FISENDLEVEL, FISCALC and FPRICEUNITQTY are not in this
            // DataTable; they are set by the UPDATE statements that follow the insert.
            var dt = new DataTable(tableName);
            var fld1 = new DataColumn { AllowDBNull = false, ColumnName = "FENTRYID", DefaultValue = "", DataType = typeof(string)};
            dt.Columns.Add(fld1);
            dt.PrimaryKey = new DataColumn[] { fld1 };

            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FGID", DefaultValue = "", DataType = typeof(string) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FPRODUCTID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FBOMENTRYID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FMATERIALID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FMATERIALMASTERID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FAUXPROPID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FMATBOMID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FBOMBOMID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FERPCLSID", DefaultValue = "", DataType = typeof(string) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FUNITID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FQTY", DefaultValue = 0M, DataType = typeof(decimal) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FFIXSCRAPQTY", DefaultValue = 0M, DataType = typeof(decimal) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FSCRAPRATE", DefaultValue = 0M, DataType = typeof(decimal) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FLEVEL", DefaultValue = 0, DataType = typeof(int) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FNUMERATORLOT", DefaultValue = 0M, DataType = typeof(decimal) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FDENOMINATORLOT", DefaultValue = 0M, DataType = typeof(decimal) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FMPRICEUNITID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FSUPPLYORGID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FMATERIALTYPE", DefaultValue = "", DataType = typeof(string) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FREPLACEGROUP", DefaultValue = 0, DataType = typeof(int) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FPARENTENTRYID", DefaultValue = "", DataType = typeof(string) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FISSKIP", DefaultValue = "", DataType = typeof(string) });

            return dt;
        }

        /// <summary>
        /// 获取成本价格临时表DataTable
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable PrepareCostPriceDataTable(string tableName)
        {
            // Describes a cost-price row keyed by organization, material master and auxiliary
            // property. Every column rejects nulls and defaults to zero.
            var dt = new DataTable(tableName);
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FORGID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FMATERIALMASTERID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FAUXPROPID", DefaultValue = 0L, DataType = typeof(long) });
            dt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FCOSTPRICE", DefaultValue = 0M, DataType = typeof(decimal) });
            return dt;
        }

        /// <summary>
        /// 展开产品物料清单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        private void ExpandProductBomInfo(Context ctx, SimulateParameter args)
        {
            // 通过调用物料清单展开获取原数据源
            var bomReturnData = this.ExpandProductBomInfoByMFG(ctx, args);
            // The same variable is reused for the product INSERT and, later, the MERGE statement.
            var input = "";

            // 构造产品临时表
            var bomSource = bomReturnData["BomExpandSource"] as DynamicObjectCollection;
            Dictionary<string, int> dictMatchCount = new Dictionary<string, int>();
            foreach (var item in bomSource)
            {
                // The source RowId becomes FGID on the product row. Result rows link back to it
                // through their TopEntryId.
                string fgId = Convert.ToString(item["RowId"]);

                long prodId = Convert.ToInt64(item["MaterialId_Id"]);
                long bomId = Convert.ToInt64(item["BomId_Id"]);
                // The source row is matched back to the caller's product by product and BOM. Tax
                // rate, cost rise rate, quantity and supply organization come from that match and
                // are formatted straight into the SQL. Quoted lines that share the same product
                // and BOM are matched to source rows in their order of occurrence.
                string matchKey = prodId + "_" + bomId;
                int matchCount;
                dictMatchCount.TryGetValue(matchKey, out matchCount);
                dictMatchCount[matchKey] = matchCount + 1;
                // For example, two quote lines with product 100 and BOM 5: the first source row
                // with key 100_5 reads count 0 and takes the first line, the second reads count 1
                // and Skip(1) takes the second.
                var param = args.ProductInfo.Where(p => p.ProductId == prodId && p.BomId == bomId).Skip(matchCount).FirstOrDefault();
                // The row is copied from the BOM header, so unit and auxiliary property come from
                // the BOM while Qty is the quote line's quantity as entered, not the base-unit
                // NeedQty. The inner joins insert nothing when the material has no base or sale
                // record.
                input = string.Format("INSERT INTO {0}(FGID,FPRODUCTID,FAUXPROPID,FBOMID,FUNITID,FTAXRATE,FCOSTUPRATE,FQTY,FPRODUCTMASTERID,FBASEUNITID,FPRICEUNITID,FSUPPLYORGID,FERPCLSID) \r\n" +
                    "SELECT '{1}',{2},T1.FAUXPROPID,T1.FID,T1.FUNITID,{3},{4},{5} ,TM.FMASTERID,TMB.FBASEUNITID,TMS.FSALEPRICEUNITID,{6},TMB.FERPCLSID\r\n" +
                    "FROM T_ENG_BOM T1\r\n" +
                    "JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID\r\n" +
                    "JOIN T_BD_MATERIALBASE TMB ON T1.FMATERIALID = TMB.FMATERIALID\r\n" +
                    "JOIN T_BD_MATERIALSALE TMS ON T1.FMATERIALID = TMS.FMATERIALID \r\n" +
                    "WHERE T1.FID = @BOMID", args.TmpSimulateProductTableName, fgId, param.ProductId, param.TaxRate, param.CostRiseRate, param.Qty,param.SuppleOrgId);
                // Only the BOM ID is bound as a parameter; the other values are already in the SQL
                // text.
                SqlParam[] pars = new SqlParam[]
                {
                    new SqlParam("@BOMID", KDDbType.Int64, param.BomId),
                };
                DBUtils.Execute(ctx, input, pars);
            }

            // The DataTable is named after the result temp table because BulkInserts uses that
            // name as the target.
            DataTable table = this.dtPrepareDataTable(args.TmpSimulateResultTableName);

            // Rows whose ErpClsID is 1 are added here together with all their descendants, so
            // their subtrees can be left out.
            List<string> lstDelayRowIds = new List<string>();    // 物料属性为外购的行ID及其下阶行ID
            // 构造结果临时表
            var bomExpandResult = bomReturnData["BomExpandResult"] as DynamicObjectCollection;

            // The array copy is used only to look up parent rows by RowId.
            DynamicObject[] datas = bomExpandResult.ToArray();
            // This unit-to-digits cache is filled per row by GetUnitScalar and then passed to both
            // UpdateUnitQty calls.
            Dictionary<long, int> dictUnitDigit = new Dictionary<long, int>();

            foreach (var entry in bomExpandResult)
            {
                // 层数大于0的明细
                int bomLevel = Convert.ToInt32(entry["BomLevel"]);
                // Level 0 rows are the top products, which are already in the product table.
                if (bomLevel == 0)
                {
                    continue;
                }

                // 只输出发料物料时跳过发料方式为7的行
                if (args.OnlyIssueMaterial)
                {
                    string sIssueType = Convert.ToString(entry["ISSUETYPE"]);
                    if (sIssueType == "7")
                    {
                        continue;
                    }
                }

                // 按照顶层的属性获取
                string gId = Convert.ToString(entry["TopEntryId"]);
                // Each entry scans bomSource for its top row; FPRODUCTID then holds the top
                // product, not the immediate parent.
                var dyTopRow = bomSource.Where(p => Convert.ToString(p["RowId"]) == gId).FirstOrDefault();
                long topProductId = Convert.ToInt64(dyTopRow["MaterialId_Id"]);

                // 获取物料属性
                string parentEntryId = Convert.ToString(entry["ParentEntryId"]);
                string rowId = Convert.ToString(entry["RowId"]);

                var materialObj = entry["MaterialId"] as DynamicObject;
                var baseInfo = (materialObj["MaterialBase"] as DynamicObjectCollection).FirstOrDefault();
                string erpClsId = Convert.ToString(baseInfo["ErpClsID"]); // 物料属性

                // 是否展开外购件
                if (!args.ExpandWGMaterial)
                {
                    // Trace for A (level 1, class 1) under a product, B under A, and C under B: A
                    // is kept and listed; B's parent A is listed, so B is listed and skipped; C's
                    // parent B is listed, so C is skipped. This only works when a parent row comes
                    // before its children in BomExpandResult.
                    if (erpClsId == "1" && !lstDelayRowIds.Contains(rowId))
                    {
                        lstDelayRowIds.Add(rowId);
                    }

                    // 上级为外购件时检测
                    if (lstDelayRowIds.Contains(parentEntryId))
                    {
                        // A child that is itself class 1 was already added above, so it is just
                        // skipped.
                        if (lstDelayRowIds.Contains(rowId)) // 外购件下阶排除该物料
                        {
                            continue;
                        }
                        else
                        {
                            lstDelayRowIds.Add(rowId);
                            continue;
                        }
                    }
                }

                DataRow dr = table.NewRow();
                dr["FENTRYID"] = rowId;
                dr["FGID"] = gId;
                dr["FPRODUCTID"] = topProductId;
                dr["FBOMENTRYID"] = Convert.ToInt64(entry["BomEntryId"]);
                dr["FMATERIALID"] = Convert.ToInt64(entry["MaterialId_Id"]);
                dr["FMATERIALMASTERID"] = Convert.ToInt64(materialObj[FormConst.MASTER_ID]);
                dr["FAUXPROPID"] = Convert.ToInt64(entry["AuxpropId_Id"]);
                dr["FMATBOMID"] = Convert.ToInt64(entry["BomId_Id"]);
                // Both BOM columns receive the same expansion BomId.
                dr["FBOMBOMID"] = Convert.ToInt64(entry["BomId_Id"]);
                dr["FERPCLSID"] = erpClsId;
                long unitId = Convert.ToInt64(entry["UnitId_Id"]);
                dr["FUNITID"] = unitId;

                // 获取数量
                DataRow drParent = this.GetDataRow(table, parentEntryId);
                if (ObjectUtils.IsNullOrEmpty(drParent))
                {
                    var parentData = datas.Where(p => Convert.ToString(p["RowId"]) == parentEntryId).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(parentData))
                    {
                        decimal qty = Convert.ToDecimal(parentData["NeedQty"]);
                    }
                }
                else
                {
                    decimal qty = Convert.ToDecimal(drParent["FQTY"]);
                }

                // 获取单位精度位数
                GetUnitScalar(ctx, unitId, dictUnitDigit);

                // FQTY is the expansion's own quantity for the row. Scrap and the
                // numerator/denominator lot values are stored beside it, not folded into it.
                dr["FQTY"] = Convert.ToDecimal(entry["Qty"]);
                dr["FFIXSCRAPQTY"] = Convert.ToDecimal(entry["FixScrapQty"]);
                dr["FSCRAPRATE"] = Convert.ToDecimal(entry["ScrapRate"]);
                dr["FLEVEL"] = bomLevel;
                dr["FNUMERATORLOT"] = Convert.ToDecimal(entry["Numerator"]);
                dr["FDENOMINATORLOT"] = Convert.ToDecimal(entry["Denominator"]);
                dr["FMPRICEUNITID"] = 0;
                dr["FSUPPLYORGID"] = Convert.ToInt64(entry["SupplyOrgId_Id"]);
                dr["FMATERIALTYPE"] = Convert.ToString(entry["MaterialType"]);
                dr["FREPLACEGROUP"] = Convert.ToInt32(entry["ReplaceGroup"]);
                dr["FPARENTENTRYID"] = parentEntryId;
                string isSkipper = Convert.ToString(entry["ISSkip"]);
                // True, true and 1 all become "1"; anything else, including an empty value,
                // becomes "0".
                dr["FISSKIP"] = isSkipper.EqualsIgnoreCase("true") || isSkipper.EqualsIgnoreCase("1") ? "1" : "0";
                table.Rows.Add(dr);
            }

            // All kept rows go to the database in a single bulk insert after the loop.
            DBUtils.BulkInserts(ctx, table);
            
            // 更新物料属性及价格单位
            input = string.Format("MERGE INTO {0} LT USING (\r\n" +
                "    SELECT T1.FENTRYID,T1.FMATERIALID,TMB.FERPCLSID,TMS.FSALEPRICEUNITID\r\n" +
                "    FROM {0} T1\r\n" +
                "    JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID \r\n" +
                "    JOIN T_BD_MATERIALBASE TMB ON T1.FMATERIALID = TMB.FMATERIALID \r\n" +
                "    JOIN T_BD_MATERIALSALE TMS ON T1.FMATERIALID = TMS.FMATERIALID   ) TT ON (LT.FENTRYID = TT.FENTRYID)\r\n" +
                "WHEN MATCHED THEN UPDATE SET LT.FERPCLSID = TT.FERPCLSID, LT.FMPRICEUNITID=TT.FSALEPRICEUNITID",args.TmpSimulateResultTableName);

            DBUtils.Execute(ctx, input);

            // 标记末级物料
            var sql = string.Format("UPDATE {0} SET FISENDLEVEL = '1' WHERE FENTRYID NOT IN (SELECT ISNULL(FPARENTENTRYID,' ') AS FENTRYID FROM {0}) ", args.TmpSimulateResultTableName);
            // A row is end level when no row names it as a parent. ISNULL turns a null parent into
            // a space so the NOT IN list holds no NULL, which would make the test unknown for
            // every row. With A parent of B, only B is flagged.
            DBUtils.Execute(ctx, sql);

            // 物料类型为1的行需要计算
            sql = string.Format("UPDATE {0} SET FISCALC = '1' WHERE FMATERIALTYPE = '1' ", args.TmpSimulateResultTableName);
            DBUtils.Execute(ctx, sql);

            // 更新价格单位数量
            var sqlUpdateUnit = string.Format("UPDATE {0}  SET FPRICEUNITQTY = FQTY WHERE FMPRICEUNITID = FUNITID ", args.TmpSimulateResultTableName);
            // Rows whose price unit equals their unit copy FQTY directly. The other rows get
            // converted values from UpdateUnitQty, matched by material master and FENTRYID.
            DBUtils.Execute(ctx, sqlUpdateUnit);
            UpdateUnitQty(ctx, "FUNITID", "FMPRICEUNITID", "FQTY", "FPRICEUNITQTY", args.TmpSimulateResultTableName, "FMATERIALMASTERID", "FENTRYID", dictUnitDigit);

            // 更新产品行价格单位数量
            sqlUpdateUnit = string.Format("UPDATE {0}  SET FPRICEUNITQTY = FQTY WHERE FPRICEUNITID = FUNITID ", args.TmpSimulateProductTableName);
            DBUtils.Execute(ctx, sqlUpdateUnit);
            // Product rows use the same approach, keyed by FPRODUCTMASTERID and FGID instead.
            UpdateUnitQty(ctx, "FUNITID", "FPRICEUNITID", "FQTY", "FPRICEUNITQTY", args.TmpSimulateProductTableName, "FPRODUCTMASTERID", "FGID", dictUnitDigit);
        }

        /// <summary>
        /// Scans the rows in order and returns the first whose FENTRYID equals entryId, ignoring
        /// case, or null when none does. Because it is called per entry, the cost grows with the
        /// rows already added.
        /// </summary>
        private DataRow GetDataRow(DataTable dt, string entryId)
        {
            foreach (DataRow dr in dt.Rows)
            {
                string fentryId = Convert.ToString(dr["FENTRYID"]);
                if (fentryId.EqualsIgnoreCase(entryId))
                {
                    return dr;
                }
            }
            return null;
        }

        #endregion
    }
}
