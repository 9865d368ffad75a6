/*
 * Writes MRP exception results for the current compute run back into the temporary summary and
 * detail tables. Do runs four steps in a fixed order. First, a query ranks each exception by level
 * within its material, tracking number, BOM and aux-property-group key, and keeps the top three
 * per key. Those three types are then batch-written to the summary rows. Next, in simulated runs
 * only, plan and requirement order references in the detail table are switched to new ids and
 * simulation form ids. Last, each detail row gets a joined exception text taken from exception
 * entries whose form, bill and entry ids match. Because the remapping runs first, the keys that
 * UpdateExceptionD builds from detail rows carry the remapped ids.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MrpExceptionGroup = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException.MrpExceptionGroup;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    /// <summary>
    /// 异常信息回写
    /// </summary>
    public class CollectMrpExceptionLogicUnit : AbstractCalcLogicUnit
    {
        /// <summary>
        /// 功能描述： 当前逻辑单元主体
        /// </summary>
        public override void Do()
        {
            // Each element holds seven values by position: group number, sequence within the
            // group, material master id, tracking number, BOM id, aux-property group id and
            // exception type. UpdateException reads them by these indices.
            List<object[]> lstObjs = this.GetException();
            this.UpdateException(lstObjs);
            this.UpdateWhenSimCal();
            this.UpdateExceptionD();
        }

        private List<object[]> GetException()
        {
            // Innermost level: the adjustment type from T_MRP_NETADJUSTDATA overrides the
            // exception type when present. Codes '06', '07' and '50' get level 2 and every other
            // code gets level 1. Tracking number and BOM count only when the material's matching
            // inventory property flag is '1'. Otherwise they collapse to ' ' and 0, so those
            // exceptions share one key. DENSE_RANK numbers each distinct key 1, 2, 3… with no
            // gaps. ROW_NUMBER then orders each group by level, highest first. Example: types 03,
            // 06, 10 and 50 on one key give 06 and 50 seq 1–2, one level-1 row seq 3, and the
            // fourth is dropped. The query does not fix the order among equal levels.
            string cmdText =
@"--分组标识、组内序号、物料控制内码、计划跟踪号、BOM版本、辅助属性分组、例外类型
SELECT SQ.FGROUP, SQ.FSEQ, SQ.FMATERIALMASTERID, ISNULL(SQ.FMTONO,N' ') FMTONO, SQ.FBOMID, SQ.FAUXPROPGROUPID, SQ.FEXCEPTIONTYPE
FROM(
	--根据分组标识，按照例外等级降序，获取组内序号
	SELECT GP.*, ROW_NUMBER() OVER (PARTITION BY FGROUP ORDER BY FEXCEPTIONLEVEL DESC) AS FSEQ
	FROM(
		--按照[物料控制内码、计划跟踪号、BOM版本、辅助属性分组]维度排名，获取分组标识
		SELECT LV.*, DENSE_RANK() OVER (ORDER BY FMATERIALMASTERID, FMTONO, FBOMID, FAUXPROPGROUPID) AS FGROUP
		FROM(
			--根据例外类型，获取例外等级
			SELECT M.FMASTERID AS FMATERIALMASTERID,
				CASE WHEN PM.FISAFFECTPLAN = '1' THEN E.FMTONO ELSE N' ' END AS FMTONO,
				CASE WHEN PB.FISAFFECTPLAN = '1' THEN E.FBOMID ELSE 0 END AS FBOMID,
				ISNULL(AD.FAUXPROPGROUPID,0) AS FAUXPROPGROUPID,
				ISNULL(A.FADJTYPE,E.FEXCEPTIONTYPE) AS FEXCEPTIONTYPE,
				--例外等级（信号灯）： 红灯——过去的开始日期/过去的结束日期/不存在BOM； 黄灯——其余例外类型
				(CASE WHEN ISNULL(A.FADJTYPE,E.FEXCEPTIONTYPE) IN ('06', '07', '50') THEN 2 ELSE 1 END) AS FEXCEPTIONLEVEL
			FROM T_MRP_EXCEPTIONDATA E
			LEFT JOIN T_MRP_NETADJUSTDATA A
				ON A.FENTRYID = E.FENTRYID
			JOIN T_BD_MATERIAL M
				ON M.FMATERIALID = E.FMATERIALID
			JOIN T_BD_MATERIALINVPTY PM
				ON PM.FMATERIALID = M.FMATERIALID AND PM.FINVPTYID = 10006
			JOIN T_BD_MATERIALINVPTY PB
				ON PB.FMATERIALID = M.FMATERIALID AND PB.FINVPTYID = 10003
			LEFT JOIN {0} AD
				ON AD.FMATERIALID = E.FMATERIALID AND AD.FAUXPROPID = E.FAUXPROPID
			WHERE E.FCOMPUTEID = @FCOMPUTEID
			) LV
		) GP
	--获取组内排序前三的例外信息
	) SQ WHERE SQ.FSEQ <=3";
            List<object[]> result = new List<object[]>();
            // {0} becomes the aux-property temp table name, and the compute id is bound as a
            // parameter, so only this run's exceptions are read.
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, string.Format(cmdText,
                MetaDataContext.PLN_MtrlDSAuxPropData.T_PLN_MTRLDSAUXPROPDATA),
                new SqlParam("@FCOMPUTEID", KDDbType.AnsiString, this.CalcDataContext.ComputeId)))
            {
                while (reader.Read())
                {
                    // Seven columns are copied positionally, matching the SELECT list order.
                    object[] datas = new object[7];
                    for (int i = 0; i < 7; i++)
                    {
                        datas[i] = reader[i];
                    }
                    result.Add(datas);
                }
            }
            return result;
        }

        /// <summary>
        /// Turns the ranked rows into one summary-table update per key, holding up to three
        /// exception types ordered by level.
        /// </summary>
        private void UpdateException(List<object[]> lstObjs)
        {
            // 按照分组标识将集合分组
            var groupedData = from g in lstObjs
                              group g by g[0] into gg
                              select gg;
            // 取出每个分组的信息
            List<Dictionary<int, object[]>> pickData = new List<Dictionary<int, object[]>>();
            Dictionary<int, object[]> pickDataForRow = new Dictionary<int, object[]>();
            foreach (var item in groupedData)
            {
                // ROW_NUMBER makes the sequence unique within a group, so ToDictionary never meets
                // a duplicate key. Each dictionary maps sequence 1..3 to its row.
                pickDataForRow = item.ToDictionary(k=> Convert.ToInt32(k[1]));
                pickData.Add(pickDataForRow);
            }

            // 物控计算结果汇总表 物料状态信号灯
            DataTable amendData = new DataTable();
            // Rows are filled by column index further down, so this column order must match those
            // assignments. The names are what the set and where expressions below refer to.
            amendData.Columns.Add("FExceptionType1");   // 异常类型1
            amendData.Columns.Add("FExceptionType2");   // 异常类型2
            amendData.Columns.Add("FExceptionType3");   // 异常类型3
            amendData.Columns.Add("FMaterialMasterId"); // 物料控制内码
            amendData.Columns.Add("FMtoNo");            // 计划跟踪号
            amendData.Columns.Add("FBomId");            // BOM版本
            amendData.Columns.Add("FAuxPropGroupId");   // 辅助属性分组
            // Updates summary rows (alias S) whose material, tracking number, BOM and aux group
            // all equal the row's last four columns. The three type columns are overwritten.
            BatchSqlParam exceptionTypeUpdate = new BatchSqlParam(MetaDataContext.PLN_MtrlDSSummaryData.T_PLN_MTRLDSSUMMARYDATA, amendData);
            exceptionTypeUpdate.TableAliases = "S";
            exceptionTypeUpdate.AddSetExpression("FExceptionType1", KDDbType.AnsiString, "FEXCEPTIONTYPE1");
            exceptionTypeUpdate.AddSetExpression("FExceptionType2", KDDbType.AnsiString, "FEXCEPTIONTYPE2");
            exceptionTypeUpdate.AddSetExpression("FExceptionType3", KDDbType.AnsiString, "FEXCEPTIONTYPE3");
            exceptionTypeUpdate.AddWhereExpression("FMaterialMasterId", KDDbType.Int64, "FMATERIALMASTERID", "S");
            exceptionTypeUpdate.AddWhereExpression("FMtoNo", KDDbType.AnsiString, "FMTONO", "S");
            exceptionTypeUpdate.AddWhereExpression("FBomId", KDDbType.Int64, "FBOMID", "S");
            exceptionTypeUpdate.AddWhereExpression("FAuxPropGroupId", KDDbType.Int64, "FAUXPROPGROUPID", "S");
            // 取出每个分组的第一二三条数据，对其操作
            foreach (var item in pickData)
            {
                // Sequence 1 always exists, because every group comes from at least one row and
                // ROW_NUMBER starts at 1. Sequences 2 and 3 may be absent.
                object[] firstRow = item[1];
                item.TryGetValue(2, out object[] secondRow);
                item.TryGetValue(3, out object[] thirdRow);
                DataRow row = amendData.NewRow();
                row[0] = firstRow[6];
                // A missing second or third exception is written as a single space. Example: a key
                // with two exceptions gets FExceptionType3 = " ".
                row[1] = secondRow == null ? " " : secondRow[6];
                row[2] = thirdRow == null ? " " : thirdRow[6];
                // The key values come from the first row. Every row in a group has the same key
                // because the grouping was ranked on exactly these columns.
                row[3] = firstRow[2]; // 物料
                row[4] = firstRow[3]; // 计划跟踪号
                row[5] = firstRow[4]; // BOM版本
                row[6] = firstRow[5]; // 辅助属性分组
                amendData.Rows.Add(row);
            }

            // With no exceptions in the run the table is empty, so the batch call is skipped.
            if (amendData.Rows.Count > 0) 
            {
                DBUtils.BatchUpdate(this.Context, exceptionTypeUpdate);
            }
        }

        /// <summary>
        /// In simulated MRP, plan and requirement order references in the detail table are replaced
        /// by the new ids and simulation form ids returned by the order service.
        /// </summary>
        private void UpdateWhenSimCal()
        {
            if (!this.CalcDataContext.IsSimMrp)
            {
                return;
            }

            // Reads every detail row that points at a plan order or requirement order. The form
            // ids are literals, not user input.
            string sql = string.Format(@" SELECT FBILLFORMID, FBILLID, FBILLENTRYID, FBILLNUMBER FROM {0} WHERE {1} ",
                MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA,
                string.Format(@"FBILLFORMID IN('{0}','{1}') ",
                 "PLN_PLANORDER",
                 "PLN_REQUIREMENTORDER")
                );

            DynamicObjectCollection objMains = DBUtils.ExecuteDynamicObject(this.Context, sql);
            if (ListUtils.IsEmpty(objMains))
            {
                return;
            }

            Dictionary<long, long> poDicOldNew = new Dictionary<long, long>();
            Dictionary<long, long> srDicOldNew = new Dictionary<long, long>();
            foreach (DynamicObject row in objMains)
            {
                string billFormId = Convert.ToString(row["FBILLFORMID"]);
                string billNumber = Convert.ToString(row["FBILLNUMBER"]);
                string strBillId = row.GetDynamicValue<string>("FBILLID", null);
                long lBillId = 0;
                // Only plan orders numbered with "SM" and requirement orders numbered with "SR"
                // are collected. Ids that do not parse as long are skipped.
                if (StringUtils.EqualsIgnoreCase(billFormId, "PLN_PLANORDER") && billNumber.StartsWith("SM"))
                {// 计划订单
                    if (long.TryParse(strBillId, out lBillId))
                    {
                        // The value 0 is a placeholder. Assigning by key also collapses many
                        // entries of one bill into a single id.
                        poDicOldNew[lBillId] = 0;
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(billFormId, "PLN_REQUIREMENTORDER") && billNumber.StartsWith("SR"))
                {// 需求订单
                    if (long.TryParse(strBillId, out lBillId))
                    {
                        srDicOldNew[lBillId] = 0;
                    }
                }
            }

            if (ListUtils.IsEmpty(poDicOldNew) && ListUtils.IsEmpty(srDicOldNew))
            {
                return;
            }

            if (!ListUtils.IsEmpty(poDicOldNew))
            {
                // The dictionary is replaced by the one the service returns. Its keys are matched
                // as old FBILLID values and its values are written as new ones.
                poDicOldNew = AppServiceContext.GetService<IOrderRLDataService>().GetSimPLNewIdByOldIds(this.Context, poDicOldNew);
            }
            if (!ListUtils.IsEmpty(srDicOldNew))
            {
                srDicOldNew = AppServiceContext.GetService<IOrderRLDataService>().GetSimRONewIdByOldIds(this.Context, srDicOldNew);
            }

            // Every column is a string because FBILLID is matched and set as AnsiString. The long
            // ids are stored as text.
            DataTable dt = new DataTable();
            DataColumn column = new DataColumn("FOLDID", typeof(string));
            dt.Columns.Add(column);
            column = new DataColumn("FNEWID", typeof(string));
            dt.Columns.Add(column);
            column = new DataColumn("FFORMID", typeof(string));
            dt.Columns.Add(column);
            column = new DataColumn("FNEWFORMID", typeof(string));
            dt.Columns.Add(column);
            if (!ListUtils.IsEmpty(poDicOldNew))
            {
                foreach (KeyValuePair<long, long> kv in poDicOldNew)
                {
                    DataRow row = dt.NewRow();
                    row["FOLDID"] = kv.Key;
                    row["FNEWID"] = kv.Value;
                    row["FFORMID"] = "PLN_PLANORDER";
                    row["FNEWFORMID"] = "SIM_PLANORDER";
                    dt.Rows.Add(row);
                }
                // Sets FBILLID and FBILLFORMID on detail rows whose current id and form match
                // FOLDID and FFORMID. Example: PLN_PLANORDER/1001 mapped to 2002 becomes
                // SIM_PLANORDER/2002.
                BatchSqlParam sqlParam = new BatchSqlParam(MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA, dt);

                sqlParam.TableAliases = "T0";
                sqlParam.AddSetExpression("FNEWID", KDDbType.AnsiString, "FBILLID");
                sqlParam.AddSetExpression("FNEWFORMID", KDDbType.AnsiString, "FBILLFORMID");
                sqlParam.AddWhereExpression("FOLDID", KDDbType.AnsiString, "FBILLID", "T0");
                sqlParam.AddWhereExpression("FFORMID", KDDbType.AnsiString, "FBILLFORMID", "T0");
                DBUtils.BatchUpdate(this.Context, sqlParam);
            }
            if (!ListUtils.IsEmpty(srDicOldNew))
            {
                // The table is reused, so the plan order rows are cleared first. Otherwise the
                // second batch would repeat them.
                dt.Rows.Clear();
                foreach (KeyValuePair<long, long> kv in srDicOldNew)
                {
                    DataRow row = dt.NewRow();
                    row["FOLDID"] = kv.Key;
                    row["FNEWID"] = kv.Value;
                    row["FFORMID"] = "PLN_REQUIREMENTORDER";
                    row["FNEWFORMID"] = "SIM_REQUIREMENTORDER";
                    dt.Rows.Add(row);
                }
                BatchSqlParam sqlParam = new BatchSqlParam(MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA, dt);

                sqlParam.TableAliases = "T0";
                sqlParam.AddSetExpression("FNEWID", KDDbType.AnsiString, "FBILLID");
                sqlParam.AddSetExpression("FNEWFORMID", KDDbType.AnsiString, "FBILLFORMID");
                sqlParam.AddWhereExpression("FOLDID", KDDbType.AnsiString, "FBILLID", "T0");
                sqlParam.AddWhereExpression("FFORMID", KDDbType.AnsiString, "FBILLFORMID", "T0");
                DBUtils.BatchUpdate(this.Context, sqlParam);
            }
        }

        /// <summary>
        /// Builds one exception text per detail row and writes it to FEXCEPTIONINFO. Rows without a
        /// bill id or without matching exceptions are left unchanged.
        /// </summary>
        private void UpdateExceptionD()
        {
            string sql = string.Format(@" SELECT FID, FBILLFORMID, FBILLID, FBILLENTRYID FROM {0} ",
                MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA);
            DynamicObjectCollection objMains = DBUtils.ExecuteDynamicObject(this.Context, sql);
            if (ListUtils.IsEmpty(objMains))
            {
                return;
            }

            // The exception entity's dynamic type from the MRP calc bill metadata lets the loaded
            // rows be cast to ExceptionData views below.
            FormMetadata formmetadata = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_MRPCALCBILL", true);
            Entity entity = formmetadata.BusinessInfo.GetEntity("FExceptionEntity");
            // Selects the entry ids of this run's exceptions, which the cached loader turns into
            // full exception entities.
            sql = string.Format("SELECT FENTRYID FROM T_MRP_EXCEPTIONDATA WHERE FCOMPUTEID='{0}' ", this.CalcDataContext.ComputeId);
            IEnumerable<DynamicObject> exDatas = MFGDataManagerUtil.LoadDataWithCache(this.Context, entity.DynamicObjectType, sql, false, null);
            if (ListUtils.IsEmpty(exDatas))
            {
                return;
            }

            // The key format form_interid_entryid must match the key built from detail rows
            // further down. Both sides are trimmed so padding does not break the match.
            var exDatasDic = exDatas.GroupBy(o=> {
                MrpCalcBillView.ExceptionData dp = (MrpCalcBillView.ExceptionData)o;
                return string.Format("{0}_{1}_{2}", dp.RelationFormId_Id.Trim(), dp.RelationInterId.Trim(), dp.RelationEntryId.Trim());
            }).ToDictionary(o => o.Key, o => o);

            Dictionary<string, string> relation = new Dictionary<string, string>();
            string exInfo = string.Empty;

            DataTable tpdData = new DataTable();
            DataColumn column = new DataColumn("FID", typeof(string));
            tpdData.Columns.Add(column);
            column = new DataColumn("FEXCEPTIONINFO", typeof(string));
            tpdData.Columns.Add(column);


            foreach (DynamicObject row in objMains)
            {
                string id = row.GetDynamicValue<string>("FID", null);
                // relation records each FID already handled, whether it got text or an empty
                // string. A repeated FID is processed only once.
                if (relation.TryGetValue(id, out exInfo))
                {
                    continue;
                }

                // A missing, blank or "0" bill id cannot match an exception relation, so the row
                // is skipped.
                string billId = (row.GetDynamicValue<string>("FBILLID", null) ?? string.Empty).ToString().Trim();
                if (billId.IsNullOrEmptyOrWhiteSpace() || billId.Equals("0"))
                {
                    continue;
                }
                string billFormId = row.GetDynamicValue<string>("FBILLFORMID", null).ToString().Trim();
                string billEntryId = row.GetDynamicValue<string>("FBILLENTRYID", null).ToString().Trim();

               
                string key = string.Format("{0}_{1}_{2}", billFormId, billId, billEntryId);
                  
                if (!exDatasDic.TryGetValue(key, out IGrouping<string, DynamicObject> exDatasChild))
                {
                    continue;
                }

                // Gathers one message, or several, per matching exception entry. The list order
                // follows the grouping order.
                List<string> exceptionMsgs = new List<string>();
                foreach (DynamicObject obj in exDatasChild)
                {
                    MrpCalcBillView.ExceptionData exceptionRowView = (MrpCalcBillView.ExceptionData)obj;
                    this.GetExceptionInfo(row, exceptionRowView, tpdData, exceptionMsgs);
                }

                if (ListUtils.IsEmpty(exceptionMsgs))
                {
                    // An empty result is still recorded so that repeats of this FID are skipped,
                    // but no update row is added.
                    relation[id] = string.Empty;
                    continue;
                }

                // Messages are joined with a full-width semicolon and cut to 255 characters.
                // Example: a 300-character join keeps only its first 255.
                exInfo = string.Join("；", exceptionMsgs);
                if (exInfo.Length > 255)
                {
                    exInfo = exInfo.Substring(0, 255);
                }
                relation[id] = exInfo;

                DataRow newRow = tpdData.NewRow();
                newRow["FID"] = id;
                newRow["FEXCEPTIONINFO"] = exInfo;
                tpdData.Rows.Add(newRow);
            }

            BatchSqlParam BatchSqlParamTPRO = new BatchSqlParam(MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA, tpdData);
            BatchSqlParamTPRO.TableAliases = "TDD";
            // The text is set as String (Unicode), unlike the AnsiString id used in the where
            // clause. The update runs only if at least one row got text.
            BatchSqlParamTPRO.AddSetExpression("FEXCEPTIONINFO", KDDbType.String, "FEXCEPTIONINFO");
            BatchSqlParamTPRO.AddWhereExpression("FID", KDDbType.AnsiString, "FID", "TDD");
            if (tpdData.Rows.Count > 0)
            {
                DBUtils.BatchUpdate(this.Context, BatchSqlParamTPRO);
            }
        }

        /// <summary>
        /// Adds one message per adjustment row when the exception has adjustment data, and
        /// otherwise one message from the exception row itself.
        /// </summary>
        private void GetExceptionInfo(DynamicObject info, MrpCalcBillView.ExceptionData exceptionRowView, 
            DataTable dt, List<string> exceptionMsgs)
        {
            string exceptionSql = string.Empty;
            string exceptionMsg = string.Empty;

            if (!ListUtils.IsEmpty(exceptionRowView.MrpAdjustDataList))
            {
                foreach (MrpCalcBillView.MrpAdjustData data in exceptionRowView.MrpAdjustDataList)
                {
                    // ToString("d") gives the enum's numeric value as text, which is compared with
                    // the stored exception type. For that group the message comes from each
                    // adjustment entity with the flag set to true. Otherwise it comes from the
                    // exception row.
                    if (exceptionRowView.ExceptionType.Equals(MrpExceptionGroup.MtrlDs.ToString("d")))
                    {
                        exceptionMsg = MFGReportUtil.GetExceptionShowForReport(data.DataEntity, out exceptionSql, true);
                    }
                    else
                    {
                        exceptionMsg = MFGReportUtil.GetExceptionShowForReport(exceptionRowView.DataEntity, out exceptionSql, false);
                    }

                    exceptionMsgs.Add(exceptionMsg);
                }
            }
            else
            {
                // Without adjustment data, exactly one message is added from the exception entity.
                exceptionMsg = MFGReportUtil.GetExceptionShowForReport(exceptionRowView.DataEntity, out exceptionSql, false);
                exceptionMsgs.Add(exceptionMsg);
            }
        }
    }
}
