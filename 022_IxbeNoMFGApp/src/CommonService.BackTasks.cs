/*
 * Submits background compute tasks to the platform back-app service and reports their progress,
 * and also supplies shared lookups: a platform base-data parameter, BOM reference checks per form,
 * organization names, user-to-staff links, the production and subcontract orders raised from a
 * sale order line, and the rows of an order chart. Both submit methods fill a BackAppTask the same
 * way: they set the executor class by name, put the parameters in a Properties dictionary,
 * serialize them, stamp the ComputeId and submit. The ComputeId they return is the key that
 * GetBackTaskInfo takes to poll the task. The order chart is built by expanding the root bill's
 * BOM and hanging the related orders on the expanded nodes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Computing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.MFG.Contracts.ENG;
using Kingdee.BOS.Log;
using IxbeNo.Core.MFG.Common;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;

namespace IxbeNo.MFG.App
{
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// Returns the ComputeId that identifies the submitted task. When the caller leaves it
        /// blank, a new GUID string is written back into taskParam, so the caller's object holds
        /// the same id afterwards.
        /// </summary>
        public string SendCommonBackTask(Context ctx, MfgBackAppTaskParam taskParam)
        {
            if (string.IsNullOrWhiteSpace(taskParam.ComputeId))
            {
                taskParam.ComputeId = Guid.NewGuid().ToString();
            }

            //后台计算任务服务
            var service = AppServiceContext.GetService<Kingdee.BOS.Contracts.Computing.IBackAppService>();
            var task = new BackAppTask();
            task.BOSContext = ctx;
            task.OriginatorId = ctx.UserId; //任务设计人
                                            //最终任务处理类
            var executorType = TypesContainer.GetOrRegister("IxbeNo.MFG.App.ServiceModel.Compute.CommonComputeTask,IxbeNo.MFG.App.ServiceModel");
            task.ExecutorType = executorType;
            task.Title = taskParam.TaskName;

            //提交的参数
            var pams = new Dictionary<string, object>();
            // The whole parameter object travels under a single key. The executor must read it
            // back with exactly the key "MfgBackAppTaskParam".
            pams.Add("MfgBackAppTaskParam", taskParam);

            // Properties are assigned before SerializeProperties runs, so the serialized payload
            // is this dictionary.
            task.Properties = pams;
            task.Status = ComputeStatus.Waiting;
            task.Priority = taskParam.Priority;
            task.SerializeProperties(false);//反射游离对象字段的值
            task.ComputeId = taskParam.ComputeId;
            service.SubmitTask(ctx, task);

            return taskParam.ComputeId;
        }

        /// <summary>
        /// Convenience wrapper. It reuses the generic ServiceCalssName and ServiceMethodName fields
        /// to carry the form id and the common policy number, which SendCommonPolicyBackTask maps
        /// back to named properties. Priority is fixed at AboveNormal. A blank computeId is
        /// replaced by a GUID downstream.
        /// </summary>
        public string SendMfgCommonPolicyBackTask(Context ctx, string computeId, string taskname, string fromId, string CommonPolicyNumber, OperateOption paramOption)
        {
            var param = new MfgBackAppTaskParam();
            //表单标识
            param.ServiceCalssName = fromId;
            //常规政策编号
            param.ServiceMethodName = CommonPolicyNumber;
            param.OtherOption = paramOption ?? OperateOption.Create();//此对象外部可传值，需判空
            if (string.IsNullOrWhiteSpace(taskname))
            {
                // A blank or whitespace name falls back to this fixed title, so the task always
                // has a title.
                taskname = "MFG COMMONPOLICY BACKTASK";
            }
            param.Priority = ComputePriority.AboveNormal;
            param.ComputeId = computeId;
            param.TaskName = taskname;

            return SendCommonPolicyBackTask(ctx, param);
        }

        /// <summary>
        /// 基础计划公共计算后台任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskParam"></param>
        /// <returns></returns>
        public string SendCommonPolicyBackTask(Context ctx, MfgBackAppTaskParam taskParam)
        {
            if (string.IsNullOrWhiteSpace(taskParam.ComputeId))
            {
                taskParam.ComputeId = Guid.NewGuid().ToString();
            }

            //当前常规政策后台计算任务
            var service = AppServiceContext.GetService<Kingdee.BOS.Contracts.Computing.IBackAppService>();
            var task = new BackAppTask();
            task.BOSContext = ctx;
            task.OriginatorId = ctx.UserId; //任务设计人
                                            //最终任务处理类
            var executorType = TypesContainer.GetOrRegister("IxbeNo.MFG.App.ServiceModel.Compute.CommonPolicyComputeTask,IxbeNo.MFG.App.ServiceModel");
            task.ExecutorType = executorType;
            task.Title = taskParam.TaskName;

            //提交的参数
            var pams = new Dictionary<string, object>();
            //计算公式相关参数
            pams.Add("FormId", taskParam.ServiceCalssName);
            // ServiceMethodName carries the policy number here, as set by
            // SendMfgCommonPolicyBackTask.
            pams.Add("CommonPolicyNumber", taskParam.ServiceMethodName);

            // The null check is repeated because callers can reach this method directly, without
            // the wrapper's default.
            pams.Add("ParamOption", taskParam.OtherOption ?? OperateOption.Create());

            task.Properties = pams;
            task.Status = ComputeStatus.Waiting;
            task.Priority = taskParam.Priority;
            task.SerializeProperties(false);//反射游离对象字段的值
            task.ComputeId = taskParam.ComputeId;
            service.SubmitTask(ctx, task);

            return taskParam.ComputeId;
        }

        /// <summary>
        /// Returns the platform's simplified task record for a ComputeId returned by either submit
        /// method.
        /// </summary>
        public SimplifySimpleComputeTask GetBackTaskInfo(Context ctx, string computeId)
        {
            var service = AppServiceContext.GetService<Kingdee.BOS.Contracts.Computing.IBackAppService>();
            return service.GetSimplifyTask(ctx, computeId);
        }

        public T GetMfgCommonParamByMeta<T>(Context ctx, string formId, string paramSetKey, string paramName, T defValue = default(T))
        {
            // Thin pass-through. When the parameter is not found, defValue is what the utility
            // receives as the fallback.
            return AppServiceContext.Utils.GetMfgCommonParamByMeta<T>(ctx, formId, paramSetKey, paramName, defValue);
        }

        /// <summary>
        /// 查询平台参数启用禁用基础资料的归属业务组织参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        public bool IsEnabledForbidOrgQuery(Context ctx)
        {
            //获取平台系统参数中基础资料查询中组织是否通过授权范围来控制参数列表
            bool isEnabledForbidOrgQuery = false;
            IBasePlatService basePlatService = AppServiceContext.GetService<IBasePlatService>();
            var result = basePlatService.GetBasePlatSysParam(ctx);
            // A null parameter result is treated as disabled, so the method returns false rather
            // than throwing.
            if (result != null && result.IsEnabledForbidOrgQuery)
            {
                isEnabledForbidOrgQuery = true;
            }
            return isEnabledForbidOrgQuery;
        }

        /// <summary>
        /// 单据反审核BOM更改后,此BOM属性变更或引用是否需要提示
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formID">FormID</param>
        /// <param name="bomId">BOM的Id</param>
        /// <returns>是否需要提示</returns>
        public bool CheckBomRefItemsIsNeedWarm(Context ctx, string formID, long bomId)
        {
            string sql = string.Empty;
            // 返回是否需要提示
            bool isNeedWarm = false;
            int count = 0;
            // The value is only trimmed, not lower-cased. Case is ignored by the EqualsIgnoreCase
            // checks below. A null formID throws at Trim.
            string formIDToLow = formID.Trim();
            if (StringUtils.EqualsIgnoreCase(formIDToLow,"PRD_PPBOM"))
            {
                // The production, subcontract and MO queries all count bills that are not
                // cancelled (FCANCELSTATUS 'A') and whose FDOCUMENTSTATUS is not 'Z', with at
                // least one row referencing the BOM whose FSTATUS is not '6' or '7'. This one
                // reaches the BOM through the pick-list entries joined to the MO rows.
                sql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_PRD_MO A INNER JOIN 
                                     (SELECT B.FSTATUS, B.FID,C.FBOMID FROM T_PRD_MOENTRY_A B 
                                     INNER JOIN T_PRD_PPBOMENTRY C ON C.FMOENTRYID = B.FENTRYID)M
                                      ON A.FID = M.FID AND M.FBOMID=@BOMID
                                      WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND M.FSTATUS NOT IN('6','7')";
            }
            else if(StringUtils.EqualsIgnoreCase(formIDToLow, "SUB_PPBOM"))
            {
                // The same filter as the production case, but the subcontract order rows are
                // matched through T_SUB_PPBOMENTRY.FSUBREQENTRYID.
                sql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_SUB_REQORDER A INNER JOIN 
                                     (SELECT B.FSTATUS, B.FID,C.FBOMID FROM T_SUB_REQORDERENTRY B 
                                     INNER JOIN T_SUB_PPBOMENTRY C ON C.FSUBREQENTRYID= B.FENTRYID)M
                                      ON A.FID = M.FID AND M.FBOMID=@BOMID
                                      WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND M.FSTATUS NOT IN('6','7')";

            }
            else if (StringUtils.EqualsIgnoreCase(formIDToLow, "PRD_MO"))
            {
                // Here the BOM is read from the MO entry itself, and the row status comes from
                // T_PRD_MOENTRY_A.
                sql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_PRD_MO A INNER JOIN 
                                           (select B.FID,C.FSTATUS,B.FBOMID from T_PRD_MOENTRY B 
                                             inner join T_PRD_MOENTRY_A C ON B.FENTRYID=C.FENTRYID)M
                                             ON A.FID = M.FID AND M.FBOMID=@BOMID
                                              WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND M.FSTATUS NOT IN('6','7')";
            }
            else if (StringUtils.EqualsIgnoreCase(formIDToLow, "SUB_SUBREQORDER"))
            {
                sql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_SUB_REQORDER A INNER JOIN T_SUB_REQORDERENTRY B 
                                                   ON A.FID=B.FID AND B.FBOMID =@BOMID
                                                    WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND B.FSTATUS NOT IN('6','7')";

            }
            else if (StringUtils.EqualsIgnoreCase(formIDToLow, "ENG_BOM"))
            {
                // Counts BOMs with FFORBIDSTATUS 'A' whose child rows or co/by-product rows
                // reference the BOM.
                sql = @" SELECT COUNT(*) AS FREFCOUNT FROM T_ENG_BOM T1 
				            		FULL JOIN T_ENG_BOMCHILD T2 ON T1.FID = T2.FID
					            	FULL JOIN T_ENG_BOMCOBY T3 ON T1.FID = T3.FID
					            	WHERE  T1.FFORBIDSTATUS ='A'
					            	AND(T2.FBOMID=@BOMID OR T3.FBOMID=@BOMID)";

            }
            else 
            {
                // 其他单据无需提示
                return false;
            }
            // The same @BOMID parameter feeds whichever query was chosen. The long id is bound
            // with an AnsiString type.
            SqlParam param = new SqlParam("@BOMID", KDDbType.AnsiString, bomId);
            using (IDataReader reader = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(ctx, sql, param))
            {
                // COUNT(*) returns one row, so the loop runs once and count holds that value.
                while (reader.Read())
                {

                    count = Convert.ToInt32(reader[0].ToString());
                }
            }
            // For example, a count of 2 returns true and a count of 0 returns false.
            if (count > 0)
            {
                isNeedWarm = true;
            }
            return isNeedWarm;
        }

        /// <summary>
        /// Returns org id to localized name. An empty input gets an empty dictionary without
        /// querying the database.
        /// </summary>
        public Dictionary<long, string> GetOrgName(Context ctx, List<long> orgIds)
        {
            Dictionary<long, string> dictOrgName = new Dictionary<long, string>();
            if (ListUtils.IsEmpty(orgIds))
            {
                return dictOrgName;
            }

            QueryBuilderParemeter queryBuilderParam = new QueryBuilderParemeter();
            List<SqlParam> sqlParamList = new List<SqlParam>();
            // Joins the query to the table produced by fn_StrSplit over @FORGIDS on FORGID, so
            // only the requested ids come back.
            ExtJoinTableDescription extJoin = new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@FORGIDS,',',1))",
                TableNameAs = "SPA",
                FieldName = "FID",
                ScourceKey = "FORGID"
            };
            queryBuilderParam.ExtJoinTables.Add(extJoin);
           
           // The ids are passed as one udt_inttable parameter rather than being concatenated into
           // the SQL text.
           sqlParamList.Add(new SqlParam("@FORGIDS", KDDbType.udt_inttable, orgIds.ToArray()));

            // Restricts the names to the current user's locale, so each org yields at most one
            // name per language.
            queryBuilderParam.FilterClauseWihtKey = $"FLOCALEID={ctx.UserLocale.LCID}";
            queryBuilderParam.FormId = $"BD_SupplyOrg";
            queryBuilderParam.SelectItems.Add(new SelectorItemInfo("FNAME"){PropertyName = "FNAME"});
            queryBuilderParam.SelectItems.Add(new SelectorItemInfo("FORGID") { PropertyName = "FORGID" });
            var dynamicCollection = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParam,sqlParamList);
            if (ListUtils.IsEmpty(dynamicCollection))
            {
                return dictOrgName;
            }
            long orgId;
            string orgName;
            foreach (DynamicObject item in dynamicCollection)
            {
                orgId = item.GetDynamicValue<long>("FORGID", 0);
                orgName = item.GetDynamicValue<string>("FNAME");
                // If an org id repeats, the first name read is kept and later ones are ignored.
                if (!dictOrgName.Keys.Contains(orgId))
                {
                    dictOrgName.Add(orgId, orgName);
                }
            }
            return dictOrgName;
        }

        /// <summary>
        /// 获取用户关联的员工岗位信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<DynamicObject> GetUserLinkInfo(Context ctx, long userId)
        {
            // Follows the user's linked person (FTYPE '1') to employee info and then to staff with
            // FFORBIDSTATUS 'A' and FDOCUMENTSTATUS 'C'. The LEFT JOIN leaves OPERATORID null when
            // the staff has no operator entry, and it yields one row per operator entry when there
            // are several.
            string sql = @"SELECT T.FSTAFFID,T.FPOSTID,T.FEMPINFOID,T.FDEPTID,T.FUSEORGID,O.FENTRYID AS OPERATORID FROM T_SEC_USER R
            INNER JOIN T_HR_EMPINFO C  ON R.FLINKOBJECT=C.FPERSONID AND R.FTYPE='1' INNER JOIN T_BD_STAFF T ON C.FID=T.FEMPINFOID AND T.FFORBIDSTATUS='A' AND T.FDOCUMENTSTATUS='C'
            LEFT JOIN T_BD_OPERATORENTRY O ON T.FSTAFFID=O.FSTAFFID
            WHERE R.FUSERID = @USERID";

            var parameters = new SqlParam[] {
                new SqlParam("@USERID", KDDbType.Int64, userId)
            };
            DynamicObjectCollection dyns
                = AppServiceContext.DBService.ExecuteDynamicObject
                (ctx, sql, paramList: parameters);
            return dyns.ToList();
        }

        /// <summary>
        /// 获取销售订单分录关联的生产订单及委外订单信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="soEntryId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSaleOrderRootMOInfo(Context ctx, long soEntryId)
        {
            // Unions MO rows and subcontract request rows whose source bill type is SAL_SaleOrder,
            // then keeps those sourced from the given sale order line, newest date first. The MO
            // branch takes FSRCBILLENTRYID from the entry table and needs matching _A and _Q rows.
            // The subcontract branch takes it from the _A table.
            string sql = @"
SELECT TT.FENTRYID, TT.FBILLNO, TT.FFORMID AS FBILLTYPE, TT.FSEQ, TT.FDATE
  FROM T_SAL_ORDERENTRY TS
 INNER JOIN (SELECT M1.FID,
                    M2.FENTRYID,
                    M2.FSRCBILLENTRYID,
                    M1.FBILLNO,
                    M2.FSEQ,
                    M1.FFORMID,
                    M1.FDATE
               FROM T_PRD_MO M1
              INNER JOIN T_PRD_MOENTRY M2
                 ON M1.FID = M2.FID
              INNER JOIN T_PRD_MOENTRY_A M3
                 ON M2.FENTRYID = M3.FENTRYID
              INNER JOIN T_PRD_MOENTRY_Q M4
                 ON M3.FENTRYID = M4.FENTRYID
              WHERE M2.FSRCBILLTYPE = 'SAL_SaleOrder'
             UNION ALL
             SELECT S1.FID,
                    S2.FENTRYID,
                    S3.FSRCBILLENTRYID,
                    S1.FBILLNO,
                    S2.FSEQ,
                    S1.FFORMID,
                    S1.FDATE
               FROM T_SUB_REQORDER S1
              INNER JOIN T_SUB_REQORDERENTRY S2
                 ON S1.FID = S2.FID
              INNER JOIN T_SUB_REQORDERENTRY_A S3
                 ON S2.FENTRYID = S3.FENTRYID
              WHERE S3.FSRCBILLTYPE = 'SAL_SaleOrder') TT
    ON TS.FENTRYID = TT.FSRCBILLENTRYID
    WHERE TS.FENTRYID = @soeid ORDER BY TT.FDATE DESC";

            var parameters = new SqlParam[] {
                new SqlParam("@soeid", KDDbType.Int64, soEntryId)
            };
            DynamicObjectCollection dyns
                = AppServiceContext.DBService.ExecuteDynamicObject
                (ctx, sql, paramList: parameters);
            return dyns;
        }

        /// <summary>
        /// Builds the order chart rows for one tree-entry line of a production or subcontract bill.
        /// The bill's BOM is expanded into nodes, the related orders are attached to those nodes,
        /// nodes without orders are bypassed, and one row is emitted for the root and one for each
        /// attached order.
        /// </summary>
        public List<DynamicObject> GenerateOrderChartDataObject(Context ctx, string billType, string rootBillEntryId, string billNo, int seq)
        {
            var datalist = new List<DynamicObject>();
            var treeSrcForm = AppServiceContext.MetadataService.Load(ctx,billType.ToString())as FormMetadata;
            var chartForm = AppServiceContext.MetadataService.Load(ctx, "MFG_OrderChart")as FormMetadata;
            // rootBillEntryId is converted to long and loaded as the FTreeEntity row of the
            // billType form, so billType must have that entity.
            var treeRootObj = AppServiceContext.ViewService.LoadSingle(ctx, rootBillEntryId.ConvertTo<long>(), treeSrcForm.BusinessInfo.GetEntity("FTreeEntity").DynamicObjectType);
            var rootParam = GetBomExpandParameters(billType.ToString(), treeRootObj);
            var expandOption = GetExpandOption(ctx);
            // The resulting dictionary is keyed by row id. The code relies on those keys matching
            // the ParentRowId values of the nodes.
            var resultDict = DoExpand(ctx, expandOption,
                 rootParam.Item1,
                 rootParam.Item2,
                 rootParam.Item3,
                 rootParam.Item4);
            // Despite its name, this is a dictionary from BOM entry id to the nodes sharing that
            // entry.
            var hashset = resultDict.Values.GroupBy(x => x.BomEntryId).ToDictionary(x => x.Key);
            // Maps each parent row id to its child nodes, so that children can be re-pointed
            // below.
            var parentDic = resultDict.Values.GroupBy(x=>x.ParentRowId).ToDictionary(x=>x.Key);
            var saleOrderEntryId = treeRootObj.GetDynamicValue<long>("SaleOrderEntryId");
            var soOrderList = GetSlaveMoBills(ctx, billType.ToString(), rootBillEntryId.ConvertTo<long>(), saleOrderEntryId);
            // Production orders and subcontract request orders tied to the root entry and to its
            // sale order line are combined into one list.
            soOrderList.AddRange(GetSlaveReqOrders(ctx, billType.ToString(), rootBillEntryId.ConvertTo<long>(), saleOrderEntryId));
            foreach (var item in soOrderList)
            {
                var bomEntryId = item.GetDynamicValue<long>("FSrcBomEntryId");
                IGrouping<long, CommonService.OrderChartNode> group;
                // An order goes to the node with the smallest BomLevel for its FSrcBomEntryId.
                // Orders whose source BOM entry is not in the expansion are dropped.
                if (hashset.TryGetValue(bomEntryId, out group))
                {
                    CommonService.OrderChartNode node = group.OrderBy(x => x.BomLevel).FirstOrDefault();
                    node.Orders.Add(item);
                }
            }
            //数据挂靠修正，物料替代
            var missParent = resultDict.Where(x => !string.IsNullOrWhiteSpace(x.Value.ParentRowId) && x.Value.Orders.IsEmpty());
            IGrouping<string, CommonService.OrderChartNode> virtualPReferNode;
            foreach (var current in missParent)
            {
                if (parentDic.TryGetValue(current.Key, out virtualPReferNode))
                {
                    foreach (var item in virtualPReferNode)
                    {
                        // The children of a non-root node that has no orders are re-pointed to
                        // that node's own parent. For example, in the chain root→B→C with B having
                        // no orders, C's parent becomes root.
                        item.ParentRowId = current.Value.ParentRowId;
                    }
                }
            }

            var ent = chartForm.BusinessInfo.GetEntity("FEntity");
            // Only root nodes and nodes that carry orders become chart rows.
            var nodelist = resultDict.Values.Where(x => !x.Orders.IsEmpty() || string.IsNullOrWhiteSpace(x.ParentRowId)).ToList();
            // Sorting by BomLevel puts parent rows ahead of their children.
            var sortNodes = nodelist.OrderBy(x => x.ExpandResult.GetDynamicValue<int>("BomLevel"));

            foreach (var item in sortNodes)
            {
                var entry = new DynamicObject(ent.DynamicObjectType);
                if (string.IsNullOrWhiteSpace(item.ParentRowId))
                {
                    FillRootEntry(ctx, billType, billNo, seq, treeRootObj, item, entry);
                    datalist.Add(entry);
                }
                else
                {
                    //关联订单至用料明细
                    foreach (var order in item.Orders)
                    {
                        // The entry returned by FillSubEntry is the one added, once for each order
                        // on the node.
                        entry = FillSubEntry(ent, item, entry, order);
                        datalist.Add(entry);
                    }
                }
            }
            // Reference objects are loaded for all rows in one call before they are returned.
            AppServiceContext.DBService.LoadReferenceObject(ctx, datalist.ToArray(),ent.DynamicObjectType, false);
            return datalist;
        }
    }
}
