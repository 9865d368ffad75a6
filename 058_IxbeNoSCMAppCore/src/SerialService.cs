/*
 * Creates, flags and archives serial-number master records, and answers serial lookups against the
 * stock and trace tables. The save paths (SaveAutoSerialMain and the SaveSerialMain overloads)
 * first write candidate rows, one per serial and organization, into a session temp table through a
 * BuildtmpTable variant. SaveSerialAndBuildResult then has UpdateDataFlag mark each row as
 * insertable ('0'), already used ('1') or repeated in the batch ('2'). SaveSerialFile inserts the
 * '0' rows in one transaction, creating missing lots and containers first when the rows carry
 * them, and the messages come back in a dictionary with the list of serials created.
 * ConvertSerialMainFile moves master and trace rows between the live tables and their _A
 * counterparts through a session table of candidates, while other methods generate serial texts
 * from a code rule or from a start value with a stored per-prefix maximum. Most set-based SQL has
 * separate SQL Server and Oracle forms chosen from ctx.DatabaseType.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core.RuleCode.CodeItem;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 序列号相关服务
    /// </summary>
    public class SerialService : ISerialService
    {
        /// <summary>
        /// 是否存在序列号主档记录
        /// </summary>
        public bool HaveSerialMaster(Context ctx)
        {
            // COUNT always yields exactly one row, so the scalar is the row count and the 0
            // argument is only a fallback. Any row in the managed master table, in any status,
            // makes the result true.
            string strSql = "SELECT ISNULL(COUNT(1),0) FROM T_BD_SERIALMASTER ";
            return DBUtils.ExecuteScalar<int>(ctx, strSql, 0) > 0;
        }

        /// <summary>
        /// 根据单据追溯内码获取公共单据信息
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="queryType">查询类型：S( T_BD_SERIALBILLTRACEA)，当前表;B(T_BD_SERIALBILLTRACE_B)--归档数据查询</param>
        /// <param name="traceId">单据追溯内码</param>
        /// <returns></returns>
        public string GetSerialTraceInfo(Context ctx, string queryType, long traceId)
        {
            // queryType is pasted into the table name rather than passed as a parameter, so it is
            // checked first: any character other than an ASCII letter, digit or underscore returns
            // an empty string without querying. A null or empty queryType passes and selects the
            // unsuffixed trace table.
            if (!string.IsNullOrEmpty(queryType) && !queryType.All(c => (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '_'))
            {
                return "";
            }
            // The table is T_BD_SERIALBILLTRACE followed by queryType, e.g. "_A" gives
            // T_BD_SERIALBILLTRACE_A. The trace id itself goes in as an Int64 parameter.
            string strSQL = string.Format(@"SELECT FBILLFORMID, FBILLID,FSRCSTOCKORGID,FDESTSTOCKORGID FROM T_BD_SERIALBILLTRACE{0} WHERE FBILLTRACEID = @TraceId", queryType);
            SqlParam param = new SqlParam("@TraceId", DbType.Int64, traceId);
            string fUpBillInfo = "";
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSQL, param))
            {
                // Only the first matching row is read; when no row matches, the result stays an
                // empty string.
                if (reader.Read())
                {
                    // Column positions follow the SELECT list: form id, bill id, source stock
                    // organization, destination stock organization.
                    string _FormNumber = reader[0] == null ? "" : reader[0].ToString();
                    long _FID = reader[1] == null ? 0 : Convert.ToInt64(reader[1]);
                    long _StockOrgId = reader[2] == null ? 0 : Convert.ToInt64(reader[2]);
                    long _DestOrgId = reader[3] == null ? 0 : Convert.ToInt64(reader[3]);
                    // A result is built only when there is a non-blank form id and a non-zero bill
                    // id. For example, form "STK_X", bill 1001 and organizations 1 and 2 give
                    // "STK_X.1001.1.2". A form id that itself contained dots would make the four
                    // dot-separated parts ambiguous.
                    if (!string.IsNullOrWhiteSpace(_FormNumber) && _FID != 0)
                    {
                        fUpBillInfo = string.Format("{0}.{1}.{2}.{3}", _FormNumber, _FID.ToString(), _StockOrgId, _DestOrgId);
                    }
                }
            }
            return fUpBillInfo;
        }

        /// <summary>
        /// 根据物料内码，规则内码。组织内码，
        /// 获取序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId"></param>
        /// <param name="orgIds"></param>
        /// <param name="codeRule"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        private List<string> GetSerialNos(Context ctx, long materialId, List<long> orgIds, long codeRule, int number)
        {
            // 将自动生成序列号的编码规则格式,转换成代码项(先计算出，但序列号需要生成时才拼接一起)
            List<CommonCodeItem> items = FillLotCoderuleItems(ctx, codeRule);
            // Only the first flow-number item drives generation. Every other item is already fixed
            // text in the template that ParseEntityData builds below.
            SNFlowNoCodeItem lotCodeItem = items.FirstOrDefault(p => p is SNFlowNoCodeItem) as SNFlowNoCodeItem;

            // 非自动生成序列号
            if (null == lotCodeItem)
            {
                // The null is meaningful to the caller: SaveAutoSerialMain passes it on, and the
                // DynamicObject SaveSerialMain overload then builds its rows from the bill's
                // SerialEntity instead of from a generated list.
                return null;
            }
            // 流水号占位符
            string strCodeItem = ParseEntityData(items);
            // GetFormatedNumbers yields `number` formatted flow values for this material and
            // organization set. Each of them later replaces the placeholder in the template.
            string[] flowNumbers = lotCodeItem.GetFormatedNumbers(materialId, orgIds, "", number);
            // The placeholder was written with item.Length and is searched here with OldLength.
            // Both are set from FLENGTH in BuildCodeItem, and Replace finds the placeholder only
            // while the two still produce the same text.
            return BuildNewSerials(strCodeItem, flowNumbers, lotCodeItem.OldLength);

        }

        /// <summary>
        /// Generates serials from codeRule for the bill's material and organizations, then saves
        /// them through the DynamicObject overload. isPreGenerate travels all the way down and only
        /// decides the FISPREGENED column of the new master rows.
        /// </summary>
        public Dictionary<string, object> SaveAutoSerialMain(Context ctx, DynamicObject dataObject, long codeRule, int number, bool isPreGenerate = false)
        {
            DynamicObject matData = dataObject["MaterialId"] as DynamicObject;
            // The material master id is read from the property named "msterId" as it stands; both
            // the generated serials and the saved rows use this id.
            long matMasterId = Convert.ToInt64(matData["msterId"]);

            // 获取组织
            var orgEntityCollection = dataObject["OrgEntity"] as DynamicObjectCollection;
            List<long> orgids = new List<long>();
            // Organizations are collected in entry order, skipping zero or negative ids and
            // repeats, so entries with organizations 5, 0, 5, 7 yield [5, 7].
            foreach (var item in orgEntityCollection)
            {
                var orgId = Convert.ToInt64(item["OrgId_Id"]);
                if (orgId > 0 && !orgids.Contains(orgId))
                {
                    orgids.Add(orgId);
                }
            }

            // When the rule has no flow-number item this is null, and the save below falls back to
            // the SerialEntity rows of dataObject.
            List<string> lstSerialNos = GetSerialNos(ctx, matMasterId, orgids, codeRule, number);

            return SaveSerialMain(ctx, dataObject, lstSerialNos, isPreGenerate);
        }
        /// <summary>
        /// 保存序列号主档信息
        /// 以物料内码、组织内码：程序内部生成序列号传入
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="matMasterId">物料内码</param>
        /// <param name="orgids">组织内码</param>
        /// <param name="lstSerialNos">序列号列表</param>
        /// <returns>返回保存执行结果</returns>
        public Dictionary<string, object> SaveSerialMain(Context ctx, long matMasterId, List<long> orgids, List<string> lstSerialNos, bool isPreGenerate = false)
        {
            // A non-positive material id, a missing organization list or a missing serial list
            // returns null rather than a result dictionary. The next check does the same for empty
            // lists, so callers must handle a null result.
            if (matMasterId < 1 || null == orgids || null == lstSerialNos)
            {
                return null;
            }
            if (orgids.Count < 1 || lstSerialNos.Count < 1)
            {
                return null;
            }
            // Both keys are set on every path past the checks. errorinfo holds the
            // OperateResultCollection of messages, and serialinfo holds the serials actually
            // inserted.
            Dictionary<string, object> result = new Dictionary<string, object>();
            OperateResultCollection operateResults = new OperateResultCollection();
            List<string> fromSerialInfos = new List<string>();

            // The temp table is created, filled, read and dropped inside this scope.
            using (new SessionScope())
            {
                string tmpTableName = "";
                // tmpDataCount is the length of lstSerialNos, not the number of rows written. It
                // feeds the cardinality hints and the empty check in SaveSerialAndBuildResult.
                long tmpDataCount = BuildtmpTable(ctx, matMasterId, orgids, lstSerialNos, out tmpTableName);

                string strSql = "SELECT FISSNMANAGE FROM T_BD_MATERIALSTOCK WHERE FMATERIALID = @MatId";
                List<SqlParam> cacheParams = new List<SqlParam>();
                cacheParams.Add(new SqlParam("@MatId", KDDbType.Int64, matMasterId));
                // ExecuteScalar falls back to "0" when the material has no stock row, so such a
                // material counts as not serial-managed by its stock settings.
                string isSNManage = DBUtils.ExecuteScalar<string>(ctx, strSql, "0", cacheParams.ToArray());
                // The WMS flag is consulted only when the stock flag is "0" and the
                // T_BD_MATERIALWMS table exists. The final value decides the table family: "1"
                // writes to the T_BD_SERIALMASTER tables, anything else to the T_BD_SERIALNONMAN
                // tables.
                if (isSNManage == "0" && CommonService.HaveThisUserTable(ctx, "T_BD_MATERIALWMS"))
                {
                    strSql = "SELECT FWMSISSNMANAGE FROM T_BD_MATERIALWMS WHERE FMATERIALID = @MatId";
                    cacheParams.Clear();
                    cacheParams.Add(new SqlParam("@MatId", KDDbType.Int64, matMasterId));
                    isSNManage = DBUtils.ExecuteScalar<string>(ctx, strSql, "0", cacheParams.ToArray());
                }
                // withLot and useWms are false because this temp table was created without lot or
                // container columns.
                this.SaveSerialAndBuildResult(ctx, operateResults, fromSerialInfos, tmpTableName, tmpDataCount, isSNManage == "1", false, false, isPreGenerate);
                // The temp table is dropped only after SaveSerialAndBuildResult has read its
                // flagged rows for the messages.
                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
            }

            result["errorinfo"] = operateResults;
            result["serialinfo"] = fromSerialInfos;
            return result;
        }

        /// <summary>
        /// 保存序列号主档信息
        /// 以预生成序列号为主的接口
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="preGenSerialInfos">提前生成需要的序列号信息</param>
        /// <returns>返回保存执行结果</returns>
        public Dictionary<string, object> SaveSerialMain(Context ctx, List<PreGenSeriaslInfo> preGenSerialInfos, bool isPreGenerate = false)
        {
            // A null or empty list returns null. Invalid entries inside the list are not rejected
            // here; BuildtmpTable skips them.
            if (null == preGenSerialInfos || preGenSerialInfos.Count < 1)
            {
                return null;
            }
            Dictionary<string, object> result = new Dictionary<string, object>();
            OperateResultCollection operateResults = new OperateResultCollection();
            List<string> fromSerialInfos = new List<string>();

            using (new SessionScope())
            {
                string tmpTableName = "";
                // Unlike the list-based builder, this returns the number of rows actually written
                // after de-duplication.
                long tmpDataCount = BuildtmpTable(ctx, preGenSerialInfos, out tmpTableName);
                // Pre-generated serials always go to the managed serial tables (isGenMainFile
                // true), regardless of the materials' settings.
                this.SaveSerialAndBuildResult(ctx, operateResults, fromSerialInfos, tmpTableName, tmpDataCount, true, false, false, isPreGenerate);
                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
            }

            result["errorinfo"] = operateResults;
            result["serialinfo"] = fromSerialInfos;
            return result;
        }

        /// <summary>
        /// 保存序列号主档信息
        /// 根据单据保存序列号
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="dataObject">单据数据包</param>
        /// <param name="lstSerialNo">保存序列号列表</param>
        /// <returns>返回保存执行结果</returns>
        public Dictionary<string, object> SaveSerialMain(Context ctx, DynamicObject dataObject, List<string> lstSerialNo = null, bool isPreGenerate = false)
        {
            // The result dictionary exists before the scope so that the early return below can
            // hand it back. That early return carries neither errorinfo nor serialinfo keys.
            Dictionary<string, object> result = new Dictionary<string, object>();
            OperateResultCollection operateResults = new OperateResultCollection();
            List<string> fromSerialInfos = new List<string>();

            using (new SessionScope())
            {

                //获取单据源签追溯SQL
                DynamicObject matData = dataObject["MaterialId"] as DynamicObject;
                var materialStocks = matData["MaterialStock"] as DynamicObjectCollection;
                // The first MaterialStock entry's IsSNManage flag decides whether rows go to the
                // managed master tables or to the non-managed ones.
                bool isGenMainFile = Convert.ToBoolean(materialStocks[0]["IsSNManage"]);

                // The WMS flag is used only when the stock flag is off and the material's type
                // actually defines a MaterialWMS property. Only that collection's first entry
                // counts.
                if (!isGenMainFile && matData.DynamicObjectType.Properties.Contains("MaterialWMS"))
                {
                    // 未启用序列号按物料，则检测是否按立库启用
                    var materialWMSs = matData["MaterialWMS"] as DynamicObjectCollection;
                    if (null != materialWMSs && materialWMSs.Count > 0)
                    {
                        isGenMainFile = Convert.ToBoolean(materialWMSs[0]["WMSIsSNManage"]);
                    }
                }

                bool withLot = false;
                bool useWms = false;
                DynamicObjectCollection dataCollection = null;
                // A null lstSerialNo selects the bill-driven path. Serials, lot texts and
                // container texts then come from SerialEntity, so lot handling is always on in
                // this path.
                if (null == lstSerialNo)
                {
                    withLot = true;
                    dataCollection = dataObject["SerialEntity"] as DynamicObjectCollection;
                    // A bill with no serial rows returns at once, before any temp table is
                    // created.
                    if (dataCollection.Count < 1)
                    {
                        return result;
                    }
                    // Container handling is decided by the entity type, not by the data. If
                    // SerialEntity rows define ContainerId, every save of that bill type builds
                    // the WMS temp table and may create containers, even when the container texts
                    // are blank.
                    if (dataCollection[0].DynamicObjectType.Properties.ContainsKey("ContainerId"))
                    {
                        // 有包含扫描载具
                        useWms = true;
                    }
                }

                string tmpTableName = "";
                // BuildtmpTable reads the material and organizations from dataObject again and
                // dispatches on lstSerialNo in the same way as the checks above.
                long tmpDataCount = BuildtmpTable(ctx, dataObject, lstSerialNo, useWms, out tmpTableName);

                // isGenMainFile picks the table family, withLot triggers lot creation, and useWms
                // triggers container creation inside SaveSerialFile.
                this.SaveSerialAndBuildResult(ctx, operateResults, fromSerialInfos, tmpTableName, tmpDataCount, isGenMainFile, withLot, useWms, isPreGenerate);
                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
            }

            result["errorinfo"] = operateResults;
            result["serialinfo"] = fromSerialInfos;
            return result;
        }

        /// <summary>
        /// Marks each temp row FFLAG '1' when its serial is already in use, or '2' when it repeats
        /// within the batch, leaving '0' only for rows that SaveSerialFile may insert. The five
        /// updates run in a fixed order, and later ones can overwrite earlier marks.
        /// </summary>
        private void UpdateDataFlag(Context ctx, string tmpTableName, long tmpDataCount)
        {
            // 下面SQL重复序列号的原因在于
            //如果参数设置为仓库级或组织级，相同的物料+序列号在不同的仓库或组织中存在；
            //如果参数为物料级，相同物料不同组织存在,这种情况应设置为物料控制对应组织相同的序列号
            CommonService cogaldeRo = new CommonService();
            // SerialManageLevel defaults to "A" when unset. "O" narrows the tests by organization
            // and "M" by material; any other value behaves like "A" because the extra condition
            // stays empty.
            var profileValue = Convert.ToString(cogaldeRo.GetSystemProfile(ctx, 0, "STK_StockParameter", "SerialManageLevel", "A"));
            string strStockOrg = string.Empty;
            List<SqlObject> strUpdateFlags = new List<SqlObject>();
            if (profileValue == "A")
            {
                strStockOrg = string.Empty;
            }
            else if (profileValue == "O")
            {
                strStockOrg = " AND T.FORGID=T0.FORGID ";  // 使用组织
            }
            else if (profileValue == "M")
            {
                strStockOrg = " AND T.FMATERIALID=T0.FMATERIALID ";// 货源组织
            }
            // dupStockOrg is the extra condition for the in-batch duplicate test. For "M" it
            // requires the same material and the same organization, for "O" the same organization,
            // and for "A" nothing beyond the number.
            string dupStockOrg = strStockOrg;
            if (profileValue == "M")  //传入序列号重复要加物料判断
            {
                dupStockOrg = " AND T.FMATERIALID=T0.FMATERIALID AND T.FORGID=T0.FORGID ";  // 使用组织
            }
            //更新已使用序列号为会话中重复，状态为1
            string strUpdateFlag = string.Format(@"UPDATE /*+ cardinality(T {0})*/ {1} AS T SET FFLAG='1'
                            WHERE EXISTS (SELECT 1 FROM T_BD_SERIALMASTER_A T0 WHERE T.FNUMBER=T0.FNUMBER 
                            {2});", tmpDataCount, tmpTableName, profileValue == "M" ? strStockOrg : "");
            // First statement: rows whose number exists in the archived master T_BD_SERIALMASTER_A
            // become '1'. Only level "M" also requires the same material; the other levels match
            // on the number alone.
            strUpdateFlags.Add(new SqlObject(strUpdateFlag, new List<SqlParam>()));

            //更新会话中重复的序列号，状态为2
            strUpdateFlag = string.Format(@"UPDATE /*+ cardinality(T {0})*/ {1} AS T SET FFLAG='2'
                            WHERE EXISTS (SELECT /*+ cardinality(T0 {0})*/ 1 FROM {1} T0 WHERE T.FNUMBER=T0.FNUMBER 
                             AND T0.FPKID <> T.FPKID {2});", tmpDataCount, tmpTableName, dupStockOrg);
            // Second statement: a row that shares its number with another temp row (different
            // FPKID) under dupStockOrg becomes '2', even if the first statement set '1'. At level
            // "O", serial X for organizations 10 and 20 is not flagged, but X entered twice for
            // organization 10 flags both rows.
            strUpdateFlags.Add(new SqlObject(strUpdateFlag, new List<SqlParam>()));

            //记录按物料控制存在的序列号
            strUpdateFlag = string.Format(@"UPDATE /*+ cardinality(T {0})*/ {1} AS T SET FFLAG='1'
                            WHERE EXISTS (SELECT 1 FROM T_BD_SERIALMASTER T0 WHERE T.FNUMBER=T0.FNUMBER AND T.FMATERIALID=T0.FMATERIALID 
                            );", tmpDataCount, tmpTableName);
            // Third statement: any row whose number and material already exist in
            // T_BD_SERIALMASTER becomes '1' whatever its current flag. A batch duplicate that is
            // also on file therefore reports as already existing.
            strUpdateFlags.Add(new SqlObject(strUpdateFlag, new List<SqlParam>()));

            // From here strStockOrg compares against the organization alias T1 for level "O". For
            // "M" it still compares material against T0, and for "A" it stays empty.
            if (profileValue == "O")  //传入序列号重复要加物料判断
            {
                strStockOrg = " AND T.FORGID=T1.FORGID ";  // 使用组织
            }

            //更新已使用(主档或者非序列号)序列号状态为1
            strUpdateFlag = string.Format(@"UPDATE /*+ cardinality(T {0})*/ {1} AS T SET FFLAG='1'
                            WHERE EXISTS (SELECT 1 FROM T_BD_SERIALMASTER T0 INNER JOIN T_BD_SERIALMASTERORG T1 ON T1.FSERIALID=T0.FSERIALID WHERE T.FNUMBER=T0.FNUMBER 
                            AND T.FFLAG='0' {2});", tmpDataCount, tmpTableName, strStockOrg);
            // Fourth statement: rows still '0' whose number is registered to a managed master
            // record become '1', under the same organization for "O" or the same material for "M".
            strUpdateFlags.Add(new SqlObject(strUpdateFlag, new List<SqlParam>()));

            //更新已使用(主档或者非序列号)序列号状态为1
            strUpdateFlag = string.Format(@"UPDATE /*+ cardinality(T {0})*/ {1} AS T SET FFLAG='1'
                            WHERE EXISTS (SELECT 1 FROM T_BD_SERIALNONMAN T0 INNER JOIN T_BD_SERIALNONMANORG T1 ON T1.FSERIALID=T0.FSERIALID WHERE T.FNUMBER=T0.FNUMBER 
                            AND T.FFLAG='0' {2});", tmpDataCount, tmpTableName, strStockOrg);
            // Fifth statement: the same test against the non-managed tables T_BD_SERIALNONMAN and
            // T_BD_SERIALNONMANORG, so a number held in either family is not inserted again under
            // the current level.
            strUpdateFlags.Add(new SqlObject(strUpdateFlag, new List<SqlParam>()));

            // The statements run as one batch in list order. The order matters because the third
            // overwrites marks set by the second, and the last two only touch rows that are still
            // '0'.
            DBUtils.ExecuteBatch(ctx, strUpdateFlags);
        }

        /// <summary>
        /// 构造临时表内存表
        /// </summary>
        /// <returns></returns>
        private DataTable CreateTempInfoDt(string tmpTableName, bool haveLotField = false, bool useWms = false)
        {
            // The DataTable carries the session table's name and mirrors its columns by name. The
            // base columns are always present, lot columns only with haveLotField and container
            // columns only with useWms, so the layout must stay in step with the CREATE statements
            // in the BuildtmpTable variants and BuildWithLottmpTable.
            DataTable resultTable = new DataTable(tmpTableName);
            DataColumn oneCol = new DataColumn();
            oneCol.DataType = typeof(long);
            oneCol.ColumnName = "FPKID";
            resultTable.Columns.Add(oneCol);

            oneCol = new DataColumn();
            oneCol.DataType = typeof(long);
            oneCol.ColumnName = "FID";
            resultTable.Columns.Add(oneCol);


            oneCol = new DataColumn();
            oneCol.DataType = typeof(string);
            oneCol.ColumnName = "FNUMBER";
            resultTable.Columns.Add(oneCol);

            oneCol = new DataColumn();
            oneCol.DataType = typeof(long);
            oneCol.ColumnName = "FMATERIALID";
            resultTable.Columns.Add(oneCol);

            oneCol = new DataColumn();
            oneCol.DataType = typeof(long);
            oneCol.ColumnName = "FORGID";
            resultTable.Columns.Add(oneCol);

            // FISNEWLOT disallows nulls and has no default, so every lot row must set it
            // explicitly, as BuildWithLottmpTable does.
            if (haveLotField)
            {
                oneCol = new DataColumn();
                oneCol.DataType = typeof(long);
                oneCol.ColumnName = "FLOT";
                resultTable.Columns.Add(oneCol);

                oneCol = new DataColumn();
                oneCol.DataType = typeof(string);
                oneCol.ColumnName = "FLOT_TEXT";
                resultTable.Columns.Add(oneCol);

                oneCol = new DataColumn();
                oneCol.DataType = typeof(long);
                oneCol.ColumnName = "FLOTMLPKID";
                // FLOTMLPKID starts at 0. GenAndUpLotBySNProduct later sets it to the language-row
                // id for each new lot.
                oneCol.DefaultValue = 0;
                resultTable.Columns.Add(oneCol);

                oneCol = new DataColumn();
                oneCol.DataType = typeof(string);
                oneCol.ColumnName = "FISNEWLOT";
                oneCol.AllowDBNull = false;
                resultTable.Columns.Add(oneCol);
            }

            if (useWms)
            {
                // 建立库时，需要获取容器信息
                oneCol = new DataColumn();
                oneCol.DataType = typeof(long);
                oneCol.ColumnName = "FCONTAINERID";
                // FCONTAINERID and FCONTMLPKID start at 0 and are filled by
                // GenAndUpWmsContainerBySNProduct for matched or newly created containers.
                oneCol.DefaultValue = 0;
                resultTable.Columns.Add(oneCol);

                oneCol = new DataColumn();
                oneCol.DataType = typeof(long);
                oneCol.ColumnName = "FCONTMLPKID";
                oneCol.DefaultValue = 0;
                resultTable.Columns.Add(oneCol);

                oneCol = new DataColumn();
                oneCol.DataType = typeof(string);
                oneCol.ColumnName = "FCONTAINERID_TEXT";
                // The container text defaults to a single space rather than an empty string, which
                // matches the temp table's DEFAULT(' ').
                oneCol.DefaultValue = " ";
                resultTable.Columns.Add(oneCol);

                oneCol = new DataColumn();
                oneCol.DataType = typeof(string);
                oneCol.ColumnName = "FISNEWCOTN";
                oneCol.AllowDBNull = false;
                resultTable.Columns.Add(oneCol);
            }

            oneCol = new DataColumn();
            oneCol.DataType = typeof(string);
            // FFLAG has no default in the DataTable. Every builder sets "0" so that UpdateDataFlag
            // starts from unflagged rows.
            oneCol.ColumnName = "FFLAG";
            resultTable.Columns.Add(oneCol);

            return resultTable;
        }

        /// <summary>
        /// Runs the flagging, the insert and the message building for one filled temp table.
        /// OpResults and lstSerials are filled in place and become the caller's errorinfo and
        /// serialinfo.
        /// </summary>
        private void SaveSerialAndBuildResult(Context ctx, OperateResultCollection OpResults, List<string> lstSerials, string tmpTableName, long tmpDataCount, bool isGenMainFile = true, bool withLot = false, bool useWms = false, bool isPreGenerate = false)
        {
            // 保存至到序列号主档
            if (tmpDataCount < 1)
            {
                // An empty batch adds no messages at all, not even a zero-success line, and leaves
                // lstSerials untouched.
                return;
            }

            //更新Flag 状态
            this.UpdateDataFlag(ctx, tmpTableName, tmpDataCount);

            //获取序列化临时表中存在数据
            long saveRows = 0;
            // SaveSerialFile appends each inserted serial to lstSerials and returns how many
            // master rows it inserted.
            saveRows = SaveSerialFile(ctx, tmpTableName, tmpDataCount, lstSerials, isGenMainFile, withLot, useWms, isPreGenerate);

            //构造成功和失败列表
            string strSql = string.Format(@"SELECT /*+ cardinality(A {0})*/ A.FNUMBER,BM.FNUMBER AS FMATNUMBER,BML.FNAME AS FMATNAME,ORL.FNAME AS FORGNAME,A.FFLAG FROM {1} A 
                                        INNER JOIN T_BD_MATERIAL BM ON A.FMATERIALID=BM.FMATERIALID
                                        LEFT JOIN T_BD_MATERIAL_L BML ON BM.FMATERIALID=BML.FMATERIALID AND BML.FLOCALEID={2}
                                        LEFT JOIN T_ORG_ORGANIZATIONS_L ORL ON A.FORGID=ORL.FORGID AND ORL.FLOCALEID={2}
                                         WHERE A.FFLAG <> '0' ",
                                         tmpDataCount, tmpTableName, ctx.UserLocale.LCID);
            // This localized text is for flag '1' (already exists). The text for flag '2' below is
            // a fixed string that does not go through ResManager.
            var insertErrorSerlLString = ResManager.LoadKDString("序列号已存在,序列号主档生成失败！序列号【{0}】,物料编码【{1}】,物料名称【{2}】,组织【{3}】", "004001030003745", SubSystemType.SCM);
            string dupErrorSerlString = "序列号违反唯一性水平规则,序列号主档生成失败！序列号【{0}】,物料编码【{1}】,物料名称【{2}】,组织【{3}】";
            // One failure message per flagged temp row, that is per serial and organization, so a
            // serial rejected for three organizations yields three messages. Because of the inner
            // join, rows whose material is missing from T_BD_MATERIAL get no message.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (reader.Read())
                {
                    var fromLit = Convert.ToString(reader["FFLAG"]);  //1 插入已使用序列号；2 同一文件重复
                    // FFLAG '2' selects the batch-duplicate text and every other non-zero flag the
                    // already-exists text. Material and organization names come in the user's
                    // locale and are empty when no translation row exists.
                    OpResults.Add(new OperateResult() { Name = ResManager.LoadKDString("创建序列号主档", "004001030006269", SubSystemType.SCM), Message = string.Format(fromLit == "2" ? dupErrorSerlString : insertErrorSerlLString, Convert.ToString(reader["FNUMBER"]), Convert.ToString(reader["FMATNUMBER"]), Convert.ToString(reader["FMATNAME"]), Convert.ToString(reader["FORGNAME"])), SuccessStatus = false });
                }
            }

            // The success summary is inserted at index 0 so it precedes the failures. When nothing
            // was inserted, no success line appears.
            if (saveRows > 0)
            {
                OpResults.Insert(0, new OperateResult() { Name = ResManager.LoadKDString("创建序列号主档", "004001030006269", SubSystemType.SCM), Message = string.Format(ResManager.LoadKDString("【成功创建{0}条序列号主档.】", "004001030003748", SubSystemType.SCM), saveRows.ToString()), SuccessStatus = true });
            }

        }

        /// <summary>
        /// Inserts every temp row still flagged '0' into the master, extension, language and
        /// organization tables of the family picked by isGenMainFile, inside one transaction, after
        /// creating any missing lots and containers. It returns the number of master rows, one per
        /// distinct serial and material.
        /// </summary>
        private long SaveSerialFile(Context ctx, string tmpTableName, long tmpDataCount, List<string> lstSerial, bool isGenMainFile, bool withLot = false, bool useWms = false, bool isPreGenerate = false)
        {
            //检测数据有效性（通过SQL检测，防止超项目大单时引起内存溢出）
            int validCount = DBUtils.ExecuteScalar<int>(ctx,
                string.Format(@"SELECT COUNT(1) FROM (SELECT /*+ cardinality(A {0})*/ DISTINCT A.FNUMBER,A.FMATERIALID FROM {1} A WHERE A.FFLAG='0' ) T1 ",
                                         tmpDataCount, tmpTableName), 0);
            // validCount is the number of distinct (serial, material) pairs still flagged '0',
            // which is how many master ids are needed. For example, serial X for organizations 1
            // and 2 plus serial Y for organization 1 gives 2. Zero returns before any transaction
            // is opened.
            if (validCount < 1)
            {
                return 0;
            }

            //序列号主档表
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            List<long> ids1 = new List<long>();
            List<long> ids2 = new List<long>();
            List<long> ids3 = new List<long>();

            // The blank tables take the target table names. Their column order defines the
            // positional indexes used when filling rows below, so adding or moving a column there
            // shifts those indexes.
            DataTable sqlTable = BuilderBlankMasterTable(ctx, isGenMainFile);
            DataTable sqlOtherTable = BuilderBlankOtherTable(ctx, isGenMainFile, useWms);
            DataTable sqlLTable = BuildBlankLTable(ctx, isGenMainFile);
            DataTable sqlOrgTable = null;
            // One system timestamp is used for every created and modified date in this save,
            // including the new lots and containers.
            DateTime saveDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            // Lot and container creation, id allocation and all four bulk inserts run inside this
            // scope, which is completed only after the last insert.
            using (KDTransactionScope tranScope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                // 如果随包序列号生成时，需要根据序列号生成并处理批号,需要程序内部循环处理
                if (withLot)
                {
                    // This must run before the read below, because it writes the ids of existing
                    // or newly created lots into FLOT, and the extension rows copy that column.
                    this.GenAndUpLotBySNProduct(ctx, tmpTableName, tmpDataCount, saveDate);
                }
                if (useWms)
                {
                    // In the same way, this writes FCONTAINERID before the read picks it up for
                    // the extension rows.
                    this.GenAndUpWmsContainerBySNProduct(ctx, tmpTableName, tmpDataCount, saveDate);
                }

                //获取主单ID
                if (validCount > 0)
                {
                    // Three blocks of validCount ids are allocated: the master id (also used as
                    // FMASTERID), the extension entry id and the language row id. All three are
                    // indexed in step by curSerialCount.
                    ids1 = dbService.GetSequenceInt64(ctx, "T_BD_SERIALMASTER", validCount).ToList();
                    ids2 = dbService.GetSequenceInt64(ctx, "T_BD_SERIALMASTEROTHER", validCount).ToList();
                    ids3 = dbService.GetSequenceInt64(ctx, "T_BD_SERIALMASTER_L", validCount).ToList();
                }

                // 建立一个缓存，因为相同的物料和序列号，可能对应组织不一样，如果要屏蔽这样的组织插入到序列号表中
                int validOrgCount = DBUtils.ExecuteScalar<int>(ctx,
                string.Format(@"SELECT /*+ cardinality(A {0})*/ COUNT(1) FROM {1} A INNER JOIN T_BD_MATERIAL BM ON A.FMATERIALID=BM.FMATERIALID WHERE A.FFLAG='0'",
                                         tmpDataCount, tmpTableName), 0);

                //获取主单ID
                dbService = ServiceHelper.GetService<IDBService>();
                List<long> ids4 = new List<long>();
                // validOrgCount counts '0' rows whose material exists, one per serial and
                // organization, which is the number of organization rows written below. The read
                // uses the same join, so the two counts agree.
                if (validOrgCount > 0)
                {
                    //组织生成的ID
                    ids4 = dbService.GetSequenceInt64(ctx, "T_BD_SERIALMASTERORG", validOrgCount).ToList();
                    // The organization table is only built when there are rows to read into it.
                    sqlOrgTable = BuildBlankOrgTable(ctx, isGenMainFile);
                }
                // Candidates are read ordered by serial and then material, so rows of one pair are
                // adjacent. FMATERIALID here is the material's FMASTERID, so the new rows store
                // the master material id. Lot and container columns are selected only when this
                // temp table has them.
                string strSQL = string.Format(@"SELECT /*+ cardinality(A {0})*/ A.FNUMBER,A.FORGID,BM.FMASTERID AS FMATERIALID {1} {2}
    FROM {3} A INNER JOIN T_BD_MATERIAL BM ON A.FMATERIALID=BM.FMATERIALID WHERE A.FFLAG='0' ORDER BY A.FNUMBER,FMATERIALID ",
                                    tmpDataCount, (withLot ? ", A.FLOT, A.FLOT_TEXT " : ""), (useWms ? ", A.FCONTAINERID " : ""), tmpTableName);//按序列号和物料排序
                string formerSN = string.Empty;
                string sameMatAndSerial = "";

                using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSQL))
                {
                    long curSerialId = 0;
                    int curSerialCount = 0;
                    int orgCount = 0;
                    while (reader.Read())
                    {
                        formerSN = Convert.ToString(reader["FNUMBER"]);
                        // The key is material, serial and material joined by underscores, e.g.
                        // material 100 and serial "X1" give "100_X1_100". A change of key starts a
                        // new master record.
                        var currentMatAndSerial = string.Format("{1}_{0}_{1}", formerSN, reader["FMATERIALID"]);
                        DataRow oneRow;
                        // Because of the ordering, a pair never reappears after a different key,
                        // so comparing with only the previous key is enough to group it.
                        if (!currentMatAndSerial.Equals(sameMatAndSerial))
                        {
                            // 新的物料和序列号
                            curSerialId = ids1[curSerialCount];
                            sameMatAndSerial = currentMatAndSerial;
                            // 全局缓存一个列表
                            lstSerial.Add(formerSN);

                            // The master row indexes follow BuilderBlankMasterTable. Index 7
                            // (FFORBIDDATE) is left null, and index 9 (FTYPE) exists only in the
                            // managed family.
                            oneRow = sqlTable.NewRow();
                            ///FSERIALID
                            oneRow.BeginEdit();
                            oneRow[0] = curSerialId;
                            ///FMASTERID
                            oneRow[1] = curSerialId;
                            //FNUMBER
                            oneRow[2] = formerSN; //主键
                            //FMATERIALID
                            oneRow[3] = Convert.ToInt64(reader["FMATERIALID"]);
                            //FDOCUMENTSTATUS
                            oneRow[4] = "A";
                            //FFORBIDSTATUS
                            oneRow[5] = "A";
                            //FFORBIDER
                            oneRow[6] = 0;
                            //FISPREGENED
                            oneRow[8] = isPreGenerate ? "1" : "0";

                            // FTYPE exists only when isGenMainFile is true, so index 9 may be
                            // written only then.
                            if (isGenMainFile)
                            {
                                //FTYPE
                                oneRow[9] = "Y";
                            }
                            oneRow.EndEdit();
                            sqlTable.Rows.Add(oneRow);

                            // 扩展字段信息
                            oneRow = sqlOtherTable.NewRow();
                            // In the managed family, indexes 9 and 10 of the extension row are
                            // FPRODUCEDATE and FINPUTDATE (left null) and the trailing columns
                            // shift to 11–14. In the non-managed family FSUPPLYSERIAL is 9 and
                            // FCONTAINERID is 10, as laid out by BuilderBlankOtherTable.
                            oneRow.BeginEdit();
                            //FSerialID
                            oneRow[0] = curSerialId;
                            //FENTRYID
                            oneRow[1] = ids2[curSerialCount];
                            //FCreatorID
                            oneRow[2] = ctx.UserId;
                            //FCreateDate
                            oneRow[3] = saveDate;
                            //FSUPPLYID
                            oneRow[4] = 0;
                            //FPRODUCEDEPTID
                            oneRow[5] = 0;
                            //FCUSTID
                            oneRow[6] = 0;
                            // 批号
                            if (withLot)
                            {
                                // Without lots, FLOT and FLOT_TEXT keep their defaults of 0 and a
                                // single space.
                                oneRow[7] = reader["FLOT"];// 已经处理的批号ID
                                oneRow[8] = reader["FLOT_TEXT"];
                            }

                            // Only the managed extension table has modifier and modify-date
                            // columns. Both are set to the creator and creation time.
                            if (isGenMainFile)
                            {
                                //FMODIFIERID - 非序列号时使用
                                oneRow[11] = ctx.UserId;
                                //FMODIFYDATE
                                oneRow[12] = saveDate;
                                //FSUPPLYSERIAL
                                oneRow[13] = " ";

                                //FCONTAINERID
                                if (useWms)
                                {
                                    oneRow[14] = reader["FCONTAINERID"];
                                }
                            }
                            else
                            {
                                //FSUPPLYSERIAL
                                oneRow[9] = " ";
                                //FCONTAINERID
                                if (useWms)
                                {
                                    oneRow[10] = reader["FCONTAINERID"];
                                }
                            }

                            oneRow.EndEdit();
                            sqlOtherTable.Rows.Add(oneRow);

                            // 多语言表
                            oneRow = sqlLTable.NewRow();
                            // The language row stores the serial text as the name, under the
                            // user's locale only.
                            oneRow.BeginEdit();
                            //FSerialID
                            oneRow[0] = curSerialId;
                            //FPKID
                            oneRow[1] = ids3[curSerialCount];
                            //FNAME
                            oneRow[2] = formerSN;
                            //FLOCALEID
                            oneRow[3] = ctx.UserLocale.LCID;
                            oneRow.EndEdit();
                            sqlLTable.Rows.Add(oneRow);

                            // curSerialCount advances only for a new pair, so the three id lists
                            // are consumed once per distinct pair, matching validCount.
                            curSerialCount++;
                        }

                        // 顺排时，不存在的组织会出现空值，所以获取不到单据后的位置
                        oneRow = sqlOrgTable.NewRow();
                        // Every temp row, whether it starts a new pair or not, adds one
                        // organization row linked to the current pair's id. For example, X for
                        // organizations 1 and 2 gives one master row and two organization rows.
                        oneRow.BeginEdit();
                        //FENTRYID
                        oneRow[0] = ids4[orgCount];
                        //FSERIALID
                        oneRow[1] = curSerialId;
                        //FORGID
                        oneRow[2] = Convert.ToInt64(reader["FORGID"]);
                        oneRow.EndEdit();
                        sqlOrgTable.Rows.Add(oneRow);
                        // orgCount indexes ids4, consuming one id per row read.
                        orgCount++;
                    }
                    reader.Close();
                }
                // All four tables are bulk-inserted only when at least one master row exists.
                // Master and language rows go first, then extension and organization rows.
                if (sqlTable.Rows.Count > 0)
                {
                    // 插入基本表并处理多语言乱码问题
                    DBUtils.BulkInserts(ctx, "", "", sqlTable);
                    DBUtils.BulkInserts(ctx, "", "", sqlLTable);
                    DBUtils.BulkInserts(ctx, "", "", sqlOtherTable);
                    DBUtils.BulkInserts(ctx, "", "", sqlOrgTable);
                }
                tranScope.Complete();
            }
            // The return counts master rows, i.e. distinct serial and material pairs, not
            // organization rows.
            return sqlTable.Rows.Count;
        }

        /// <summary>
        /// 随包序列号保存时，根据临时表生成相应的批号，然后更新至临时表中用于保存对应的值
        /// 保存至临时表中批号ID：FLOTMLPKID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        private void GenAndUpLotBySNProduct(Context ctx, string tmpTableName, long tmpDataCount, DateTime curDate)
        {
            // Step one: temp rows whose lot text and material match a lot with FBIZTYPE '1' in the
            // current organization take that lot's id and are marked not new. Lots of other
            // organizations or business types are not reused.
            string strSQL = string.Format(@"
MERGE /*+ cardinality(T0 {0})*/ INTO {1} T0
USING (SELECT FLOTID,FNUMBER,FMATERIALID FROM T_BD_LOTMASTER WHERE FBIZTYPE = '1' AND FUSEORGID = @CurOrgId) T1
ON (T0.FLOT_TEXT = T1.FNUMBER AND T0.FMATERIALID = T1.FMATERIALID)
WHEN MATCHED THEN UPDATE 
SET T0.FLOT = T1.FLOTID,FISNEWLOT = '0' ", tmpDataCount, tmpTableName);
            // The organization filter comes from the context's current organization, not from the
            // temp rows.
            DBUtils.Execute(ctx, strSQL, new SqlParam("@CurOrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));

            //获取生成批号文本的总数
            strSQL = string.Format(@"SELECT COUNT (1) FROM (SELECT /*+ cardinality(T0 {0})*/ DISTINCT T0.FLOT_TEXT FROM {1} T0 WHERE T0.FFLAG = '0' AND T0.FISNEWLOT = '1' )  T1 ", tmpDataCount, tmpTableName);
            var lstParam = new List<SqlParam>();
            // validCount is the number of distinct lot texts still to create among insertable
            // rows. A text shared by many serials creates a single lot.
            int validCount = DBUtils.ExecuteScalar<int>(ctx, strSQL, 0);

            //将新增的需要生成的批号明细数据写入基础表和多语言
            if (validCount > 0)
            {
                //一次性生成足够的ID
                IDBService dbService = ServiceHelper.GetService<IDBService>();
                // One item id and one language id are drawn per distinct text, so both arrays have
                // validCount entries.
                long[] nextForItemIds = dbService.GetSequenceInt64(ctx, "T_BAS_ITEM", validCount).ToArray();//生成的批号主档id
                long[] nextForLIds = dbService.GetSequenceInt64(ctx, "T_BD_LOTMASTER_L", validCount).ToArray();//生成的批号主档多语言id

                #region 更新批号内码和多语言内码
                // The two forms differ only in dialect. SQL Server reads the table-valued
                // parameter as @FID_udt1 while the SqlParam is named @FID; the other form unnests
                // :FID_udt through table(udt_inttable(...)).
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    // Ids and texts are paired by rank: the ids sorted ascending and the distinct
                    // new texts sorted ascending are numbered and joined on that number. Ids 501
                    // and 502 with texts "L-A" and "L-B" give L-A→501 and L-B→502, and every temp
                    // row with that text takes the id. This relies on there being exactly as many
                    // ids as texts.
                    strSQL = $@"/*dialect*/ 
MERGE INTO {tmpTableName} IT
USING(
      SELECT T1.FID,T2.FLOT_TEXT FROM (SELECT TID.FID, ROW_NUMBER() OVER (ORDER BY TID.FID) AS FSEQ 
                                    FROM @FID_udt1 TID) T1
       INNER JOIN (SELECT TIT.FLOT_TEXT,ROW_NUMBER() OVER (ORDER BY TIT.FLOT_TEXT) AS FSEQ 
                     FROM (SELECT DISTINCT FLOT_TEXT FROM {tmpTableName} WHERE FFLAG = '0' AND FISNEWLOT = '1') TIT) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FLOT_TEXT = IT2.FLOT_TEXT)
WHEN MATCHED THEN 
UPDATE SET IT.FLOT = IT2.FID;";
                    lstParam = new List<SqlParam>();
                    lstParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, nextForItemIds));
                    DBUtils.Execute(ctx, strSQL, lstParam);

                    // The same ranking with the language ids writes FLOTMLPKID. Both merges rank
                    // the texts identically, so a lot's item id and language id come from the same
                    // position in their arrays.
                    strSQL = $@"/*dialect*/ 
MERGE INTO {tmpTableName} IT
USING(
      SELECT T1.FID,T2.FLOT_TEXT FROM (SELECT TID.FID, ROW_NUMBER() OVER (ORDER BY TID.FID) AS FSEQ 
                                    FROM @FID_udt1 TID) T1
       INNER JOIN (SELECT TIT.FLOT_TEXT,ROW_NUMBER() OVER (ORDER BY TIT.FLOT_TEXT) AS FSEQ 
                     FROM (SELECT DISTINCT FLOT_TEXT FROM {tmpTableName} WHERE FFLAG = '0' AND FISNEWLOT = '1') TIT) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FLOT_TEXT = IT2.FLOT_TEXT)
WHEN MATCHED THEN 
UPDATE SET IT.FLOTMLPKID = IT2.FID;";
                    lstParam = new List<SqlParam>();
                    lstParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, nextForLIds));
                    DBUtils.Execute(ctx, strSQL, lstParam);
                }
                else
                {
                    // The Oracle form of the two merges. The cardinality hints are sized from the
                    // temp count and from the id array length.
                    strSQL = $@"/*dialect*/ 
MERGE INTO /*+ cardinality(IT {tmpDataCount})*/ {tmpTableName} IT
USING(
      SELECT T1.FID,T2.FLOT_TEXT FROM (SELECT FID, ROW_NUMBER() OVER(ORDER BY FID) AS FSEQ 
                        FROM (SELECT /*+ cardinality(TID {nextForItemIds.Length})*/ COLUMN_VALUE AS FID FROM table(udt_inttable(:FID_udt))TID)) T1
       INNER JOIN (SELECT TIT.FLOT_TEXT,ROW_NUMBER() OVER (ORDER BY TIT.FLOT_TEXT) AS FSEQ 
                     FROM (SELECT /*+ cardinality(TMP {tmpDataCount})*/ DISTINCT TMP.FLOT_TEXT FROM {tmpTableName} TMP WHERE TMP.FFLAG = '0' AND TMP.FISNEWLOT = '1')TIT ) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FLOT_TEXT = IT2.FLOT_TEXT)
WHEN MATCHED THEN UPDATE SET IT.FLOT = IT2.FID";
                    lstParam = new List<SqlParam>();
                    lstParam.Add(new SqlParam(":FID", KDDbType.udt_inttable, nextForItemIds));
                    DBUtils.Execute(ctx, strSQL, lstParam);

                    // Second Oracle merge, filling FLOTMLPKID from the language ids in the same
                    // rank order as the first.
                    strSQL = $@"/*dialect*/ 
MERGE /*+ cardinality(IT {tmpDataCount})*/ INTO {tmpTableName} IT
USING(
      SELECT T1.FID,T2.FLOT_TEXT FROM (SELECT FID, ROW_NUMBER() OVER(ORDER BY FID) AS FSEQ 
                        FROM (SELECT /*+ cardinality(TID {nextForLIds.Length})*/ COLUMN_VALUE AS FID FROM table(udt_inttable(:FID_udt))TID)) T1
       INNER JOIN (SELECT TIT.FLOT_TEXT,ROW_NUMBER() OVER (ORDER BY TIT.FLOT_TEXT) AS FSEQ 
                     FROM (SELECT /*+ cardinality(TMP {tmpDataCount})*/ DISTINCT TMP.FLOT_TEXT FROM {tmpTableName} TMP WHERE TMP.FFLAG = '0' AND TMP.FISNEWLOT = '1')TIT ) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FLOT_TEXT = IT2.FLOT_TEXT)
WHEN MATCHED THEN UPDATE SET IT.FLOTMLPKID = IT2.FID";
                    lstParam = new List<SqlParam>();
                    lstParam.Add(new SqlParam(":FID", KDDbType.udt_inttable, nextForLIds));
                    DBUtils.Execute(ctx, strSQL, lstParam);
                }
                #endregion

                // Creates one lot per distinct id, material and text among the new insertable
                // rows, with the lot id also used as FMASTERID and no auxiliary property. FBIZTYPE
                // '1' with the current organization as user makes step one match this lot on later
                // saves in that organization.
                strSQL = $@"INSERT INTO T_BD_LOTMASTER (FLOTID,FMASTERID,FMATERIALID,FAUXPROPERTYID,FNUMBER,
