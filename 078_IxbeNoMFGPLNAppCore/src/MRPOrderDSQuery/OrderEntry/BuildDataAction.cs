/*
 * Assembles the rows of the MRP order demand/supply query for one computation run, with every step
 * reading and writing the shared BuildDataOption. Reserve-link headers and their supply entries
 * are read by compute id. Later steps fill placeholder columns such as original demand quantity,
 * parent ids and exception text, then index the rows into keyed groups and build tree entries for
 * the selected rows. The resulting OdEntrys list is then regrouped by level, given BOM
 * replace-group keys and sequence numbers, and enriched with extra detail fields. Most keys have
 * the form "form|bill|entry", with an entry id of 0 or blank turned into empty, so a lookup works
 * only after the method that filled its dictionary has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.App;

using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry
{
    /// <summary>
    /// 构建订单分录行信息
    /// </summary>
    /// <remarks></remarks>
    public class BuildDataAction
    {
        /// <summary>
        /// 获取预留关系及分录预留关系数据
        /// </summary>
        /// <remarks></remarks>
        public virtual void GetRLDatas(Context ctx, BuildDataOption bdOption)
        {
            // The same parameter list is used for both queries below, so headers and entries come
            // from the same computation run.
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, bdOption.ComputeId));
            // Header query with one row per reserve link of the run. Columns selected as 0, ' ' or
            // 0.0 are placeholders: UpdateDemandInfos fills ONeed_Qty and UpdateParentInfos fills
            // ParentInterId, ParentEntryId and ParentSeq. Demand columns appear under both raw and
            // alias names because different methods read different names. BomIdReplaceGroup joins
            // the BOM child id and its replace group, with '0' for each part when no BOM child row
            // is joined.
            string sqlPurge = string.Format(@" 
SELECT T0.FID AS ReserveLinkId, T0.FDEMANDFORMID AS ObjectTypeId_Id, T0.FDEMANDBILLNO AS BillNo, 0 AS BillSeq, 
T0.FDEMANDINTERID AS BillId, T0.FDEMANDENTRYID AS BillEId, 
0 AS AuxPropId_Id, 0 AS BomId_Id, ' ' AS MTONO, T0.FDEMANDDATE AS NeedDate, 
T0.FDEMANDFORMID, T0.FDEMANDINTERID, T0.FDEMANDENTRYID, 
T0.FDEMANDFORMID AS DemandFormId, T0.FDEMANDINTERID AS DemandInterId, T0.FDEMANDENTRYID AS DemandEntryId, 
T0.FMATERIALID AS MaterialId_Id, T0.FBASEDEMANDUNITID AS BaseUnitId_Id, 0.0 AS ONeed_Qty, T0.FBASEDEMANDQTY AS Need_Qty, 
T0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID, T0.FSRCBILLNO, 0 AS FSRCSEQ, 
T0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T0.FPARENTBILLNO, 0 AS FPARENTSEQ,  
T0.FPARENTFORMID AS ParentFormId_Id, 0 AS ParentInterId, 0 AS ParentEntryId, T0.FPARENTBILLNO AS ParentBillNo, 0 AS ParentSeq, 
(CONVERT(VARCHAR(36), ISNULL(TBC.FID, '0')) || CONVERT(VARCHAR(36),ISNULL(TBC.FREPLACEGROUP, '0'))) AS BomIdReplaceGroup 
FROM T_MRP_RESERVELINK T0 
LEFT JOIN T_ENG_BOMCHILD TBC ON TBC.FENTRYID=T0.FBOMENTRYID
WHERE T0.FGENERATEID=@ComputeId 
");
            // The materialized list replaces any RlInfos already on the option.
            DynamicObjectCollection dbCol = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlPurge, null, null, CommandType.Text, sqlParam.ToArray());
            bdOption.RlInfos = dbCol.ToList();

            // Entry query for the supply side of each reserve link. ReserveLinkId is the header's
            // FID, which BuildInfoGroups uses to attach entries to their header. DExpMsg starts as
            // a single space and changes only when FillExceptionMsg finds matching exception rows.
            sqlPurge = string.Format(@" 
SELECT T1.FID AS ReserveLinkId, T1.FENTRYID AS ReserveLinkEntryId, 
T1.FSUPPLYFORMID AS DObjectTypeId_Id, T1.FSUPPLYBILLNO AS DBillNo, 0 AS DBillSeq, T1.FSUPPLYINTERID AS DBillId, T1.FSUPPLYENTRYID AS DBillEId, 
T1.FMATERIALID AS DMaterialId_Id, T1.FBOMID AS DBomId_Id, T1.FAUXPROPID AS DAuxpropId_Id, T1.FMTONO AS DMTONO, N' ' AS DExpMsg, 
T1.FBASEUNITID AS DBaseUnitId_Id, T1.FBASEQTY AS DSupplyQty 
FROM T_MRP_RESERVELINKENTRY T1 WHERE T1.FGENERATEID=@ComputeId 
");
            DynamicObjectCollection dbColE = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlPurge, null, null, CommandType.Text, sqlParam.ToArray());
            bdOption.RleInfos = dbColE.ToList();
        }

        /// <summary>
        /// 获取需求的管理
        /// </summary>
        /// <remarks></remarks>
        public virtual void GetDemandDatas(Context ctx, BuildDataOption bdOption)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, bdOption.ComputeId));
            // Gross demand quantities of the run; FBASEGROSSQTY is later copied into ONeed_Qty by
            // UpdateDemandInfos.
            string sqlPurge = string.Format(@" 
SELECT TDD.FRELATIONFORMID AS DemandFormId, TDD.FRELATIONINTERID AS DemandInterId, TDD.FRELATIONENTRYID AS DemandEntryId, TDD.FBASEGROSSQTY 
FROM T_MRP_DEMANDDATA TDD 
WHERE TDD.FCOMPUTEID=@ComputeId 
");
            DynamicObjectCollection dbCol = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlPurge, null, null, CommandType.Text, sqlParam.ToArray());
            foreach (DynamicObject rlRow in dbCol)
            {
                string formId = rlRow.GetDynamicValue<string>("DemandFormId");
                string interId = rlRow.GetDynamicValue<string>("DemandInterId");
                string entryId = rlRow.GetDynamicValue<string>("DemandEntryId");
                // An entry id of 0 or blank becomes empty so header-level demands share one key
                // shape; e.g. form F, bill 1001, entry 0 gives "F|1001|". UpdateDemandInfos and
                // BuildInfoGroups apply the same rule, so all of them must stay in step.
                entryId = entryId.IsNullOrEmptyOrWhiteSpace() || entryId.Equals("0") ? string.Empty : entryId;
                string key = string.Format("{0}|{1}|{2}", formId, interId, entryId);
                // Indexer assignment means that when two rows share a key, the later row replaces
                // the earlier one.
                bdOption.RelaInfoDemandGroups[key] = rlRow;
            }
        }

        /// <summary>
        /// 获取投料/调整单-采购计划/需求细化的id
        /// </summary>
        /// <remarks></remarks>
        public virtual void GetHsPoRoIds(Context ctx, BuildDataOption bdOption)
        {
            List<long> poIds = new List<long>();
            List<long> roIds = new List<long>();

            SqlParam sqlParam = new SqlParam("@ComputeId", KDDbType.AnsiString, bdOption.ComputeId);
            // Only rows with data source 'O' whose relation form is a plan order or a requirement
            // order are read, so only those two forms can reach the id sets.
            string sqlPurge = @" 
SELECT FRELATIONFORMID, FRELATIONINTERID 
FROM T_MRP_SUPPLYDATA 
WHERE FCOMPUTEID=@ComputeId AND FRELATIONFORMID IN('PLN_PLANORDER','PLN_REQUIREMENTORDER') AND FDATASOURCE='O' ";
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlPurge, sqlParam))
            {
                while (reader.Read())
                {
                    string formId = Convert.ToString(reader["FRELATIONFORMID"]);
                    // Form ids are compared without regard to case, so differently cased stored
                    // values still land in the right list.
                    if (StringUtils.EqualsIgnoreCase(formId, FormIdConst.PLN_PLANORDER))
                    {
                        poIds.Add(Convert.ToInt64(reader["FRELATIONINTERID"]));
                    }
                    else if (StringUtils.EqualsIgnoreCase(formId, FormIdConst.PLN_REQUIREMENTORDER))
                    {
                        roIds.Add(Convert.ToInt64(reader["FRELATIONINTERID"]));
                    }
                }
            }
            // The sets drop repeated bill ids, since several supply rows can point to the same
            // bill.
            bdOption.HsPoIds = new HashSet<long>(poIds);
            bdOption.HsROIds = new HashSet<long>(roIds);
        }

        /// <summary>
        /// 关联计划信息
        /// </summary>
        /// <remarks></remarks>
        public virtual void UpdateDemandInfos(Context ctx, BuildDataOption bdOption)
        {
            // Needs RlInfos from GetRLDatas and RelaInfoDemandGroups from GetDemandDatas; if the
            // dictionary is still empty, every lookup misses and nothing changes.
            if (ListUtils.IsEmpty(bdOption.RlInfos))
            {
                return;
            }
            foreach (DynamicObject rlInfo in bdOption.RlInfos)
            {
                string demandEntryId = rlInfo.GetDynamicValue<string>("DemandEntryId");
                // Same 0-or-blank-to-empty rule as in GetDemandDatas, so a header row's key
                // matches the dictionary's keys.
                demandEntryId = demandEntryId.IsNullOrEmptyOrWhiteSpace() || demandEntryId.Equals("0") ? string.Empty : demandEntryId;
                string dFormId = rlInfo.GetDynamicValue<string>("DemandFormId");
                string dInterId = rlInfo.GetDynamicValue<string>("DemandInterId");
                string dKey = string.Format("{0}|{1}|{2}", dFormId, dInterId, demandEntryId);
                DynamicObject demInfo = null;
                // On a match, ONeed_Qty takes the gross quantity; unmatched rows keep the 0.0
                // placeholder from the header query.
                if (bdOption.RelaInfoDemandGroups.TryGetValue(dKey, out demInfo))
                {
                    rlInfo.SetDynamicObjectItemValue("ONeed_Qty", demInfo.GetDynamicValue<decimal>("FBASEGROSSQTY"));
                }
            }
        }

        /// <summary>
        /// 处理预留关系父关系信息
        /// </summary>
        /// <remarks></remarks>
        public virtual void UpdateParentInfos(Context ctx, BuildDataOption bdOption)
        {
            IOrderDSStateService oDSS = AppServiceContext.GetService<IOrderDSStateService>();
            // The service receives the whole header list. Its rows are read here through
            // FPARENTFORMID, FPARENTINTERID, FPARENTENTRYID and FPARENTSEQ.
            IEnumerable<DynamicObject> prInfos = oDSS.GetReserveLinkParentInfos(ctx, bdOption.RlInfos);
            if (ListUtils.IsEmpty(prInfos))
            {
                return;
            }
            // 按预留关系 组织 分组
            var prInfoGroups = prInfos.GroupBy(g =>
                string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FPARENTFORMID"), g.GetDynamicValue<string>("FPARENTINTERID"), g.GetDynamicValue<string>("FPARENTENTRYID")
            )).ToDictionary(d => d.Key, v => v.First());
            // ToDictionary over First keeps only the first parent row per parent key. Both sides
            // build the key from raw entry ids, without the 0-to-empty rule used in the other
            // methods.
            foreach (DynamicObject rlInfo in bdOption.RlInfos)
            {
                string pKey = string.Format("{0}|{1}|{2}",
                    rlInfo.GetDynamicValue<string>("FPARENTFORMID"), rlInfo.GetDynamicValue<string>("FPARENTINTERID"), rlInfo.GetDynamicValue<string>("FPARENTENTRYID")
                );
                DynamicObject prInfo = null;
                if (prInfoGroups.TryGetValue(pKey, out prInfo))
                {
                    string parentInterId = prInfo.GetDynamicValue<string>("FPARENTINTERID");
                    string parentEntryId = prInfo.GetDynamicValue<string>("FPARENTENTRYID");
                    string parentSeq = prInfo.GetDynamicValue<string>("FPARENTSEQ");
                    // ParentInterId,ParentEntryId,ParentSeq
                    long interId = 0;
                    // Each value is written only if its text parses as a long; otherwise the
                    // column keeps the 0 from the header query, so a blank sequence leaves
                    // ParentSeq at 0.
                    if (long.TryParse(parentInterId, out interId))
                    {
                        rlInfo.SetDynamicObjectItemValue("ParentInterId", interId);
                    }
                    long entryId = 0;
                    if (long.TryParse(parentEntryId, out entryId))
                    {
                        rlInfo.SetDynamicObjectItemValue("ParentEntryId", entryId);
                    }
                    long seq = 0;
                    if (long.TryParse(parentSeq, out seq))
                    {
                        rlInfo.SetDynamicObjectItemValue("ParentSeq", seq);
                    }
                }
            }
        }

        /// <summary>
        /// 计算当前单据之外应，已分配的量
        /// </summary>
        /// <remarks></remarks>
        public virtual void UpdateSupplyInfos(Context ctx, BuildDataOption bdOption)
        {
            if (ListUtils.IsEmpty(bdOption.RleInfos))
            {
                return;
            }
        }

        /// <summary>
        /// 生成异常消息
        /// </summary>
        /// <remarks></remarks>
        public virtual void FillExceptionMsg(Context ctx, BuildDataOption bdOption)
        {
            if (ListUtils.IsEmpty(bdOption.RleInfos))
            {
                return;
            }
            // Filter table of supply (form, bill, entry) triples, used as the row list for the
            // batch query below.
            DataTable ids = new DataTable();
            ids.Columns.Add("FRELATIONFORMID", typeof(string));
            ids.Columns.Add("FRELATIONINTERID", typeof(string));
            ids.Columns.Add("FRELATIONENTRYID", typeof(string));
            DataRow dataRow = null;
            // 临时表去重
            HashSet<string> hsKey = new HashSet<string>();
            foreach (DynamicObject ceInfo in bdOption.RleInfos)
            {
                string objectTypeId = ceInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                if (StringUtils.EqualsIgnoreCase(objectTypeId, FormIdConst.STK_Inventory))
                {
                    // 即时库存不需要生成异常
                    continue;
                }
                string billId = ceInfo.GetDynamicValue<string>("DBillId");
                string billEId = ceInfo.GetDynamicValue<string>("DBillEId");
                // Several entries can point to the same supply line, so the set keeps one filter
                // row per triple.
                string rfKey = string.Format("{0}|{1}|{2}", objectTypeId, billId, billEId);
                if (hsKey.Contains(rfKey))
                {
                    continue;
                }
                hsKey.Add(rfKey);
                dataRow = ids.NewRow();
                dataRow["FRELATIONFORMID"] = objectTypeId;
                dataRow["FRELATIONINTERID"] = billId;
                dataRow["FRELATIONENTRYID"] = billEId;
                ids.Rows.Add(dataRow);
            }
            string sql = string.Empty;
            BatchSqlParam sqlParam = null;
            // 根据列查询条件寻找表名和表别名
            sqlParam = new BatchSqlParam("T_MRP_EXCEPTIONDATA", ids, "");
            sqlParam.TableAliases = "TEXD";
            sqlParam.AddWhereExpression("FRELATIONFORMID", KDDbType.String, "FRELATIONFORMID", "TEXD");
            sqlParam.AddWhereExpression("FRELATIONINTERID", KDDbType.String, "FRELATIONINTERID", "TEXD");
            sqlParam.AddWhereExpression("FRELATIONENTRYID", KDDbType.String, "FRELATIONENTRYID", "TEXD");
            // 取伙伴表的字段必须约这个条件
            string computeId = string.Format("{0}", bdOption.ComputeId).Replace("'", "''");
            sqlParam.AddJoinExpression(
                string.Format(" INNER JOIN T_MRP_NETADJUSTDATA TNAD ON TEXD.FENTRYID=TNAD.FENTRYID AND TEXD.FCOMPUTEID='{0}' AND TNAD.FCOMPUTEID='{0}' ",
                computeId));
            // The TNAD columns feed RptUtils.GetAdjustShow for net-adjust exceptions, and the
            // FRELATION columns rebuild the grouping key.
            StringBuilder fields = new StringBuilder();
            fields.AppendLine(" TEXD.FENTRYID,TEXD.FEXCEPTIONTYPE,TNAD.FADJTYPE,TNAD.FADJDATETIME,TNAD.FDATETIME,TNAD.FBASEADJQTY,TNAD.FADJDAYS, ");
            fields.AppendLine(" TNAD.FSTARTDATE,TEXD.FRELATIONFORMID,TEXD.FRELATIONINTERID,TEXD.FRELATIONENTRYID ");
            DynamicObjectCollection dbCol = DBUtils.ExecuteDynamicObject(ctx, sqlParam, fields.ToString(), "");
            // With no exception rows, every DExpMsg keeps its value from the entry query.
            if (ListUtils.IsEmpty(dbCol))
            {
                return;
            }

            // 异常消息
            Dictionary<string, List<DynamicObject>> excepGroups = new Dictionary<string, List<DynamicObject>>();
            foreach (DynamicObject dynObj in dbCol)
            {
                // The entry id is trimmed here and on the entry side below, so values padded with
                // spaces still match.
                string key = string.Format("{0}|{1}|{2}",
                    dynObj.GetDynamicValue<string>("FRELATIONFORMID"), dynObj.GetDynamicValue<string>("FRELATIONINTERID"),
                    dynObj.GetDynamicValue<string>("FRELATIONENTRYID", string.Empty).Trim());
                if (excepGroups.Keys.Contains(key))
                {
                    excepGroups[key].Add(dynObj);
                }
                else
                {
                    excepGroups.Add(key, new List<DynamicObject>() { dynObj });
                }
            }
            // 匹配异常信息
            foreach (DynamicObject ceInfo in bdOption.RleInfos)
            {
                string pkey = string.Format("{0}|{1}|{2}",
                    ceInfo.GetDynamicValue<string>("DObjectTypeId_Id"), ceInfo.GetDynamicValue<string>("DBillId"),
                    ceInfo.GetDynamicValue<string>("DBillEId", string.Empty).Trim());
                List<DynamicObject> lsDyn = null;
                if (excepGroups.TryGetValue(pkey, out lsDyn))
                {
                    List<string> exceMsgList = new List<string>();
                    // At most three exception rows are read per supply line. The pre-decrement
                    // lets the counter values 2, 1 and 0 pass, and the fourth row drives it to -1
                    // and stops the loop. Rows that give a blank text still use up one of the
                    // three.
                    int msgCount = 3;
                    foreach (DynamicObject excepDyn in lsDyn)
                    {
                        if (--msgCount < 0)
                        {
                            break;
                        }
                        string exType = excepDyn.GetDynamicValue<string>("FEXCEPTIONTYPE");
                        string excepShowMsg = string.Empty;
                        // Net-adjust exceptions get a text built from the adjust columns. Other
                        // types look up a fixed text; an unknown type leaves the message null, and
                        // the check below drops it.
                        if (exType.Equals(((Int32)Enums.PLN_MrpException.MrpExceptionGroup.NetAdjust).ToString("d")))
                        {
                            excepShowMsg = RptUtils.GetAdjustShow(excepDyn);
                        }
                        else
                        {
                            RptUtils.AdjustEnum.TryGetValue(exType, out excepShowMsg);
                        }
                        // Non-blank texts are joined with a full-width semicolon into DExpMsg, so
                        // a match whose texts are all blank sets DExpMsg to an empty string.
                        if (!excepShowMsg.IsNullOrEmptyOrWhiteSpace())
                        {
                            exceMsgList.Add(excepShowMsg);
                        }
                    }
                    // 设置异常字段
                    ceInfo.SetDynamicObjectItemValue("DExpMsg", string.Join("；", exceMsgList));
                }
            }
        }

        /// <summary>
        /// 构建需求2预留2供应分组
        /// </summary>
        /// <remarks></remarks>
        public virtual void BuildInfoGroups(Context ctx, BuildDataOption bdOption)
        {
            // This return also skips the supply loop, so with no headers RlIdInfoGroups and
            // SupInfoGroups are not filled. Rows are appended to lists already in the
            // dictionaries, so a second call adds every row again.
            if (ListUtils.IsEmpty(bdOption.RlInfos))
            {
                return;
            }
            // 需求来源数据组织
            foreach (DynamicObject rlInfo in bdOption.RlInfos)
            {
                string demFormId = rlInfo.GetDynamicValue<string>("DemandFormId");
                string demInterId = rlInfo.GetDynamicValue<string>("DemandInterId");
                string demEntryId = rlInfo.GetDynamicValue<string>("DemandEntryId");
                // Same normalization as GetDemandDatas; BuildODEntrys looks up DemInfoGroups with
                // a key of this shape.
                demEntryId = demEntryId.IsNullOrEmptyOrWhiteSpace() || demEntryId.Equals("0") ? string.Empty : demEntryId;
                // 需求组织
                string demKey = string.Format("{0}|{1}|{2}",
                    demFormId, demInterId, demEntryId);
                if (bdOption.DemInfoGroups.Keys.Contains(demKey))
                {
                    bdOption.DemInfoGroups[demKey].Add(rlInfo);
                }
                else
                {
                    bdOption.DemInfoGroups[demKey] = new List<DynamicObject>() { rlInfo };
                }

                // 需求来源
                string srcFormId = rlInfo.GetDynamicValue<string>("FSRCFORMID");
                string srcInterId = rlInfo.GetDynamicValue<string>("FSRCINTERID");
                string srcEntryId = rlInfo.GetDynamicValue<string>("FSRCENTRYID");
                // Source ids use the same rule, so the key of a source bill at header level also
                // ends with "|".
                srcEntryId = srcEntryId.IsNullOrEmptyOrWhiteSpace() || srcEntryId.Equals("0") ? string.Empty : srcEntryId;
                // 需求来源组织
                string srcKey = string.Format("{0}|{1}|{2}", srcFormId, srcInterId, srcEntryId);
                // Composite key of the demand triple and the source triple joined by '&', e.g.
                // "F|1001|&S|2002|7".
                string demSrcKey = string.Format("{0}&{1}", demKey, srcKey);
                if (bdOption.DemSrcInfoGroups.Keys.Contains(demSrcKey))
                {
                    bdOption.DemSrcInfoGroups[demSrcKey].Add(rlInfo);
                }
                else
                {
                    bdOption.DemSrcInfoGroups[demSrcKey] = new List<DynamicObject>() { rlInfo };
                }

                // 上级需求来源
                string pFormId = rlInfo.GetDynamicValue<string>("FPARENTFORMID");
                string pInterId = rlInfo.GetDynamicValue<string>("FPARENTINTERID");
                string pEntryId = rlInfo.GetDynamicValue<string>("FPARENTENTRYID");
                pEntryId = pEntryId.IsNullOrEmptyOrWhiteSpace() || pEntryId.Equals("0") ? string.Empty : pEntryId;
                // 上层需求组织
                string pKey = string.Format("{0}|{1}|{2}", pFormId, pInterId, pEntryId);
                // Same pairing with the parent triple in front. Each header row enters all three
                // header groups once.
                string preSrcKey = string.Format("{0}&{1}", pKey, srcKey);
                if (bdOption.PreSrcInfoGroups.Keys.Contains(preSrcKey))
                {
                    bdOption.PreSrcInfoGroups[preSrcKey].Add(rlInfo);
                }
                else
                {
                    bdOption.PreSrcInfoGroups[preSrcKey] = new List<DynamicObject>() { rlInfo };
                }
            }
            // 供应来源数据组织
            foreach (DynamicObject rleInfo in bdOption.RleInfos)
            {
                // 预留Id
                long reserveId = rleInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                if (bdOption.RlIdInfoGroups.Keys.Contains(reserveId))
                {
                    bdOption.RlIdInfoGroups[reserveId].Add(rleInfo);
                }
                else
                {
                    bdOption.RlIdInfoGroups[reserveId] = new List<DynamicObject>() { rleInfo };
                }
                string dFormId = rleInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                // Entries without a supply form are left out of SupInfoGroups but stay in
                // RlIdInfoGroups.
                if (dFormId.IsNullOrEmptyOrWhiteSpace())
                {
                    continue;
                }
                string dInterId = rleInfo.GetDynamicValue<string>("DBillId");
                string dEntryId = rleInfo.GetDynamicValue<string>("DBillEId");
                dEntryId = dEntryId.IsNullOrEmptyOrWhiteSpace() || dEntryId.Equals("0") ? string.Empty : dEntryId;
                // 供应来源组织
                string dKey = string.Format("{0}|{1}|{2}",
                    dFormId, dInterId, dEntryId);
                // 供应组织
                if (bdOption.SupInfoGroups.Keys.Contains(dKey))
                {
                    bdOption.SupInfoGroups[dKey].Add(rleInfo);
                }
                else
                {
                    bdOption.SupInfoGroups[dKey] = new List<DynamicObject>() { rleInfo };
                }
            }
        }

        /// <summary>
        /// 篦选出符合条件的行
        /// </summary>
        /// <remarks></remarks>
        public virtual void BuildODEntrys(Context ctx, BuildDataOption bdOption)
        {
            // The query form's metadata supplies the tree entity FTreeEntity and its detail entity
            // FDetail, which BuildTreeAction uses to create the rows.
            FormMetadata md = AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_MRPOrderDSQuery, true) as FormMetadata;
            Entity entity = md.BusinessInfo.GetEntity("FTreeEntity");
            Entity fdEntity = md.BusinessInfo.GetEntity("FDetail");
            BuildTreeAction bta = new BuildTreeAction();
            foreach (DynamicObject selEntry in bdOption.SelEntrys)
            {
                string demFormId = string.Empty;
                // The selected row's relation ids build a key in the same shape as DemInfoGroups;
                // entry 0 becomes empty, so a header-level selection of bill 1001 looks up
                // "F|1001|".
                long demInterId = selEntry.GetDynamicValue<long>("RelationInterId");
                demFormId = selEntry.GetDynamicValue<string>("RelationFormId_Id");
                long demEntryId = selEntry.GetDynamicValue<long>("RelationEntryId");
                // 需求组织
                string demKey = string.Format("{0}|{1}|{2}",
                    demFormId, demInterId, demEntryId.IsNullOrEmptyOrWhiteSpace() || demEntryId == 0 ? string.Empty : demEntryId.ToString());
                List<DynamicObject> demEntrys = null;
                if (bdOption.DemInfoGroups.TryGetValue(demKey, out demEntrys))
                {
                    // SelEntry is set just before each call, so during that call the option holds
                    // the selected row being built. Selections with no demand group add nothing.
                    bdOption.SelEntry = selEntry;
                    bta.AddOneTreeEntrys(entity, fdEntity, demEntrys, bdOption);
                }
            }
        }

        /// <summary>
        /// 更新预留欠量
        /// </summary>
        /// <remarks></remarks>
        public virtual void UpdateOtherQty(Context ctx, IEnumerable<DynamicObject> infos)
        {
            if (ListUtils.IsEmpty(infos))
            {
                return;
            }
            foreach (DynamicObject odEntry in infos)
            {
                // Other_Qty is SumSupply_Qty minus the sum of every other property ending in _Qty
                // except the four excluded names. For example, SumSupply_Qty 100 with two other
                // _Qty columns holding 30 and 50 gives 20; a negative result is stored as is.
                decimal qty = 0;
                decimal supplyQty = odEntry.GetDynamicValue<decimal>("SumSupply_Qty");
                foreach (DynamicProperty prop in odEntry.DynamicObjectType.Properties)
                {
                    // Columns are found by name suffix, so any property added later whose name
                    // ends in _Qty is subtracted unless it is excluded here.
                    if (prop.Name.EndsWith("_Qty")
                        && !StringUtils.EqualsIgnoreCase(prop.Name, "SumSupply_Qty")
                        && !StringUtils.EqualsIgnoreCase(prop.Name, "Other_Qty")
                        && !StringUtils.EqualsIgnoreCase(prop.Name, "Need_Qty")
                        && !StringUtils.EqualsIgnoreCase(prop.Name, "ONeed_Qty"))
                    {
                        qty += odEntry.GetDynamicValue<decimal>(prop.Name);
                    }
                }
                decimal otherQty = supplyQty - qty;
                odEntry.SetDynamicObjectItemValue("Other_Qty", otherQty);
            }
        }

        /// <summary>
        /// 轻度分组，移除中层节点，只留前层和底层的数据
        /// </summary>
        /// <remarks></remarks>
        public virtual void GroupODEntrys(Context ctx, BuildDataOption bdOption)
        {
            if (ListUtils.IsEmpty(bdOption.OdEntrys))
            {
                return;
            }
            // Level-0 rows are kept in their current order. Deeper rows are grouped by PARENTROWID
            // so that a parent's children can be fetched by its ROWID.
            List<DynamicObject> frontOdEntrys = new List<DynamicObject>();
            Dictionary<string, List<DynamicObject>> pOdEntrys = new Dictionary<string, List<DynamicObject>>();
            foreach (DynamicObject odEntry in bdOption.OdEntrys)
            {
                int lv = odEntry.GetDynamicValue<int>("Level");
                if (lv == 0)
                {
                    frontOdEntrys.Add(odEntry);
                }
                else
                {
                    string pRowId = odEntry.GetDynamicValue<string>("PARENTROWID");
                    if (pOdEntrys.Keys.Contains(pRowId))
                    {
                        pOdEntrys[pRowId].Add(odEntry);
                    }
                    else
                    {
                        pOdEntrys.Add(pRowId, new List<DynamicObject>() { odEntry });
                    }
                }
            }
            // The list is rebuilt in place. After clearing, rows above level 0 come back only
            // through GroupTreeAction.AddOneTreeEntrys, which also receives the full parent map.
            bdOption.OdEntrys.Clear();
            GroupTreeAction gta = new GroupTreeAction();
            foreach (DynamicObject frontOd in frontOdEntrys)
            {
                bdOption.OdEntrys.Add(frontOd);
                string rowId = frontOd.GetDynamicValue<string>("ROWID");
                List<DynamicObject> cOdEntrys = null;
                // A level-0 row whose ROWID is not any PARENTROWID is added alone.
                if (pOdEntrys.TryGetValue(rowId, out cOdEntrys))
                {
                    gta.AddOneTreeEntrys(pOdEntrys, cOdEntrys, bdOption);
                }
            }
        }

        /// <summary>
        /// 获取BOM清单替代组ID，指生成级不同，但是清单替代组ID相同的节点类型
        /// </summary>
        public void UpdateEntryBomLevel(Context ctx, BuildDataOption bdOption)
        {
            // Level-0 rows below keep their original BomIdReplaceGroup value.
            if (ListUtils.IsEmpty(bdOption.OdEntrys))
            {
                return;
            }

            // 使用的字段有 OdBillNo  ParentFormId_Id  ParentInterId   ParentEntryId  ObjectTypeId_Id    BillId   BillEId  BomIdReplaceGroup
            foreach (DynamicObject dynSel in bdOption.OdEntrys)
            {
                int level = dynSel.GetDynamicValue<int>("Level");
                if (level == 0)
                {
                    continue;
                }
                string odBillNo = OtherExtend.StringNullTrim(dynSel.GetDynamicValue<string>("OdBillNo"));
                string pFormId = OtherExtend.StringNullTrim(dynSel.GetDynamicValue<string>("ParentFormId_Id"));
                string pInterId = OtherExtend.StringNullTrim(dynSel.GetDynamicValue<string>("ParentInterId"));
                string pEntryId = OtherExtend.StringNullTrim(dynSel.GetDynamicValue<string>("ParentEntryId"));
                string objFormId = OtherExtend.StringNullTrim(dynSel.GetDynamicValue<string>("ObjectTypeId_Id"));
                string objInterId = OtherExtend.StringNullTrim(dynSel.GetDynamicValue<string>("BillId"));
                string objEntryId = OtherExtend.StringNullTrim(dynSel.GetDynamicValue<string>("BillEId"));
                string relateBomInfo = dynSel.GetDynamicValue<string>("BomIdReplaceGroup");
                // Key格式：单据号|父关系单据&自身单据&BOM替代组
                string bomInfoKey = string.Format("{0}|{1}&{2}&{3}|{4}&{5}|{6}",
                    odBillNo, pFormId, pInterId, pEntryId, objFormId, objInterId, relateBomInfo);
                // The value from the header query is replaced by a key that also holds the bill
                // number, the parent triple, and the object form and bill. For example, "MO1",
                // parent P/10/20, object O/30 and group value "5501" give "MO1|P&10&20|O&30|5501".
                // Calling this twice would wrap an already built key again.
                dynSel.SetDynamicObjectItemValue("BomIdReplaceGroup", bomInfoKey);
            }
        }

        /// <summary>
        /// 更新平台标准字段-单据体顺序号
        /// </summary>
        /// <remarks></remarks>
        public void UpdateDetailSeqs(Context ctx, BuildDataOption bdOption)
        {
            // Entry Seq counts 1, 2, ... across OdEntrys in their current order, so it reflects
            // whatever order the earlier steps left. Detail Seq restarts at 1 inside each entry.
            int odSeq = 1;
            foreach (DynamicObject od in bdOption.OdEntrys)
            {
                DynamicObjectCollection dCol = od.GetDynamicValue<DynamicObjectCollection>("Detail");
                int seqNum = 1;
                foreach (DynamicObject dyn in dCol)
                {
                    dyn.SetDynamicObjectItemValue("Seq", seqNum++);
                }
                od.SetDynamicObjectItemValue("Seq", odSeq++);
            }
        }

        /// <summary>
        /// 加载单据体的默认需要取值的字段信息
        /// </summary>
        /// <remarks></remarks>
        public virtual void LoadDetailBillProperty(Context ctx, BuildDataOption bdOption)
        {
            var md = AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_MRPOrderDSQuery, true) as FormMetadata;
            // The query form's ExtDetailFieldMaps operation must exist; without it, no extra
            // detail fields are loaded.
            FormOperation op = md.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtDetailFieldMaps")).FirstOrDefault();
            if (op.IsNullOrEmpty())
            {
                return;
            }
            // The details of all entries are combined into one list so the service is called only
            // once.
            List<DynamicObject> details = new List<DynamicObject>();
            foreach (DynamicObject od in bdOption.OdEntrys)
            {
                DynamicObjectCollection dCol = od.GetDynamicValue<DynamicObjectCollection>("Detail");
                details.AddRange(dCol);
            }
            // No entries, or only empty detail collections, means there is nothing to enrich.
            if (ListUtils.IsEmpty(details))
            {
                return;
            }
            // These keys tell the service which entity and property hold the detail rows, and
            // which fields give each row's bill form, bill id and entry id.
            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = FormIdConst.PLN_MRPOrderDSQuery;
            option.EntryKey = "FDetail";
            option.EntryProp = "Detail";
            option.OperationNumber = "ExtDetailFieldMaps";
            option.BillFormIdKey = "FDObjectTypeId";
            option.BillInterIdKey = "FDBillId";
            option.BillEntryIdKey = "FDBillEId";
            option.Details = details;
            var svr = AppServiceContext.GetService<ISupplyDemandStateRptService>();
            svr.LoadCustPropertyByEFM(ctx, option);
        }
    }
}
