using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Warn;
using Kingdee.BOS.Core;
using Kingdee.BOS.BusinessEntity;
using System.ServiceModel;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Core.Warn.Enums;
using Kingdee.BOS.Core.Warn.Cycle;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Alert rule service. It extends IScheduleService, so scheduling members are inherited.
    /// </summary>
    public interface IWarnService : IScheduleService
    {
        /// <summary>
        /// 保存预警周期信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnCycle"></param>
        void SaveWarnCycleInfo(Context ctx, IWarnCycle warnCycle);

        /// <summary>
        /// 根据warnmsgid获取预警消息预警设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnmsgid"></param>
        /// <returns></returns>
        WarnMessageSetting GetWarnMessageSetting(Context ctx, string warnmsgid);

        /// <summary>
        /// 删除预警执行结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnExecuteResultid"></param>
        void DeleteWarnExecuteResult(Context ctx, string warnExecuteResultid);

        /// <summary>
        /// params lets callers pass zero or more warn ids; with zero, the array is empty rather
        /// than null.
        /// </summary>
        void Run(Context ctx, WarnEnums.ExecuteType exeCuteType, params string[] warnIds);

        /// <summary>
        /// Runs the alert bound to the given schedule.
        /// </summary>
        void Run(Context ctx, Schedule schedule, WarnEnums.ExecuteType exeCuteType);

        /// <summary>
        /// Same as the schedule overload, but it accepts extra string parameters and returns a
        /// ResultInfo instead of nothing.
        /// </summary>
        ResultInfo Run(Context ctx, Schedule schedule, WarnEnums.ExecuteType exeCuteType, Dictionary<string, string> parameters);

        /// <summary>
        /// Test run for one alert. The user id list limits who receives the messages.
        /// </summary>
        void TestRun(Context ctx, string warnId, List<long> userids);

        /// <summary>
        /// 根据预警id获取预警设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnId"></param>
        /// <returns></returns>
        WarnSchedule GetWarnScheduleById(Context ctx, string warnId);

        /// <summary>
        /// Deletes several alert settings by id in one call.
        /// </summary>
        void DeleteWarnSet(Context ctx, List<string> warnIds);

        /// <summary>
        /// Marks the given ids as processed.
        /// </summary>
        void UpdateProcessStatus(Context ctx, List<string> ids);

		/// <summary>
		/// executeType is nullable, so callers may check the license without giving an execution
		/// type.
		/// </summary>
		bool WarnLicControl(Context ctx, WarnEnums.ExecuteType? executeType);

        /// <summary>
        /// detailids is a single string, not a list. Failure text comes back through out msg
        /// alongside the bool result.
        /// </summary>
        bool ProcessWarnMessage(Context ctx, string detailids, string warnObjcetid,out string msg);
        /// <summary>
        /// 通过消息fid找到所有的可以操作的预警详细信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fmessageid"></param>
        /// <returns></returns>
        DynamicObjectCollection GetWarnMessageDetails(Context ctx, string fmessageid);
        /// <summary>
        /// 获取预警消息移动端查看列表显示列的配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fmessageid"></param>
        /// <returns></returns>
        JSONObject GetMobileVariableSetting(Context ctx, string fmessageid);

        /// <summary>
        /// 执行预警系统预警消息清理任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo ExecuteDataClearTask(Context ctx);
        /// <summary>
        /// 预警详细字段显示设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <returns></returns>
        long GetWarnDetailShowSetFid(Context ctx, string warnid);
        /// <summary>
        /// 获得预警对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <returns></returns>
        String GetWarnObjectByWarnid(Context ctx, string warnid);
        /// <summary>
        ///获取预警消息详细设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <returns></returns>
        long GetWarnDetailSetIDByWarnID(Context ctx, string warnid);
        /// <summary>
        /// 获取预警字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <returns></returns>
        WarnDisplayFieldCollection GetWarnDisplayFieldByWarnID(Context ctx, string warnid);
        /// <summary>
        /// 获取预警字段值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <returns></returns>
        List<WarnDisplayFieldValueCollection> GetWarnDisplayFieldValueList(Context ctx, string warnid);
        /// <summary>
        /// 获取预警字段值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <param name="messageid"></param>
        /// <returns></returns>
        List<WarnDisplayFieldValueCollection> GetWarnDisplayFieldValueListByMsgID(Context ctx, string warnid, string messageid);

        /// <summary>
        /// 获取预警排序设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <returns></returns>
        WarnDispayFieldOrderCollection GetWarnDisplayFieldOrderList(Context ctx, string warnid);
        /// <summary>
        /// 通过 预警规则id 消息分组  通过关系表找消息组，判断是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <param name="userMsgGroupID"></param>
        /// <returns></returns>
        int GetMsgCountByUserAndGroup(Context ctx, string warnid, string userMsgGroupID, long userid);

        /// <summary>
        /// 获取预警卡片显示设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <returns></returns>
        long GetWarnCardShowSetIDByWarnID(Context ctx, string warnid);

        /// <summary>
        /// Checks, from the card option, whether the user card is shown.
        /// </summary>
        bool IsShowWarnUserCard(Context ctx, WarnCardOption cardOption);

        /// <summary>
        /// 获取预警卡片设置字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <returns></returns>
        WarnCardSetFieldCollection GetWarnCardSetFieldByWarnID(Context ctx, string warnid);

        /// <summary>
        /// 删除预警卡片消息
        /// </summary>
        void DeleteWarnCardMsg(Context ctx, string warnid, long userid);

        /// <summary>
        /// 获取员工消息的预警规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        List<string> GetUserWarnCardMsgWarnList(Context ctx, long userid);

        /// <summary>
        /// 更新预警卡片
        /// </summary>
        void UpdateWarnUserCard(Context ctx, WarnCardOption cardOption);

        /// <summary>
        /// 获得我的信息 预警卡片
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        WarnCardDisplayDataCollection GetUserWardCardDataCollection(Context ctx);

        /// <summary>
        /// 获取用户消息卡片
        /// </summary>
        WarnCardModel GetUserWarnCard(Context ctx, string warnid);

        /// <summary>
        /// 获取用户消息卡片
        /// </summary>
        WarnCardModel GetUserWarnCardByCardId(Context ctx, long cardid);

        /// <summary>
        /// 获取预警卡片明细数据
        /// </summary>
        WarnCardDetailModelCollection GetWarnCardDetailModel(Context ctx, string messageId);

        /// <summary>
        /// 获取我的信息 预警卡片列表
        /// </summary>
        WarnCardModelCollection GetUserWarnCardList(Context ctx);

        /// <summary>
        /// 更新预警卡片状态
        /// </summary>
        bool UpdateWarnCardStatus(Context ctx, long cardid, string status);

        /// <summary>
        /// 获取预警卡片
        /// </summary>
        WarnCardDisplayDataCollection GetWardCardDataCollection(Context ctx, string processStatus);

        /// <summary>
        /// 通过预警获取预警动态视图
        /// </summary>
        WarnDynamicModel GetWarnDynamicModel(Context ctx, string warnid);

        /// <summary>
        /// 新增监控卡片数据
        /// </summary>
        void InsertWarnUserCard(Context ctx, WarnCardOption cardOption);

        /// <summary>
        /// 获取今日预警前几如Top5
        /// </summary>
        WarnMsgAmountModelCollection GetTopWarnMsgAmtModel(Context ctx, DateTime date);

        /// <summary>
        /// 通过warnid获取监控卡片
        /// </summary>
        WarnCardModel GetWarnCardModelByWarnid(Context ctx, string warnid);

        /// <summary>
        /// 更新监控消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="monitorCardList"></param>
        void UpdateMonitorCardDetail(Context ctx, List<MonitorCardDetailModel> monitorCardList);

        /// <summary>
        /// 获取预警消息数和跳转地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnId"></param>
        /// <returns></returns>
        MsgCountAndUrl GetMsgCountAndUrl(Context ctx, string warnId);
        /// <summary>
        /// 获取用户未读消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        WarnCardDisplayDataCollection GetUserUnReadWardCardDataCollection(Context ctx);

        /// <summary>
        /// 获取预警参数配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        WarnParamConfigInfo GetWarnParamConfigInfo(Context ctx);

        /// <summary>
        /// 预警参数配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        ResultInfo SaveWarnParamConfig(Context ctx, WarnParamConfigInfo info);

        /// <summary>
        /// 预警服务往手机工作台发消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardInfo"></param>
        /// <param name="useridList"></param>
        /// <param name="roleidList"></param>
        void InsertH5LayoutCardInfo(Context ctx, WarnH5LayoutCardInfo cardInfo, List<int> useridList, List<int> roleidList);

        /// <summary>
        /// 更新已读预警消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filter"></param>
        int UpdateReadedWarnExecRemind(Context ctx, string filter);

        /// <summary>
        /// 修改报表监控条件取值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sqlRptCondition"></param>
        /// <returns></returns>
        int UpdateSqlRptWarnCondition(Context ctx, WarnSqlRptCondition sqlRptCondition);
        /// <summary>
        /// 获取报表监控条件取值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        WarnSqlRptCondition QuerysqlRptCondition(Context ctx, string id);

        /// <summary>
        /// Counterpart to ExecuteDataClearTask. It returns a ResultInfo for the scheduled sync.
        /// </summary>
        ResultInfo ExecuteWarnObjectSyncTask(Context ctx);

        /// <summary>
        /// 按userID获取预警字段值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnid"></param>
        /// <param name="messageid"></param>
        /// <returns></returns>
        List<WarnDisplayFieldValueCollection> GetWarnDisFieldValueListByUserID(Context ctx, string warnid, string messageid, long userID);
        /// <summary>
        /// Returns solution info for one alert id.
        /// </summary>
        WarnSolutionInfo GetWarnSolutionInfo(Context ctx, string warnId);

        /// <summary>
        /// Takes detail group ids, which GetDetailMsgGroupIds can produce from detail ids.
        /// </summary>
        void UpdateProcessStatusByDetailGroupId(Context ctx, List<string> groupIds);

        /// <summary>
        /// Maps the given ids to their detail message group ids, for use with
        /// UpdateProcessStatusByDetailGroupId.
        /// </summary>
        List<string> GetDetailMsgGroupIds(Context ctx, List<string> ids);

        /// <summary>
        /// isUpdateUserGroupMsg defaults to false, so user-group messages are updated only when
        /// callers pass true.
        /// </summary>
        void UpdateProcessStatusByMessageId(Context ctx, string messageId, bool isUpdateUserGroupMsg = false);
        /// <summary>
        /// 通过消息id批量单据已读
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageId"></param>
        void UpdateStatusByMessageId(Context ctx, string messageId);
          /// <summary>
        /// 更新消息是否可处理已读状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageSetIds"></param>
        /// <param name="status"></param>
        void UpdateMessageSetCanProcessStatus(Context ctx,List<string > messageSetIds,string status);
        /// <summary>
        /// 获取当前用户未读的预警消息按照消息时间降序排序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        List<HomeWarnMsgDataModel> GetHomeWarnMsgDataModels(Context ctx, int count);
        /// <summary>
        /// 获取wap待合并未读消息数量
        /// </summary>
        /// <returns></returns>
        int GetWarnMergeMessageCount(Context ctx);
        /// <summary>
        /// 获取当前用户某条预警消息信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageId"></param>
        /// <returns></returns>
        HomeWarnMsgDataModel GetHomeWarnMsgDataModelByMessageId(Context ctx, string messageId);
        /// <summary>
        /// 通过消息fid更新已处理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageFids"></param>
        ResultInfo UpdateProcessStatusByFid(Context ctx, List<string> messageFids);
        /// <summary>
        /// 用户监控卡片的明细数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnCardDisplayDataCol"></param>
        /// <returns></returns>
        WarnCardDataModel GetWarnCardDataModel(Context ctx, WarnCardDisplayDataCollection warnCardDisplayDataCol, string warnId);
    }
}
