/*
 * Finds materials whose organization copy has a base, stock or auxiliary unit that differs from
 * the copy it was made from, and reports them grouped by using organization.
 * ExecutePatrolCheckItem records the begin and end times around DoMaterialUnitCheck. That method
 * streams query rows into PatCheckResultHead groups added to the shared model. When at least one
 * head was added the result is fault, otherwise OK. Each entry carries a localized message and
 * suggested UPDATE text that copies the source units onto the mismatched row. RepairCheckItem does
 * nothing.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using IxbeNo.Core.PAT;
using IxbeNo.Core.PAT.Model;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;

namespace IxbeNo.SCM.App.Core.PAT
{
    /// <summary>
    /// 物料基本单位、库存单位、辅单位与创建时一致性校验
    /// </summary>
    public class CheckMaterialUnit : IPatrolMainService
    {
        /// <summary>
        /// Set again by each ExecutePatrolCheckItem call to a GUID written as 32 lowercase hex
        /// characters with the dashes removed.
        /// </summary>
        private string tranId = "";

        /// <summary>
        /// 校验项执行入口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="paramter"></param>
        /// <param name="model"></param>
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            // 记录校验开始时间
            model.BeginTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // 生成当前校验任务编号
            tranId = Guid.NewGuid().ToString().ToLower().Replace("-", "");

            // 执行物料基本单位、库存单位、辅单位与创建时一致性校验
            DoMaterialUnitCheck(ctx, tranId, paramter, model);

            // 记录校验结束时间
            model.EndTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            // 结果处理
            if (model.CheckResultHeadList != null && model.CheckResultHeadList.Count > 0)
            {
                // A head is added only for query rows with differing units, so reaching this
                // branch means at least one mismatched material was found.
                model.CheckResult = CheckResult.fault;

                // 设置明细数据异常0，无异常1，系统内异常2
                model.CheckResultFlag = "2";
            }
            else
            {
                model.CheckResult = CheckResult.OK;

                // 设置明细数据异常0，无异常1，系统内异常2
                model.CheckResultFlag = "1";
            }
        }

        /// <summary>
        /// 修复校验项执行入口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="paramter"></param>
        /// <param name="model"></param>
        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            // 修复逻辑暂不支持
        }

        /// <summary>
        /// 物料基本单位、库存单位、辅单位与创建时一致性校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tranId"></param>
        /// <param name="paramter"></param>
        /// <param name="model"></param>
        private void DoMaterialUnitCheck(Context ctx, string tranId, string paramter, PatCheckResult model)
        {
            // 巡检逻辑执行语句
            string sql = @"SELECT T1.FMATERIALID,T1.FNUMBER FMATNUMBER,T2.FORGID,TM.FBASEUNITID,ISNULL(TM.FAUXUNITID, 0) FAUXUNITID,TM.FSTOREUNITID,
ISNULL(T2L.FNAME, ' ') FUORGNAME,ISNULL(T3L.FNAME, ' ') FCORNAME,ISNULL(T1L.FNAME, ' ') FCMNAME,ISNULL(TML.FNAME, ' ') FFMNAME,
ISNULL(TCBUL.FNAME, ' ') FCBUNAME,ISNULL(TCSUL.FNAME, ' ') FCSUNAME,ISNULL(TCAUL.FNAME, ' ') FCAUNAME,
ISNULL(TFBUL.FNAME, ' ') FFBUNAME,ISNULL(TFSUL.FNAME, ' ') FFSUNAME,ISNULL(TFAUL.FNAME, ' ') FFAUNAME
FROM T_BD_MATERIAL T1 INNER JOIN T_BD_MATERIALBASE T1B ON T1.FMATERIALID = T1B.FMATERIALID INNER JOIN T_BD_MATERIALSTOCK T1S ON T1.FMATERIALID = T1S.FMATERIALID
INNER JOIN (SELECT T21.FMATERIALID,T21B.FBASEUNITID,T21S.FSTOREUNITID,T21S.FAUXUNITID FROM T_BD_MATERIAL T21 INNER JOIN T_BD_MATERIALBASE T21B ON T21.FMATERIALID = T21B.FMATERIALID 
             INNER JOIN T_BD_MATERIALSTOCK T21S ON T21.FMATERIALID = T21S.FMATERIALID WHERE T21.FMATERIALID = T21.FMASTERID) TM  ON T1.FMASTERID = TM.FMATERIALID 
INNER JOIN T_ORG_ORGANIZATIONS T2 ON T1.FUSEORGID = T2.FORGID 
LEFT JOIN T_ORG_ORGANIZATIONS_L T2L ON T1.FUSEORGID = T2L.FORGID AND T2L.FLOCALEID = @localeId
LEFT JOIN T_ORG_ORGANIZATIONS_L T3L ON T1.FCREATEORGID = T3L.FORGID AND T3L.FLOCALEID = @localeId
LEFT JOIN T_BD_MATERIAL_L T1L ON T1.FMATERIALID = T1L.FMATERIALID  AND T1L.FLOCALEID = @localeId
LEFT JOIN T_BD_MATERIAL_L TML ON TM.FMATERIALID = TML.FMATERIALID  AND TML.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TCBUL ON T1B.FBASEUNITID = TCBUL.FUNITID  AND TCBUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TCSUL ON T1S.FSTOREUNITID = TCSUL.FUNITID  AND TCSUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TCAUL ON T1S.FAUXUNITID = TCAUL.FUNITID  AND TCAUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TFBUL ON TM.FBASEUNITID = TFBUL.FUNITID  AND TFBUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TFSUL ON TM.FSTOREUNITID = TFSUL.FUNITID  AND TFSUL.FLOCALEID = @localeId
LEFT JOIN T_BD_UNIT_L TFAUL ON TM.FAUXUNITID = TFAUL.FUNITID  AND TFAUL.FLOCALEID = @localeId
WHERE T1B.FBASEUNITID <> TM.FBASEUNITID OR T1S.FSTOREUNITID <> TM.FSTOREUNITID OR T1S.FAUXUNITID <> TM.FAUXUNITID ORDER BY T2.FNUMBER,T1.FNUMBER ";
            // 创建业务数据处理对象
            long preOrgId = 0;
            // The query joins each material row T1 to TM, the row whose FMATERIALID equals its own
            // FMASTERID. It keeps rows where any of the three units differs, so a master row,
            // joined to itself, never qualifies. A NULL auxiliary unit on either side makes that
            // comparison unknown, so a NULL alone does not select a row. Rows are sorted by
            // organization number, then material number.
            List<SqlParam> sps = new List<SqlParam>();
            // The user's locale id drives every *_L join, so names come in the user's language. A
            // missing translation becomes a single space through ISNULL.
            sps.Add(new SqlParam("@localeId", KDDbType.Int32, ctx.UserLocale.LCID));
            PatCheckResultHead head = null;
            // 执行巡检数据查询
            using (var reader = DBUtils.ExecuteReader(ctx, sql, sps))
            {
                // Because of the sort, rows of one using organization arrive together. A change of
                // FORGID therefore closes the current head and opens the next. Since preOrgId
                // starts at 0, the first non-zero FORGID opens the first head.
                while (reader.Read())
                {
                    long fOrgId = Convert.ToInt64(reader["FORGID"]);
                    // 新增巡检单头
                    if (fOrgId != preOrgId)
                    {
                        if (head != null)
                        {
                            model.CheckResultHeadList.Add(head);
                        }
                        // The head is keyed by organization id only; the other two constructor
                        // arguments are passed as 0.
                        head = new PatCheckResultHead(0, fOrgId, 0);
                        preOrgId = fOrgId;
                    }
                    // 处理数据，如不符合规则，则返回对象
                    PatCheckResultEntry entry = new PatCheckResultEntry();
                    entry.SrcBillId = Convert.ToInt64(reader["FMATERIALID"]);
                    // Material number followed by the source material's name. For example, number
                    // M01 and name Bolt give "M01Bolt", and a missing name appends one space.
                    entry.SrcBillNo = Convert.ToString(reader["FMATNUMBER"]) + Convert.ToString(reader["FFMNAME"]);
                    entry.SrcBillTypeId = "BD_Material";
                    // Loads the localized template by resource id and fills the ten slots in
                    // order: number, source name, using organization, the row's three unit names,
                    // creating organization, then the source row's three unit names.
                    entry.Detail = string.Format(ResManager.LoadKDString("[{0}][{1}]物料在组织[{2}]的基本单位[{3}]或库存单位[{4}]或辅单位[{5}]，与创建组织[{6}]的物料的基本单位[{7}]或库存单位[{8}]或辅单位[{9}]不一致。",
                    "004001000021623", SubSystemType.BASE),
                    reader["FMATNUMBER"], reader["FFMNAME"], reader["FUORGNAME"], reader["FCBUNAME"], reader["FCSUNAME"], reader["FCAUNAME"],
                    reader["FCORNAME"], reader["FFBUNAME"], reader["FFSUNAME"], reader["FFAUNAME"]);
                    // The unit ids here come from the source row and FMATERIALID from the
                    // mismatched row. For material 1001 whose source has base unit 10, stock unit
                    // 10 and no auxiliary unit, the text ends with "SET FSTOREUNITID =
                    // 10,FAUXUNITID = 0 WHERE FMATERIALID = 1001 ; ". It is stored as text and not
                    // run here.
                    entry.OperSuggest = string.Format("UPDATE T_BD_MATERIALBASE SET FBASEUNITID = {0} WHERE FMATERIALID = {1} ; UPDATE T_BD_MATERIALSTOCK SET FSTOREUNITID = {2},FAUXUNITID = {3} WHERE FMATERIALID = {4} ; ",
                        reader["FBASEUNITID"], reader["FMATERIALID"],reader["FSTOREUNITID"], reader["FAUXUNITID"], reader["FMATERIALID"]);
                    entry.CreateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                    head.CheckResultEntryList.Add(entry);
                }
                reader.Close();
                // 如果表头行不为空，则收集表头数据
                if (head != null)
                {
                    // Heads are appended only on an organization change, so the last group is
                    // added here. With no rows, head stays null and the list is left as it was.
                    model.CheckResultHeadList.Add(head);
                }
            }
        }
    }
}
