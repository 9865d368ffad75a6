/*
 * Builds a non-paged report that lists the serial numbers of one bill type, written into a
 * temporary table named by the caller. BuilderReportSqlAndTempTable creates that table and reads
 * the form id and bill ids from the OpenParameter custom parameter. It then picks a source: the
 * latest serial trace records for the two inventory forms, or the serial sub-entry tables found in
 * the form metadata for any other form. Each source yields material id and serial number rows,
 * which GatherData numbers into an in-memory DataTable. Those rows are bulk inserted, then
 * UpdateRelateData fills in material details and auxiliary properties with SQL.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 单据序列号查看报表服务端插件
    /// </summary>
    [Description("单据序列号查看报表服务端插件")]
    public class BillSerialViewRpt : SysReportBaseService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.ReportType = ReportType.REPORT_NOPAGE;
            // Fills the format placeholder in KSQL_SEQ with the FSEQ column, so the report orders
            // or numbers rows by the FSEQ column that GatherData writes.
            KSQL_SEQ = string.Format(KSQL_SEQ, "FSEQ");
            this.ReportProperty.IsUIDesignerColumns = true;
            // Must run after the base initialisation, because it replaces whatever default
            // display-instead map the report property already holds.
            this.SetDspInsteadColumns();
        }

        private void SetDspInsteadColumns()
        {
            // Each entry maps a stored id column to the text column shown in its place, so
            // material ids are displayed as the material numbers that UpdateRelateData fills in.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSNUNITID", "FSNUNITNAME");
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The physical table is created before any parameter check, so an early return below
            // still leaves the caller an empty table with the expected columns.
            base.BuilderReportSqlAndTempTable(filter, tableName);

            //创建临时表
            DataTable dtb = CreateDataTable(tableName);

            var customParams = filter.CustomParams;


            Dictionary<string, object> dicParams = null;
            object objValue = null;
            // Every required input comes from one dictionary under OpenParameter; when it is
            // missing or empty, the report stays empty.
            if (!customParams.TryGetValue("OpenParameter", out objValue))
            {
                return;
            }
            dicParams = objValue as Dictionary<string, object>;
            if (dicParams == null || dicParams.Count < 1)
            {
                return;
            }
            #region 取参数
            objValue = null;
            dicParams.TryGetValue("BillFormId", out objValue);
            // BillFormId and BillId are both required, and a blank value is treated the same as an
            // absent one.
            if (objValue == null || string.IsNullOrWhiteSpace(objValue.ToString()))
            {
                return;
            }
            string formId = objValue.ToString();

            objValue = null;
            dicParams.TryGetValue("BillId", out objValue);
            if (objValue == null || string.IsNullOrWhiteSpace(objValue.ToString()))
            {
                return;
            }
            string strBillId = objValue.ToString();

            // Defaults to "1" when the caller does not pass the flag; only the STK_StockCountInput
            // path reads it.
            string OnlyShowEffectSN = "1";
            objValue = null;
            dicParams.TryGetValue("OnlyShowEffectSN", out objValue);
            if (objValue != null && !string.IsNullOrWhiteSpace(objValue.ToString()))
            {
                OnlyShowEffectSN = objValue.ToString();
            }
            #endregion
            //取库存单据的序列号数据
            if (StringUtils.EqualsIgnoreCase(formId, "STK_Inventory"))
            {
                GetInvInstockSNInfo(strBillId, dtb);
            }
            //WMS库存
            else if (StringUtils.EqualsIgnoreCase(formId, "WMS_Inventory"))
            {
                GetWMSInvInstockSNInfo(strBillId, dtb);
            }
            else
            {
                GetBillSerialDatas(formId, strBillId, dtb, OnlyShowEffectSN);
            }
            // Bulk insert and the follow-up updates run only when some serial rows were found;
            // otherwise the table stays empty.
            if (dtb.Rows.Count > 0)
            {
                //填充数据
                DBUtils.BulkInserts(this.Context, "",  "", dtb);
                //更新数据
                UpdateRelateData(tableName);
            }
        }

        /// <summary>
        /// 获取库存单据序列号表数据
        /// </summary>
        /// <param name="strBillId"></param>
        /// <param name="dtb"></param>
        private void GetInvInstockSNInfo(string strBillId, DataTable dtb)
        {
            // The ids are placed straight into the SQL text, so the query runs only when every
            // comma-separated item is an integer or a single-quoted literal; otherwise no rows are
            // added.
            if (!IsLiteralList(strBillId))
            {
                return;
            }
            //获取当前序列号的最新状态跟踪记录，且状态为在库
            string strSQL = string.Format(@"SELECT T0.FMATERIALID,T0.FNUMBER AS FSNNUMBER FROM T_BD_SERIALMASTER T0 
                                        INNER JOIN T_BD_SERIALBILLTRACE T1 ON T0.FSERIALID = T1.FSERIALID 
                                        INNER JOIN (SELECT MAX(T3.FBILLTRACEID) AS FBILLTRACEID FROM  T_BD_SERIALBILLTRACE T3
                                                    INNER JOIN (SELECT DISTINCT FSERIALID FROM T_BD_SERIALBILLTRACE WHERE  FINVID IN ({0})) T4 
                                                    ON T4.FSERIALID = T3.FSERIALID 
                                                    WHERE ISNULL(T3.FINVID, ' ') <> ' '
                                                    GROUP BY T3.FSERIALID) T2 
                                        ON T1.FBILLTRACEID = T2.FBILLTRACEID 
                                        WHERE T0.FFORBIDSTATUS = 'A' AND T1.FSTATE = '1' AND T1.FINVID IN ({0}) 
                                        ORDER BY T1.FINVID,T0.FNUMBER ", strBillId);
            // The subquery takes each serial that has a trace with one of the given FINVID values
            // and keeps its highest FBILLTRACEID among traces with a non-blank FINVID. The outer
            // query keeps a serial only if that latest trace still carries one of the given FINVID
            // values and meets the FSTATE and FFORBIDSTATUS tests.
            DataTable dtSource = DBUtils.ExecuteDataSet(this.Context, strSQL).Tables[0];
            GatherData(dtSource, dtb);

        }
        /// <summary>
        /// 获取WMS库存单据序列号表数据
        /// </summary>
        /// <param name="strBillId"></param>
        /// <param name="dtb"></param>
        private void GetWMSInvInstockSNInfo(string strBillId, DataTable dtb)
        {
            // Same literal-list guard as the STK_Inventory path, because these ids are also
            // formatted into the SQL text.
            if (!IsLiteralList(strBillId))
            {
                return;
            }
            //获取当前序列号的最新状态跟踪记录，且状态为在库
            string strSQL = string.Format(@"SELECT T0.FMATERIALID,T0.FNUMBER AS FSNNUMBER FROM T_BD_SERIALMASTER T0 
                                        INNER JOIN T_BD_SERIALBILLTRACE T1 ON T0.FSERIALID = T1.FSERIALID 
                                        INNER JOIN (SELECT MAX(T3.FWMSTRACEID) AS FWMSTRACEID FROM  T_BD_SERIALBILLTRACE T3
                                                    INNER JOIN (SELECT DISTINCT FSERIALID FROM T_BD_SERIALBILLTRACE WHERE  FINVID IN ({0})) T4 
                                                    ON T4.FSERIALID = T3.FSERIALID 
                                                    WHERE ISNULL(T3.FINVID, ' ') <> ' '
                                                    GROUP BY T3.FSERIALID) T2 
                                        ON T1.FWMSTRACEID = T2.FWMSTRACEID 
                                        WHERE T0.FFORBIDSTATUS = 'A' AND T1.FSTATE = '1' AND T1.FINVID IN ({0}) 
                                        ORDER BY T1.FINVID,T0.FNUMBER ", strBillId);
            // Same query shape as GetInvInstockSNInfo, except that the latest trace per serial is
            // picked by the highest FWMSTRACEID instead of FBILLTRACEID.
            DataTable dtSource = DBUtils.ExecuteDataSet(this.Context, strSQL).Tables[0];
            GatherData(dtSource, dtb);

        }

        /// <summary>
        /// 取单据序列号关键数据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="strBillId"></param>
        /// <param name="dtb"></param>
        private void GetBillSerialDatas(string formId,string strBillId, DataTable dtb, string OnlyShowEffectSN)
        {
            if (string.IsNullOrEmpty(strBillId))
            {
                return;
            }
            IMetaDataService metaSvt = ServiceHelper.GetService<IMetaDataService>();
            // Returns without rows when the form metadata cannot be loaded as FormMetadata.
            FormMetadata curMeta = metaSvt.Load(this.Context, formId, true) as FormMetadata;
            if (curMeta == null)
            {
                return;
            }

            StringBuilder strSQL = new StringBuilder();

            // The head entity's primary key column name is the column that GetParJoinString
            // filters on in the entry table to restrict rows to the requested bills.
            Entity headEntity = curMeta.BusinessInfo.GetEntity("FBillHead");
            List<Field> listFields = curMeta.BusinessInfo.GetFieldList();

            //单据编辑明细表
            if (StringUtils.EqualsIgnoreCase(formId, "STK_StockCountInput"))
            {
                Field matField = listFields.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, "FMaterialId"));
                string detailSNTable = "T_STK_STKCOUNTINPUTSERIAL";
                string detailPrimaryFilter = "FDETAILID";
                StringBuilder strInsert = new StringBuilder();
                // First throws when the form has no field whose PropertyName is SerialNo, so this
                // path requires such a field.
                Field snNoField = listFields.First(p => p.PropertyName.Equals("SerialNo"));

                // FMATID is a placeholder for the material column, because the table holding the
                // material field is known only after GetParJoinString has walked the joins.
                strInsert.AppendFormat(" SELECT T0.{0} AS FSNNUMBER, FMATID AS FMATERIALID FROM {1} T0 ",
                    snNoField.FieldName, detailSNTable);

                string matJoinString = "";
                GetParJoinString(strInsert, headEntity.EntryPkFieldName, strBillId,
                    curMeta.BusinessInfo.GetEntryEntity("FBillEntry"), "T0", detailPrimaryFilter, matField.Entity.Key, ref matJoinString);

                string strFinSQL = strInsert.ToString();
                // Swaps the placeholder for table.column, for example ", FMATID" becoming ", " +
                // matJoinString + "." + matField.FieldName, so the material id comes from
                // whichever joined table owns the material field.
                strFinSQL = strFinSQL.Replace(", FMATID", string.Format(", {0}.{1}",matJoinString, matField.FieldName));

                strSQL.AppendLine(strFinSQL);

                // Appended after the WHERE that GetParJoinString wrote, so the condition narrows
                // the same SELECT and drops blank or null serial numbers.
                strSQL.AppendFormat(" AND ISNULL(T0.{0}, ' ') <> ' ' AND T0.{0} IS NOT NULL ", snNoField.FieldName);

                // With the flag at "1", only count-input serial rows whose FISGAIN or FISLOSS
                // column is '1' are listed.
                if (OnlyShowEffectSN == "1")
                {
                    strSQL.AppendFormat(" AND (T0.FISGAIN = '1' OR T0.FISLOSS = '1') ", snNoField.FieldName);
                }
            }
            //动态的 序列号录入
            else
            {
                int totalSubEntrys = 0;
                // Builds one SELECT for each serial sub-entry whose input mapping names a material
                // field found in the form; sub-entries lacking either are skipped.
                foreach (Entity entity in curMeta.BusinessInfo.Entrys)
                {
                    if (entity is SNSubEntryEntity)
                    {
                        SerialInputFieldStruct matMap = ((SNSubEntryEntity)entity).SNInputSet.FieldMaps.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, "FMaterialId"));
                        string matFieldKey = "";
                        if (matMap != null)
                        {
                            matFieldKey = matMap.Value;
                        }
                        if (!string.IsNullOrWhiteSpace(matFieldKey))
                        {
                            Field matField = listFields.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, matFieldKey));
                            if (matField != null)
                            {
                                string subTable = entity.TableName;
                                string detailPrimaryFilter = entity.EntryPkFieldName;
                                StringBuilder strInsert = new StringBuilder();
                                Field snNoField = entity.Fields.First(p => p.PropertyName.Equals("SerialNo"));

                                // UNION ALL goes before every SELECT except the first; the
                                // previous SELECT's serial filter has already been appended to
                                // strSQL, so each filter stays attached to its own SELECT.
                                if (totalSubEntrys > 0)
                                {
                                    strInsert.AppendLine(" UNION ALL ");
                                }
                                strInsert.AppendFormat(" SELECT T0.{0} AS FSNNUMBER, FMATID AS FMATERIALID FROM {1} T0 ",
                                    snNoField.FieldName, subTable);

                                string matJoinString = "";
                                // The walk starts at the sub-entry's parent entity, with the
                                // sub-entry table aliased T0 as the left side of the first join.
                                GetParJoinString(strInsert, headEntity.EntryPkFieldName, strBillId,
                                    ((SNSubEntryEntity)entity).ParentEntity, "T0", detailPrimaryFilter, matField.Entity.Key, ref matJoinString);
                               
                                string strFinSQL = strInsert.ToString();
                                strFinSQL = strFinSQL.Replace(", FMATID", string.Format(", {0}.{1}", matJoinString, matField.FieldName));

                                strSQL.AppendLine(strFinSQL);

                                strSQL.AppendFormat(" AND ISNULL(T0.{0}, ' ') <> ' ' AND T0.{0} IS NOT NULL ", snNoField.FieldName);

                                totalSubEntrys++;
                            }

                        }
                    }
                }
            }

            // An empty builder means no usable serial table was found, and no query runs.
            if (strSQL.Length > 0)
            {
                List<SqlParam> lstParams = new List<SqlParam>();
                // The ids are also passed as a table parameter; GetParJoinString references
                // @BillIds only when it cannot inline the list, for example for 51 ids or a
                // non-numeric id. "100,101" becomes the array ["100","101"].
                lstParams.Add(new SqlParam("@BillIds", KDDbType.udt_inttable, strBillId.Split(',').ToArray()));
                DataTable dtSource = DBUtils.ExecuteDataSet(this.Context, strSQL.ToString(), lstParams).Tables[0];
                GatherData(dtSource, dtb);
            }
        }

        private void UpdateRelateData(string tableName)
        {
            // Matches each report row to T_BD_MATERIAL by FMATERIALID and copies the number, the
            // name and specification for the user's locale, and the master id. The inner join to
            // T_BD_MATERIALSTOCK means that a material without such a row finds no match.
            string strSQL = string.Format(@" UPDATE {0} SET (FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,FMATMASTERID) = 
(SELECT TM.FNUMBER,TML.FNAME,TML.FSPECIFICATION,TM.FMASTERID FROM T_BD_MATERIAL TM 
LEFT JOIN T_BD_MATERIAL_L TML ON TM.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = @LocaleId
INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID
WHERE {0}.FMATERIALID = TM.FMATERIALID)", tableName);
            List<SqlParam> cmdParams = new List<SqlParam>();
            cmdParams.Add(new SqlParam("@LocaleId", System.Data.DbType.Int32, this.Context.UserLocale.LCID));
            List<SqlObject> lstSqlObjs = new List<SqlObject>();
            lstSqlObjs.Add(new SqlObject(strSQL, cmdParams));
            //更新辅助属性
            strSQL = string.Format(@" UPDATE {0} SET (FAUXPROP) = 
(SELECT CONVERT(VARCHAR(20),T1.FAUXPROPID) FROM (SELECT TS.FMATERIALID,TS.FNUMBER,TSO.FAUXPROPID 
FROM V_BD_SERIALMASTER TS INNER JOIN V_BD_SERIALMASTEROTHER TSO ON TS.FSERIALID = TSO.FSERIALID) T1
WHERE {0}.FMATMASTERID = T1.FMATERIALID AND {0}.FSERIALNO = T1.FNUMBER)", tableName);
            cmdParams = null;
            lstSqlObjs.Add(new SqlObject(strSQL, cmdParams));
            DBUtils.ExecuteBatch(this.Context, lstSqlObjs);
        }

        private void GatherData(DataTable dtbSource, DataTable dtbDest)
        {
            // Numbering starts at 1 on every call, so FIDENTITYID and FSEQ follow the query's row
            // order. For example, three source rows get 1, 2 and 3 in both columns.
            int nRowIndex = 1;
            foreach (DataRow dr in dtbSource.Rows)
            {
                DataRow drow = dtbDest.NewRow();
                drow.BeginEdit();
                drow["FIDENTITYID"] = nRowIndex;
                drow["FSEQ"] = nRowIndex;
                drow["FMATERIALID"] = dr["FMATERIALID"];
                // The source queries alias the serial number as FSNNUMBER; it is stored in the
                // FSERIALNO column that the auxiliary-property update matches on.
                drow["FSERIALNO"] = dr["FSNNUMBER"];
                drow.EndEdit();
                dtbDest.Rows.Add(drow);
                nRowIndex++;
            }

        }
        #region 创建临时表
        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <returns></returns>
        private DataTable CreateDataTable(string tableName)
        {
            // The column list must match the DataTable built below by name, because the bulk
            // insert copies the DataTable's rows into this table.
            string strSQL = string.Format (@"CREATE TABLE {0} (FIDENTITYID INT NOT NULL DEFAULT(0),
FSEQ  INT  NOT NULL DEFAULT (0),
FMATERIALID           INT NOT NULL DEFAULT(0),
FMATMASTERID          INT NOT NULL DEFAULT(0),
FMATERIALNUMBER       NVARCHAR(255) NOT NULL DEFAULT(' '),
FMATERIALNAME         NVARCHAR(255) ,
FMATERIALMODEL        NVARCHAR(510) ,
FAUXPROP              NVARCHAR(1000) ,
FSNUNITID             INT ,
FSNUNITNAME           NVARCHAR(255),
FSERIALNO             NVARCHAR(255) )
", tableName);
            DBUtils.Execute(this.Context, strSQL);
            // Rows added through NewRow get the defaults below, so GatherData only sets ids,
            // sequence, material and serial. FMATERIALNUMBER and FAUXPROP start as a single space,
            // and FMATMASTERID starts as 0 until UpdateRelateData runs.
            DataTable dt = new DataTable(tableName)
            {
                Columns =
                {
                    new DataColumn()
                    {
                        ColumnName = "FIDENTITYID",
                        DataType = Type.GetType("System.Int64"),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn()
                    {
                        ColumnName = "FSEQ",
                        DataType = Type.GetType("System.Int64"),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn()
                    {
                        ColumnName = "FMATERIALID",
                        DataType = Type.GetType("System.Int64"),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn()
                    {
                        ColumnName = "FMATMASTERID",
                        DataType = Type.GetType("System.Int64"),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn()
                    {
                        ColumnName = "FMATERIALNUMBER",
                        DataType = Type.GetType("System.String"),
                        AllowDBNull = false,
                        DefaultValue = " "
                        ,MaxLength = 255
                    },
                    new DataColumn()
                    {
                        ColumnName = "FMATERIALNAME",
                        DataType = Type.GetType("System.String"),MaxLength = 255
                    },
                    new DataColumn()
                    {
                        ColumnName = "FMATERIALMODEL",
                        DataType = Type.GetType("System.String"),MaxLength = 255
                    },
                    new DataColumn()
                    {
                        ColumnName = "FAUXPROP",
                        DataType = Type.GetType("System.String"),AllowDBNull = false,
                        DefaultValue = " ",MaxLength = 1000
                    },
                    new DataColumn()
                    {
                        ColumnName = "FSNUNITID",
                        DataType = Type.GetType("System.Int64")
                    },
                    new DataColumn()
                    {
                        ColumnName = "FSNUNITNAME",
                        DataType = Type.GetType("System.String"),MaxLength = 255
                    }
                    ,
                    new DataColumn()
                    {
                        ColumnName = "FSERIALNO",
                        DataType = Type.GetType("System.String"),MaxLength = 255
                    }
                }
            };
            return dt;
        }
        #endregion

        #region
        /// <summary>
        /// Join串
        /// </summary>
        private string GetParJoinString(StringBuilder builder, string headPKField, string billIds, Entity entity, string subTableName, string subKeyfield, string matFieldEntityKey, ref string matTableName)
        {
            // Joins the current entity's table to the table below it on the entity's primary key
            // column name, which the lower table must also carry.
            string joinStr = string.Format(" INNER JOIN {0} ON {1}.{2} = {0}.{2} ", entity.TableName, subTableName, entity.EntryPkFieldName);
            // Records which table in the chain owns the material field, so the caller can replace
            // the FMATID placeholder; if no entity in the chain matches, the ref value keeps what
            // the caller passed.
            if (StringUtils.EqualsIgnoreCase(entity.Key, matFieldEntityKey))
            {
                matTableName = entity.TableName;
            }
            // A sub-entry adds its join and recurses to its parent, passing its own table as the
            // next left side, so the joins climb one level at a time until an entry entity closes
            // the chain.
            if (entity is SubEntryEntity)
            {
                builder.AppendLine(joinStr);
                GetParJoinString(builder,headPKField,billIds, ((SubEntryEntity)entity).ParentEntity, entity.TableName,
                    entity.EntryPkFieldName, matFieldEntityKey, ref matTableName);
            }
            else if (entity is EntryEntity)
            {
                // An entry entity ends the walk: after its join, a WHERE on the head key column
                // limits rows to the requested bills, and the caller's extra conditions rely on
                // this WHERE. An entity of any other kind adds neither a join nor a WHERE.
                builder.AppendLine(joinStr);
                List<long> idValues = new List<long>();
                bool allNumeric = true;
                foreach (string id in billIds.Split(','))
                {
                    long idValue;
                    // One id that does not parse as a long sends the whole list to the
                    // parameterised form below.
                    if (!long.TryParse(id.Trim(), out idValue))
                    {
                        allNumeric = false;
                        break;
                    }
                    idValues.Add(idValue);
                }
                //批量处理
                if (allNumeric && idValues.Count <= 50)
                {
                    builder.AppendFormat(" WHERE {0}.{1} IN ({2}) ", entity.TableName, headPKField, string.Join(",", idValues));
                }
                else
                {
                    builder.AppendFormat(" WHERE {0}.{1} IN (SELECT /*+ cardinality(b {2})*/ FID FROM TABLE(fn_StrSplit(@BillIds, ',',1)) b ) ",
                        entity.TableName, headPKField, billIds.Count());
                }
            }
            return "";
        }

        /// <summary>
        /// 逗号分隔的值是否均为数字或单引号字符串常量
        /// </summary>
        private static bool IsLiteralList(string ids)
        {
            // Each comma-separated item must be an integer or a quoted literal; an empty input
            // gives one empty item and returns false.
            foreach (string item in ids.Split(','))
            {
                string s = item.Trim();
                long n;
                if (long.TryParse(s, out n))
                {
                    continue;
                }
                // Accepts a single-quoted item only when its first character is a quote and the
                // next quote is its last character. For example, 'A01' passes, but 'A'B' fails
                // because a quote appears at index 2 before the end.
                if (s.Length >= 2 && s[0] == '\'' && s.IndexOf('\'', 1) == s.Length - 1)
                {
                    continue;
                }
                return false;
            }
            return true;
        }
        #endregion
    }
}