FLOTSTATUS,FDOCUMENTSTATUS,FCREATEORGID,FUSEORGID,FCREATORID,FCREATEDATE,FMODIFIERID,
FMODIFYDATE,FFORBIDSTATUS,FBIZTYPE,FCANCELSTATUS)
SELECT /*+ cardinality(T0 {tmpDataCount})*/ DISTINCT T0.FLOT,T0.FLOT,T0.FMATERIALID,0,T0.FLOT_TEXT,'1','C',@COrgId,@UOrgId,@CUserId,@CurSTime,@MUserId,@MCurSTime,'A','1','A'
FROM {tmpTableName} T0 WHERE T0.FFLAG = '0' AND T0.FISNEWLOT = '1'";

                lstParam = new List<SqlParam>();
                lstParam.Add(new SqlParam("@COrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
                lstParam.Add(new SqlParam("@UOrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
                lstParam.Add(new SqlParam("@CUserId", KDDbType.Int64, ctx.UserId));
                lstParam.Add(new SqlParam("@MUserId", KDDbType.Int64, ctx.UserId));
                lstParam.Add(new SqlParam("@CurSTime", KDDbType.DateTime, curDate));
                lstParam.Add(new SqlParam("@MCurSTime", KDDbType.DateTime, curDate));

                DBUtils.Execute(ctx, strSQL, lstParam);//批量插入批号主档数据

                //插入多语言
                strSQL = $@"INSERT INTO T_BD_LOTMASTER_L (FPKID,FLOTID,FLocaleID,
FNAME,FDESCRIPTION)
SELECT /*+ cardinality(T0 {tmpDataCount})*/ DISTINCT T0.FLOTMLPKID,T0.FLOT,@LocaleId,T0.FLOT_TEXT, N' ' 
FROM {tmpTableName} T0 WHERE T0.FFLAG = '0' AND T0.FISNEWLOT = '1'";

                lstParam = new List<SqlParam>();
                // Each new lot gets a language row with its text as name and a single-space
                // description, under the user's locale.
                lstParam.Add(new SqlParam("@LocaleId", KDDbType.Int32, ctx.UserLocale.LCID));

                DBUtils.Execute(ctx, strSQL, lstParam);//批量插入批号多语言数据
            }
        }

        /// <summary>
        /// 随包序列号保存时，根据临时表生成相应的容器编码，然后更新至临时表中用于保存对应的值
        /// 保存至临时表中容器ID：FCONTMLPKID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        private void GenAndUpWmsContainerBySNProduct(Context ctx, string tmpTableName, long tmpDataCount, DateTime curDate)
        {
            // Existing containers are matched by number alone across all of T_WMS_CONTAINER, with
            // no organization or material filter. A match sets the id and clears FISNEWCOTN.
            string strSQL = string.Format(@"
MERGE /*+ cardinality(T0 {0})*/ INTO {1} T0
USING T_WMS_CONTAINER T1
ON (T0.FCONTAINERID_TEXT = T1.FNUMBER)
WHEN MATCHED THEN UPDATE 
SET T0.FCONTAINERID = T1.FCONTAINERID,FISNEWCOTN = '0' ", tmpDataCount, tmpTableName);
            // Unlike the lot merge, this statement takes no parameters.
            DBUtils.Execute(ctx, strSQL);

            //获取生成容器文本的总数
            strSQL = string.Format(@"SELECT COUNT (1) FROM (SELECT /*+ cardinality(T0 {0})*/ DISTINCT T0.FCONTAINERID_TEXT FROM {1} T0 WHERE T0.FFLAG = '0' AND T0.FISNEWCOTN = '1')  T1 ", tmpDataCount, tmpTableName);
            var lstParam = new List<SqlParam>();
            // Counts the distinct container texts still to create among insertable rows; each text
            // becomes one container.
            int validCount = DBUtils.ExecuteScalar<int>(ctx, strSQL, 0);

            //将新增的需要生成的容器数据写入基础表和多语言
            if (validCount > 0)
            {
                //一次性生成足够的ID
                IDBService dbService = ServiceHelper.GetService<IDBService>();
                // Container ids are drawn from the T_BAS_ITEM sequence, the same sequence used for
                // new lots.
                long[] nextForItemIds = dbService.GetSequenceInt64(ctx, "T_BAS_ITEM", validCount).ToArray();//生成容器的基础资料ID
                long[] nextForLIds = dbService.GetSequenceInt64(ctx, "T_WMS_CONTAINER_L", validCount).ToArray();//生成的容器多语言id

                #region 更新容器编码内码和多语言内码
                // The same rank pairing as for lots: sorted ids joined to sorted distinct texts by
                // position, first for FCONTAINERID, then for FCONTMLPKID.
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    strSQL = $@"/*dialect*/ 
MERGE INTO {tmpTableName} IT
USING(
      SELECT T1.FID,T2.FCONTAINERID_TEXT FROM (SELECT TID.FID, ROW_NUMBER() OVER (ORDER BY TID.FID) AS FSEQ 
                                    FROM @FID_udt1 TID) T1
       INNER JOIN (SELECT TIT.FCONTAINERID_TEXT,ROW_NUMBER() OVER (ORDER BY TIT.FCONTAINERID_TEXT) AS FSEQ 
                     FROM (SELECT DISTINCT FCONTAINERID_TEXT FROM {tmpTableName} WHERE FFLAG = '0' AND FISNEWCOTN = '1') TIT) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FCONTAINERID_TEXT = IT2.FCONTAINERID_TEXT)
WHEN MATCHED THEN 
UPDATE SET IT.FCONTAINERID = IT2.FID;";
                    lstParam = new List<SqlParam>();
                    lstParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, nextForItemIds));
                    DBUtils.Execute(ctx, strSQL, lstParam);

                    strSQL = $@"/*dialect*/ 
MERGE INTO {tmpTableName} IT
USING(
      SELECT T1.FID,T2.FCONTAINERID_TEXT FROM (SELECT TID.FID, ROW_NUMBER() OVER (ORDER BY TID.FID) AS FSEQ 
                                    FROM @FID_udt1 TID) T1
       INNER JOIN (SELECT TIT.FCONTAINERID_TEXT,ROW_NUMBER() OVER (ORDER BY TIT.FCONTAINERID_TEXT) AS FSEQ 
                     FROM (SELECT DISTINCT FCONTAINERID_TEXT FROM {tmpTableName} WHERE FFLAG = '0' AND FISNEWCOTN = '1') TIT) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FCONTAINERID_TEXT = IT2.FCONTAINERID_TEXT)
WHEN MATCHED THEN 
UPDATE SET IT.FCONTMLPKID = IT2.FID;";
                    lstParam = new List<SqlParam>();
                    lstParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, nextForLIds));
                    DBUtils.Execute(ctx, strSQL, lstParam);
                }
                else
                {
                    strSQL = $@"/*dialect*/ 
MERGE /*+ cardinality(IT {tmpDataCount})*/ INTO {tmpTableName} IT
USING(
      SELECT T1.FID,T2.FCONTAINERID_TEXT FROM (SELECT FID, ROW_NUMBER() OVER(ORDER BY FID) AS FSEQ 
                        FROM (SELECT /*+ cardinality(TID {nextForItemIds.Length})*/ COLUMN_VALUE AS FID FROM table(udt_inttable(:FID_udt))TID)) T1
       INNER JOIN (SELECT TIT.FCONTAINERID_TEXT,ROW_NUMBER() OVER (ORDER BY TIT.FCONTAINERID_TEXT) AS FSEQ 
                     FROM (SELECT /*+ cardinality(T0 {tmpDataCount})*/ DISTINCT T0.FCONTAINERID_TEXT FROM {tmpTableName} T0 WHERE T0.FFLAG = '0' AND T0.FISNEWCOTN = '1')TIT ) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FCONTAINERID_TEXT = IT2.FCONTAINERID_TEXT)
WHEN MATCHED THEN UPDATE SET IT.FCONTAINERID = IT2.FID";
                    lstParam = new List<SqlParam>();
                    lstParam.Add(new SqlParam(":FID", KDDbType.udt_inttable, nextForItemIds));
                    DBUtils.Execute(ctx, strSQL, lstParam);

                    strSQL = $@"/*dialect*/ 
MERGE /*+ cardinality(IT {tmpDataCount})*/ INTO {tmpTableName} IT
USING(
      SELECT T1.FID,T2.FCONTAINERID_TEXT FROM (SELECT FID, ROW_NUMBER() OVER(ORDER BY FID) AS FSEQ 
                        FROM (SELECT /*+ cardinality(TID {nextForLIds.Length})*/ COLUMN_VALUE AS FID FROM table(udt_inttable(:FID_udt))TID)) T1
       INNER JOIN (SELECT TIT.FCONTAINERID_TEXT,ROW_NUMBER() OVER (ORDER BY TIT.FCONTAINERID_TEXT) AS FSEQ 
                     FROM (SELECT /*+ cardinality(T0 {tmpDataCount})*/ DISTINCT T0.FCONTAINERID_TEXT FROM {tmpTableName} T0 WHERE T0.FFLAG = '0' AND T0.FISNEWCOTN = '1')TIT ) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FCONTAINERID_TEXT = IT2.FCONTAINERID_TEXT)
WHEN MATCHED THEN UPDATE SET IT.FCONTMLPKID = IT2.FID";
                    lstParam = new List<SqlParam>();
                    lstParam.Add(new SqlParam(":FID", KDDbType.udt_inttable, nextForLIds));
                    DBUtils.Execute(ctx, strSQL, lstParam);
                }
                #endregion

                // New containers are created already audited: document status 'C', not forbidden,
                // with auditor and audit date set. FCONTAINERTYPE is a space, FSTATE is 'BZK' and
                // FDISPOSABLE is '1', and the current organization is both creator and user.
                strSQL = $@"INSERT INTO T_WMS_CONTAINER (FCONTAINERID,FMASTERID,FNUMBER,
FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATEORGID,FUSEORGID,FCREATORID,FMODIFIERID,FCREATEDATE,FMODIFYDATE,
FAUDITORID,FAUDITDATE,FCONTAINERTYPE,FSTATE,FDISPOSABLE)
SELECT /*+ cardinality(T0 {tmpDataCount})*/ DISTINCT T0.FCONTAINERID,T0.FCONTAINERID,T0.FCONTAINERID_TEXT,'C','A',@COrgId,@UOrgId,@CUserId,@MUserId,@CurSTime,@MCurSTime,
@AUserId,@ACurSTime,' ','BZK','1' 
FROM {tmpTableName} T0 WHERE T0.FFLAG = '0' AND T0.FISNEWCOTN = '1'";

                lstParam = new List<SqlParam>();
                lstParam.Add(new SqlParam("@COrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
                lstParam.Add(new SqlParam("@UOrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
                lstParam.Add(new SqlParam("@CUserId", KDDbType.Int64, ctx.UserId));
                lstParam.Add(new SqlParam("@MUserId", KDDbType.Int64, ctx.UserId));
                lstParam.Add(new SqlParam("@CurSTime", KDDbType.DateTime, curDate));
                lstParam.Add(new SqlParam("@MCurSTime", KDDbType.DateTime, curDate));
                lstParam.Add(new SqlParam("@AUserId", KDDbType.Int64, ctx.UserId));
                lstParam.Add(new SqlParam("@ACurSTime", KDDbType.DateTime, curDate));

                DBUtils.Execute(ctx, strSQL, lstParam);//批量插入容器数据

                //插入多语言
                strSQL = $@"INSERT INTO T_WMS_CONTAINER_L (FPKID,FCONTAINERID,FLocaleID,
FNAME,FDESCRIPTION)
SELECT /*+ cardinality(T0 {tmpDataCount})*/ DISTINCT T0.FCONTMLPKID,T0.FCONTAINERID,@LocaleId,T0.FCONTAINERID_TEXT, N' ' 
FROM {tmpTableName} T0 WHERE T0.FFLAG = '0' AND T0.FISNEWCOTN = '1'";

                lstParam = new List<SqlParam>();
                lstParam.Add(new SqlParam("@LocaleId", KDDbType.Int32, ctx.UserLocale.LCID));

                DBUtils.Execute(ctx, strSQL, lstParam);//批量插入容器多语言数据
            }
        }

        /// <summary>
        /// 构造主档临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MatMasterId">物料内码</param>
        /// <param name="orgids">组织内码</param>
        /// <param name="lstSerialNos">待生成序列号列表</param>
        /// <param name="tmpTableName">返回临时会话表名</param>
        /// <returns>返回序列号数量</returns>
        private long BuildtmpTable(Context ctx, long MatMasterId, List<long> orgids, List<string> lstSerialNos, out string tmpTableName)
        {
            // The returned name, not the literal passed in, identifies the session table, so every
            // later statement and the final drop must use tmpTableName.
            tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_CREATESERIALTMP", @" (  
                      FPKID INT NOT NULL,
                      FID INT NOT NULL,
                      FNUMBER NVARCHAR(255) NOT NULL,
                      FMATERIALID INT NOT NULL ,
                      FORGID INT NOT NULL DEFAULT(0),
                      FFLAG CHAR(1) NOT NULL DEFAULT('0'))");

            DataTable sqlTable = CreateTempInfoDt(tmpTableName);

            int signId = 0;

            // Organizations are de-duplicated and non-positive ids are dropped. When none are
            // left, no rows are written at all.
            List<long> lstOrgs = orgids.Distinct().ToList(); 
            lstOrgs = lstOrgs.Where(p => p > 0).ToList();//默认不能为0

            // One row is written per serial and organization. FPKID is a running number unique in
            // the table, which UpdateDataFlag uses to tell a row from its duplicates, and FID is
            // the serial's 1-based position. Serials A and B with organizations 1 and 2 give
            // FPKIDs 1–4 and FIDs 1, 1, 2, 2.
            for (int i = 0; i < lstSerialNos.Count(); i++)
            {
                // Blank serials are skipped, yet they still count in the returned total. Non-blank
                // serials are stored exactly as given, without trimming or case change.
                if (string.IsNullOrWhiteSpace(lstSerialNos[i]))//序列号为空忽略
                {
                    continue;
                }

                //SN组织行
                foreach (var orgid in lstOrgs)
                {
                    DataRow oneRow = sqlTable.NewRow();
                    //FNUMBER
                    oneRow["FNUMBER"] = lstSerialNos[i];
                    //FMATERIALID
                    oneRow["FMATERIALID"] = MatMasterId;
                    //FFLAG
                    oneRow["FFLAG"] = "0";
                    // 组织ID
                    oneRow["FORGID"] = orgid;

                    signId++;
                    oneRow["FPKID"] = signId;
                    oneRow["FID"] = i + 1;

                    sqlTable.Rows.Add(oneRow);
                }
            }

            if (sqlTable.Rows.Count > 0)
            {
                //插入基本表并处理多语言乱码问题
                DBUtils.BulkInserts(ctx, sqlTable);
            }

            // The FNUMBER index serves the number joins in UpdateDataFlag and in the message
            // query.
            string strSql = string.Format(@"CREATE INDEX IDX_TM_STK_CREATESNTMP_NO ON {0} (FNUMBER) ", tmpTableName);
            DBUtils.CreateSessionTemplateTableIndex(ctx, strSql);

            // Returns the input count including skipped blanks. [A, " ", B] with two organizations
            // writes 4 rows and returns 3, and a list of only blanks returns a positive count with
            // an empty table.
            return lstSerialNos.Count();
        }

        /// <summary>
        /// 根据预生成的序列号信息构造主档临时表
        /// 相同物料、序列号（不区分大小写、去除首尾空格）和组织只记录一次
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="preGenSerialInfos"></param>
        /// <param name="tmpTableName"></param>
        /// <returns>返回写入临时表的行数</returns>
        private long BuildtmpTable(Context ctx, List<PreGenSeriaslInfo> preGenSerialInfos, out string tmpTableName)
        {
            tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_CREATESERIALTMP", @" (  
                      FPKID INT NOT NULL,
                      FID INT NOT NULL,
                      FNUMBER NVARCHAR(255) NOT NULL,
                      FMATERIALID INT NOT NULL ,
                      FORGID INT NOT NULL DEFAULT(0),
                      FFLAG CHAR(1) NOT NULL DEFAULT('0'))");

            DataTable sqlTable = CreateTempInfoDt(tmpTableName);

            int signId = 0;
            // 供用序列号重复判断，物料+组织存储一次
            Dictionary<string, int> checkedSNList = new Dictionary<string, int>();
            foreach (PreGenSeriaslInfo preSNInfo in preGenSerialInfos)
            {
                // Entries without a positive material, without serials or without organizations
                // are skipped entirely.
                if (preSNInfo.MaterialMasterId < 1 || null == preSNInfo.SerialNumbers || preSNInfo.SerialNumbers.Count < 1
                    || null == preSNInfo.UseOrgIds || preSNInfo.UseOrgIds.Count < 1)
                {
                    continue;
                }

                // 处理使用组织
                List<long> lstOrgs = preSNInfo.UseOrgIds.Distinct().ToList();
                lstOrgs = lstOrgs.Where(p => p > 0).ToList();//默认不能为0

                // 不同序列号 一个序列号可能对应多个组织为二维数据，主表第一维：序列号，第二维：组织信息
                long matMasterId = preSNInfo.MaterialMasterId;
                for (int i = 0; i < preSNInfo.SerialNumbers.Count(); i++)
                {
                    string serialNumber = preSNInfo.SerialNumbers[i];
                    if (string.IsNullOrWhiteSpace(serialNumber))//序列号为空忽略
                    {
                        continue;
                    }
                    // formatSN is only the duplicate key; the stored FNUMBER keeps the original
                    // text. "ab " followed by "AB" for the same material and organization keeps
                    // only "ab ".
                    string formatSN = serialNumber.ToUpper().Trim();// 转换成大写，去除空格

                    //SN组织行
                    foreach (var orgid in lstOrgs)
                    {
                        // A material id of 100, "AB" and organization 5 give the key "100_AB_5".
                        // The dictionary spans all entries, so repeats across different entries
                        // are dropped as well.
                        string keyCheckSN = string.Format("{0}_{1}_{2}", matMasterId, formatSN, orgid);
                        if (checkedSNList.ContainsKey(keyCheckSN))
                        {
                            continue;
                        }
                        checkedSNList[keyCheckSN] = 1;

                        DataRow oneRow = sqlTable.NewRow();
                        //FNUMBER
                        oneRow["FNUMBER"] = serialNumber;// 序列号格式化时使用
                        //FMATERIALID
                        oneRow["FMATERIALID"] = matMasterId;
                        //FFLAG
                        oneRow["FFLAG"] = "0";
                        // 组织ID
                        oneRow["FORGID"] = orgid;

                        signId++;
                        oneRow["FPKID"] = signId;
                        // FID is the position within this entry's list, so FIDs repeat across
                        // entries; only FPKID is unique in the table.
                        oneRow["FID"] = i + 1;
                        sqlTable.Rows.Add(oneRow);
                    }

                }
            }

            if (sqlTable.Rows.Count > 0)
            {
                //插入基本表并处理多语言乱码问题
                DBUtils.BulkInserts(ctx, sqlTable);
            }
            string strSql = string.Format(@"CREATE INDEX IDX_TM_STK_CREATESNTMP_NO ON {0} (FNUMBER) ", tmpTableName);
            DBUtils.CreateSessionTemplateTableIndex(ctx, strSql);

            // Returns the number of rows written (signId), unlike the list-based builder, which
            // returns the input count.
            return signId;
        }
        /// <summary>
        /// 构造主档临时表（父子模型）
        /// </summary>
        /// <returns>返回写入的序列号数量</returns>
        private long BuildtmpTable(Context ctx, DynamicObject dataObject, List<string> lstSerialNos, bool useWms, out string tmpTableName)
        {
            // Both branches read the material master id and the organizations in the same way. A
            // null list goes to the lot-aware builder with the bill's SerialEntity, otherwise to
            // the plain builder.
            if (null == lstSerialNos)
            {
                DynamicObject matData = dataObject["MaterialId"] as DynamicObject;
                var materialStocks = matData["MaterialStock"] as DynamicObjectCollection;
                bool isGenMainFile = Convert.ToBoolean(materialStocks[0]["IsSNManage"]);
                long matMasterId = Convert.ToInt64(matData["msterId"]);

                // 获取组织
                var orgEntityCollection = dataObject["OrgEntity"] as DynamicObjectCollection;
                List<long> orgids = new List<long>();
                foreach (var item in orgEntityCollection)
                {
                    var orgId = Convert.ToInt64(item["OrgId_Id"]);
                    // Same filtering as in SaveAutoSerialMain: positive ids only, first occurrence
                    // kept.
                    if (orgId >= 1 && !orgids.Contains(orgId))
                    {
                        orgids.Add(orgId);
                    }
                }

                //获取当前单据的序列号数据包
                DynamicObjectCollection dataCollection = dataObject["SerialEntity"] as DynamicObjectCollection;
                // useWms adds the container columns to the temp table created there.
                return this.BuildWithLottmpTable(ctx, matMasterId, orgids, dataCollection, useWms, out tmpTableName);
            }
            else
            {
                DynamicObject matData = dataObject["MaterialId"] as DynamicObject;
                long matMasterId = Convert.ToInt64(matData["msterId"]);

                // 获取组织
                var orgEntityCollection = dataObject["OrgEntity"] as DynamicObjectCollection;
                List<long> orgids = new List<long>();
                foreach (var item in orgEntityCollection)
                {
                    var orgId = Convert.ToInt64(item["OrgId_Id"]);
                    if (orgId >= 1 && !orgids.Contains(orgId))
                    {
                        orgids.Add(orgId);
                    }
                }

                // 根据物料内码，序列号和组织添加
                return this.BuildtmpTable(ctx, matMasterId, orgids, lstSerialNos, out tmpTableName);
            }
        }
        /// <summary>
        /// 构造带批号临时表
        /// </summary>
        /// <returns>返回写入的序列号数量</returns>
        private long BuildWithLottmpTable(Context ctx, long MatMasterId, List<long> orgids, DynamicObjectCollection dataCollection, bool useWms, out string tmpTableName)
        {
            // There are two layouts: both add lot columns, and the WMS one also adds container
            // columns. Each must match CreateTempInfoDt(haveLotField true, useWms) column for
            // column.
            if (useWms)
            {
                tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_WMS_CREATESERIALLOTTMP", @" (  
                      FPKID INT NOT NULL,
                      FID INT NOT NULL,
                      FNUMBER NVARCHAR(255) NOT NULL,
                      FMATERIALID INT NOT NULL ,
                      FORGID INT NOT NULL DEFAULT(0),
                      FLOT INT NOT NULL DEFAULT(0),
                      FLOT_TEXT NVARCHAR(255) NOT NULL DEFAULT(' '),
                      FLOTMLPKID INT NOT NULL DEFAULT(0),
                      FCONTAINERID INT NOT NULL DEFAULT(0) ,
                      FCONTMLPKID INT NOT NULL DEFAULT(0),
                      FCONTAINERID_TEXT NVARCHAR(255) NOT NULL DEFAULT(' '),
                      FISNEWCOTN CHAR(1) NOT NULL DEFAULT('0'),
                      FISNEWLOT CHAR(1) NOT NULL DEFAULT('0'),
                      FFLAG CHAR(1) NOT NULL DEFAULT('0'))");
            }
            else
            {
                tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_CREATESERIALLOTTMP", @" (  
                      FPKID INT NOT NULL,
                      FID INT NOT NULL,
                      FNUMBER NVARCHAR(255) NOT NULL,
                      FMATERIALID INT NOT NULL ,
                      FORGID INT NOT NULL DEFAULT(0),
                      FLOT INT NOT NULL DEFAULT(0),
                      FLOT_TEXT NVARCHAR(255) NOT NULL DEFAULT(' '),
                      FLOTMLPKID INT NOT NULL DEFAULT(0),
                      FISNEWLOT CHAR(1) NOT NULL DEFAULT('0'),
                      FFLAG CHAR(1) NOT NULL DEFAULT('0'))");
            }


            DataTable sqlTable = CreateTempInfoDt(tmpTableName, true, useWms);

            int signId = 0;

            List<long> lstOrgs = orgids.Distinct().ToList();
            lstOrgs = lstOrgs.Where(p => p > 0).ToList();//默认不能为0

            Dictionary<string, int> checkedSNList = new Dictionary<string, int>();
            // Serial rows are de-duplicated by exact text, with no trimming or case folding,
            // across the whole bill. The first occurrence's lot and container texts win.
            for (int i = 0; i < dataCollection.Count(); i++)
            {
                string SNTmp = "";
                if (null != dataCollection[i]["SerialNumber"])
                {
                    SNTmp = dataCollection[i]["SerialNumber"].ToString();
                }
                // Blank serials and repeats are dropped before any row is written for them.
                if (string.IsNullOrWhiteSpace(SNTmp) || checkedSNList.ContainsKey(SNTmp))//序列号为空不进行持久化
                {
                    continue;
                }
                checkedSNList[SNTmp] = 1; //做个防止序列号重复，导致检测序列号存在错误信息;

                //SN批号原始名
                var oriLotTxt = null == dataCollection[i]["FLot_Text"] ? " " : dataCollection[i]["FLot_Text"].ToString();

                //仓储参数
                string containerId_Text = "";
                // The container text is trimmed, while the lot text is not.
                if (useWms && null != dataCollection[i]["ContainerId_Text"] && !string.IsNullOrWhiteSpace(dataCollection[i]["ContainerId_Text"].ToString()))
                {
                    containerId_Text = dataCollection[i]["ContainerId_Text"].ToString().Trim();
                }

                //SN组织行
                foreach (var orgid in lstOrgs)
                {
                    DataRow oneRow = sqlTable.NewRow();
                    //FNUMBER
                    oneRow["FNUMBER"] = SNTmp;
                    //FMATERIALID
                    oneRow["FMATERIALID"] = MatMasterId;
                    //FLOT
                    oneRow["FLOT"] = 0;
                    // FLOT_TEXT
                    oneRow["FLOT_TEXT"] = oriLotTxt;

                    // A non-blank lot text marks the row as a new lot, which
                    // GenAndUpLotBySNProduct resets to '0' when the lot already exists. A blank
                    // text is stored as a single space with FISNEWLOT '0', so no lot is created
                    // and FLOT stays 0.
                    if (!string.IsNullOrWhiteSpace(oriLotTxt))
                    {
                        oneRow["FLOT_TEXT"] = oriLotTxt;
                        oneRow["FISNEWLOT"] = "1";
                    }
                    else
                    {
                        oneRow["FLOT_TEXT"] = " ";
                        oneRow["FISNEWLOT"] = "0";
                    }

                    //FLOTMLPKID
                    oneRow["FLOTMLPKID"] = 0;

                    // Container texts follow the same rule: non-blank marks a container to match
                    // or create, blank is stored as a space and skipped.
                    if (useWms)
                    {
                        if (string.IsNullOrWhiteSpace(containerId_Text))
                        {
                            oneRow["FCONTAINERID_TEXT"] = " ";
                            oneRow["FISNEWCOTN"] = "0";
                        }
                        else
                        {
                            oneRow["FCONTAINERID_TEXT"] = containerId_Text;
                            oneRow["FISNEWCOTN"] = "1";
                        }
                        //FCONTAINERID
                        oneRow["FCONTAINERID"] = 0;
                        //FCONTMLPKID
                        oneRow["FCONTMLPKID"] = 0;
                    }

                    //FFLAG
                    oneRow["FFLAG"] = "0";
                    // 组织ID
                    oneRow["FORGID"] = orgid;

                    //FPKID
                    signId++;
                    oneRow["FPKID"] = signId;
                    // FID is the SerialEntity row index plus one, so skipped rows leave gaps in
                    // the FIDs.
                    oneRow["FID"] = i + 1;

                    sqlTable.Rows.Add(oneRow);
                }
            }

            if (sqlTable.Rows.Count > 0)
            {
                //插入基本表并处理多语言乱码问题
                DBUtils.BulkInserts(ctx, sqlTable);
            }
            // The index name carries WMS or STK so that it follows the layout that was created.
            string strSql = string.Format(@"CREATE INDEX IDX_TM_{0}_CREATESNLOTTMP_NO ON {1} (FNUMBER) ", useWms ? "WMS" : "STK", tmpTableName);
            DBUtils.CreateSessionTemplateTableIndex(ctx, strSql);

            // Returns distinct non-blank serials, not rows: three serials for two organizations
            // return 3.
            return checkedSNList.Count();
        }

        /// <summary>
        /// 构造空的主档DataTable
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataTable BuilderBlankMasterTable(Context ctx, bool isGenMainFile)
        {
            // Managed serials go to T_BD_SERIALMASTER, all others to T_BD_SERIALNONMAN.
            // SaveSerialFile relies on this column order by index.
            string tableName = isGenMainFile ? "T_BD_SERIALMASTER" : "T_BD_SERIALNONMAN";
            DataTable tmpTable = new DataTable(tableName);
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FSERIALID", DataType = typeof(Int64), AllowDBNull = false });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FMASTERID", DataType = typeof(Int64), AllowDBNull = false });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FNUMBER", DataType = typeof(string), AllowDBNull = false });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FMATERIALID", DataType = typeof(Int64), AllowDBNull = false });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FDOCUMENTSTATUS", DataType = typeof(string), AllowDBNull = false, DefaultValue = "A" });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FFORBIDSTATUS", DataType = typeof(string), AllowDBNull = false, DefaultValue = "A" });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FFORBIDER", DataType = typeof(Int64), AllowDBNull = false, DefaultValue = 0 });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FFORBIDDATE", DataType = typeof(DateTime), AllowDBNull = true });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FISPREGENED", DataType = typeof(string), AllowDBNull = false, MaxLength = 1, DefaultValue = "0" });

            if (isGenMainFile)
            {
                // Only the managed table has FTYPE, appended last as index 9.
                tmpTable.Columns.Add(new DataColumn() { ColumnName = "FTYPE", DataType = typeof(string), AllowDBNull = false, DefaultValue = "Y" });
            }

            return tmpTable;
        }

        /// <summary>
        /// 构造空的多语言
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataTable BuildBlankLTable(Context ctx, bool isGenMainFile)
        {
            // The language table follows the same family choice. Its four columns are filled by
            // position in SaveSerialFile.
            string tableName = isGenMainFile ? "T_BD_SERIALMASTER_L" : "T_BD_SERIALNONMAN_L";
            DataTable tmpTable = new DataTable(tableName)
            {
                Columns =
                {
                    new DataColumn(){ColumnName="FSERIALID",DataType=typeof(Int64),AllowDBNull=false},
                    new DataColumn(){ColumnName="FPKID",DataType=typeof(Int64),AllowDBNull=false},
                    new DataColumn(){ColumnName="FNAME",DataType=typeof(string),AllowDBNull=false},
                    new DataColumn(){ColumnName="FLOCALEID",DataType=typeof(Int32),AllowDBNull=false},
                }
            };
            return tmpTable;
        }

        /// <summary>
        /// 构造空的扩展DataTable
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataTable BuilderBlankOtherTable(Context ctx, bool isGenMainFile, bool useWms)
        {
            // The extension table follows the same family choice. The lot columns are always
            // present, even when no lots are handled.
            string tableName = isGenMainFile ? "T_BD_SERIALMASTEROTHER" : "T_BD_SERIALNONMANOTHER";

            DataTable tmpTable = new DataTable(tableName);
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FSERIALID", DataType = typeof(Int64), AllowDBNull = false });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FENTRYID", DataType = typeof(Int64), AllowDBNull = false });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FCREATORID", DataType = typeof(Int64), AllowDBNull = false });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FCREATEDATE", DataType = typeof(DateTime), AllowDBNull = false });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FSUPPLYID", DataType = typeof(Int64), AllowDBNull = false, DefaultValue = 0 });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FPRODUCEDEPTID", DataType = typeof(Int64), AllowDBNull = false, DefaultValue = 0 });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FCUSTID", DataType = typeof(Int64), AllowDBNull = false, DefaultValue = 0 });

            //批号
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FLOT", DataType = typeof(Int64), AllowDBNull = false, DefaultValue = 0 });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FLOT_TEXT", DataType = typeof(string), AllowDBNull = false, MaxLength = 255, DefaultValue = " " });

            // These four columns sit between FLOT_TEXT and FSUPPLYSERIAL only in the managed
            // family, which moves FSUPPLYSERIAL from index 9 to 13.
            if (isGenMainFile)
            {
                tmpTable.Columns.Add(new DataColumn() { ColumnName = "FPRODUCEDATE", DataType = typeof(DateTime), AllowDBNull = true });
                tmpTable.Columns.Add(new DataColumn() { ColumnName = "FINPUTDATE", DataType = typeof(DateTime), AllowDBNull = true });
                tmpTable.Columns.Add(new DataColumn() { ColumnName = "FMODIFIERID", DataType = typeof(Int64), AllowDBNull = false });
                tmpTable.Columns.Add(new DataColumn() { ColumnName = "FMODIFYDATE", DataType = typeof(DateTime), AllowDBNull = false });
            }

            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FSUPPLYSERIAL", DataType = typeof(string), AllowDBNull = false, MaxLength = 255, DefaultValue = " " });

            //扩展信息
            if (useWms)
            {
                // FCONTAINERID is last and has no default, so SaveSerialFile must set it on every
                // row whenever useWms is true.
                tmpTable.Columns.Add(new DataColumn() { ColumnName = "FCONTAINERID", DataType = typeof(Int64), AllowDBNull = false });
            }

            return tmpTable;
        }

        /// <summary>
        /// 构造空的组织DataTable
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataTable BuildBlankOrgTable(Context ctx, bool isGenMainFile)
        {
            string tableName = isGenMainFile ? "T_BD_SERIALMASTERORG" : "T_BD_SERIALNONMANORG";
            DataTable tmpTable = new DataTable(tableName);
            // 改变字符串缺省值，以为Oracle空值视作NULL
            string two = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FENTRYID", DataType = typeof(Int64), AllowDBNull = false, DefaultValue = 0 });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FSERIALID", DataType = typeof(Int64), AllowDBNull = false, DefaultValue = 0 });
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FORGID", DataType = typeof(Int64), AllowDBNull = false, DefaultValue = 0 });
            // SaveSerialFile never sets FSTOCKSTATUS, so new organization rows always take this
            // default.
            tmpTable.Columns.Add(new DataColumn() { ColumnName = "FSTOCKSTATUS", DataType = typeof(string), AllowDBNull = false, DefaultValue = two });

            return tmpTable;
        }

        /// <summary>
        /// 填充批次号生成规则代码项
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private List<CommonCodeItem> FillLotCoderuleItems(Context ctx, long codeRule)
        {
            // Loads the entries of rule codeRule whose item type is Const or FlowNo, with their
            // format value joined in. Entries of any other type are not read and take no part in
            // the generated serial.
            StringBuilder builder = new StringBuilder();
            List<CommonCodeItem> list = new List<CommonCodeItem>();
            builder.AppendLine("SELECT T3.FTYPE,T3.FSOURCEID,T5.FFORMATVALUE AS FFORMATNUMBER,T1.* ");
            builder.AppendLine(" FROM T_BD_LOTCODERULEENTRY T1 LEFT JOIN T_BD_LOTCODERULE T2 ON T1.FID = T2.FID");
            builder.AppendLine(" INNER JOIN T_BD_LOTCODEITEM T3 ON T1.FLOTPROPERTYID = T3.FID");
            builder.AppendLine(" LEFT JOIN T_BD_LOTITEMFORMAT T5 ON T1.FFORMAT = T5.FID");
            // codeRule is a long and is formatted into the SQL as a number.
            builder.AppendLine().AppendFormat(" WHERE  T3.FTYPE IN ('Const','FlowNo') AND T1.FID={0}", codeRule);


            using (IDataReader reader = DBUtils.ExecuteReader(ctx, builder.ToString()))
            {
                while (reader.Read())
                {
                    // Items keep the order in which the reader returns them, and ParseEntityData
                    // concatenates them in that same order.
                    list.Add(this.BuildCodeItem(ctx, reader));
                }
                reader.Close();
            }

            return list;
        }

        /// <summary>
        /// 根据信息创建代码项对象
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private CommonCodeItem BuildCodeItem(Context ctx, IDataReader reader)
        {
            // A null reader or a null FTYPE yields null, as does any unrecognised type below.
            if (reader == null || reader["FTYPE"] == null) return null;
            var itemType = reader["FTYPE"].ToString();
            CommonCodeItem item;
            // The comparison is case-insensitive through ToUpper; the SQL filter only lets 'Const'
            // and 'FlowNo' through.
            switch (itemType.ToUpper())
            {
                case "CONST":
                    // A DBNull project value becomes an empty constant.
                    var value = reader["FPROJECTVALUE"] is DBNull ? string.Empty : reader["FPROJECTVALUE"].ToString();
                    item = new ConstCodeItem(value);
                    break;
                case "FLOWNO":
                    item = new SNFlowNoCodeItem();
                    // 生成时临时处理流水号代码项，以占位符方式置入
                    ((FlowNoCodeItem)item).Seed = Convert.ToInt32(reader["FSEED"]);
                    ((FlowNoCodeItem)item).Increment = Convert.ToInt32(reader["FINCREMENT"]);
                    break;
                default:
                    item = null;
                    break;
            }
            // The common settings apply to both kinds. Absent or blank character fields become
            // '\0', which ParseEntityData treats as having no separator.
            if (item != null)
            {
                item.CodeRuleId = Convert.ToInt64(reader["FID"]);
                item.Type = reader["FTYPE"].ToString();
                item.Seq = Convert.ToInt32(reader["FSEQ"]);
                item.AddChar = (reader["FADDCHAR"] is DBNull || ObjectUtils.IsNullOrEmptyOrWhiteSpace(reader["FADDCHAR"].ToString())) ? '\0' : Convert.ToChar(reader["FADDCHAR"]);
                item.AddStyle = reader["FADDSTYLE"] is DBNull ? "0" : reader["FADDSTYLE"].ToString();
                item.CodeByType = reader["FCODEBY"] is DBNull ? "0" : reader["FCODEBY"].ToString();
                item.Context = ctx;
                item.CutStyle = reader["FCUTSTYLE"] is DBNull ? "0" : reader["FCUTSTYLE"].ToString();
                // Length and OldLength both come from FLENGTH. The placeholder is built from
                // Length and later searched with OldLength in BuildNewSerials.
                item.Length = Convert.ToInt32(reader["FLENGTH"]);
                item.OldLength = Convert.ToInt32(reader["FLENGTH"]);
                item.ReChar = (reader["FRECHAR"] is DBNull || ObjectUtils.IsNullOrEmptyOrWhiteSpace(reader["FRECHAR"].ToString())) ? '\0' : Convert.ToChar(reader["FRECHAR"]);
                item.Seperator = (reader["FSEPERATOR"] is DBNull || ObjectUtils.IsNullOrEmptyOrWhiteSpace(reader["FSEPERATOR"].ToString())) ? '\0' : Convert.ToChar(reader["FSEPERATOR"]);
                item.FormatString = reader["FFORMATNUMBER"] is DBNull ? string.Empty : reader["FFORMATNUMBER"].ToString();
            }
            return item;
        }

        /// <summary>
        /// 将代码项列表转为代码规则项(二)
        /// </summary>
        private string ParseEntityData(List<CommonCodeItem> lotCodeItems)
        {
            StringBuilder SConCoderule = new StringBuilder();  // 序列规则，不需要分割符，只是为了保存一个中间结果而已
            StringBuilder EntityData = new StringBuilder();
            int itemIndex = 1;// 逗号处理，代码项序号，以最后一个不加逗号
            int lotCoderuleCount = lotCodeItems.Count;
            foreach (var item in lotCodeItems)
            {
                // Flow-number items become the placeholder formatted with the item length, to be
                // replaced per serial later. Constant items are formatted now and appended as
                // plain text.
                if (item is FlowNoCodeItem)
                {
                    SConCoderule.AppendFormat(FlowNoCodeItem.PlaceHolder, item.Length);
                }
                else
                {
                    item.FormatValue();
                    SConCoderule.Append(item.FormatedValue);
                }

                // 文本格式化中不加分割符，只有在规则格式化中才加分割符,Const代码项使用格式化值赋值
                if (item.Seperator != '\0' && itemIndex < lotCoderuleCount)
                {
                    // A separator follows every item except the last. A constant "SN" with
                    // separator '-' followed by a flow item gives "SN-" and then the placeholder.
                    SConCoderule.Append(item.Seperator);
                }
                itemIndex++;
                EntityData.Append(item.CodeByValue);
            }
            // Only the template is returned to the caller.
            return SConCoderule.ToString();
        }

        /// <summary>
        /// 根据编码规则、流水号生成新序列号
        /// </summary>
        /// <param name="strCodeItem"></param>
        /// <param name="flowNumbers"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private List<string> BuildNewSerials(string strCodeItem, string[] flowNumbers, int length)
        {
            List<string> newSerials = new List<string>();
            string strSerial = string.Empty;
            foreach (string number in flowNumbers)
            {
                // Each flow number replaces every occurrence of the placeholder, so the template
                // "SN-<placeholder>" with numbers 0001 and 0002 gives SN-0001 and SN-0002.
                strSerial = strCodeItem.Replace(string.Format(FlowNoCodeItem.PlaceHolder, length), number);
                newSerials.Add(strSerial);
            }
            // One serial per flow number, in the order GetFormatedNumbers returned them; an empty
            // array gives an empty list.
            return newSerials;
        }

        /// <summary>
        /// 库存是否存在在库状态序列号（执行该语句较慢，请根据参数启用查询）
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="invIds">存货串</param>
        /// <returns></returns>
        public bool HaveInStockSerialOnInv(Context ctx, string invIds)
        {
            // The comma list is split, each item is trimmed of spaces and single quotes, empties
            // are dropped and duplicates removed. "'a', 'b',,'a'" gives a and b, and a null string
            // gives an empty array.
            string[] invIdArray = (invIds ?? string.Empty).Split(',').Select(p => p.Trim().Trim('\'')).Where(p => p.Length > 0).Distinct().ToArray();
            // 在库序列号主要通过追溯表检测
            string strSQL = string.Format(@"SELECT COUNT(1) FROM T_BD_SERIALBILLTRACE T1 INNER JOIN (
SELECT MAX(FBILLTRACEID) AS FBILLTRACEID FROM T_BD_SERIALBILLTRACE WHERE FINVID <> ' ' 
GROUP BY FSERIALID) T2 ON T1.FBILLTRACEID = T2.FBILLTRACEID WHERE T1.FSTATE = '1' AND T1.FINVID IN (select /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@FID, ',', 2)) b) 
", invIdArray.Length);
            // The ids are passed as a varchar table parameter and split by fn_StrSplit; the array
            // length only sizes the cardinality hint.
            SqlParam param = new SqlParam("@FID", KDDbType.udt_varchartable, invIdArray);

            // True when any listed inventory holds a serial whose latest trace, meaning the
            // highest FBILLTRACEID among its traces with a non-blank FINVID, has state '1'.
            int count = DBUtils.ExecuteScalar<int>(ctx, strSQL, 0, param);
            return count > 0;
        }

        /// <summary>
        /// 库存是否存在在库状态序列号（执行该语句较慢，请根据参数启用查询）
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="invIds">存货列表</param>
        /// <returns></returns>
        public bool HaveInStockSerialOnInv(Context ctx, List<string> invIds)
        {
            // Unlike the string overload, the latest trace is taken only among traces of the
            // listed inventories, and the items are used as given without trimming or
            // de-duplication.
            string strSQL = string.Format(@"SELECT top 1 1 FROM T_BD_SERIALBILLTRACE T1 INNER JOIN (
                                            SELECT MAX(FBILLTRACEID) AS FBILLTRACEID 
                                            FROM T_BD_SERIALBILLTRACE  
                                            WHERE FINVID IN (select /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@FID, ',', 2)) b) 
                                             GROUP BY FSERIALID) T2 ON T1.FBILLTRACEID = T2.FBILLTRACEID 
                                        WHERE T1.FSTATE = '1' AND T1.FINVID IN (select /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@FID, ',', 2)) b) ", invIds.Count());
            SqlParam pama_1 = new SqlParam("@FID", KDDbType.udt_varchartable, invIds.ToArray());
            // TOP 1 returns a single 1 when any row exists; with no row, the fallback 0 applies.
            int count = DBUtils.ExecuteScalar<int>(ctx, strSQL, 0, pama_1);
            return count > 0;
        }


        /// <summary>
        /// 删除无效的查询虚拟表中的数据
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="tranId">当前会话唯一标识ID</param>
        public void DeleteNoUseQueryDatas(Context ctx, string tranId)
        {
            // A blank id returns without deleting anything.
            if (string.IsNullOrWhiteSpace(tranId))
            {
                return;
            }

            string strSQL = "DELETE T_STK_SERIALBATCHQUERY WHERE FTRANID = @TranId ";
            DBUtils.Execute(ctx, strSQL, new SqlParam("@TranId", KDDbType.AnsiString, tranId));
        }

        /// <summary>
        /// 将需要校验的序列号列表记录到虚拟查询表中
        /// </summary>
        /// <param name="ctx">上下文象</param>
        /// <param name="tranId">会话唯一标识ID</param>
        /// <returns></returns>
        public void InsertTranIdDatas(Context ctx, string tranId, List<string> snNumbers)
        {
            // A null or empty list writes nothing; tranId itself is not checked.
            if (null == snNumbers || snNumbers.Count < 1)
            {
                return;
            }
            // 插入查询信息(去除首尾空格)
            string strSQL = string.Format(@"INSERT INTO T_STK_SERIALBATCHQUERY (FNUMBER,FTRANID)
SELECT /*+ cardinality(B {0})*/ B.FID, @TranId FROM table(fn_StrSplit(@FID, ',', 3)) B", snNumbers.Distinct().Count());
            var sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@TranId", KDDbType.AnsiString, tranId));
            // Numbers are de-duplicated in memory, and the hint count and the parameter use the
            // same distinct list. Nothing here removes the rows; DeleteNoUseQueryDatas deletes
            // them by the same tranId.
            sqlParams.Add(new SqlParam("@FID", KDDbType.udt_nvarchartable, snNumbers.Distinct().ToArray()));

            DBUtils.Execute(ctx, strSQL, sqlParams);
        }

        /// <summary>
        /// 判断传入的序列号列表，哪些序列号管控的
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tranId"></param>
        /// <returns></returns>
        public Dictionary<string, int> CheckSnNumberExixts(Context ctx, string tranId, List<string> snNumbers)
        {
            // Empty input returns null, not an empty dictionary.
            if (null == snNumbers || snNumbers.Count < 1)
            {
                return null;
            }
            Dictionary<string, int> resultSNList = new Dictionary<string, int>();

            // 插入查询信息(去除首尾空格)
            string strSQL = string.Format(@"INSERT INTO T_STK_SERIALBATCHQUERY (FNUMBER,FTRANID)
SELECT /*+ cardinality(B {0})*/ B.FID, @TranId FROM table(fn_StrSplit(@FID, ',', 3)) B", snNumbers.Distinct().Count());
            var sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@TranId", KDDbType.AnsiString, tranId));
            sqlParams.Add(new SqlParam("@FID", KDDbType.udt_nvarchartable, snNumbers.Distinct().ToArray()));
            // This is the same insert as InsertTranIdDatas. Repeated numbers under one tranId are
            // absorbed by the DISTINCT below.
            DBUtils.Execute(ctx, strSQL, sqlParams);

            //执行FN 并提取序列号集合
            strSQL = @"SELECT DISTINCT T1.FNUMBER FROM T_STK_SERIALBATCHQUERY T1 INNER JOIN T_BD_SERIALMASTER T2
            ON T1.FNUMBER = T2.FNUMBER WHERE T1.FTRANID = @TranId";
            // The join is on the number alone against the managed master, across all materials and
            // organizations.
            SqlParam param = new SqlParam("@TranId", KDDbType.AnsiString, tranId);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSQL, param))
            {
                while (reader.Read())
                {
                    // Each matching number is a key with value 1; numbers not found are absent
                    // rather than mapped to 0. The rows inserted above remain in
                    // T_STK_SERIALBATCHQUERY afterwards.
                    resultSNList[reader[0].ToString()] = 1;
                }
                reader.Close();
            }
            return resultSNList;
        }

        /// <summary>
        /// 将序列号主档数据转正或取消转正
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="isRestore">还原</param>
        /// <param name="snNumbers">待还原的序列号串</param>
        /// <returns></returns>
        public SerialConvertResult ConvertSerialMainFile(Context ctx, bool isRestore, List<string> snNumbers)
        {
            if (null == snNumbers || snNumbers.Count < 1)
            {
                return null;
            }
            // isRestore true moves serials from the _A tables back to the live tables; false
            // archives them.
            return this.ConvertSeria(ctx, isRestore, snNumbers, null);
        }

        /// <summary>
        /// 将序列号主档数据转正或取消转正
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="isRestore">还原</param>
        /// <param name="snIds">待还原的序列号串ID</param>
        /// <returns></returns>
        public SerialConvertResult ConvertSerialMainFile(Context ctx, bool isRestore, List<long> snIds)
        {
            if (null == snIds || snIds.Count < 1)
            {
                return null;
            }
            return this.ConvertSeria(ctx, isRestore, null, snIds);
        }

        private SerialConvertResult ConvertSeria(Context ctx, bool isRestore, List<string> snNumbers, List<long> snIds)
        {
            // The private method repeats the emptiness check, so the two public overloads only
            // decide which of the two lists is passed.
            if ((null == snNumbers || snNumbers.Count <= 0) && (null == snIds || snIds.Count <= 0))
            {
                return null;
            }

            SerialConvertResult serialResult;
            // The move and the reporting run in one transaction, which is completed only after the
            // results have been read.
            using (KDTransactionScope tranScope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                using (new SessionScope())
                {
                    // The candidate table holds rows for the requested serials, with FCANCONVERT
                    // '1' for those allowed to move.
                    string createTempTmp = this.CreateConvertTempTable(ctx, isRestore, snNumbers, snIds);
                    long tmpDataCount = DBUtils.ExecuteScalar<long>(ctx, "select count(1) from " + createTempTmp, 0);
                    // With no candidate rows, a single failure entry is returned and no table is
                    // touched.
                    if (tmpDataCount < 1)
                    {
                        // 无数据处理
                        serialResult = new SerialConvertResult();
                        serialResult.ErrInfos.Add(new OperateErrorInfo()
                        {
                            ErrMsg = ResManager.LoadKDString("没有需要处理的数据", "004001000038143", SubSystemType.SCM),
                            ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrObjType = "0",
                            ErrType = 0
                        });
                        serialResult.Success = false;
                        DBUtils.DropSessionTemplateTable(ctx, createTempTmp);
                        return serialResult;
                    }

                    // 第一步：转正主档数据
                    List<string> strSQLs = new List<string>();
                    // Each pair adds an INSERT into the destination and a DELETE from the source,
                    // both keyed on the candidate table rather than on the master table. Removing
                    // the master rows first therefore does not stop the trace tables from moving.
                    if (isRestore)
                    {
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALMASTER_A", "T_BD_SERIALMASTER", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALMASTEROTHER_A", "T_BD_SERIALMASTEROTHER", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALMASTER_A_L", "T_BD_SERIALMASTER_L", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALMASTERORG_A", "T_BD_SERIALMASTERORG", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALBILLTRACE_A", "T_BD_SERIALBILLTRACE", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALBILLTRACE_A_E", "T_BD_SERIALBILLTRACE_E", createTempTmp, tmpDataCount));
                        // The WMS trace tables move only when the archive table exists.
                        if (CommonService.HaveThisUserTable(ctx, "T_BD_SERIALWMSBILLTRACE_A"))
                        {
                            strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALWMSBILLTRACE_A", "T_BD_SERIALWMSBILLTRACE", createTempTmp, tmpDataCount));
                        }
                    }
                    else
                    {
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALMASTER", "T_BD_SERIALMASTER_A", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALMASTEROTHER", "T_BD_SERIALMASTEROTHER_A", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALMASTER_L", "T_BD_SERIALMASTER_A_L", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALMASTERORG", "T_BD_SERIALMASTERORG_A", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALBILLTRACE", "T_BD_SERIALBILLTRACE_A", createTempTmp, tmpDataCount));
                        strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALBILLTRACE_E", "T_BD_SERIALBILLTRACE_A_E", createTempTmp, tmpDataCount));
                        if (CommonService.HaveThisUserTable(ctx, "T_BD_SERIALWMSBILLTRACE_A"))
                        {
                            strSQLs.AddRange(GetSerialConvertSql(ctx, "T_BD_SERIALWMSBILLTRACE", "T_BD_SERIALWMSBILLTRACE_A", createTempTmp, tmpDataCount));
                        }
                    }


                    // All statements run as one batch, in the order they were added.
                    DBUtils.ExecuteBatch(ctx, strSQLs, strSQLs.Count);

                    string restoreNotExistInfo = "";
                    string restoreSusessInfo = "";
                    if (isRestore)
                    {
                        restoreNotExistInfo = ResManager.LoadKDString("序列号【{0}】还原失败，序列号已经被还原或还未归档或不存在！", "004001000013902", SubSystemType.SCM);
                        restoreSusessInfo = ResManager.LoadKDString("序列号【{0}】还原成功！", "004001000013903", SubSystemType.SCM);
                    }
                    else
                    {
                        var archiveNotExistInfoSB = new StringBuilder();
                        archiveNotExistInfoSB.Append(ResManager.LoadKDString("序列号【{0}】归档失败,归档需满足以下任一条件：", "004001030027396", SubSystemType.SCM));
                        archiveNotExistInfoSB.Append(ResManager.LoadKDString("1、已禁用;", "004001030027399", SubSystemType.SCM));
                        archiveNotExistInfoSB.Append(ResManager.LoadKDString("2、未禁用，且由销售出库、其他出库、盘亏、生产领料引起的出库状态。", "004001000022179", SubSystemType.SCM));
                        restoreNotExistInfo = archiveNotExistInfoSB.ToString();
                        restoreSusessInfo = ResManager.LoadKDString("序列号【{0}】归档成功！", "004001000013905", SubSystemType.SCM);
                    }

                    serialResult = new SerialConvertResult();
                    serialResult.ErrInfos = new List<OperateErrorInfo>();
                    //还原结果比较
                    string querySQL = string.Format("SELECT DISTINCT FSNNUMBER,FSNID,FCANCONVERT FROM {0} WHERE FSNNUMBER <> '{1}'  "
                        , createTempTmp, (ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " "));

                    bool validResult = true;
                    // Rows whose number is still the empty default ('' on SQL Server, ' '
                    // otherwise) are excluded, so a requested id that matched no serial gets no
                    // message at all.
                    using (IDataReader reader = DBUtils.ExecuteReader(ctx, querySQL))
                    {
                        while (reader.Read())
                        {
                            var tmpSN = reader[0].ToString();
                            OperateErrorInfo errItem = new OperateErrorInfo();

                            // 1 已经不是归档中状态
                            if (null == reader[2] || string.IsNullOrWhiteSpace(reader[2].ToString()) || !reader[2].ToString().Equals("1"))
                            {
                                // An FCANCONVERT other than '1' means the serial was not moved. It
                                // gets a failure message, and the overall Success becomes false.
                                errItem.ErrMsg = string.Format(restoreNotExistInfo, tmpSN);
                                errItem.ErrObjKeyID = reader[1].ToString();
                                errItem.ErrObjKeyField = tmpSN;
                                validResult = false;
                            }
                            else
                            {
                                // Moved serials get a success entry; both kinds go into ErrInfos,
                                // one per distinct row of the candidate table.
                                errItem.ErrMsg = string.Format(restoreSusessInfo, tmpSN);
                                errItem.ErrObjKeyID = reader[1].ToString();
                                errItem.ErrObjKeyField = tmpSN;
                            }
                            serialResult.ErrInfos.Add(errItem);
                        }
                        reader.Close();
                    }

                    // Success is true only when every reported row could move.
                    serialResult.Success = validResult;

                    //临时表使用后删除
                    DBUtils.DropSessionTemplateTable(ctx, createTempTmp);
                }
                tranScope.Complete();
            }
            return serialResult;
        }

        /// <summary>
        /// 构造转正结果临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isRestore">还原</param>
        /// <param name="snNumbers">待还原的序列号串</param>
        /// <param name="snIds">待还原的序列号ID</param>
        /// <returns></returns>
        private string CreateConvertTempTable(Context ctx, bool isRestore, List<string> snNumbers, List<long> snIds)
        {
            //FSNID 在插入时需要指定
            // 结果临时表 在会话执行后，一般不会删除
            string createResultTableSql = @"(FSNNUMBER NVARCHAR(255) NOT NULL DEFAULT ('{0}'),
FSNID INT NOT NULL DEFAULT 0,
FCANCONVERT CHAR(1) NOT NULL DEFAULT'0')";
            // The result table has FSNNUMBER, FSNID and FCANCONVERT. The INSERT statements below
            // fill it, and FSNID is indexed at the end.
            string tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_BD_CONVERTSERIALIDS", createResultTableSql);

            // 序列号和ID列表
            string snInsertColumn = "";
            string checkSQL = "";
            string isCanConvert = "";
            bool snIdAlikeParam = false;// ID替代参数
            // With numbers as input, the number comes from the input and the id from the joined
            // master. With ids as input, the id comes from the input and the number from the
            // master, defaulting to '' or ' '. snIdAlikeParam records which case applies.
            if (null != snNumbers && snNumbers.Count > 0)
            {
                snInsertColumn = "FNUMBER";
                checkSQL = " B.FID ";
                isCanConvert = " ISNULL(A.FSERIALID, 0) ";
            }
            else
            {
                snInsertColumn = "FSERIALID";
                checkSQL = string.Format(" ISNULL(A.FNUMBER, '{0}') ", ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ");
                isCanConvert = " B.FID ";
                snIdAlikeParam = true;
            }

            // Restore: a serial may move back when it is found in the archived master
            // T_BD_SERIALMASTER_A, by number or by id.
            if (isRestore)
            {
                // The last fn_StrSplit argument is 1 for the integer id list and 3 for the
                // nvarchar number list, the same pairing used elsewhere in this class.
                createResultTableSql = string.Format(@"INSERT INTO {0} (FSNNUMBER,FSNID,FCANCONVERT) 
    SELECT {1},{2},CASE WHEN ISNULL(A.FSERIALID,0) > 0 THEN '1' ELSE '0' END 
        FROM (select /*+ cardinality(t0 {3})*/ FID FROM table(fn_StrSplit(@FID, ',', {4}))t0 ) B LEFT JOIN T_BD_SERIALMASTER_A A ON B.FID = A.{5} ",
       tmpTableName, checkSQL, isCanConvert, snIdAlikeParam ? snIds.Distinct().Count() : snNumbers.Distinct().Count(), snIdAlikeParam ? "1" : "3", snInsertColumn);
                SqlParam pam = null;
                if (snIdAlikeParam)
                {
                    pam = new SqlParam("@FID", KDDbType.udt_inttable, snIds.Distinct().ToArray());
                }
                else
                {
                    pam = new SqlParam("@FID", KDDbType.udt_nvarchartable, snNumbers.Distinct().ToArray());
                }
                DBUtils.Execute(ctx, createResultTableSql, pam);

                // For id input the number came from the archive join. It is then overwritten from
                // the live master where the id exists there, so an id that was never archived
                // still gets a failure message with its number.
                if (snIdAlikeParam)
                {
                    // 序列号主档为空，利用追溯单，提取序列号名称，并提升无效ID系数
                    createResultTableSql = string.Format(@"MERGE /*+ cardinality(IT {0})*/ INTO {1} IT
USING T_BD_SERIALMASTER IT2 
ON (IT.FSNID = IT2.FSERIALID )
WHEN MATCHED THEN 
UPDATE SET IT.FSNNUMBER = IT2.FNUMBER ", snIds.Distinct().Count(), tmpTableName);
                    DBUtils.Execute(ctx, createResultTableSql);
                }
            }
            else
            {
                string filterSN = "";
                string dupTmpTab = ""; //重复表名
                SqlParam pam = null;

                // The SQL Server statements read the parameter table as @FID_udt1 or @FID_udt3 by
                // type, while Oracle unnests udt_inttable or udt_nvarchartable. The SqlParam is
                // named @FID or :FID to match.
                if (snIdAlikeParam)
                {
                    string formerParamIndex = "";
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        formerParamIndex = "@FID";
                        dupTmpTab = "@FID_udt1";
                    }
                    else
                    {
                        formerParamIndex = ":FID";
                        dupTmpTab = "udt_inttable";
                    }
                    pam = new SqlParam(formerParamIndex, KDDbType.udt_inttable, snIds.Distinct().ToArray());
                    // For ids, filterSN limits the traces to the requested serial ids; for numbers
                    // it joins through the live master to match the numbers.
                    filterSN = " INNER JOIN B ON CC.FSERIALID = B.FID ";
                }
                else
                {
                    string formerParamIndex = "";
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        formerParamIndex = "@FID";
                        dupTmpTab = "@FID_udt3";
                    }
                    else
                    {
                        formerParamIndex = ":FID";
                        dupTmpTab = "udt_nvarchartable";
                    }
                    pam = new SqlParam(formerParamIndex, KDDbType.udt_nvarchartable, snNumbers.Distinct().ToArray());
                    filterSN = " INNER JOIN T_BD_SERIALMASTER TS ON CC.FSERIALID = TS.FSERIALID INNER JOIN B ON B.FID = TS.FNUMBER ";
                }


                // Archive rule: a serial may move when it is forbidden (FFORBIDSTATUS 'B'), or
                // when its latest bill trace has state '3' and comes from one of the four listed
                // bill forms. If its latest trace is from another form, that part gives '0', and a
                // serial missing from the live master also gets '0'.
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    createResultTableSql = string.Format(@"/*dialect*/ 
WITH B AS (SELECT TID.FID FROM {0} TID ),
     C2 AS (SELECT MAX(CC.FBILLTRACEID) AS FBILLTRACEID,CC.FSERIALID FROM T_BD_SERIALBILLTRACE CC
                    {1} GROUP BY CC.FSERIALID)
INSERT INTO {2} (FSNNUMBER,FSNID,FCANCONVERT) 
SELECT {3},{4},CASE WHEN ISNULL(C.FSTATE,'0') = '3' OR ISNULL(A.FFORBIDSTATUS,'A') = 'B' THEN '1' ELSE '0' END 
    FROM B LEFT JOIN T_BD_SERIALMASTER A ON B.FID = A.{5}
LEFT JOIN (SELECT ISNULL(C1.FSTATE,'0') AS FSTATE,C2.FSERIALID 
             FROM T_BD_SERIALBILLTRACE C1 INNER JOIN C2 ON C1.FBILLTRACEID = C2.FBILLTRACEID 
            WHERE C1.FBILLFORMID IN ('SAL_OUTSTOCK','STK_MisDelivery','STK_StockCountLoss','PRD_PickMtrl') AND C2.FSERIALID > 0 ) C 
     ON A.FSERIALID = C.FSERIALID ",
       dupTmpTab, filterSN, tmpTableName, checkSQL, isCanConvert, snInsertColumn);
                }
                else
                {
                    createResultTableSql = string.Format(@"/*dialect*/ 
INSERT INTO {0} (FSNNUMBER,FSNID,FCANCONVERT) 
SELECT {1},{2},CASE WHEN NVL(C.FSTATE,'0') = '3'  OR NVL(A.FFORBIDSTATUS,'A') = 'B' THEN '1' ELSE '0' END 
    FROM (SELECT /*+ cardinality(TID {3})*/ COLUMN_VALUE AS FID 
                      FROM table({4}(:FID_udt)) TID ) B
    LEFT JOIN T_BD_SERIALMASTER A ON B.FID = A.{5}
LEFT JOIN (SELECT NVL(C1.FSTATE,'0') AS FSTATE,C2.FSERIALID 
             FROM T_BD_SERIALBILLTRACE C1 
            INNER JOIN (SELECT MAX(CC.FBILLTRACEID) AS FBILLTRACEID,CC.FSERIALID 
                        FROM T_BD_SERIALBILLTRACE CC GROUP BY CC.FSERIALID) C2 
                ON C1.FBILLTRACEID = C2.FBILLTRACEID 
            WHERE C1.FBILLFORMID IN ('SAL_OUTSTOCK','STK_MisDelivery','STK_StockCountLoss','PRD_PickMtrl') AND C2.FSERIALID > 0) C 
     ON A.FSERIALID = C.FSERIALID ", tmpTableName, checkSQL.Replace("ISNULL", "NVL"), isCanConvert.Replace("ISNULL", "NVL"),
   snIdAlikeParam ? snIds.Distinct().Count() : snNumbers.Distinct().Count(), dupTmpTab, snInsertColumn);
                }



                // The parameter matches the input kind chosen above.
                DBUtils.Execute(ctx, createResultTableSql, pam);

                // 合并仓储信息中的序列号状态
                if (CommonService.HaveThisUserTable(ctx, "T_BD_SERIALWMSBILLTRACE"))
                {
                    // When the WMS trace table exists, another row is added for requested serials
                    // that have no bill trace at all. It uses their latest WMS trace from
                    // WMS_PickOut with state '3', or the forbid status.
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        createResultTableSql = string.Format(@"/*dialect*/ 
WITH B AS (SELECT TID.FID FROM {0} TID ),
     C2 AS (SELECT MAX(CC.FWMSTRACEID) AS FWMSTRACEID,CC.FSERIALID FROM T_BD_SERIALWMSBILLTRACE CC
                    {1} GROUP BY CC.FSERIALID)
INSERT INTO {2} (FSNNUMBER,FSNID,FCANCONVERT) 
SELECT {3},{4},CASE WHEN ISNULL(C.FSTATE,'0') = '3' OR ISNULL(A.FFORBIDSTATUS,'A') = 'B' THEN '1' ELSE '0' END 
    FROM B LEFT JOIN T_BD_SERIALMASTER A ON B.FID = A.{5}
LEFT JOIN (SELECT ISNULL(C1.FSTATE,'0') AS FSTATE,C2.FSERIALID 
             FROM T_BD_SERIALWMSBILLTRACE C1 INNER JOIN C2 ON C1.FWMSTRACEID = C2.FWMSTRACEID 
            WHERE C1.FBILLFORMID IN ('WMS_PickOut') AND C2.FSERIALID > 0 ) C 
     ON A.FSERIALID = C.FSERIALID 
WHERE NOT EXISTS(SELECT 1 FROM T_BD_SERIALBILLTRACE TE WHERE A.FSERIALID = TE.FSERIALID)",
           dupTmpTab, filterSN, tmpTableName, checkSQL, isCanConvert, snInsertColumn);
                    }
                    else
                    {
                        createResultTableSql = string.Format(@"/*dialect*/ 
INSERT INTO {0} (FSNNUMBER,FSNID,FCANCONVERT) 
SELECT {1},{2},CASE WHEN NVL(C.FSTATE,'0') = '3'  OR NVL(A.FFORBIDSTATUS,'A') = 'B' THEN '1' ELSE '0' END 
    FROM (SELECT /*+ cardinality(TID {3})*/ COLUMN_VALUE AS FID 
                      FROM table({4}(:FID_udt)) TID ) B
    LEFT JOIN T_BD_SERIALMASTER A ON B.FID = A.{5}
LEFT JOIN (SELECT NVL(C1.FSTATE,'0') AS FSTATE,C2.FSERIALID 
             FROM T_BD_SERIALWMSBILLTRACE C1 
            INNER JOIN (SELECT MAX(CC.FWMSTRACEID) AS FWMSTRACEID,CC.FSERIALID 
                        FROM T_BD_SERIALWMSBILLTRACE CC GROUP BY CC.FSERIALID) C2 
                ON C1.FWMSTRACEID = C2.FWMSTRACEID 
            WHERE C1.FBILLFORMID IN ('WMS_PickOut') AND C2.FSERIALID > 0) C 
     ON A.FSERIALID = C.FSERIALID 
WHERE NOT EXISTS(SELECT 1 FROM T_BD_SERIALBILLTRACE TE WHERE A.FSERIALID = TE.FSERIALID)", tmpTableName, checkSQL.Replace("ISNULL", "NVL"), isCanConvert.Replace("ISNULL", "NVL"),
   snIdAlikeParam ? snIds.Distinct().Count() : snNumbers.Distinct().Count(), dupTmpTab, snInsertColumn);
                    }

                    // This can give a serial a second candidate row with a different FCANCONVERT
                    // from the first insert.
                    DBUtils.Execute(ctx, createResultTableSql, pam);
                }


                // 还原时不清零存在序列号ID
                createResultTableSql = string.Format(@"MERGE /*+ cardinality(IT {0})*/ INTO {1} IT
USING T_BD_SERIALMASTER_A IT2 
ON (IT.FSNID = IT2.FSERIALID )
WHEN MATCHED THEN 
UPDATE SET IT.FSNNUMBER = IT2.FNUMBER ", snIdAlikeParam ? snIds.Distinct().Count() : snNumbers.Distinct().Count(), tmpTableName);
                // Numbers are filled from the archived master wherever the id already exists
                // there. Already-archived ids therefore carry their number and report a failure,
                // since the live join found nothing for them.
                DBUtils.Execute(ctx, createResultTableSql);
            }

            // The index on FSNID serves the joins in GetSerialConvertSql.
            createResultTableSql = string.Format(@"CREATE INDEX IDX_BD_CONVERTSERIALIDS_ID ON {0} (FSNID) ", tmpTableName);
            DBUtils.CreateSessionTemplateTableIndex(ctx, createResultTableSql);

            return tmpTableName;
        }

        /// <summary>
        /// 生成对应的转正SQL
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcTableName"></param>
        /// <param name="destTableName"></param>
        /// <param name="tmpTableName"></param>
        /// <returns></returns>
        private List<string> GetSerialConvertSql(Context ctx, string srcTableName, string destTableName, string tmpTableName, long tmpDataCount)
        {
            string tabWithSql = "";
            SqlParam tabWithParam = null;
            bool filterSNTrans = false;
            // filterSNTrans leaves FARCHIVEDATE out of the column list when the destination is
            // T_BD_SERIALMASTER_A.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(destTableName, "T_BD_SERIALMASTER_A"))
            {
                filterSNTrans = true;
            }
            // The column list comes from the catalog: SYSCOLUMNS of user tables on SQL Server,
            // USER_TAB_COLS of the current schema otherwise. The table name is matched as passed,
            // in upper case.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                tabWithSql = @"/*dialect*/ 
SELECT SYSCOLUMNS.NAME AS COLUMN_NAME
 FROM SYSCOLUMNS INNER JOIN SYSOBJECTS ON SYSCOLUMNS.ID = SYSOBJECTS.ID AND SYSOBJECTS.XTYPE = 'U' 
WHERE SYSOBJECTS.NAME = @TableName ";
                if (filterSNTrans)
                {
                    tabWithSql = tabWithSql + " AND SYSCOLUMNS.NAME NOT IN ('FARCHIVEDATE')";
                }
                tabWithParam = new SqlParam("@TableName", KDDbType.String, destTableName);
            }
            else
            {
                tabWithSql = @"/*dialect*/ 
SELECT COLUMN_NAME FROM USER_TAB_COLS WHERE TABLE_NAME = :TableName ";
                if (filterSNTrans)
                {
                    tabWithSql = tabWithSql + " AND COLUMN_NAME NOT IN ('FARCHIVEDATE')";
                }
                tabWithParam = new SqlParam(":TableName", KDDbType.String, destTableName);
            }

            // The same column list is used for both the INSERT and the SELECT, so every
            // destination column must also exist in the source table. Only candidates with FSNID >
            // 0 and FCANCONVERT '1' are copied.
            string insertOtherSQL2 = @"INSERT {0} ({1}) SELECT /*+ cardinality(T3 {4})*/ {1} FROM {2} T2 INNER JOIN {3} T3 ON T2.FSERIALID = T3.FSNID 
