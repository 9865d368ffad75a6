/*
 * Rebuilds the credit-control tracking data for one bill after a transaction runs: new lines,
 * changed lines, deleted lines, and the upstream and downstream forms linked to them. The form's
 * settings row supplies the names of the track, price and detail columns, so the same SQL
 * templates serve every configured form. New lines first get T_CRE_TRACK rows and detail rows
 * against customer archive entries. The upstream executed, closed and source amounts, this bill's
 * own billed amounts, deletions, downstream amounts and delivery or outbound link quantities are
 * then recomputed in turn. Each recomputation stages old, new and difference amounts in one
 * session temp table, and a tagged UPDATE or MERGE copies the new amount back. The
 * per-archive-entry sum of all differences is written last as a CHANGE row in
 * T_CRE_CREDITUSEDETAIL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;


namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 交易执行完以后，重建信用数据
        /// </summary>
        public void RebuildCreditInfo(Context ctx, BusinessInfo info, DynamicObjectCollection settings, string formId, long billId,
                                             List<long> billEntryIds, List<long> oldEntryIds,
                                             List<long> lstDelEntryIds, List<long> lstDelSrcEntryIds)
        {

            // The form must have a row in settings; every later lookup reads that row's indexer
            // without a null check.
            var setting = settings.Where(p => Convert.ToString(p["FBillFormId"]) == formId).FirstOrDefault();

            // This form's credit detail table. Its rows are keyed by FENTRYID and FARCHIVEENTRYID
            // and hold the billed, executed, closed and source amounts that the statements below
            // read and overwrite.
            var creDetailTableName = ((Object)setting["FCREDETAILTABLENAME"]).ToString();
            // FENTRYKEY names the entity whose primary-key column serves as the line id in every
            // join below, including the join to the id list and the grouping of detail rows.
            var entryPKField = info.GetEntity(((Object)setting["FENTRYKEY"]).ToString()).EntryPkFieldName;
            var formPKField = info.GetEntity(0).EntryPkFieldName;
            //校验基本单位数量是否存在
            var baseUnitQtyKey = ((Object)setting["FBASEUNITQTY"]).ToString();
            // The setting holds only a field key. The metadata lookup turns it into an entity
            // table and a column name, and an empty result means the form has no such field.
            Field baseUnitQtyfld = info.GetField(baseUnitQtyKey);
            // A form configured without a base-unit quantity field gets no rebuild at all. This
            // return happens before any temp table is created, so there is nothing to drop.
            if (ObjectUtils.IsNullOrEmpty(baseUnitQtyfld))
            {
                //配置没有配置基本单位数量字段,直接返回
                return;
            }
            // A field stored in a split table lives in "<table>_<suffix>", so the suffix decides
            // which physical table the SQL joins.
            string baseUnitQtyTbl = baseUnitQtyfld.Entity.TableName;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseUnitQtyfld.Suffix))
            {
                // For example, a table T_X with suffix "A" gives T_X_A. Without a suffix the
                // entity table name is used as it is.
                baseUnitQtyTbl += "_" + baseUnitQtyfld.Suffix;
            }
            string baseUnitQtyField = baseUnitQtyfld.FieldName;
            //单据字段信息
            //金额
            var amountKey = ((Object)setting["FAMOUNT"]).ToString();
            // The amount field is resolved like the quantity field. Its table can differ from the
            // quantity table, so the inserts below join the two tables on the line key.
            Field amountfld = info.GetField(amountKey);
            string amountTbl = amountfld.Entity.TableName;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(amountfld.Suffix))
            {
                amountTbl += "_" + amountfld.Suffix;
            }
            string amountField = amountfld.FieldName;
            // These two key names go only to GetNewEntryIds, which decides which of the bill's
            // lines count as new.
            string amountEntryPKField = amountfld.Entity.EntryPkFieldName;
            string amountFormPKField = info.GetForm().PkFieldName;
            //上层单据分录ID
            var srcEntryIdField = ((Object)setting["FENTRYIDFIELD"]).ToString();
            var priceField = ((Object)setting["FPRICEFIELD"]).ToString();
            // isPush is also a T_CRE_TRACK column name. It is later selected as a form id and
            // compared with a single blank, so it is used both as a target form id and as a flag.
            var isPush = ((Object)setting["FISPUSHFIELD"]).ToString(); //是否超单推出

            // On SQL Server a MERGE statement must end with a semicolon. It is appended to the
            // MERGE statements below; other databases get an empty string.
            var dbtype = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "";

            // These scratch variables are reassigned by every step. Each query formats its own
            // copy of entryIds and builds a fresh parameter list before it runs.
            string entryIds = "";
            string sql = "";
            string insert_sql = "";
            var para = new List<SqlParam>();

            // The session temp tables created below are created and dropped inside this scope.
            using (var ss = new SessionScope())
            {
                #region 重新构建核销数据

                // The temp table stages FENTRYID, FARCHIVEENTRYID, FOLDAMOUNT, FNEWAMOUNT,
                // FDIFFAMOUNT, FUPDATEFIELD and FFORMID. FUPDATEFIELD and FFORMID tag each row so
                // that a later UPDATE copies back only its own kind, and the final log sums
                // FDIFFAMOUNT across every kind.
                string tempReBuildCreditTable = CreateReBuildCreditTempTable(ctx);//核销数据构造临时表

                // This currency id is written into FCURRENCYID of every new detail row and into
                // the usage log row.
                long baseCurrId = GetCurrencyId(ctx, formId, billId);//本位币

                //构造新增单据分录构成的核销数据
                var newEntryIds = GetNewEntryIds(ctx, billEntryIds, oldEntryIds, creDetailTableName,
                    billId, amountTbl, amountEntryPKField, amountFormPKField);

                // Only the lines returned by GetNewEntryIds get track rows and detail rows. When
                // the list is empty this whole block is skipped, and only the recomputation steps
                // after it run.
                if (newEntryIds.Count > 0)
                {
                    // The id list goes in as a udt_inttable parameter and is expanded with
                    // fn_StrSplit. The count only feeds the cardinality hint, so it must match the
                    // array bound to @FID.
                    entryIds = "(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)";
                    var n = newEntryIds.Count;
                    entryIds = string.Format(entryIds, n.ToString());

                    // The unit price stored per track row is amount divided by base quantity. For
                    // example, an amount of 300 on a base quantity of 3 stores a price of 100.
                    // Rows with zero quantity are skipped so the division never sees zero.
                    sql =
                        @"INSERT INTO T_CRE_TRACK(FID,FBASEUNITQTY,{0},{1})
SELECT newid(),T1.{2},T1.FENTRYID,TF.{3}/T1.{2}   
FROM {4} T1
JOIN {7} T2 ON T1.{6} = T2.FID
JOIN {5} TF ON T1.{6} = TF.{6}
WHERE T1.{2}<>0 ";
                    //构建真实核销跟踪表数据
                    sql = string.Format(sql, srcEntryIdField, priceField, baseUnitQtyField, amountField, baseUnitQtyTbl, amountTbl, entryPKField, entryIds);
                    para = new List<SqlParam>();
                    para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                    // Each new line with a nonzero base quantity gets exactly one track row, and
                    // its srcEntryIdField points back at the line. The later grouped sums over
                    // that column rebuild the line's billed amount from these rows.
                    DBUtils.Execute(ctx, sql, para);

                    //构造归档档案分录ID列表
                    List<long> archivesEntryIds = new List<long>();
                    // Lines that already existed decide which archive entries the new lines count
                    // against. Material and material-group archives are left out here because they
                    // are matched per line further down.
                    if (oldEntryIds.Count > 0)
                    {
                        entryIds = "(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)";
                        n = oldEntryIds.Count;
                        // The hint count is the old-line count here, because this query binds
                        // oldEntryIds to @FID.
                        entryIds = string.Format(entryIds, n.ToString());

                        sql = string.Format(@"SELECT distinct T1.FARCHIVEENTRYID FROM {0} T1 
JOIN {1} T2 ON T1.{2} = T2.FID
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID 
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID
WHERE TC.FOBJECTTYPE NOT IN ('BD_MATERIAL','BD_MATERIALGROUP')",
                            creDetailTableName,//核销跟踪表数据表名
                            entryIds,//除去单据分录Id,过滤出对应关系的分录id
                            entryPKField //分录主键字段
                            );

                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, oldEntryIds.ToArray()));
                        // DISTINCT gives each archive entry once, even when several old lines
                        // already count against it.
                        var dovs = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, para.ToArray());
                        foreach (var dov in dovs)
                        {
                            // These archive entry ids are bound to @FARCHIVEID below. Their count
                            // also sets the cardinality hint on that list.
                            var fid = Convert.ToInt64(dov["FARCHIVEENTRYID"]);
                            archivesEntryIds.Add(fid);
                        }
                    }
                    else
                    {
                        //获取当前单据的分录归档ID，没有对应关系的如何存，只能构造对物料和物料组的归档信息，
                        archivesEntryIds = GetBillArchiveEntryId(ctx, formId, billId);
                    }
                    // With no archive entries the generic detail rows are skipped. New lines can
                    // still get material or material-group rows through the mapping step that
                    // follows.
                    if (archivesEntryIds.Count > 0)
                    {
                        //先更新订单跟踪表
                        entryIds = "(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)";
                        // The hint is rebuilt from the new-line count because entryIds was last
                        // formatted for the old-line count.
                        n = newEntryIds.Count;
                        entryIds = string.Format(entryIds, n.ToString());
                        var archiveIdList = "(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FARCHIVEID, ',', 1))  ss)";
                        n = archivesEntryIds.Count;
                        archiveIdList = string.Format(archiveIdList, n.ToString());

                        // JOIN ON 1=1 pairs every new line with every archive entry. For example,
                        // 2 new lines and 3 archive entries give 6 rows. The old amount is 0, so
                        // the whole line amount counts as the difference.
                        insert_sql = @"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
SELECT T1.{1},T3.FID FARCHIVEENTRYID,0,TF.{2},TF.{2},' ',' '  
FROM {3} T1
JOIN {4} TF ON T1.{1} = TF.{1}
JOIN {5} T2 ON T1.{1} = T2.FID
JOIN {6} T3 ON 1=1";
                        // Placeholder order: 0 temp table, 1 line key, 2 amount column, 3 quantity
                        // table, 4 amount table, 5 new-line list, 6 archive list.
                        sql = string.Format(insert_sql,
                                     tempReBuildCreditTable,
                                       entryPKField,
                                         amountField,
                                         baseUnitQtyTbl,
                                         amountTbl,
                                         entryIds,
                                         archiveIdList);

                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                        para.Add(new SqlParam("@FARCHIVEID", KDDbType.udt_inttable, archivesEntryIds.ToArray()));
                        // Both @FID and @FARCHIVEID are bound, so the cross join of line and
                        // archive entry is limited to the new lines and the collected archive
                        // entries.
                        DBUtils.Execute(ctx, sql, para);


                        //构建核销使用数据(信控核销使用跟踪表)
                        insert_sql = @"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FORIENT,FCURRENCYID,FBASEUNITQTY)
SELECT T1.{1},T3.FID FARCHIVEENTRYID,TF.{2},'+',@CurrId,T1.FBASEUNITQTY   
FROM {3} T1
JOIN {4} TF ON T1.{1} = TF.{1}
JOIN {5} T2 ON T1.{1} = T2.FID
JOIN {6} T3 ON 1=1 ";
                        sql = string.Format(insert_sql,
                            creDetailTableName, entryPKField, amountField, baseUnitQtyTbl, amountTbl, entryIds, archiveIdList);
                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@CurrId", KDDbType.Int64, baseCurrId));//本位币
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                        para.Add(new SqlParam("@FARCHIVEID", KDDbType.udt_inttable, archivesEntryIds.ToArray()));
                        // The staged temp rows and these detail rows come from identical joins, so
                        // the log's difference for each pair equals the billed amount just
                        // written.
                        DBUtils.Execute(ctx, sql, para);
                    }

                    //构造对应关系的临时表
                    entryIds = "(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)";
                    // The hint is rebuilt for the new-line list, because the archive-entry lookup
                    // above may have left it formatted for a different count.
                    n = newEntryIds.Count;
                    entryIds = string.Format(entryIds, n.ToString());
                    //对应关系临时表
                    var tempNewEntryIds = CreditUtils.CreateTempNewEntryArchives(ctx);

                    // Only sales orders, contracts and delivery notices get material-based
                    // mappings. For any other form the mapping table stays empty, and the two
                    // inserts after this chain add nothing.
                    if (StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder"))
                    {
                        #region

                        //销售订单
                        sql = string.Format(@"INSERT INTO {0} (FENTRYID,FARCHIVEENTRYID)
SELECT T1.FENTRYID,TCE.FENTRYID AS FARCHIVEENTRYID FROM T_SAL_ORDERENTRY T1
JOIN  {1} TN ON T1.FENTRYID = TN.FID
JOIN T_SAL_ORDER TH ON T1.FID = TH.FID
JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID
JOIN T_BD_CUSTOMER TC ON TH.FSETTLEID = TC.FCUSTID 
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON TM.FMASTERID = TCE.FOBJECTID
JOIN T_CRE_CUSTARCHIVES TCC ON TCE.FID = TCC.FID AND TC.FMASTERID = TCC.FCUSTOMERID 
WHERE TCC.FOBJECTTYPE = 'BD_MATERIAL' ", tempNewEntryIds, entryIds);
                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                        // A line maps to a material archive entry when the material's master id is
                        // the entry's object. The entry must also belong to an archive whose
                        // customer is the master of the order's settlement customer.
                        DBUtils.Execute(ctx, sql, para);

                        // A line matches a material-group archive through the material's group, so
                        // one line can map to both kinds of archive.
                        sql = string.Format(@"INSERT INTO {0} (FENTRYID,FARCHIVEENTRYID)
SELECT T1.FENTRYID,TCE.FENTRYID AS FARCHIVEENTRYID FROM T_SAL_ORDERENTRY T1
JOIN  {1} TN ON T1.FENTRYID = TN.FID
JOIN T_SAL_ORDER TH ON T1.FID = TH.FID
JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID
JOIN T_BD_CUSTOMER TC ON TH.FSETTLEID = TC.FCUSTID 
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON TM.FMATERIALGROUP = TCE.FOBJECTID
JOIN T_CRE_CUSTARCHIVES TCC ON TCE.FID = TCC.FID AND TC.FMASTERID = TCC.FCUSTOMERID 
WHERE TCC.FOBJECTTYPE = 'BD_MATERIALGROUP' ", tempNewEntryIds, entryIds);
                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                        // A line whose material matches both a material archive and a group
                        // archive gets two mapping rows. It then gets two detail rows and two
                        // staged differences.
                        DBUtils.Execute(ctx, sql, para);

                        #endregion
                    }
                    else if (StringUtils.EqualsIgnoreCase(formId, "CRM_Contract"))
                    {
                        #region

                        //合同
                        sql = string.Format(@"INSERT INTO {0} (FENTRYID,FARCHIVEENTRYID)
SELECT T1.FENTRYID,TCE.FENTRYID AS FARCHIVEENTRYID FROM T_CRM_CONTRACTENTRY T1
JOIN  {1} TN ON T1.FENTRYID = TN.FID
JOIN T_CRM_CONTRACT TH ON T1.FID = TH.FID
JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID
JOIN T_BD_CUSTOMER TC ON TH.FBDCUSTID = TC.FCUSTID 
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON TM.FMASTERID = TCE.FOBJECTID
JOIN T_CRE_CUSTARCHIVES TCC ON TCE.FID = TCC.FID AND TC.FMASTERID = TCC.FCUSTOMERID 
WHERE TCC.FOBJECTTYPE = 'BD_MATERIAL' ", tempNewEntryIds, entryIds);
                        // Contracts take the customer from FBDCUSTID on the header, where sales
                        // orders use FSETTLEID.
                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                        // Only the header, line and customer tables differ from the sales-order
                        // version. The archive matching rules are the same.
                        DBUtils.Execute(ctx, sql, para);

                        sql = string.Format(@"INSERT INTO {0} (FENTRYID,FARCHIVEENTRYID)
SELECT T1.FENTRYID,TCE.FENTRYID AS FARCHIVEENTRYID FROM T_CRM_CONTRACTENTRY T1
JOIN  {1} TN ON T1.FENTRYID = TN.FID
JOIN T_CRM_CONTRACT TH ON T1.FID = TH.FID
JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID
JOIN T_BD_CUSTOMER TC ON TH.FBDCUSTID = TC.FCUSTID 
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON TM.FMATERIALGROUP = TCE.FOBJECTID
JOIN T_CRE_CUSTARCHIVES TCC ON TCE.FID = TCC.FID AND TC.FMASTERID = TCC.FCUSTOMERID 
WHERE TCC.FOBJECTTYPE = 'BD_MATERIALGROUP' ", tempNewEntryIds, entryIds);
                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                        // This is the material-group counterpart for contract lines. It matches
                        // the material's FMATERIALGROUP against the archive entry object.
                        DBUtils.Execute(ctx, sql, para);

                        #endregion
                    }
                    else if (StringUtils.EqualsIgnoreCase(formId, "SAL_DELIVERYNOTICE"))
                    {
                        #region

                        //销售通知单,拆单情况
                        sql = string.Format(@"INSERT INTO {0} (FENTRYID,FARCHIVEENTRYID)
SELECT T1.FENTRYID,TCE.FENTRYID AS FARCHIVEENTRYID FROM T_SAL_DELIVERYNOTICEENTRY T1
JOIN  {1} TN ON T1.FENTRYID = TN.FID
JOIN T_SAL_DELIVERYNOTICE TH ON T1.FID = TH.FID
JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID
JOIN T_BD_CUSTOMER TC ON TH.FSETTLEID = TC.FCUSTID 
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON TM.FMASTERID = TCE.FOBJECTID
JOIN T_CRE_CUSTARCHIVES TCC ON TCE.FID = TCC.FID AND TC.FMASTERID = TCC.FCUSTOMERID 
WHERE TCC.FOBJECTTYPE = 'BD_MATERIAL' ", tempNewEntryIds, entryIds);
                        // Delivery notices match the customer through FSETTLEID, like sales
                        // orders.
                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                        DBUtils.Execute(ctx, sql, para);

                        sql = string.Format(@"INSERT INTO {0} (FENTRYID,FARCHIVEENTRYID)
SELECT T1.FENTRYID,TCE.FENTRYID AS FARCHIVEENTRYID FROM T_SAL_DELIVERYNOTICEENTRY T1
JOIN  {1} TN ON T1.FENTRYID = TN.FID
JOIN T_SAL_DELIVERYNOTICE TH ON T1.FID = TH.FID
JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID
JOIN T_BD_CUSTOMER TC ON TH.FSETTLEID = TC.FCUSTID 
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON TM.FMATERIALGROUP = TCE.FOBJECTID
JOIN T_CRE_CUSTARCHIVES TCC ON TCE.FID = TCC.FID AND TC.FMASTERID = TCC.FCUSTOMERID 
WHERE TCC.FOBJECTTYPE = 'BD_MATERIALGROUP' ", tempNewEntryIds, entryIds);
                        para = new List<SqlParam>();
                        para.Add(new SqlParam("@FID", KDDbType.udt_inttable, newEntryIds.ToArray()));
                        // This is the material-group counterpart for delivery notice lines.
                        DBUtils.Execute(ctx, sql, para);

                        #endregion
                    }

                    //在处理一遍物料档案和物料组档案的数据Begin
                    insert_sql = @"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
SELECT T1.{1},T3.FARCHIVEENTRYID FARCHIVEENTRYID,0,TF.{2},TF.{2},' ',' '  
FROM {3} T1
JOIN {4} TF ON T1.{1} = TF.{1}
JOIN {5} T3 ON T1.{1}=T3.FENTRYID";
                    // Unlike the generic insert, no cross join is used here. Each line pairs only
                    // with the archive entries that the mapping table assigned to it, with an old
                    // amount of 0 and a difference equal to the line amount.
                    sql = string.Format(insert_sql,
                                 tempReBuildCreditTable,
                                   entryPKField,
                                     amountField,
                                     baseUnitQtyTbl,
                                     amountTbl,
                                     tempNewEntryIds);

                    // No parameters are needed, because the mapping table already limits the rows
                    // to the new lines.
                    DBUtils.Execute(ctx, sql);

                    insert_sql = @"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FORIENT,FCURRENCYID,FBASEUNITQTY)
SELECT T1.{1},T3.FARCHIVEENTRYID,TF.{2},'+',@CurrId,T1.FBASEUNITQTY   
FROM {3} T1
JOIN {4} TF ON T1.{1} = TF.{1}
JOIN {5} T3 ON T1.{1}=T3.FENTRYID";
                    // This is the detail-table counterpart of the staged rows above, with the same
                    // '+' orientation and base currency.
                    sql = string.Format(insert_sql, creDetailTableName,
                                          entryPKField,
                                            amountField,
                                            baseUnitQtyTbl,
                                            amountTbl,
                                            tempNewEntryIds);

                    para = new List<SqlParam>();
                    para.Add(new SqlParam("@CurrId", KDDbType.Int64, baseCurrId));//本位币
                    // Only @CurrId is bound here. The mapping table supplies the line ids.
                    DBUtils.Execute(ctx, sql, para);

                    // The mapping table is dropped only after both inserts that read it have run.
                    DBUtils.DropSessionTemplateTable(ctx, tempNewEntryIds);

                    //在处理一遍物料档案和物料组档案的数据End

                }


                //单据体数据改变表和对应上层单据配置项都改变后要执行的操作
                //0.更新原交易单据执行金额(如果新单价执行金额为0)
                sql = string.Format(@"SELECT distinct T2.FCREDITSRCFORMID,T2.FCREDITTARGETFORMID,T1.{0} AS FENTRYID FROM {1} T1
JOIN {2} T2 ON T1.{0} = T2.FENTRYID
WHERE T1.FID = @BillId",
                                      entryPKField,
                                      baseUnitQtyTbl,//基本单位数量表名
                                     creDetailTableName);//核销跟踪表

                para = new List<SqlParam>();
                var para3 = new SqlParam("@BillId", KDDbType.Int64, billId);
                para.Add(para3);
                var dovs3 = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, para.ToArray());
                // The lookup returns one upstream form id together with entry ids, read as Id and
                // EntryIds. An empty Id means no detail row of this bill has an upstream form, and
                // the upstream block is skipped.
                var srcEntryIds = GetSrcFormEntryIds(dovs3);
                // lstSql collects statements so that each group runs as one batch. It is cleared
                // or handed on after each run so that statements do not repeat.
                var lstSql = new List<string>();
                //上层单据核销
                string srcFormId = srcEntryIds.Id;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormId))
                {
                    #region

                    // The upstream form needs its own settings row, which supplies its detail
                    // table, link field and price field.
                    var setSetting = settings.Where(p => Convert.ToString(p["FBillFormId"]) == srcFormId).FirstOrDefault();
                    // The ids are joined into a comma list and placed directly in the SQL text
                    // inside IN (...), not bound as a parameter.
                    var srcEntryIds2 = string.Join(",", srcEntryIds.EntryIds);
                    var srcCreDetailTableName =
                        Convert.ToString(setSetting["FCREDETAILTABLENAME"]);
                    //配置上层单据对应的收入分录ID字段
                    var srcEntryIdField2 = Convert.ToString(setSetting["FENTRYIDFIELD"]);
                    //和下层单据对应的价格字段
                    var srcPriceField2 = Convert.ToString(setSetting["FPRICEFIELD"]);

                    // This selects every track row that shares an upstream line with this bill's
                    // lines, so the upstream total also includes sibling documents. Upstream lines
                    // whose downstream lines were deleted are OR-ed in, so their totals are
                    // recomputed without the deleted rows.
                    var eSql = string.Format(@"{0} in (select {0} from t_cre_track where {1} in ({2}) and {0} <> 0) AND {1} <> 0 ",
                        srcEntryIdField2, srcEntryIdField, srcEntryIds2);
                    if (lstDelSrcEntryIds.Count() > 0)
                    {
                        var delEntryIds = string.Join(",", lstDelSrcEntryIds);
                        eSql = string.Format(@"( ({0}) OR ({1} in ({2}) ) )", eSql, srcEntryIdField2, delEntryIds);
                    }

                    //订单执行核销金额
                    sql = string.Format(@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
select t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FEXECCREDITAMOUNT,t2.FNEWEXECREDITAMOUNT,t1.FEXECCREDITAMOUNT-t2.FNEWEXECREDITAMOUNT as FDIFFAMOUNT,'FEXECCREDITAMOUNT','{1}' 
from {2}  t1
join (select {3}, sum(case when {4} = 0 then 0 else FBASEUNITQTY*{5} end) as FNEWEXECREDITAMOUNT from t_cre_track 
where {6} 
group by {3}) t2 on t1.fentryid = t2.{3}
where t1.fcredittargetformid='{7}' AND ABS(t1.FEXECCREDITAMOUNT-t2.FNEWEXECREDITAMOUNT)>0.1 ",
                        tempReBuildCreditTable,//临时表
                        srcFormId,//上层单据标识
                        srcCreDetailTableName,//上层核销跟踪表
                        srcEntryIdField2,//和下层单据的对应字段
                        srcEntryIdField,//本单对应上层单据的分录字段
                        srcPriceField2,//上层单据分录里面的价格字段
                        eSql, //语句
                        formId//下层单据标识
                        );
                    // The new executed amount is the sum of base quantity times the upstream
                    // price, counting zero where this form's link is zero. For example, an old
                    // amount of 500 and track rows of 2×100 and 1×100 give a new amount of 300 and
                    // a difference of 200. Changes of 0.1 or less are not staged.
                    lstSql.Add(sql);

                    //更新订单执行核销金额
                    sql = string.Format(@"UPDATE {0} SET (FEXECCREDITAMOUNT) = (SELECT {1}.FNEWAMOUNT 
    FROM {1} 
    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID 
        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FEXECCREDITAMOUNT') 
WHERE EXISTS (SELECT 1 FROM {1} 
    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID 
        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FEXECCREDITAMOUNT') ",
                        srcCreDetailTableName,
                        tempReBuildCreditTable,
                        srcFormId
                        );
                    // The EXISTS clause limits the update to pairs with a staged FEXECCREDITAMOUNT
                    // row for this upstream form. Without it, unmatched rows would be set to null
                    // by the empty subquery.
                    lstSql.Add(sql);


                    // Only sales orders carry MRP close and terminate status, so this step applies
                    // only when the upstream form is a sales order.
                    if (StringUtils.EqualsIgnoreCase(srcFormId, "SAL_SaleOrder"))
                    {
                        #region 上层订单分录已关闭或终止时，重算关闭核销金额，以释放对应的信控额度

                        //订单执行核销金额
                        sql = string.Format(@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
SELECT t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FCLOSECREDITAMOUNT,t2.FNEWCLOSECREDITAMOUNT,t1.FCLOSECREDITAMOUNT - t2.FNEWCLOSECREDITAMOUNT as FDIFFAMOUNT,'FCLOSECREDITAMOUNT','{1}' 
from T_SAL_ORDERENTRY_CRE  t1
join (SELECT a.FENTRYID,a.FARCHIVEENTRYID, sum(a.fbillcreditamount - a.fexeccreditamount) as FNEWCLOSECREDITAMOUNT from T_SAL_ORDERENTRY_CRE a
    join T_SAL_ORDERENTRY b on a.fentryid = b.fentryid 
    where b.fentryid in (select fsoentryid from t_cre_track where {2} in ({3}) and fsoentryid <> 0) AND (b.FMRPCLOSESTATUS ='B' OR b.FMRPTERMINATESTATUS ='B') 
    GROUP BY a.FENTRYID,a.FARCHIVEENTRYID ) t2 on t1.FENTRYID = t2.FENTRYID and t1.FARCHIVEENTRYID= t2.FARCHIVEENTRYID
where t1.FCREDITTARGETFORMID='{4}' AND ABS(t1.FCLOSECREDITAMOUNT-t2.FNEWCLOSECREDITAMOUNT)>0.1 ",
                            tempReBuildCreditTable,//临时表
                            srcFormId,//上层单据标识
                            srcEntryIdField,//和下层单据的对应字段
                            srcEntryIds2,
                            formId//下层单据标识
                            );
                        // For closed or terminated order lines, the new closed amount is billed
                        // minus executed. For example, billed 1000 and executed 300 give 700. The
                        // lines are found through the fixed fsoentryid track column, not through a
                        // configured field.
                        lstSql.Add(sql);
                        sql = string.Format(@"UPDATE {0} SET (FCLOSECREDITAMOUNT) = (SELECT {1}.FNEWAMOUNT 
    FROM {1} 
    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID 
        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FCLOSECREDITAMOUNT') 
WHERE EXISTS (SELECT 1 FROM {1} 
    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID 
        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FCLOSECREDITAMOUNT') ",
                          srcCreDetailTableName,
                          tempReBuildCreditTable,
                          srcFormId
                          );
                        // This copies back only the rows tagged FCLOSECREDITAMOUNT for the
                        // upstream form, and uses the same EXISTS guard as the executed-amount
                        // update.
                        lstSql.Add(sql);
                        #endregion
                    }

                    //更新订单源单核销金额(无论核销数据是否为0，这一步都必须执行，
                    //否则上层订单关闭时无法释放对应的核销金额)
                    //源单核销金额
                    sql = string.Format(@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
select t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FSRCCREDITAMOUNT,t2.FNEWSRCCREDITAMOUNT,0 as FDIFFAMOUNT,'FSRCCREDITAMOUNT','{1}' from {2}  t1
join (select {3},sum(FBASEUNITQTY*{4}) as FNEWSRCCREDITAMOUNT from t_cre_track 
where {3} in ({5}) and {6} <> 0
group by {3}) t2 on t1.fentryid = t2.{3}
where t1.FCREDITSRCFORMID='{7}' AND ABS(t1.FSRCCREDITAMOUNT-t2.FNEWSRCCREDITAMOUNT)>0.1 ",
                        tempReBuildCreditTable,//临时表
                        formId,//该单据标识
                        creDetailTableName,//该单据核销跟踪表
                        srcEntryIdField,//该单据上层单据对应字段
                        srcPriceField2,//上层单据的价格字段
                        srcEntryIds2,//收入分录ID
                        srcEntryIdField2,//上层单据和下层单据的对应字段
                        srcFormId//上层单据标识
                        );
                    // The difference is fixed at 0, so a source-amount change is stored but adds
                    // nothing to the usage log. The new value is the sum of base quantity times
                    // the upstream price, grouped by this form's line.
                    lstSql.Add(sql);

                    sql = string.Format(@"UPDATE {0} SET (FSRCCREDITAMOUNT) = (SELECT {1}.FNEWAMOUNT 
    FROM {1} 
    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID 
        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FSRCCREDITAMOUNT' ) 
WHERE EXISTS (SELECT 1 FROM {1} 
    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID 
        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FSRCCREDITAMOUNT' ) ",
                        creDetailTableName,
                        tempReBuildCreditTable,
                        formId);
                    // This updates this form's own detail table, not the upstream one, because the
                    // source amount lives on the downstream side.
                    lstSql.Add(sql);
                    // All upstream statements run together in batches of 100. They must run after
                    // every track row has been written, because they read totals from t_cre_track.
                    DBUtils.ExecuteBatch(ctx, lstSql, 100);
                    // The list is emptied after the batch so that the downstream loop starts with
                    // no upstream statements left.
                    lstSql.Clear();
                    #endregion
                }
                //变更时更新金额和明细
                int n2 = billEntryIds.Count();
                // Changed lines get their billed amount and base quantity rebuilt from every track
                // row that points at them. This runs after the upstream step and before the
                // deletions.
                if (n2 > 0)
                {
                    entryIds = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", n2.ToString());

                    //更新核销跟踪表数据
                    sql = string.Format(@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FBASEUNITQTY,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
select t1.fentryid,t1.FARCHIVEENTRYID,t2.FNEWBASEUNITQTY,t1.FBILLCREDITAMOUNT,t2.FNEWEBILLCREDITAMOUNT,t2.FNEWEBILLCREDITAMOUNT-t1.FBILLCREDITAMOUNT as fdiffamount,'FBILLCREDITAMOUNT',@FormId
 from {1} t1
join (
    select {2},sum(FBASEUNITQTY*{3}) as FNEWEBILLCREDITAMOUNT,sum(FBASEUNITQTY) as FNEWBASEUNITQTY
    from t_cre_track t1
    inner join {4}  t2 on  t1.{2} = t2.FID 
    group by {2}) t2 on t1.fentryid = t2.{2}
where abs(t2.FNEWEBILLCREDITAMOUNT-t1.FBILLCREDITAMOUNT) > 0.1",
                                                  tempReBuildCreditTable,
                                                  creDetailTableName,//核销跟踪表数据表名
                                                  srcEntryIdField,//核销跟踪表中本单分录对应的字段
                                                  priceField,//本单数量作为核销数量价格字段
                                                  entryIds);
                    para = new List<SqlParam>();
                    para.Add(new SqlParam("@FormId", KDDbType.String, formId));
                    para.Add(new SqlParam("@FID", KDDbType.udt_inttable, billEntryIds.ToArray()));
                    // For example, track rows of 2×100 and 3×100 for a line with an old billed
                    // amount of 450 stage a new amount of 500, a quantity of 5 and a difference of
                    // +50.
                    DBUtils.Execute(ctx, sql, para);
                    //更新核销跟踪表数据

                    sql = string.Format(@"UPDATE {0} SET (FBILLCREDITAMOUNT,FBASEUNITQTY) = (SELECT {1}.FNEWAMOUNT,{1}.FBASEUNITQTY 
    FROM {1} 
    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID 
        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FBILLCREDITAMOUNT') 
WHERE EXISTS (SELECT 1 FROM {1} 
    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID 
        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FBILLCREDITAMOUNT') ",
                                   creDetailTableName,
                                   tempReBuildCreditTable,
                                   formId);
                    // Both FBILLCREDITAMOUNT and FBASEUNITQTY are copied back from the staged row.
                    // Lines whose change was 0.1 or less keep their stored values.
                    DBUtils.Execute(ctx, sql);

                    //刷新关闭的进度
                    RebuildCloseBillEntry(ctx, formId, tempReBuildCreditTable, billEntryIds);
                }
                // For deleted lines the staged difference is closed plus executed minus billed.
                // For example, billed 1000, executed 300 and closed 0 give -700, which releases
                // the unexecuted part in the log.
                if (lstDelEntryIds.Count > 0)
                {
                    //删除操作，如果有被删除的单据分录Id，直接删除
                    var n3 = lstDelEntryIds.Count();
                    entryIds = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", n3.ToString());

                    //更新核销跟踪表数据
                    sql = string.Format(@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FBASEUNITQTY,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
                    select t1.fentryid,t1.FARCHIVEENTRYID,t1.FBASEUNITQTY,t1.FCLOSECREDITAMOUNT,t1.FBILLCREDITAMOUNT-t1.FEXECCREDITAMOUNT,
                    	t1.FCLOSECREDITAMOUNT+t1.FEXECCREDITAMOUNT-t1.FBILLCREDITAMOUNT as fdiffamount,'FCLOSECREDITAMOUNT',@FormId
                     from {1} t1 
                      inner join {2} td on t1.FENTRYID = td.FID ",
                                                       tempReBuildCreditTable,
                                                       creDetailTableName,//核销跟踪表数据表名
                                                       entryIds);
                    para = new List<SqlParam>();
                    para.Add(new SqlParam("@FormId", KDDbType.String, formId));
                    para.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstDelEntryIds.ToArray()));
                    // The detail rows are deleted next and no later statement here copies
                    // FCLOSECREDITAMOUNT back, so this staged row serves only the difference sum.
                    DBUtils.Execute(ctx, sql, para);


                    //直接删除核销跟踪表数据
                    entryIds = string.Format("(select /*+ cardinality(ss {0})*/FID from TABLE(fn_StrSplit(@FID, ',', 1)) ss where ss.FID = {1}.FEntryId)", n3.ToString(), creDetailTableName);
                    sql = string.Format(@"DELETE {0}
                    WHERE EXISTS {1}",
                                        creDetailTableName,
                                        entryIds);
                    para3 = new SqlParam("@FID", KDDbType.udt_inttable, lstDelEntryIds.ToArray());
                    // The single parameter is passed directly, not as a list. It binds the
                    // deleted-line ids to @FID.
                    DBUtils.Execute(ctx, sql, para3);

                }
                //下层单据核销
                var dovs2 = GetTargetFormEntryIds(dovs3);
                // Each downstream form is handled with its own settings row and its own statement
                // list.
                foreach (var item in dovs2)
                {
                    #region 
                    // Each downstream form uses its own settings row, detail table and link
                    // column. This bill's price field values the quantities that flow down.
                    var targetFormId = item.Id;
                    //配置下层单据信息
                    var setting2 = settings.Where(p => Convert.ToString(p["FBillFormId"]) == targetFormId).FirstOrDefault();
                    // The downstream entry ids are placed directly in the SQL text, like the
                    // upstream list.
                    var targetEntryIds2 = string.Join(",", item.EntryIds);
                    var targetCreDetailTableName =
                        Convert.ToString(setting2["FCREDETAILTABLENAME"]);
                    //配置下层单据对应的收入分录ID字段
                    var targetEntryIdField2 = Convert.ToString(setting2["FENTRYIDFIELD"]);

                    //更新下层单据上下层的核销记录
                    sql = string.Format(@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
select t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FSRCCREDITAMOUNT,t2.FNEWSRCCREDITAMOUNT,0 as FDIFFAMOUNT,'FSRCCREDITAMOUNT','{1}' from {2}  t1
join (select {3},sum(FBASEUNITQTY*{4}) as FNEWSRCCREDITAMOUNT from t_cre_track 
where {3} in (select {3} from t_cre_track where {5} in ({6}) and {3} <> 0) 
group by {3}) t2 on t1.fentryid = t2.{3}
where t1.FCREDITSRCFORMID='{7}' AND ABS(t1.FSRCCREDITAMOUNT-t2.FNEWSRCCREDITAMOUNT)>0.1 ",
                        tempReBuildCreditTable,
                        targetFormId,
                        targetCreDetailTableName,
                        targetEntryIdField2,
                        priceField,
                        srcEntryIdField,
                        targetEntryIds2,
                        formId
                        );
                    // The downstream lines' source amount is recomputed as the sum of base
                    // quantity times this form's price over the track rows linked to this bill.
                    // The difference is fixed at 0, so it does not enter the log.
                    lstSql.Add(sql);

                    //更新下层单据核销记录的上层核销金额
                    sql = string.Format(
                        @"/*dialect*/ 
MERGE INTO {0} LT USING (
	SELECT FENTRYID,FARCHIVEENTRYID,FNEWAMOUNT 
    FROM {1}
    WHERE FFORMID='{2}' AND FUPDATEFIELD='FSRCCREDITAMOUNT' 
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FSRCCREDITAMOUNT = TT.FNEWAMOUNT{3}",
                        targetCreDetailTableName,//下层单据核销记录表
                        tempReBuildCreditTable,//核销临时信息表
                        targetFormId,//下层单据标识
                        dbtype//存储过程里面要加';'
                        );

                    // The MERGE copies only the FSRCCREDITAMOUNT rows tagged with this downstream
                    // form, so rows staged for other forms are left alone.
                    lstSql.Add(sql);
                    //批量执行sql提示类似oracle异常，所以此处要多写一个方法，占时只识别到一个错误数据库
                    ExecuteSqlArray(ctx, ref lstSql);


                    //更新下层单据对应上层单据的核销金额
                    sql = string.Format(@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
select t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FSRCCREDITAMOUNT,t2.FNEWEXECCREDITAMOUNT,t1.FEXECCREDITAMOUNT-t2.FNEWEXECCREDITAMOUNT as FDIFFAMOUNT,'FEXECCREDITAMOUNT','{1}' from {2}  t1
join (select t.{3},targetcre.FARCHIVEENTRYID,sum(t.FBASEUNITQTY*t.{4}) as FNEWEXECCREDITAMOUNT from t_cre_track t
join {8} targetcre on t.{9} = targetcre.FENTRYID
where t.{3} in ({5}) AND {6} <> ' '
group by t.{3},targetcre.FARCHIVEENTRYID ) t2 on t1.fentryid = t2.{3} AND t1.FARCHIVEENTRYID = t2.FARCHIVEENTRYID
where t1.fcredittargetformid='{7}' AND ABS(t1.FEXECCREDITAMOUNT-t2.FNEWEXECCREDITAMOUNT)>0.1 ",
                        tempReBuildCreditTable,
                        formId,
                        creDetailTableName,
                        srcEntryIdField,
                        priceField,
                        targetEntryIds2,
                        isPush,
                        targetFormId,
                        targetCreDetailTableName,
                        targetEntryIdField2);
                    // This bill's executed amount is rebuilt per archive entry of the matching
                    // downstream detail row. Only track rows whose isPush column is not a single
                    // blank count.
                    lstSql.Add(sql);

                    // The target here is this bill's own detail table, and the MERGE copies the
                    // FEXECCREDITAMOUNT rows tagged with this form.
                    sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
	SELECT FENTRYID,FARCHIVEENTRYID,FNEWAMOUNT 
    FROM {1}
    WHERE FFORMID='{2}' AND FUPDATEFIELD='FEXECCREDITAMOUNT' 
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FEXECCREDITAMOUNT = TT.FNEWAMOUNT{3}",
                        creDetailTableName,//上层单据核销记录表
                        tempReBuildCreditTable,//核销临时信息表
                        formId,//上层单据标识
                        dbtype//存储过程里面要加';'
                        );
                    lstSql.Add(sql);
                    //批量执行sql提示类似oracle异常，所以此处要多写一个方法，占时只识别到一个错误数据库
                    ExecuteSqlArray(ctx, ref lstSql);
                    #endregion
                }
                //接单收货更新接单收货源单对应交易源单的核销金额
                //批量更新金额累计的字段
                n2 = billEntryIds.Count();
                // The line count is read again because the step depends only on whether the bill
                // still has lines.
                if (n2 > 0)
                {
                    entryIds = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", n2.ToString());
                    // The distinct isPush values over this bill's track rows name the forms whose
                    // link tables get the quantity update.
                    sql = string.Format(@"SELECT distinct {0} AS FTARGETFORMID
    FROM T_CRE_TRACK T1
    INNER JOIN {1}  T2 ON  T1.{2} = T2.FID", isPush, entryIds, srcEntryIdField);
                    para = new List<SqlParam>();
                    para.Add(new SqlParam("@FID", KDDbType.udt_inttable, billEntryIds.ToArray()));
                    var dovs4 = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, para.ToArray());
                    foreach (var dov in dovs4)
                    {
                        #region
                        string targetFormId = Convert.ToString(dov["FTARGETFORMID"]);
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(targetFormId))
                        {
                            // Track rows with a blank or null value name no target form and are
                            // skipped.
                            continue;
                        }
                        // The form id is upper-cased, so the case labels must be written in upper
                        // case.
                        switch (targetFormId.ToUpperInvariant())
                        {
                            // Delivery notice links are updated only when this bill is a sales
                            // order.
                            case "SAL_DELIVERYNOTICE":
                                if (!StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder"))
                                {
                                    // Inside a switch within foreach, continue moves to the next
                                    // target form, not out of the switch.
                                    continue;//只处理自销售订单的情况下，填充销售通知单的临时分量
                                }
                                // FSTABLENAME limits the update to links that come from sales
                                // order lines.
                                sql = string.Format(@"MERGE INTO T_SAL_DELIVERYNOTICEENTRY_LK LT USING (
    SELECT {0} AS FENTRYID, SUM(FBASEUNITQTY) AS FBASEUNITQTY
    FROM T_CRE_TRACK T1
    INNER JOIN {1}  T2 ON  T1.{0} = T2.FID 
    GROUP BY {0} ) TT ON LT.FSID = TT.FENTRYID AND FSTABLENAME = 'T_SAL_ORDERENTRY'
  WHEN MATCHED THEN UPDATE SET LT.FBASEUNITQTYOLD =TT.FBASEUNITQTY, FSTOCKBASEQTYOLD= TT.FBASEUNITQTY", srcEntryIdField, entryIds);
                                para = new List<SqlParam>();
                                para.Add(new SqlParam("@FID", KDDbType.udt_inttable, billEntryIds.ToArray()));
                                DBUtils.Execute(ctx, sql, para);
                                break;
                            // Outbound links are updated for a sales-order or delivery-notice
                            // source. Each source matches its own FSTABLENAME.
                            case "SAL_OUTSTOCK":
                                if (StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder"))
                                {
                                    sql = string.Format(@"MERGE INTO T_SAL_OUTSTOCKENTRY_LK LT USING (
    SELECT {0} AS FENTRYID, SUM(FBASEUNITQTY) AS FBASEUNITQTY
    FROM T_CRE_TRACK T1
    INNER JOIN {1}  T2 ON  T1.{0} = T2.FID 
    GROUP BY {0} ) TT ON LT.FSID = TT.FENTRYID AND FSTABLENAME = 'T_SAL_ORDERENTRY'
  WHEN MATCHED THEN UPDATE SET LT.FBASEUNITQTYOLD =TT.FBASEUNITQTY, FSALBASEQTYOLD= TT.FBASEUNITQTY", srcEntryIdField, entryIds);
                                    para = new List<SqlParam>();
                                    para.Add(new SqlParam("@FID", KDDbType.udt_inttable, billEntryIds.ToArray()));
                                    DBUtils.Execute(ctx, sql, para);
                                    // This break leaves the switch after the sales-order case, so
                                    // the delivery-notice branch is not tried.
                                    break;
                                }
                                else if (StringUtils.EqualsIgnoreCase(formId, "SAL_DELIVERYNOTICE"))
                                {
                                    // A delivery notice source updates the outbound links that
                                    // come from delivery notice lines.
                                    sql = string.Format(@"MERGE INTO T_SAL_OUTSTOCKENTRY_LK LT USING (
    SELECT {0} AS FENTRYID, SUM(FBASEUNITQTY) AS FBASEUNITQTY
    FROM T_CRE_TRACK T1
    INNER JOIN {1}  T2 ON  T1.{0} = T2.FID 
    GROUP BY {0} ) TT ON LT.FSID = TT.FENTRYID AND FSTABLENAME = 'T_SAL_DELIVERYNOTICEENTRY'
  WHEN MATCHED THEN UPDATE SET LT.FBASEUNITQTYOLD =TT.FBASEUNITQTY, FSALBASEQTYOLD= TT.FBASEUNITQTY", srcEntryIdField, entryIds);
                                    para = new List<SqlParam>();
                                    para.Add(new SqlParam("@FID", KDDbType.udt_inttable, billEntryIds.ToArray()));
                                    DBUtils.Execute(ctx, sql, para);
                                }
                                // Other target form ids match no case and get no link update.
                                break;
                        }
                        #endregion
                    }
                }

                //新增核销使用明细
                var timeService = ServiceHelper.GetService<ITimeService>();
                // The timestamp is read once, so every log row from this call carries the same
                // time.
                var sysDate = timeService.GetSystemDateTime(ctx);
                // Return documents give credit back, so the logged amount takes the opposite sign
                // of the summed differences.
                if (StringUtils.EqualsIgnoreCase(formId, "SAL_RETURNNOTICE") || StringUtils.EqualsIgnoreCase(formId, "SAL_RETURNSTOCK"))
                {
                    // All differences are summed per archive entry, giving one usage row per
                    // archive entry for this bill, typed CHANGE.
                    sql = @"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,{0},TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,
    '{1}','{2}',{3},-1*T1.FDIFFAMOUNT,{4}
FROM (SELECT FARCHIVEENTRYID,sum(FDIFFAMOUNT) AS FDIFFAMOUNT FROM  {5} GROUP BY FARCHIVEENTRYID ) T1
join T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID ";
                }
                else
                {
                    // The difference is logged with its own sign here, unlike the return branch.
                    sql = @"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,{0},TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,
    '{1}','{2}',{3},T1.FDIFFAMOUNT,{4}
FROM (SELECT FARCHIVEENTRYID,sum(FDIFFAMOUNT) AS FDIFFAMOUNT FROM  {5} GROUP BY FARCHIVEENTRYID ) T1
join T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID ";
                }
                // The time is server time from ITimeService, not local time, so log rows from
                // different clients sort consistently.
                sql = string.Format(sql, baseCurrId.ToString(), "CHANGE", formId, billId, DateTimeFormatUtils.ToKSQlFormat(sysDate), tempReBuildCreditTable);
                // Placeholder order: 0 currency, 1 type, 2 form id, 3 bill id, 4 formatted time, 5
                // temp table. The log row goes into lstSql after any statements still queued
                // there.
                lstSql.Add(sql);

                // The log is written last because it sums every difference put into the temp table
                // by the steps above.
                ExecuteSqlArray(ctx, ref lstSql);
                // The rebuild temp table is dropped only after the log has read it.
                DBUtils.DropSessionTemplateTable(ctx, tempReBuildCreditTable);
                #endregion
            }
        }
    }
}
