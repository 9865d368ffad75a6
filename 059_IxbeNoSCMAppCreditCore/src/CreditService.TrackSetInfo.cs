/*
 * Builds and removes a per-run temporary table used when rebuilding credit tracking, and adds to a
 * JSON query spec the fields and OR filters that select tracked bill entries.
 * GetRebuildTrackTempTableName creates the table with extra columns for each setting whose
 * business type is A. PrepareTempCreTrackType builds a dynamic type aliased to that table from the
 * same settings, so the two must add the same columns. GetPreviousSetInfo, DealNextSetInfo and
 * DealCurrentSetInfo collect entry IDs from track rows and extend the shared json's TotalFields
 * and ORFilter through CombineString. For entries that have a source bill, the two Deal methods
 * refill the shared table T_CRE_SRCRELATION before calling UpdateDealSrcTrack, and
 * DeleteTrackTempTableName drops the temporary table afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用组件服务实现类
    /// </summary>
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 创建重建事务跟踪临时表
        /// 包含三个核心字段：分录ID，明细ID，基本计量单位数量
        /// 根据计算处理公式匹配增加的额外字段
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="settings">额度计算处理集合</param>
        /// <returns>临时表名</returns>
        public string GetRebuildTrackTempTableName(Context ctx, DynamicObjectCollection settings)
        {
            // The table name comes from the platform's temporary-table service, so each call gets
            // its own name; the caller must later pass it to DeleteTrackTempTableName.
            IDBService dBService = ServiceHelper.GetService<IDBService>();
            string tempTable = dBService.CreateTemporaryTableName(ctx);

            string sqlFields = "FID,FBASEUNITQTY";
            StringBuilder sqlTempIndex = new StringBuilder();
            // The base columns (FOLDID, FID, FBASEUNITQTY, FSRCID, FFLAG) exist for every run, and
            // the statement is left open so the per-setting columns below can be appended, each
            // starting with a comma.
            sqlTempIndex.AppendLine(string.Format("Create Table {0} "
                                                 + "\r\n("
                                                 + "\r\nFOLDID varchar(36) default ' ',"
                                                 + "\r\nFID varchar(36) default ' ',"
                                                 + "\r\nFBASEUNITQTY decimal(23,10) default 0,"
                                                 + "\r\nFSRCID varchar(36) default ' ',"
                                                 + "\r\nFFLAG varchar(20) default ' ' ", tempTable));
            // Only settings whose FBIZTYPE equals A, ignoring case, add columns, which is the same
            // rule PrepareTempCreTrackType applies when it builds the matching dynamic type.
            foreach (DynamicObject set in settings)
            {
                if (StringUtils.EqualsIgnoreCase(Convert.ToString(set["FBIZTYPE"]), "A"))
                {
                    string cplfId = Convert.ToString(set["FENTRYIDFIELD"]);
                    string cpriceField = Convert.ToString(set["FPRICEFIELD"]);
                    string cbillField = Convert.ToString(set["FSRCFORMIDFIELD"]);
                    // The second source-form column is the configured source-form field name with
                    // LAST appended, so a setting with source field S adds both S and SLAST.
                    string cbillLFiled = cbillField + "LAST";
                    string cisPushField = Convert.ToString(set["FISPUSHFIELD"]);

                    // Each A setting adds five columns: entry ID as int, price as decimal(23,10),
                    // source form as varchar(255), its LAST copy as varchar(36), and push flag as
                    // varchar(255); all default to 0 or a single space, never NULL.
                    sqlTempIndex.AppendLine(string.Format(",{0} int default 0 ", cplfId));
                    sqlTempIndex.AppendLine(string.Format(",{0} decimal(23,10) default 0 ", cpriceField));
                    sqlTempIndex.AppendLine(string.Format(",{0} varchar(255) default ' ' ", cbillField));
                    sqlTempIndex.AppendLine(string.Format(",{0} varchar(36) default ' ' ", cbillLFiled));
                    sqlTempIndex.AppendLine(string.Format(",{0} varchar(255) default ' ' ", cisPushField));

                    sqlFields = string.Format("{0},{1},{2},{3},{4},{5}",
                                               sqlFields, cplfId, cpriceField, cbillField, cbillLFiled, cisPushField);
                }
            }
            // The closing parenthesis is appended only after all settings are processed, so the
            // SQL is a single CREATE TABLE covering the base and configured columns.
            sqlTempIndex.AppendLine(")");

            // The scope uses TransactionScopeOption.Suppress, so the CREATE TABLE and CREATE INDEX
            // statements run outside any transaction the caller has open.
            using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(ctx, sqlTempIndex.ToString());

                //创建临时索引
                if (IsSettingCreditBill(settings, "SAL_SaleOrder"))
                {
                    // The index name ends in a yyMMddHHmmssfff timestamp (15 digits down to
                    // milliseconds), and each bill type has a distinct prefix, so indexes created
                    // in the same millisecond by this call still have different names.
                    string tempIndexName1 = string.Format("IDX_TMTRKSO{0}", DateTime.Now.ToString("yyMMddHHmmssfff"));
                    // The indexed column is a fixed name for each bill type, so it has to be one
                    // of the entry-ID columns added from that bill's A setting above.
                    string tempIndexSql1 = string.Format("CREATE INDEX {0} ON {1} (FSOENTRYID)", tempIndexName1, tempTable);
                    DBUtils.Execute(ctx, tempIndexSql1);
                }
                // Each index is created only when IsSettingCreditBill finds an A setting for that
                // form ID, so a run with no outbound-stock setting builds no index on FOUTENTRYID.
                if (IsSettingCreditBill(settings, "SAL_OUTSTOCK"))
                {
                    string tempIndexName2 = string.Format("IDX_TMTRKOUT{0}", DateTime.Now.ToString("yyMMddHHmmssfff"));
                    string tempIndexSql2 = string.Format("CREATE INDEX {0} ON {1} (FOUTENTRYID)", tempIndexName2, tempTable);
                    DBUtils.Execute(ctx, tempIndexSql2);
                }
                if (IsSettingCreditBill(settings, "AR_receivable"))
                {
                    string tempIndexName3 = string.Format("IDX_TMTRKAR{0}", DateTime.Now.ToString("yyMMddHHmmssfff"));
                    string tempIndexSql3 = string.Format("CREATE INDEX {0} ON {1} (FARENTRYID)", tempIndexName3, tempTable);
                    DBUtils.Execute(ctx, tempIndexSql3);
                }
                if (IsSettingCreditBill(settings, "SAL_DELIVERYNOTICE"))
                {
                    string tempIndexName4 = string.Format("IDX_TMTRKDE{0}", DateTime.Now.ToString("yyMMddHHmmssfff"));
                    string tempIndexSql4 = string.Format("CREATE INDEX {0} ON {1} (FDELIVERYENTRYID)", tempIndexName4, tempTable);
                    DBUtils.Execute(ctx, tempIndexSql4);
                }
                if (IsSettingCreditBill(settings, "SAL_ConsignmentSettle"))
                {
                    string tempIndexName5 = string.Format("IDX_TMTRKCS{0}", DateTime.Now.ToString("yyMMddHHmmssfff"));
                    string tempIndexSql5 = string.Format("CREATE INDEX {0} ON {1} (FSETTLEENTRYID)", tempIndexName5, tempTable);
                    DBUtils.Execute(ctx, tempIndexSql5);
                }
                if (IsSettingCreditBill(settings, "CP_BBCOrder"))
                {
                    string tempIndexName6 = string.Format("IDX_TMTRKBC{0}", DateTime.Now.ToString("yyMMddHHmmssfff"));
                    string tempIndexSql6 = string.Format("CREATE INDEX {0} ON {1} (FBBCENTRYID)", tempIndexName6, tempTable);
                    DBUtils.Execute(ctx, tempIndexSql6);
                }
                // Complete is called before returning, so the scope ends normally; the name is
                // returned whether or not any index was created.
                scope.Complete(); //提交事务
                return tempTable;
            }
        }

        /// <summary>
        /// 判断额度计算处理集合中是否有对应的单据
        /// 单据的业务类型限定为A
        /// </summary>
        /// <param name="settings">额度计算处理集合</param>
        /// <param name="formId">单据标识</param>
        /// <returns>是否存在</returns>
        private bool IsSettingCreditBill(DynamicObjectCollection settings, string formId)
        {
            // Form ID and business type are both compared ignoring case, so a row with fbillformid
            // sal_saleorder and type a matches SAL_SaleOrder.
            IEnumerable<DynamicObject> enumable = settings.Where(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p["fbillformid"]), formId) &&
                                                                      StringUtils.EqualsIgnoreCase(Convert.ToString(p["FBIZTYPE"]), "A"));
            // The result is true as soon as at least one setting row matches both conditions;
            // duplicate matching rows do not change the answer.
            if (ObjectUtils.IsNullOrEmpty(enumable) || enumable.Count() == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除事务跟踪临时表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tempTable">临时表名</param>
        /// <param name="isTransScope">是否事务语句</param>
        public void DeleteTrackTempTableName(Context ctx, string tempTable, bool isTransScope)
        {
            try
            {
                // When isTransScope is true the name is handed back to
                // IDBService.DeleteTemporaryTableName; otherwise ICommonService.RealDropTempTable
                // is asked to drop the table.
                if(isTransScope)
                {
                    IDBService service = ServiceHelper.GetService<IDBService>();
                    service.DeleteTemporaryTableName(ctx, new string[] { tempTable });
                }
                else
                {
                    ICommonService service = ServiceHelper.GetService<ICommonService>();
                    service.RealDropTempTable(ctx, new List<string> { tempTable });
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged under the CRE category and then swallowed, so the caller
                // is never told whether the table was removed.
                Logger.Error("CRE", ex.Source, ex);
            }
        }

        /// <summary>
        /// 根据基本处理计算公式处理获取前续单据的相关数据
        /// </summary>
        /// <param name="set">基本处理计算公式</param>
        /// <param name="tracks">事物跟踪列表</param>
        /// <param name="json">查询条件json</param>
        private void GetPreviousSetInfo(DynamicObject set, DynamicObjectCollection tracks, ref JSONObject json)
        {
            // The same four configured names used in the temp table (entry ID, price, source form
            // and push flag) are read again here, with the LAST variant derived the same way.
            string entryField = Convert.ToString(set["FENTRYIDFIELD"]);
            string priceField = Convert.ToString(set["FPRICEFIELD"]);
            string srcFormIdField = Convert.ToString(set["FSRCFORMIDFIELD"]);
            string srcOldFormIdField = srcFormIdField + "LAST";
            string isPushField = Convert.ToString(set["FISPUSHFIELD"]);
            string billFormId = Convert.ToString(set["FBillFormId"]);

            // The fields are appended in the order entry, price, source form, push flag, source
            // form LAST, which is not the order the temp table columns were created in.
            string newDateFields = string.Format("{0},{1},{2},{3},{4}", entryField, priceField, srcFormIdField, isPushField, srcOldFormIdField);

            List<string> list = new List<string>();
            // Each track's entry value must convert to a 64-bit integer; zero IDs are skipped and
            // repeats are kept once, so IDs 101, 0, 101, 205 give the list 101, 205.
            foreach (DynamicObject track in tracks)        // 单据行上对应的明细ID的集合，用于无源头的生成条件过滤
            {
                string fentryId = Convert.ToString(track[entryField]);
                if (Convert.ToInt64(fentryId) != 0 && !list.Contains(fentryId))
                {
                    list.Add(fentryId);
                }
            }
            string orFilterStr = "";
            // With no non-zero IDs the filter stays empty, and CombineString then leaves ORFilter
            // as it was instead of adding an empty clause.
            if (list.Count > 0)
            {
                // The IDs are joined without quotes, which gives a clause such as entryField in
                // (101,205) that relies on the entry column being numeric.
                string entryIds = ListUtils.JoinEx(list, ",");
                orFilterStr = string.Format(" {0} in ({1})", entryField, entryIds);
            }

            string totalFields = Convert.ToString(json["TotalFields"]);
            // TotalFields and ORFilter accumulate across calls for different settings, and each
            // call appends to whatever earlier calls wrote into the same json.
            json["TotalFields"] = CombineString(totalFields, newDateFields, ",");
            string orFilter = Convert.ToString(json["ORFilter"]);
            json["ORFilter"] = CombineString(orFilter, orFilterStr, " OR ");
        }
        /// <summary>
        /// 根据计算公式按单据处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="set">基本处理计算公式</param>
        /// <param name="settings">基本处理公式集合</param>
        /// <param name="tracks">业务跟踪集合</param>
        /// <param name="tempTable">临时表</param>
        /// <param name="tmpcreTrackObjectType">临时表的动态类型对象</param>
        /// <param name="json">查询条件json</param>
        private void DealNextSetInfo(Context ctx, DynamicObject set, DynamicObjectCollection settings, DynamicObjectCollection tracks, string tempTable
            , DynamicObjectType tmpcreTrackObjectType, ref JSONObject json)
        {
            string entryField = Convert.ToString(set["FENTRYIDFIELD"]);
            string priceField = Convert.ToString(set["FPRICEFIELD"]);
            string srcFormIdField = Convert.ToString(set["FSRCFORMIDFIELD"]);
            string srcOldFormIdField = srcFormIdField + "LAST";
            string isPushField = Convert.ToString(set["FISPUSHFIELD"]);
            string billFormId = Convert.ToString(set["FBillFormId"]);
            string totalFields = Convert.ToString(json["TotalFields"]);
            //第一步 先整单关联for 循环
            IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
            // The form metadata for the setting's bill is loaded here, while DealCurrentSetInfo
            // takes an already-loaded BusinessInfo from its caller.
            BusinessInfo businfo = (service.Load(ctx, billFormId, true) as FormMetadata).BusinessInfo;
            string entrtTable = businfo.GetEntity(set["FENTRYKEY"].ToString()).TableName;
            string entityPkInSql = businfo.GetEntity(set["FENTRYKEY"].ToString()).EntryPkFieldName;
            string baseUnitQtyField = set["FBASEUNITQTY"].ToString();
            // If the configured base-unit-quantity key is not a field of the bill, the method
            // returns without touching json, the temp table or any shared table.
            Field baseUnitQtyFieldInfo = businfo.GetField(baseUnitQtyField);
            if (ObjectUtils.IsNullOrEmpty(baseUnitQtyFieldInfo))
            {
                return;
            }
            string baseUnitQtyTable = baseUnitQtyFieldInfo.Entity.TableName;
            // A field stored in a suffixed side table is read from table name plus underscore plus
            // suffix; for example, with suffix A the table becomes T_X_A for base table T_X.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseUnitQtyFieldInfo.Suffix))
            {
                baseUnitQtyTable = baseUnitQtyTable + "_" + baseUnitQtyFieldInfo.Suffix;
            }
            string baseUnitQtySqlField = baseUnitQtyFieldInfo.FieldName;
            //获取到明细ID集合
            List<string> list = new List<string>();
            string currentSrcFormID = "";
            string entryids = "";
            List<string> listSrcFormIDs = new List<string>();
            // Only tracks that add a new non-zero entry ID are used to read the source form, and
            // the first non-empty LAST value found is kept, so listSrcFormIDs ends up holding at
            // most one form ID.
            foreach (DynamicObject track in tracks)        // 有源头的生成出的操作
            {
                string fentryId = Convert.ToString(track[entryField]);
                if (Convert.ToInt64(fentryId) != 0 && !list.Contains(fentryId))
                {
                    list.Add(fentryId);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentSrcFormID))
                    {
                        currentSrcFormID = Convert.ToString(track[srcOldFormIdField]);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentSrcFormID) && !listSrcFormIDs.Contains(currentSrcFormID))
                        {
                            listSrcFormIDs.Add(currentSrcFormID);
                        }
                    }
                }
            }

            // If no entry ID was collected the method returns before TotalFields is updated,
            // unlike DealCurrentSetInfo, which appends its fields before scanning the tracks.
            if (ObjectUtils.IsNullOrEmpty(list) || list.Count == 0)
            {
                return;
            }
            string newDateFields = string.Format("{0},{1},{2},{3},{4}", entryField, priceField, srcFormIdField, isPushField, srcOldFormIdField);
            // The updated TotalFields is written back only after at least one entry ID is known.
            totalFields = CombineString(totalFields, newDateFields, ",");
            json["TotalFields"] = totalFields;
            //第二步 根据明细构造后续单据整单关联数量的临时表数据
            string orFilerStr1 = "";
            entryids = ListUtils.JoinEx(list, ",");
            orFilerStr1 = string.Format(" {0} in ({1})", entryField, entryids);
            //组织数据更新临时表
            string sql = "";
            // An empty source form means none of the counted tracks carries a LAST source value,
            // so rows are built straight from T_CRE_TRACK instead of through the source relation.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentSrcFormID))
            {
                string firstSrcIds = string.Format("{0},{1},{2},{3}", entryField, priceField, srcFormIdField, srcOldFormIdField);
                // Rows in T_CRE_TRACK that match the collected entry IDs and have FFLAG equal to a
                // single space are grouped by entry, price, source form and source form LAST, and
                // each group's fbaseunitqty sum becomes one temp-table row with a new FID.
                sql = string.Format("INSERT INTO {0} (FID,{1},FBASEUNITQTY,FFLAG)\r\nSELECT newid(),{1},sum(fbaseunitqty) AS FBASEUNITQTY,' ' FROM T_CRE_TRACK WHERE ({2}) AND FFLAG = ' ' GROUP BY {1}"
                                    , tempTable, firstSrcIds, orFilerStr1);

                DBUtils.Execute(ctx, sql);
            }
            else
            {
                foreach (string srcformId in listSrcFormIDs)
                {
                    //获取到基本处理计算公式
                    DynamicObject srcBaseSet = settings.Where(p => Convert.ToString(p["FBillFormId"]) == srcformId).FirstOrDefault();
                    if (srcBaseSet != null)
                    {
                        //获取上层业务数据分录ID
                        string srcEntryField = Convert.ToString(srcBaseSet["FENTRYIDFIELD"]);

                        //重新计算核心明细中的前续单据汇总数量，下面的临时表中的数据会影响到核心数量的汇总值
                        sql = "DELETE T_CRE_SRCRELATION";
                        // T_CRE_SRCRELATION is a shared table that is cleared in full, not by key,
                        // so rows left from an earlier pass are removed before this bill's
                        // relations are inserted.
                        DBUtils.Execute(ctx, sql);

                        //更新如何整单结束
                        string isPushFields = Convert.ToString(srcBaseSet["FISPUSHFIELD"]);
                        // The source setting's push-flag column is reset to a single space in
                        // T_CRE_TRACK for every collected entry ID before the relation is rebuilt;
                        // DealCurrentSetInfo does not take this step.
                        sql = string.Format("UPDATE T_CRE_TRACK SET {0} = ' ' WHERE {1} "
                        ,isPushFields,orFilerStr1);
                        DBUtils.Execute(ctx, sql);

                        //创建从单据源头关联回来插入到关联表用于注包
                        // 数量汇总从关联关系取
                        sql = string.Format("INSERT INTO T_CRE_SRCRELATION(FID,FENTRYID,FSRCFORMID,FSRCENTRYID,FBASEUNITQTY,FPRICE)\r\n"
                                    + "SELECT newid(),t1.fentryid,t1.fsrcformId,t1.fsrcentryid,t2.{0},t1.fprice "
                                    + "FROM   \r\n"
                                    + "(SELECT distinct {1} as fsrcentryid,{2} as fentryid,{3} as fsrcformId,{4} as fprice FROM T_CRE_TRACK WHERE {2} in ({5}) and {1}<>0) t1\r\n"
                                    + "join {6} t2 on t1.fentryid = t2.{7}", baseUnitQtySqlField, srcEntryField, entryField, srcOldFormIdField, priceField,
                                    entryids, baseUnitQtyTable, entityPkInSql);

                        DBUtils.Execute(ctx, sql);

                        //执行往业务跟踪临时表中新增核心数量汇总值
                        UpdateDealSrcTrack(ctx, srcBaseSet, set, tempTable, tmpcreTrackObjectType);

                        //重新计算核心明细中的前续单据汇总数量，临时表中还存在本次业务数据，最终会影响到后续单据关联数量数据
                        sql = "DELETE T_CRE_SRCRELATION";
                        // The relation table is cleared again after use, so no rows from this bill
                        // remain for the next source form or for later callers.
                        DBUtils.Execute(ctx, sql);
                    }
                }
            }

            // The entry-ID clause is OR-joined to any filter earlier settings left in json, so the
            // final query selects entries from all processed bills.
            string newOrFilter = Convert.ToString(json["ORFilter"]);
            json["ORFilter"] = CombineString(newOrFilter, orFilerStr1, " OR ");
        }

        /// <summary>
        /// 根据计算公式按单据处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">基本信息</param>
        /// <param name="set">基本处理计算公式</param>
        /// <param name="settings">基本处理公式集合</param>
        /// <param name="tracks">业务跟踪集合</param>
        /// <param name="tempTable">临时表</param>
        /// <param name="tmpcreTrackObjectType">临时表的动态类型对象</param>
        /// <param name="json">查询条件json</param>
        private void DealCurrentSetInfo(Context ctx, BusinessInfo info, DynamicObject set, DynamicObjectCollection settings, DynamicObjectCollection tracks, string tempTable
            , DynamicObjectType tmpcreTrackObjectType, ref JSONObject json)
        {
            string entryField = Convert.ToString(set["FENTRYIDFIELD"]);
            string priceField = Convert.ToString(set["FPRICEFIELD"]);
            string srcFormIdField = Convert.ToString(set["FSRCFORMIDFIELD"]);
            string srcOldFormIdField = srcFormIdField + "LAST";
            string isPushField = Convert.ToString(set["FISPUSHFIELD"]);
            string billFormId = Convert.ToString(set["FBillFormId"]);

            string totalFields = Convert.ToString(json["TotalFields"]);

            // The entry table and its primary-key column name are taken from the setting's
            // FENTRYKEY entity in the supplied business info and are used in the joins below.
            string entrtTable = info.GetEntity(set["FENTRYKEY"].ToString()).TableName;
            string entityPkInSql = info.GetEntity(set["FENTRYKEY"].ToString()).EntryPkFieldName;
            string baseUnitQtyField = set["FBASEUNITQTY"].ToString();
            Field baseUnitQtyFieldInfo = info.GetField(baseUnitQtyField);
            // Without a resolvable base-unit-quantity field the method returns before json is
            // changed.
            if (ObjectUtils.IsNullOrEmpty(baseUnitQtyFieldInfo))
            {
                return;
            }
            string baseUnitQtyTable = baseUnitQtyFieldInfo.Entity.TableName;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseUnitQtyFieldInfo.Suffix))
            {
                baseUnitQtyTable = baseUnitQtyTable + "_" + baseUnitQtyFieldInfo.Suffix;
            }
            string baseUnitQtySqlField = baseUnitQtyFieldInfo.FieldName;
            //获取到明细ID、原单据集合
            List<string> list = new List<string>();
            string currentSrcFormID = "";
            string entryids = "";
            List<string> listSrcFormIDs = new List<string>();

            string newDateFields = string.Format("{0},{1},{2},{3},{4}", entryField, priceField, srcFormIdField, isPushField, srcOldFormIdField);
            totalFields = CombineString(totalFields, newDateFields, ",");
            // TotalFields is extended before the tracks are scanned, so these fields are added
            // even when no entry ID is found and the method returns early.
            json["TotalFields"] = totalFields;
            foreach (DynamicObject track in tracks)        // 有源头的生成出的操作
            {
                string fentryId = Convert.ToString(track[entryField]);
                if (Convert.ToInt64(fentryId) != 0 && !list.Contains(fentryId))
                {
                    list.Add(fentryId);
                }
                // Unlike DealNextSetInfo, every track, including ones with a zero or repeated
                // entry ID, is checked for a source form until a non-empty LAST value is found, so
                // at most one source form is kept.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentSrcFormID))
                {
                    currentSrcFormID = Convert.ToString(track[srcOldFormIdField]);
                    if (!listSrcFormIDs.Contains(currentSrcFormID) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentSrcFormID))
                    {
                        listSrcFormIDs.Add(currentSrcFormID);
                    }
                }
            }

            if (ObjectUtils.IsNullOrEmpty(list) || list.Count == 0)
            {
                return;
            }
            string orFilerStr1 = "";
            entryids = ListUtils.JoinEx(list, ",");
            orFilerStr1 = string.Format(" {0} in ({1})", entryField, entryids);

            //组织数据更新临时表
            string sql = "";
            // With no source form, the rows written to the temp table come from joining the
            // grouped T_CRE_TRACK keys back to the bill's entry table.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentSrcFormID))
            {
                string firstSrcIds = string.Format("{0},{1},{2},{3}", entryField, priceField, srcFormIdField, srcOldFormIdField);
                // The inserted FBASEUNITQTY is the entry table's FBASEUNITQTY column, joined on
                // the entry primary key, not the grouped sum computed in t1; the grouping only
                // fixes one row per key combination.
                sql = string.Format("INSERT INTO {0} (FID,{1},FBASEUNITQTY,FFLAG)\r\n"
                                    + "SELECT newid(),{1},t2.FBASEUNITQTY,' '\r\n"
                                    + "FROM (SELECT {1},sum(fbaseunitqty) AS FBASEUNITQTY FROM T_CRE_TRACK WHERE ({2}) AND FFLAG = ' ' GROUP BY {1}) t1\r\n"
                                    + "join {4} t2 on t1.{3} = t2.{5} "
                                    , tempTable, firstSrcIds, orFilerStr1
                                    , entryField
                                    , entrtTable, entityPkInSql);
                DBUtils.Execute(ctx, sql);
            }
            else
            {
                foreach (string srcformId in listSrcFormIDs)
                {
                    // As in DealNextSetInfo, the source setting must match FBillFormId exactly,
                    // and a missing match skips that source form without error.
                    DynamicObject srcBaseSet= settings.Where(p => Convert.ToString(p["FBillFormId"]) == srcformId).FirstOrDefault();
                    if (srcBaseSet != null)
                    {
                        string srcEntryField = Convert.ToString(srcBaseSet["FENTRYIDFIELD"]);

                        //重新计算核心明细中的前续单据汇总数量，下面的临时表中的数据会影响到核心数量的汇总值
                        sql = "DELETE T_CRE_SRCRELATION";
                        // The shared relation table is emptied before the insert and again after
                        // UpdateDealSrcTrack, so only this bill's relations are present while that
                        // call runs.
                        DBUtils.Execute(ctx, sql);

                        //创建从单据源头关联回来插入到关联表用于注包
                        // 数量汇总从关联关系取
                        sql = string.Format("INSERT INTO T_CRE_SRCRELATION(FID,FENTRYID,FSRCFORMID,FSRCENTRYID,FBASEUNITQTY,FPRICE)\r\n"
                                    + "SELECT newid(),t1.fentryid,t1.fsrcformId,t1.fsrcentryid,t2.{0},t1.fprice "
                                    + "FROM   \r\n"
                                    + "(SELECT distinct {1} as fsrcentryid,{2} as fentryid,{3} as fsrcformId,{4} as fprice FROM T_CRE_TRACK WHERE {2} in ({5}) and {1}<>0) t1\r\n"
                                    + "join {6} t2 on t1.fentryid = t2.{7}", baseUnitQtySqlField, srcEntryField, entryField, srcOldFormIdField, priceField,
                                    entryids, baseUnitQtyTable, entityPkInSql);
                        DBUtils.Execute(ctx, sql);

                        //执行往业务跟踪临时表中新增核心数量汇总值
                        UpdateDealSrcTrack(ctx, srcBaseSet, set, tempTable, tmpcreTrackObjectType);

                        //重新计算核心明细中的前续单据汇总数量，临时表中还存在本次业务数据，最终会影响到后续单据关联数量数据
                        sql = "DELETE T_CRE_SRCRELATION";
                        DBUtils.Execute(ctx, sql);
                    }
                }
            }
            // The OR filter is added only when at least one entry ID was found, because the empty
            // case returned earlier.
            string newOrFilter = Convert.ToString(json["ORFilter"]);
            json["ORFilter"] = CombineString(newOrFilter, orFilerStr1, " OR ");
        }

        /// <summary>
        /// 合并字符串
        /// </summary>
        /// <param name="str1">字符串1</param>
        /// <param name="str2">字符串2</param>
        /// <param name="sep">分割符</param>
        private string CombineString(string str1, string str2, string sep)
        {
            // A null, empty or whitespace side yields the other side unchanged, so the first call
            // on an empty json value stores just the new text.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str1))
            {
                return str2;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str2))
            {
                return str1;
            }
            // The separator is wrapped in single spaces, so combining a and b with a comma gives a
            // , b, and combining with OR gives a  OR  b with doubled spaces, which SQL and field
            // lists both tolerate.
            return string.Format("{0} {1} {2}", str1, sep, str2);
        }

        /// <summary>
        /// 构造临时表动态类型对象
        /// 根据配置的计算处理公式，增加额外的字段
        /// </summary>
        /// <param name="sets">额度计算处理集合</param>
        /// <param name="tempTable">临时表名</param>
        /// <returns>动态类型对象</returns>
        private DynamicObjectType PrepareTempCreTrackType(DynamicObjectCollection sets, string tempTable)
        {
            string entityId = "CRE_TempTrack";
            DataEntityTypeFlag typeFlags = default(DataEntityTypeFlag);
            // The type's alias is the temporary table name, which ties the type to that table, so
            // it must be built from the same settings passed to GetRebuildTrackTempTableName.
            DynamicObjectType dynamicObjectType = new DynamicObjectType(entityId, null, null, typeFlags, new DataEntityTypeAttribute { Alias = tempTable });

            // FID is registered as a string with a SimplePropertyAttribute built with true, while
            // FBASEUNITQTY, FSRCID and FFLAG get plain registrations; FOLDID from the table has no
            // property here.
            dynamicObjectType.RegisterSimpleProperty("FID", typeof(string), null, false, new SimplePropertyAttribute(true));
            dynamicObjectType.RegisterSimpleProperty("FBASEUNITQTY", typeof(Decimal));
            dynamicObjectType.RegisterSimpleProperty("FSRCID", typeof(string));
            dynamicObjectType.RegisterSimpleProperty("FFLAG", typeof(string));

            foreach (DynamicObject set in sets)
            {
                // Settings are filtered on business type A ignoring case, the same rule used when
                // the table columns were created.
                string bizType = Convert.ToString(set["FBizType"]);
                if (StringUtils.EqualsIgnoreCase(bizType, "A"))
                {
                    // Entry IDs are typed long here while the table column is int, and the two
                    // source-form properties use the configured name and that name plus LAST, as
                    // in the table.
                    dynamicObjectType.RegisterSimpleProperty(Convert.ToString(set["FENTRYIDFIELD"]), typeof(long));
                    dynamicObjectType.RegisterSimpleProperty(Convert.ToString(set["FPRICEFIELD"]), typeof(decimal));
                    dynamicObjectType.RegisterSimpleProperty(Convert.ToString(set["FSRCFORMIDFIELD"]), typeof(string));
                    dynamicObjectType.RegisterSimpleProperty(Convert.ToString(set["FSRCFORMIDFIELD"]) + "LAST", typeof(string));
                    dynamicObjectType.RegisterSimpleProperty(Convert.ToString(set["FISPUSHFIELD"]), typeof(string));

                }
            }
            return dynamicObjectType;
        }

    }
}
