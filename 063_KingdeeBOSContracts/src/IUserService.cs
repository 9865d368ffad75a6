using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Objects.UserManager;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using User = Kingdee.BOS.BusinessEntity.User;
using UserManager = Kingdee.BOS.BusinessEntity.UserManager;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 用户服务接口
    /// </summary>
    public interface IUserService
    {

        /// <summary>
        /// 获取可用用户数（具备某个单据权限的）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        long GetValidUserCount(Context ctx, string formId);

        /// <summary>
        /// 单据管理页面-指定单据Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        string GetPageFormId(Context ctx);

        /// <summary>
        /// 保存指定用户认证信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="passportInfo"></param>
        void SaveUserPassport(Context ctx, UserPassportInfo passportInfo);

        /// <summary>
        /// 获取指定用户Id的认证信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        [Obsolete("userId格式不对使用新接口：GetUserPassportByUserID")]
        UserPassportInfo GetUserPassport(Context ctx, int userId);

        /// <summary>
        /// 获取指定用户Id的认证信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        UserPassportInfo GetUserPassportByUserID(Context ctx, Int64 userId);


        /// <summary>
        /// 保存指定用户,IDE身份认证信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="passportInfo"></param>
        void SaveUserPassportIDE(Context ctx, UserPassportInfo passportInfo);

        /// <summary>
        /// 检查指定用户身份是否已经修改，指定用户Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="AccessToken"></param>
        /// <returns></returns>
        bool CheckUserPassportChange(Context ctx, string AccessToken);

        /// <summary>
        /// 删除用户PASSPORT信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="passId">IDE身份ID</param>
        /// <param name="accessToken"></param>
        void DeleteUserPassportIDE(Context ctx, string passId, string accessToken);

        /// <summary>
        /// 指定IDE身份Id,是否已经激活
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="passportId"></param>
        /// <returns></returns>
        bool IsActivateKdPassport(Context ctx, string passportId);

        /// <summary>
        /// 激活指定IDE身份Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="passportId"></param>
        void ActivateKdPassport(Context ctx, string passportId);

        /// <summary>
        /// 为没有IDE帐号的数据库用户创建IDE帐号
        /// </summary>
        /// <param name="ctx"></param>
        void RepairUserPassportId(Context ctx);


        /// <summary>
        /// 获取用户关联的供应商和客户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        UserLink GetUserLinkInfo(Context ctx, long userId);

        /// <summary>
        /// Companion to GetUserLinkInfo for the same user id. Judging by the name alone, it returns
        /// only the supplier and customer links that count as valid, but the contract itself does
        /// not define that filter.
        /// </summary>
        UserLink GetUserValidLinkInfo(Context ctx, long userId);

        /// <summary>
        /// 重置用户密码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        ResultInfo ResetUserPassword(Context ctx, long userId, string password);

        /// <summary>
        /// 用于保存用户人脸详细，人脸识别使用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="imagebase64"></param>
        /// <returns></returns>
        bool UpdateFaceImage(Context ctx, long userId, String imagebase64, string uid);

        /// <summary>
        /// 移动平台提供的单据转换接口，把用户从其他组织移到当前组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userList">用户列表</param>
        /// <returns></returns>
        ResultInfo UpdateUserGroup(Context ctx, List<RegUserInfo> userList);

        /// <summary>
        /// 更新用户的印鉴图片
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="image"></param>
        /// <param name="signetpath"></param>
        /// <returns></returns>
        bool UpdateSignetImage(Context ctx, long userId, byte[] image, string signetpath);

        /// <summary>
        /// Writes the signet image bytes for the user under signetPath and returns a path string.
        /// It is not part of the WCF contract, so only in-process callers can reach it.
        /// </summary>
        string SaveSignetToLocal(Context ctx, long userid, byte[] signet, string signetPath);

        /// <summary>
        /// Same inputs as SaveSignetToLocal, but the returned path refers to a temporary file
        /// location rather than the final one.
        /// </summary>
        string SaveSignetToTempFilePath(Context ctx, long userid, byte[] signet, string signetPath);

        /// <summary>
        /// 通过用户ID获取用户的印鉴信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        DynamicObject GetSignetImage(Context ctx, Int64 userId);

        /// <summary>
        /// User ids are passed as strings here, while most members of this interface take long ids,
        /// so callers must convert them before calling.
        /// </summary>
        List<PhoneInfo> GetUsePhoneById(Context ctx, List<string> UserIds);

        /// <summary>
        /// Looks up a single user by user name. The list form GetUserList takes several names in
        /// one call.
        /// </summary>
        User GetUser(Context ctx, string username);

        /// <summary>
        /// Takes and returns arrays of user ids. The returned array can differ from the input ids.
        /// </summary>
        long[] ReverseActivation(Context ctx, long[] ids);

        /// <summary>
        /// 获取所有云之家用户信息，该方法仅供导入云之家时使用
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<UserMapInfo> GetAllUsers(Context ctx);

        /// <summary>
        /// Updates the stored passport id for each logged-on user in the list.
        /// </summary>
        void UpdateUserPassportId(Context ctx, List<LoggedOnUserInfo> users);

        /// <summary>
        /// 注册用户重置注册许可
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="productInstanceID">许可号</param>
        /// <returns></returns>
        void ResetUserLic(Context ctx, string productInstanceID);

        /// <summary>
        /// 振重置用户许可前校验许可证
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="productInstanceID"></param>
        ResultInfo ResetUserLicInfo(Context ctx, string productInstanceID);

        /// <summary>
        /// 获取企业网成员许可
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<RegUserInfo> GeRegUserInfo(Context ctx, long[] userIds = null);
        /// <summary>
        /// 重置成员用户的passportID
        /// </summary>
        /// <param name="productInstanceID"></param>
        /// <returns></returns>
        void ResetUserLicPassPortID(Context ctx, string productInstanceID);
        /// <summary>
        /// 更新数据库同步云之家时需要的额外用户数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo UpdateDBUserInfo(Context ctx);
        /// <summary>
        /// 用户手机号变更 之后需要更新登录账号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userAccount"></param>
        /// <returns></returns>
        bool UpdateUserAccount(Context ctx, string userAccount);
        /// <summary>
        /// 获取用户登录账号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        string GetUserAccount(Context ctx, Int64 userid);
        /// <summary>
        /// UserManager is a namespace qualifier on these types, not a member of this interface.
        /// </summary>
        UserManager.StaffUserConfig GetStaffUserConfig(Context ctx);
        /// <summary>
        /// Records one staff-user log entry. The method returns nothing, so the caller cannot tell
        /// whether the write succeeded.
        /// </summary>
        void WriteStaffUserLog(Context ctx, UserManager.StaffUserLog logObject);
        /// <summary>
        /// Uses string user ids, matching GetUsePhoneById.
        /// </summary>
        List<MailInfo> GetUserEmailsById(Context ctx, List<string> UserIds);
        /// <summary>
        /// 微服务接口，用于同步企业网用户
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="UserIds">用户Ids</param>
        /// <returns>成功失败用户信息</returns>
        ImportRegUserResult RegUserSyncByUserIds(Context ctx, Int64[] UserIds);
        /// <summary>
        /// Batch form of GetUser: takes a list of user names and returns matching users.
        /// </summary>
        List<User> GetUserList(Context ctx, List<string> username);

        /// <summary>
        /// Takes no user id, so it applies to the user carried in ctx.
        /// </summary>
        void UpdateHeadImg(Context ctx, byte[] image);

        /// <summary>
        /// Reads the personal information of the user in ctx.
        /// </summary>
        UserPersonalInfo GetUserPersonalInfo(Context ctx);

        /// <summary>
        /// Returns the registration configuration. It takes only the context.
        /// </summary>
        UserRegConfig GetUserRegConfig(Context ctx);

        /// <summary>
        /// Maps phone numbers to user names. Because the result is a flat list, callers cannot pair
        /// each name with its phone by position unless they know every phone matched.
        /// </summary>
        List<string> GetUserNameByPhone(Context ctx, List<string> userPhone);

        /// <summary>
        /// Returns registered user info for internal users only, as the name says.
        /// </summary>
        List<RegUserInfo> GetInnerUsers(Context ctx);

        /// <summary>
        /// Takes no input beyond the context, so it acts on the context's data set.
        /// </summary>
        ResultInfo SetPhoneEntry(Context ctx);

        /// <summary>
        /// Returns the market supply user for the current context.
        /// </summary>
        MarketSupplyUserInfo GetMarketSupplyUser(Context ctx);

        /// <summary>
        /// Builds the global watermark settings from the supplied watermark data object.
        /// </summary>
        UserWatermarkSetInfo GetGlobalWatermarkConfig(Context ctx, DynamicObject watermarkData);

        /// <summary>
        /// Returns a string-to-string field configuration for one form. Fields listed in
        /// notShowFields are passed in by the caller.
        /// </summary>
        IDictionary<string, string> GetGlobalWatermarkFieldConfig(Context ctx, string formid, List<string> notShowFields);

        /// <summary>
        /// Takes no user argument, so it works from the context.
        /// </summary>
        void StatisticUserLogoff(Context ctx);
        /// <summary>
        /// errorCount is passed by ref, so the implementation can change the caller's counter.
        /// Callers should keep one variable across repeated calls if they want a running total.
        /// </summary>
        void SaveRegUserLog(Context ctx, string operateName, string regUserName, string operateResult, string description,ref int errorCount);
        /// <summary>
        /// 根据手机号批量获取用户名称和用户Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="phones">手机号</param>
        /// <returns></returns>
        DynamicObjectCollection GetUserInfoByPhones(Context ctx, List<string> phones);
        /// <summary>
        /// 根据手机号获取用户id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="phone">用户手机号</param>
        /// <returns></returns>
        DynamicObject GetUserNameAndIdByPhone(Context ctx, string phone);
        /// <summary>
        /// 踢某个用户下线
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <param name="kickType">用户下线原因：0正常 1超过最大连续重试次数  2用户已经下线 3重复登录</param>
        /// <returns></returns>
        ResultInfo KickOffUser(Context ctx, List<long> userIds, int kickType);

        /// <summary>
        /// isEncryed tells the method whether strMMPD is already encrypted. Passing the wrong flag
        /// means the password is compared in the wrong form.
        /// </summary>
        ResultInfo VerifyUserPassword(Context ctx, long userId, string strMMPD, bool isEncryed);

        /// <summary>
        /// Acts on all online users rather than a given list, so it also logs off the caller.
        /// </summary>
        ResultInfo KickOffALLUser(Context ctx);

        /// <summary>
        /// Selects sessions by user token rather than user id, so one user's other sessions can
        /// stay online.
        /// </summary>
        ResultInfo KickOffUserByUserToken(Context ctx, List<String> userTokenList);
        /// <summary>
        /// 踢掉或者解除踢掉用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UserTokenList"></param>
        /// <param name="userIds"></param>
        /// <param name="isKick"></param>
        /// <returns></returns>
        ResultInfo UpdateUserKickInfo(Context ctx, List<String> UserTokenList, List<long> userIds, bool isKick);
        /// <summary>
        /// 正常状态内部用户是否有需提示
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        long[] GetNeedRemindExpireDateUserIds(Context ctx);
        /// <summary>
        /// 获取在线人数和授权人数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        DynamicObjectCollection GetOneDayLoginCollection(Context ctx, DateTime date);
    }
}
