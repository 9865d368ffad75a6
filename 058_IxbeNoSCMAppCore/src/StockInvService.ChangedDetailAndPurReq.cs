/*
 * Adds three jobs to the stock amount table service: turning a flexible auxiliary property object
 * into SQL equality filters, preparing per-organization check results and date windows for the
 * stock change detail, and building purchase requisitions that are saved as drafts. For the check,
 * PackageResult first marks every organization as failed. RemoveIllegalOrg then rewrites the
 * message for each organization it rejects by date and returns the rest.
 * BuildStockInvChangedDetail reads stock data for the organizations it is given. CreatePurReq
 * fills a session temp table from the report table, reads requisition data from it, builds the
 * bills and hands them to DraftData, which returns the new bill IDs through a ref list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存金额表服务
    /// </summary>
    public partial class StockInvService : IStockInvService
    {
        /// <summary>
        /// 获取辅助属性过滤条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flexType">辅助属性类型</param>
        /// <param name="auxprop">辅助属性</param>
        /// <param name="auxPropertyKey">辅助属性对应的表别名</param>
        /// <returns></returns>
        public string GetFlexGetAuxPropFilter(Context ctx, string flexType, DynamicObject auxprop, string auxPropertyKey)
        {
            // Collects one clause per matching property and stays empty when no property has a
            // usable value.
            string strWhere = "";
            // A missing property object means no filter at all, which is the empty string.
            if (ObjectUtils.IsNullOrEmpty(auxprop))
            {
                return String.Empty;
            }

            string sql = "";
            // flexType picks the source table. Basic-data flex values have no value type column,
            // so the constant '0' sends them down the text/number branch below. Any other flexType
            // gives no filter.
            if (StringUtils.EqualsIgnoreCase(flexType, "BD_FLEXAUXPROPERTY"))
            {
                // 自由辅助属性类型
                sql = "SELECT FID, FVALUETYPE FROM T_BD_FLEXAUXPROPERTY ";
            }
            else if (StringUtils.EqualsIgnoreCase(flexType, "BD_FLEXVALUES"))
            {
                // 基础资料辅助属性类型
                sql = "SELECT FID, '0' AS FVALUETYPE FROM T_BAS_FLEXVALUES ";
            }
            else
            {
                return String.Empty;
            }

            // Reads every defined property of that kind, not only those set on auxprop. Matching
            // against the object happens in the second loop.
            var result = DBUtils.ExecuteEnumerable(ctx, sql).Select(p => new {
                Id = p["FID"],
                ValueType = p["FVALUETYPE"]
            }).ToArray();

            List<AuxFlexProperty> list = new List<AuxFlexProperty>();
            foreach (var item in result)
            {
                // A row without an ID or a type cannot name a column, so it is skipped.
                if (item.Id == null || item.ValueType == null)
                {
                    continue;
                }

                AuxFlexProperty entity = new AuxFlexProperty();
                entity.Id = item.Id.ToString();
                // FieldName is the column in the aliased table and FieldKey is the property name
                // on the dynamic object. For example, ID 1001 gives column FF1001, with key
                // F1001_Id for types 0 and 1 and key F1001 for type 2. Any other value type adds
                // nothing, so that property never filters.
                entity.FieldName = "FF" + item.Id.ToString();
                switch (Convert.ToInt32(item.ValueType))
                {
                    //文本 数值 只取ID字段
                    case 0:
                    case 1:
                        entity.FieldKey = "F" + item.Id.ToString() + "_Id";
                        list.Add(entity);
                        break;
                    //基础资料 只取F_FID字段
                    case 2:
                        entity.FieldKey = "F" + item.Id.ToString();
                        list.Add(entity);
                        break;
                }
            }


            foreach (var item in list)
            {
                // Properties the object type does not define are skipped, so reading auxprop by
                // key is never tried for an unknown name.
                if (auxprop.DynamicObjectType.Properties.Contains(item.FieldKey) && auxprop[item.FieldKey] != null)
                {
                    string valueId = Convert.ToString(auxprop[item.FieldKey]);
                    // A blank value or the text "0" counts as unset and adds no clause.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(valueId) && valueId != "0")
                    {
                        // Single quotes are doubled so the value stays inside the SQL literal. For
                        // example, alias T and value O'K give "  AND T.FF1001='O''K' ". Each
                        // clause starts with AND, so the result is meant to follow an existing
                        // condition.
                        strWhere += string.Format("  AND {0}.{1}='{2}' ", auxPropertyKey, item.FieldName, valueId.Replace("'", "''"));
                    }
                }
            }

            return strWhere;
        }

        #region 同步到库存状态表
        /// <summary>
        /// 封装处理结果
        /// </summary>
        /// <param name="stkOrgIds"></param>
        /// <returns></returns>
        private List<StockOrgOperateResult> PackageResult(List<long> stkOrgIds)
        {
            List<StockOrgOperateResult> resultList = new List<StockOrgOperateResult>();
            OperateErrorInfo error = null;
            StockOrgOperateResult result = null;
            foreach (long orgId in stkOrgIds)
            {
                // Every organization starts as a failure with a generic message and exactly one
                // error entry. RemoveIllegalOrg writes its reasons into ErrInfo[0], which relies
                // on that single entry.
                error = new OperateErrorInfo();
                error.ErrMsg = ResManager.LoadKDString("失败", "004001030001867", SubSystemType.SCM);
                error.ErrObjKeyField = "";
                error.ErrObjKeyID = "";
                error.ErrObjType = "";
                error.ErrType = (int)OperateErrorType.BusinessError;

                result = new StockOrgOperateResult();
                result.ErrInfo = new List<OperateErrorInfo>();
                result.ErrInfo.Add(error);
                result.OperateSuccess = false;
                result.StockOrgID = orgId;
                resultList.Add(result);
            }

            return resultList;
        }

        /// <summary>
        /// 移除不符合条件的库存组织，输出结果
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="stockOrgIds"></param>
        /// <param name="stkCloseDate">库存组织和库存组织关账期间的集合</param>
        /// <param name="stkOrgStartDate">库存组织和启用会计期间的集合</param>
        /// <returns></returns>
        private List<long> RemoveIllegalOrg(List<StockOrgOperateResult> ret, List<long> stockOrgIds, Dictionary<long, DateTime> stkCloseDate , Dictionary<long, DateTime> stkOrgStartDate)
        {
            List<long> retStkIds = new List<long>();
            StockOrgOperateResult result = null;
            DateTime closeDate;
            foreach (long orgId in stockOrgIds)
            {
                
                // An organization with neither a last close date nor a start date has not finished
                // initialization.
                if (!stkCloseDate.ContainsKey(orgId) && !stkOrgStartDate.ContainsKey(orgId))
                {
                    // Results are matched by StockOrgID. An organization without an entry in ret
                    // is still left out, just without a message.
                    result = ret.Where(r => r.StockOrgID == orgId).FirstOrDefault();
                    if (result != null)
                    {
                        result.OperateSuccess = false;
                        result.ErrInfo[0].ErrMsg = ResManager.LoadKDString("没有结束初始化或无法获取上一次关账日期，校对失败。", "004001030001870", SubSystemType.SCM);
                    }
                }
                else
                {
                    // MaxValue marks "no date found". It survives only if the stored date itself
                    // is MaxValue.
                    closeDate = DateTime.MaxValue;
                    
                    if (stkCloseDate.ContainsKey(orgId))
                    {
                        closeDate = stkCloseDate[orgId];
                    }
                    if (stkOrgStartDate.ContainsKey(orgId))
                    {
                        // When both dates exist, the start date replaces the close date and is the
                        // one compared with today.
                        closeDate = DateTime.Parse(stkOrgStartDate[orgId].ToString());
                    }
                    
                    if (closeDate == DateTime.MaxValue)
                    {
                        result = ret.Where(r => r.StockOrgID == orgId).FirstOrDefault();
                        if (result != null)
                        {
                            result.OperateSuccess = false;
                            result.ErrInfo[0].ErrMsg = ResManager.LoadKDString("没有结束初始化或无法获取上一次关账日期，校对失败。", "004001030001870", SubSystemType.SCM);
                        }
                    }
                    else if (closeDate.CompareTo(DateTime.Today) == 1)
                    {
                        // Reached when the date is after today. DateTime.Today is midnight, so a
                        // date with a time later today is also rejected.
                        result = ret.Where(r => r.StockOrgID == orgId).FirstOrDefault();
                        if (result != null)
                        {
                            result.OperateSuccess = false;
                            result.ErrInfo[0].ErrMsg = ResManager.LoadKDString("系统当前日期小于库存上一次关账日期,不执行校对功能。", "004001030001873", SubSystemType.SCM);
                        }
                    }
                    else
                    {
                        // Only organizations passing both checks are returned. Rejected ones keep
                        // their updated failure result in ret.
                        retStkIds.Add(orgId);
                    }
                }
            }
            
            return retStkIds;
        }

        /// <summary>
        /// 拼接发现问题的单据详情
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="needOrgIds"></param>
        /// <param name="stkCloseDate">库存组织和库存组织关账期间的集合</param>
        /// <param name="stkOrgStartDate">库存组织和启动会计期间的结合</param>
        /// <returns></returns>
        private string BuildStockInvChangedDetail(Context ctx, List<long> needOrgIds, Dictionary<long, DateTime> stkCloseDate, Dictionary<long, DateTime> stkOrgStartDate)
        {
            List<OrgDate> lstOrgDate = new List<OrgDate>();
            List<long> lstOrg = new List<long>();
            OrgDate orgDate = null;
            // An organization with a close date is read from that close date.
            foreach (KeyValuePair<long, DateTime> kv in stkCloseDate)
            {
                if (needOrgIds.Contains(kv.Key))
                {
                    orgDate = new OrgDate();
                    orgDate.OrgId = kv.Key;
                    orgDate.BeginDate = kv.Value;
                    lstOrgDate.Add(orgDate);
                    lstOrg.Add(kv.Key);
                }
            }
            //已启用，却还没关账的组织，读启用日，前一天的数据
            foreach (KeyValuePair<long, DateTime> kv in stkOrgStartDate)
            {
                // An organization with a start date but no close date is read from the day before
                // the start; for example, a start on the 1st gives the last day of the previous
                // month. A close date, when present, wins here, unlike in RemoveIllegalOrg where
                // the start date wins.
                if (needOrgIds.Contains(kv.Key) && !stkCloseDate.ContainsKey(Convert.ToInt64(kv.Key)))
                {
                    if (!stkOrgStartDate.ContainsKey(kv.Key))
                    {
                        continue;
                    }
                    orgDate = new OrgDate();
                    orgDate.OrgId = Convert.ToInt64(kv.Key);
                    orgDate.BeginDate = DateTime.Parse(kv.Value.ToString()).AddDays(-1);
                    lstOrgDate.Add(orgDate);
                    lstOrg.Add(Convert.ToInt64(kv.Key));
                }
            }

            // When no organization is left to read, the detail text is empty.
            if (lstOrg.Count < 1)
            {
                return "";
            }

            // Both full date dictionaries are passed along with the filtered organization list.
            StockBillDataService srv = new StockBillDataService(ctx, lstOrgDate, stkCloseDate, stkOrgStartDate);
            return srv.GetStockData(null, false, true);
        }
        #endregion


        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="result">操作结果</param>
        /// <param name="operation">操作名称</param>
        /// <param name="formId">表单ID</param>
        /// <param name="subSystemId">子系统</param>
        private string WriteLog(Context ctx,string result, string operation, string formId ,string subSystemId)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            ILogService srv = ServiceFactory.GetService<ILogService>(ctx);
            // The entry is flagged as server-side, with formId as the object type and subSystemId
            // as the subsystem.
            Kingdee.BOS.Core.Log.LogObject entity = new Kingdee.BOS.Core.Log.LogObject();
            entity.Description = result;
            entity.Environment = Kingdee.BOS.Core.Log.OperatingEnvironment.Server;
            entity.OperateName = operation;
            entity.ObjectTypeId = formId;
            entity.SubSystemId = subSystemId;
            // The returned text is the result followed by a CRLF, so several log outputs can be
            // joined line by line.
            sb.Append(result);
            sb.Append("\r\n");
            srv.WriteLog(ctx, entity);
            return sb.ToString();
        }

        #region 安全库存与再订货点回写采购申请单
        /// <summary>
        /// 创建采购申请单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sRptTab">结果报表</param>
        public Dictionary<string, object> CreatePurReq(Context ctx, string sRptTab)
        {
            Dictionary<string, object> costDic = new Dictionary<string, object>();
            String sResult = String.Empty;
            List<String> failedOrgList = new List<string>();
            List<long> lstPurReqFIDs = new List<long>();

            List<DynamicObject> lstPurRequisition = null;
            DynamicObjectCollection dyPurRequisition = null;
            // The temp table lives in the session, so it is created, read and dropped inside one
            // session scope.
            using (var sessionScope = new Kingdee.BOS.App.Data.SessionScope())
            {
                var sTempKey = this.CreateFIDTmpTable(ctx, sRptTab);
                dyPurRequisition = this.CreatePurchaseRequisitionInfo(ctx, sTempKey);
                Kingdee.BOS.App.Data.DBUtils.DropSessionTemplateTable(ctx, sTempKey);
            }
            
            if (null != dyPurRequisition && dyPurRequisition.Count > 0)
            {
                // failedOrgList collects the names of organizations where the user lacks add
                // permission, and those organizations produce no bill.
                lstPurRequisition = this.CreatePurRequisition(ctx, dyPurRequisition, ref failedOrgList);
            }

            if (null != lstPurRequisition && lstPurRequisition.Count() > 0)
            {
                sResult = this.DraftData(ctx, lstPurRequisition, ref lstPurReqFIDs);
                // The permission note is placed before the draft message on its own line.
                if (null != failedOrgList && failedOrgList.Count > 0)
                {
                    string strNameList = string.Empty;
                    strNameList = string.Format(ResManager.LoadKDString("当前用户在{0}下无采购申请单新增权限", "004001030029393", SubSystemType.SCM), String.Join("、", failedOrgList.ToArray()));
                    sResult = strNameList + Environment.NewLine + sResult;
                }
            }
            else
            {
                // When no bill is built, the message is only the permission note, or the
                // no-qualifying-material text when no organization was refused.
                if (null != failedOrgList && failedOrgList.Count > 0)
                {
                    string strNameList = string.Empty;
                    strNameList = string.Format(ResManager.LoadKDString("当前用户在{0}下无采购申请单新增权限", "004001030029393", SubSystemType.SCM), String.Join("、", failedOrgList.ToArray()));
                    sResult = strNameList;
                }
                else
                {
                    sResult = ResManager.LoadKDString("无符合条件的物料", "004001030029496", SubSystemType.SCM);
                }
            }
            costDic.Add("Message", sResult);
            // Result holds the drafted bill IDs joined by commas, such as "1001,1002". It is empty
            // when nothing was drafted.
            costDic.Add("Result", String.Join<long>(",", lstPurReqFIDs));

            return costDic;
        }

        /// <summary>
        /// 单据暂存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstPurRequisition"></param>
        /// <returns></returns>
        private String DraftData(Context ctx, List<DynamicObject> lstPurRequisition, ref List<long> lFids)
        {
            FormMetadata meta = null;
            IMetaDataService iMetaDataService = ServiceFactory.GetService<IMetaDataService>(ctx);
            // The purchase requisition form metadata supplies the BusinessInfo that the draft
            // service needs.
            meta = (FormMetadata)iMetaDataService.Load(ctx, "PUR_Requisition", true);

            IDraftService service = ServiceFactory.GetService<IDraftService>(ctx);
            String sResult = String.Empty;
            var result = service.Draft(ctx, meta.BusinessInfo, lstPurRequisition.ToArray(), null, "");
            // On failure the method returns an empty string and leaves lFids untouched, so
            // CreatePurReq's message may carry only the permission note.
            if (result.IsSuccess)
            {
                // Each operate result's primary key becomes one new bill ID.
                lFids = result.OperateResult.Select<Kingdee.BOS.Core.DynamicForm.OperateResult, long>(
                    p => Convert.ToInt64(p.PKValue)).ToList();
                // The count in the message is the number of bills submitted, not the number of
                // operate results.
                sResult = string.Format(ResManager.LoadKDString("生成采购申请单成功，共生成{0}张暂存状态的单据","004001030029714",SubSystemType.SCM),lstPurRequisition.Count());
            }
            return sResult;
        }
        #endregion
    }
}
