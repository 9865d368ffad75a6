/*
 * Forwards three kinds of group-based row isolation work to an IGroupDataRuleService: reading a
 * rule's filter settings, saving them, and reading per-field group node data. Each method opens
 * its own service instance from ServiceFactory with the caller's context, hands the arguments over
 * unchanged, and closes the instance in finally. Nothing is kept between calls, so the methods can
 * be called in any order. The catch clauses rethrow, so exceptions still reach the caller after
 * the finally has run.
 */
using Kingdee.BOS.Contracts.Permission;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Permission;
using System.Collections.Generic;
using System;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;


namespace Kingdee.BOS.ServiceHelper.Permission
{
    /// <summary>
    ///	按组行隔离服务类
    /// </summary>
    public class GroupDataRuleServiceHelper
    {
        /// <summary>
        ///		获取按组制行隔离规则控制条件信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataRuleId">行隔离规则内码</param>
        /// <returns></returns>
        public static Dictionary<string, GroupRuleFilterInfo> GetGroupRuleFilterInfoList(Context ctx, string dataRuleId)
        {
            var svc = ServiceFactory.GetService<IGroupDataRuleService>(ctx);
            try{
                // The dictionary's string keys are whatever the service produces; this helper
                // neither builds nor checks them.
                return svc.GetGroupRuleFilterInfoList(ctx, dataRuleId);
        
            }catch(Exception e){
                throw e;
            }finally{
                ServiceFactory.CloseService(svc);
            }

        }

        /// <summary>
        ///		保存行隔离规则设置信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataRuleId"></param>
        /// <param name="filterInfoList"></param>
        /// <returns></returns>
        public static ResultInfo SaveGroupRule(Context ctx, string dataRuleId, Dictionary<string, GroupRuleFilterInfo> filterInfoList)
        {
            var svc = ServiceFactory.GetService<IGroupDataRuleService>(ctx);
            try{
                // filterInfoList goes to the service as given. An empty or null dictionary is not
                // rejected here, so the outcome is whatever ResultInfo or exception the service
                // produces.
                return svc.SaveGroupRule(ctx, dataRuleId, filterInfoList);
        
            }catch(Exception e){
                throw e;
            }finally{
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///		获取指定字段的按组用户权限数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupField"></param>
        /// <param name="groupIds">当前用户权限组内码集合</param>
        /// <returns></returns>
        public static List<GroupRuleFilterNodeInfo> GetNodeInfos(Context ctx, GroupField groupField, List<long> groupIds)
        {
            var svc = ServiceFactory.GetService<IGroupDataRuleService>(ctx);
            try{
                return svc.GetNodeInfos(ctx, groupField, groupIds);
        
            }catch(Exception e){
                throw e;
            }finally{
                ServiceFactory.CloseService(svc);
            }

        }
    }
}
