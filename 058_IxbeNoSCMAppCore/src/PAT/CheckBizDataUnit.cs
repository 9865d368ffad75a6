/*
 * Checks that unit IDs stored in current inventory, inventory balances and stock bill entries
 * match the base, auxiliary and stock units set on each material, and writes every mismatch into
 * the PatCheckResult passed in. ExecutePatrolCheckItem records the start time, builds a run id in
 * the tranId field, then runs the inventory, balance and bill checks in that order, all appending
 * to model.CheckResultHeadList. Each check reads its rows sorted by organization and starts a new
 * PatCheckResultHead each time the organization id changes. Every entry carries a localized
 * description and a suggested UPDATE text. The bill check first works out a begin date per
 * organization, has StockBillUnitChecker fill a temporary table, reads it and then drops it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.SCM.Common;
using IxbeNo.Core.PAT;
using IxbeNo.Core.PAT.Model;
using Kingdee.BOS.JSON;
using IxbeNo.Core.SCM.STK;

namespace IxbeNo.SCM.App.Core.PAT
{
    /// <summary>
    /// 业务数据处理规则执行单元入口
    /// </summary>
    public class CheckBizDataUnit : IPatrolMainService
    {
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            // 提取设置开始时间，因为后续下面的CheckResult的Error添加需要用到
            model.BeginTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // Lower-case 32-digit hex GUID with the dashes removed; it is stored in the field and
            // passed to each check, where only the bill check uses it, for StockBillUnitChecker.
            tranId = Guid.NewGuid().ToString().ToLower().Replace("-", "");
            // 单位不一致性检查
            DoInventoryUnitCheck(ctx, tranId, paramter, model);
            DoInvBalUnitCheck(ctx, tranId, paramter, model);
            DoStockBillUnitCheck(ctx, tranId, paramter, model);

            model.EndTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // A single head added by any check marks the whole item as failed; the numeric flag
            // moves together with the enum, "2" for Error and "1" for OK.
            if (model.CheckResultHeadList != null && model.CheckResultHeadList.Count > 0)
            {
                // 结果异常，已经存在异常参数[建议修复]
                model.CheckResult = CheckResult.Error;
                model.CheckResultFlag = "2";
            }
            else
            {
                // 结果正常
                model.CheckResult = CheckResult.OK;
                model.CheckResultFlag = "1";
            }
        }

        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            string beforeDesc = "In Repair";   // 检测前问题描述
            //开始重新检测
            if (beforeDesc == "OK")
            {
                // 检测合格
                model.CheckResult = CheckResult.OK;
            }
        }

        /// <summary>
        /// Run id set by ExecutePatrolCheckItem on every call before the checks run; the checks
        /// receive it as a parameter of the same name.
        /// </summary>
        private string tranId = "";

        /// <summary>
        /// 执行检查工具（库存单位检查）
        /// </summary>
        /// <param name="ctx"></param>
        private void DoInventoryUnitCheck(Context ctx, string tranId, string paramter, PatCheckResult model)
        {
            // Joins each material to its base and stock settings and to every current-inventory
            // row of that material, takes the organization from the material's creating
            // organization, and keeps a row when any of the three unit pairs differs. Names come
            // through left joins filtered by locale, and ISNULL turns a missing translation into a
            // single space.
            string sql = @"SELECT T1.FMATERIALID,T1.FNUMBER FMATNUMBER,ISNULL(T1L.FNAME, ' ') FMATNAME,T2.FORGID,ISNULL(T2L.FNAME, ' ') FORGNAME,TI.FID FINVID,
ISNULL(TIBUL.FNAME, ' ') FIBUNAME,ISNULL(TISUL.FNAME, ' ') FISUNAME,ISNULL(TIUUL.FNAME, ' ') FIUUNAME,
ISNULL(TCBUL.FNAME, ' ') FCBUNAME,ISNULL(TCSUL.FNAME, ' ') FSCUNAME,ISNULL(TCUUL.FNAME, ' ') FCUUNAME,
T1B.FBASEUNITID,ISNULL(T1S.FAUXUNITID, 0) FAUXUNITID,T1S.FSTOREUNITID
FROM T_BD_MATERIAL T1 INNER JOIN T_BD_MATERIALBASE T1B ON T1.FMATERIALID = T1B.FMATERIALID INNER JOIN T_BD_MATERIALSTOCK T1S ON T1.FMATERIALID = T1S.FMATERIALID
INNER JOIN T_STK_INVENTORY TI  ON T1.FMATERIALID = TI.FMATERIALID 
LEFT JOIN T_BD_MATERIAL_L T1L ON T1.FMATERIALID = T1L.FMATERIALID  AND T1L.FLOCALEID = @localeId
INNER JOIN T_ORG_ORGANIZATIONS T2 ON T1.FCREATEORGID = T2.FORGID 
LEFT JOIN T_ORG_ORGANIZATIONS_L T2L ON T2.FORGID = T2L.FORGID AND T2L.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TIBUL ON TIBUL.FUNITID = TI.FBASEUNITID AND TIBUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TISUL ON TISUL.FUNITID = TI.FSECUNITID AND TISUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TIUUL ON TIUUL.FUNITID = TI.FSTOCKUNITID AND TIUUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TCBUL ON TCBUL.FUNITID = T1B.FBASEUNITID AND TCBUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TCSUL ON TCSUL.FUNITID = T1S.FAUXUNITID AND TCSUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TCUUL ON TCUUL.FUNITID = T1S.FSTOREUNITID AND TCUUL.FLOCALEID = @localeId
WHERE T1B.FBASEUNITID <> TI.FBASEUNITID OR T1S.FAUXUNITID <> TI.FSECUNITID OR T1S.FSTOREUNITID <> TI.FSTOCKUNITID ORDER BY T2.FNUMBER,T1.FNUMBER ";
            // Starts at 0, so the first row always opens a new head.
            long orgId = 0;
            List<SqlParam> sqlParam = new List<SqlParam>();
            // Unit, material and organization names are read in the current user's language.
            sqlParam.Add(new SqlParam("@localeId", KDDbType.Int32, ctx.UserLocale.LCID));
            PatCheckResultHead patCheckHead = null;

            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, sqlParam))
            {
                while (dataReader.Read())
                {
                    long value = Convert.ToInt64(dataReader["FORGID"]);
                    // Rows arrive sorted by organization number, so one organization's rows come
                    // together. For example, org ids 100, 100, 200 produce two heads with two
                    // entries and one entry. The finished head is added before the new one
                    // replaces it.
                    if (value != orgId)
                    {
                        if (patCheckHead != null)
                        {
                            //结果异常添加
                            model.CheckResultHeadList.Add(patCheckHead);
                        }
                        patCheckHead = new PatCheckResultHead(0, value, 0);
                        orgId = value;
                    }
                    PatCheckResultEntry patCheckEntry = new PatCheckResultEntry();
                    // For inventory rows the source id is the material id, not the inventory
                    // record id; the inventory id appears only in the suggested statement.
                    patCheckEntry.SrcBillId = Convert.ToInt64(dataReader["FMATERIALID"]);
                    patCheckEntry.SrcBillTypeId = "STK_Inventory"; // 表格标识
                    // Ten placeholders: {0} and {6} are both the organization name. {3}-{5} are
                    // the inventory's base, stock and secondary unit names, and {7}-{9} are the
                    // material's base, stock and auxiliary unit names, in the order the message
                    // lists them.
                    patCheckEntry.Detail = string.Format(ResManager.LoadKDString("即时库存中库存组织为[{0}]中[{1}][{2}]的基本单位[{3}]或库存单位[{4}]或辅单位[{5}]，与 [{6}]的物料的基本单位[{7}]或库存单位[{8}]或辅单位[{9}]不一致。", "004001000021539", SubSystemType.SCM),
                        Convert.ToString(dataReader["FORGNAME"]), Convert.ToString(dataReader["FMATNUMBER"]), Convert.ToString(dataReader["FMATNAME"]), Convert.ToString(dataReader["FIBUNAME"]), Convert.ToString(dataReader["FIUUNAME"]), Convert.ToString(dataReader["FISUNAME"]),
                        Convert.ToString(dataReader["FORGNAME"]), Convert.ToString(dataReader["FCBUNAME"]), Convert.ToString(dataReader["FCUUNAME"]), Convert.ToString(dataReader["FSCUNAME"]));
                    // Only a suggestion stored on the entry and not run here. It sets the
                    // inventory row's three units back to the material's values, and the ISNULL in
                    // the query makes the auxiliary unit 0 when the material has none.
                    patCheckEntry.OperSuggest = string.Format("UPDATE T_STK_INVENTORY SET FBASEUNITID = {0}, FSTOCKUNITID = {1},FSECUNITID = {2} WHERE FID = '{3}' ; ",
                        dataReader["FBASEUNITID"], dataReader["FSTOREUNITID"], dataReader["FAUXUNITID"], dataReader["FINVID"]);
                    // Each entry gets its own timestamp from the time service, taken as the row is
                    // read.
                    patCheckEntry.CreateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                    patCheckHead.CheckResultEntryList.Add(patCheckEntry);
                }
                dataReader.Close();
                // The loop adds a head only when the organization changes, so the last group is
                // added here. With no rows, patCheckHead stays null and nothing is added.
                if (patCheckHead != null)
                {
                    model.CheckResultHeadList.Add(patCheckHead);
                }
            }
        }

        /// <summary>
        /// 执行检查工具（余额表单位检查）
        /// </summary>
        /// <param name="ctx"></param>
        private void DoInvBalUnitCheck(Context ctx, string tranId, string paramter, PatCheckResult model)
        {
            // Same joins as the inventory check but against inventory balances, comparing only the
            // base and auxiliary units. The balance date is selected so it can be shown, and it
            // sorts first.
            string sql = @"SELECT TI.FBALDATE,T1.FMATERIALID,T1.FNUMBER FMATNUMBER,ISNULL(T1L.FNAME, ' ') FMATNAME,T2.FORGID,ISNULL(T2L.FNAME, ' ') FORGNAME,TI.FID FINVID,
ISNULL(TIBUL.FNAME, ' ') FIBUNAME,ISNULL(TISUL.FNAME, ' ') FISUNAME,ISNULL(TCBUL.FNAME, ' ') FCBUNAME,ISNULL(TCSUL.FNAME, ' ') FSCUNAME,T1B.FBASEUNITID,T1S.FAUXUNITID
FROM T_BD_MATERIAL T1 INNER JOIN T_BD_MATERIALBASE T1B ON T1.FMATERIALID = T1B.FMATERIALID INNER JOIN T_BD_MATERIALSTOCK T1S ON T1.FMATERIALID = T1S.FMATERIALID
INNER JOIN T_STK_INVBAL TI  ON T1.FMATERIALID = TI.FMATERIALID 
LEFT JOIN T_BD_MATERIAL_L T1L ON T1.FMATERIALID = T1L.FMATERIALID  AND T1L.FLOCALEID = @localeId
INNER JOIN T_ORG_ORGANIZATIONS T2 ON T1.FCREATEORGID = T2.FORGID 
LEFT JOIN T_ORG_ORGANIZATIONS_L T2L ON T2.FORGID = T2L.FORGID AND T2L.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TIBUL ON TIBUL.FUNITID = TI.FBASEUNITID AND TIBUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TISUL ON TISUL.FUNITID = TI.FSECUNITID AND TISUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TCBUL ON TCBUL.FUNITID = T1B.FBASEUNITID AND TCBUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TCSUL ON TCSUL.FUNITID = T1S.FAUXUNITID AND TCSUL.FLOCALEID = @localeId
WHERE T1B.FBASEUNITID <> TI.FBASEUNITID OR T1S.FAUXUNITID <> TI.FSECUNITID ORDER BY TI.FBALDATE,T2.FNUMBER,T1.FNUMBER ";

            long orgId = 0;
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@localeId", KDDbType.Int32, ctx.UserLocale.LCID));
            PatCheckResultHead patCheckHead = null;

            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, sqlParam))
            {
                while (dataReader.Read())
                {
                    long value = Convert.ToInt64(dataReader["FORGID"]);
                    // Because balance date sorts before organization, one organization can form
                    // several runs. For example, rows (date1, org A), (date1, org B), (date2, org
                    // A) give three heads, two of them for org A.
                    if (value != orgId)
                    {
                        if (patCheckHead != null)
                        {
                            //结果异常添加
                            model.CheckResultHeadList.Add(patCheckHead);
                        }
                        patCheckHead = new PatCheckResultHead(0, value, 0);
                        orgId = value;
                    }
                    PatCheckResultEntry patCheckEntry = new PatCheckResultEntry();
                    // For balances the source id is the balance record id.
                    patCheckEntry.SrcBillId = Convert.ToInt64(dataReader["FINVID"]);
                    patCheckEntry.SrcBillTypeId = "STK_InvBal"; // 表格标识
                    // The balance date is shown with ToShortDateString, so its format follows the
                    // current culture.
                    patCheckEntry.Detail = string.Format(ResManager.LoadKDString("库存余额中[{0}]库存组织为[{1}]中[{2}][{3}]的基本单位[{4}]或辅单位[{5}]，与 [{6}]的物料的基本单位[{7}]或辅单位[{8}]不一致。", "004001000021540", SubSystemType.SCM),
                        Convert.ToDateTime(dataReader["FBALDATE"]).ToShortDateString(), Convert.ToString(dataReader["FORGNAME"]), Convert.ToString(dataReader["FMATNUMBER"]), Convert.ToString(dataReader["FMATNAME"]),
                        Convert.ToString(dataReader["FIBUNAME"]), Convert.ToString(dataReader["FISUNAME"]), Convert.ToString(dataReader["FORGNAME"]), Convert.ToString(dataReader["FCBUNAME"]), Convert.ToString(dataReader["FSCUNAME"]));
                    // Sets the balance row's base and secondary units to the material's base and
                    // auxiliary unit IDs.
                    patCheckEntry.OperSuggest = string.Format("UPDATE T_STK_INVBAL SET FBASEUNITID = {0}, FSECUNITID = {1} WHERE FID = {2} ; ",
                        dataReader["FBASEUNITID"], dataReader["FAUXUNITID"], dataReader["FINVID"]);
                    patCheckEntry.CreateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                    patCheckHead.CheckResultEntryList.Add(patCheckEntry);
                }
                dataReader.Close();
                if (patCheckHead != null)
                {
                    model.CheckResultHeadList.Add(patCheckHead);
                }
            }
        }

        /// <summary>
        /// 执行检查工具（出入库单据单位检查）
        /// </summary>
        /// <param name="ctx"></param>
        private void DoStockBillUnitCheck(Context ctx, string tranId, string paramter, PatCheckResult model)
        {
            List<long> orgIds = new List<long>();
            Dictionary<string, object> orgStartDates = new Dictionary<string, object>();
            // Reads the configured stock start date for every organization; FVALUE holds the date
            // as text.
            string sql = string.Format(@"SELECT FVALUE,FORGID FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY='STK' AND  FKEY='STARTSTOCKDATE' ");

            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (dataReader.Read())
                {
                    // Organizations whose start date is null or blank are left out, so they are
                    // never checked.
                    if (!(dataReader["FVALUE"] is DBNull) && !string.IsNullOrWhiteSpace(Convert.ToString(dataReader["FVALUE"])))
                    {
                        // Dictionary.Add throws ArgumentException if two rows carry the same
                        // organization id.
                        orgStartDates.Add(Convert.ToString(dataReader["FORGID"]), Convert.ToString(dataReader["FVALUE"]));
                        orgIds.Add(Convert.ToInt64(dataReader["FORGID"]));
                    }
                }
                dataReader.Close();
            }

            // No organization has a start date, so the method returns before any temporary table
            // is made.
            if (orgIds.Count < 1)
            {
                return;
            }

            List<OrgDate> orgDates = new List<OrgDate>();
            // Organizations that have a close date take it as their begin date.
            Dictionary<long, DateTime> stkCloseDates = CommonService.GetStkCloseDate(ctx, orgIds);
            foreach (var item in stkCloseDates)
            {
                var od = new OrgDate
                {
                    OrgId = item.Key,
                    BeginDate = item.Value
                };
                orgDates.Add(od);
            }

            // Other organizations fall back to the start date minus one day; for example, a start
            // date on the 10th gives a begin date on the 9th. DateTime.Parse uses the current
            // culture and throws FormatException on text it cannot read.
            foreach (var item in orgStartDates)
            {
                if (item.Value != null && !stkCloseDates.ContainsKey(Convert.ToInt64(item.Key)))
                {
                    var od = new OrgDate
                    {
                        OrgId = Convert.ToInt64(item.Key),
                        BeginDate = DateTime.Parse(item.Value.ToString()).AddDays(-1)
                    };
                    orgDates.Add(od);
                }
            }

            if (orgDates.Count < 1)
            {
                return;
            }

            // 生成检查数据库表并得到表名
            AbstractStockBillDataChecker checker = new StockBillUnitChecker(ctx, orgDates);
            // The checker writes mismatched bill entries into a table and returns its name; a
            // blank name means there is no table and nothing to drop.
            string tableName = checker.GetStockBillErrorData(tranId);

            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }

            // 获取检查结果
            var dbService = ServiceHelper.GetService<IDBService>();
            sql = string.Format("SELECT COUNT(*) FCNT FROM {0}", tableName);
            // Counting first lets an empty result drop the table at once and skip the detail
            // query.
            var count = DBUtils.ExecuteScalar<long>(ctx, sql, 0);

            if (count == 0)
            {
                dbService.DeleteTemporaryTableName(ctx, new string[] { tableName });
                return;
            }

            // Joins each flagged bill entry to its material's units and localized names. The row
            // count goes into the optimizer cardinality hint for TB, and DISTINCT drops duplicate
            // rows from the table. Sorting by stock organization, form, bill number and entry
            // sequence keeps each organization's entries together for grouping.
            sql = string.Format(@"SELECT /*+ cardinality(TB {0})*/ DISTINCT TB.FBASEUNITTABLENAME,TB.FBASEUNITFIELDNAME,TB.FSECUNITTABLENAME,TB.FSECUNITFIELDNAME,TB.FENTRYIDNAME,
