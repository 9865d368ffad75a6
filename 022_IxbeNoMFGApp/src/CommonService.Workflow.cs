/*
 * Holds shared manufacturing back-end operations on the CommonService partial class, and each
 * method works on its own. One deletes bills, unauditing audited ones first. One submits bills,
 * routing each to a matched workflow or to plain submission. One removes process instances. The
 * rest run parameterised SQL to map organisations to accounting main organisations, give minimum
 * issue quantities in base units and find the single production line of work order rows. Another
 * refreshes the not-stocked-in and consumption quantities of work order rows. The only shared
 * state is the interaction-flag constant used by the delete path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.BD;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Resource;
using ServiceFactory = Kingdee.BOS.Workflow.Contracts.ServiceFactory;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 公共服务类
    /// </summary>
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// Interaction flag key for the stock update check; DeleteTargetBills also builds a
        /// per-form variant as "{this}:{formId}" and treats either one as the caller's consent.
        /// </summary>
        private const string UpdateStockInteraction = "IxbeNo.SCM.App.Core.AppBusinessService.UpdateStockService,IxbeNo.SCM.App.Core";

        #region 删除单据

        /// <summary>
        /// 生产入库/生产退库/材料出库单/材料退库单/标准工时汇报单
        /// </summary>
        /// <param name="ctx">控制对象</param>
        /// <param name="targetItems">删除的对象</param>
        /// <param name="formId">表单标识</param>
        /// <param name="operation">操作参数</param>
        /// <returns></returns>
        public IOperationResult DeleteTargetBills(Context ctx, DynamicObjectCollection targetItems, string formId, OperateOption operation)
        {
            // Starts as success so that input with no deletable rows returns a successful result
            // with no rows and no custom message.
            IOperationResult ret = new OperationResult();
            ret.IsSuccess = true;
            List<object> objs = new List<object>();
            List<object> delObjs = new List<object>();
            List<string> billnolist = new List<string>();
            foreach (DynamicObject obj in targetItems)
            {
                // Status is read before the Id check, so it is taken even for rows that are then
                // skipped.
                string status = obj["DocumentStatus"].ToString();
                // Rows with no Id or Id "0" are ignored completely and add no bill number.
                if (obj["Id"] == null || obj["Id"].ToString().Equals("0"))
                {
                    continue;
                }
                object id = obj["Id"];
                // The bill number is collected before the status check, so status "Z" rows still
                // appear in the message list.
                billnolist.Add(obj["BillNo"] == null ? string.Empty : obj["BillNo"].ToString());
                if (status.Equals("Z"))
                {
                    continue;
                }
                // Status "B" or "C" rows must be unaudited before deletion; every other status
                // goes straight to the delete list. Example: (Id 5, "C"), (Id 6, "A"), (Id 7, "Z")
                // gives objs [5], delObjs [6], and 7 is left alone.
                if (status.Equals("B") || status.Equals("C"))
                {
                    objs.Add(id);
                }
                else
                {
                    delObjs.Add(id);
                }
            }
            if (!objs.IsEmpty() || !delObjs.IsEmpty())
            {
                IMetaDataService metaService = AppServiceContext.MetadataService;
                FormMetadata dynamicMeta = (FormMetadata)metaService.Load(ctx, formId, true);
                // Distinct bill numbers joined by commas are carried back to the caller in
                // CustomMessageFormId, for example "MO001,MO002".
                string strCustomMess = string.Join(",", billnolist.Distinct().ToList());
                object[] items = objs.Distinct().ToArray();



                // Status list handed unchanged to SetBillStatus for the "UnAudit" operation.
                List<object> statusList = new List<object>() { ("2"), ("") };
                List<KeyValuePair<object, object>> pkIds = new List<KeyValuePair<object, object>>();
                foreach (var item in items)
                {
                    // SetBillStatus takes key/value pairs, so each distinct id is paired with an
                    // empty string.
                    pkIds.Add(new KeyValuePair<object, object>(item, ""));
                }
                // 设置操作选项
                OperateOption changeOption = OperateOption.Create();
                // These two variables travel only on changeOption, the option used for the unaudit
                // call.
                changeOption.SetVariableValue("IsSupportBatch", true);
                changeOption.SetVariableValue("ISBACKFLUSH", true);
                // 是否忽略库存检查交互，优先取传递的OperateOption，如果不存在则进行覆盖
                var interkey = string.Format("{0}:{1}", UpdateStockInteraction, formId);//单据级别
                // If the caller consented at either bill level or global level, the global flag is
                // set on both options; otherwise it is removed from both. The caller's own option
                // is changed as a side effect.
                if (operation.HasInteractionFlag(interkey) || operation.HasInteractionFlag(UpdateStockInteraction))
                {
                    operation.AddInteractionFlag(UpdateStockInteraction);
                    changeOption.AddInteractionFlag(UpdateStockInteraction);
                }
                else
                {
                    operation.RemoveInteractionFlag(UpdateStockInteraction);
                    changeOption.RemoveInteractionFlag(UpdateStockInteraction);
                }
                // After the branch above this is true exactly when the flag was set, so the
                // unaudit skips the stock interaction only with the caller's consent.
                changeOption.SetIgnoreInteractionFlag(operation.HasInteractionFlag(UpdateStockInteraction));
                // 选中单据数据层反审核
                if (pkIds.Count > 0)
                {
                    // When nothing needs unauditing this is skipped and ret stays the initial
                    // success result with no rows.
                    ret = AppServiceContext.SetStatusService.SetBillStatus(ctx, dynamicMeta.BusinessInfo, pkIds, statusList, "UnAudit", changeOption);
                }
                // The rows the unaudit reports back are appended, so those bills are deleted
                // together with the ones that never needed unauditing.
                foreach (ExtendedDataEntity row in ret.Rows)
                {
                    delObjs.Add(row["Id"]);
                }
                // A failed unaudit stops the delete, and the unaudit result is returned as the
                // outcome.
                if (ret.IsSuccess && delObjs.Count > 0)
                {
                    ret = AppServiceContext.DeleteService.Delete(ctx, formId, delObjs.ToArray());
                }
                // Set on whichever result is returned, the unaudit result or the delete result.
                ret.CustomMessageFormId = strCustomMess;
            }
            return ret;
        }

        #endregion

        #region "公共SqlString拼接"

        /// <summary>
        /// 根据组织获取对应会计体系主业务组织集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgs">组织id集合</param>
        /// <returns></returns>
        public Dictionary<long, long> GetAcctSysInfoByOrg(Context ctx, List<long> orgs)
        {
            // Maps each sub-organisation id to the main organisation of its accounting system
            // entry.
            Dictionary<long, long> subOrgInfos = new Dictionary<long, long>();
            if (ListUtils.IsEmpty(orgs))
            {
                return subOrgInfos;
            }
            // Duplicate ids are removed before building the array-parameter table that the query
            // joins against.
            long[] orgIds = orgs.Distinct().ToArray();
            string Str = StringUtils.GetSqlWithCardinality(orgIds.Length, "@OrgIds");
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendLine(" SELECT T3.FSUBORGID,T2.FMAINORGID  ");
            sqlString.AppendLine(" FROM T_ORG_ACCOUNTSYSTEM T1   ");
            sqlString.AppendLine(" INNER JOIN T_ORG_ACCTSYSENTRY T2 ON T1.FACCTSYSTEMID=T2.FACCTSYSTEMID ");
            sqlString.AppendLine(" INNER JOIN T_ORG_ACCTSYSDETAIL T3 ON T2.FENTRYID=T3.FENTRYID ");
            sqlString.AppendLine(string.Format(" INNER JOIN {0} TT ON TT.FID = T3.FSUBORGID ", Str));
            // Only corporate accounting systems where both header and entry have status 'C' and
            // forbid status 'A' contribute mappings.
            sqlString.AppendLine(" WHERE T1.FISCORPORATE = '1' AND T1.FDOCUMENTSTATUS='C' AND T1.FFORBIDSTATUS='A' AND T2.FDOCUMENTSTATUS='C' AND T2.FFORBIDSTATUS='A' ");
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@OrgIds", KDDbType.Int64Array, orgIds));
            DynamicObjectCollection result = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString.ToString(), pars.ToArray());
            if (result.IsEmpty())
            {
                return subOrgInfos;
            }
            foreach (DynamicObject row in result)
            {
                // If a sub-organisation is returned under several entries, the first row wins and
                // later rows are ignored.
                if (!subOrgInfos.ContainsKey(row.GetDynamicValue<long>("FSUBORGID", 0)))
                {
                    subOrgInfos.Add(row.GetDynamicValue<long>("FSUBORGID", 0), row.GetDynamicValue<long>("FMAINORGID", 0));
                }
            }
            return subOrgInfos;
        }

        /// <summary>
        /// 获取工艺最小发料量
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="ppbomEntryIds">BOM行ID集合</param>
        /// <param name="systemId">业务系统Id</param>
        /// <returns></returns>
        public Dictionary<long, decimal> GetPPBomIsMinIssueQty(Context ctx, List<long> ppbomEntryIds, string systemId)
        {
            // Maps PPBOM entry id to its minimum issue quantity converted from the minimum issue
            // unit into the material's base unit.
            Dictionary<long, decimal> result = new Dictionary<long, decimal>();
            if (ListUtils.IsEmpty(ppbomEntryIds))
            {
                return result;
            }
            StringBuilder strSql = new StringBuilder();
            // systemId "SUB" switches every PPBOM table to its t_sub_ variant; any other value,
            // null included, uses the t_prd_ tables.
            strSql.AppendFormat(" select a.fentryid,c.fminissueqty,d.fmasterid,c.fminissueunitid,e.fbaseunitid,a.funitid from {0} a ",
                systemId == "SUB" ? "t_sub_ppbomentry" : "t_prd_ppbomentry").AppendLine();

            // The join keeps only entries whose minimum-issue flag is '1', so unflagged entries
            // never appear in the result.
            strSql.AppendFormat("inner join  {0} b on a.fentryid=b.fentryid and b.fisminissueqty='1'",
                systemId == "SUB" ? "t_sub_ppbomentry_c" : "t_prd_ppbomentry_c");
            strSql.AppendLine("inner join  t_bd_materialproduce c on  a.fmaterialid=c.fmaterialid");
            strSql.AppendLine(" inner join t_bd_material d on c.fmaterialid=d.fmaterialid ");
            strSql.AppendLine(" inner join t_bd_materialbase e on d.fmaterialid=e.fmaterialid ");
            strSql.AppendLine(string.Format(" inner join {0}TP on TP.FID=a.fentryid ", StringUtils.GetSqlWithCardinality(ppbomEntryIds.Distinct().Count(), "@FID")));
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.Int64Array, ppbomEntryIds.Distinct().ToArray()));
            DynamicObjectCollection objs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), pars.ToArray());
            //获取换算值
            List<GetUnitConvertRateArgs> srcArgs = new List<GetUnitConvertRateArgs>();
            // Distinct "material_minIssueUnit_baseUnit" keys; a key's position in this list
            // becomes the PrimaryKey of its conversion request.
            List<string> temp = new List<string>();
            foreach (DynamicObject obj in objs)
            {
                long fmasterid = obj.GetDynamicValue<long>("FMASTERID", 0);
                long fminissueunitid = obj.GetDynamicValue<long>("FMINISSUEUNITID", 0);
                long fbaseunitid = obj.GetDynamicValue<long>("FBASEUNITID", 0);
                string key = string.Format("{0}_{1}_{2}", fmasterid, fminissueunitid, fbaseunitid);
                if (!temp.Contains(key))
                {
                    temp.Add(key);
                }
            }
            // One conversion request per distinct key. Example: keys "100_3_1" and "200_3_1"
            // become requests 0 and 1, however many BOM rows share them.
            foreach (string str in temp)
            {
                string[] list = str.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                GetUnitConvertRateArgs args = new GetUnitConvertRateArgs
                {
                    PrimaryKey = temp.IndexOf(str),
                    MasterId = OtherExtend.ConvertTo(list[0], 0L),
                    SourceUnitId = OtherExtend.ConvertTo(list[1], 0L),
                    DestUnitId = OtherExtend.ConvertTo(list[2], 0L)
                };
                srcArgs.Add(args);
            }
            // Conversion rates come back keyed by the PrimaryKey index assigned above.
            Dictionary<long, UnitConvert> getQtyList = AppServiceContext.BDService.GetUnitConvertRateList(ctx, srcArgs);
            UnitConvert convert = null;
            foreach (DynamicObject obj in objs)
            {
                long fmasterid = obj.GetDynamicValue<long>("FMASTERID", 0);
                long fminissueunitid = obj.GetDynamicValue<long>("FMINISSUEUNITID", 0);
                long fbaseunitid = obj.GetDynamicValue<long>("FBASEUNITID", 0);
                string key = string.Format("{0}_{1}_{2}", fmasterid, fminissueunitid, fbaseunitid);
                // Rebuilding the same key and looking up its index links each row back to its
                // conversion request.
                long index = temp.IndexOf(key);
                // Rows whose material and unit pair got no conversion back are left out of the
                // result.
                if (getQtyList.TryGetValue(index, out convert))
                {
                    long fentryid = obj.GetDynamicValue<long>("FENTRYID", 0);
                    decimal minqty = obj.GetDynamicValue<decimal>("FMINISSUEQTY", 0);
                    decimal fbaseminqty = convert.ConvertQty(minqty, string.Empty);
                    // Only the first row for an entry id is kept.
                    if (!result.Keys.Contains(fentryid))
                    {
                        result.Add(fentryid, fbaseminqty);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 更新单据在制品、未入库数量
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="DctMoeIdBillTypeIds">生产任务行ID与单据类型集合</param>
        public void UpdateConsumeAndNoInStockQty(Context ctx, Dictionary<long, string> DctMoeIdBillTypeIds)
        {
            if (ListUtils.IsEmpty(DctMoeIdBillTypeIds))
            {
                return;
            }
            // Work order entry ids are grouped by bill type so that each bill type's parameters
            // are loaded once.
            var billTypes = from g in DctMoeIdBillTypeIds
                                                 group g by g.Value into p
                                                 select p;
            foreach (var billType in billTypes)
            {
                DynamicObject paraObj = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "MoBillTypeParaSetting", billType.Key);
                // Deduction time comes from the bill type parameters; 1 is used when the value is
                // absent.
                Enu_SysParaDecuctionTime decuctionTimeEnum = (Enu_SysParaDecuctionTime)paraObj.GetDynamicObjectItemValue<int>("DecuctionTime", 1);
                List<long> moEntryIds = (from p in billType
                                         select p.Key).ToList();
                // Not-stocked-in quantity is updated for every entry in the group before the
                // deduction check.
                AppServiceContext.PRDService.MOService.UpdateNoStockInQtyInDB(ctx, moEntryIds);
                // Returns the subset of entries whose consumption should be recalculated under
                // this bill type's deduction time.
                List<long> finMoEntryIds = AppServiceContext.SFCWIPConsumeService.GetDecuctionTime(ctx, moEntryIds, decuctionTimeEnum);
                if (!ListUtils.IsEmpty(finMoEntryIds))
                {
                    // The selected entries are updated with WIPRESETTIME passed in place of the
                    // bill type's own deduction time.
                    AppServiceContext.PRDService.PRDWipService.UpdateConsumeMem(ctx, finMoEntryIds, Enu_SysParaDecuctionTime.WIPRESETTIME);
                }

            }
        }

        /// <summary>
        /// Submits bills given as primary key to bill number. The first element of the returned
        /// list always collects per-bill failures; a plain-submit result and a workflow-submit
        /// result follow when those groups are not empty.
        /// </summary>
        public List<IOperationResult> SubmitWithWorkFlow(Context ctx, string formId, Dictionary<string, string> pkIdBillNos, OperateOption option)
        {
            List<IOperationResult> results = new List<IOperationResult>();
            //非空校验
            if (ListUtils.IsEmpty(pkIdBillNos))
            {
                return results;
            }
            IOperationResult result = new OperationResult();
            results.Add(result);

            List<string> otherPkIds = new List<string>();
            List<string> PkIdsWithWorkflow = new List<string>();
            FormMetadata meta = (FormMetadata)AppServiceContext.GetService<IMetaDataService>().Load(ctx, formId, true);
            string formName = meta.BusinessInfo.GetForm().Name[ctx.UserLocale.LCID];
            //是否存在匹配成功，但是还未审批完成的流程
            foreach (var item in pkIdBillNos)
            {
                // A bill that already has an unfinished process instance is rejected with a
                // message and is not submitted again.
                bool exist = ServiceFactory.GetService<IProcInstService>(ctx).CheckUnCompletePrcInstExsit(ctx, formId, item.Key);
                if (exist)
                {
                    result.OperateResult.Add(new OperateResult()
                    {
                        PKValue = item.Key,
                        SuccessStatus = false,
                        Message = string.Format(ResManager.LoadKDString("{0}{1}该单据已经启用了流程，不允许重复提交！", "015065000018261", Kingdee.BOS.Resource.SubSystemType.FORM), formName, item.Value),
                        Name = string.Format(ResManager.LoadKDString("提交:{0}", "015065000018262", Kingdee.BOS.Resource.SubSystemType.FORM), item.Value)
                    });
                    continue;
                }
                PkIdsWithWorkflow.Add(item.Key);
            }
            //剩余的单据id
            if (ListUtils.IsEmpty(PkIdsWithWorkflow))
            {
                // Returns with only the failure result when every bill was rejected above.
                return results;
            }
            List<FindPrcResult> procRets = ServiceFactory.GetService<IWorkflowTemplateService>(ctx).GetPrcListByFormID(formId, PkIdsWithWorkflow.ToArray(), ctx);
            List<FindPrcResult> procRetsWithSign = new List<FindPrcResult>();
            //查看是否符合启用流程的
            Dictionary<string, FindPrcResult> procRetDics = procRets.GroupBy(g => Convert.ToString(g.KeyValue)).ToDictionary(d => d.Key, v => v.First());
            // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
            for (int i = PkIdsWithWorkflow.Count - 1; i >= 0; i--)
            {
                string pkid = PkIdsWithWorkflow[i];
                FindPrcResult procRetDic;
                // No match, a non-success result or an empty process list sends the bill to
                // ordinary submission.
                if (!procRetDics.TryGetValue(pkid, out procRetDic) || procRetDic.Result != Kingdee.BOS.Workflow.Models.EnumStatus.TemplateResultType.Succ || ListUtils.IsEmpty(procRetDic.ProcessIdList))
                {
                    otherPkIds.Add(pkid);
                    PkIdsWithWorkflow.RemoveAt(i);
                }
                else if (procRetDic.ProcessIdList.Count > 1)
                {
                    result.OperateResult.Add(new OperateResult()
                    {
                        PKValue = pkid,
                        SuccessStatus = false,
                        Message = string.Format(ResManager.LoadKDString("{0}{1}匹配到多个流程，无法自动启动流程，请手动提交单据并选择需要启动的流程！", "015065000018263", Kingdee.BOS.Resource.SubSystemType.FORM), formName, pkIdBillNos[pkid]),
                        Name = string.Format(ResManager.LoadKDString("提交:{0}", "015065000018262", Kingdee.BOS.Resource.SubSystemType.FORM), pkIdBillNos[pkid])
                    });//匹配到多个流程，无法自动启动流程，请手动提交
                    PkIdsWithWorkflow.RemoveAt(i);
                }
                else
                {
                    // Exactly one process: the bill stays in the workflow list and its match goes
                    // with it to ListSubmit.
                    procRetsWithSign.Add(procRetDic);
                }
            }

            //不符合流程列表提交
            if (!ListUtils.IsEmpty(otherPkIds))
            {
                // Bills with no applicable workflow go through the standard "Submit" operation
                // using the caller's option.
                IOperationResult subResult = AppServiceContext.GetService<ISubmitService>().Submit(ctx, meta.BusinessInfo, otherPkIds.ToArray(), "Submit", option);
                results.Add(subResult);
            }
            //流程提交
            if (!ListUtils.IsEmpty(PkIdsWithWorkflow))
            {
                //如果当前用户存在多个岗位，则取“管理员”岗位，否则取第一个岗位
                var posts = Kingdee.BOS.Workflow.Providers.ServiceProvider.Participant.GetPostsByUserId(ctx, ctx.UserId);
                // -1 is the post id treated as the administrator post when picking one.
                int adminPostID = -1;
                int? postID = null;
                // With several posts, -1 is chosen if present, otherwise the first one. A single
                // post is used as is, and with no posts postID stays null.
                if (posts.Count() > 1)
                {
                    if (posts.Contains(adminPostID))
                    {
                        postID = adminPostID;
                    }
                    else
                    {
                        postID = posts.First();
                    }
                }
                else if (posts.Count() == 1)
                {
                    postID = posts.First();
                }
                // Only bills with exactly one matched process reach this call.
                var subResult = ServiceFactory.GetService<IBOSWorkflowService>(ctx).ListSubmit(ctx, meta.BusinessInfo, postID, PkIdsWithWorkflow.ToArray(), procRetsWithSign, option);
                results.Add(subResult);
            }
            return results;
        }

        /// <summary>
        /// 根据业务主键删除流程数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="lstBillId"></param>
        /// <returns></returns>
        public bool DeleteWrokFlowByBIllId(Context ctx, string formId, List<object> lstBillId)
        {
            // An empty or null id list counts as success and no service call is made.
            bool isDeleted = true;
            if (ListUtils.IsEmpty(lstBillId))
            {
                return isDeleted;
            }
            isDeleted = ServiceFactory.GetService<IProcInstService>(ctx).DeletePrcInstByFormIdAndKeyValue(ctx, formId, lstBillId.ToArray());
            return isDeleted;
        }

        #endregion

        /// <summary>
        /// 根据工单行ID，获取工单对应体系生产计划行信息集合（控制一条工单行只存在一条按体系生产计划行数据）
        /// 返回：key = 工单行ID，order= 生产计划行对象[包含产线信息]
        /// </summary>
        /// <param name="moEntryIds">工单行ID集合</param>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public Dictionary<long, DynamicObject> GetMoEntryScheduleLine(List<long> moEntryIds, Context ctx)
        {
            // Returns null, not an empty dictionary, for empty input; callers must check for null.
            if (ListUtils.IsEmpty(moEntryIds))
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();

            // This instance is replaced by the ToDictionary result below; it is never returned.
            Dictionary<long, DynamicObject> ret = new Dictionary<long, DynamicObject>();
            sb.AppendLine("  SELECT DISTINCT TMOED.FMOENTRYID,TMOED.FPRODUCTIONLINEID FROM T_PRD_MOSCHEDULEDETAIL TMOED ");
            sb.AppendLine("  INNER JOIN  ");
            sb.AppendLine("  (  ");
            // Counts the distinct positive production lines per work order entry, so the outer
            // filter can keep entries with exactly one line.
            sb.AppendLine("  SELECT  FMOENTRYID,COUNT(DISTINCT FPRODUCTIONLINEID) AS LINECOUNT FROM T_PRD_MOSCHEDULEDETAIL  ");
            sb.AppendLine("  WHERE FPRODUCTIONLINEID >0   ");
            sb.AppendLine("  GROUP BY FMOENTRYID  ");
            sb.AppendLine("  )TM ON TMOED.FMOENTRYID=TM.FMOENTRYID  ");
            sb.AppendLine(string.Format(" inner join {0}TP on TP.FID=TMOED.FMOENTRYID ", StringUtils.GetSqlWithCardinality(moEntryIds.Distinct().Count(), "@FID")));
            sb.AppendLine("  WHERE TMOED.FPRODUCTIONLINEID>0  AND  TM.LINECOUNT=1  ");
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.Int64Array, moEntryIds.Distinct().ToArray()));
            DynamicObjectCollection dyResult = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), pars.ToArray());
            // Also null when nothing matches, not an empty dictionary.
            if (ListUtils.IsEmpty(dyResult))
            {
                return null;
            }
            // DISTINCT plus LINECOUNT=1 gives one row per entry, so ToDictionary meets no
            // duplicate keys; each value is the row with FMOENTRYID and FPRODUCTIONLINEID.
            ret = dyResult.ToDictionary(x => Convert.ToInt64(x["FMOENTRYID"]));
            return ret;
        }
    }
}
