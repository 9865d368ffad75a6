/*
 * Maintains plan areas and plan workshops. It walks the t_pln_planarea_r parent-child table to
 * lock or list lower areas, sets the fisunlock flag in T_MRP_PLANAREADATA, and reassigns the plan
 * workshop of materials. The nesting check and the topology graph share one pattern inside a
 * SessionScope: create session temp tables, build a single dialect batch from action objects whose
 * SQL uses variable placeholders, and swap those placeholders for real variable names with
 * ReplacePlaceHolderInfo. The batch is then executed and its results read back before temp tables
 * are dropped. GetPlanWorkshopList sets each listed workshop's IsLock value from separate queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck;
using IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck.PlanWorkShopTopoGraphData;
using IxbeNo.MFG.PLN.App.Core.TopoGraphXml;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.SubStitute;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 计划范围服务
    /// </summary>
    public class PlanAreaService : IPlanAreaService
    {

        /// <summary>
        /// 设置指定计划范围和其下级范围状态为不刷新状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="planAreaIds">计划范围Id集合</param>
        public void UpdateAllLowerPlanAreaToLockStatus(Context ctx, List<long> planAreaIds)
        {
            // allPlanareaIds collects every area reached, including the requested ones.
            // tmpPlanAreas holds the current frontier and starts as the caller's list, which is
            // reassigned rather than modified. dicCache maps a parent id to its direct children.
            List<long> allPlanareaIds = new List<long>();
            List<long> tmpPlanAreas = planAreaIds;
            Dictionary<long, List<long>> dicCache = new Dictionary<long, List<long>>();

            //查询出所有下级的计划范围Id，将其Id存储至集合allPlanareaIds中
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx,
                     "select fplanareaid,fplanareaidr from t_pln_planarea_r"))
            {
                // Column 1 (fplanareaidr) is the parent key and column 0 (fplanareaid) the child,
                // the same direction GetLowerPlanAreas uses. A parent with several relation rows
                // gathers all its children in one list.
                while (dataReader.Read())
                {
                    List<long> relationPlanareaIds;
                    //获取父范围
                    var planareaId = Convert.ToInt64(dataReader[1]);
                    //获取子范围
                    var planareaIdr = Convert.ToInt64(dataReader[0]);

                    relationPlanareaIds = new List<long>();
                    // When the parent is already cached, TryGetValue replaces the list just
                    // created with the cached one, so the child is appended to the existing entry.
                    // Otherwise a fresh list is stored under that parent.
                    if (dicCache.TryGetValue(planareaId, out relationPlanareaIds))
                    {
                        relationPlanareaIds.Add(planareaIdr);
                    }
                    else
                    {
                        relationPlanareaIds = new List<long>();
                        relationPlanareaIds.Add(planareaIdr);
                        dicCache[planareaId] = relationPlanareaIds;
                    }
                }
            }

            // Breadth-first descent, one level per pass. Example: request [1] with relations
            // 1→{2,3} and 2→{4}. Pass one adds 1 and moves to [2,3]; pass two adds 2 and 3 and
            // moves to [4]; pass three adds 4 and the next frontier is empty, giving [1,2,3,4]. An
            // area reached by two paths is added twice, which Distinct below removes.
            while (tmpPlanAreas.Count > 0)
            {
                allPlanareaIds.AddRange(tmpPlanAreas);
                tmpPlanAreas = GetSubPlanAreas(dicCache, tmpPlanAreas);
            }

            if (allPlanareaIds.Count < 0) return;

            //将获取到的所有子范围状态设置为不刷新
            StringBuilder sql = new StringBuilder();

            // Every collected area, including the requested ones, gets fisunlock='2'. The id array
            // is bound as one @FID parameter and expanded into rows by fn_StrSplit, so the
            // statement text is the same whatever the number of ids.
            sql.AppendLine("update T_MRP_PLANAREADATA set fisunlock='2' WHERE EXISTS (");
            sql.AppendLine(
                "SELECT TOP 1 1 FROM table(fn_StrSplit(@FID, ',', 1)) t2 WHERE T_MRP_PLANAREADATA.fplanareaid=t2.FID)");
            List<SqlParam> sqlParams = new List<SqlParam>
            {
                new SqlParam("@FID", KDDbType.Int64AndId, allPlanareaIds.Distinct().ToArray())
            };
            AppServiceContext.DBService.Execute(ctx, sql.ToString(), sqlParams);
        }

        /// <summary>
        /// 获取子范围是否存在当前范围集合中
        /// </summary>
        /// <param name="dicCache">父范围ID:子范围ID</param>
        /// <param name="tmpPlanAreas">范围ID集合</param>
        /// <returns>下级范围ID列表</returns>
        private List<long> GetSubPlanAreas(Dictionary<long, List<long>> dicCache, List<long> tmpPlanAreas)
        {
            // Concatenates the cached children of each id in the given order. Ids without children
            // add nothing and duplicates are kept, so an empty result ends the caller's loop.
            List<long> tmpPlanAreasNext = new List<long>();
            List<long> relationPlanareaIds = new List<long>();

            foreach (long planareaId in tmpPlanAreas)
            {
                if (dicCache.TryGetValue(planareaId, out relationPlanareaIds))
                {
                    tmpPlanAreasNext.AddRange(relationPlanareaIds);
                }
            }

            return tmpPlanAreasNext;
        }

        /// <summary>
        /// 获取当前计划范围的下级计划范围
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="planAreaIds">计划范围Id集合</param>
        public List<long> GetLowerPlanAreas(Context ctx, List<long> planAreaIds)
        {
            List<long> lowerPlanAreaIds = new List<long>();
            // An empty input returns an empty list without querying the database.
            if (planAreaIds.Count < 1)
                return new List<long>();
            // Goes down one level only: rows whose fplanareaidr is among the given ids yield their
            // fplanareaid. This matches the parent-to-child direction of
            // UpdateAllLowerPlanAreaToLockStatus. A child linked to two requested parents appears
            // twice.
            string strSqlFP =
                "select fplanareaid from t_pln_planarea_r t1 inner join table(fn_StrSplit(@FID, ',', 1)) t2 on  t1.fplanareaidr = t2.FID";
            List<SqlParam> sqlParams = new List<SqlParam>
            {
                new SqlParam("@FID", KDDbType.Int64AndId, planAreaIds.Distinct().ToArray())
            };
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSqlFP, sqlParams))
            {
                while (reader.Read())
                {
                    lowerPlanAreaIds.Add(Convert.ToInt64(reader[0]));
                }
            }

            return lowerPlanAreaIds;
        }

        /// <summary>
        /// 从计划范围类型中类型为销售范围的计划范围
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>销售计划范围</returns>
        public virtual DynamicObject LoadSalePlanArea(Context ctx)
        {
            DynamicObject salePlanArea = null;

            // The PLN_PLANAREA form metadata supplies the dynamic object type the loaded rows are
            // shaped into.
            FormMetadata _Formmetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANAREA", true) as FormMetadata;
            List <SqlParam> sqlParams = new List<SqlParam>
            {
                new SqlParam("@FDOCSTATUS", KDDbType.String, 'C'),
                new SqlParam("@FFORBIDSTATUS", KDDbType.String, 'A')
            };
            // Selects type '1' areas that are approved ('C') and not forbidden ('A'). Only the id
            // is selected, aliased fid, and passed to LoadDataWithCache.
            string sql = $@"select FPLANAREAID as fid from t_pln_planarea where ftype='1' and fdocumentstatus=@FDOCSTATUS AND FFORBIDSTATUS=@FFORBIDSTATUS";
            // FirstOrDefault yields null when no such area exists, and only the first one when
            // several match. GetGraphData turns null into sale id 0.
            salePlanArea = MFGDataManagerUtil.LoadDataWithCache(ctx, _Formmetadata.BusinessInfo.GetDynamicObjectType(), sql, false, null, sqlParams.ToArray()).FirstOrDefault();
            return salePlanArea;
        }


        /// <summary>
        /// 范围解锁指定的范围集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="planAreaIds">计划范围Id集合</param>
        public IOperationResult UnLockPlanArea(Context ctx, List<long> planAreaIds)
        {
            IOperationResult operationResult = new OperationResult();
            // An empty id list fails with FuncResult 0 and runs no SQL.
            if (planAreaIds.Count < 1)
            {
                operationResult.FuncResult = 0;
                operationResult.IsSuccess = false;
            }
            else
            {
                //解锁当前选中的范围的MRP运算信息
                StringBuilder sql = new StringBuilder();

                // Only rows currently at '0' move to '1'. Rows at '2', as set by
                // UpdateAllLowerPlanAreaToLockStatus, are left alone, and lower areas are not
                // touched.
                sql.AppendLine("update T_MRP_PLANAREADATA set fisunlock='1' WHERE fisunlock='0' and EXISTS (");
                sql.AppendLine(
                    "SELECT TOP 1 1 FROM table(fn_StrSplit(@FID, ',', 1)) t2 WHERE T_MRP_PLANAREADATA.fplanareaid=t2.FID)");
                List<SqlParam> sqlParams = new List<SqlParam>
                {
                    new SqlParam("@FID", KDDbType.Int64AndId, planAreaIds.Distinct().ToArray())
                };
                // FuncResult carries the value Execute returns for the update. Success is reported
                // even when no row matches.
                int result = AppServiceContext.DBService.Execute(ctx, sql.ToString(), sqlParams);
                operationResult.IsSuccess = true;
                operationResult.FuncResult = result;
            }
            return operationResult;
        }

        /// <summary>
        /// 检查车间计划范围是否存在嵌套
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>检测结果</returns>
        public virtual IOperationResult PlanWorkshopNestingCheck(Context ctx)
        {
            // Receives exactly one entry, keyed PlanAreaResult or BomResult depending on which
            // check produced the rows, and becomes FuncResult.
            Dictionary<string,List<DynamicObject>> dyObjs = new Dictionary<string,List<DynamicObject>>();
            
            IOperationResult operationResult = new OperationResult();            
            //判断是否在计划范围父子关系及车间嵌套，有车间嵌套  并且 父子关系为空，提示未维护计划范围父子关系；有车间嵌套  并且 父子关系不计划范围存在大环，提示不同工厂计划范围父子关系形成大环； 有车间嵌套  并且  父子关系不为空，提示当前计划范围和下级计划范围的工厂嵌套。无车间嵌套，提示：不同工厂物料BOM中物料分属于不同计划范围  
            bool isPaNesting;
            // isPaNesting is true only when the workshop relation query returned rows. Otherwise
            // the rows come from the BOM crossing query.
            DynamicObjectCollection nestResults = GetNestingResult(ctx, out isPaNesting);

            FormMetadata _Formmetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PWSNESTCHECK", true);
            // The option carries the form metadata into FromDataSource, which maps the query
            // columns onto the entry's object type.
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", _Formmetadata);
            
            operationResult.IsSuccess = true;
            // Workshop nesting always fails the check, because GetNestingResult reports it only
            // when at least one row exists.
            if (isPaNesting)
            {//车间嵌套
                EntryEntity entry = _Formmetadata.BusinessInfo.GetEntryEntity("FPaNestEntity");
                DynamicObjectCollection entitys = new DynamicObjectCollection(entry.DynamicObjectType);
                entitys.FromDataSource(nestResults, true, null, null, operateOption);
                // LoadReferenceObject fills the objects referenced by the rows' id columns so the
                // entry rows carry them.
                AppServiceContext.DBService.LoadReferenceObject(ctx, entitys.ToArray(), entry.DynamicObjectType);
                dyObjs.Add("PlanAreaResult",entitys.ToList());

                operationResult.IsSuccess = false;
            }else
            {//其他BOM嵌套
                EntryEntity entry = _Formmetadata.BusinessInfo.GetEntryEntity("FEntity");
                DynamicObjectCollection entitys = new DynamicObjectCollection(entry.DynamicObjectType);
                entitys.FromDataSource(nestResults, true, null, null, operateOption);
                AppServiceContext.DBService.LoadReferenceObject(ctx, entitys.ToArray(), entry.DynamicObjectType);
                dyObjs.Add("BomResult",entitys.ToList());
                // The BOM check fails only when rows remain after FilterNestingResult. An empty
                // list means no crossing was left to report.
                if(entitys.Count>0)
                    operationResult.IsSuccess = false;
            }
            operationResult.FuncResult = dyObjs;
            
            return operationResult;
        }

        /// <summary>
        /// 获取计划车间树形图xml
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="height">图表高度</param>
        /// <param name="width">图表宽度</param>
        /// <param name="showOption">显示选项</param>
        public virtual IOperationResult GetPWSTopoGraphXml(Context ctx, int height, int width, ShowPlanAreaGraphOption showOption)
        {
            // GetGraphData returns the nodes at index 0 and the links at index 1.
            var dynObjs = GetGraphData(ctx, showOption);
            //数据准备，查询计划范围topo图等
            IOperationResult operationResult = new OperationResult();
            // With no nodes the call fails and sets no FuncResult. This also happens when level
            // numbering reached its 25-level limit, because GetGraphData then empties the node
            // table.
            if (dynObjs[0].Count == 0)
            {
                operationResult.IsSuccess = false;
                return operationResult;
            }
            TopoGraphDistribution topoGraph = new TopoGraphDistribution()
            {
                dcNodes = dynObjs[0],
                dcLinks = dynObjs[1]
            };
            // The XML layout is sized from the caller's height and width.
            string xmlResult = topoGraph.GetTopoGraphXml(height, width);
            operationResult.IsSuccess = true;
            operationResult.FuncResult = xmlResult;
            return operationResult;
        }

        /// <summary>
        /// 显示计划车间列表（以计划范围列表类同）
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="showOption">显示选项</param>
        /// <param name="billStatus">单据状态</param>
        /// <param name="forbidStatus">禁用状态</param>
        /// <returns>过滤后的计划范围列表</returns>
        public virtual IOperationResult GetPlanWorkshopList(Context ctx, ShowPlanAreaGraphOption showOption, BOSEnums.Enu_BillStatus billStatus = BOSEnums.Enu_BillStatus.KdApproved, BOSEnums.Enu_ForbidStatus forbidStatus = BOSEnums.Enu_ForbidStatus.KdNormal)
        {
            IOperationResult operationResult = new OperationResult();
            List<SqlParam> sqlParams = new List<SqlParam>();

            StringBuilder sbSql = new StringBuilder();
            // Each approved, enabled non-sale area (FTYPE not '1') starts with IsLock '1'. The
            // second query switches selected areas to '0'.
            sbSql.AppendLine("select t1.FPLANAREAID PlanAreaId_Id, '1' IsLock from T_PLN_PLANAREA t1 ");
            // The use-org join is added only for a non-empty org list. With no list, areas of
            // every org are returned.
            if (showOption.PrdOrgIds != null && showOption.PrdOrgIds.Count>0)
            {
                sbSql.AppendLine(" inner join table(fn_StrSplit(@FID, ',', 1)) t2 on t1.FUSEORGID=t2.FID ");
                sqlParams.Add(new SqlParam("@FID", KDDbType.Int64AndId, showOption.PrdOrgIds.Distinct().ToArray()));
            }           
            sbSql.AppendLine(" where t1.FDOCUMENTSTATUS=@FDOCSTATUS and t1.FFORBIDSTATUS=@FFORBIDSTATUS  and t1.FTYPE <>'1' ");
            // The enum values are cast to char, so each status is bound as its one-character code.
            sqlParams.Add(new SqlParam("@FDOCSTATUS", KDDbType.String, (char)billStatus));
            sqlParams.Add(new SqlParam("@FFORBIDSTATUS", KDDbType.String, (char)forbidStatus));
            DynamicObjectCollection queryResult = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), sqlParams.ToArray());

            // The builder is reused for the second query. If neither option is set it stays empty
            // and every IsLock stays '1'.
            sbSql.Clear();
            // With IsShowByLockInfo, an area is marked when any of its MRP rows has fisunlock='0'.
            // This option takes precedence over IsShowCanRunInfo.
            if (showOption.IsShowByLockInfo)
            {
                sbSql.AppendLine("select distinct fplanareaid PlanAreaId_Id from T_MRP_PLANAREADATA where fisunlock='0'");   //绿色图标
            }

            // Marks non-sale areas that have no upper area (no relation row with them as
            // fplanareaid), or whose upper area is ready. An upper area is ready when it has an
            // MRP row not at '2' and no row at '0', or when it is an approved, enabled sale area.
            if (!showOption.IsShowByLockInfo&&showOption.IsShowCanRunInfo)
            {//没有勾选绿色锁定图标快捷键，但是勾勒了玫红色显示红色菱形边框
                sbSql.AppendLine("");
                sbSql.AppendLine("select distinct t1.fplanareaid PlanAreaId_Id from ");
                sbSql.AppendLine("t_pln_planarea t1");
                sbSql.AppendLine("Left join t_pln_pLanarea_R t2 on t1.fplanareaid=t2.fplanareaid ");
                sbSql.AppendLine("where (t2.fplanareaidR in ");
                sbSql.AppendLine("(");
                sbSql.AppendLine("\tselect distinct fplanareaid PlanAreaId_Id ");
                sbSql.AppendLine("\tfrom T_MRP_PLANAREADATA ");
                sbSql.AppendLine("\twhere fplanareaid not in (select distinct fplanareaid PlanAreaId_Id from T_MRP_PLANAREADATA where fisunlock='0') and fisunlock<> '2' ");
                sbSql.AppendLine("\tunion  ");
                sbSql.AppendLine("\tselect distinct fplanareaid PlanAreaId_Id  ");
                sbSql.AppendLine("\tfrom t_pln_planarea  ");
                sbSql.AppendLine("\twhere FDOCUMENTSTATUS='C' and FFORBIDSTATUS='A' and FTYPE ='1' ");
                sbSql.AppendLine(")");
                sbSql.AppendLine("or t2.fplanareaidR is null) and t1.ftype <>'1' ");
            }


            // Keys are the listed ids, so ToDictionary needs each id only once in queryResult.
            // Setting a value through the dictionary changes the same row object that is mapped
            // below.
            Dictionary<long, DynamicObject> dicDyIsLocks = queryResult.ToDictionary(o => Convert.ToInt64(o["PlanAreaId_Id"]));
            if (!string.IsNullOrWhiteSpace(sbSql.ToString()))
            {
                using (var reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sbSql.ToString()))
                {
                    while (reader.Read())
                    {
                        DynamicObject dyIsLock;
                        // Ids from the second query that are not among the listed areas are
                        // ignored.
                        if (dicDyIsLocks.TryGetValue(Convert.ToInt64(reader[0]), out dyIsLock))
                        {
                            dyIsLock["IsLock"] = "0";     
                        }
                    }
                }
            }

            FormMetadata _Formmetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PWSTOPOGRAPH", true);
            EntryEntity entry = _Formmetadata.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entitys = new DynamicObjectCollection(entry.DynamicObjectType);
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", _Formmetadata);
            // The rows, with IsLock already set, are mapped onto the PLN_PWSTOPOGRAPH entry and
            // their referenced objects loaded.
            entitys.FromDataSource(queryResult, true, null, null, operateOption);
            AppServiceContext.DBService.LoadReferenceObject(ctx, entitys.ToArray(), entry.DynamicObjectType);

            operationResult.FuncResult = entitys.ToList();
            return operationResult;
        }

        /// <summary>
        /// 按车间过滤物料所属计划范围
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="WorkshopIds">车间</param>
        /// <param name="PlanAreaId">计划范围</param>
        /// <param name="PlanAreaType">计划范围类型 2：车间 3：物料</param>
        /// <param name="useOrgid">组织内码</param>
        public virtual IOperationResult RefreshMaterialPlanArea(Context ctx, List<long> WorkshopIds, long PlanAreaId, int PlanAreaType,long useOrgid)
        {
            IOperationResult operationResult = new OperationResult();
            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();
            // Type 2 sets the plan workshop of each material whose produce record names one of the
            // given workshops.
            if(PlanAreaType == 2)
            {  
                // With no workshops selected, the call fails with FuncResult 0 and runs no SQL.
                if (WorkshopIds.Count <= 0)
                {//计划车间调整没有选择车间
                    operationResult.IsSuccess = false;
                    operationResult.FuncResult = 0;
                    return operationResult;
                }

                // PlanAreaId is a long formatted directly into the text, while the workshop ids
                // are bound through @FID and fn_StrSplit.
                sbSql.AppendFormat("update t_BD_MaterialPlan as t1 set fplanworkshop={0}",PlanAreaId);
                sbSql.AppendLine(" where exists(select 1 from t_BD_MaterialProduce t2 inner join table(fn_StrSplit(@FID, ',', 1)) t3 ");
                sbSql.AppendLine(" on t2.fworkshopid=t3.FID where t2.fmaterialId=t1.fmaterialId )");
                sqlParams.Add(new SqlParam("@FID", KDDbType.Int64AndId, WorkshopIds.Distinct().ToArray()));
            }
            // Type 3 sets the plan workshop of every material of org useOrgid whose ferpclsid is
            // '1', whatever its workshop. The parameter named @FCANCELSTATUS carries that org id.
            if(PlanAreaType == 3)
            {
                int GMCParameter = 1;
                sqlParams.Add(new SqlParam("@FERPCLSID", KDDbType.String, GMCParameter.ToString()));
                sqlParams.Add(new SqlParam("@FCANCELSTATUS", KDDbType.Int64, useOrgid));
                sbSql.AppendFormat("update t_BD_MaterialPlan as t1 set fplanworkshop={0}", PlanAreaId);
                sbSql.AppendLine(" where exists(select 1 from T_BD_MATERIAL t2  INNER JOIN t_BD_MaterialBase t3 ON t2.fmaterialid = t3.fmaterialid  where t1.fmaterialid=t2.fmaterialid and t3.ferpclsid=@FERPCLSID AND t2.FUSEORGID = @FCANCELSTATUS );");//MRP物料原计划当变更选择计划范围所属的计划车间等于选择的计划范围
            }
            operationResult.IsSuccess = true;
            // FuncResult carries what Execute returns for the update.
            operationResult.FuncResult = AppServiceContext.DbUtils.Execute(ctx, sbSql.ToString(), sqlParams);           
            return operationResult;
        }

        /// <summary>
        /// 获取当前计划车间BOM嵌套
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="isPaNesting">是否车间嵌套 true：车间嵌套 false BOM其他嵌套</param>
        /// <returns>计划车间的嵌套结果</returns>
        protected virtual DynamicObjectCollection GetNestingResult(Context ctx,out bool isPaNesting)
        {
            //校验逻辑  
            //1.建临时表#PlanWorkshopRelation，#PlanWorkshopRelationFlag,#PlanWorkshopBomRelation,#PlanWorkshopMaterialMap
            //2.步骤1：从物料BOM表中,取当前计划车间引用的物料关系计算最下级计划车间（反向计划）；
            //3.步骤2：查询出当前车间存在父子层关系计划车间或无父子层（当前层计划车间）
            //4.步骤3: 查询出当前层车间中的物料
            //5.步骤4：通过父级计划车间中的物料,对应的BOM的子节点是否跨计划车间
            //6.步骤5：查询下级计划车间，如果是跨BOM则进行循环
            //7.步骤6：如果存在没有父子层的计划车间计算出来登记下级计划车间 为0的车间
            DynamicObjectCollection dycCollection = null;

            // Holds the whileExists and flag variables. The SQL below refers to them by
            // PlaceHolderName, and ReplacePlaceHolderInfo swaps in VarName before execution.
            SqlVarDefStatement planWorkShopVars = new SqlVarDefStatement(ctx);

            Dictionary<string, string> tmpTableNames = new Dictionary<string, string>();
            StringBuilder statemetBuilder = new StringBuilder();
            StringBuilder sbQuerySql = new StringBuilder();
            List<string> lstExecuteSql = new List<string>();
            using (SessionScope scopes = new SessionScope())
            {
                // Creates the four session temp tables whose names every action below reads
                // through TmpTableNameCollection.
                tmpTableNames = GenerateAllTmpTableName(ctx);
                // Everything runs as one block: declarations, begin, flag=1, and the first fills
                // of the BOM, item and workshop relation tables with Normal relations. The loop
                // and end follow.
                statemetBuilder.AppendLine("/*dialect*/");
                statemetBuilder.AppendLine(PlanWorkshopCheck_InitVariable(ctx, ref planWorkShopVars));
                statemetBuilder.AppendLine("begin");
                statemetBuilder.AppendLine(new SqlVarEvalStatement(ctx)
                {
                    SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                    VarName = planWorkShopVars.SqlVarItemCollection["flag"].VarName,
                    Value = "1"
                }.ToSqlString());
                statemetBuilder.AppendLine(new InsertTmpBomAction(ctx) { TmpTableNameCollection = tmpTableNames, SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection }.ToSqlString());
                statemetBuilder.AppendLine(new InertTmpItemsAction(ctx) { TmpTableNameCollection = tmpTableNames, SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection }.ToSqlString());
                statemetBuilder.AppendLine(new InsertTmpPlanWorkshopRAction(ctx) { TmpTableNameCollection = tmpTableNames, SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection }.ToSqlString());
                statemetBuilder.AppendLine(new InsertPlanWorkshopRAction(ctx) { TmpTableNameCollection = tmpTableNames, SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection, RelationType = InsertPlanWorkshopRAction.Enu_PlanWsRelationType.Normal }.ToSqlString());
                // Sets whileExists from the tmpplanworkshop table. It is evaluated once before the
                // loop and again at the end of each pass, so the loop condition sees the latest
                // state.
                WhileOrIfConditionAction whileOrIfCondition = new WhileOrIfConditionAction()
                {
                    SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection,
                    TmpTableNameCollection = tmpTableNames,
                    sVarname = "whileExists",
                    sTableName = "tmpplanworkshop"
                };
                statemetBuilder.AppendLine(whileOrIfCondition.GetVarEvalSql(ctx));
                // Repeats while whileExists > 0 and flag < 20. flag starts at 1 and is raised
                // first in each pass, so at most 19 passes run: the pass entered at flag 19 raises
                // it to 20, and the next check stops the loop. Each pass updates and deletes rows
                // in the workshop temp table and inserts Loop relations.
                statemetBuilder.AppendLine(new SqlWhileStatement(ctx,
                    $@" {planWorkShopVars.SqlVarItemCollection["whileExists"].PlaceHolderName}>0 and {planWorkShopVars.SqlVarItemCollection["flag"].PlaceHolderName} < 20 ", () =>
                    {
                        StringBuilder whileSql = new StringBuilder();
                        whileSql.AppendLine(new SqlVarEvalStatement(ctx)
                        {
                            SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                            VarName = planWorkShopVars.SqlVarItemCollection["flag"].VarName,
                            Value = $@"{planWorkShopVars.SqlVarItemCollection["flag"].PlaceHolderName}+ 1"
                        }.ToSqlString());

                        whileSql.AppendLine(new UpdateTmpPlanWorkshopRAction(ctx)
                        {
                            SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection,
                            TmpTableNameCollection = tmpTableNames
                        }.ToSqlString());
                        whileSql.AppendLine(new DeleteTmpPlanWorkshopRAction(ctx)
                        {
                            SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection,
                            TmpTableNameCollection = tmpTableNames
                        }.ToSqlString());
                        whileSql.AppendLine(new InsertPlanWorkshopRAction(ctx)
                        {
                            SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection,
                            TmpTableNameCollection = tmpTableNames,
                            RelationType = InsertPlanWorkshopRAction.Enu_PlanWsRelationType.Loop
                        }.ToSqlString());
                        whileSql.AppendLine(whileOrIfCondition.GetVarEvalSql(ctx));
                        return whileSql.ToString();
                    }
                ).ToSqlString());
                statemetBuilder.AppendLine("end;");

                // Placeholders are replaced once, after the whole text, including the loop body,
                // is assembled.
                lstExecuteSql.Add(ReplacePlaceHolderInfo(statemetBuilder, planWorkShopVars));
                if (lstExecuteSql != null && lstExecuteSql.Count > 0)
                {
                    AppServiceContext.DbUtils.ExecuteBatch(ctx, lstExecuteSql, 1);
                }

                #region 取嵌套计划车间

                sbQuerySql = new StringBuilder();
                // Workshop nesting: distinct relation pairs of type 0 whose FPLANWORKSHOP also
                // appears as FPLANWORKSHOPR in tmpplanworkshop. The query reads them after the
                // batch has filled both tables.
                sbQuerySql.AppendLine(" select distinct t1.FPLANWORKSHOP PlanAreaId_Id,t1.FPLANWORKSHOPR PlanAreaRId_Id ");
                sbQuerySql.AppendFormat(" from {0} t1 ", tmpTableNames["planworkshop_r"]);
                sbQuerySql.AppendFormat(" inner join {0} t2 on t2.FPLANWORKSHOPR=t1.FPLANWORKSHOP ", tmpTableNames["tmpplanworkshop"]);
                sbQuerySql.AppendLine(" where t1.FRELATIONTYPE=0 ");
                sbQuerySql.AppendLine(" order by t1.FPLANWORKSHOP; ");

                dycCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbQuerySql.ToString(), new SqlParam[0]);
                // Set before the check, so it stays true whenever this query returns rows.
                isPaNesting = true;

                // The BOM crossing query runs only when no workshop nesting exists. Its result is
                // pruned by FilterNestingResult against the same relation table, so the temp
                // tables must still exist here.
                if (dycCollection.IsEmpty())
                {//车间嵌套没有结果 开始遍历查询物料表中子节点跨计划车间
                    sbQuerySql = new StringBuilder();
                    sbQuerySql.AppendLine(new SelectNestingResultAction(ctx) { SqlVarItemCollection = planWorkShopVars.SqlVarItemCollection, TmpTableNameCollection = tmpTableNames }.ToSqlString());
                    if (sbQuerySql.Length > 0)
                    {
                        dycCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, ReplacePlaceHolderInfo(sbQuerySql, planWorkShopVars), new SqlParam[0]);
                        dycCollection = FilterNestingResult(ctx, dycCollection, tmpTableNames["planworkshop_r"]);
                    }
                    isPaNesting = false;
                }

                // The tables are dropped only after both queries, since each query reads them.
                DBUtils.DropSessionTemplateTable(ctx, tmpTableNames["planworkshop_r"]);
                DBUtils.DropSessionTemplateTable(ctx, tmpTableNames["tmpplanworkshop"]);
                DBUtils.DropSessionTemplateTable(ctx, tmpTableNames["tmpbom"]);
                DBUtils.DropSessionTemplateTable(ctx, tmpTableNames["tmpitems"]);
                #endregion

                return dycCollection;
            }
        }

        /// <summary>
        /// 过滤BOM嵌套的没有嵌套的保留
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="results">结果</param>
        /// <param name="tableName">表名</param>
        protected virtual DynamicObjectCollection FilterNestingResult(Context ctx,DynamicObjectCollection results,string tableName)
        {
            // An empty input is returned unchanged without a query.
            if (results.IsEmpty())
            {
                return results;
            }

            StringBuilder sbSql = new StringBuilder();
            // Reads the relation rows whose FPLANWORKSHOP is one of the result rows'
            // SONPLANWORKSHOP_ID values.
            sbSql.AppendFormat(" SELECT A.FPLANWORKSHOP,A.FPLANWORKSHOPR FROM {0} AS A INNER JOIN  table(fn_StrSplit(@FID, ',', 1)) AS B ON A.FPLANWORKSHOP=B.FID",tableName).AppendLine();
            List<SqlParam> sqlParams = new List<SqlParam>() { new SqlParam("@FID", KDDbType.Int64AndId, results.Select(p => Convert.ToInt64(p["SONPLANWORKSHOP_ID"])).Distinct().ToArray()) };

            // Groups the result rows by the string 'son_father'. Keys compare as text, so ids must
            // render the same way from the reader and from the objects. Example: results (5,7) and
            // (5,8) with relation row (5,7) lose the (5,7) group and keep (5,8).
            Dictionary<string, IGrouping<string, DynamicObject>> dicResults = results.GroupBy(p => Convert.ToString(p["SONPLANWORKSHOP_ID"]) + "_" + Convert.ToString(p["FATHERPLANWORKSHOP_ID"])).ToDictionary(d => d.Key,d=>d);
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, sbSql.ToString(), sqlParams))
            {
                while (dataReader.Read())
                {
                    // 过滤已经嵌套车间保存的结果 Key说明SONPLANWORKSHOP_ID_FATHERPLANWORKSHOP_ID
                    string Key = string.Format("{0}_{1}",Convert.ToString(dataReader[0]), Convert.ToString(dataReader[1]));
                    IGrouping<string, DynamicObject> dyTmps = null;
                    // Each row of a matching group is removed from the passed collection itself,
                    // which is also the return value. The loop stops early once nothing is left.
                    if (dicResults.TryGetValue(Key, out dyTmps))
                    {
                        foreach(DynamicObject dyTem in dyTmps)
                        {
                            results.Remove(dyTem);
                            if (results.IsEmpty()) break;
                        }
                    }
                    if (results.IsEmpty()) break;
                }
            }

            return results;
        }

        /// <summary>
        /// 查询物料替代关系中跨计划车间的替代关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        protected virtual DynamicObjectCollection GetSubsNestingResult(Context ctx)
        {
            DynamicObjectCollection dycCollection = null;
            Dictionary<string, string> tmpTableNames = new Dictionary<string, string>();
            StringBuilder statemetBuilder = new StringBuilder();
            StringBuilder sbQuerySql = new StringBuilder();
            List<string> lstExecuteSql = new List<string>();
            using (new SessionScope())
            {
                // Two session temp tables hold substitute members and their conditions. The three
                // insert actions below fill them in one dialect block that runs before the query.
                string strTmpSubstitute = "(FSUBSID  int,FMATERIALID  int,FISMAIN  int,FGROUP  int)";
                string strTmpSubstituteConditions = "(FSUBSID  int,FBOMID int,FMATERIALID int,FISAPPLICABLEBOM int)";

                tmpTableNames.Add("#SUBSTITUTECONDITIONS", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_SUBSTITUTECONDITIONS", strTmpSubstituteConditions));
                tmpTableNames.Add("#SUBSTITUTE", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_SUBSTITUTE", strTmpSubstitute));
                //创建索引
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tmpTableNames["#SUBSTITUTE"], "FMATERIALID", "IDX_TM_SUBSTITUTE_FMATERIALID");
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tmpTableNames["#SUBSTITUTECONDITIONS"], "FMATERIALID", "IDX_TM_SUBSCONDITIONS_ITEMID");

                statemetBuilder.AppendLine("/*dialect*/");
                statemetBuilder.AppendLine("begin");
                statemetBuilder.AppendLine(new InsertSubsConditIsApplAction(ctx) { TmpTableNameCollection = tmpTableNames }.ToSqlString());
                statemetBuilder.AppendLine(new InsertSubsConditIsNotApplAction(ctx) { TmpTableNameCollection = tmpTableNames }.ToSqlString());
                statemetBuilder.AppendLine(new InsertSubStituteAction(ctx) { TmpTableNameCollection = tmpTableNames }.ToSqlString());
               
                statemetBuilder.AppendLine("end;");
                lstExecuteSql.Add(statemetBuilder.ToString());

                // Finds substitutes whose materials sit in more than one plan workshop. Inner C
                // has one row per substitute and distinct workshop, and HAVING COUNT > 1 keeps
                // substitutes with two or more. Example: substitute 10 with A and B in workshop 1
                // and C in workshop 2 gives C rows (10,1) and (10,2). All three members are then
                // returned with their workshops, ordered by substitute.
                sbQuerySql.AppendLine("\r\n---查找出替代关系中物料不在同一计划车间的替代关系---\r\n");
                sbQuerySql.AppendLine("/*dialect*/");
                sbQuerySql.AppendLine($"\r\nselect A.FSUBSID Substitute_Id,A.FMATERIALID Material_Id,B.FPLANWORKSHOP PlanWorkshop_Id from {tmpTableNames["#SUBSTITUTE"]} A");
                sbQuerySql.AppendLine("\r\ninner join T_BD_MATERIALPLAN B on A.FMATERIALID=B.FMATERIALID ");
                sbQuerySql.AppendLine("\r\nwhere A.FSUBSID in ");
                sbQuerySql.AppendLine("\r\n(");
                sbQuerySql.AppendLine("\r\n\tselect C.FSUBSID from ");
                sbQuerySql.AppendLine("\r\n\t(");
                sbQuerySql.AppendLine($"\r\n\t\tselect t1.FSUBSID FSUBSID,t2.FPLANWORKSHOP FPLANWORKSHOP from {tmpTableNames["#SUBSTITUTE"]} t1");
                sbQuerySql.AppendLine("\r\n\t\tinner join T_BD_MATERIALPLAN t2 on t1.FMATERIALID=t2.FMATERIALID ");
                sbQuerySql.AppendLine("\r\n\t\tgroup by t1.FSUBSID,t2.FPLANWORKSHOP ");
                sbQuerySql.AppendLine("\r\n\t) C");
                sbQuerySql.AppendLine("\r\n\tgroup by C.FSUBSID having COUNT(C.FSUBSID)>1");
                sbQuerySql.AppendLine("\r\n)");
                sbQuerySql.AppendLine("\r\norder by A.FSUBSID");

                if (lstExecuteSql != null && lstExecuteSql.Count > 0)
                {
                    AppServiceContext.DbUtils.ExecuteBatch(ctx, lstExecuteSql, 1);
                }

                if (sbQuerySql != null && sbQuerySql.ToString().Length > 0)
                {
                    dycCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbQuerySql.ToString(), new SqlParam[0]);
                }

                // The temp tables are dropped after the query has read #SUBSTITUTE.
                DBUtils.DropSessionTemplateTable(ctx, tmpTableNames["#SUBSTITUTE"]);
                DBUtils.DropSessionTemplateTable(ctx, tmpTableNames["#SUBSTITUTECONDITIONS"]);

                return dycCollection;
            }
        }

        /// <summary>
        /// 初始化相关临时表
        /// </summary>
        /// <param name="ctx">上下文</param>
        private Dictionary<string, string> GenerateAllTmpTableName(Context ctx)
        {
            // The keys planworkshop_r, tmpplanworkshop, tmpbom and tmpitems are what the nesting
            // actions and queries look up. Each table gets an index on its lookup columns, and
            // GetNestingResult drops all four after reading.
            Dictionary<string, string> tmpTableNames = new Dictionary<string, string>();
            //物料及其临时排序
            string strTmpWSRelation = "(FPLANWORKSHOP int,FPLANWORKSHOPR int,FRELATIONTYPE int)";
            string strTmpWSRelationFlag = "(FPLANWORKSHOP int,FPLANWORKSHOPR int,FFLAG int)";
            string strTmpBomRelation = "(FBOMID  int,FFATHERMATERIALID  int,FCHILDMATERIALID  int)";
            string strTmpItems = "(FMATERIALID int ,FPLANWORKSHOPID int)";
            tmpTableNames.Add("planworkshop_r", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_PLANWSRELATION", strTmpWSRelation));
            tmpTableNames.Add("tmpplanworkshop", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_PLANWSRELATIONFLAG", strTmpWSRelationFlag));
            tmpTableNames.Add("tmpbom", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_PLANWSBOMRELATION", strTmpBomRelation));
            tmpTableNames.Add("tmpitems", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_PLANWSMATERIALMAP", strTmpItems));
            //创建索引
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tmpTableNames["planworkshop_r"],
                "FPLANWORKSHOP",
                "IDX_TM_PLANWSRELATION_WORKSHOP");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tmpTableNames["tmpplanworkshop"], "FPLANWORKSHOP",
                "IDX_TM_WSRELATIONFLAG_WORKSHOP");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tmpTableNames["tmpbom"],
                "FFATHERMATERIALID,FCHILDMATERIALID", "IDX_TM_PLANWSBRELATION_PARENT");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tmpTableNames["tmpitems"], "FMATERIALID",
                "IDX_TM_PLANWSMATERIALMAP_ITEM");
            return tmpTableNames;
        }

        /// <summary>
        /// 计划车间校验-声明变量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="planWorkShopVars">计划车间变量集合</param>
        protected string PlanWorkshopCheck_InitVariable(Context ctx, ref SqlVarDefStatement planWorkShopVars)
        {
            StringBuilder statementBuilder = new StringBuilder();
            // Clearing first means the declaration holds exactly whileExists and flag, both Int32,
            // which are the two names GetNestingResult looks up.
            planWorkShopVars.SqlVarItemCollection.Clear();
            SqlVarItem sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "whileExists", DbType = DbType.Int32 };
            planWorkShopVars.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "flag", DbType = DbType.Int32 };
            planWorkShopVars.SqlVarItemCollection.Add(sqlVarItem);
            // Returns only the declarations; the caller writes begin after them.
            statementBuilder.AppendLine(planWorkShopVars.ToSqlString());
            return statementBuilder.ToString();
        }

        /// <summary>
        /// 把模版中的占位符替换成真正的变量
        /// </summary>
        /// <param name="sbSql"></param>
        /// <param name="planWorkShopVars"></param>
        /// <returns></returns>
        private string ReplacePlaceHolderInfo(StringBuilder sbSql, SqlVarDefStatement planWorkShopVars)
        {
            // Each placeholder is used as a regular-expression pattern and each variable name as a
            // replacement string, so both are read with Regex syntax and matched ignoring case. A
            // placeholder contained within another would also be replaced inside it.
            string resultSql = sbSql.ToString();
            foreach (var item in planWorkShopVars.SqlVarItemCollection)
            {

                resultSql = Regex.Replace(resultSql, item.PlaceHolderName, item.VarName, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            }
            return resultSql;
        }
      
        /// <summary>
        /// 获取绘图数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="showOption">显示项</param>
        private List<DynamicObjectCollection> GetGraphData(Context ctx,
            ShowPlanAreaGraphOption showOption)
        {
            SqlVarDefStatement variable = new SqlVarDefStatement(ctx);
            Dictionary<string, string> tempTableName = new Dictionary<string, string>();
            List<string> sqlArray = new List<string>();
            StringBuilder sbSql = new StringBuilder();
            using (SessionScope scopes = new SessionScope())
            {
                //建立表，表中插入当前计划范围及其下级计划范围
                string strTmpNode = "(FNodeId int,FNodeName nvarchar(80),FNodeCode int,FNodeLevelSeq  int,FNodeShowType int)";
                string strTmpNodeLink = "(FNodeId int,FNodeParent int)";
                string strTmpRange = "(FID int)";
                tempTableName.Add("#Node", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_PLANAREANODE", strTmpNode));
                tempTableName.Add("#NodeLink",
                    DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_PLANAREANODELINK", strTmpNodeLink));
                tempTableName.Add("#NodeRange", DBUtils.CreateSessionTemplateTable(ctx, "TM_MFG_FID", strTmpRange));
                //创建索引
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#Node"], "FNodeId",
                    "IDX_TM_PLANAREANODE_FNODEID");
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#NodeLink"], "FNodeId",
                    "IDX_TM_PLANAREANDLINK_PARENT");
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#NodeRange"], "FID",
                    "IDX_MFG_FID_ID");               

                #region 插入节点，不含节点深度计算
                sbSql.Clear();
                // GetGraphData_Variable emits the declarations and the opening begin that the end
                // below closes.
                sbSql.AppendLine("/*dialect*/");
                sbSql.AppendLine(GetGraphData_Variable(ctx, ref variable));
                // Nodes are chosen by the org list and the current area; depth is not computed at
                // this step.
                sbSql.AppendLine(new InsertNodeAction(ctx)
                {
                    TmpTableNameCollection = tempTableName,
                    FilterList = showOption.PrdOrgIds      //组织集合
                    ,CurrentPlanAreaId = showOption.CurrentPAId
                }.ToSqlString());
                // 0 is passed as the sale area id when no approved, enabled sale area exists.
                long saleFalg = 0;
                DynamicObject salePlanArea = LoadSalePlanArea(ctx);
                if (salePlanArea != null)
                {
                    saleFalg = Convert.ToInt64(salePlanArea["Id"]);
                }
                // Lock information is not computed here, and runnable marking is on when either
                // display option is set.
                sbSql.AppendLine(new PlanAreaAction.PlanAreaTopoGraphData.UpdateNodeShowTypeAction(ctx)
                {
                    TmpTableNameCollection = tempTableName,
                    PlanAreaId = showOption.CurrentPAId,
                    IsShowByLockInfo = false,     //范围解锁信息不需要计算
                    IsShowCanRunInfo = showOption.IsShowByLockInfo || showOption.IsShowCanRunInfo,      //MRP可运范围需要计算
                    SalePlanAreaId = saleFalg
                }.ToSqlString());
                // Links are inserted only after the node rows exist.
                sbSql.AppendLine(new InsertNodeLinkAction(ctx) { TmpTableNameCollection = tempTableName }.ToSqlString());
                #endregion
                // Level codes are assigned by a loop of at most 25 passes. If updatecount is still
                // above 0 afterwards, the limit was reached.
                sbSql.AppendLine(GetGraphData_GenerateLevelCode(ctx, variable, tempTableName));
                // Sequences are generated only when the level loop ended because nothing more was
                // updated. If it stopped at 25 levels with updates pending, #Node is emptied, so
                // GetPWSTopoGraphXml sees no nodes and fails.
                sbSql.AppendLine(new SqlIfStatement(ctx, $@" {variable.SqlVarItemCollection["updatecount"].PlaceHolderName}=0 ", () => GetGraphData_GenerateLevelSeq(ctx, variable, tempTableName)).ToSqlString());  //是否需要生成层级序列
                sbSql.AppendLine(new SqlIfStatement(ctx, $@" {variable.SqlVarItemCollection["updatecount"].PlaceHolderName}>0 ", () => TruncateSqlChange(ctx, tempTableName["#Node"])).ToSqlString());
                sbSql.AppendLine("end;");
                // Placeholders become variable names before the single batch runs.
                sqlArray.Add(ReplacePlaceHolderInfo(sbSql, variable));
                if (sqlArray != null && sqlArray.Count > 0)
                {
                    AppServiceContext.DbUtils.ExecuteBatch(ctx, sqlArray, 1);
                }

                List<DynamicObjectCollection> lstDyTopoGraph = new List<DynamicObjectCollection>();
                sbSql.Clear();
                // Both tables are read back whole after the batch, nodes first, matching the
                // indexes GetPWSTopoGraphXml uses.
                sbSql.AppendLine($@"select * from {tempTableName["#Node"]};");
                lstDyTopoGraph.Add(AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString()));
                sbSql.Clear();
                sbSql.AppendLine($@"select * from {tempTableName["#NodeLink"]};");
                lstDyTopoGraph.Add(AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString()));


                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#Node"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#NodeLink"]);
                return lstDyTopoGraph;
            }
        }

        /// <summary>
        /// 生成当前节点及附属节点层级代码返回SQL
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="variable">临时变量区</param>
        /// <param name="tempTableName">临时表名</param>
        private string GetGraphData_GenerateLevelCode(Context ctx, SqlVarDefStatement variable,
            Dictionary<string, string> tempTableName)
        {
            StringBuilder statementBuilder = new StringBuilder();
            // level starts at 0 and updatecount at 1, so the first pass always runs. Each pass
            // updates node levels, sets updatecount from that update and raises level. At most 25
            // passes run (level 0 to 24), so after the loop level equals the number of passes,
            // which GetGraphData_GenerateLevelSeq uses as its layer count.
            statementBuilder.AppendLine(new SqlWhileStatement(ctx,
                $@" ({variable.SqlVarItemCollection["updatecount"].PlaceHolderName} > 0 and {variable.SqlVarItemCollection["level"].PlaceHolderName}<25) ", () =>
                {
                    StringBuilder whileSql = new StringBuilder();
                    whileSql.AppendLine(new UpdateNodeAction(ctx)
                    {
                        SqlVarItemCollection = variable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());
                    whileSql.AppendLine(new VarSetUpdateCountAction(ctx)
                    {
                        SqlVarItemCollection = variable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());
                    whileSql.AppendLine(new SqlVarEvalStatement(ctx)
                    {
                        SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                        VarName = variable.SqlVarItemCollection["level"].VarName,
                        Value = $@"{variable.SqlVarItemCollection["level"].PlaceHolderName}+1"
                    }.ToSqlString());
                    return whileSql.ToString();
                }
            ).ToSqlString());
            return statementBuilder.ToString();
        }

        /// <summary>
        /// 生成层级序列主函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="variable">临时变量区</param>
        /// <param name="tempTableName">临时表名</param>
        private string GetGraphData_GenerateLevelSeq(Context ctx, SqlVarDefStatement variable,
            Dictionary<string, string> tempTableName)
        {
            StringBuilder statementBuilder = new StringBuilder();
            // On databases other than SQL Server, levelSeq is set by a separate statement. On SQL
            // Server, levelSeq and tmpLevelSeq change only if the update actions' own SQL assigns
            // them; otherwise they keep their initial 0.
            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                statementBuilder.AppendLine(new PlanAreaAction.PlanAreaTopoGraphData.VarSetLevelSeqAction(ctx)
                {
                    SqlVarItemCollection = variable.SqlVarItemCollection,
                    TmpTableNameCollection = tempTableName
                }.ToSqlString());
            }
            //先更新第一层
            statementBuilder.AppendLine(new UpdateNodeSeqFirstAction(ctx)
            {
                SqlVarItemCollection = variable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            }.ToSqlString());
            // The outer loop walks the layers: i starts at 0 and runs while below level, so a tree
            // three levels deep gives passes for i = 0, 1 and 2. Each pass resets j to 1 and
            // tmpLevelSeq to 0, runs the inner loop, then copies tmpLevelSeq into levelSeq for the
            // next layer.
            statementBuilder.AppendLine(new SqlWhileStatement(ctx,
                $@"{variable.SqlVarItemCollection["i"].PlaceHolderName}<{variable.SqlVarItemCollection["level"].PlaceHolderName}",
                () =>
                {
                    StringBuilder whileSql = new StringBuilder();
                    whileSql.AppendLine(new SqlVarEvalStatement(ctx)
                    {
                        SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                        VarName = variable.SqlVarItemCollection["j"].VarName,
                        Value = "1"
                    }.ToSqlString());
                    whileSql.AppendLine(new SqlVarEvalStatement(ctx)
                    {
                        SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                        VarName = variable.SqlVarItemCollection["tmpLevelSeq"].VarName,
                        Value = "0"
                    }.ToSqlString());
                    // The inner loop runs for j = 1 to levelSeq and updates node sequences within
                    // the current layer. The tmpLevelSeq value gathered here becomes the next
                    // layer's bound.
                    whileSql.AppendLine(new SqlWhileStatement(ctx,
                        $@"{variable.SqlVarItemCollection["j"].PlaceHolderName}<={variable.SqlVarItemCollection["levelSeq"].PlaceHolderName}",
                        () =>
                        {
                            StringBuilder whileSql2 = new StringBuilder();
                            whileSql2.AppendLine(new UpdateNodeSeqAction(ctx)
                            {
                                SqlVarItemCollection = variable.SqlVarItemCollection,
                                TmpTableNameCollection = tempTableName
                            }.ToSqlString());
                            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
                            {
                                whileSql2.AppendLine(new PlanAreaAction.PlanAreaTopoGraphData.VarSetTmpLevelSeq(ctx)
                                {
                                    SqlVarItemCollection = variable.SqlVarItemCollection,
                                    TmpTableNameCollection = tempTableName
                                }.ToSqlString());
                            }
                            whileSql2.AppendLine(new SqlVarEvalStatement(ctx)
                            {
                                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                                VarName = variable.SqlVarItemCollection["j"].VarName,
                                Value = $@"{variable.SqlVarItemCollection["j"].PlaceHolderName}+ 1"
                            }.ToSqlString());
                            return whileSql2.ToString();
                        }
                    ).ToSqlString());
                    //更新层级序表 等于   级序表中同父同层级的，j层的序号累加max(j-1) 父级节点的minseq  层级累加1    i的赋值为层级序表的最大级化为i的值
                    whileSql.AppendLine(new SqlVarEvalStatement(ctx)
                    {
                        SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                        VarName = variable.SqlVarItemCollection["levelSeq"].VarName,
                        Value = $@"{variable.SqlVarItemCollection["tmpLevelSeq"].PlaceHolderName}"
                    }.ToSqlString());
                    whileSql.AppendLine(new SqlVarEvalStatement(ctx)
                    {
                        SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                        VarName = variable.SqlVarItemCollection["i"].VarName,
                        Value = $@"{variable.SqlVarItemCollection["i"].PlaceHolderName}+1"
                    }.ToSqlString());
                    return whileSql.ToString();
                }
            ).ToSqlString());
            return statementBuilder.ToString();
        }

        /// <summary>
        ///  计划范围拓扑图-声明变量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="variable">变量集合</param>
        private string GetGraphData_Variable(Context ctx, ref SqlVarDefStatement variable)
        {
            StringBuilder statementBuilder = new StringBuilder();
            statementBuilder.Clear();
            // Declares six Int32 variables: level, updatecount, levelSeq, tmpLevelSeq, i and j.
            SqlVarItem sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "level", DbType = DbType.Int32 };
            variable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "updatecount", DbType = DbType.Int32 };
            variable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "levelSeq", DbType = DbType.Int32 };
            variable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "tmpLevelSeq", DbType = DbType.Int32 };
            variable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "i", DbType = DbType.Int32 };
            variable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "j", DbType = DbType.Int32 };
            variable.SqlVarItemCollection.Add(sqlVarItem);
            statementBuilder.AppendLine(variable.ToSqlString());
            // begin is written here, after the declarations, so the caller writes no begin of its
            // own and must close the block with end.
            statementBuilder.AppendLine("begin");
            // Initial values are level 0, updatecount 1 so the level loop enters, tmpLevelSeq 0, j
            // 1, levelSeq 0 and i 0.
            statementBuilder.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = variable.SqlVarItemCollection["level"].VarName,
                Value = "0"
            }.ToSqlString());
            statementBuilder.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = variable.SqlVarItemCollection["updatecount"].VarName,
                Value = "1"
            }.ToSqlString());
            statementBuilder.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = variable.SqlVarItemCollection["tmpLevelSeq"].VarName,
                Value = "0"
            }.ToSqlString());
            statementBuilder.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = variable.SqlVarItemCollection["j"].VarName,
                Value = "1"
            }.ToSqlString());
            statementBuilder.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = variable.SqlVarItemCollection["levelSeq"].VarName,
                Value = "0"
            }.ToSqlString());
            statementBuilder.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = variable.SqlVarItemCollection["i"].VarName,
                Value = "0"
            }.ToSqlString());
            return statementBuilder.ToString();
        }

        /// <summary>
        /// 更改临时表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableName">需要更改的表</param>
        private string TruncateSqlChange(Context ctx, string tableName)
        {
            string strResult = string.Empty;
            // SQL Server gets a truncate. Other databases get a delete run through execute
            // immediate, with any trailing semicolon removed before the text is quoted. The
            // statement is emitted inside the batch's begin…end block.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                strResult = string.Format("truncate table {0};", tableName);
                return strResult;
            }
            strResult = string.Format("delete  from {0}", tableName);
            return string.Format("execute immediate '{0}';", strResult.TrimEnd(new[] { ';' }));
        }
    
        /// <summary>
        /// True when none of the selected plan areas is already on the wizard's FEntityPWS entry
        /// (field FPlanArea), so the caller may add them all.
        /// </summary>
        public bool IsPAConstainsSelectIds(Context ctx, BusinessInfo businessInfo, DynamicObject dataObject, List<long> selectIds)
        {
            // An empty selection means nothing conflicts.
            if (ListUtils.IsEmpty(selectIds))
            {
                return true;
            }
            Entity entity = businessInfo.GetEntity("FEntityPWS");
            Kingdee.BOS.Core.Metadata.FieldElement.Field field = businessInfo.GetField("FPlanArea");
            DynamicObjectCollection rows = entity.DynamicProperty.GetValue(dataObject) as DynamicObjectCollection;
            // A missing entry collection or missing FPlanArea field also yields true.
            if (rows == null || field == null)
            {
                return true;
            }
            HashSet<long> existIds = new HashSet<long>();
            // Collects the Id of each row's FPlanArea reference, skipping rows without one.
            // Example: with rows 3 and 5, selection [1,5] returns false and selection [1,2]
            // returns true.
            foreach (DynamicObject row in rows)
            {
                DynamicObject planArea = field.DynamicProperty.GetValue(row) as DynamicObject;
                if (planArea != null)
                {
                    existIds.Add(Convert.ToInt64(planArea["Id"]));
                }
            }
            return !selectIds.Any(existIds.Contains);
        }
}
}