WHERE T3.FSNID > 0 AND T3.FCANCONVERT = '1' ";

            StringBuilder strCols = new StringBuilder(1000);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, tabWithSql, tabWithParam))
            {
                while (reader.Read())
                {
                    // Columns are joined with commas, and the trailing comma is cut below, which
                    // requires at least one column to have been read.
                    strCols.AppendFormat("{0},", reader[0].ToString());
                }
                reader.Close();
            }



            // Returns exactly two statements, copy and then delete, and the caller keeps that
            // order.
            return new List<string>()
            {
                string.Format(insertOtherSQL2,destTableName,strCols.ToString(0,strCols.Length - 1),srcTableName,tmpTableName,tmpDataCount),
                 string.Format(@"DELETE FROM {0} WHERE EXISTS (SELECT /*+ cardinality(T2 {1})*/ 1 FROM {2} T2 WHERE {0}.FSERIALID = T2.FSNID 
AND T2.FSNID > 0 AND T2.FCANCONVERT = '1' ) ", srcTableName,tmpDataCount,tmpTableName)
            };
        }

        /// <summary>
        /// 批次档案查询
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stockOrgId">物料库存组织</param>
        /// <param name="materialIdFrom">物料</param>
        /// <param name="materialIdTo">物料</param>
        /// <param name="lotFrom">批号</param>
        /// <param name="lotTo">批号</param>
        /// <param name="endDate">截止日期</param>
        /// <returns></returns>
        public List<long> SerialBatchFileQuery(Context ctx, List<long> stockOrgId, string materialIdFrom, string materialIdTo, string lotFrom, string lotTo, string endDate)
        {
            StringBuilder builder = new StringBuilder(1000);
            List<SqlParam> lstParam = new List<SqlParam>();
            builder.Append(" SELECT DISTINCT SE.FSERIALID");
            builder.Append(" FROM T_BD_SERIALMASTER SE");
            // Only serials whose organization row has stock status '3' are candidates.
            builder.Append(" INNER JOIN T_BD_SERIALMASTERORG ORG ON SE.FSERIALID=ORG.FSERIALID AND ISNULL(ORG.FSTOCKSTATUS,'0')='3'");
            builder.Append(" INNER JOIN T_BD_MATERIAL MT ON SE.FMATERIALID=MT.FMATERIALID");
            builder.Append(" INNER JOIN T_BD_SERIALMASTEROTHER OTR ON SE.FSERIALID=OTR.FSERIALID");
            // TC1 and TC2 pick each serial's latest bill trace, and TCE adds that trace's bill
            // date.
            builder.Append(" INNER JOIN (SELECT MAX(FBILLTRACEID) AS FBILLTRACEID,FSERIALID FROM T_BD_SERIALBILLTRACE GROUP BY FSERIALID) TC1 ON TC1.FSERIALID=SE.FSERIALID");
            builder.Append(" INNER JOIN T_BD_SERIALBILLTRACE TC2 ON TC1.FBILLTRACEID=TC2.FBILLTRACEID");
            builder.Append(" INNER JOIN T_BD_SERIALBILLTRACE_E TCE ON TC2.FBILLTRACEID=TCE.FBILLTRACEID");

            // Each range applies only when both ends are given. The filters are appended to the ON
            // clause of the last inner join, which filters the same as a WHERE would. Ranges
            // compare text, so "10" sorts before "9".
            if (!string.IsNullOrEmpty(materialIdFrom) && !string.IsNullOrEmpty(materialIdTo))
            {
                builder.Append(" AND (MT.FNUMBER>=@MaterialIdFrom AND MT.FNUMBER<=@MaterialIdTo) ");
                lstParam.Add(new SqlParam("@MaterialIdFrom", KDDbType.AnsiString, materialIdFrom));
                lstParam.Add(new SqlParam("@MaterialIdTo", KDDbType.AnsiString, materialIdTo));
            }
            if (!string.IsNullOrEmpty(lotFrom) && !string.IsNullOrEmpty(lotTo))
            {
                builder.Append(" AND (OTR.FLOT_TEXT>=@LotFrom AND OTR.FLOT_TEXT<=@LotTo) ");
                lstParam.Add(new SqlParam("@LotFrom", KDDbType.AnsiString, lotFrom));
                lstParam.Add(new SqlParam("@LotTo", KDDbType.AnsiString, lotTo));
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                // endDate is parsed with Convert.ToDateTime under the current culture, and the
                // bill date must be strictly before it.
                DateTime? endDateTime = Convert.ToDateTime(endDate);
                builder.Append(" AND TCE.FBILLDATE<@EndDate ");
                lstParam.Add(new SqlParam("@EndDate", KDDbType.DateTime, endDateTime));
            }
            // This is the same archive rule as in CreateConvertTempTable, except that here the
            // latest trace must come from one of the four forms even for forbidden serials.
            builder.Append(" AND (ISNULL(TC2.FSTATE,'0') = '3' OR ISNULL(SE.FFORBIDSTATUS,'A') = 'B')");
            builder.Append(" AND TC2.FBILLFORMID IN ('SAL_OUTSTOCK','STK_MisDelivery','STK_StockCountLoss','PRD_PickMtrl')");

            List<long> result = new List<long>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, builder.ToString(), lstParam))
            {
                while (reader.Read())
                {
                    var serialId = Convert.ToInt64(reader["FSERIALID"]);
                    result.Add(serialId);
                }
            }
            return result;
        }


        /// <summary>
        /// 取得可以退货序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <param name="srcBillType"></param>
        /// <returns></returns>
        public DynamicObjectCollection getOutSTKToReturnSTKSnInfo(Context ctx, List<long> entryIds, string srcBillType)
        {
            DynamicObjectCollection result = null;
            // An empty list returns null, and an unrecognised srcBillType also returns null.
            if (ListUtils.IsEmpty(entryIds))
            {
                return null;
            }
            // Outbound entry ids are used as they are.
            if (StringUtils.EqualsIgnoreCase(srcBillType, "SAL_OUTSTOCK"))
            {
                result = this.getSnInfo(ctx, entryIds);
            }
            else if (StringUtils.EqualsIgnoreCase(srcBillType, "SAL_RETURNNOTICE"))//退货通知单
            {
                List<long> entryID_Id = new List<long>();
                foreach (long entryId in entryIds)
                {
                    // Each return-notice entry is traced back through the link table to the
                    // outbound entries it came from, and all of them are gathered.
                    var reader = GetConvertBillInfo(ctx, "T_SAL_RETURNNOTICEENTRY", entryId, "T_SAL_OUTSTOCKENTRY");
                    for (int i = 0; i < reader.Count; i++)
                    {
                        var entryIdQuery = Convert.ToInt64(reader[i]["FSID"]);
                        entryID_Id.Add(entryIdQuery);
                    }
                }
                if (ObjectUtils.IsNullOrEmpty(entryID_Id) || entryID_Id.Count < 1)
                {
                    return null;
                }
                result = this.getSnInfo(ctx, entryID_Id);
            }
            return result;
        }

        private DynamicObjectCollection getSnInfo(Context ctx, List<long> entryIds)
        {
            StringBuilder strSql = new StringBuilder();
            // Ids are de-duplicated for both the parameter and the cardinality hint.
            long[] entryIdsArry = entryIds.Distinct().ToArray();
            strSql.AppendLine("SELECT SOT.FENTRYID AS FSRCENTRYID,SOS.FSERIALNO,SOS.FSERIALID");
            strSql.AppendLine("FROM T_SAL_OUTSTOCKENTRY SOT  ");
            strSql.AppendLine().AppendFormat("INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FENTRYIDA, ',',1)) b) T1 ON  SOT.FENTRYID=T1.FID  "
                , entryIds.Distinct().Count());
            strSql.AppendLine("INNER JOIN  T_SAL_OUTSTOCKSERIAL  SOS ON SOT.FENTRYID=SOS.FENTRYID");
            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@FENTRYIDA", KDDbType.udt_inttable, entryIdsArry));
            // One row per serial of each outbound entry: FSRCENTRYID is the outbound entry,
            // alongside the serial number and its id.
            return DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, lstParam.ToArray());
        }


        /// <summary>
        /// 根据目标单据FID查源单据ID
        /// </summary>
        /// <param name="sTable">原单据表名，指定关系查询时使用</param>
        /// <param name="tTable">下单据表名</param>
        /// <param name="tID">下单据ID</param>
        /// <returns></returns>
        private DynamicObjectCollection GetConvertBillInfo(Context ctx, string tTable, long tID, string sTable = "")
        {
            string sql = "/*dialect*/";
            string where = "";
            // The optional sTable keeps only the links whose source table has that name. It,
            // tTable and tID are written into the SQL text rather than passed as parameters.
            if (!string.IsNullOrWhiteSpace(sTable))
            {
                where = $" AND FSTABLENAME='{sTable}' ";
            }
            // SQL Server walks the links upward with a recursive CTE: it starts from rows whose
            // target is (tTable, tID), then repeatedly takes the rows whose target is the previous
            // source. A notice entry linked to an outbound entry linked to an order entry yields
            // both links, and the filter keeps the outbound one.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                sql += @"
                            ;WITH TB AS
                            (
	                            SELECT FSTABLENAME,FSID,FTTABLENAME,FTID
	                            FROM T_BF_InstanceEntry A
	                            WHERE A.FTTABLENAME='{0}' AND A.FTID={1}--当前单据
	                            UNION ALL
	                            SELECT P.FSTABLENAME,P.FSID,P.FTTABLENAME,P.FTID
	                            FROM TB C
	                            INNER JOIN T_BF_InstanceEntry P ON P.FTTABLENAME=C.FSTABLENAME AND P.FTID=C.FSID
                            )
                            SELECT * FROM TB WHERE FSID>0 {2}
                            ";
            }
            else
            {
                // Oracle performs the same upward walk with START WITH and CONNECT BY.
                sql += @"
                            SELECT FSTABLENAME,FSID,FTTABLENAME,FTID
                            FROM T_BF_InstanceEntry T
                            START WITH FTTABLENAME='{0}' AND FTID={1}
                            CONNECT BY PRIOR T.FSID=FTID AND PRIOR T.FSTABLENAME=FTTABLENAME AND FSID>0 
                            {2}
                            ";
            }
            sql = string.Format(sql, tTable, tID, where);
            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        #region 序列号自动生成

        /// <summary>
        /// 根据自动生成时的原始数据首次进行生成
        /// </summary>
        public List<string> GenSerialMasterByOriValInfo(Context ctx, GenSerialByOriValInfo oriValInfo)
        {
            List<string> resultSNList = new List<string>();
            long lastFlowNum = 0;
            for (int i = 0; i < oriValInfo.Count; i++)
            {
                // Values run from OriVal in steps of Stride, e.g. OriVal 98 and Stride 2 give 98,
                // 100, 102.
                long tmpFlowNum = oriValInfo.OriVal + oriValInfo.Stride * i;
                // Generation stops at the first value with more digits than Length, so no later,
                // larger value is tried.
                if (Convert.ToString(tmpFlowNum).Length > oriValInfo.Length)
                {
                    break;
                }
                //左侧填补
                string strFlowNo = new string(oriValInfo.Stuff, oriValInfo.Length - Convert.ToString(tmpFlowNum).Length)
                                     + Convert.ToString(tmpFlowNum);
                // The value is left-padded with Stuff to Length and placed between Prefix and
                // Suffix. OriVal 98, Stride 1, Count 4, Length 3, Stuff '0' and Prefix "SN" give
                // SN098, SN099, SN100 and SN101; with Length 2 it stops after SN99.
                resultSNList.Add(oriValInfo.Prefix + strFlowNo + oriValInfo.Suffix);
                lastFlowNum = tmpFlowNum;// 用作记录
            }

            // 保存本次生成的最大数值
            this.SetSerialMasterByOriValInfoMaxNum(ctx, oriValInfo, lastFlowNum);
            // The maximum is saved even when nothing was generated, in which case lastFlowNum is
            // 0.
            return resultSNList;
        }


        /// <summary>
        /// 更新序列号基准数
        /// 已经存在的话，取最大值替代；如果不存在的话，要插入
        /// </summary>
        private void SetSerialMasterByOriValInfoMaxNum(Context ctx, GenSerialByOriValInfo oriValInfo, long maxflownu)
        {
            // Collate Chinese_PRC_CS_AI_WS 不区分大小写，不区分重音
            string caseInsensitive = " ";
            string oracleChineseCompareSQL = " ";
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                caseInsensitive = " collate Chinese_PRC_CS_AI_WS ";
                oracleChineseCompareSQL = "/*dialect*/";
            }

            string prefixRef = oriValInfo.Prefix;
            // A blank prefix or suffix is stored and looked up as a single space, so null, "" and
            // "  " all share one record.
            if (string.IsNullOrWhiteSpace(prefixRef))
            {
                prefixRef = " ";
            }

            string suffixRef = oriValInfo.Suffix;
            if (string.IsNullOrWhiteSpace(suffixRef))
            {
                suffixRef = " ";
            }

            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@Prefix", KDDbType.String, prefixRef));
            lstParam.Add(new SqlParam("@Suffix", KDDbType.String, suffixRef));
            using (KDTransactionScope tran = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                string strSQL = string.Format("{0} SELECT FNUMMAX FROM T_STK_SERIALGENBYNUM WHERE FPREFIX = @Prefix AND FSUFFIX = @Suffix {1}", oracleChineseCompareSQL, caseInsensitive);
                // FNUMMAX is read as an int and widened to long; no matching row gives 0.
                long maxNumFromDB = DBUtils.ExecuteScalar<int>(ctx, strSQL, 0, lstParam.ToArray());

                // 不存在则插入，存在更新
                if (maxNumFromDB > 0)
                {
                    // An existing positive maximum only grows: a stored 150 with a new 120 keeps
                    // 150. The value is formatted into the SQL as a number.
                    strSQL = string.Format("UPDATE T_STK_SERIALGENBYNUM SET FNUMMAX = {0} WHERE FPREFIX = @Prefix AND FSUFFIX = @Suffix ", Math.Max(maxNumFromDB, maxflownu));
                }
                else
                {
                    // When no positive value is stored, insert and update are combined in one
                    // statement. The freshly allocated id is used only by the insert branch.
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        strSQL = string.Format(@"/*dialect*/ IF NOT EXISTS(SELECT 1 FROM T_STK_SERIALGENBYNUM WHERE FPREFIX = @Prefix AND FSUFFIX = @Suffix collate Chinese_PRC_CS_AI_WS )
                        INSERT INTO T_STK_SERIALGENBYNUM (FID,FPREFIX,FSUFFIX,FNUMMAX) VALUES ({2} ,@Prefix,@Suffix,{0})  ELSE
                        UPDATE T_STK_SERIALGENBYNUM SET FNUMMAX = {1}  WHERE FPREFIX = @Prefix AND FSUFFIX = @Suffix collate Chinese_PRC_CS_AI_WS ",
               maxflownu, maxNumFromDB > maxflownu ? maxNumFromDB : maxflownu,
               ServiceHelper.GetService<IDBService>().GetSequenceInt64(ctx, "T_STK_SERIALGENBYNUM", 1).ToArray()[0]);
                    }
                    else
                    {
                        // The Oracle block counts matching rows and then inserts or updates. Each
                        // placeholder name appears once, which is why six parameters are bound
                        // below.
                        strSQL = string.Format(@"/*dialect*/
                        DECLARE 
                            v_RowCount NUMBER(5) := 0;
                        BEGIN
                            SELECT COUNT(*) INTO v_RowCount FROM T_STK_SERIALGENBYNUM WHERE FPREFIX = :Prefix AND FSUFFIX = :Suffix;
                            IF (v_RowCount = 0) THEN
                                INSERT INTO T_STK_SERIALGENBYNUM (FID,FPREFIX,FSUFFIX,FNUMMAX) VALUES ({2} ,:PrefixIn,:SuffixIn,{0});
                            ELSE
                                UPDATE T_STK_SERIALGENBYNUM SET FNUMMAX = {1}  WHERE FPREFIX = :PrefixUp AND FSUFFIX = :SuffixUp;
                            END IF;
                        END;",
               maxflownu, maxNumFromDB > maxflownu ? maxNumFromDB : maxflownu,
               ServiceHelper.GetService<IDBService>().GetSequenceInt64(ctx, "T_STK_SERIALGENBYNUM", 1).ToArray()[0]);

                        //ORACLE 参数数量同SQL语句语法相关，不加以判断，易出项数量不匹配错误
                        lstParam.Clear();
                        lstParam.Add(new SqlParam(":Prefix", KDDbType.String, prefixRef));
                        lstParam.Add(new SqlParam(":Suffix", KDDbType.String, suffixRef));
                        lstParam.Add(new SqlParam(":PrefixIn", KDDbType.String, prefixRef));
                        lstParam.Add(new SqlParam(":SuffixIn", KDDbType.String, suffixRef));
                        lstParam.Add(new SqlParam(":PrefixUp", KDDbType.String, prefixRef));
                        lstParam.Add(new SqlParam(":SuffixUp", KDDbType.String, suffixRef));
                    }
                }

                DBUtils.Execute(ctx, strSQL, lstParam.ToArray());
                tran.Complete();
            }
        }

        /// <summary>
        /// 根据请求上下文，获取上一次的自动生成序列号基准数
        /// 不存在为0
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public long GetSerialMasterByOriValInfoMaxNum(Context ctx, GenSerialByOriValInfo oriValInfo)
        {
            // Collate Chinese_PRC_CS_AI_WS 不区分大小写，不区分重音
            string caseInsensitive = " ";
            string oracleChineseCompareSQL = " ";
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                caseInsensitive = " collate Chinese_PRC_CS_AI_WS ";
                oracleChineseCompareSQL = "/*dialect*/";
            }

            string prefixRef = oriValInfo.Prefix;
            if (string.IsNullOrWhiteSpace(prefixRef))
            {
                prefixRef = " ";
            }

            string suffixRef = oriValInfo.Suffix;
            if (string.IsNullOrWhiteSpace(suffixRef))
            {
                suffixRef = " ";
            }
            string strSQL = string.Format("{0} SELECT FNUMMAX FROM T_STK_SERIALGENBYNUM WHERE FPREFIX = @Prefix AND FSUFFIX = @Suffix {1}", oracleChineseCompareSQL, caseInsensitive);
            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@Prefix", KDDbType.String, prefixRef));
            lstParam.Add(new SqlParam("@Suffix", KDDbType.String, suffixRef));
            // Returns the stored maximum for this prefix and suffix, or 0 when no row matches.
            return DBUtils.ExecuteScalar<int>(ctx, strSQL, 0, lstParam.ToArray());
        }

        #endregion
    }
}
