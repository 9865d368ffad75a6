/*
 * Builds the SQL that reads expected outgoing or incoming stock quantities for one kind of bill. A
 * subclass supplies the bill's rows through PrepareExpectQtyQuerySql. GetQueryExpectQtySql wraps
 * those rows as TBM and joins up to six write-back fields from the tables named in the matching
 * bill setting. It then appends filters on document status, bill type, warehouse flags,
 * organisation and stock status. ExpectType and BillName come from the constructor, and
 * ExpectSystemParameter must be set before the query is built, because CurrentExpectQtyBillSetting
 * looks the setting up from it on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.ExpectQty
{
    public abstract class AbstractExpectQtyPlugIn
    {
        #region 属性

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 预计出入库存参数
        /// </summary>
        public ExpectQtySystemParameter ExpectSystemParameter { get; set; }

        /// <summary>
        /// 当前的预计出入库存参数
        /// </summary>
        public ExpectQtySystemParameter.ExpectQtyBillSetting CurrentExpectQtyBillSetting
        {
            get
            {
                // Searches the outgoing settings before the incoming ones and returns the first
                // whose ExpectType and Bill match, ignoring case; when nothing matches it returns
                // null.
                return ExpectSystemParameter.ExpectOutQtyBillSettings.Concat(ExpectSystemParameter.ExpectInQtyBillSettings).FirstOrDefault(billSetting => billSetting.ExpectType.EqualsIgnoreCase(ExpectType)
                                                                                                                                                          && billSetting.Bill.EqualsIgnoreCase(BillName));
            }
        }

        /// <summary>
        /// 预计供需类型 ，数据库中维护的值，预计供需类型，目前，1=预计需求（出库），2=预计供应（入库），3=预计出库（收料通知、采购入库），4=预计入库（发货通知、销售出库）
        /// </summary>
        public string ExpectType { get; set; }

        /// <summary>
        /// 当前预计库存单据使用的单据名称
        /// </summary>
        public string BillName { get; set; }
        #endregion
        public QueryBaseArgs QueryBaseFilterArgs { get; set; }
        #region 抽象方法

        /// <summary>
        /// 根据预计出入库存类型、指定的单据名称、用户设置等，组织获取每个单据的子单据的SQL，各个子单据的出库数量，或入库数量业务字段( FWriteBackField1或FWriteBackField2），只处理出库或入库相关字段，资金、库存锁定相关字段，在查询基类中处理
        /// </summary>
        /// <returns>返回各个单据的子单据的SQL</returns>
        protected abstract string PrepareExpectQtyQuerySql();

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="expectType">出入库存类型</param>
        /// <param name="billname">单据名称</param>
        protected AbstractExpectQtyPlugIn(string expectType, string billname)
        {
            ExpectType = expectType;
            BillName = billname;
        }

        #region


        /// <summary>
        /// 获取预计出入库存的SQL
        /// </summary>
        /// <returns></returns>
        public string GetQueryExpectQtySql()
        {
            //1、获取子单SQL
            string subBillSql = PrepareExpectQtyQuerySql();

            //2、处理业务字段
            List<string> queryFields = new List<string>();
            List<string> joinSqls = new List<string>();
            Dictionary<string, string> defaultSuffixes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Each call adds exactly one column, either a joined field or a constant 0, so the
            // result always carries FWriteBackField1 to FWriteBackField6 whatever is configured.
            Action<ExpectQtySystemParameter.DbFieldTableSuffixPKey, string> processBizField = (dbFieldTablSuffixPkey, fieldAlias) =>
            {
                if (!dbFieldTablSuffixPkey.IsEmpty())
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dbFieldTablSuffixPkey.Suffix))
                    {
                        // A setting without a suffix gets the alias T9, and each further table without
                        // one gets T91, T92 and so on, so no two such joins share an alias.
                        string defaultKey = $"{dbFieldTablSuffixPkey.Table}|{dbFieldTablSuffixPkey.Pkey}";
                        string defaultSuffix;
                        if (!defaultSuffixes.TryGetValue(defaultKey, out defaultSuffix))
                        {
                            defaultSuffix = defaultSuffixes.Count == 0 ? "T9" : "T9" + defaultSuffixes.Count;
                            defaultSuffixes[defaultKey] = defaultSuffix;
                        }
                        dbFieldTablSuffixPkey.Suffix = defaultSuffix;  //置默认值
                    }
                    // Every join links the field's table to the bill row through TBM.FENTRYID.
                    joinSqls.Add($"INNER JOIN {dbFieldTablSuffixPkey.Table} AS {dbFieldTablSuffixPkey.Suffix} ON {dbFieldTablSuffixPkey.Suffix}.{dbFieldTablSuffixPkey.Pkey}= TBM.FENTRYID");
                    queryFields.Add($"{dbFieldTablSuffixPkey.Suffix}.{dbFieldTablSuffixPkey.DbField} AS {fieldAlias}");
                }
                else
                {
                    queryFields.Add($"0 AS {fieldAlias}");
                }
            };
            // These reads have no null guard, so when no setting matches ExpectType and BillName
            // the method throws NullReferenceException here.
            processBizField(CurrentExpectQtyBillSetting.WriteBackField1, "FWriteBackField1");
            processBizField(CurrentExpectQtyBillSetting.WriteBackField2, "FWriteBackField2");
            processBizField(CurrentExpectQtyBillSetting.WriteBackField3, "FWriteBackField3");
            processBizField(CurrentExpectQtyBillSetting.WriteBackField4, "FWriteBackField4");
            processBizField(CurrentExpectQtyBillSetting.WriteBackField5, "FWriteBackField5");
            processBizField(CurrentExpectQtyBillSetting.WriteBackField6, "FWriteBackField6");

            //3、拼接查询
            var queryFieldsSql =
                queryFields.Any() ? $",{string.Join(",", queryFields)}" : "";
            StringBuilder sb=new StringBuilder();
            sb.AppendFormat(
            @"
SELECT TBM.* {0} FROM 
(
{1}
) 
AS TBM ", queryFieldsSql, subBillSql);
            // Two fields from the same table and key share one alias and so produce identical join
            // strings; Distinct keeps one of them so the alias is not declared twice.
            foreach (var sql in joinSqls.Distinct())
            {
                 sb.AppendLine(sql);
            }
            var statusFilter = GetStatusFilterByParamter();
            // For stock bills, audited documents (status C) are left out.
            var isStockFilter = CurrentExpectQtyBillSetting?.IsStockBill == true ?
                            "AND FDOCUMENTSTATUS<>'C'" : "";
            var billTypeFilter = "";
            if (CurrentExpectQtyBillSetting.BillTypeIds.Any())
            {
                // Single quotes inside an id are doubled and a null id becomes empty, so the ids a
                // and b give AND TBM.FBILLTYPEID IN ('a','b').
                billTypeFilter = string.Format("AND TBM.FBILLTYPEID IN ('{0}')", string.Join("','", CurrentExpectQtyBillSetting.BillTypeIds.Select(id => (id ?? string.Empty).Replace("'", "''"))));
            }
            var checkParamCusStock = "";
            if (ExpectSystemParameter.MinusCustomerStock)
            {
                // With MinusCustomerStock set, this keeps rows whose warehouse in the stock
                // organisation has a property other than '4', or whose FSTOCKID is 0.
                checkParamCusStock = "AND EXISTS (SELECT 1 FROM T_BD_STOCK TBS WHERE TBS.FSTOCKID = TBM.FSTOCKID AND TBS.FUSEORGID = TBM.FSTOCKORGID AND TBS.FSTOCKPROPERTY <> '4' OR TBM.FSTOCKID = 0 ) ";
            }
            // This condition is always appended: rows in a warehouse flagged FNOTEXPQTY='1' are
            // dropped, while rows with FSTOCKID 0 stay.
            checkParamCusStock+=" AND (NOT EXISTS(SELECT 1 FROM T_BD_STOCK TBS WHERE TBS.FSTOCKID=TBM.FSTOCKID AND TBS.FNOTEXPQTY='1') OR TBM.FSTOCKID=0 OR TBM.FSTOCKID=NULL)";
            var orgFilter = "";
            if (CurrentExpectQtyBillSetting.OrgIds.Any())
            {
                // Org ids are inserted as text without quotes, so the ids 1 and 2 give AND
                // TBM.FSTOCKORGID IN (1,2).
                orgFilter = $" AND TBM.FSTOCKORGID IN ({string.Join(",", CurrentExpectQtyBillSetting.OrgIds)})";
            }
            var checkStockStatus = " AND (EXISTS (SELECT 1 FROM T_BD_STOCKSTATUS  TBSS WHERE FNOTSALE='0' AND TBSS.FSTOCKSTATUSID=TBM.FSTOCKSTATUSID) OR TBM.FSTOCKSTATUSID=0 OR  TBM.FSTOCKSTATUSID=NULL) ";
            // Receive bills (PUR_ReceiveBill) skip the stock status check, so their rows count
            // whatever stock status they carry.
            if (StringUtils.EqualsIgnoreCase(BillName, "PUR_ReceiveBill"))
            {
                    checkStockStatus = string.Empty;
            }

            // The status filter always yields a condition, at least 1 = 1, so the later fragments
            // attach to it validly; each of them is either empty or starts with AND.
            sb.AppendFormat(" WHERE {0} {1} {2} {3} {4} {5} ", statusFilter, isStockFilter, billTypeFilter, checkParamCusStock, orgFilter, checkStockStatus);
            
            return sb.ToString();
        }

       
        private string GetStatusFilterByParamter()
        {
            var result = "1 = 1";
            // Without a matching setting the status defaults to SAVE; an unknown status falls
            // through to 1 = 1, which filters nothing.
            var billStatus = CurrentExpectQtyBillSetting != null ? CurrentExpectQtyBillSetting.BillStatus : "SAVE";
            switch (billStatus.ToUpperInvariant())
            {
                // SAVE keeps every document except status Z, SUBMIT keeps B and C, and AUDIT keeps
                // only C.
                case "SAVE":
                    result = "(FDOCUMENTSTATUS <>'Z')";

                    break;
                case "SUBMIT":
                    result = "(FDOCUMENTSTATUS ='B' OR FDOCUMENTSTATUS ='C')";
                    break;
                case "AUDIT":
                    result = "FDOCUMENTSTATUS='C'";
                    break;
            }
            return result;
        }

        private string GetBillTypeFilter()
        {
            var billTypeFilter = "1 = 1";
            if (CurrentExpectQtyBillSetting.BillTypeIds.Any())
            {
                billTypeFilter = $"AND EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@BILLTYPES, ',', 3)) D WHERE D.FID = TBM.FBILLTYPE)";
            }
            return billTypeFilter;
        }
        #endregion
    }
}
