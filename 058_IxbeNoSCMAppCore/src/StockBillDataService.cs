/*
 * Collects signed stock quantities from each configured stock-updating bill type into a temporary
 * detail table, sums them per stock dimension into a second temporary gather table, and then
 * merges inventory balance rows into that gather table as the starting stock. BuildStockBillData
 * must run before any gather step, because BuildTempTableName inside it creates both tables and
 * stores the gather table name in m_GetherTableName, which every gather and MERGE builder reads.
 * Context, organization ids and organization periods come from InitData, through a constructor or
 * the context overload of GetStockData. The class also lists and edits the tree of in/out stock
 * bill nodes.
 */
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Utils;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 存货单据数据服务
    /// </summary>
    public class StockBillDataService : IStockBillDataService
    {
        /// <summary>
        /// 存货单据数据服务
        /// </summary>
        public StockBillDataService()
        {
        }

        #region 字段及属性

        /// <summary>
        /// 临时汇总表名
        /// </summary>
        private string m_GetherTableName = string.Empty;

        /// <summary>
        /// 获得临时汇总表名
        /// </summary>
        private string GetherTableName
        {
            // Returns the name set by the latest BuildTempTableName call. Before any such call the
            // field still holds its initial value and names no table, so InsertGatherTable,
            // GetInvBalData and the other gather builders need BuildStockBillData to have run
            // first.
            get
            {
                return m_GetherTableName;
            }
        }

        /// <summary>
        /// 库存组织当前关闭日期字典
        /// </summary>
        private Dictionary<long, DateTime> m_StkOrgCloseDate;

        /// <summary>
        /// 库存组织当前关闭日期字典
        /// </summary>
        public Dictionary<long, DateTime> StkOrgCloseDate
        {
            get
            {
                // Loaded once, on first read, from CommonService.GetStkCloseDate for m_OrgIds as
                // they stand at that moment. Later InitData calls that add organizations do not
                // refresh it. The four-argument constructor can preset it, and a null preset
                // leaves this lazy load in place.
                if (m_StkOrgCloseDate == null)
                {
                    m_StkOrgCloseDate = CommonService.GetStkCloseDate(m_Context, m_OrgIds);
                }

                return m_StkOrgCloseDate;
            }
        }

        /// <summary>
        /// 库存组织启用日期字典
        /// </summary>
        private Dictionary<long, DateTime> m_StkOrgStartDate;

        /// <summary>
        /// 库存组织启用日期字典
        /// </summary>
        public Dictionary<long, DateTime> StkOrgStartDate
        {
            get
            {
                // Built once, on first read, from StartStockService.GetBatchStockDate for the
                // current m_OrgIds, and kept for the life of the instance unless the four-argument
                // constructor supplied it.
                if (m_StkOrgStartDate == null)
                {
                    StartStockService startStockSrv = new StartStockService();
                    var dic = startStockSrv.GetBatchStockDate(m_Context, m_OrgIds);
                    m_StkOrgStartDate = new Dictionary<long, DateTime>();
                    foreach (var item in dic)
                    {
                        // Entries with a null value are skipped, so such an organization has no
                        // start date here and gets no start-date balance in BuildGatherData or
                        // BuildGatherDataInUseOrg.
                        if (item.Value != null)
                        {
                            // Keys are converted with Convert.ToInt64 and values are parsed back
                            // from their string form with DateTime.Parse, which reads the text
                            // with the current culture.
                            m_StkOrgStartDate.Add(Convert.ToInt64(item.Key), DateTime.Parse(item.Value.ToString()));
                        }
                    }
                }

                return m_StkOrgStartDate;
            }
        }
        #endregion

        #region 数据汇总

        /// <summary>
        /// Context for every database call in the summary methods. It stays null after the
        /// parameterless constructor until InitData runs, so that instance is usable only through
        /// the GetStockData overload that takes a context.
        /// </summary>
        private Context m_Context;
        /// <summary>
        /// Distinct organization ids taken from every OrgDate passed to InitData. The gather steps
        /// use it to pick which entries of the close-date and start-date dictionaries take part,
        /// because those dictionaries can hold other organizations.
        /// </summary>
        private List<long> m_OrgIds = new List<long>();
        /// <summary>
        /// Organization periods (organization, begin date, end date and an optional stock id list)
        /// that GetOrgDateGroup turns into the per-group filters of the bill INSERT statements.
        /// </summary>
        private List<OrgDate> m_StockOrgDates;

        /// <summary>
        /// 存货单据数据服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgDates">库存组织期间</param>
        public StockBillDataService(Context ctx, List<OrgDate> stockOrgDates)
        {
            InitData(ctx, stockOrgDates);
        }

        /// <summary>
        /// 存货单据数据服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgDates">库存组织期间</param>
        /// <param name="stkOrgCloseDate">库存组织当前关闭日期</param>
        /// <param name="stkOrgStartDate">库存组织启用日期</param>
        public StockBillDataService(Context ctx, List<OrgDate> stockOrgDates,
            Dictionary<long, DateTime> stkOrgCloseDate, Dictionary<long, DateTime> stkOrgStartDate)
        {
            // Both dictionaries are assigned after InitData, so non-null values skip the lazy
            // lookups in StkOrgCloseDate and StkOrgStartDate; null values leave the lazy lookups
            // active.
            InitData(ctx, stockOrgDates);
            this.m_StkOrgCloseDate = stkOrgCloseDate;
            this.m_StkOrgStartDate = stkOrgStartDate;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgDates">库存组织期间</param>
        private void InitData(Context ctx, List<OrgDate> stockOrgDates)
        {
            // Replaces the context and the period list but only adds to m_OrgIds, which is never
            // cleared, so ids from an earlier call stay in the list; the cached date dictionaries
            // are also kept.
            m_Context = ctx;
            m_StockOrgDates = stockOrgDates;

            // A null stockOrgDates throws as soon as the loop starts; repeated organization ids
            // are added once.
            foreach (var item in stockOrgDates)
            {
                if (!m_OrgIds.Contains(item.OrgId))
                {
                    m_OrgIds.Add(item.OrgId);
                }
            }
        }

        /// <summary>
        /// 汇总
        /// </summary>
        /// <param name="para">配置</param>
        /// <param name="recordDetail">记录详细记录</param>
        /// <param name="includeNoFlagData">是否汇总未更新标记的数据。默认为FALSE</param>
        /// <returns>返回汇总数据存储表名</returns>
        public string GetStockData(GetStockDataParameter para = null, bool recordDetail = false, bool includeNoFlagData = false)
        {
            // Order of work: fill the detail table, optionally copy it with signed quantities into
            // T_STK_STKBALOCCUR, aggregate it and merge balances into the gather table, then drop
            // the detail table in the finally block whether or not a step failed. The gather table
            // is returned and is not dropped here.
            string tempTableName = string.Empty;

            try
            {
                List<string> excludeFormIds = new List<string>();
                // Passing exactly this one id makes BuildStockBillData also exclude the form ids
                // it receives as listOpen from CommonService.GetUseAndBlankStockFormIds.
                excludeFormIds.Add("STK_InvInit");

                //建临时筛选表，并写入数据
                tempTableName = BuildStockBillData(excludeFormIds, para == null ? "" : para.BillDataCommonFilter);

                // T_STK_STKBALOCCUR is truncated first, so after the call it holds only the bill
                // rows of the latest call that set recordDetail.
                if (recordDetail)
                {
                    DBUtils.Execute(m_Context, "TRUNCATE TABLE T_STK_STKBALOCCUR ");

                    // Quantities are multiplied by FQTYADDOPTION, so a 5-unit row with direction
                    // -1 is stored as -5. STK_InvInit rows are left out. The INSERT and SELECT
                    // column lists are matched by position and must be changed together.
                    string insertSql =
                    string.Format(
@"INSERT /*+ APPEND */ INTO T_STK_STKBALOCCUR (FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,
FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FBASEQTY,
FBASEUNITID,FSECQTY,FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,
FOWNERTYPEID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBILLID,FBILLNO,FBILLDATE,FBILLSTATUS,FBILLCANCELSTATUS)
SELECT FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,
FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,TO_DECIMAL(FBASEQTY * FQTYADDOPTION, 23, 10),
FBASEUNITID,TO_DECIMAL(FSECQTY * FQTYADDOPTION, 23, 10),FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,
FOWNERTYPEID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBILLID,FBILLNO,FBILLDATE,FBILLSTATUS,FBILLCANCELSTATUS
FROM {0} WHERE FFORMID <> 'STK_InvInit' ", tempTableName);

                    DBUtils.Execute(m_Context, insertSql);
                }

                // Reads the gather table created during BuildStockBillData above;
                // includeNoFlagData decides whether rows whose FUPSTOCKFLAG is not '1' are summed
                // as well.
                BuildGatherData(tempTableName, para, includeNoFlagData);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                //删除临时数据
                CommonService.DropTmpTable(m_Context, tempTableName);
            }

            // Only the detail table is dropped in finally; the gather table named here survives
            // for the caller.
            return m_GetherTableName;
        }

        /// <summary>
        /// 汇总
        /// </summary>
        /// <param name="para">配置</param>
        /// <param name="recordDetail">记录详细记录</param>
        /// <returns>返回汇总数据存储表名</returns>
        public string GetStockDataInUseOrg(GetStockDataParameter para = null, bool recordDetail = false)
        {
            // Same steps as GetStockData, except that the gather table is filled by
            // BuildGatherDataInUseOrg. That path keeps the ids as read from the bills, matches
            // balances through use-organization joins, and always requires FUPSTOCKFLAG '1'.
            string tempTableName = string.Empty;

            try
            {
                List<string> excludeFormIds = new List<string>();
                excludeFormIds.Add("STK_InvInit");

                //建临时筛选表，并写入数据
                tempTableName = BuildStockBillData(excludeFormIds, para == null ? "" : para.BillDataCommonFilter);

                if (recordDetail)
                {
                    DBUtils.Execute(m_Context, "TRUNCATE TABLE T_STK_STKBALOCCUR ");

                    string insertSql =
                        string.Format(
    @"INSERT /*+ APPEND */ INTO T_STK_STKBALOCCUR (FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,
FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FBASEQTY,
FBASEUNITID,FSECQTY,FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,
FOWNERTYPEID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBILLID,FBILLNO,FBILLDATE,FBILLSTATUS,FBILLCANCELSTATUS)
SELECT FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,
FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,TO_DECIMAL(FBASEQTY * FQTYADDOPTION, 23, 10),
FBASEUNITID,TO_DECIMAL(FSECQTY * FQTYADDOPTION, 23, 10),FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,
FOWNERTYPEID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBILLID,FBILLNO,FBILLDATE,FBILLSTATUS,FBILLCANCELSTATUS
FROM {0} WHERE FFORMID <> 'STK_InvInit' ", tempTableName);

                    DBUtils.Execute(m_Context, insertSql);
                }

                BuildGatherDataInUseOrg(tempTableName, para);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                //删除临时数据
                CommonService.DropTmpTable(m_Context, tempTableName);
            }

            return m_GetherTableName;
        }

        /// <summary>
        /// 获取库存单据数据
        /// </summary>
        /// <returns>返回临时数据存储表名，出错时返回空串</returns>
        public string GetStockBillData()
        {
            // Returns the filled detail table itself instead of aggregating it. After
            // BuildStockBillData the production and expiry dates of lot-bound materials are
            // cleared through UpdateGatherTable, and the table is not dropped here. The gather
            // table that BuildStockBillData also creates stays empty on this path.
            string tempTableName = string.Empty;

            try
            {
                List<string> excludeFormIds = new List<string>();
                excludeFormIds.Add("STK_InvInit");
                tempTableName = BuildStockBillData(excludeFormIds, "");
                DBUtils.Execute(m_Context, UpdateGatherTable(tempTableName));
                return tempTableName;
            }
            catch (Exception)
            {
                // Any exception from building or updating the table is swallowed here and an empty
                // name is returned, so callers must check the result before using it as a table
                // name.
                return "";
            }
        }

        /// <summary>
        /// 汇总
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgDates">库存组织期间</param>
        /// <param name="includeNoFlagData">是否汇总未更新标记的数据。默认为FALSE</param>
        /// <returns>返回汇总数据存储表名</returns>
        public string GetStockData(Context ctx, List<OrgDate> stockOrgDates, bool includeNoFlagData = false)
        {
            // Re-initializes context and periods, then runs the full GetStockData with no
            // parameter object and no detail record.
            InitData(ctx, stockOrgDates);
            return GetStockData(null, false, includeNoFlagData);
        }

        #endregion

        /// <summary>
        /// 获得库存单据验证数据SQL
        /// </summary>
        /// <param name="excludeFormIds">排除单据标识集合，如盘存单、库存初始化、直接调拨单等不需要验证的单据；默认为空，取单据更新配置</param>
        /// <param name="commonFilter">公共筛选条件，默认为空，取配置库存单据数据公共筛选</param>
        /// <returns>返回临时数据存储表名</returns>
        public string BuildStockBillData(List<string> excludeFormIds = null, string commonFilter = "")
        {
            //建数据取数前更新临时表
            #region 建数据取数前更新临时表
            List<SqlObject> list = new List<SqlObject>();
            // Creates both temporary tables, runs one INSERT ... SELECT per stock-update setting
            // and organization group in batches, fills NULL dimension columns with blanks or 0,
            // and on databases other than SQL Server gathers table statistics. The detail table
            // name is returned; the gather table is left empty for the gather step.
            List<SqlObject> bath = new List<SqlObject>();
            // BuildTempTableName also creates the gather table and overwrites m_GetherTableName as
            // a side effect, so this call must come before any gather step.
            string tempTableName = BuildTempTableName();
            #endregion

            //库存单据配置更新单据配置————单据
            List<string> listAll;
            List<string> listOpen;

            // With a null list, the listOpen form ids become the exclusion list; with exactly one
            // entry equal to STK_InvInit, listOpen is merged in with Union; any other list is used
            // as given and listOpen is not read.
            if (excludeFormIds == null
                || (excludeFormIds.Count == 1 && excludeFormIds[0] == "STK_InvInit") // 代表是盘点，排除不启用库存的单据类型
                )
            {
                listAll = new List<string>();						//是否启用库存核算的单据类型
                listOpen = new List<string>();						//已启用库存核算的单据类型
                CommonService.GetUseAndBlankStockFormIds(m_Context, ref listAll, ref listOpen);

                if (excludeFormIds == null)
                {
                    excludeFormIds = listOpen;
                }
                else   // 说明是盘点，需要排除所有不启用库存核算的单据类型
                {
                    excludeFormIds = excludeFormIds.Union(listOpen).ToList();
                }
            }

            // Computed once per call and shared by every setting, so each setting yields one
            // INSERT for each usable organization-date group.
            Dictionary<string, List<OrgDate>> orgGroup = GetOrgDateGroup();

            // Only Audit or Save settings of forms not excluded remain, and settings of one form
            // with identical field layouts are merged into one.
            List<UpdateStockSetting> listSetting = ReadAndMargeSetting(excludeFormIds);      //单据集合列
            IEnumerable<string> idList = listSetting.Select(p => p.FormId);
            // Settings whose form metadata could not be loaded are missing from this dictionary
            // and are skipped in the loop below.
            Dictionary<string, FormMetadata> dctFormMeta = LoadFormMetaDataList(idList);
            FormMetadata formMeta = null;
            foreach (UpdateStockSetting setting in listSetting)
            {
                // TryGetValue resets formMeta to null on a miss, so metadata from an earlier
                // iteration is never reused for another form.
                dctFormMeta.TryGetValue(setting.FormId, out formMeta);
                if (formMeta != null)
                {
                    list = BuildStockBillDataSql(formMeta.BusinessInfo, setting, tempTableName, commonFilter, orgGroup);
                    bath.AddRange(list);

                    // Statements are flushed once more than 20 are queued, each batch run with a
                    // time value of 600. Example: 7 settings with 3 groups each queue 21
                    // statements, and the run happens after the seventh setting.
                    if (bath.Count > 20)
                    {
                        DBUtils.ExecuteBatchWithTime(m_Context, bath, 600);  //批量执行SQL
                        bath.Clear();
                    }
                }
            }
            // Runs the statements left below the flush threshold.
            if (bath.Count > 0)
            {
                DBUtils.ExecuteBatchWithTime(m_Context, bath, 600);  //批量执行SQL
                bath.Clear();
            }

            #region 更新空值
            // NULL dimension columns are normalized because the later GROUP BY treats them as
            // their own group and the equality tests in the MERGE statements never match NULL
            // against NULL.
            List<SqlParam> blankValuePara = new List<SqlParam>();

            //FMTONO FPROJECTNO
            string updateBlank = (m_Context.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " "); //kd_blank or ' '
            string blankValue = string.Format(
                    @" update {0} set {1} = '{2}' WHERE {1} IS NULL ", tempTableName, "FMTONO", updateBlank);
            bath.Add(new SqlObject(blankValue, blankValuePara));

            blankValue = string.Format(
                @" update {0} set {1} = '{2}' WHERE {1} IS NULL ", tempTableName, "FPROJECTNO", updateBlank);
            bath.Add(new SqlObject(blankValue, blankValuePara));

            // Id columns use 0 as their empty value; the same shared empty parameter list serves
            // all ten updates because none of them takes parameters.
            blankValue = string.Format(
                @" update {0} set {1} = 0 WHERE {1} IS NULL", tempTableName, "FBOMID");
            bath.Add(new SqlObject(blankValue, blankValuePara));

            blankValue = string.Format(
                @" update {0} set {1} = 0 WHERE {1} IS NULL", tempTableName, "FLOT");
            bath.Add(new SqlObject(blankValue, blankValuePara));

            blankValue = string.Format(
                @" update {0} set {1} = 0 WHERE {1} IS NULL", tempTableName, "FSTOCKLOCID");
            bath.Add(new SqlObject(blankValue, blankValuePara));

            blankValue = string.Format(
                @" update {0} set {1} = 0 WHERE {1} IS NULL", tempTableName, "FSTOCKID");
            bath.Add(new SqlObject(blankValue, blankValuePara));

            blankValue = string.Format(
                @" update {0} set {1} = 0 WHERE {1} IS NULL", tempTableName, "FSTOCKSTATUSID");
            bath.Add(new SqlObject(blankValue, blankValuePara));

            blankValue = string.Format(
                @" update {0} set {1} = 0 WHERE {1} IS NULL", tempTableName, "FAUXPROPID");
            bath.Add(new SqlObject(blankValue, blankValuePara));

            blankValue = string.Format(
                @" update {0} set {1} = 0 WHERE {1} IS NULL", tempTableName, "FSECUNITID");
            bath.Add(new SqlObject(blankValue, blankValuePara));

            blankValue = string.Format(
                @" update {0} set {1} = 0 WHERE {1} IS NULL", tempTableName, "FBASEUNITID");
            bath.Add(new SqlObject(blankValue, blankValuePara));

            DBUtils.ExecuteBatchWithTime(m_Context, bath, 600);
            #endregion

            // On databases other than SQL Server, statistics are gathered for the freshly filled
            // table inside a suppressed transaction scope, so the statement runs outside any
            // ambient transaction.
            if (m_Context.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                using (KDTransactionScope ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                {
                    DBUtils.Execute(m_Context, CommonFunction.GetAnalizeTableStat(tempTableName));
                    //提交事务
                    ts.Complete();
                }
            }
            return tempTableName;
        }

        /// <summary>
        /// 建库存单据数据取数预处理临时表
        /// </summary>
        /// <returns></returns>
        private string BuildTempTableName()
        {
            // Creates two tables and returns only the detail one; the gather table name is stored
            // in m_GetherTableName and replaces any name from an earlier call on the same
            // instance.
            StringBuilder sbCreateSql = new StringBuilder();
            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // Table names come from IDBService.CreateTemporaryTableName for this context.
            string tableName = dbService.CreateTemporaryTableName(m_Context);  //存储库存单据待验证
            sbCreateSql.AppendFormat("CREATE TABLE {0} (", tableName)
                       .AppendLine();
            // These columns must match the INSERT column lists built by BuildStockBillDataSql,
            // AddBillRelateField and AddSelectedFields, and the copy into T_STK_STKBALOCCUR.
            sbCreateSql.AppendFormat("    {0} CHAR(1) NULL , ", "FUPSTOCKFLAG").AppendLine();
            // FFORMID is the only NOT NULL column of the detail table; each generated INSERT
            // supplies it through the select item spliced in after SELECT.
            sbCreateSql.AppendFormat("    {0} VARCHAR(36) NOT NULL DEFAULT '', ", "FFORMID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FQTYADDOPTION").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL , ", "FSTOCKORGID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FMATERIALID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FLOT").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FAUXPROPID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FSTOCKID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FSTOCKLOCID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FSTOCKSTATUSID").AppendLine();
            sbCreateSql.AppendFormat("    {0} DECIMAL(23,10) NULL,", "FBASEQTY").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FBASEUNITID").AppendLine();
            sbCreateSql.AppendFormat("    {0} DECIMAL(23,10) NULL,", "FSECQTY").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FSECUNITID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FKEEPERID").AppendLine();
            sbCreateSql.AppendFormat("    {0} VARCHAR(36) NULL,", "FKEEPERTYPEID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FOWNERID").AppendLine();
            sbCreateSql.AppendFormat("    {0} VARCHAR(36) NULL,", "FOWNERTYPEID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FBOMID").AppendLine();
            sbCreateSql.AppendFormat("    {0} NVARCHAR(255) NULL,", "FMTONO").AppendLine();
            sbCreateSql.AppendFormat("    {0} NVARCHAR(30) NULL,", "FPROJECTNO").AppendLine();
            sbCreateSql.AppendFormat("    {0} DATETIME NULL,", "FPRODUCEDATE").AppendLine();
            sbCreateSql.AppendFormat("    {0} DATETIME NULL,", "FEXPIRYDATE").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FBILLID").AppendLine();
            sbCreateSql.AppendFormat("    {0} NVARCHAR(255) NULL,", "FBILLNO").AppendLine();
            sbCreateSql.AppendFormat("    {0} DATETIME NULL,", "FBILLDATE").AppendLine();
            sbCreateSql.AppendFormat("    {0} CHAR(1) NULL,", "FBILLSTATUS").AppendLine();
            sbCreateSql.AppendFormat("    {0} CHAR(1) NULL)", "FBILLCANCELSTATUS").AppendLine();

            List<string> listDDL = new List<string>();
            listDDL.Add(sbCreateSql.ToString());
            // 编号，用于避免索引重名
            string strPara = Guid.NewGuid().ToString("N").Substring(0, 22);
            string strIndexSql = string.Format(
                                    " CREATE INDEX IDX_MAT{0} ON {1} ({2}) ", strPara, tableName, "FMATERIALID");
            listDDL.Add(strIndexSql);

            // The DDL runs in a suppressed scope, so it is not part of any caller transaction and
            // the table remains even if that transaction rolls back.
            using (KDTransactionScope ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(m_Context, listDDL, listDDL.Count);
                //提交事务
                ts.Complete();
            }

            //汇总临时表
            sbCreateSql.Clear();
            // Overwriting the field means a second BuildStockBillData on the same instance points
            // every later gather step at the new table.
            m_GetherTableName = dbService.CreateTemporaryTableName(m_Context);

            sbCreateSql.AppendFormat("CREATE TABLE {0} (", GetherTableName).AppendLine();
            // Each gather row gets a generated FID by default, so inserts here and in the MERGE
            // builders need not supply one.
            sbCreateSql.AppendLine("    FID VARCHAR(36) NOT NULL DEFAULT NEWID(), ").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NOT NULL DEFAULT 0, ", "FSTOCKORGID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FMATERIALID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT,", "FLOT").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FAUXPROPID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FSTOCKID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FSTOCKLOCID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FSTOCKSTATUSID").AppendLine();
            sbCreateSql.AppendFormat("    {0} DECIMAL(23,10) NULL,", "FBASEQTY").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FBASEUNITID").AppendLine();
            sbCreateSql.AppendFormat("    {0} DECIMAL(23,10) NULL,", "FSECQTY").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FSECUNITID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FKEEPERID").AppendLine();
            sbCreateSql.AppendFormat("    {0} VARCHAR(36) NULL,", "FKEEPERTYPEID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FOWNERID").AppendLine();
            sbCreateSql.AppendFormat("    {0} VARCHAR(36) NULL,", "FOWNERTYPEID").AppendLine();
            sbCreateSql.AppendFormat("    {0} INT NULL,", "FBOMID").AppendLine();
            sbCreateSql.AppendFormat("    {0} NVARCHAR(255) NULL,", "FMTONO").AppendLine();
            sbCreateSql.AppendFormat("    {0} NVARCHAR(30) NULL,", "FPROJECTNO").AppendLine();
            sbCreateSql.AppendFormat("    {0} DATETIME NULL,", "FPRODUCEDATE").AppendLine();
            sbCreateSql.AppendFormat("    {0} DATETIME NULL,", "FEXPIRYDATE").AppendLine();
            // FCOMBINEID joins the dimensions into one persisted key that GetInvBalData matches
            // on. Example: material 10, organization 1, stock 5, keeper type KT, keeper 3, owner
            // type OT, owner 1, location 0, auxiliary property 0, status 2, lot 0 and BOM 0 give
            // 10_1_5KT3OT1_0_0_2_0_0, since the keeper and owner parts are appended without
            // separators.
            sbCreateSql.AppendLine("     FCOMBINEID AS ( TO_CHAR(FMATERIALID) || TO_CHAR('_') || TO_CHAR(FSTOCKORGID) || TO_CHAR('_') || TO_CHAR(FSTOCKID) \r\n\t || TO_CHAR(FKEEPERTYPEID) || TO_CHAR(FKEEPERID) \r\n\t || TO_CHAR(FOWNERTYPEID) || TO_CHAR(FOWNERID) || TO_CHAR('_') \r\n     || TO_CHAR(FSTOCKLOCID) || TO_CHAR('_') || TO_CHAR(FAUXPROPID) || TO_CHAR('_') \r\n     || TO_CHAR(FSTOCKSTATUSID) || TO_CHAR('_') || TO_CHAR(FLOT) || TO_CHAR('_') || TO_CHAR(FBOMID)) PERSISTED)");

            listDDL.Clear();
            listDDL.Add(sbCreateSql.ToString());
            strPara = Guid.NewGuid().ToString("N").Substring(0, 22);
            strIndexSql = string.Format(
                                    " CREATE INDEX IDX_MAT{0} ON {1} ({2}) ", strPara, GetherTableName, "FMATERIALID");
            listDDL.Add(strIndexSql);
            strPara = Guid.NewGuid().ToString("N").Substring(0, 22);
            strIndexSql = string.Format(
                              " CREATE INDEX IDX_FID{0} ON {1} (FID) ", strPara, GetherTableName);
            listDDL.Add(strIndexSql);
            strPara = Guid.NewGuid().ToString("N").Substring(0, 22);
            strIndexSql = string.Format(
                              " CREATE INDEX IDX_BID{0} ON {1} (FBOMID) ", strPara, GetherTableName);
            listDDL.Add(strIndexSql);
            strPara = Guid.NewGuid().ToString("N").Substring(0, 22);
            strIndexSql = string.Format(
                              " CREATE INDEX IDX_CID{0} ON {1} (FCOMBINEID) ", strPara, GetherTableName);
            listDDL.Add(strIndexSql);

            using (KDTransactionScope ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(m_Context, listDDL, listDDL.Count);
                ts.Complete();
            }
            // Callers reach the gather table only through m_GetherTableName.
            return tableName;
        }

        /// <summary>
        /// 建汇总数据
        /// </summary>
        /// <param name="tempTableName">单据预处理临时表名</param>
        /// <param name="para">取数公共方法配置</param>
        /// <param name="includeNoFlagData">是否汇总未更新标记的数据</param>
        /// <returns></returns>
        private void BuildGatherData(string tempTableName, GetStockDataParameter para, bool includeNoFlagData = false)
        {
            // Aggregates the detail rows into the gather table first; the balance merges below
            // then add to those sums or insert new rows beside them.
            DBUtils.Execute(m_Context, InsertGatherTable(tempTableName, includeNoFlagData));

            if (m_Context.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                using (KDTransactionScope ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                {
                    DBUtils.Execute(m_Context, CommonFunction.GetAnalizeTableStat(GetherTableName));
                    //提交事务
                    ts.Complete();
                }
            }

            List<SqlObject> bath = new List<SqlObject>();
            // Organizations with a close date merge their type 0 balance at that date; entries for
            // organizations outside this run are skipped by the m_OrgIds check.
            foreach (var item in StkOrgCloseDate)
            {
                if (m_OrgIds.Contains(item.Key))
                {
                    bath.AddRange(GetInvBalData(m_Context, item.Key, item.Value, 0, para));
                }
            }

            // One batch per balance kind, and close-date merges run before start-date merges.
            DBUtils.ExecuteBatch(m_Context, bath);
            bath.Clear();

            // Organizations with a start date but no close date merge their type 1 balance at the
            // start date, so each organization contributes at most one balance snapshot. Example:
            // organization 1 with both dates uses only its close date; organization 2 with only a
            // start date uses that.
            foreach (var item in StkOrgStartDate)
            {
                if (m_OrgIds.Contains(item.Key) && !StkOrgCloseDate.ContainsKey(item.Key))
                {
                    bath.AddRange(GetInvBalData(m_Context, item.Key, item.Value, 1, para));
                }
            }

            DBUtils.ExecuteBatch(m_Context, bath);
            bath.Clear();
        }

        /// <summary>
        /// 建汇总数据
        /// </summary>
        /// <param name="tempTableName">单据预处理临时表名</param>
        /// <param name="para">取数公共方法配置</param>
        /// <returns></returns>
        private void BuildGatherDataInUseOrg(string tempTableName, GetStockDataParameter para)
        {
            // Fills the gather table without the master-id joins that InsertGatherTable uses.
            DBUtils.Execute(m_Context, InsertGatherTableInUseOrg(tempTableName));

            // Default conditions tie material, BOM and stock rows to the balance row's stock
            // organization. GetBaseDataShareString receives them by ref and can replace them;
            // billCate is later applied to the BOM join.
            string matCate = " AND TM.FUSEORGID = TI.FSTOCKORGID";
            string billCate = " AND TB.FUSEORGID = TI.FSTOCKORGID";
            string stkCate = " AND TSK.FUSEORGID = TI.FSTOCKORGID";
            CommonService.GetBaseDataShareString(m_Context, ref matCate, ref billCate, ref stkCate);

            List<SqlObject> bath = new List<SqlObject>();
            // Same close-date and start-date rule as BuildGatherData, using the use-organization
            // MERGE.
            foreach (var item in StkOrgCloseDate)
            {
                if (m_OrgIds.Contains(item.Key))
                {
                    bath.AddRange(GetInvBalDataInUseOrg(m_Context, item.Key, item.Value, 0, matCate, billCate, stkCate, para));
                }
            }

            DBUtils.ExecuteBatch(m_Context, bath);
            bath.Clear();

            foreach (var item in StkOrgStartDate)
            {
                if (m_OrgIds.Contains(item.Key) && !StkOrgCloseDate.ContainsKey(item.Key))
                {
                    bath.AddRange(GetInvBalDataInUseOrg(m_Context, item.Key, item.Value, 1, matCate, billCate, stkCate, para));
                }
            }

            DBUtils.ExecuteBatch(m_Context, bath);
            bath.Clear();
        }

        #region 更新纬度配置


        /// <summary>
        /// 读取并合并单据纬度
        /// </summary>
        /// <param name="excludeFormIds">排除的表单</param>
        /// <returns>配置纬度集合</returns>
        private List<UpdateStockSetting> ReadAndMargeSetting(List<string> excludeFormIds)
        {
            // Two passes. The first keeps Audit or Save settings (case-insensitive) of forms not
            // in excludeFormIds. The second drops each setting whose form and field layout equal
            // one already kept. Example: two Audit settings of one form with identical fields give
            // one entry, while differing fields give two, and each produces its own INSERT
            // statements.
            List<UpdateStockSetting> fixSetting, settingList;
            fixSetting = ReadAllSetting(m_Context);
            settingList = new List<UpdateStockSetting>();
            List<UpdateStockSetting> destList = new List<UpdateStockSetting>();
            foreach (UpdateStockSetting setting in fixSetting)
            {
                if (excludeFormIds == null || !excludeFormIds.Contains(setting.FormId))
                {
                    if (StringUtils.EqualsIgnoreCase(setting.Operator, "Audit") ||
                        StringUtils.EqualsIgnoreCase(setting.Operator, "Save"))
                    {
                        settingList.Add(setting);
                    }
                }
            }

            foreach (UpdateStockSetting setting in settingList)
            {
                if (excludeFormIds == null || !excludeFormIds.Contains(setting.FormId))
                {
                    // A linear search over the settings already kept, so the first occurrence of a
                    // duplicate wins.
                    UpdateStockSetting existsSetting = destList.FirstOrDefault(item => SettingIsSame(item, setting));

                    if (existsSetting == null)
                    {
                        destList.Add(setting);
                    }
                }
            }

            return destList;
        }

        /// <summary>
        /// 读取所有纬度
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private List<UpdateStockSetting> ReadAllSetting(Context ctx)
        {
            List<UpdateStockSetting> list = new List<UpdateStockSetting>();
            // Only settings whose FFORMID exists in T_META_OBJECTTYPE are read, and each returned
            // FID is loaded as an UpdateStockSetting object.
            string sqlQuery = string.Format("SELECT FID FROM {0} WHERE FFORMID IN (SELECT FID FROM T_META_OBJECTTYPE)", "T_BAS_UPDATESTOCKSETTING");
            IEnumerable settingList = DBUtils.ExecuteObjectsById(ctx, sqlQuery, UpdateStockSetting.DynamicType);

            foreach (DynamicObject settingObj in settingList)
            {
                list.Add(new UpdateStockSetting(settingObj));
            }

            return list;
        }

        /// <summary>
        /// 判断同一单据的纬度配置是否相同
        /// </summary>
        /// <param name="obj1">纬度配置1</param>
        /// <param name="obj2">纬度配置2</param>
        /// <returns></returns>
        private bool SettingIsSame(UpdateStockSetting obj1, UpdateStockSetting obj2)
        {
            // Form ids compare case-insensitively; the comparison of the field mappings is left to
            // FieldSettingEquals.
            return StringUtils.EqualsIgnoreCase(obj1.FormId, obj2.FormId) && obj1.FieldSettingEquals(obj2);
        }

        #endregion

        #region 更新单据数据

        #region 表单解析
        /// <summary>
        /// 批量加载单据元数据
        /// </summary>
        /// <param name="formIdList">单据标识列表</param>
        /// <returns>按表单标识分组的表单元数据字典</returns>
        private Dictionary<string, FormMetadata> LoadFormMetaDataList(IEnumerable<string> formIdList)
        {
            // Each distinct form id is loaded once; ids whose metadata comes back null are left
            // out of the dictionary, and BuildStockBillData then skips their settings.
            IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMeta = null;
            Dictionary<string, FormMetadata> dctFormMeta = new Dictionary<string, FormMetadata>();
            //加载表单的元数据
            foreach (string key in formIdList.ToArray())
            {
                if (!dctFormMeta.ContainsKey(key))
                {
                    formMeta = (FormMetadata)service.Load(m_Context, key, true);
                    if (formMeta != null && !dctFormMeta.ContainsKey(key))
                    {
                        dctFormMeta.Add(key, formMeta);
                    }
                }
            }

            return dctFormMeta;
        }
        #endregion

        #region 更新设置
        /// <summary>
        /// 生成插入临时表的SQL语句
        /// </summary>
        /// <param name="info">原表单的业务信息</param>
        /// <param name="setting">表单中设置的原表的相关设置</param>
        /// <param name="commonFilter">公共筛选条件</param>
        /// <param name="orgGroup">组织重叠期间</param>
        /// <param name="tempTable">临时表</param>
        /// <returns></returns>
        private List<SqlObject> BuildStockBillDataSql(BusinessInfo info, UpdateStockSetting setting, string tempTable, string commonFilter, Dictionary<string, List<OrgDate>> orgGroup)
        {
            // Builds one INSERT ... SELECT per organization-date group for a single setting. An
            // empty group dictionary, or groups that are all skipped, give an empty list. The
            // INSERT column list and the field list handed to SCMDynamicSqlBuilder are built
            // together so that both follow the same order.
            List<SqlObject> list = new List<SqlObject>();
            SqlObject sqlObj = null;

            #region 拼插入临时表的SQL
            string sqlText = string.Empty;
            //注意：凡是加到字典都要加到selectField集合，否则from里不会加这些表
            Dictionary<string, string> dctSelectedFieldAs = new Dictionary<string, string>();
            // Field keys in insertion order; AddSetExistsField appends each key here and its temp
            // column to the INSERT text in the same call.
            List<string> selectedField = new List<string>();
            #region 同BuildTempTableName()
            StringBuilder sbInsertSql = new StringBuilder(string.Format("INSERT INTO {0} (", tempTable));
            // FFORMID and FQTYADDOPTION lead the column list because their values are spliced in
            // directly after SELECT further down.
            sbInsertSql.Append("FFORMID");
            sbInsertSql.AppendLine(",");
            sbInsertSql.Append("FQTYADDOPTION");

            // 单据关联字段
            AddBillRelateField(info, setting, dctSelectedFieldAs, selectedField, sbInsertSql);

            //选择的其他字段
            AddSelectedFields(setting, dctSelectedFieldAs, selectedField, sbInsertSql);
            sbInsertSql.AppendLine(")");
            #endregion
            #endregion

            #region 拼筛选条件和WHERE条件

            //WHERE 单据标识匹配 作废状态匹配
            StringBuilder sbWhereSql = new StringBuilder();

            Field field = null;
            // When the form stores its form id in a column, rows are limited to this setting's
            // FormId.
            string formIdFieldKey = info.GetForm().FormIdFieldName;

            if (!string.IsNullOrWhiteSpace(formIdFieldKey))
            {
                sbWhereSql.AppendFormat(sbWhereSql.Length > 0 ? " AND " : "");
                sbWhereSql.AppendFormat(" {0} = '{1}'", formIdFieldKey, setting.FormId);
            }

            // When the setting's cancel-status field exists on the form, only rows whose column
            // equals 'A' are read.
            field = info.GetField(setting.CancelStatusFieldKey);
            if (field != null)
            {
                sbWhereSql.AppendFormat(sbWhereSql.Length > 0 ? " AND " : "");
                sbWhereSql.AppendFormat(" {0} = 'A'", field.FieldName);
            }

            // WHERE语句公共条件
            commonFilter = RegexCommonFilter(info, setting, commonFilter);

            // With no form-id or cancel condition, 1= 1 keeps the later AND clauses syntactically
            // valid.
            string sbFilterSql = " 1= 1 ";

            if (sbWhereSql.Length > 0)
            {
                sbFilterSql = sbWhereSql.ToString();
            }

            // 公共FILTER
            if (!string.IsNullOrWhiteSpace(commonFilter))
            {
                // The common filter is wrapped in parentheses so that an OR inside it cannot bind
                // to the conditions before it.
                sbFilterSql += " AND (" + commonFilter + " ) ";
            }

            // 采购收料通知单，仅当“是否需入库”为“是”时，才能参与计算库存
            if (StringUtils.EqualsIgnoreCase("PUR_ReceiveBill", setting.FormId))
            {
                sbFilterSql += " AND FSTOCKFLAG = '1' ";
            }

            //对于采购入库单和采购退料单，按收料更新库存标识过滤
            if (StringUtils.EqualsIgnoreCase("STK_InStock", setting.FormId) ||
                StringUtils.EqualsIgnoreCase("PUR_MRB", setting.FormId))
            {
                if (StringUtils.EqualsIgnoreCase(setting.UpdateFlagFieldKey, "FReceiveStockFlag"))
                {
                    sbFilterSql += " AND FRECEIVESTOCKFLAG = '1' ";
                }
            }

            //委外入库退回单，仅当退回类型为”物料倒冲退回“时，才能参与计算库存
            if (StringUtils.EqualsIgnoreCase("STK_OEMInStockRETURN", setting.FormId))
            {
                sbFilterSql += " AND FRETURNTYPE='StockReMat' ";
            }

            //除采购收料通知单以外，其它单据加上配置的筛选条件
            if (!string.IsNullOrWhiteSpace(setting.Filter) && !StringUtils.EqualsIgnoreCase("PUR_ReceiveBill", setting.FormId))
            {
                // The setting's own filter expression is parsed against this form's business info,
                // and the resulting text is appended with AND.
                ExpressionParser parser = new ExpressionParser();
                string parsedString = parser.ParseExpression(m_Context, info, setting.Filter);
                sbFilterSql += string.Format(" AND  {0} ", parsedString);
            }

            //查询的库表
            List<EntityTable> selectedTables = SelectFromTable(info, setting);

            QueryInfo qInfo = info.GetQueryInfo();
            string filterClauseWithKey = "";
            List<OrgDate> orgDateList;
            long[] orgIds;
            DateTime startDate;
            DateTime endDate;

            // Keys have the form begin|end^suffix with both dates written as yyyy-MM-dd (see
            // GetOrgDateGroup).
            foreach (string key in orgGroup.Keys)
            {
                orgDateList = orgGroup[key];
                // Empty or null groups produce no statement.
                if (orgDateList == null || orgDateList.Count < 1)
                {
                    continue;
                }

                orgIds = orgDateList.Select(p => p.OrgId).ToArray();
                // The first 10 characters are the begin date and the 10 after '|' are the end
                // date; groups whose end date is not after their begin date are skipped.
                startDate = Convert.ToDateTime(key.Substring(0, 10));
                endDate = Convert.ToDateTime(key.Substring(key.IndexOf('|') + 1, 10));
                if (endDate <= startDate)
                {
                    continue;
                }

                sbWhereSql.Clear();
                #region where语句
                field = info.GetField(setting.BusinessDateFieldKey);
                // STK_INVINIT settings get no date window. For other forms the window excludes the
                // begin day and includes the end day: with begin B and end E the test is date >=
                // B+1 and date < E+1, so a bill dated B falls out and one dated E stays in.
                if (field != null && setting.FormId.ToUpperInvariant() != "STK_INVINIT")
                {
                    sbWhereSql.AppendFormat(" AND  ({0} >= {1} AND {0} < {2}) ", field.Key,
                                            GetDateFormat(startDate.Date.AddDays(1)),
                                            GetDateFormat(endDate.Date.AddDays(1)));
                }

                //每个分组使用新的SqlParam集合
                List<SqlParam> paraArray = new List<SqlParam>();
                field = info.GetField(setting.StockOrgIdFieldKey);
                if (field != null)
                {
                    // One organization uses '=', 2 to 49 use an inline IN list, and 50 or more are
                    // passed as the @OrgId integer table parameter, split by fn_StrSplit, with the
                    // count given as a cardinality hint.
                    if (orgIds.Length == 1)
                    {
                        sbWhereSql.AppendFormat(" AND  {0}={1} ", field.Key, orgIds[0]);
                    }
                    else if (orgIds.Length < 50)
                    {
                        sbWhereSql.AppendFormat(" AND  {0} IN ({1}) ", field.Key, string.Join(",", orgIds));
                    }
                    else
                    {
                        sbWhereSql.AppendFormat(" AND {0} IN (SELECT /*+ cardinality(b {1})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b)  ", field.Key, orgIds.Length);
                        paraArray.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, orgIds));
                    }
                }

                // Only entries with stock ids carry a stock list, and GetOrgDateGroup gives each
                // such entry a group of its own, so the first entry is the only one in that group.
                if (orgDateList[0].StockId != null && orgDateList[0].StockId.Count > 0)
                {
                    field = info.GetField(setting.StockIdFieldKey);
                    if (field != null)
                    {
                        sbWhereSql.AppendFormat(" AND  {0} in ({1}) ", field.Key, string.Join(",", orgDateList[0].StockId.ToArray()));
                    }
                }

                // Every condition in sbWhereSql begins with ' AND', so its first 4 characters are
                // cut; for example ' AND  F1=2 ' becomes '  F1=2 ', and ' AND ' plus the fixed
                // filter follows. With no group condition, only the fixed filter is used.
                filterClauseWithKey = sbWhereSql.Length < 1 ? sbFilterSql : sbWhereSql.ToString(4, sbWhereSql.Length - 4) + " AND " + sbFilterSql;
                //每个分组重建SqlBuilderParameter
                SqlBuilderParameter mmbParam = new SqlBuilderParameter()
                {
                    SelectedFieldKeys = selectedField,
                    SelectEntityTables = selectedTables,
                    FilterClauseWihtKey = filterClauseWithKey,
                    SqlParams = paraArray
                };

                //调用原始的QueryBuilder生成SQL语句
                SCMDynamicSqlBuilder qb = new SCMDynamicSqlBuilder(m_Context, qInfo, mmbParam, dctSelectedFieldAs);
                // The generated query text is then edited: two select items are spliced in after
                // its first SELECT keyword.
                sqlText = qb.BuildSqlForQuery();
                int fromIndex = 0;
                fromIndex = sqlText.IndexOf("SELECT", System.StringComparison.InvariantCultureIgnoreCase);
                //在SELECT后插入数量方向字段FQTYADDOPTION(1或-1)及单据标识
                if (setting.QtyAddOption)
                {
                    // fromIndex + 7 lands just after 'SELECT ' (six letters and a space). The
                    // direction item goes in first and the form id is inserted at the same spot
                    // afterwards, so the final order is FFORMID, FQTYADDOPTION, which matches the
                    // column list.
                    sqlText = sqlText.Insert(fromIndex + 7, string.Format(" 1 as {0},", "FQTYADDOPTION"));
                }
                else
                {
                    sqlText = sqlText.Insert(fromIndex + 7, string.Format(" -1 as {0},", "FQTYADDOPTION"));
                }

                sqlText = sqlText.Insert(fromIndex + 7, string.Format(" '{0}' as {1},", setting.FormId, "FFORMID"));
                #endregion
                #endregion
                //加上插入语句
                sqlText = sbInsertSql.ToString() + sqlText;
                sqlObj = new SqlObject(sqlText, paraArray);

                list.Add(sqlObj);
            }

            return list;
        }

        /// <summary>
        /// 单据纬度转成组织日期字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<OrgDate>> GetOrgDateGroup()
        {
            // Groups periods by date range. Entries without stock ids share one group per range
            // (suffix 0), while each entry with stock ids gets a fresh counter suffix and so a
            // group of its own. Example: organizations 1 and 2 over one range without stocks share
            // key B|E^0, and organization 3 with stocks over the same range becomes B|E^1.
            Dictionary<string, List<OrgDate>> dic = new Dictionary<string, List<OrgDate>>();
            int i = 1;
            string gourpKey = string.Empty;
            List<OrgDate> value = null;
            foreach (OrgDate item in m_StockOrgDates)
            {
                // Non-positive organization ids are ignored.
                if (item.OrgId <= 0)
                {
                    continue;
                }

                gourpKey = "0";
                if (item.StockId != null && item.StockId.Count > 0)
                {
                    gourpKey = Convert.ToString(i++);
                }

                gourpKey = string.Format("{0}|{1}^{2}", item.BeginDate.ToString("yyyy-MM-dd"),item.EndDate.ToString("yyyy-MM-dd"), gourpKey);
                value = null;
                dic.TryGetValue(gourpKey, out value);
                if(value == null)
                {
                    value = new List<OrgDate>();
                    dic.Add(gourpKey, value);
                }

                // Contains relies on OrgDate's Equals, so the same entry listed twice is added
                // once.
                if(!value.Contains(item))
                value.Add(item);
            }

            return dic;
        }

        /// <summary>
        /// 替换公共过滤条件中的字段
        /// </summary>
        /// <param name="info"></param>
        /// <param name="setting"></param>
        /// <param name="commonFilter"></param>
        /// <returns></returns>
        private string RegexCommonFilter(BusinessInfo info, UpdateStockSetting setting, string commonFilter)
        {
            // Plain text replacement: for example, 'SETTING[FSTOCKORGID] IN (1,2)' becomes the
            // setting's stock-organization field key followed by ' IN (1,2)'. Replace is called on
            // commonFilter directly, so it must not be null, and a null setting key removes its
            // placeholder.
            string strFilter = commonFilter.Replace("SETTING[FDOCUMENTSTATUS]", setting.DocumentStatusFieldKey);
            strFilter = strFilter.Replace("SETTING[FOWNERTYPEID]", setting.OwnerTypeIdFieldKey);
            strFilter = strFilter.Replace("SETTING[FOWNERID]", setting.OwnerIdFieldKey);
            strFilter = strFilter.Replace("SETTING[FSTOCKORGID]", setting.StockOrgIdFieldKey);
            strFilter = strFilter.Replace("SETTING[FMATERIALID]", setting.MaterialIdFieldKey);
            strFilter = strFilter.Replace("SETTING[FSTOCKID]", setting.StockIdFieldKey);

            return strFilter;
        }
        #endregion

        /// <summary>
        /// 选择的其他字段
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="dctSelectedFieldAs"></param>
        /// <param name="sbInsertSql"></param>
        /// <param name="selectedField"></param>
        private static void AddSelectedFields(
            UpdateStockSetting setting, Dictionary<string, string> dctSelectedFieldAs, List<string> selectedField,
            StringBuilder sbInsertSql)
        {
            // Each non-blank setting key adds one temp-table column in this fixed order. Blank
            // keys add nothing, and the column then stays NULL until the blank-value updates in
            // BuildStockBillData set it.
            AddSetExistsField(
                setting.StockOrgIdFieldKey, "FSTOCKORGID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.MaterialIdFieldKey, "FMATERIALID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(setting.LotFieldKey, "FLOT", sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(
                setting.AuxPropertyIdFieldKey, "FAUXPROPID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.StockIdFieldKey, "FSTOCKID", sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(
                setting.StockPlaceIdFieldKey, "FSTOCKLOCID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.StockStatusIdFieldKey, "FSTOCKSTATUSID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.BaseQtyFieldKey, "FBASEQTY", sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(
                setting.BaseUnitIdFieldKey, "FBASEUNITID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.SecQtyFieldKey, "FSECQTY", sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(
                setting.SecUnitIdFieldKey, "FSECUNITID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.KeeperIdFieldKey, "FKEEPERID", sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(
                setting.KeeperTypeIdFieldKey, "FKEEPERTYPEID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.OwnerIdFieldKey, "FOWNERID", sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(
                setting.OwnerTypeIdFieldKey, "FOWNERTYPEID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.BomIdFieldKey, "FBOMID", sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(
                setting.MtoNoFieldKey, "FMTONO", sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(
                setting.ProjectNoFieldKey, "FPROJECTNO", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.ProductDateFieldKey, "FPRODUCEDATE", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.ValidateToFieldKey, "FEXPIRYDATE", sbInsertSql, selectedField,
                dctSelectedFieldAs);
        }

        /// <summary>
        /// 单据关联字段
        /// </summary>
        /// <param name="info"></param>
        /// <param name="setting"></param>
        /// <param name="dctSelectedFieldAs"></param>
        /// <param name="selectedField"></param>
        /// <param name="sbInsertSql"></param>
        private static void AddBillRelateField(
            BusinessInfo info, UpdateStockSetting setting, Dictionary<string, string> dctSelectedFieldAs,
            List<string> selectedField, StringBuilder sbInsertSql)
        {
            // Adds the bill header columns. FBILLNO is added only when the form has a bill-number
            // field, FBILLCANCELSTATUS only when the cancel field exists, and FBILLID is read
            // through the form's primary key field name.
            AddSetExistsField(
                setting.BusinessDateFieldKey, "FBILLDATE", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            Kingdee.BOS.Core.Metadata.FieldElement.Field fieldKey = info.GetBillNoField();
            if (fieldKey != null)
            {
                AddSetExistsField(
                    fieldKey.Key, "FBILLNO", sbInsertSql, selectedField, dctSelectedFieldAs);
            }

            AddSetExistsField(
                info.GetForm().PkFieldName, "FBILLID", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            AddSetExistsField(
                setting.DocumentStatusFieldKey, "FBILLSTATUS", sbInsertSql, selectedField,
                dctSelectedFieldAs);
            fieldKey = info.GetField(setting.CancelStatusFieldKey);
            if (fieldKey != null)
            {
                AddSetExistsField(
                    setting.CancelStatusFieldKey, "FBILLCANCELSTATUS", sbInsertSql,
                    selectedField, dctSelectedFieldAs);
            }

            // FUPSTOCKFLAG feeds the '1' test in the gather SQL. Without an update-flag key the
            // column stays NULL, so such rows are summed only when includeNoFlagData is true and
            // never in the use-organization path.
            AddSetExistsField(
                setting.UpdateFlagFieldKey, "FUPSTOCKFLAG", sbInsertSql, selectedField,
                dctSelectedFieldAs);
        }

        /// <summary>
        /// 执行拼语句
        /// </summary>
        /// <param name="setFieldKey"></param>
        /// <param name="tmpFieldName"></param>
        /// <param name="sbInsertSql"></param>
        /// <param name="selectedField"></param>
        /// <param name="dctSelectedFieldAs"></param>
        private static void AddSetExistsField(
            string setFieldKey, string tmpFieldName, StringBuilder sbInsertSql, 
            List<string> selectedField,
            Dictionary<string, string> dctSelectedFieldAs)
        {
            // Keeps three things in step: the INSERT column, the selected key and its alias.
            // Dictionary.Add throws if one form's setting maps the same key to a second column.
            if (!string.IsNullOrWhiteSpace(setFieldKey))
            {
                sbInsertSql.Append(",");
                sbInsertSql.AppendLine(tmpFieldName);

                selectedField.Add(setFieldKey);
                dctSelectedFieldAs.Add(setFieldKey, tmpFieldName);
            }
        }

        /// <summary>
        /// 查询的库表
        /// </summary>
        /// <param name="info"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        private List<EntityTable> SelectFromTable(
            BusinessInfo info, UpdateStockSetting setting)
        {
            // Collects the entity key of each configured field once, then keeps only those entity
            // tables of a new QueryInfo whose key matches one of them, case-insensitively. Fields
            // missing from the form contribute no table.
            List<string> listEntry = new List<string>();
            AddEntry(listEntry, info, setting.AuxPropertyIdFieldKey);
            AddEntry(listEntry, info, setting.BaseQtyFieldKey);
            AddEntry(listEntry, info, setting.BaseUnitIdFieldKey);
            AddEntry(listEntry, info, setting.BusinessDateFieldKey);
            AddEntry(listEntry, info, setting.CancelStatusFieldKey);
            AddEntry(listEntry, info, setting.DocumentStatusFieldKey);
            AddEntry(listEntry, info, setting.AuxPropertyIdFieldKey);// 辅助属性
            AddEntry(listEntry, info, setting.KeeperTypeIdFieldKey); // 保管者类型
            AddEntry(listEntry, info, setting.LotFieldKey); // 批号
            AddEntry(listEntry, info, setting.MaterialIdFieldKey); // 物料标识
            AddEntry(listEntry, info, setting.OwnerIdFieldKey); // 货主编码
            AddEntry(listEntry, info, setting.OwnerTypeIdFieldKey); // 货主类型
            AddEntry(listEntry, info, setting.ProductDateFieldKey); // 生产日期
            AddEntry(listEntry, info, setting.SecQtyFieldKey); // 辅助数量
            AddEntry(listEntry, info, setting.SecUnitIdFieldKey); // 辅单位标识
            AddEntry(listEntry, info, setting.StockIdFieldKey); // 仓库
            AddEntry(listEntry, info, setting.StockOrgIdFieldKey); // 库存组织
            AddEntry(listEntry, info, setting.StockPlaceIdFieldKey); // 库位

            AddEntry(listEntry, info, setting.StockStatusIdFieldKey); // 库存状态
            AddEntry(listEntry, info, setting.UpdateFlagFieldKey); // 是否已更新库存标识
            AddEntry(listEntry, info, setting.ValidateToFieldKey); // 有效期至
            AddEntry(listEntry, info, setting.BomIdFieldKey);
            AddEntry(listEntry, info, setting.MtoNoFieldKey);
            AddEntry(listEntry, info, setting.ProjectNoFieldKey);

            var queryInfo = new Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo(info);
            return queryInfo.EntityTables.Where(
                p => !string.IsNullOrWhiteSpace(listEntry.FirstOrDefault(
                    e => StringUtils.EqualsIgnoreCase(e, p.Key)))).ToList();

        }

        /// <summary>
        /// 添加实体标识
        /// </summary>
        /// <param name="listEntry"></param>
        /// <param name="info"></param>
        /// <param name="settingKey"></param>
        private void AddEntry(List<string> listEntry, BusinessInfo info, string settingKey)
        {
            if (string.IsNullOrWhiteSpace(settingKey))
            {
                return;
            }

            // SelectEntity yields an empty key for unknown fields, and such keys are skipped.
            string entryKey = SelectEntity(info, settingKey);
            if (!string.IsNullOrWhiteSpace(entryKey)
                && !listEntry.Contains(entryKey))
            {
                listEntry.Add(entryKey);
            }
        }

        /// <summary>
        /// Returns the key of the entity that owns the field, or an empty string when the key is
        /// blank or the form has no such field.
        /// </summary>
        private string SelectEntity(BusinessInfo info, string fieldKey)
        {
            string strKey = string.Empty;

            if (!string.IsNullOrWhiteSpace(fieldKey))
            {
                Field field = info.GetField(fieldKey);
                if (field != null)
                {
                    strKey = field.Entity.Key;
                }
            }
            return strKey;
        }
        #endregion

        #region 插入SQL片段
        /// <summary>
        /// 获得日期SQL查询字符串
        /// </summary>
        /// <param name="dt">日期</param>
        /// <returns>包含日期SQL查询字符串</returns>
        private string GetDateFormat(DateTime dt)
        {
            // Oracle needs an explicit to_date, while other databases accept the quoted text. The
            // Oracle value is written in the to_date pattern; the other uses the server culture's
            // DateTime.ToString.
            return m_Context.DatabaseType == DatabaseType.Oracle
                                       ? string.Format("to_date('{0}','yyyy-mm-dd hh24-mi-ss')", dt.ToString("yyyy-MM-dd HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture))
                                       : string.Format("'{0}'", dt.ToString());
        }

        /// <summary>
        /// Same branching as the DateTime overload but uses the caller's text unchanged; for Oracle
        /// that text must already be in yyyy-MM-dd HH-mm-ss form to fit the to_date pattern.
        /// </summary>
        private string GetDateFormat(string dtStr)
        {
            return m_Context.DatabaseType == DatabaseType.Oracle
                                       ? string.Format("to_date('{0}','yyyy-mm-dd hh24-mi-ss')", dtStr)
                                       : string.Format("'{0}'", dtStr);
        }

        /// <summary>
        /// 生成插入汇总表的SQL
        /// </summary>
        /// <param name="tableName">单据预处理临时表名</param>
        /// <param name="includeNoFlagData">是否汇总未更新标记的数据</param>
        /// <returns></returns>
        private string InsertGatherTable(
            string tableName, bool includeNoFlagData = false)
        {
            // Builds one INSERT ... SELECT ... GROUP BY that sums the signed detail rows per
            // dimension set, replacing bill ids with master ids through the joins. Example: two
            // rows with equal dimensions carrying +10 and -4 base units become one gather row of
            // 6.
            StringBuilder sbInsertGatherSql = new StringBuilder();
            // Text columns default to an empty string on SQL Server and a single space elsewhere,
            // matching the blanks BuildStockBillData wrote.
            string nullText = m_Context.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";

            //插入的临时表
            //类型需要与尾部的SELECT语句保持一致
            sbInsertGatherSql.AppendFormat("INSERT INTO {0} (", GetherTableName).AppendLine();
            sbInsertGatherSql.Append("FSTOCKORGID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FMATERIALID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FLOT");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FAUXPROPID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSTOCKID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSTOCKLOCID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSTOCKSTATUSID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FKEEPERID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FKEEPERTYPEID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FOWNERID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FOWNERTYPEID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FBASEQTY");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FBASEUNITID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSECQTY");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSECUNITID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FBOMID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FMTONO");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FPROJECTNO");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FPRODUCEDATE");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FEXPIRYDATE");
            sbInsertGatherSql.Append(") ");

            //插入的数据集
            sbInsertGatherSql.Append("SELECT ");
            sbInsertGatherSql.AppendFormat("t0.{0}", "FSTOCKORGID");
            // The gather table stores the master id of each material, lot, stock, keeper, owner
            // and BOM, with 0 when the joined row is absent.
            sbInsertGatherSql.AppendFormat(",ISNULL(t1.FMASTERID,0) AS {0}", "FMATERIALID");
            sbInsertGatherSql.AppendFormat(",ISNULL(tl.FMASTERID,0) AS {0}", "FLOT");
            sbInsertGatherSql.AppendFormat(",ISNULL(t0.{0},0) AS {0}", "FAUXPROPID");
            sbInsertGatherSql.AppendFormat(",ISNULL(ts.FMASTERID,0) AS {0}", "FSTOCKID");
            sbInsertGatherSql.AppendFormat(",ISNULL(t0.{0},0) AS {0}", "FSTOCKLOCID");
            sbInsertGatherSql.AppendFormat(",ISNULL(t0.{0},0) AS {0}", "FSTOCKSTATUSID");
            sbInsertGatherSql.AppendFormat(",ISNULL(vkp.FMASTERID,0) AS {0}", "FKEEPERID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FKEEPERTYPEID");
            sbInsertGatherSql.AppendFormat(",ISNULL(von.FMASTERID,0) AS {0}", "FOWNERID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FOWNERTYPEID");
            // Quantity times direction (1 or -1) is summed, so receipts add and issues subtract.
            sbInsertGatherSql.AppendFormat(",SUM(t0.{0} * t0.{1}) as FBASEQTY", "FBASEQTY", "FQTYADDOPTION");
            // Units are not grouping columns; MIN picks one unit id per group.
            sbInsertGatherSql.AppendFormat(",MIN(t0.{0})", "FBASEUNITID");
            sbInsertGatherSql.AppendFormat(",SUM(t0.{0} * t0.{1}) as FSECQTY", "FSECQTY", "FQTYADDOPTION");
            sbInsertGatherSql.AppendFormat(",MIN(t0.{0})", "FSECUNITID");
            sbInsertGatherSql.AppendFormat(",ISNULL(tb.FMASTERID,0) AS {0}", "FBOMID");
            sbInsertGatherSql.AppendFormat(
                ",ISNULL(t0.{0}, '{1}') AS {0}", "FMTONO", nullText);
            sbInsertGatherSql.AppendFormat(
                ",ISNULL(t0.{0}, '{1}') AS {0}", "FPROJECTNO", nullText);
            // Production and expiry dates are kept only when the material's FISEXPPARTOFLOT is not
            // '1'; a NULL flag also yields NULL dates, because the comparison is then not true.
            sbInsertGatherSql.Append(",CASE WHEN TMS.FISEXPPARTOFLOT <> '1' THEN t0.FPRODUCEDATE ELSE NULL END AS FPRODUCEDATE ");
            sbInsertGatherSql.Append(",CASE WHEN TMS.FISEXPPARTOFLOT <> '1' THEN t0.FEXPIRYDATE ELSE NULL END AS FEXPIRYDATE ");

            //来源表
            sbInsertGatherSql.AppendFormat(" FROM {0} t0 ", tableName).AppendLine();
            // Inner joins on material, material stock data and the owner view drop detail rows
            // that find no match; lot, stock, keeper and BOM use left joins and fall back to 0.
            sbInsertGatherSql.AppendFormat(" INNER JOIN {0} t1 ON T0.{1}=t1.FMATERIALID ",
                                           "T_BD_MATERIAL", "FMATERIALID");
            sbInsertGatherSql.AppendFormat(" INNER JOIN {0} TMS ON t1.FMATERIALID = TMS.FMATERIALID ",
                                           "T_BD_MATERIALSTOCK");
            sbInsertGatherSql.AppendFormat(" LEFT JOIN {0} tl ON T0.{1}= tl.FLOTID",
                                           "T_BD_LOTMASTER ", "FLOT");
            sbInsertGatherSql.AppendFormat(" LEFT JOIN {0} ts ON T0.{1}= ts.FSTOCKID", "T_BD_STOCK",
                                           "FSTOCKID");
            // Keeper and owner ids are resolved through views keyed by type (FFORMID) and item id
            // (FITEMID).
            sbInsertGatherSql.AppendFormat(" LEFT JOIN {0} vkp ON T0.{1} = vkp.FFORMID" // 根据保管者类型、货主类型取相应的编码
                                           + " AND T0.{2}= vkp.FITEMID", "V_ITEMCLASS_KEEPER",
                                           "FKEEPERTYPEID", "FKEEPERID");
            sbInsertGatherSql.AppendFormat(" INNER JOIN {0} von ON T0.{1} = von.FFORMID" 
                                           + " AND T0.{2}= von.FITEMID", "V_ITEMCLASS_OWNER",
                                           "FOWNERTYPEID", "FOWNERID");
            sbInsertGatherSql.AppendFormat(" LEFT JOIN {0} tb ON T0.{1}= tb.FID",
                                           "T_ENG_BOM",
                                           "FBOMID");
            // Rows where both quantities are 0 are skipped before grouping.
            sbInsertGatherSql.AppendFormat(" WHERE (t0.{0} != 0 OR t0.{1} != 0 ) ",
                                           "FBASEQTY", "FSECQTY");
            // Unless includeNoFlagData is set, only rows whose update flag is '1' count.
            sbInsertGatherSql.AppendFormat(" {0} ", includeNoFlagData? "" : " AND FUPSTOCKFLAG = '1' ");

            //GROUP BY 后不使用别名，故使用相对应的表达式
            sbInsertGatherSql.Append(" GROUP BY ");
            sbInsertGatherSql.AppendFormat("t0.{0}", "FSTOCKORGID");
            sbInsertGatherSql.Append(",ISNULL(t1.FMASTERID,0)");
            sbInsertGatherSql.Append(",ISNULL(tl.FMASTERID,0)");
            sbInsertGatherSql.AppendFormat(",ISNULL(t0.{0},0)", "FAUXPROPID");
            sbInsertGatherSql.Append(",ISNULL(ts.FMASTERID,0)");
            sbInsertGatherSql.AppendFormat(",ISNULL(t0.{0},0)", "FSTOCKLOCID");
            sbInsertGatherSql.AppendFormat(",ISNULL(t0.{0},0)", "FSTOCKSTATUSID");
            sbInsertGatherSql.Append(",ISNULL(vkp.FMASTERID,0)");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FKEEPERTYPEID");
            sbInsertGatherSql.Append(",ISNULL(von.FMASTERID,0)");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FOWNERTYPEID");
            sbInsertGatherSql.Append(",ISNULL(tb.FMASTERID,0)");
            sbInsertGatherSql.AppendFormat(
                ",ISNULL(t0.{0},'{1}')", "FMTONO", nullText);
            sbInsertGatherSql.AppendFormat(
                ",ISNULL(t0.{0},'{1}')", "FPROJECTNO", nullText);
            sbInsertGatherSql.Append(",CASE WHEN TMS.FISEXPPARTOFLOT <> '1' THEN t0.FPRODUCEDATE ELSE NULL END ");
            sbInsertGatherSql.Append(",CASE WHEN TMS.FISEXPPARTOFLOT <> '1' THEN t0.FEXPIRYDATE ELSE NULL END ");
            return sbInsertGatherSql.ToString();
        }
        #endregion

        private string InsertGatherTableInUseOrg(
            string tableName)
        {
            // Variant of InsertGatherTable without joins: ids are grouped exactly as stored in the
            // detail table, production and expiry dates are kept for every material, and the
            // update flag must always be '1'.
            StringBuilder sbInsertGatherSql = new StringBuilder();
            string nullText = m_Context.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";

            //插入的临时表
            //类型需要与尾部的SELECT语句保持一致
            sbInsertGatherSql.AppendFormat("INSERT INTO {0} (", GetherTableName).AppendLine();
            sbInsertGatherSql.Append("FSTOCKORGID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FMATERIALID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FLOT");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FAUXPROPID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSTOCKID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSTOCKLOCID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSTOCKSTATUSID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FKEEPERID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FKEEPERTYPEID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FOWNERID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FOWNERTYPEID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FBASEQTY");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FBASEUNITID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSECQTY");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FSECUNITID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FBOMID");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FMTONO");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FPROJECTNO");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FPRODUCEDATE");
            sbInsertGatherSql.AppendLine(",");
            sbInsertGatherSql.Append("FEXPIRYDATE");
            sbInsertGatherSql.Append(") ");

            //插入的数据集
            sbInsertGatherSql.Append("SELECT ");
            sbInsertGatherSql.AppendFormat("t0.{0}", "FSTOCKORGID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FMATERIALID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FLOT");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FAUXPROPID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FSTOCKID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FSTOCKLOCID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FSTOCKSTATUSID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FKEEPERID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FKEEPERTYPEID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FOWNERID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FOWNERTYPEID");
            sbInsertGatherSql.AppendFormat(",SUM(t0.{0} * t0.{1}) as FBASEQTY", "FBASEQTY", "FQTYADDOPTION");
            sbInsertGatherSql.AppendFormat(",MIN(t0.{0})", "FBASEUNITID");
            sbInsertGatherSql.AppendFormat(",SUM(t0.{0} * t0.{1}) as FSECQTY", "FSECQTY", "FQTYADDOPTION");
            sbInsertGatherSql.AppendFormat(",MIN(t0.{0})", "FSECUNITID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FBOMID");
            sbInsertGatherSql.AppendFormat(
                ",ISNULL(t0.{0}, '{1}') AS {0}", "FMTONO", nullText);
            sbInsertGatherSql.AppendFormat(
                ",ISNULL(t0.{0}, '{1}') AS {0}", "FPROJECTNO", nullText);
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FPRODUCEDATE");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FEXPIRYDATE");

            //来源表
            sbInsertGatherSql.AppendFormat(" FROM {0} t0 ", tableName).AppendLine();

            //过滤掉数量为0的记录
            sbInsertGatherSql.AppendFormat(" WHERE (t0.{0} != 0 OR t0.{1} != 0 ) ", "FBASEQTY", "FSECQTY");
            sbInsertGatherSql.AppendFormat(" AND FUPSTOCKFLAG = '1' ");

            //GROUP BY 后不使用别名，故使用相对应的表达式
            sbInsertGatherSql.Append(" GROUP BY ");
            sbInsertGatherSql.AppendFormat("t0.{0}", "FSTOCKORGID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FMATERIALID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FLOT");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FAUXPROPID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FSTOCKID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FSTOCKLOCID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FSTOCKSTATUSID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FKEEPERID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FKEEPERTYPEID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FOWNERID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FOWNERTYPEID");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FBOMID");
            sbInsertGatherSql.AppendFormat(
                ",ISNULL(t0.{0}, '{1}')", "FMTONO", nullText);
            sbInsertGatherSql.AppendFormat(
                ",ISNULL(t0.{0}, '{1}')", "FPROJECTNO", nullText);
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FPRODUCEDATE");
            sbInsertGatherSql.AppendFormat(",t0.{0}", "FEXPIRYDATE");
            return sbInsertGatherSql.ToString();
        }

        /// <summary>
        /// 对有效期属于批号一部分的物料，清空临时表中的生产日期和有效期
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateGatherTable(string tableName)
        {
            // Unless CommonService.IsBaseDataShare reports true for BD_MATERIAL, the material row
            // must belong to the same organization as the table row.
            string addCate = " AND TI.FSTOCKORGID = TM.FUSEORGID";
            if (CommonService.IsBaseDataShare(m_Context, "BD_MATERIAL"))
            {
                addCate = "";
            }

            // The MERGE collects distinct material and organization pairs whose material stock
            // data has FISEXPPARTOFLOT '1', then sets both dates to NULL on each matching row of
            // the same table.
            string sqlString = string.Format(@"
merge into {0} IT using (SELECT DISTINCT TI.FMATERIALID, TI.FSTOCKORGID
    FROM {0} TI
    INNER JOIN T_BD_MATERIAL TM ON TI.FMATERIALID = TM.FMASTERID {1}
    INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID
    WHERE TMS.FISEXPPARTOFLOT = '1') IT2
ON (IT.FMATERIALID = IT2.FMATERIALID AND IT.FSTOCKORGID = IT2.FSTOCKORGID) 
WHEN MATCHED THEN UPDATE 
SET IT.FPRODUCEDATE = NULL, FEXPIRYDATE = NULL ", tableName, addCate);
            return sqlString;
        }

        private List<SqlObject> GetInvBalData(Context ctx, long stkOrgId, DateTime dtDate, int balType, GetStockDataParameter para = null)
        {
            // Builds one MERGE that folds the T_STK_INVBAL rows of one organization, balance type
            // and balance date into the gather table. Rows match on FCOMBINEID plus MTO number,
            // project number and both dates; a match adds both quantities, and otherwise a new row
            // is inserted.
            List<SqlObject> resultList = new List<SqlObject>();
            List<SqlParam> paraMter = new List<SqlParam>();

            string dateStr;
            // Both sides of each date comparison pass through NVL or ISNULL with this fixed date,
            // so two NULL dates compare equal.
            dateStr = GetDateFormat(new DateTime(1900, 1, 1));

            string nullText = "NVL";
            string brkText = "";
            string otherRelate = "";
            string otherFilter = "";
            // SQL Server gets ISNULL and a closing semicolon, which its MERGE statement requires,
            // while other databases get NVL; the extra join and filter text from para is picked
            // for the same database.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                nullText = "ISNULL";
                brkText = ";";
                if (para != null)
                {
                    otherRelate = para.BalDataRelateForSql;
                    otherFilter = para.BalDataFilterForSql;
                }
            }
            else
            {
                if (para != null)
                {
                    otherRelate = para.BalDataRelateForOracle;
                    otherFilter = para.BalDataFilterForOracle;
                }
            }

            //使用MERGE INTO结构合并余额数据
            string sqlAppend = string.Format(
@"/*dialect*/ 
merge into {0} IT using (SELECT {1}(TI.FBASEENDQTY,0) FBASEQTY,{1}(TI.FSECENDQTY,0) FSECQTY,TI.FMATERIALID,TI.FSTOCKORGID
,TI.FAUXPROPID,TI.FKEEPERID,TI.FKEEPERTYPEID,TI.FLOT,TI.FOWNERID,TI.FOWNERTYPEID,TI.FSTOCKID,TI.FSTOCKLOCID
,TI.FSTOCKSTATUSID,TI.FBOMID,TI.FMTONO,TI.FPROJECTNO,TI.FPRODUCEDATE,TI.FEXPIRYDATE,TI.FBASEUNITID,TI.FSECUNITID,TI.FCOMBINEID
 FROM T_STK_INVBAL TI {2} WHERE TI.FSTOCKORGID = {3} AND TI.FBALTYPE = {4} AND TI.FBALDATE = {5} {6} ) IT2 
ON (IT.FCOMBINEID = IT2.FCOMBINEID AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
AND {1}(IT.FPRODUCEDATE,{7}) = {1}(IT2.FPRODUCEDATE,{7})
AND {1}(IT.FEXPIRYDATE,{7}) = {1}(IT2.FEXPIRYDATE,{7}))
WHEN MATCHED THEN
UPDATE SET IT.FBASEQTY = IT.FBASEQTY+IT2.FBASEQTY,IT.FSECQTY=IT.FSECQTY+IT2.FSECQTY
WHEN NOT MATCHED THEN 
INSERT (FMATERIALID,FSTOCKORGID,FAUXPROPID,FKEEPERID,FKEEPERTYPEID,FLOT,FOWNERID,FOWNERTYPEID,FSTOCKID,FSTOCKLOCID
,FSTOCKSTATUSID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEQTY,FBASEUNITID,FSECQTY,FSECUNITID)
VALUES(IT2.FMATERIALID,IT2.FSTOCKORGID,IT2.FAUXPROPID,IT2.FKEEPERID,IT2.FKEEPERTYPEID,IT2.FLOT,IT2.FOWNERID,IT2.FOWNERTYPEID
,IT2.FSTOCKID,IT2.FSTOCKLOCID,IT2.FSTOCKSTATUSID,IT2.FBOMID,IT2.FMTONO,IT2.FPROJECTNO,IT2.FPRODUCEDATE,IT2.FEXPIRYDATE
,IT2.FBASEQTY,IT2.FBASEUNITID,IT2.FSECQTY,IT2.FSECUNITID) {8}", GetherTableName, nullText, otherRelate, stkOrgId, balType, GetDateFormat(dtDate), otherFilter, dateStr, brkText);
            // One statement per call; returning a list lets the callers AddRange the results for
            // several organizations into one batch.
            resultList.Add(new SqlObject(sqlAppend, paraMter));

            return resultList;
        }

        /// <summary>
        /// 根据使用组织获取出来库存余额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stkOrgId"></param>
        /// <param name="dtDate"></param>
        /// <param name="balType"></param>
        /// <param name="matCategory"></param>
        /// <param name="bomCategory"></param>
        /// <param name="stockCategory"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        private List<SqlObject> GetInvBalDataInUseOrg(Context ctx, long stkOrgId, DateTime dtDate, int balType, string matCategory, string bomCategory, string stockCategory, GetStockDataParameter para = null)
        {
            // Like GetInvBalData, but balance ids are translated through use-organization rows:
            // material through TM, stock through TSK, BOM through TB (0 when none), and keeper and
            // owner through the GetMultiItemJoinSql joins. Matching compares each dimension column
            // instead of FCOMBINEID.
            List<SqlObject> resultList = new List<SqlObject>();
            List<SqlParam> paraMter = new List<SqlParam>();

            string dateStr;
            // Lot-bound materials (FISEXPPARTOFLOT '1') take their production and expiry dates
            // from the lot master TL instead of the balance row.
            dateStr = GetDateFormat(new DateTime(1900, 1, 1));

            string nullText = "NVL";
            string brkText = "";
            string otherRelate = "";
            string otherFilter = "";
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                nullText = "ISNULL";
                brkText = ";";
                if (para != null)
                {
                    otherRelate = para.BalDataRelateForSql;
                    otherFilter = para.BalDataFilterForSql;
                }
            }
            else
            {
                if (para != null)
                {
                    otherRelate = para.BalDataRelateForOracle;
                    otherFilter = para.BalDataFilterForOracle;
                }
            }

            string addJoinStr;
            string ownerJoinStr;

            //保管者行维度
            addJoinStr = CommonService.GetMultiItemJoinSql(ctx, "TI", 
                "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "INNER", false);
            //货主行维度
            ownerJoinStr = CommonService.GetMultiItemJoinSql(ctx, "TI", 
                "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", false);

            //使用MERGE INTO结构合并余额数据
            string sqlAppend = string.Format(
@"/*dialect*/ 
merge into {0} IT using (SELECT {1}(TI.FBASEENDQTY,0) FBASEQTY,{1}(TI.FSECENDQTY,0) FSECQTY,TM.FMATERIALID,TI.FSTOCKORGID
,TI.FAUXPROPID,TKP.FITEMID FKEEPERID,TI.FKEEPERTYPEID,TI.FLOT,TON.FITEMID FOWNERID,TI.FOWNERTYPEID,TSK.FSTOCKID FSTOCKID,TI.FSTOCKLOCID
,TI.FSTOCKSTATUSID,{1}(TB.FID,0) FBOMID,TI.FMTONO,TI.FPROJECTNO
,CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE TI.FPRODUCEDATE END FPRODUCEDATE
,CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE TI.FEXPIRYDATE END FEXPIRYDATE
,TI.FBASEUNITID,TI.FSECUNITID
FROM T_STK_INVBAL TI INNER JOIN T_BD_MATERIAL TM ON TI.FMATERIALID = TM.FMASTERID {2} 
INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID
INNER JOIN T_BD_STOCK TSK ON TI.FSTOCKID = TSK.FMASTERID {3}
LEFT JOIN T_ENG_BOM TB ON TI.FBOMID = TB.FMASTERID {4}
LEFT JOIN T_BD_LOTMASTER TL ON TI.FLOT = TL.FLOTID
{5}
{6}
{7} 
WHERE TI.FSTOCKORGID = {8} AND TI.FBALTYPE = {9} AND TI.FBALDATE = {10} {11} ) IT2 
ON (IT.FMATERIALID = IT2.FMATERIALID AND IT.FSTOCKORGID = IT2.FSTOCKORGID AND IT.FAUXPROPID = IT2.FAUXPROPID 
AND IT.FKEEPERID = IT2.FKEEPERID AND IT.FKEEPERTYPEID = IT2.FKEEPERTYPEID AND IT.FLOT = IT2.FLOT 
AND IT.FOWNERID = IT2.FOWNERID AND IT.FOWNERTYPEID = IT2.FOWNERTYPEID AND IT.FSTOCKID = IT2.FSTOCKID 
AND IT.FSTOCKLOCID = IT2.FSTOCKLOCID AND IT.FSTOCKSTATUSID = IT2.FSTOCKSTATUSID AND IT.FBOMID = IT2.FBOMID 
AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
AND {1}(IT.FPRODUCEDATE,{12}) = {1}(IT2.FPRODUCEDATE,{12})
AND {1}(IT.FEXPIRYDATE,{12}) = {1}(IT2.FEXPIRYDATE,{12}))
WHEN MATCHED THEN
UPDATE SET IT.FBASEQTY = IT.FBASEQTY+IT2.FBASEQTY,IT.FSECQTY=IT.FSECQTY+IT2.FSECQTY
WHEN NOT MATCHED THEN 
INSERT (FMATERIALID,FSTOCKORGID,FAUXPROPID,FKEEPERID,FKEEPERTYPEID,FLOT,FOWNERID,FOWNERTYPEID,FSTOCKID,FSTOCKLOCID
,FSTOCKSTATUSID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEQTY,FBASEUNITID,FSECQTY,FSECUNITID)
VALUES(IT2.FMATERIALID,IT2.FSTOCKORGID,IT2.FAUXPROPID,IT2.FKEEPERID,IT2.FKEEPERTYPEID,IT2.FLOT,IT2.FOWNERID,IT2.FOWNERTYPEID
,IT2.FSTOCKID,IT2.FSTOCKLOCID,IT2.FSTOCKSTATUSID,IT2.FBOMID,IT2.FMTONO,IT2.FPROJECTNO,IT2.FPRODUCEDATE,IT2.FEXPIRYDATE
,IT2.FBASEQTY,IT2.FBASEUNITID,IT2.FSECQTY,IT2.FSECUNITID) {13}", GetherTableName, nullText, matCategory, stockCategory, bomCategory, addJoinStr, ownerJoinStr, otherRelate, stkOrgId, balType, GetDateFormat(dtDate), otherFilter, dateStr, brkText);
            // In the format call, {2} receives the material condition, {3} the stock condition,
            // {4} the BOM condition, {5} and {6} the keeper and owner joins, and {7} the extra
            // join from para.
            resultList.Add(new SqlObject(sqlAppend, paraMter));

            return resultList;
        }

        #region 查询、编辑单据树权限

        public DynamicObjectCollection GetStockBillsInManage(Context ctx)
        {
            // Lists the in/out stock bill tree. A name comes from the node's own localized row,
            // else from T_META_NEEDTYPEBILL_L, else the text 'NAME IS NULL'; nodes without a
            // console permission row get the fixed permission item id passed as {1}. Rows are
            // ordered by FSEQ, and the user's locale id selects the localized rows.
            string sqlFormat = string.Format(
                        @"SELECT DISTINCT B.FFORMID,
                            ISNULL(L1.FNAME,ISNULL(L2.FNAME,'NAME IS NULL')) AS FNAME,
                            B.FPARENTID,B.FISSYSTEM,
                            B.FSEQ,ISNULL(C.FPERMISSIONITEMID,'{1}') AS FPERMISSIONITEMID
                            FROM T_STK_OUTINSTOCKBILL B
                            LEFT JOIN T_STK_OUTINSTOCKBILL_L L1 ON B.FFORMID=L1.FFORMID AND L1.FLOCALEID={0}
                            LEFT JOIN T_META_NEEDTYPEBILL_L L2 ON B.FFORMID=L2.FBILLFORMID AND L2.FLOCALEID={0}
                            LEFT JOIN T_META_ConsoleDetail C ON B.FFORMID=C.FOBJECTID  AND C.FTYPE=1
                            ORDER BY B.FSEQ;
                            ", ctx.UserLocale.LCID, "6e44119a58cb4a8e86f6c385e14a17ad");
            return DBUtils.ExecuteDynamicObject(ctx, sqlFormat);
        }
       
        public int UpdateStockBillInManage(Context ctx, TreeNode node, string type, LocaleValue localeValue = null, string oldFormID = null)
        {
            // Returns 100 when the target form id already exists, 101 when a system node would be
            // deleted, and 1 otherwise. A type other than ADDNODE, DELNODE or EDITGROUP (compared
            // case-insensitively) queues no statement and still returns 1.
            int result = 1;
            string strSql = string.Empty;
            List<SqlParam> paramList = new List<SqlParam>();
            List<SqlObject> bathSql = new List<SqlObject>();
            switch (type.ToUpperInvariant())
            {
                case "ADDNODE":
                    paramList = new List<SqlParam>();
                    paramList.Add(new SqlParam("@FFORMID", DbType.AnsiString, node.id));
                    strSql = "SELECT 1 FROM T_STK_OUTINSTOCKBILL WHERE FFORMID=@FFORMID";   //已存在的节点，直接返回错误
                    if (DBUtils.ExecuteScalar<int>(ctx, strSql, 0, paramList.ToArray()) == 1)
                    {
                        return 100;
                    }

                    // parentid is trimmed, so it must not be null; a blank parent is stored as an
                    // empty string on SQL Server and a single space elsewhere.
                    string parentId = node.parentid.Trim();
                    if (string.IsNullOrWhiteSpace(parentId))
                    {
                        parentId = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";
                    }

                    paramList = new List<SqlParam>();
                    paramList.Add(new SqlParam("@FFORMID", DbType.AnsiString, node.id));
                    paramList.Add(new SqlParam("@FPARENTID", DbType.AnsiString, parentId));

                    // FSEQ is the current maximum plus 1, for example 1 for an empty table.
                    strSql = @"INSERT INTO T_STK_OUTINSTOCKBILL(FFORMID,FPARENTID,FISSYSTEM,FSEQ)
                               VALUES(@FFORMID,@FPARENTID,0,(SELECT ISNULL(MAX(FSEQ),0)+1 FROM T_STK_OUTINSTOCKBILL))";
                    bathSql.Add(new SqlObject(strSql, paramList));
                    // Localized names are added only for top-level system nodes; see
                    // GetInOutManageAddNodeSqls.
                    bathSql.AddRange(GetInOutManageAddNodeSqls(node, localeValue));

                    break;
                case "DELNODE":
                    paramList = new List<SqlParam>();
                    paramList.Add(new SqlParam("@FFORMID", DbType.AnsiString, node.id));
                    strSql = "SELECT 1 FROM T_STK_OUTINSTOCKBILL WHERE FFORMID=@FFORMID AND FISSYSTEM=1"; //系统预置节点不允许删除
                    if (DBUtils.ExecuteScalar<int>(ctx, strSql, 0, paramList.ToArray()) == 1)
                    {
                        return 101;
                    }
                    paramList = new List<SqlParam>();
                    paramList.Add(new SqlParam("@FFORMID", DbType.AnsiString, node.id));
                    // Only non-system rows are deleted, while the localized names of the id are
                    // removed in any case; both statements share one parameter list.
                    strSql = string.Format(
                    @"DELETE T_STK_OUTINSTOCKBILL WHERE FFORMID=@FFORMID AND FISSYSTEM=0;");
                    bathSql.Add(new SqlObject(strSql, paramList));
                    strSql = string.Format(
                            @"DELETE T_STK_OUTINSTOCKBILL_L WHERE FFORMID=@FFORMID;");
                    bathSql.Add(new SqlObject(strSql, paramList));
                    break;
                case "EDITGROUP":
                    // The duplicate check runs only when the id changes, so saving a node under
                    // its own id passes.
                    if (!node.id.Equals(oldFormID))
                    {
                        paramList = new List<SqlParam>();
                        paramList.Add(new SqlParam("@FFORMID", DbType.AnsiString, node.id));
                        strSql = "SELECT 1 FROM T_STK_OUTINSTOCKBILL WHERE FFORMID=@FFORMID";   //编辑节点时，如果修改后的表单在基础数据中有了，则给出提示
                        if (DBUtils.ExecuteScalar<int>(ctx, strSql, 0, paramList.ToArray()) == 1)
                        {
                            return 100;
                        }
                    }
                    bathSql.AddRange(GetInOutManageEditNodeSqls(node, localeValue, oldFormID));
                    break;
            }
            // All statements queued for the chosen type run in one batch; the checks above run
            // before it and return without any change.
            DBUtils.ExecuteBatch(ctx, bathSql);
            return result;
        }

        private IEnumerable<SqlObject> GetInOutManageEditNodeSqls(TreeNode node, LocaleValue localeValue, string oldFormID)
        {
            // Renames the node, re-points its children to the new id, deletes the old id's
            // localized names and, for top-level system nodes with names given, inserts them again
            // under the new id. For any other node the names are deleted and not re-added.
            List<SqlObject> bathSql = new List<SqlObject>();
            List<SqlParam> paramList = new List<SqlParam>();

            paramList.Add(new SqlParam("@FFORMID", DbType.AnsiString, node.id));
            paramList.Add(new SqlParam("@OLDFORMID", DbType.AnsiString, oldFormID));
            string strSql = "UPDATE T_STK_OUTINSTOCKBILL SET FFORMID=@FFORMID\r\n                               WHERE FFORMID=@OLDFORMID;";
            bathSql.Add(new SqlObject(strSql, paramList));

            paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FFORMID", DbType.AnsiString, node.id));
            paramList.Add(new SqlParam("@OLDFORMID", DbType.AnsiString, oldFormID));
            strSql = "UPDATE T_STK_OUTINSTOCKBILL SET FPARENTID=@FFORMID\r\n                               WHERE FPARENTID=@OLDFORMID;";
            bathSql.Add(new SqlObject(strSql, paramList));

            paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@OLDFORMID", DbType.AnsiString, oldFormID));
            strSql = "DELETE T_STK_OUTINSTOCKBILL_L\r\n                               WHERE FFORMID=@OLDFORMID;";
            bathSql.Add(new SqlObject(strSql, paramList));

            //一级节点重新写入多语言名称
            if (string.IsNullOrWhiteSpace(node.parentid) && node.xtype.Equals("system") && localeValue != null)
            {
                // Parameter names get a running number, for example @FNAME1 and @FNAME2, so each
                // insert has its own names; xtype is read only when parentid is blank and is
                // compared with 'system' case-sensitively.
                int i = 0;
                foreach (KeyValuePair<int, string> locale in localeValue)
                {
                    paramList = new List<SqlParam>();
                    i++;
                    paramList.Add(new SqlParam("@FFORMID" + i, DbType.AnsiString, node.id));
                    paramList.Add(new SqlParam("@FLOCALEID" + i, DbType.String, locale.Key));
                    paramList.Add(new SqlParam("@FNAME" + i, DbType.String, locale.Value));
                    strSql = @"INSERT INTO T_STK_OUTINSTOCKBILL_L(FPKID,FFORMID,FLOCALEID,FNAME)
                               VALUES(NEWID(),@FFORMID" + i + ",@FLOCALEID" + i + ",@FNAME" + i + "); ";
                    bathSql.Add(new SqlObject(strSql, paramList));
                }
            }
            return bathSql;
        }

        private IEnumerable<SqlObject> GetInOutManageAddNodeSqls(TreeNode node, LocaleValue localeValue = null)
        {
            // Returns an empty list unless the node is top-level, of xtype 'system' and
            // localeValue is given; in that case it returns one INSERT per locale, with NEWID() as
            // the row key.
            List<SqlObject> bathSql = new List<SqlObject>();
            if (string.IsNullOrWhiteSpace(node.parentid) && node.xtype.Equals("system") && localeValue != null)
            {
                List<SqlParam> paramList = null;
                string strSql = "";
                int i = 0;
                foreach (KeyValuePair<int, string> locale in localeValue)
                {
                    paramList = new List<SqlParam>();
                    i++;
                    paramList.Add(new SqlParam("@FFORMID" + i, DbType.AnsiString, node.id));
                    paramList.Add(new SqlParam("@FLOCALEID" + i, DbType.String, locale.Key));
                    paramList.Add(new SqlParam("@FNAME" + i, DbType.String, locale.Value));
                    strSql = @"INSERT INTO T_STK_OUTINSTOCKBILL_L(FPKID,FFORMID,FLOCALEID,FNAME)
                               VALUES(NEWID(),@FFORMID" + i + ",@FLOCALEID" + i + ",@FNAME" + i + "); ";
                    bathSql.Add(new SqlObject(strSql, paramList));
                }
            }

            return bathSql;
        }

        #endregion
    }
}
