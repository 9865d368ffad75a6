/*
 * Validates bill dates against stock-organization and owner close dates, checks whether business
 * relations exist, looks up customer material mapping rows, sums real-time inventory quantities
 * and picks a default stock status, all as members of the CommonService partial class. Each
 * customer-mapping lookup first loads the "Sal_CustMatMappingView" form metadata to get the
 * physical table name of its FBillHead entity, then queries that table. Specific customers are
 * matched through t_BD_Customer master ids, and generic mappings carry customer id 0.
 * GetInventoryData builds its SELECT, WHERE and GROUP BY text in parallel builders.
 * GetDefStockStatus relies on BuildStockStatusTypeParams to turn comma lists into bound
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.SAL;
using IxbeNo.Core.SCM.Args;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Common.BusinessEntity.STK;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// SCM公共服务
    /// </summary>
    public partial class CommonService : ICommonService
    {
        #region ICommonService 成员

        /// <summary>
        /// 检查批量货主的库存启用日期和核算系统关账日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgID">库存组织ID</param>
        /// <param name="billNo">单据编码</param>
        /// <param name="dateTime">单据日期</param>
        /// <param name="onwerDic">货主组织ID集合</param>
        public OperateResultCollection CheckDateBatchOwner(Context ctx, long stockOrgID, string billNo, DateTime dateTime, List<KeyValuePair<long, string>> onwerDic)
        {
            // rs collects one failed OperateResult per problem found; an empty collection means
            // every date check passed.
            OperateResultCollection rs = new OperateResultCollection();
            string strResult = string.Empty;

            //时区处理.先转换为用户时区(即基础资料的UTC时间为当前操作用户的时间)              
            DateTime date = ctx.SystemTimeZone.ConvertTime(dateTime, ctx.CurrentUserTimeZone);
            // When the stock organization's close date equals KDTimeZone.MaxSystemDateTime, the
            // start-date branch runs instead of the close-date comparison.
            DateTime stkDate = Convert.ToDateTime(GetStkCloseDateByOrgId(ctx, stockOrgID));
            if (stkDate == KDTimeZone.MaxSystemDateTime)
            {
                //检查组织启用日期
                StartStockService service = new StartStockService();
                // A null start date produces the "not started" message; otherwise the bill date
                // may equal the start date but must not precede it.
                var result = service.GetUpdateStockDate(ctx, stockOrgID);
                if (result != null)
                {
                    if (date < Convert.ToDateTime(result))
                    {
                        strResult = string.Format(ResManager.LoadKDString("单据日期{0}必须大于等于库存组织的库存启用日期{1}", "004001030000493", SubSystemType.SCM), date.ToShortDateString(), Convert.ToDateTime(result).ToShortDateString());
                    }
                }
                else
                {
                    strResult = ResManager.LoadKDString("库存组织未启用", "004001030003907", SubSystemType.SCM);
                }
            }
            else if (date <= stkDate)
            {
                // The close date itself is rejected: a bill dated exactly on the last close date
                // fails here, whereas the owner check below accepts a date equal to the owner's
                // close date.
                strResult = string.Format(ResManager.LoadKDString("单据日期{0}必须大于库存组织的最后关账日期{1}", "004001030000496", SubSystemType.SCM), date.ToShortDateString(), stkDate.ToShortDateString());
            }

            // At most one header-level problem is reported, always at RowIndex 0 and before any
            // owner-row results.
            if (strResult != "")
            {
                rs.Add(new OperateResult()
                {
                    Message = strResult,
                    SuccessStatus = false,
                    RowIndex = 0
                });
            }

            // An empty owner list skips the accounting close checks entirely and returns only the
            // header result, if any.
            if (onwerDic.Count > 0)
            {
                //收集所有货主组织
                List<long> ownerIds = new List<long>();
                // ownerIds keeps first-seen order without repeats, so an owner used on several
                // rows is queried once; keys 5, 7, 5 give [5, 7].
                long ownerId = 0;
                foreach (KeyValuePair<long, string> onwer in onwerDic)
                {
                    ownerId = onwer.Key;

                    //去掉重复的货主组织
                    if (!ownerIds.Contains(ownerId))
                    {
                        ownerIds.Add(ownerId);
                    }
                }

                //获取所有货主组织的核算系统最后关账日期
                var ownerDates = GetMaxCloseDateByOrgId(ctx, ownerIds.ToArray(), "HS");

                // These working variables are overwritten on every loop pass, so their initial
                // values never reach a message.
                DateTime ownerDate = KDTimeZone.MaxSystemDateTime;
                KeyValuePair<long, string> onwerItem = new KeyValuePair<long, string>();
                int onwerCount = onwerDic.Count;
                string keyField = "";
                // The message is loaded once outside the loop; its placeholders are the bill date,
                // the 1-based row number and the owner's close date.
                string strMessage = ResManager.LoadKDString("单据日期{0}必须大于等于表体第 {1} 行货主组织在核算系统最后关账日期{2}", "004001030029620", SubSystemType.SCM);
                // Indexing by position keeps i aligned with the caller's entry rows: RowIndex
                // stores i (0-based) while the message shows i + 1.
                for (int i = 0; i < onwerCount; i++)
                {
                    onwerItem = onwerDic[i];
                    keyField = onwerItem.Value;

                    // Only entries tagged "BD_OwnerOrg" are compared; other owner types are
                    // skipped even though their ids were included in the query above.
                    if (keyField != "BD_OwnerOrg") continue;

                    ownerId = onwerItem.Key;
                    // If an owner has no pair in the result, FirstOrDefault yields a default
                    // KeyValuePair whose Value is DateTime.MinValue, so no bill date is earlier
                    // and no error is added.
                    ownerDate = ownerDates.FirstOrDefault(p => p.Key == ownerId).Value;
                    // Only a strictly earlier bill date fails; a date equal to the owner's close
                    // date passes.
                    if (date < ownerDate)
                    {
                        strResult = string.Format(strMessage, date.ToShortDateString(), (i + 1).ToString(), ownerDate.ToShortDateString());
                        rs.Add(new OperateResult()
                        {
                            Message = strResult,
                            SuccessStatus = false,
                            RowIndex = i
                        });
                    }

                }
            }
            return rs;
        }

        /// <summary>
        /// 业务关系是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="brtypeid"></param>
        /// <param name="relationid"></param>
        /// <returns></returns>
        public bool GetBizRelation(Context ctx, long brtypeid, long relationid)
        {
            // result starts true and becomes false only when the probe query returns 0, which this
            // code treats as no matching row.
            bool result = true;
            // relationid -1 acts as a wildcard: any entry of the given business relation type
            // counts, whatever its related organization.
            if (relationid == -1)
            {
                string sql = string.Format(
                        @"SELECT TOP 1 1 FROM T_ORG_BIZRELATION A INNER JOIN T_ORG_BIZRELATIONENTRY B ON A.FBIZRELATIONID=B.FBIZRELATIONID
                                        WHERE  A.FBRTYPEID=@BRTYPEID ");
                List<SqlParam> pars = new List<SqlParam>
                        {   new SqlParam("@BRTYPEID",KDDbType.Int64,brtypeid)};

                // "SELECT TOP 1 1" yields 1 when at least one joined header/entry row matches, so
                // the value is only compared against 0.
                int str = DBUtils.ExecuteScalar<int>(ctx, sql, 0, pars.ToArray());
                if (str == 0)
                {
                    result = false;
                }
            }
            else
            {
                // Same probe, narrowed to entries whose related organization equals relationid.
                string sql = string.Format(
                        @"SELECT TOP 1 1 FROM T_ORG_BIZRELATION A INNER JOIN T_ORG_BIZRELATIONENTRY B ON A.FBIZRELATIONID=B.FBIZRELATIONID
                                        WHERE  A.FBRTYPEID=@BRTYPEID AND B.FRELATIONORGID=@RELATIONID");
                List<SqlParam> pars = new List<SqlParam>
                        {   new SqlParam("@BRTYPEID",KDDbType.Int64,brtypeid),
                            new SqlParam("@RELATIONID",KDDbType.Int64,relationid)
                        };

                int str = DBUtils.ExecuteScalar<int>(ctx, sql, 0, pars.ToArray());
                if (str == 0)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取客户物料(客户物料码)的信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="args">客户物料查询参数</param>
        /// <returns></returns>
        public CustomerMaterialResult GetCustomMaterialInfo(Context ctx, CustomerMaterialMappingArgs args)
        {
            // The table name comes from the mapping view's metadata rather than a fixed name, so
            // the SQL follows whatever table the FBillHead entity maps to.
            IMetaDataService galdeRo = ServiceHelper.GetService<IMetaDataService>();
            var datamodel = (FormMetadata)(object)galdeRo.Load(ctx, "Sal_CustMatMappingView", true);
            string tableName = datamodel.BusinessInfo.GetEntity("FBillHead").TableName;
            CustomerMaterialResult result = null;

            //SQL
            string strSql = string.Format(@" SELECT MM.FMaterialId,V.FAuxpropId FROM {0} V 
                                             INNER JOIN T_BD_Material M on M.FMaterialid=V.FMATERIALID
                                             INNER JOIN T_BD_Material MM on MM.FMasterid=M.FMasterid
                                             WHERE V.FID=@CustMatId AND V.FEFFECTIVE = '1' ", tableName);
            // The join through FMasterid maps the view's material to every material row that
            // shares its master, one per use organization; NeedOrgCtrl narrows this to the row
            // used by MainOrgId.
            if (args.NeedOrgCtrl)
            {
                strSql += " AND MM.FUSEORGID=@SaleOrgId ";
            }
            // @SaleOrgId is bound even when NeedOrgCtrl is false and the SQL text does not
            // reference it.
            List<SqlParam> listPara = new List<SqlParam>()
            {
                new SqlParam("@CustMatId",KDDbType.AnsiString, args.CustMatId),
                new SqlParam("@SaleOrgId",KDDbType.Int64, args.MainOrgId)
            };

            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, listPara))
            {
                // Each row replaces result, so when several rows match (for example without org
                // control), the last one read is returned; no rows returns null.
                while (dataReader.Read())
                {
                    result = new CustomerMaterialResult();
                    result.FMaterialId = Convert.ToInt64(dataReader["FMaterialId"]);
                    result.FAuxpropId = Convert.ToInt64(dataReader["FAuxpropId"]);                    
                }
                dataReader.Close();
            }

            return result;
        }

        /// <summary>
        /// 销售业务获取物料客户码、客户料号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialId">物料物料内码ID</param>
        /// <param name="customerId">客户内码ID</param>
        /// <param name="saleOrgId">销售组织内码ID</param>
        /// <returns>客户物料集合</returns>
        public List<CustomerMaterialResult> GetRelativeCodeByMaterial(Context ctx, long materialId, long customerId, long saleOrgId)
        {
            string strSql = "";
            IMetaDataService galdeRo = ServiceHelper.GetService<IMetaDataService>();
            var datamodel = (FormMetadata)(object)galdeRo.Load(ctx, "Sal_CustMatMappingView", true);
            string strTableName = datamodel.BusinessInfo.GetEntity("FBillHead").TableName;

            // The first half returns mappings whose customer master id belongs to customerId's
            // customer row. The second half adds generic mappings with FCustomerId 0, which apply
            // to any customer. UNION ALL keeps both, so callers can get specific and generic rows
            // together.
            strSql = string.Format(@"SELECT V.FID, V.FNUMBER,V.FCUSTOMERID,V.FMATERIALID,V.FAuxpropId ,V.FDEFCARRY FROM {0} V
                                INNER JOIN t_BD_Customer C1 ON V.FCustomerId=C1.FMasterId
                                WHERE V.FMATERIALID=@MaterialId  AND C1.FCustId=@CustomerId AND V.FEFFECTIVE='1'
                                Union All 
                                SELECT V.FID, V.FNUMBER,V.FCUSTOMERID,V.FMATERIALID,V.FAuxpropId ,V.FDEFCARRY FROM {0} V
                                WHERE V.FMATERIALID=@MaterialId AND V.FCustomerId=0 AND V.FEFFECTIVE='1'
                                    ", strTableName);

            List<SqlParam> sqlParams = new List<SqlParam>()
            {
                new SqlParam("@CustomerId",KDDbType.Int64,customerId),
                new SqlParam("@MaterialId", KDDbType.Int64, materialId)};

            CustomerMaterialResult item = null;
            List<CustomerMaterialResult> dataResultList = new List<CustomerMaterialResult>();

            using (IDataReader objReader = DBUtils.ExecuteReader(ctx, strSql, sqlParams))
            {
                while (objReader.Read())
                {
                    item = new CustomerMaterialResult();
                    item.Fid = Convert.ToString(objReader["FID"]);
                    item.FNumber = Convert.ToString(objReader["FNUMBER"]);
                    // FCustId receives the mapping's stored customer value, which is the customer
                    // master id for specific rows and 0 for generic rows, so callers can tell the
                    // two apart.
                    item.FCustId = Convert.ToInt64(objReader["FCUSTOMERID"]);
                    item.FAuxpropId = Convert.ToInt64(objReader["FAuxpropId"]);
                    // FDEFCARRY is read as a small integer and any nonzero value becomes true.
                    item.FDefCarry = Convert.ToBoolean(Convert.ToInt16(objReader["FDEFCARRY"]));
                    dataResultList.Add(item);
                }
                objReader.Close();
            }
            return dataResultList;
        }

        /// <summary>
        /// 销售业务获取物料客户码、客户料号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialId">物料物料内码ID</param>
        /// <param name="customerId">客户内码ID(集合)</param>
        /// <param name="saleOrgId">销售组织内码ID</param>
        /// <returns>客户物料集合</returns>
        public List<CustomerMaterialResult> GetRelativeCodeByMaterial(Context ctx, long materialId, List<long> customerId, long saleOrgId)
        {
            string strSql = "";
            IMetaDataService galdeRo = ServiceHelper.GetService<IMetaDataService>();
            var datamodel = (FormMetadata)(object)galdeRo.Load(ctx, "Sal_CustMatMappingView", true);
            string strTableName = datamodel.BusinessInfo.GetEntity("FBillHead").TableName;

            // fn_StrSplit unpacks the @FID table parameter into rows of FID. The cardinality hint
            // receives the distinct count, matching what is bound below; customer ids [3, 3, 8]
            // bind [3, 8] with hint 2.
            strSql = string.Format(@"SELECT V.FID, V.FNUMBER, V.FCUSTOMERID, V.FMATERIALID, V.FAuxpropId, V.FDefCarry FROM {1} V
                                INNER JOIN t_BD_Customer C1 ON V.FCustomerId=C1.FMasterId                                
                                INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b) TD on C1.FCustId=TD.FID 
                                WHERE V.FMATERIALID=@MaterialId AND V.FEFFECTIVE = '1' 
                                Union All 
                                SELECT V.FID, V.FNUMBER, V.FCUSTOMERID, V.FMATERIALID, V.FAuxpropId, V.FDefCarry FROM {1} V
                                WHERE V.FMATERIALID=@MaterialId AND V.FCustomerId=0 AND V.FEFFECTIVE = '1'", customerId.Distinct().Count(), strTableName);

            // Distinct is applied here as well, so the bound array and the hint count in the SQL
            // describe the same set.
            List<SqlParam> sqlParams = new List<SqlParam>()
            {
                new SqlParam("@FID",KDDbType.udt_inttable,customerId.Distinct().ToArray()),
                new SqlParam("@MaterialId", KDDbType.Int64, materialId)
            };

            CustomerMaterialResult item = null;
            List<CustomerMaterialResult> dataResultList = new List<CustomerMaterialResult>();
            using (IDataReader objReader = DBUtils.ExecuteReader(ctx, strSql, sqlParams))
            {
                while (objReader.Read())
                {
                    item = new CustomerMaterialResult();
                    item.Fid = Convert.ToString(objReader["FID"]);
                    item.FNumber = Convert.ToString(objReader["FNUMBER"]);
                    item.FCustId = Convert.ToInt64(objReader["FCUSTOMERID"]);
                    item.FAuxpropId = Convert.ToInt64(objReader["FAuxpropId"]);
                    // Unlike the single-customer overload, FDefCarry is true only when the column
                    // comes back as the string "1"; a non-string value makes the as-cast yield
                    // null and therefore false.
                    item.FDefCarry = (objReader["FDefCarry"] as string) == "1";
                    dataResultList.Add(item);
                }
                objReader.Close();
            }
            return dataResultList;
        }

        /// <summary>
        /// 根据物料和客户获取对应的客户物料视图FID集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="seqMaterialPair">序号、物料集合对</param>
        /// <param name="customerId">客户</param>
        /// <param name="orgId">组织</param>
        /// <returns>返回序号和对应客户物料对象</returns>
        public Dictionary<int, CustomerMaterialResult> GetRelativeCodeByCust(Context ctx, List<KeyValuePair<int, long>> seqMaterialPair, long customerId, long orgId)
        {
            // Every requested sequence gets a key with a null value up front, so the returned
            // dictionary has an entry for each sequence even when no mapping exists.
            Dictionary<int, CustomerMaterialResult> retDic = new Dictionary<int, CustomerMaterialResult>();
            // The session temp table is created, filled, queried and dropped within this scope.
            using (SessionScope scope = new SessionScope())
            {
                //sql定义
                string strSql = " ( FSEQ INT NOT NULL DEFAULT(0), FMATERIALID INT NOT NULL DEFAULT(0))";
                //创建临时表
                string strTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_GETRELATCODEBYCUST", strSql);
                //创建DataTable作为临时表数据
                DataTable dt = new DataTable(strTableName);
                // The DataTable is named after the generated temp table and its columns match that
                // table's definition; BulkInserts receives only the DataTable, so these names are
                // what tie the rows to the temp table.
                dt.Columns.Add(new DataColumn
                {
                    ColumnName = "FSEQ",
                    DataType = typeof(Int64),
                    AllowDBNull = false,//不允许null
                    DefaultValue = 0
                });
                dt.Columns.Add(new DataColumn
                {
                    ColumnName = "FMATERIALID",
                    DataType = typeof(Int64),
                    AllowDBNull = false,//不允许null
                    DefaultValue = 0
                });
                // Duplicate sequence keys keep a single dictionary entry but still add one temp
                // row each, which can produce repeated result rows for that sequence.
                foreach (var seqMaterial in seqMaterialPair)
                {
                    //结果集中添加一行
                    retDic[seqMaterial.Key] = null;
                    //数据集添加一行
                    DataRow row = dt.NewRow();
                    row["FSEQ"] = seqMaterial.Key;
                    row["FMATERIALID"] = seqMaterial.Value;
                    dt.Rows.Add(row);
                }
                //批量插入
                DBUtils.BulkInserts(ctx, dt);

                //根据对象名称加载元数据
                var galdeRo = ServiceHelper.GetService<IMetaDataService>();
                var datamodel = (FormMetadata)(object)galdeRo.Load(ctx, "Sal_CustMatMappingView", true);
                string tableName = datamodel.BusinessInfo.GetEntity("FBillHead").TableName;
                // Same two-part union as the material lookups, but joined to the temp rows on
                // material, so each result row carries the caller's sequence. The cardinality hint
                // receives the number of rows inserted.
                strSql = string.Format(@" SELECT /*+ cardinality(T0 {0})*/ T0.FSEQ,V.FID,V.FAuxpropId,V.FCustomerId FROM {2} V      
                                            INNER JOIN {1} T0 ON T0.FMATERIALID = V.FMATERIALID
                                            INNER JOIN t_BD_Customer C1 ON V.FCustomerId=C1.FMasterId  
                                            WHERE C1.FCustId = @FCUSTOMERID AND V.FEFFECTIVE = '1' 
                                     Union All 
                                        SELECT /*+ cardinality(T0 {0})*/ T0.FSEQ,V.FID,V.FAuxpropId,V.FCustomerId FROM {2} V                                           
                                            INNER JOIN {1} T0 ON T0.FMATERIALID = V.FMATERIALID                                            
                                            WHERE  V.FCustomerId=0 AND V.FEFFECTIVE = '1' ", dt.Rows.Count, strTableName, tableName);

                List<SqlParam> listPara = new List<SqlParam>()
                {
                    new SqlParam("@FCUSTOMERID",KDDbType.Int64,customerId)
                };
                using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, listPara))
                {
                    while (dataReader.Read())
                    {
                        CustomerMaterialResult result = new CustomerMaterialResult();
                        result.Fid = Convert.ToString(dataReader["FID"]);
                        result.FAuxpropId = Convert.ToInt64(dataReader["FAuxpropId"]);

                        //修改结果集上的数据
                        var seq = Convert.ToInt32(dataReader["FSeq"]);
                        // The first row read for a sequence wins and later ones are ignored.
                        // Without ORDER BY, UNION ALL does not fix whether a customer-specific or
                        // a generic mapping arrives first.
                        if (retDic[seq] == null)
                        {
                            retDic[seq] = result;
                        }
                    }
                }
                //作废临时表
                DBUtils.DropSessionTemplateTable(ctx, strTableName);
                // The temp table has already been dropped at this point; the return leaves the
                // SessionScope through its using block.
                return retDic;
            }
        }

        /// <summary>
        /// 根据物料集合,客户集合批量获取客户料号
        /// </summary>
        /// <param name="ctx">上下文</param>      
        /// <param name="listMatIds">物料内码集合</param>     
        /// <param name="listCustIds">客户内码集合</param>
        /// <param name="saleOrgId">销售组织内码ID</param>
        /// <returns>客户物料集合</returns>
        public List<CustomerMaterialResult> GetRelativeCodeByBatchMaterialAndCust(Context ctx, List<long> listMatIds, List<long> listCustIds, long saleOrgId)
        {
            IMetaDataService galdeRo = ServiceHelper.GetService<IMetaDataService>();
            var datamodel = (FormMetadata)(object)galdeRo.Load(ctx, "Sal_CustMatMappingView", true);
            string strTableName = datamodel.BusinessInfo.GetEntity("FBillHead").TableName;

            // Every effective mapping for the given materials and customers is returned.
            string strSql = string.Format(@"SELECT V.FID, V.FNUMBER,V.FCUSTOMERID,V.FMATERIALID,V.FAuxpropId FROM {3} V
                                        INNER JOIN t_BD_Customer C1 ON V.FCustomerId=C1.FMasterId                                       
                                        WHERE FMATERIALID IN ({1}) AND C1.FCustId IN({2}) AND V.FEFFECTIVE = '1' ", saleOrgId, string.Join<long>(",", listMatIds), string.Join<long>(",", listCustIds), strTableName);

            // The material and customer id lists are written into the SQL text as comma-joined
            // numbers ([1, 2] becomes "1,2"), so the query below runs without parameters.
            CustomerMaterialResult item = null;
            List<CustomerMaterialResult> dataResultList = new List<CustomerMaterialResult>();

            using (IDataReader objReader = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (objReader.Read())
                {
                    // Only customer-matched mappings are returned here, with no FCustomerId 0
                    // rows. FMaterialId and FCustId (the customer master id) are filled so callers
                    // can pair each row with its material and customer.
                    item = new CustomerMaterialResult();
                    item.Fid = Convert.ToString(objReader["FID"]);
                    item.FCustId = Convert.ToInt64(objReader["FCUSTOMERID"]);
                    item.FMaterialId = Convert.ToInt64(objReader["FMATERIALID"]);
                    item.FNumber = Convert.ToString(objReader["FNUMBER"]);
                    item.FAuxpropId = Convert.ToInt64(objReader["FAuxpropId"]);
                    dataResultList.Add(item);
                }
                objReader.Close();
            }
            return dataResultList;
        }

        /// <summary>
        /// 运输:运输车辆紧急调度单;生产:产品类型变更
        /// 运输:当前库存组织下实时库存
        /// 一、接口功能：根据传入的组织、库存条件等参数获取实时库存
        /// 1、传入必要的库存组织，物料编码，库存状态，保管者类型，货主类型，批号，同一批次多个入库单日期不同情况下，程序会根据批次的设置取入库单中最早或最晚的生产日期或失效日期，保管者，货主类型，仓库，库存状态，仓位信息以及辅助属性（BOM含）信息查询库存
        /// 2、对于没有仓库业务的物料，sql对仓库解除控制
        /// 二、调用示例
        /// 见公共方法-事务级-获取实时库存-提供示例函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntity">库存条件实体</param>
        /// <returns>返回库存数据实体：基本单位数量，基本单位第二数量，库存数量</returns>
        public STK_Inventory GetInventoryData(Context ctx, STK_Inventory dataEntity)
        {
            // The query is assembled from a column builder, a WHERE builder, a GROUP BY builder
            // and a parameter list. Each filter appends to all of them, so every filtered column
            // is also selected and grouped, and the sums come out per distinct combination.
            StringBuilder strSql = new StringBuilder();
            StringBuilder tmpCols = new StringBuilder("SELECT ");
            StringBuilder tmpWheres = new StringBuilder(" WHERE ");
            StringBuilder tmpGpBys = new StringBuilder(" GROUP BY ");
            List<SqlParam> parameters = new List<SqlParam>();

            // Every AddInvQueryField call receives the same four builders. The lot and date blocks
            // below append to them by hand in the same pattern.
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FStockOrgId", dataEntity.StockOrgId.ToString(), false);
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FMaterialId", dataEntity.MaterialId.ToString(), true);

            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FKeeperId", dataEntity.KeeperId.ToString(), true);
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.String, "FKeeperTypeId", dataEntity.KeeperTypeId, true);
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.String, "FOwnerTypeId", dataEntity.OwnerTypeId, true);
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FOwnerId", dataEntity.OwnerId.ToString(), true);

            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FStockId", dataEntity.StockId.ToString(), true);
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FStockLocId", dataEntity.StockLocId.ToString(), true);
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FAuxPropId", dataEntity.AuxPropId.ToString(), true);
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FBOMId", dataEntity.BOMID.ToString(), true);

            //Oracle下空串等同于NULL，批号为空时以空串比较
            string textNULL = ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";
            // The lot is grouped by the inventory row's lot id but filtered on the lot master's
            // number, so the caller's lot text is compared with the lot's number; a row without a
            // lot master compares as textNULL through ISNULL.
            tmpCols.AppendFormat(",t1.{0}", "FLot");
            tmpWheres.AppendFormat(" AND ISNULL(TL.FNUMBER, '{0}' ) = @LotText", textNULL);
            // A null or whitespace LotText is replaced by textNULL, so it matches only stock
            // without a lot number instead of removing the lot filter.
            parameters.Add(new SqlParam("@LotText", KDDbType.String, (dataEntity.LotText == null) || string.IsNullOrWhiteSpace(dataEntity.LotText) ? textNULL : dataEntity.LotText));
            tmpGpBys.AppendFormat(",t1.{0}", "FLot");
            //空串和不指定批号的语义不同

            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.String, "FMtoNo", dataEntity.MTONo, true);
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.String, "FProjectNo", dataEntity.ProjectNo, true);
            //启用了保质期控制且生产或失效日期按批次主数据管理(FISKFPERIOD、FISEXPPARTOFLOT 都为1)的，按照批次主数据生产日期/失效日期来取
            //判空
            if (DateTime.Compare(DateTime.Parse("1900/01/01"), dataEntity.ProduceDate) != 0)
            {
                // When the material's stock settings have FISKFPERIOD and FISEXPPARTOFLOT both
                // '1', the lot master's produce date is used; otherwise the inventory row's own
                // date is used. The same CASE text appears in the select, the filter and the
                // grouping so that all three agree.
                tmpCols.Append(",CASE WHEN tms.FISKFPERIOD = '1' AND tms.FISEXPPARTOFLOT = '1' THEN tl.FPRODUCEDATE ELSE t1.FPRODUCEDATE END AS FPRODUCEDATE");
                tmpWheres.Append(" AND ((CASE WHEN tms.FISKFPERIOD = '1' AND tms.FISEXPPARTOFLOT = '1' THEN tl.FPRODUCEDATE ELSE t1.FPRODUCEDATE END) = @ProduceDate) ");
                parameters.Add(new SqlParam("@ProduceDate", KDDbType.DateTime, dataEntity.ProduceDate));
                tmpGpBys.Append(",CASE WHEN tms.FISKFPERIOD = '1' AND tms.FISEXPPARTOFLOT = '1' THEN tl.FPRODUCEDATE ELSE t1.FPRODUCEDATE END");
            }

            // Same handling for the expiry date: a value equal to 1900/01/01 adds no filter, no
            // column and no grouping.
            if (DateTime.Compare(DateTime.Parse("1900/01/01"), dataEntity.ExpiryDate) != 0)
            {
                tmpCols.Append(",CASE WHEN tms.FISKFPERIOD = '1' AND tms.FISEXPPARTOFLOT = '1' THEN tl.FEXPIRYDATE ELSE t1.FEXPIRYDATE END AS FEXPIRYDATE");
                tmpWheres.Append(" AND ((CASE WHEN tms.FISKFPERIOD = '1' AND tms.FISEXPPARTOFLOT = '1' THEN tl.FEXPIRYDATE ELSE t1.FEXPIRYDATE END) = @ExpiryDate) ");
                parameters.Add(new SqlParam("@ExpiryDate", KDDbType.DateTime, dataEntity.ExpiryDate));
                tmpGpBys.Append(",CASE WHEN tms.FISKFPERIOD = '1' AND tms.FISEXPPARTOFLOT = '1' THEN tl.FEXPIRYDATE ELSE t1.FEXPIRYDATE END");
            }
            AddInvQueryField(ctx, tmpCols, tmpWheres, tmpGpBys, parameters, KDDbType.Int64, "FStockStatusId", dataEntity.StockStatusId.ToString(), true);

            //没有条件直接返回
            if (tmpCols.Length <= 7)
            {
                return dataEntity;
            }

            // The two sums come after the grouped key columns and are read back below by their
            // aliases FBASEQTY and FSECQTY.
            tmpCols.Append(",");
            tmpCols.AppendFormat(" SUM(t1.{0}) AS FBASEQTY ", "FBaseQty").AppendLine();
            tmpCols.Append(",");
            tmpCols.AppendFormat(" SUM(t1.{0}) AS FSECQTY ", "FSecQty").AppendLine();

            strSql.AppendLine(tmpCols.ToString());
            strSql.AppendLine("  FROM T_STK_INVENTORY t1 ");
            // The material table, aliased tm, is joined to t1 through GetItemJoinSql; tms then
            // adds the material's stock settings used by the date CASE expressions.
            strSql.AppendLine(GetItemJoinSql(ctx, "t1", "T_BD_MATERIAL", "tm", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID", "INNER"));
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK tms ON tm.FMATERIALID = tms.FMATERIALID ");
            // LEFT JOIN keeps inventory rows that have no matching lot master; their TL columns
            // are null, which the ISNULL in the lot filter and the CASE date fallbacks account
            // for.
            strSql.AppendLine("  LEFT JOIN T_BD_LOTMASTER  TL ON TL.FUSEORGID = t1.FSTOCKORGID AND TL.FMASTERID = t1.FLOT AND TL.FBIZTYPE =1");
            strSql.AppendLine(tmpWheres.ToString());
            strSql.AppendLine(tmpGpBys.ToString());
            DataTable _dt = DBUtils.ExecuteDataSet(ctx, strSql.ToString(), parameters).Tables[0];

            if (_dt != null && _dt.Rows.Count > 0)
            {
                var convertService = ServiceHelper.GetService<IConvertService>();
                // Each row overwrites the quantities, so with several groups the last row's totals
                // are returned. Qty is derived from BaseQty, converted into StockUnitId for the
                // material by the convert service.
                foreach (DataRow _rowInfo in _dt.Rows)
                {
                    dataEntity.BaseQty = Convert.ToDecimal(_rowInfo["FBASEQTY"]);
                    dataEntity.SecQty = Convert.ToDecimal(_rowInfo["FSECQTY"]);
                    dataEntity.Qty = convertService.GetDestUnitQtyByBaseQty(ctx, dataEntity.MaterialId, dataEntity.StockUnitId, dataEntity.BaseQty);
                }
            }
            // dataEntity is modified in place and returned; its quantities stay unchanged when the
            // query returns no rows.
            return dataEntity;
        }

        /// <summary>
        /// 获取状态类型对应的默认库存状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="statusfiltertype">状态类型</param>
        /// <param name="statustype">按什么方式获取默认状态</param>
        /// <param name="statusid">库存状态</param>
        /// <returns>返回库存状态内码</returns>
        public long GetDefStockStatus(Context ctx, string statusfiltertype, string statustype, long statusid)
        {
            // -1 is returned when the query yields no row at all.
            long item = -1;
            List<SqlParam> statusParams = new List<SqlParam>();
            string filterTypeNames = BuildStockStatusTypeParams(statusfiltertype, "StatusFilterType", statusParams);
            string statusTypeNames = BuildStockStatusTypeParams(statustype, "StatusType", statusParams);
            // The first branch returns statusid itself in FDEFSTOCKSTATUS, with order 0, when that
            // status exists and its type is among the filter types. The second returns one status
            // whose type is in both lists, in FSTOCKSTATUSID, with order 1. ORDER BY FORDER puts
            // the caller's status ahead of the fallback.
            string sql = string.Format(@"SELECT ISNULL(FSTOCKSTATUSID,-1) AS FDEFSTOCKSTATUS,-1 AS FSTOCKSTATUSID , 0 AS FORDER
FROM T_BD_STOCKSTATUS WHERE FSTOCKSTATUSID={0} AND FTYPE IN ({1})
UNION
SELECT TOP 1 -1,isnull(FSTOCKSTATUSID,-1) ,1 AS FORDER FROM T_BD_STOCKSTATUS
WHERE FTYPE IN ({1})
AND FTYPE IN ({2})
ORDER BY FORDER", statusid, filterTypeNames, statusTypeNames);
            // Both type lists bind into statusParams; their different prefixes keep the parameter
            // names unique.
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, statusParams))
            {
                if (dataReader.Read())
                {
                    // A "-1" in the first column marks the fallback row, so its id is read from
                    // the second column instead. If statusid 10 passes the type filter, 10 is
                    // returned; otherwise the fallback status id is returned.
                    if (dataReader["FDefStockStatus"].ToString() != "-1")
                    {
                        item = Convert.ToInt64(dataReader["FDefStockStatus"].ToString());
                    }
                    else
                    {
                        item = Convert.ToInt64(dataReader["FStockStatusID"].ToString());
                    }
                }
                dataReader.Close();
            }
            return item;
        }

        private static string BuildStockStatusTypeParams(string values, string prefix, List<SqlParam> parameters)
        {
            List<string> names = new List<string>();
            if (string.IsNullOrEmpty(values))
            {
                return string.Empty;
            }
            foreach (string part in values.Split(','))
            {
                string value = part.Trim();
                // Surrounding single quotes are removed only when an item both starts and ends
                // with one and has at least two characters; other items are bound as trimmed.
                if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                {
                    value = value.Substring(1, value.Length - 2);
                }
                // names.Count is the running index within this call, so numbering restarts at 0 on
                // each call and only the prefix keeps names from different calls apart.
                string name = "@" + prefix + names.Count;
                names.Add(name);
                parameters.Add(new SqlParam(name, KDDbType.String, value));
            }
            return string.Join(",", names);
        }
        #endregion
    }
}
