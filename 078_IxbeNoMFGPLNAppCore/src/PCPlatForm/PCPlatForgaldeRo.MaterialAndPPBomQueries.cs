/*
 * Gathers data for the PLN_PCPLATFORM planning platform form. GetMtrlDatas selects materials by
 * optional material and planner filters, expands their BOMs forward and returns the component
 * material IDs. The PPBOM, feeding-summary and shortage getters all follow one path: a query
 * helper supplies rows, the form metadata supplies the entry type, FromDataSource maps rows into
 * entries and LoadReferenceObject fills referenced data before the list goes into an
 * OperationResult. The remaining methods read status columns of production order or subcontract
 * request entries by entry ID, or turn order rows into reserve-link source rows for an MRP
 * supply-tree service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
    public partial class PCPlatForgaldeRo : IPCPlatForgaldeRo
    {
        /// <summary>
        /// Builds one SQL statement with optional joins, collects the matched materials, expands
        /// their BOMs to the last level and returns level-0 IDs that came from the query plus every
        /// ID found below level 0.
        /// </summary>
        public List<long> GetMtrlDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            //先查询出物料
            var result = new List<long>();
            StringBuilder materialSql = new StringBuilder();
            var sqlparams = new List<SqlParam>();

            // Column order is material ID, use organization, master ID; the reader below reads by
            // these positions, so reordering the select list changes which value lands in each
            // tuple slot.
            materialSql.AppendLine(" SELECT DISTINCT M.FMATERIALID,M.FUSEORGID, M.FMasterId ");
            materialSql.AppendLine(" FROM T_BD_MATERIAL M ");
            // With no material IDs the join is skipped and every material meeting the plan and
            // status conditions is read.
            if (!ListUtils.IsEmpty(queryOption.mtrlIds))
            {
                // The cardinality hint and the parameter array are both built from the distinct ID
                // list, so their counts agree; duplicate IDs in the option do not multiply rows.
                materialSql.AppendFormat(" INNER JOIN {0} TT ON M.FMATERIALID=TT.FID ", StringUtils.GetSqlWithCardinality(queryOption.mtrlIds.Distinct().Count(), "@MATERIALIDS", 1, true));
                sqlparams.Add(new SqlParam("@MATERIALIDS", KDDbType.udt_inttable, queryOption.mtrlIds.Distinct().ToArray()));
            }
            //物料条件
            materialSql.AppendLine(" INNER JOIN T_BD_MATERIALPLAN MB ON M.FMATERIALID=MB.FMATERIALID AND M.FDOCUMENTSTATUS='C' AND M.FFORBIDSTATUS='A' ");
            // The planner filter joins the material plan table and is added only when planner IDs
            // are given. Either way the query keeps only materials with a plan record, document
            // status 'C' and forbid status 'A'.
            if (!ListUtils.IsEmpty(queryOption.planIds))
            {
                materialSql.AppendFormat(" INNER JOIN {0} TP ON MB.FPLANERID=TP.FID ", StringUtils.GetSqlWithCardinality(queryOption.planIds.Distinct().Count(), "@PLANIDS", 1, true));
                sqlparams.Add(new SqlParam("@PLANIDS", KDDbType.udt_inttable, queryOption.planIds.Distinct().ToArray()));
            }
            // Tuples hold (material ID, master ID, use org ID), which differs from the column
            // order of the select list.
            var mtrlInfos = new List<Tuple<long, long, long>>();
            // Remembers the queried materials so that level-0 expansion rows can be matched back
            // to them.
            var firstMtrlIds = new List<long>();
            using (var reader = AppServiceContext.DBService.ExecuteReader(ctx, materialSql.ToString(), sqlparams))
            {
                while (reader.Read())
                {
                    var mtrlId = Convert.ToInt64(reader[0]);
                    var mMaterial = Convert.ToInt64(reader[2]);
                    var model = new Tuple<long, long, long>(mtrlId, mMaterial, Convert.ToInt64(reader[1]));
                    mtrlInfos.Add(model);
                    firstMtrlIds.Add(mtrlId);//第一层物料
                }
            }
            // 正展bom，展开到末级
            var sourceDatas = BuildSourceRow(ctx, mtrlInfos);
            // When BuildSourceRow yields no rows, no expansion is requested and an empty list is
            // returned.
            if (ListUtils.IsEmpty(sourceDatas))
            {
                return new List<long>();
            }
            var exportOption = BuildExpandOptionForMaterial();
            // The service result is cast to BomExpandView to read BomExpandResultList; each result
            // row carries a BomLevel and a MaterialId_Id.
            BomExpandView bomExpandView = (BomExpandView)AppServiceContext.GetService<IBomExpandMegaldeRo>().ExpandBomSimpleForward(ctx, sourceDatas.ToList(), exportOption);
            // Level-0 rows are kept only when their material was read by the query above.
            var firstMaterial = bomExpandView.BomExpandResultList.Where(w => w.BomLevel == 0 && firstMtrlIds.Contains(w.MaterialId_Id)).Select(s => s.MaterialId_Id).Distinct().ToList();

            // Rows below level 0 are all kept, whatever root they came from.
            var noFirstMaterial = bomExpandView.BomExpandResultList.Where(w => w.BomLevel > 0).Select(s => s.MaterialId_Id).Distinct().ToList();

            // The two lists are joined without removing duplicates across them. If material 10 is
            // queried and is also a child of queried material 20, then 10 appears once from level
            // 0 and once from level 1.
            List<long> all = new List<long>();
            all.AddRange(noFirstMaterial);
            all.AddRange(firstMaterial);
            return all;
        }

        /// <summary>
        /// Copies the order identity fields of each source row into a reserve-link shaped object
        /// and passes the list to the MRP order service, which builds the supply tree.
        /// </summary>
        public List<DynamicObject> GetRLSupplyTreeDatas(Context ctx, List<DynamicObject> srcDatas)
        {
            var resut = new List<DynamicObject>();
            //创建类型
            string queryObjectByProperty = "SELECT FSRCFORMID,FSRCINTERID,FSRCENTRYID,FSRCBILLNO,0 AS FSRCSEQ FROM T_PLN_RESERVELINK WHERE 1=0";
            // The WHERE 1=0 query returns no rows; it is run only to get a collection whose item
            // type has the five source columns needed for new objects.
            var datas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, queryObjectByProperty);
            // For empty input no service call is made and an empty list is returned.
            if (!ListUtils.IsEmpty(srcDatas))
            {
                var dynamics = new List<DynamicObject>();
                foreach (var item in srcDatas)
                {
                    // Field mapping: ORDERFORMID_Id to FSRCFORMID, ORDERID to FSRCINTERID,
                    // ORDERENTRYID to FSRCENTRYID, OrderBillNo to FSRCBILLNO and ORDERSEQ to
                    // FSRCSEQ, each read as a string.
                    DynamicObject dataEntity = new DynamicObject(datas.DynamicCollectionItemPropertyType);
                    dataEntity.SetDynamicObjectItemValue("FSRCFORMID", item.GetDynamicValue<string>("ORDERFORMID_Id"));
                    dataEntity.SetDynamicObjectItemValue("FSRCINTERID", item.GetDynamicValue<string>("ORDERID"));
                    dataEntity.SetDynamicObjectItemValue("FSRCENTRYID", item.GetDynamicValue<string>("ORDERENTRYID"));
                    dataEntity.SetDynamicObjectItemValue("FSRCBILLNO", item.GetDynamicValue<string>("OrderBillNo"));
                    dataEntity.SetDynamicObjectItemValue("FSRCSEQ", item.GetDynamicValue<string>("ORDERSEQ"));
                    dynamics.Add(dataEntity);
                }
                if (!ListUtils.IsEmpty(dynamics))
                {
                    // The service receives its own list instance rather than the local one.
                    var mtrlOption = new List<DynamicObject>(dynamics);
                    resut = AppServiceContext.GetService<IMRPOrderDSQueryService>().GetRLSupplyTreeDatas(ctx, mtrlOption);
                }
            }
            // Returns the service result, or the empty list when there was no input.
            return resut;
        }

        /// <summary>
        /// 获取生产BOM数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryPPBOMOption">获取生产BOM接口参数</param>
        /// <returns>生产BOM数据接口</returns>
        public IOperationResult GetPrdPPBOMDatas(Context ctx, PCPlatQueryPPBOMOption queryPPBOMOption)
        {
            // IsSuccess is set to true only after loading finishes; an exception during the query
            // or load leaves the method without a result.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 数据获取
            IEnumerable<DynamicObject> results = this.QueryPrdPPBOMDatas(ctx, queryPPBOMOption);
            // 构造子实体类型
            var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true);
            // Production and subcontract PPBOM data share the FPPBOMEntity entry, so both getters
            // return rows of the same type.
            var entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FPPBOMEntity");
            var entries = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption dataSourceOption = OperateOption.Create();
            // The loaded metadata is passed to FromDataSource through the operate option under the
            // variable name "FormMetadata".
            dataSourceOption.SetVariableValue("FormMetadata", formMetadata);
            // 数据装载
            entries.FromDataSource(results, true, null, null, dataSourceOption);
            // Loads referenced objects into the new entries in place, so callers receive rows with
            // references already filled.
            AppServiceContext.DBService.LoadReferenceObject(ctx, entries.ToArray(), entryEntity.DynamicObjectType);
            // FuncResult holds a List of the entry objects rather than the collection itself.
            result.FuncResult = entries.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 获取外协BOM数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryPPBOMOption">获取外协BOM接口参数</param>
        /// <returns>生产BOM数据接口</returns>
        public IOperationResult GetSubPPBOMDatas(Context ctx, PCPlatQueryPPBOMOption queryPPBOMOption)
        {
            // Follows the same steps as GetPrdPPBOMDatas; only the query helper,
            // QuerySubPPBOMDatas, differs.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 数据获取
            IEnumerable<DynamicObject> results = this.QuerySubPPBOMDatas(ctx, queryPPBOMOption);
            // 构造子实体类型
            var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true);
            var entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FPPBOMEntity");
            var entries = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption dataSourceOption = OperateOption.Create();
            dataSourceOption.SetVariableValue("FormMetadata", formMetadata);
            // 数据装载
            entries.FromDataSource(results, true, null, null, dataSourceOption);
            AppServiceContext.DBService.LoadReferenceObject(ctx, entries.ToArray(), entryEntity.DynamicObjectType);
            result.FuncResult = entries.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 获取生产投料汇总表数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryIMCOMOption">获取生产投料汇总表接口参数</param>
        /// <returns>生产投料汇总表数据</returns>
        public IOperationResult GetPRDIMCOMDatas(Context ctx, PCPlatQueryPPBOMOption queryIMCOMOption)
        {
            // After loading, the feeding-summary entries also go through SetINCOMQty before they
            // are returned.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 数据获取
            IEnumerable<DynamicObject> results = this.QueryPrdINCOMDatas(ctx, queryIMCOMOption);
            // 构造子实体类型
            var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true);
            // Production and subcontract feeding summaries share the FINCOMEntity entry.
            var entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FINCOMEntity");
            var entries = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption dataSourceOption = OperateOption.Create();
            dataSourceOption.SetVariableValue("FormMetadata", formMetadata);
            // 数据装载
            entries.FromDataSource(results, true, null, null, dataSourceOption);
            // References are loaded before SetINCOMQty runs on the same entries, so the quantity
            // step works on rows that already have their references filled.
            AppServiceContext.DBService.LoadReferenceObject(ctx, entries.ToArray(), entryEntity.DynamicObjectType);
            // 数据计算
            this.SetINCOMQty(ctx, entries, entryEntity);
            // The returned list holds the same entry objects that SetINCOMQty worked on.
            result.FuncResult = entries.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 获取外协投料汇总表数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryIMCOMOption">获取外协投料汇总表接口参数</param>
        /// <returns>外协投料汇总表数据</returns>
        public IOperationResult GetSUBIMCOMDatas(Context ctx, PCPlatQueryPPBOMOption queryIMCOMOption)
        {
            // Same path as GetPRDIMCOMDatas, with QuerySubINCOMDatas as the row source and
            // SetINCOMQty applied afterwards.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 数据获取
            IEnumerable<DynamicObject> results = this.QuerySubINCOMDatas(ctx, queryIMCOMOption);
            // 构造子实体类型
            var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true);
            // Uses the same FINCOMEntity entry type as the production feeding summary.
            var entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FINCOMEntity");
            var entries = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption dataSourceOption = OperateOption.Create();
            dataSourceOption.SetVariableValue("FormMetadata", formMetadata);
            // 数据装载
            entries.FromDataSource(results, true, null, null, dataSourceOption);
            AppServiceContext.DBService.LoadReferenceObject(ctx, entries.ToArray(), entryEntity.DynamicObjectType);
            // 数据计算
            this.SetINCOMQty(ctx, entries, entryEntity);
            result.FuncResult = entries.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 获取生产订单服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">生产订单</param>
        /// <returns>生产订单数据</returns>
        public List<DynamicObject> GetAfterMoTranferDatas(Context ctx, List<Int64> moEntryIds)
        {
            // Returns one row per matched production order entry with its entry ID, header
            // document status and entry status.
            List<DynamicObject> results = new List<DynamicObject>();
            // Empty input returns an empty list without a database call.
            if (ListUtils.IsEmpty(moEntryIds))
            {
                return results;
            }
            // The ID table joins on entry ID, so only entries listed in moEntryIds are returned
            // and IDs with no entry simply give no row.
            string sql = string.Format(" SELECT T1.FENTRYID,T.FDOCUMENTSTATUS,T1.FSTATUS FROM T_PRD_MO T " +
                "INNER JOIN  T_PRD_MOENTRY_A T1 ON T.FID=T1.FID INNER JOIN {0} TT ON T1.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(moEntryIds.Distinct().Count(), "@MOENTRYIDS", 1, true));
            var sqlparams = new List<SqlParam>();
            sqlparams.Add(new SqlParam("MOENTRYIDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()));
            // ExecuteDynamicObject returns a collection; it is turned into a List only when it has
            // rows, otherwise the empty list from the start is returned.
            DynamicObjectCollection resultObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, sqlparams.ToArray());
            if (ListUtils.IsEmpty(resultObjs))
            {
                return results;
            }
            results = resultObjs.ToList();
            return results;
        }

        /// <summary>
        /// 获取采购订单服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subEntryIds">采购订单分录ID</param>
        /// <returns>获取采购订单数据</returns>
        public List<DynamicObject> GetAfterSubTranferDatas(Context ctx, List<Int64> subEntryIds)
        {
            // Subcontract version of GetAfterMoTranferDatas: reads entry ID, header document
            // status and entry status from the subcontract request order tables.
            List<DynamicObject> results = new List<DynamicObject>();
            if (ListUtils.IsEmpty(subEntryIds))
            {
                return results;
            }
            // As with production orders, the distinct entry IDs form the joined ID table, so the
            // result holds at most one row per distinct matched entry.
            string sql = string.Format(" SELECT T1.FENTRYID,T.FDOCUMENTSTATUS,T1.FSTATUS FROM T_SUB_REQORDER T INNER JOIN T_SUB_REQORDERENTRY T1 ON T.FID=T1.FID " +
                " INNER JOIN {0} TT ON T1.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(subEntryIds.Distinct().Count(), "@SUBENTRYIDS", 1, true));
            var sqlparams = new List<SqlParam>();
            sqlparams.Add(new SqlParam("SUBENTRYIDS", KDDbType.udt_inttable, subEntryIds.Distinct().ToArray()));
            DynamicObjectCollection resultObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, sqlparams.ToArray());
            if (ListUtils.IsEmpty(resultObjs))
            {
                return results;
            }
            results = resultObjs.ToList();
            return results;
        }

        /// <summary>
        /// 获取生产领料信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryShorOption">生产领料信息</param>
        /// <returns>生产领料</returns>
        public IOperationResult GetPrdShorDatas(Context ctx, PCPlatQueryPPBOMOption queryShorOption)
        {
            // Loads production shortage rows through QueryPrdShorDatas into FSHORTAGEEntity
            // entries, with no quantity step after loading.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 数据获取
            IEnumerable<DynamicObject> results = this.QueryPrdShorDatas(ctx, queryShorOption);
            // 构造子实体类型
            var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true);
            // Shortage data for production and subcontract share the FSHORTAGEEntity entry.
            var entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FSHORTAGEEntity");
            var entries = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption dataSourceOption = OperateOption.Create();
            dataSourceOption.SetVariableValue("FormMetadata", formMetadata);
            // 数据装载
            entries.FromDataSource(results, true, null, null, dataSourceOption);
            AppServiceContext.DBService.LoadReferenceObject(ctx, entries.ToArray(), entryEntity.DynamicObjectType);
            result.FuncResult = entries.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 获取委外缺料信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryShorOption">委外缺料信息</param>
        /// <returns>委外缺料</returns>
        public IOperationResult GetSubShorDatas(Context ctx, PCPlatQueryPPBOMOption queryShorOption)
        {
            // Same steps as GetPrdShorDatas, using QuerySubShorDatas as the row source.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 数据获取
            IEnumerable<DynamicObject> results = this.QuerySubShorDatas(ctx, queryShorOption);
            // 构造子实体类型
            var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true);
            // The entry type matches GetPrdShorDatas, so callers can handle both shortage results
            // the same way.
            var entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FSHORTAGEEntity");
            var entries = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption dataSourceOption = OperateOption.Create();
            dataSourceOption.SetVariableValue("FormMetadata", formMetadata);
            // 数据装载
            entries.FromDataSource(results, true, null, null, dataSourceOption);
            AppServiceContext.DBService.LoadReferenceObject(ctx, entries.ToArray(), entryEntity.DynamicObjectType);
            result.FuncResult = entries.ToList();
            result.IsSuccess = true;
            return result;
        }
    }
}
