using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Core;
using System.ServiceModel;
using Kingdee.BOS.Core.Cvp;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Maps system users to collaboration platform OpenIds. Several members here have Obsolete
    /// overloads that take int user ids or dictionaries. New code should use the long or
    /// UserMapInfo forms named in their Obsolete messages.
    /// </summary>
    public interface IUserXunTongService
    {
        /// <summary>
        /// 根据云之家OpenID编码集合获取用户集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="openIds">云之家OpenID编码集合</param>
        [Obsolete("该属性将废除，请使用GetXunTongUser(Context ctx, string openId)")]
        List<int> GetXunTongUser(Context ctx, List<string> openIds);

        /// <summary>
        /// 根据云之家OpenID编码集合获取用户
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="openId">云之家OpenID编码集合</param>
        int? GetXunTongUser(Context ctx, string openId);

        /// <summary>
        /// 根据用户Id获取用户云之家OpenId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        string GetXunTongOpenID(Context ctx, int userID);

        /// <summary>
        /// 根据用户Id获取用户云之家OpenId集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        List<String> GetXunTongOpenIds(Context ctx, List<string> userIds);

        /// <summary>
        /// 根据用户手机号码获取用户云之家OpenId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="phone">用户手机号</param>
        /// <returns></returns>
        string GetOpenId(Context ctx, string phone);

        /// <summary>
        /// 增加云之家同步历史
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userIds">所有导入到云之家组织列表用户Id</param>
        void AddImportHistory(Context ctx, List<int> userIds);


        /// <summary>
        /// 更新云之家用户映射
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="openIDAndPhoneList">openId和手机号Key:Value集合</param>
        [Obsolete("该属性将废除，请使用UpdateXunTongUserMap(Context ctx, List<UserMapInfo> UserMapInfoList)")]
        void UpdateXunTongUserMap(Context ctx, Dictionary<string, string> openIDAndPhoneList);


        /// <summary>
        /// 更新云之家用户映射
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UserMapInfoList">云之家用户信息</param>
        void UpdateXunTongUserMap(Context ctx, List<UserMapInfo> UserMapInfoList);

        
        /// <summary>
        /// 云之家用户清空
        /// </summary>
        /// <param name="ctx"></param>
        void DeleteXunTongUserMap(Context ctx);

        /// <summary>
        /// 获取指定用户所有的客服人员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userids"></param>
        /// <returns></returns>
        [Obsolete("接口UserId类型不正确，需要使用Long型 使用接口GetUserMapByLongUserId")]
        List<UserMapInfo> GetUserMapByUserId(Context ctx, List<int> userids);

        /// <summary>
        /// 获取指定用户所有的客服人员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userids"></param>
        /// <returns></returns>
        List<UserMapInfo> GetUserMapByLongUserId(Context ctx, List<long> userids);

        /// <summary>
        /// 从云之家用户映射表中删除部分内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UserMapInfoList"></param>
        void DeleteXunTongUserMap(Context ctx, List<UserMapInfo> UserMapInfoList);

        /// <summary>
        /// 根据云之家部门分页查询云之上的用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="deptID">部门ID</param>
        /// <param name="currentCount">已查询人数</param>
        /// <param name="queryCount">本次查询人数</param>
        /// <returns></returns>
        DynamicObjectCollection GetMoreXTUserByDeptId(Context ctx, string deptID, int currentCount, int queryCount);

        /// <summary>
        /// 获取云之家的部门
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        DynamicObjectCollection GetXTDeptList(Context ctx);

        /// <summary>
        /// 根据UserIDs集合获取云之家用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userids"></param>
        /// <returns></returns>
        DynamicObjectCollection GetXTUserListByUserIDs(Context ctx, List<int> userids);

        /// <summary>
        /// 发送会议消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="deptIds">部门Id，用逗号分割</param>
        /// <param name="userids">用户Id，用逗号分割</param>
        /// <param name="meetingSender">会议主持人</param>
        /// <param name="meetingMsg">会议通知</param>
        bool SendMeetingToXTUser(Context ctx, string deptIds, string userids, string meetingSender, string meetingMsg);

        /// <summary>
        /// 判定用户数量是否一致等同绝对是否取消同步云之家数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool IsSyncUserAmount(Context ctx);

        /// <summary>
        /// 校验是否可以将云之上的非导入用户同步到系统
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool IsAddNewRegUser(Context ctx);

        /// <summary>
        /// 读取云之家用户设置信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        VelvaLiaUserConfig GetXunTongUserConfig(Context ctx);

        /// <summary>
        /// Reads the user operation configuration, alongside GetXunTongUserConfig.
        /// </summary>
        UserOptionConfig GetUserOperationConfig(Context ctx);

        /// <summary>
        /// 保存云之家消息发送人员接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgReceiver"></param>
        void SaveVelvaliaLogReceiver(Context ctx, List<VelvaLiaMsgReceiver> msgReceiver);

        /// <summary>
        /// 根据用户Id获取消息通知接受人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        List<XTReceiverInfo> GetVelvaLiaMsgReceiversByUserIds(Context ctx, List<long> userIds);

        /// <summary>
        /// 根据云之家OpenId获取消息通知接受人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="openIds"></param>
        /// <returns></returns>
        List<XTReceiverInfo> GetVelvaLiaMsgReceiversByOpenIds(Context ctx, List<string> openIds);

        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <param name="IsNew">是否通过绑定的方式关联用户   true--是通过绑定的方式</param>
        /// <returns></returns>
        XunTongUserResult ImportUsers(Context ctx, long[] userIds, bool IsNew = false);
        /// <summary>
        /// 根据ids查询云之家日志数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids">云之家日志内部表示字段FID</param>
        /// <returns></returns>
        DynamicObjectCollection GetVelvaLiaHistoryDatasByIds(Context ctx, List<string> ids);
        /// <summary>
        /// encryptFlg is an out value set by the method. It tells whether fieldName is stored
        /// encrypted in the user map table, together with the returned table relation.
        /// </summary>
        CvpTableRelation GetXTuserMapEcnrptInfo(Context ctx, string fieldName, out bool encryptFlg);

        /// <summary>
        /// 设置返回云之家用户头像
        /// </summary>
        /// <param name="userMapInfo"></param>
        void SetVelvaLiaImageUrl(Context ctx, List<UserMapInfo> userMapInfo);
        /// <summary>
        /// Returns user map rows for the given long user ids as raw dynamic objects rather than
        /// UserMapInfo.
        /// </summary>
        DynamicObject[] GetUserMapsByUserids(Context ctx, List<long> userIds);
    }
}
