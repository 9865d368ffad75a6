/*
 * Manages the picked flag (FISPICK 'Y'/'N') on simple production in-stock entries, finds the BOMs
 * for those entries, and shapes forward BOM expansion results. The pick-flag methods run direct
 * SQL against T_SP_INSTOCKENTRY. They use the link rows in T_SP_PICKMTRLDATA to tell whether a
 * picking record still points at an entry. GetBomSourceInfoByInStockEntryId builds the selected
 * entry ids from entry ids or header ids. It first matches each entry to the BOM stored on the
 * entry, then falls back to the entry's material, ranks several candidates with SelectFitBOM, and
 * lets ValidateDataObject turn missing or unaudited rows into validation errors. The forward
 * expansion methods call an MFG service, patch the temp table T_ENG_BomExpandResult and the
 * returned rows, and filter the rows into selectable list rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts.SP;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Data;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.SCM.STK.SP;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.BD.Contracts.MFG;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 简单生产入库单 服务实现
    /// </summary>
    public class SpInStockService : ISpInStockService
    {
        /// <summary>
        /// 修改简单生产入库单拣料状态标识为已拣
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstInStockEntryId">单据体内码列表</param>
        public void UpdateIsPickInInStcokEntry(Context ctx, List<long> lstInStockEntryId)
        {
            // Only positive ids are used, and nothing is sent when none remain. The list is not
            // checked for null, so callers must pass a list.
            if (lstInStockEntryId.Where(w => w > 0).Count() > 0)
            {
                // The ids are joined into the IN text, so [5, 0, 7] becomes "5,7". The FISPICK =
                // 'N' condition leaves rows already marked 'Y' alone, so a repeated call changes
                // no rows.
                string strSql = string.Format("UPDATE T_SP_INSTOCKENTRY SET FISPICK = 'Y' WHERE FENTRYID IN ( {0} ) AND FISPICK = 'N'  ", string.Join(",", lstInStockEntryId.Where(w => w > 0)));
                // The affected row count returned by Execute is not passed back to the caller.
                DBUtils.Execute(ctx, strSql);
            }
        }

        /// <summary>
        /// 重置简单生产入库单拣料状态标识
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstInStockEntryId">单据体内码列表</param>
        public void ResetIsPickInInStcokEntry(Context ctx, List<long> lstInStockEntryId)
        {
            // Unlike UpdateIsPickInInStcokEntry, a null list is accepted here and does nothing.
            if (lstInStockEntryId != null)
            {
                if (lstInStockEntryId.Where(w => w > 0).Count() > 0)
                {
                    // The same id text fills both {0} slots. An entry goes back to 'N' only while
                    // no T_SP_PICKMTRLDATA row of source type 'SP_InStock' still references it.
                    // For example, with entries 5 and 7 where 7 still has a link row, only 5 is
                    // reset.
                    string strSql = string.Format(@"UPDATE T_SP_INSTOCKENTRY AS TSI SET FISPICK = 'N' WHERE TSI.FISPICK = 'Y' AND 
TSI.FENTRYID IN ( {0} ) AND TSI.FENTRYID NOT IN (
SELECT TSP.FSRCENTRYID FROM T_SP_PICKMTRLDATA TSP WHERE TSP.FSRCBILLTYPE  = 'SP_InStock' AND TSP.FSRCENTRYID IN ( {0} ))",
string.Join(",", lstInStockEntryId.Where(w => w > 0)));
                    DBUtils.Execute(ctx, strSql);
                }
            }
        }

        /// <summary>
        /// 根据领料单分录内码，获取简单生产入库单分录内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstPickEntryId">领料单分录Id列表</param>
        /// <returns>简单生产入库单分录Id列表</returns>
        public List<long> GetInStcokEntryByPickMtrlEntryId(Context ctx, List<long> lstPickEntryId)
        {
            // The result starts empty, so a null or empty input returns an empty list rather than
            // null.
            List<long> lstInStockEntryId = new List<long>();
            if (lstPickEntryId != null && lstPickEntryId.Count > 0)
            {
                //过滤>0的
                List<long> lstParam = lstPickEntryId.Where(w => w > 0).ToList();
                // If every id was zero or negative, no query is run and the empty list is
                // returned.
                if (lstParam.Count > 0)
                {
                    // The ids travel as one table-valued parameter that fn_StrSplit turns into
                    // rows for the join. {0} is the distinct id count, used only as a cardinality
                    // hint. Only link rows whose FSRCBILLTYPE is 'SP_InStock' produce results.
                    string strSql = string.Format(@"SELECT T1.FSRCENTRYID FROM T_SP_PICKMTRLDATA T1
INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',', 1)) b) T2 ON T1.FENTRYID = T2.FID WHERE FSRCBILLTYPE  = 'SP_InStock' ", lstParam.Distinct().Count());
                    // The parameter carries the same distinct ids that were counted for the hint,
                    // so the hint and the data agree.
                    SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, lstParam.Distinct().ToArray());
                    using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, param))
                    {
                        while (reader.Read())
                        {
                            // No de-duplication is done. Several picking link rows that point at
                            // one in-stock entry add that entry id several times.
                            lstInStockEntryId.Add(Convert.ToInt64(reader["FSRCENTRYID"]));

                        }
                        reader.Close();
                    }
                }
            }

            // Callers get FSRCENTRYID values in reader order, possibly repeated.
            return lstInStockEntryId;
        }

        /// <summary>
        /// 根据简单生产入库单分录内码，获取所选物料的匹配BOM信息
        /// </summary>
        /// <param name="validationErrorInfos">校验返回Error列表</param>
        /// <param name="ctx">上下文</param>
        /// <param name="lstInStockEntryId">简单生产入库单分录内码</param>
        /// <param name="lstInStockHeadId">简单生产入库单内码</param>
        /// <param name="listFilterString">过滤字符串</param>
        /// <returns>物料BOM信息</returns>
        public DynamicObjectCollection GetBomSourceInfoByInStockEntryId(out List<ValidationErrorInfo> validationErrorInfos, Context ctx, List<long> lstInStockEntryId, List<long> lstInStockHeadId = null, string listFilterString = null)
        {
            // Entry ids win when present; header ids (with the optional filter text) are used only
            // when the entry list is null or empty.
            List<long> selectRows = GetSelectRowsStr(ctx, lstInStockEntryId, lstInStockHeadId, listFilterString);

            // Stays null when no rows are selected, and ValidateDataObject then reports the "no
            // BOM found" error.
            DynamicObjectCollection lstBoms = null;

            // The distinct row count is the cardinality hint for every table-valued parameter in
            // both queries below.
            int iLen = selectRows.Distinct().Count();

            if (iLen > 0)
            {
                // First pass: each entry is joined to the BOM id stored on the entry itself
                // (tsi.fbomid). Only audited ('C') and non-forbidden ('A') BOMs are kept. Header
                // status, owner and org columns come along so the later validation and push can
                // use them without another query.
                string strSelect = string.Format(@"SELECT teb.fid, teb.fnumber, teb.fmaterialid, teb.funitid, 
                                    tsk.fformid AS fsrcbilltype,
                                    tsk.fbillno AS fsrcbillno,
                                    tsi.fid AS fsrcinterid, 
                                    tsi.fentryid AS fsrcentryid, 
                                    tsi.fseq AS fsrcentryseq, 
                                    tsi.frealqty AS fqty,
                                    tsi.fworkshopid AS fworkshopid, 
                                    tsi.fispick AS fispick, 
                                    tsi.funitid AS fsrcunitid, 
                                    tsk.fstockorgid AS fstockorgid, 
                                    tsk.fprdorgid AS fprdorgid,
                                    tsk.fownertypeid AS fownertypeid,
                                    tsk.fownerid AS fownerid,
                                    tsk.fdocumentstatus AS fdocumentstatus,
                                    tsk.fcancelstatus AS fcancelstatus 
                                        FROM t_eng_bom teb, t_sp_instock tsk,t_sp_instockentry tsi
                                        INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',', 1)) b) T2 ON tsi.fentryid = T2.FID 
                                        WHERE tsi.fbomid = teb.fid and tsi.fid = tsk.fid 
                                        and teb.fdocumentstatus = 'C' and teb.fforbidstatus = 'A' ", iLen);
                // The parameter object is kept, because the fallback query reuses it as its @FID
                // parameter.
                SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, selectRows.Distinct().ToArray());
                // Each row is one entry with its matched BOM, under the aliased column names
                // (fsrcentryid, fqty and so on).
                lstBoms = DBUtils.ExecuteDynamicObject(ctx, strSelect, null, null, CommandType.Text, param);

                //选择的分录存在未找到BOM
                //注：lstInStockEntryId是传分录体内码，有些时候老是认为单据体，所以加这个判断处理
                if (lstInStockEntryId != null && lstInStockEntryId.Count() > lstBoms.Count() || (lstInStockEntryId == null || lstInStockEntryId.Count() <= 0))
                {
                    // Because && binds before ||, this block runs when explicit entry ids
                    // outnumber the first-pass matches, or when no entry ids were passed (rows
                    // came from header ids), since then there is no count to compare. With ids [5,
                    // 7] and one match, the fallback runs.
                    string strWhere = "";
                    if (lstBoms.Count > 0)
                    {
                        // Entries that already matched are excluded through a second table
                        // parameter @FSrcID. That way the fallback only looks at entries still
                        // without a BOM, and an entry is not given a second BOM row.
                        strWhere = string.Format(" and tsi.fentryid NOT IN (SELECT /*+ cardinality(T5 {0})*/ FID FROM table(fn_StrSplit(@FSrcID, ',', 1)) T5) ", lstBoms.GetDynamicObjectColumnValues<long>("fsrcentryid").Distinct().Count());
                    }

                    // Fallback: match by material. Any audited, non-forbidden BOM of the entry's
                    // material is a candidate. The last subquery limits materials to those of the
                    // selected entries, and its fbomid test refers to the outer alias tsi, so only
                    // entries without their own BOM id qualify. fisdefault and fbomuse are added
                    // for ranking.
                    strSelect = string.Format(@"select teb.fid, teb.fnumber, teb.fmaterialid, teb.funitid, teb.fisdefault, teb.fbomuse,  
                                    tsk.fformid AS fsrcbilltype,
                                    tsk.fbillno AS fsrcbillno,
                                    tsi.fid AS fsrcinterid, 
                                    tsi.fentryid AS fsrcentryid, 
                                    tsi.fseq AS fsrcentryseq, 
                                    tsi.frealqty AS fqty,
                                    tsi.fworkshopid AS fworkshopid, 
                                    tsi.fispick AS fispick, 
                                    tsi.funitid AS fsrcunitid, 
                                    tsk.fstockorgid AS fstockorgid, 
                                    tsk.fprdorgid AS fprdorgid,
                                    tsk.fownertypeid AS fownertypeid,
                                    tsk.fownerid AS fownerid,
                                    tsk.fdocumentstatus AS fdocumentstatus,
                                    tsk.fcancelstatus AS fcancelstatus 
                                        from t_eng_bom teb inner join t_sp_instockentry tsi on teb.fmaterialid = tsi.fmaterialid
                                        inner join t_sp_instock tsk on tsi.fid = tsk.fid
                                        INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',', 1)) b) T2 ON tsi.fentryid = T2.FID 
                                        where teb.fdocumentstatus = 'C' and teb.fforbidstatus = 'A' 
                                        {1} 
                                        and teb.fmaterialid in ( select tsii.fmaterialid from t_sp_instockentry tsii 
                                            INNER JOIN (select /*+ cardinality(b1 {2})*/ fid from table(fn_StrSplit(@FIID, ',', 1)) b1) T22 ON tsii.fentryid = T22.FID 
                                        WHERE ( tsi.fbomid IS NULL OR tsi.fbomid = 0 ) ) ", iLen, strWhere, iLen);

                    // The parameters go in this order: @FID (reused), then @FSrcID only when
                    // something already matched, then @FIID, which carries the same ids as @FID.
                    List<SqlParam> lstSql = new List<SqlParam>();
                    lstSql.Add(param);
                    if (lstBoms.Count > 0)
                    {
                        param = new SqlParam("@FSrcID", KDDbType.udt_inttable, lstBoms.GetDynamicObjectColumnValues<long>("fsrcentryid").Distinct().ToArray());
                        lstSql.Add(param);
                    }
                    param = new SqlParam("@FIID", KDDbType.udt_inttable, selectRows.Distinct().ToArray());
                    lstSql.Add(param);

                    // This result can hold several candidate BOMs for one entry. SelectFitBOM
                    // narrows that to at most one per entry and appends it to lstBoms.
                    DynamicObjectCollection lstEntrysByBom = DBUtils.ExecuteDynamicObject(ctx, strSelect, null, null, CommandType.Text, lstSql.ToArray());
                    //针对匹配多个BOM的取优的匹配
                    SelectFitBOM(ref lstBoms, ref lstEntrysByBom);
                }
            }

            // Validation always runs, so the error list is filled even when nothing was selected
            // or no BOM was found.
            return ValidateDataObject(ctx, selectRows, ref lstBoms, out validationErrorInfos);
        }
        /// <summary>
        /// Entry ids take precedence; header ids are read only when the entry list is null or
        /// empty. If entry ids are given but all are zero or negative, the result is empty and
        /// header ids are not tried.
        /// </summary>
        private List<long> GetSelectRowsStr(Context ctx, List<long> lstInStockEntryId, List<long> lstInStockHeadId, string listFilterString)
        {
            List<long> selectRows = new List<long>();

	        if (lstInStockEntryId != null && lstInStockEntryId.Count() > 0)
            {
                selectRows = lstInStockEntryId.Where(w => w > 0).ToList();
            }
	        else if (lstInStockHeadId != null && lstInStockHeadId.Count() > 0) //入库单内码
            {
                #region 获取选择行
              
                // The query service reads the entry ids (FEntity_FEntryId) of form SP_InStock for
                // the given headers. listFilterString, when not blank, is added with "and" to the
                // fid condition.
                QueryBuilderParemeter param = new QueryBuilderParemeter()
                {
                    FormId = "SP_InStock",
                    SelectItems = SelectorItemInfo.CreateItems("FEntity_FEntryId"),
                    FilterClauseWihtKey = string.IsNullOrWhiteSpace(listFilterString) ?
                        string.Format(" fid in ( {0} )", string.Join(",", lstInStockHeadId))
                        : string.Format(" fid in ( {0} ) and {1} ", string.Join(",", lstInStockHeadId), listFilterString)
                };
                // The service is closed right after its single query.
                IQueryService qualityQueryService = ServiceFactory.GetService<IQueryService>(ctx);
                DynamicObjectCollection dyColl = qualityQueryService.GetDynamicObjectCollection(ctx, param);
                ServiceFactory.CloseService(qualityQueryService);

                if (dyColl != null && dyColl.Count() > 0)
                {
                    // A row without the field yields 0, which later matches no entry.
                    selectRows = dyColl.Select(w => w.GetDynamicObjectItemValue<long>("FEntity_FEntryId", 0)).ToList();
                }
                #endregion
            }
            return selectRows;
        }        
        /// <summary>
        /// Picks one BOM per source entry from the fallback candidates and appends it to lstBoms.
        /// For example, with candidates B001 (SystemDefault) and B002 (SystemMust), neither flagged
        /// default, B002 wins at the SystemMust step. An entry with no default flag and none of the
        /// three use types gets no row, and ValidateDataObject reports it as missing.
        /// </summary>
        private void SelectFitBOM(ref DynamicObjectCollection lstBoms, ref DynamicObjectCollection dymBoms)
        {
            //默认（1优先级高） >使用状态（1、2、3） > 编码倒序
            IEnumerable<IGrouping<object, DynamicObject>> group = dymBoms.GroupBy(w => w["fsrcentryid"]);
            foreach (IGrouping<object, DynamicObject> item in group)
            {
                // A candidate flagged '1' wins at once. If several are flagged, the first in query
                // order is taken.
                List<DynamicObject> lstDefault = item.Where(w => Convert.ToChar(w["fisdefault"]) == '1').ToList();
                //默认匹配出多条，取第一个默认的
                if (lstDefault.Count() >= 1) { lstBoms.Add(lstDefault.FirstOrDefault()); continue; }

                // Within one use type, the highest fnumber wins because of the descending order.
                DynamicObject bom = item.Where(w => Convert.ToInt32(w["fbomuse"]) == (int)BOMUseType.SystemMust).OrderByDescending(w => w["fnumber"]).FirstOrDefault();
                if (bom != null) { lstBoms.Add(bom); continue; }
                bom = item.Where(w => Convert.ToInt32(w["fbomuse"]) == (int)BOMUseType.SystemDefault).OrderByDescending(w => w["fnumber"]).FirstOrDefault();
                if (bom != null) { lstBoms.Add(bom); continue; }
                bom = item.Where(w => Convert.ToInt32(w["fbomuse"]) == (int)BOMUseType.Operation).OrderByDescending(w => w["fnumber"]).FirstOrDefault();
                if (bom != null) { lstBoms.Add(bom); continue; }
            }
        }
        /// <summary>
        /// Works in three steps. A null or empty lstBoms gives one general error and returns at
        /// once. If fewer BOM rows than selected rows exist, one error is added per unmatched
        /// entry. Finally, rows whose source bill is not audited or is cancelled are removed, each
        /// with an error. lstBoms is pruned in place and returned.
        /// </summary>
        private DynamicObjectCollection ValidateDataObject(Context ctx, List<long> selectRows, ref DynamicObjectCollection lstBoms, out List<ValidationErrorInfo> validationErrorInfos)
        {
            validationErrorInfos = new List<ValidationErrorInfo>();
            ValidationErrorInfo validationErrorInfo;

            #region 1. 是否允许创建校验（根据BOM相关校验）
            // lstBoms is returned as it is, which can be null, so callers should check the error
            // list before using the result.
            if (lstBoms == null || lstBoms.Count <= 0)
            {
                validationErrorInfo = new ValidationErrorInfo(
                                    "",
                                    "0",
                                    0,
                                    0, "0",
                                    Kingdee.BOS.Resource.ResManager.LoadKDString(@"所选分录行均未找到已审核且未禁用的BOM！", "004001030006052", SubSystemType.SCM, new object[0]),
                                    Kingdee.BOS.Resource.ResManager.LoadKDString(@"【简单生产入库单】单据转换校验", "004001030006053", SubSystemType.SCM, new object[0]),
                                    ErrorLevel.Error);
                validationErrorInfos.Add(validationErrorInfo);
                return lstBoms;
            }
            else if (lstBoms.Count < selectRows.Count())
            {
                // fsrcentryid values of the matched rows; any selected id not among them had no
                // usable BOM.
                List<long> entryIds = lstBoms.GetDynamicObjectColumnValues<long>("fsrcentryid");
                List<long> entryId = selectRows.Where(w => !entryIds.Contains(w)).ToList();
                if (entryId.Count > 0)
                {
                    #region
                    // A single query fetches the bill id, bill number and row sequence of every
                    // unmatched entry, so each error can name its bill and row.
                    QueryBuilderParemeter param = new QueryBuilderParemeter()
                    {
                        FormId = "SP_InStock",
                        SelectItems = SelectorItemInfo.CreateItems("FID,FBillNo,FEntity_FSeq,FEntity_FEntryId"),
                        FilterClauseWihtKey = string.Format(" FEntity_FEntryId in ( {0} )", string.Join(",", entryId))
                    };
                    IQueryService qualityQueryService = ServiceFactory.GetService<IQueryService>(ctx);
                    DynamicObjectCollection dyColl = qualityQueryService.GetDynamicObjectCollection(ctx, param);
                    ServiceFactory.CloseService(qualityQueryService);
                    foreach (DynamicObject item in dyColl)
                    {
                        // The bill id fills both id fields of the error, and the entry sequence
                        // fills the row index. The message is filled with the bill number and that
                        // sequence.
                        validationErrorInfo = new ValidationErrorInfo(
                                    "",
                                    Convert.ToString(item.GetDynamicObjectItemValue<long>("FID", 0)),
                                    0,
                                    item.GetDynamicObjectItemValue<int>("FEntity_FSeq", 0), Convert.ToString(item.GetDynamicObjectItemValue<long>("FID", 0)),
                                    string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString(@"{0} 第{1}行 未找到已审核且未禁用的BOM！", "004001030006054", SubSystemType.SCM, new object[0]),
                                                item.GetDynamicObjectItemValue<string>("FBillNo", null),
                                                item.GetDynamicObjectItemValue<int>("FEntity_FSeq", 0)),
                                    Kingdee.BOS.Resource.ResManager.LoadKDString(@"生产入库单下推校验", "004001030006055", SubSystemType.SCM, new object[0]),
                                    ErrorLevel.Error);
                        validationErrorInfos.Add(validationErrorInfo);
                    }
                    #endregion
                }
            }
            #region 剔除不符合下推条件的
            // The loop walks backwards so that RemoveAt does not shift the rows that are still to
            // be checked.
            for (int i = lstBoms.Count - 1; i >= 0; i--)
            {
                string strMessage = string.Empty;

                // A row fails when its source bill is not audited ('C') or its cancel status is
                // not 'A'. Such rows cannot be pushed.
                if (lstBoms[i].GetDynamicObjectItemValue<string>("fdocumentstatus", null) != "C" || lstBoms[i].GetDynamicObjectItemValue<string>("fcancelstatus", null) != "A")
                {
                    strMessage = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString(@"{0} 不是已审核状态，{0} 第{1}行 无法下推！", "004001030006056", SubSystemType.SCM, new object[0]),
                                                       lstBoms[i].GetDynamicObjectItemValue<string>("fsrcbillno", null),
                                                       lstBoms[i].GetDynamicObjectItemValue<int>("fsrcentryseq", 0));
                }
                
                if (!string.IsNullOrWhiteSpace(strMessage))
                {
                    validationErrorInfo = new ValidationErrorInfo(
                                        "",
                                        Convert.ToString(lstBoms[i].GetDynamicObjectItemValue<long>("fsrcinterid", 0)),
                                        0,
                                        lstBoms[i].GetDynamicObjectItemValue<int>("fsrcentryseq", 0), Convert.ToString(lstBoms[i].GetDynamicObjectItemValue<long>("fsrcinterid", 0)),
                                        strMessage,
                                        Kingdee.BOS.Resource.ResManager.LoadKDString(@"生产入库单下推校验", "004001030006055", SubSystemType.SCM, new object[0]),
                                        ErrorLevel.Error);
                    validationErrorInfos.Add(validationErrorInfo);
                    // The failing row is removed, so the caller receives only rows that can be
                    // pushed, while the error explains each row that was dropped.
                    lstBoms.RemoveAt(i);
                }
            }
            #endregion
            #endregion

            return lstBoms;
        }
        /// <summary>
        /// 根据简单生产入库单拣料单关联关系表内码列表修改拣料状态标识为已拣
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstPickMtrlFId">简单生产入库单拣料单关联关系表内码</param>
        public int UpdateIsPickFromPickMtrlBillHead(Context ctx, List<long> lstPickMtrlFId)
        {
            // Returns the affected row count, or 0 when the list is null or has no positive ids.
            if (lstPickMtrlFId != null)
            {
                if (lstPickMtrlFId.Where(w => w > 0).Count() > 0)
                {
                    // Marks every entry referenced by link rows under the given link-table headers
                    // (FID). The link rows are not filtered by FSRCBILLTYPE here, and entries
                    // already 'Y' are not counted.
                    string strSql = string.Format(@"UPDATE T_SP_INSTOCKENTRY SET FISPICK = 'Y' WHERE FENTRYID IN (
 SELECT DISTINCT FSRCENTRYID FROM T_SP_PICKMTRLDATA WHERE FID IN ({0}) ) AND FISPICK = 'N' ",string.Join(",", lstPickMtrlFId.Where(w => w > 0)));
                    return DBUtils.Execute(ctx, strSql);
                }
            }
            return 0;
        }
        /// <summary>
        /// 根据简单生产入库单拣料单关联关系表内码列表根据判断是否还有其他拣料记录重置拣料状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstPickMtrlFId">简单生产入库单拣料单关联关系表内码</param>
        public int ResetIsPickFromPickMtrlBillHead(Context ctx, List<long> lstPickMtrlFId)
        {
            if (lstPickMtrlFId != null)
            {
                if (lstPickMtrlFId.Where(w => w > 0).Count() > 0)
                {
                    // Resets entries linked from the given headers, except those still referenced
                    // by a link row under another header whose picking bill in T_SP_PICKMTRL has
                    // FCANCELSTATUS 'A'. Example: entry 9 is linked by headers 100 and 200, and
                    // the reset is for [100]. If bill 200 is not cancelled, 9 stays 'Y'; if 200 is
                    // cancelled, 9 becomes 'N'. Because the status test sits in WHERE after the
                    // LEFT JOIN, link rows without a bill never keep an entry 'Y'.
                    string strSql = string.Format(@"UPDATE T_SP_INSTOCKENTRY AS TSI SET FISPICK = 'N' WHERE TSI.FISPICK = 'Y' AND 
 TSI.FENTRYID IN ( SELECT DISTINCT FSRCENTRYID FROM T_SP_PICKMTRLDATA WHERE FSRCBILLTYPE  = 'SP_InStock' AND FSRCENTRYID > 0 AND FID IN ({0}) ) 
 AND TSI.FENTRYID NOT IN (  SELECT TSP.FSRCENTRYID FROM T_SP_PICKMTRLDATA TSP LEFT JOIN T_SP_PICKMTRL TP ON TSP.FID = TP.FID 
 WHERE TSP.FSRCBILLTYPE  = 'SP_InStock' AND TSP.FSRCENTRYID IN ( 
 SELECT DISTINCT FSRCENTRYID FROM T_SP_PICKMTRLDATA WHERE FSRCBILLTYPE  = 'SP_InStock' AND FSRCENTRYID > 0 AND FID IN ({0}) ) 
 AND TSP.FID NOT IN ({0}) AND TP.FCANCELSTATUS = 'A')", string.Join(",", lstPickMtrlFId.Where(w => w > 0)));
                    DBUtils.Execute(ctx, strSql);
                    
                }
            }
            return 0;
        }
        #region BOM正查
        /// <summary>
        /// 更改正查临时表来源信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="expandResultTableName">正查结果集临时表</param>
        /// <param name="lstInStockEntryId">简单生产入库单的分录内码列表</param>
        /// <param name="lstInStockHeadId">简单生产入库单内码</param>
        /// <returns></returns>
        private int UpdateBomExpandTmpTableStockInfo(Context ctx, string expandResultTableName, List<long> lstInStockEntryId, List<long> lstInStockHeadId = null)
        {
            // strWhere holds either a comma list of entry ids or a subquery text. Both fit inside
            // the IN (...) of the update below.
            string strWhere = string.Empty;

            if (lstInStockEntryId != null && lstInStockEntryId.Count() > 0)
            {
                strWhere = string.Join(",", lstInStockEntryId.Where(w => w > 0).Distinct());
            }
            else if (lstInStockHeadId != null && lstInStockHeadId.Count() >= 1)
            {
	            // Header ids are turned into a subquery over t_sp_instockentry, so the update
	            // reaches every entry of those bills.
	            strWhere = string.Format(" select fentryid from t_sp_instockentry where fid in ( {0} ) ", string.Join(",", lstInStockHeadId.Where(w => w > 0).Distinct()));
            }

            // Nothing runs when the table name is blank or no ids remain; the method then returns
            // 0.
            if (!string.IsNullOrWhiteSpace(expandResultTableName) && !string.IsNullOrWhiteSpace(strWhere))
            {
                // Owner type and owner are copied from the in-stock header onto the temp rows of
                // the selected entries. The header must match the row's source id, bill number and
                // form id.
                string strSql = string.Format(@"UPDATE {0} AS t1 SET (FOWNERTYPEID, FOWNERID) = 
(SELECT TSK.FOWNERTYPEID, TSK.FOWNERID FROM T_SP_INSTOCK TSK 
WHERE TSK.FID = t1.FSRCINTERID AND TSK.FBILLNO = t1.FSRCBILLNO AND TSK.FFORMID = t1.FSRCFORMID) 
WHERE t1.FSRCENTRYID IN ({1}) "
, expandResultTableName, strWhere);
                return DBUtils.Execute(ctx, strSql);
            }
            return 0;
        }
        /// <summary>
        /// 更改正查临时表供应组织
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="expandResultTableName">正查结果集临时表</param>
        /// <returns></returns>
        private int UpdateBomExpandTmpTableSupplyOrg(Context ctx, string expandResultTableName)
        {
            // The table name is a prefix: the _A and _D companion tables are updated, for example
            // T_ENG_BomExpandResult_A and T_ENG_BomExpandResult_D.
            if (!string.IsNullOrWhiteSpace(expandResultTableName))
            {
                StringBuilder sb_Sql = new StringBuilder();
                sb_Sql.AppendLine(string.Format(@" UPDATE {0}_A AS T0 SET (FSUPPLYORGID)= ", expandResultTableName));
                sb_Sql.AppendLine(string.Format(@" (SELECT T2.FPRDORGID_REG FROM {0}_D T2 WHERE T0.FID=T2.FID AND T0.FENTRYID=T2.FENTRYID) ", expandResultTableName));
                // Only empty supply orgs (null or ≤ 0) are filled from _D's FPRDORGID_REG, so
                // supply orgs already set are kept.
                sb_Sql.AppendLine(@" WHERE T0.FSUPPLYORGID IS NULL OR T0.FSUPPLYORGID<=0 ");
                return DBUtils.Execute(ctx, sb_Sql.ToString());
            }
            return 0;
        }
        /// <summary>
        /// 修改正查BOM实际用量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="expandResultTableName">BOM正查结果集临时表</param>
        /// <returns></returns>
        private int UpdateBomExpandTmpTableActualQty(Context ctx, string expandResultTableName)
        {
            if (!string.IsNullOrWhiteSpace(expandResultTableName))
            {
                // The _A lookup only decides which rows qualify; the values are the row's own FQty
                // and FBaseQty. The EXISTS clause keeps rows without a qualifying _A row from
                // having their actual quantities overwritten with null.
                StringBuilder sb_Sql = new StringBuilder();
                // This fills FActualQty and FBaseActualQty from a correlated subquery on the _A
                // table, only on result rows whose _A row has FISGETSCRAP not '1'.
                sb_Sql.AppendLine(string.Format(@" UPDATE {0} AS T0 SET (FActualQty,FBaseActualQty)= ", expandResultTableName));
                sb_Sql.AppendLine(string.Format(@" (SELECT T0.FQty,T0.FBaseQty FROM {0}_A T1 WHERE T0.FID=T1.FID AND T0.FENTRYID=T1.FENTRYID AND T1.FISGETSCRAP<>'1') ", expandResultTableName));
                sb_Sql.AppendLine(string.Format(@" WHERE EXISTS (SELECT 1 FROM {0}_A T1 WHERE T0.FID=T1.FID AND T0.FENTRYID=T1.FENTRYID AND T1.FISGETSCRAP<>'1') ", expandResultTableName));
                return DBUtils.Execute(ctx, sb_Sql.ToString());
            }
            return 0;
        }
        /// <summary>
        /// 更新生产加工费临时表正查父项实际用量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="expandResultTableName">BOM正查结果集临时表</param>
        /// <returns></returns>
        private int UpdateBomExpandTmpTableParentActualQty(Context ctx, string expandResultTableName, decimal qty)
        {
            if (!string.IsNullOrWhiteSpace(expandResultTableName))
            {
                // Every root row (fbomentryid 0 and fbomlevel 0) in the table gets this quantity,
                // not just one source's root. qty is written into the SQL as text.
                string strSql = string.Format(@"update {0} SET FActualQty = {1} 
 WHERE fbomentryid = 0 and fbomlevel = 0 ", expandResultTableName, qty);
                return DBUtils.Execute(ctx, strSql);
            }
            return 0;
        }
        /// <summary>
        /// 更新正查返回结果父项实际用量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private void UpdateResultParentActualQty(Context ctx, SqlBomExpandOption option,
                                                 ref List<DynamicObject> result)
        {
            // Only the first root row (BomEntryId 0 and BomLevel 0) is handled. Every exit inside
            // uses break, so the loop stops there whether or not a conversion happened. The -1
            // defaults keep rows without these fields from counting as roots.
            foreach (DynamicObject dy in result)
            {
                if (dy.GetDynamicObjectItemValue<long>("BomEntryId", -1) == 0
                        && dy.GetDynamicObjectItemValue<long>("BomLevel", -1) == 0)
                {
                    // The root material's base unit is looked up, because the conversion goes from
                    // that unit to the row's unit.
                    long fMainMableId = dy.GetDynamicObjectItemValue<long>("MATERIALID_Id", 0);
                    IQueryService MFGservice = ServiceFactory.GetService<IQueryService>(ctx);
                    DynamicObject dyMaterial = MFGservice.GetDynamicObjectCollection(ctx,
                                                             new QueryBuilderParemeter
                                                             {
                                                                 FormId = "BD_MATERIAL",
                                                                 SelectItems = SelectorItemInfo.CreateItems(
                                                                     "FMaterialId", "FBaseUnitId"),
                                                                 FilterClauseWihtKey =
                                                                     string.Format("FMaterialId={0}",
                                                                     fMainMableId)
                                                             }).FirstOrDefault();
                    ServiceFactory.CloseService(MFGservice);
                    decimal oldValue = dy.GetDynamicObjectItemValue<decimal>("ActualQty", 0);
                    // If the material is not found, the row keeps its quantity and the loop ends.
                    if (dyMaterial == null) break;
                    var unitconvertservice = IxbeNo.BD.Contracts.ServiceFactory.GetUnitConvertService(ctx);
                    // The rate converts from the material's base unit (FBaseUnitId) to the unit on
                    // the result row (UnitId_Id).
                    IxbeNo.Core.BD.UnitConvert unitconvert = unitconvertservice
                                                                     .GetUnitConvertRate(ctx,
                                                                                         new IxbeNo.Core.BD.ServiceArgs.
                                                                                             GetUnitConvertRateArgs
                                                                                             {
                                                                                                 MaterialId
                                                                                                     =
                                                                                                     fMainMableId,
                                                                                                 SourceUnitId
                                                                                                     =
                                                                                                     dyMaterial.
                                                                                                     GetDynamicObjectItemValue
                                                                                                     <long>("FBaseUnitId", 0),
                                                                                                 DestUnitId
                                                                                                     =
                                                                                                     dy.
                                                                                                     GetDynamicObjectItemValue
                                                                                                     <long>("UnitId_Id", 0)
                                                                                             });
                    IxbeNo.BD.Contracts.ServiceFactory.CloseService(unitconvertservice);
                    if (unitconvert == null) break;
                    //BOS导进的数据可能存在数量与单位不匹配的情况，此处只是为导进的数据显示换算后的数量，不影响业务，实际开始进行追溯裁剪时会进行换算，若报错则提示
                    decimal newValue = unitconvert.ConvertQty(oldValue, "");
                    // When conversion leaves the number unchanged, neither the row nor the temp
                    // table is written.
                    if (oldValue == newValue) break;
                    dy.SetDynamicObjectItemValue("ActualQty", newValue);
                    // The temp table's root rows receive the same value, so the table and the
                    // returned list stay in step.
                    UpdateBomExpandTmpTableParentActualQty(ctx, "T_ENG_BomExpandResult", newValue);
                    break;
                }
            }
        }
        /// <summary>
        /// Same first-root conversion as the overload that takes SqlBomExpandOption; this version
        /// is the one both public expansion methods call.
        /// </summary>
        private void UpdateResultParentActualQty(Context ctx, ref List<DynamicObject> result)
        {
            foreach (DynamicObject dy in result)
            {
                if (dy.GetDynamicObjectItemValue<long>("BomEntryId", -1) == 0
                        && dy.GetDynamicObjectItemValue<long>("BomLevel", -1) == 0)
                {
                    long fMainMableId = dy.GetDynamicObjectItemValue<long>("MATERIALID_Id", 0);
                    IQueryService MFGservice = ServiceFactory.GetService<IQueryService>(ctx);
                    DynamicObject dyMaterial = MFGservice.GetDynamicObjectCollection(ctx,
                                                             new QueryBuilderParemeter
                                                             {
                                                                 FormId = "BD_MATERIAL",
                                                                 SelectItems = SelectorItemInfo.CreateItems(
                                                                     "FMaterialId", "FBaseUnitId"),
                                                                 FilterClauseWihtKey =
                                                                     string.Format("FMaterialId={0}",
                                                                     fMainMableId)
                                                             }).FirstOrDefault();
                    ServiceFactory.CloseService(MFGservice);
                    decimal oldValue = dy.GetDynamicObjectItemValue<decimal>("ActualQty", 0);
                    // A missing base-unit record ends the loop, and ActualQty stays as it came
                    // from the expansion.
                    if (dyMaterial == null) break;
                    var unitconvertservice = IxbeNo.BD.Contracts.ServiceFactory.GetUnitConvertService(ctx);
                    IxbeNo.Core.BD.UnitConvert unitconvert = unitconvertservice
                                                                     .GetUnitConvertRate(ctx,
                                                                                         new IxbeNo.Core.BD.ServiceArgs.
                                                                                             GetUnitConvertRateArgs
                                                                                             {
                                                                                                 MaterialId
                                                                                                     =
                                                                                                     fMainMableId,
                                                                                                 SourceUnitId
                                                                                                     =
                                                                                                     dyMaterial.
                                                                                                     GetDynamicObjectItemValue
                                                                                                     <long>("FBaseUnitId", 0),
                                                                                                 DestUnitId
                                                                                                     =
                                                                                                     dy.
                                                                                                     GetDynamicObjectItemValue
                                                                                                     <long>("UnitId_Id", 0)
                                                                                             });
                    IxbeNo.BD.Contracts.ServiceFactory.CloseService(unitconvertservice);
                    // Without a conversion rate, the root keeps its quantity.
                    if (unitconvert == null) break;
                    //BOS导进的数据可能存在数量与单位不匹配的情况，此处只是为导进的数据显示换算后的数量，不影响业务，实际开始进行追溯裁剪时会进行换算，若报错则提示
                    decimal newValue = unitconvert.ConvertQty(oldValue, "");
                    // With equal values the extra temp-table update is skipped.
                    if (oldValue == newValue) break;
                    dy.SetDynamicObjectItemValue("ActualQty", newValue);
                    // The new quantity is written to every root row of T_ENG_BomExpandResult, not
                    // only to the one in this list.
                    UpdateBomExpandTmpTableParentActualQty(ctx, "T_ENG_BomExpandResult", newValue);
                    break;
                }
            }
        }
        /// <summary>
        /// 根据源单信息，生成BOM正查结果集，获取存料单位用量
        /// 依赖表：生成BOM正查结果集临时表，表名：T_ENG_BomExpandResult
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceData">源单数据</param>
        /// <param name="option">BOM展开选项</param>
        /// <returns>展开结果集</returns>
        public List<DynamicObject> GetBomQueryForwardResult_ForPSV(Context ctx, List<DynamicObject> sourceData
            , MemBomExpandOption_ForPSV option)
        {

            // The updates below refer to T_ENG_BomExpandResult by name, so they depend on the rows
            // the expansion call has left there.
            var mfgService = IxbeNo.BD.Contracts.ServiceFactory.GetMFGServiceForSCM(ctx);
            List<DynamicObject> result = mfgService.GetBomQueryForwardResult_ForPSV(ctx, sourceData, option);
            IxbeNo.BD.Contracts.ServiceFactory.CloseService(mfgService);

            //修改BOM临时表中的数据
            UpdateBomExpandTmpTableActualQty(ctx, "T_ENG_BomExpandResult");
            //为返回结果集实际用量赋值
            foreach (DynamicObject item in result)
            {
                // Repeats the table update in memory: rows not flagged FISGETSCRAP take Qty as
                // ActualQty. A row without the flag counts as false and is copied.
                if (!item.GetDynamicObjectItemValue<bool>("FISGETSCRAP", false))
                {
                    item.SetDynamicObjectItemValue("ActualQty", item.GetDynamicObjectItemValue<decimal>("Qty", 0));
                }
            }
            // The root conversion runs after ActualQty is set, so it converts the copied value.
            UpdateResultParentActualQty(ctx, ref result);
            return result;
        }
        /// <summary>
        /// 根据源单信息，生成BOM正查结果集（过滤掉不必要的数据到待选单据体列表）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceData">源单数据</param>
        /// <param name="option">BOM展开选项</param>
        /// <returns>展开结果集</returns>
        public IEnumerable<ListSelectedRow> GetBomQueryForwardFilterResult_ForPSV(Context ctx, List<DynamicObject> sourceData
            , MemBomExpandOption_ForPSV option, List<long> lstInStockEntryId, List<long> lstInStockHeadId = null)
        {
            // Same expansion as GetBomQueryForwardResult_ForPSV, but the result is filtered into
            // list rows, and the supply org is filled in as well.
            var mfgService = IxbeNo.BD.Contracts.ServiceFactory.GetMFGServiceForSCM(ctx);
            List<DynamicObject> result = mfgService.GetBomQueryForwardResult_ForPSV(ctx, sourceData, option);
            IxbeNo.BD.Contracts.ServiceFactory.CloseService(mfgService);

            // A null or empty result returns an empty collection before any temp-table update
            // runs.
            if (result == null || result.Count <= 0)
            {
                return new ListSelectedRowCollection();
            }

            //修改BOM临时表中的供应组织，可能来源单据上无
            UpdateBomExpandTmpTableSupplyOrg(ctx, "T_ENG_BomExpandResult");

            //修改BOM临时表中的数据
            UpdateBomExpandTmpTableActualQty(ctx, "T_ENG_BomExpandResult");
            // The per-row ActualQty copy done in GetBomQueryForwardResult_ForPSV is not repeated
            // here; only the temp table and the root row are updated.
            UpdateResultParentActualQty(ctx, ref result);
            return ValidateDataObject_ForPSV(ref result, option);
        }
        /// <summary>
        /// 查询已拣数量（审核状态）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ids">ID列表</param>
        /// <param name="isEntryId">true为分录ID，false为单据ID</param>
        /// <returns>已拣数量（审核状态）列表</returns>
        public List<SPInstockPickInfo> GetPickedInstockEntrys(Context ctx, List<long> ids, bool isEntryId)
        {
            // Returns null, not an empty list, for null or empty ids, so callers must check for
            // null.
            if (ids == null || ids.Count < 1)
            {
                return null;
            }

            List<SPInstockPickInfo> lstPickEntryQty = new List<SPInstockPickInfo>();
            // isEntryId chooses the join column: T2.FENTRYID matches the ids as entry ids, T1.FID
            // as bill ids, which returns every picked entry of those bills. Only entries with
            // FISPICK 'Y' come back.
            string strSql = string.Format(@"SELECT T1.FID,T1.FBILLNo,T2.FENTRYID,T2.FSEQ FROM T_SP_INSTOCK T1
INNER JOIN T_SP_INSTOCKENTRY T2 ON T1.FID = T2.FID
INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@FID, ',', 1)) b) T3 ON {1} = T3.FID 
WHERE T2.FISPICK = 'Y'", ids.Distinct().Count(), isEntryId ? "T2.FENTRYID" : " T1.FID");
            SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray());
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, param))
            {
                while (reader.Read())
                {
                    // Columns are read by position, so they must stay in the order of the SELECT
                    // (FID, FBILLNo, FENTRYID, FSEQ).
                    lstPickEntryQty.Add(new SPInstockPickInfo()
                    {
                        BillId = Convert.ToInt64(reader[0]),
                        BillNo = reader[1].ToString(),
                        EntryId = Convert.ToInt64(reader[2]),
                        EntrySeq = Convert.ToInt32(reader[3])
                    });
                }
            }
            return lstPickEntryQty;
        }
        /// <summary>
        /// 简单生产入库单单据体待选列表过滤
        /// </summary>
        /// <param name="lstQueryResult"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        private IEnumerable<ListSelectedRow> ValidateDataObject_ForPSV(ref List<DynamicObject> lstQueryResult, BomExpandOption option)
        {
            //单据体待选列表取BomId为空，否则反展会不准确影响后续反窗
            var filterObj = lstQueryResult.Where(w => w.GetDynamicObjectItemValue<long>("BomEntryId", 0) > 0 &&
                                       w.GetDynamicObjectItemValue<int>("ISSUETYPE", 0) != 7 &&
                                       w.GetDynamicObjectItemValue<string>("MaterialType", null) != Convert.ToString((int)BomMtrlType.BomMtrlAndVirtualMtrl)
                                       && w.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null) != null
                                       && w.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null).GetDynamicObjectItemValue<char>("ForbidStatus", char.MinValue) == (char)Kingdee.BOS.Core.Enums.BOSEnums.Enu_ForbidStatus.KdNormal
                                       && w.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null).GetDynamicObjectItemValue<char>("DocumentStatus", char.MinValue) == (char)Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus.KdApproved
                                       ).ToList();
            // Only child rows (BomEntryId > 0) with a normal, approved material reach this point,
            // excluding ISSUETYPE 7 and BomMtrlAndVirtualMtrl rows. From expansion depth 30
            // upward, rows carrying a BomId are dropped as well.
            if (option.ExpandLevelTo >= 30)
            {
                filterObj = filterObj.Where(w => w.GetDynamicObjectItemValue<object>("BomId", null) == null).ToList();
            }

            // With ExpandVirtualMaterial on, rows whose first MaterialBase entry has ErpClsID "5"
            // are dropped. Rows without MaterialBase data are dropped too.
            if (option.ExpandVirtualMaterial)
            {
                filterObj = filterObj.Where(
                    w => w.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null) != null 
                    && w.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null)
                        .GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialBase", null) != null
                    && w.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null)
                       .GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialBase", null)
                       .FirstOrDefault()
                       .GetDynamicObjectItemValue<string>("ErpClsID", null) != "5"
                       ).ToList();
                
            }
            // Each kept row becomes a list row keyed by Id and EntryId for form SP_InStock. The
            // row index starts at 1 and rises with each addition.
            ListSelectedRowCollection resultColl = new ListSelectedRowCollection();
            foreach (DynamicObject item in filterObj)
            {
                resultColl.Add(new ListSelectedRow(item.GetDynamicObjectItemValue<long>("Id", 0).ToString(), item.GetDynamicObjectItemValue<string>("EntryId", null).ToString(), resultColl.Count + 1, "SP_InStock"));
            }
            return resultColl;
        }
        #endregion
    }
}