TB.FSTOCKORGID,TB.FBILLID,TB.FBILLNO,TB.FFORMID,TB.FENTRYID,TB.FENTRYSEQ,T1.FNUMBER FMATNUMBER,ISNULL(T1L.FNAME, ' ') FMATNAME,
ISNULL(TBBUL.FNAME, ' ') FBBUNAME,ISNULL(TBSUL.FNAME, ' ') FBSUNAME,ISNULL(TMBUL.FNAME, ' ') FMBUNAME,ISNULL(TMSUL.FNAME, ' ') FMSUNAME,ISNULL(T2L.FNAME, ' ') FORGNAME,
T1B.FBASEUNITID,T1S.FAUXUNITID
FROM {1} TB INNER JOIN T_BD_MATERIAL T1 ON TB.FMATERIALID = T1.FMATERIALID 
INNER JOIN T_BD_MATERIALBASE T1B ON T1.FMATERIALID = T1B.FMATERIALID INNER JOIN T_BD_MATERIALSTOCK T1S ON T1.FMATERIALID = T1S.FMATERIALID
LEFT JOIN T_BD_MATERIAL_L T1L ON T1.FMATERIALID = T1L.FMATERIALID  AND T1L.FLOCALEID = @localeId
LEFT JOIN T_ORG_ORGANIZATIONS_L T2L ON TB.FSTOCKORGID = T2L.FORGID AND T2L.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TBBUL ON TBBUL.FUNITID = TB.FBASEUNITID AND TBBUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TBSUL ON TBSUL.FUNITID = TB.FSECUNITID AND TBSUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TMBUL ON TMBUL.FUNITID = T1B.FBASEUNITID AND TMBUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TMSUL ON TMSUL.FUNITID = T1S.FAUXUNITID AND TMSUL.FLOCALEID = @localeId
ORDER BY TB.FSTOCKORGID,TB.FFORMID,TB.FBILLNO,TB.FENTRYSEQ ", count, tableName);

            long orgId = 0;
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@localeId", KDDbType.Int32, ctx.UserLocale.LCID));
            PatCheckResultHead patCheckHead = null;

            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, sqlParam))
            {
                while (dataReader.Read())
                {
                    // Bill entries are grouped by the bill's stock organization, not the
                    // material's creating organization as in the other two checks.
                    long value = Convert.ToInt64(dataReader["FSTOCKORGID"]);
                    if (value != orgId)
                    {
                        if (patCheckHead != null)
                        {
                            //结果异常添加
                            model.CheckResultHeadList.Add(patCheckHead);
                        }
                        patCheckHead = new PatCheckResultHead(0, value, 0);
                        orgId = value;
                    }
                    PatCheckResultEntry patCheckEntry = new PatCheckResultEntry();
                    // Bill id, number, form id, entry id and sequence let the entry point to the
                    // exact bill line.
                    patCheckEntry.SrcBillId = Convert.ToInt64(dataReader["FBILLID"]);
                    patCheckEntry.SrcBillNo = Convert.ToString(dataReader["FBILLNO"]);
                    patCheckEntry.SrcBillTypeId = Convert.ToString(dataReader["FFORMID"]);
                    patCheckEntry.SrcEntryId = Convert.ToInt64(dataReader["FENTRYID"]);
                    patCheckEntry.SrcSeq = Convert.ToInt32(dataReader["FENTRYSEQ"]);
                    // {2} and {3} are the bill line's base and auxiliary unit names; {5} and {6}
                    // are the material's.
                    patCheckEntry.Detail = string.Format(ResManager.LoadKDString("物料明细行[{0}][{1}]的基本单位[{2}]或库存辅单位[{3}]与组织[{4}]中的基本单位[{5}]或库存辅单位[{6}]不一致。", "004001000021541", SubSystemType.SCM),
                        Convert.ToString(dataReader["FMATNUMBER"]), Convert.ToString(dataReader["FMATNAME"]), Convert.ToString(dataReader["FBBUNAME"]), Convert.ToString(dataReader["FBSUNAME"]),
                        Convert.ToString(dataReader["FORGNAME"]), Convert.ToString(dataReader["FMBUNAME"]), Convert.ToString(dataReader["FMSUNAME"]));

                    // The table row says which table and column hold each unit. When both units
                    // are in the same table, one UPDATE sets both columns; otherwise two UPDATEs
                    // are built, each keyed by the same entry-id column and value.
                    if (Convert.ToString(dataReader["FBASEUNITTABLENAME"]).Equals(Convert.ToString(dataReader["FSECUNITTABLENAME"])))
                    {
                        patCheckEntry.OperSuggest = string.Format("UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6} ; ",
                            dataReader["FBASEUNITTABLENAME"], dataReader["FBASEUNITFIELDNAME"], dataReader["FBASEUNITID"],
                            dataReader["FSECUNITFIELDNAME"], dataReader["FAUXUNITID"], dataReader["FENTRYIDNAME"], dataReader["FENTRYID"]);
                    }
                    else
                    {
                        // Example: a base unit held in table A and an auxiliary unit in table B
                        // give "UPDATE A SET base=… WHERE entry=…; UPDATE B SET aux=… WHERE
                        // entry=…;".
                        patCheckEntry.OperSuggest = string.Format("UPDATE {0} SET {1} = {2} WHERE {3} = {4} ; UPDATE {5} SET {6} = {7} WHERE {8} = {9} ; ",
                            dataReader["FBASEUNITTABLENAME"], dataReader["FBASEUNITFIELDNAME"], dataReader["FBASEUNITID"], dataReader["FENTRYIDNAME"],
                            dataReader["FENTRYID"],
                            dataReader["FSECUNITTABLENAME"], dataReader["FSECUNITFIELDNAME"], dataReader["FAUXUNITID"], dataReader["FENTRYIDNAME"], dataReader["FENTRYID"]);
                    }

                    patCheckEntry.CreateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                    patCheckHead.CheckResultEntryList.Add(patCheckEntry);
                }
                dataReader.Close();
                // Adds the last organization's head, which the loop itself never adds.
                if (patCheckHead != null)
                {
                    model.CheckResultHeadList.Add(patCheckHead);
                }
            }

            // Drops the temporary table after its rows have been read. This is the drop point when
            // rows were found; the zero-count path drops it earlier.
            dbService.DeleteTemporaryTableName(ctx, new string[] { tableName });
        }
    }
}
