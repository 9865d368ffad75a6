// Kingdee.BOS.App.Core (part 098): the user service 063's ServiceFactory names for IUserService
// ("Kingdee.BOS.App.Core.BaseService.UserService"), with the members its callers use. A user is read from T_SEC_USER on
// the context's database (FUSERID, FNAME, FUSERACCOUNT, FPHONE, FUSERTYPE). Passwords are kept by the sign-in service,
// which is not had here (see 118's AlleTraLoginService): resetting or verifying one is refused. The other members have
// no caller on the paths that run here; they say so when called.
using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Objects.UserManager;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel;
using User = Kingdee.BOS.BusinessEntity.User;
using UserManager = Kingdee.BOS.BusinessEntity.UserManager;

namespace Kingdee.BOS.App.Core.BaseService
{
    /// <summary>
    /// Answers IUserService from T_SEC_USER for the few members with code and returns a failed
    /// ResultInfo for the two password members. Every other member throws NotSupportedException, so
    /// a caller on an unexpected path fails loudly with the member's name.
    /// </summary>
    public class UserService : IUserService
    {
        /// <summary>
        /// One message shared by both password members, internal so code elsewhere in the assembly
        /// can reuse or match the same text.
        /// </summary>
        internal const string NoPasswordStore = "No sign-in service here: the user's password is not kept here and was not changed.";

        /// <summary>Refused: the password store is the sign-in service's, which is not had here.</summary>
        public ResultInfo ResetUserPassword(Context ctx, long userId, string password)
        {
            // The request is answered, not thrown: the caller receives a ResultInfo carrying the
            // message and false, and nothing is written.
            return new ResultInfo(NoPasswordStore, false);
        }

        /// <summary>Refused: the password store is the sign-in service's, which is not had here.</summary>
        public ResultInfo VerifyUserPassword(Context ctx, long userId, string strMMPD, bool isEncryed)
        {
            // Every check reports failure, whatever password or encryption flag is passed, so
            // verification never comes back successful here.
            return new ResultInfo(NoPasswordStore, false);
        }

        /// <summary>The user of this name in T_SEC_USER (id, name, account, phone, type); null when there is none.</summary>
        public User GetUser(Context ctx, string username)
        {
            // A null name is sent as an empty string, so the parameter is never null and the query
            // looks for FNAME = ''.
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx,
                "SELECT FUSERID, FNAME, FUSERACCOUNT, FPHONE, FUSERTYPE FROM T_SEC_USER WHERE FNAME = @FNAME", null, null,
                System.Data.CommandType.Text, new SqlParam("@FNAME", KDDbType.String, username ?? string.Empty));
            // No matching row means null, which callers must check before using the result.
            if (rows.Count == 0)
            {
                return null;
            }
            // Only the first row is read. If several users share the name, which one comes first
            // is up to the database, since the query has no ORDER BY.
            User user = User.Create();
            // Convert.ToInt64 accepts the id whether the database hands it back as int, long or
            // decimal.
            user.UserID = Convert.ToInt64(rows[0]["FUSERID"]);
            user.UserName = Convert.ToString(rows[0]["FNAME"]);
            user.UserAccount = Convert.ToString(rows[0]["FUSERACCOUNT"]);
            user.Phone = Convert.ToString(rows[0]["FPHONE"]);
            // FUSERTYPE is copied as text into UserTypeValue, with no conversion to any other
            // type.
            user.UserTypeValue = Convert.ToString(rows[0]["FUSERTYPE"]);
            return user;
        }

        /// <summary>The context's user: id and name from T_SEC_USER (no head image is kept here).</summary>
        public UserPersonalInfo GetUserPersonalInfo(Context ctx)
        {
            // The lookup is by the context's UserId rather than by name.
            string name = DBUtils.ExecuteScalar<string>(ctx, "SELECT FNAME FROM T_SEC_USER WHERE FUSERID = @FUSERID", null,
                new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            // UserId is taken from the context, not from the row, so it is filled in even when the
            // query finds no name.
            return new UserPersonalInfo { UserId = ctx.UserId, UserName = name };
        }

        /// <summary>
        /// From here on, each member throws the exception that NotInBuild builds for its own name,
        /// before touching its arguments. So ref parameters such as errorCount in SaveRegUserLog
        /// are never changed.
        /// </summary>
        public long GetValidUserCount(Context ctx, string formId) { throw NotInBuild("GetValidUserCount"); }
        public string GetPageFormId(Context ctx) { throw NotInBuild("GetPageFormId"); }
        public void SaveUserPassport(Context ctx, UserPassportInfo passportInfo) { throw NotInBuild("SaveUserPassport"); }
        public UserPassportInfo GetUserPassport(Context ctx, int userId) { throw NotInBuild("GetUserPassport"); }
        public UserPassportInfo GetUserPassportByUserID(Context ctx, Int64 userId) { throw NotInBuild("GetUserPassportByUserID"); }
        public void SaveUserPassportIDE(Context ctx, UserPassportInfo passportInfo) { throw NotInBuild("SaveUserPassportIDE"); }
        public bool CheckUserPassportChange(Context ctx, string AccessToken) { throw NotInBuild("CheckUserPassportChange"); }
        public void DeleteUserPassportIDE(Context ctx, string passId, string accessToken) { throw NotInBuild("DeleteUserPassportIDE"); }
        public bool IsActivateKdPassport(Context ctx, string passportId) { throw NotInBuild("IsActivateKdPassport"); }
        public void ActivateKdPassport(Context ctx, string passportId) { throw NotInBuild("ActivateKdPassport"); }
        public void RepairUserPassportId(Context ctx) { throw NotInBuild("RepairUserPassportId"); }
        public UserLink GetUserLinkInfo(Context ctx, long userId) { throw NotInBuild("GetUserLinkInfo"); }
        public UserLink GetUserValidLinkInfo(Context ctx, long userId) { throw NotInBuild("GetUserValidLinkInfo"); }
        public bool UpdateFaceImage(Context ctx, long userId, String imagebase64, string uid) { throw NotInBuild("UpdateFaceImage"); }
        public ResultInfo UpdateUserGroup(Context ctx, List<RegUserInfo> userList) { throw NotInBuild("UpdateUserGroup"); }
        public bool UpdateSignetImage(Context ctx, long userId, byte[] image, string signetpath) { throw NotInBuild("UpdateSignetImage"); }
        public string SaveSignetToLocal(Context ctx, long userid, byte[] signet, string signetPath) { throw NotInBuild("SaveSignetToLocal"); }
        public string SaveSignetToTempFilePath(Context ctx, long userid, byte[] signet, string signetPath) { throw NotInBuild("SaveSignetToTempFilePath"); }
        public DynamicObject GetSignetImage(Context ctx, Int64 userId) { throw NotInBuild("GetSignetImage"); }
        public List<PhoneInfo> GetUsePhoneById(Context ctx, List<string> UserIds) { throw NotInBuild("GetUsePhoneById"); }
        public long[] ReverseActivation(Context ctx, long[] ids) { throw NotInBuild("ReverseActivation"); }
        public List<UserMapInfo> GetAllUsers(Context ctx) { throw NotInBuild("GetAllUsers"); }
        public void UpdateUserPassportId(Context ctx, List<LoggedOnUserInfo> users) { throw NotInBuild("UpdateUserPassportId"); }
        /// <summary>
        /// The licence reset members all throw, so none of them clears anything for
        /// productInstanceID.
        /// </summary>
        public void ResetUserLic(Context ctx, string productInstanceID) { throw NotInBuild("ResetUserLic"); }
        public ResultInfo ResetUserLicInfo(Context ctx, string productInstanceID) { throw NotInBuild("ResetUserLicInfo"); }
        public List<RegUserInfo> GeRegUserInfo(Context ctx, long[] userIds = null) { throw NotInBuild("GeRegUserInfo"); }
        public void ResetUserLicPassPortID(Context ctx, string productInstanceID) { throw NotInBuild("ResetUserLicPassPortID"); }
        public ResultInfo UpdateDBUserInfo(Context ctx) { throw NotInBuild("UpdateDBUserInfo"); }
        public bool UpdateUserAccount(Context ctx, string userAccount) { throw NotInBuild("UpdateUserAccount"); }
        public string GetUserAccount(Context ctx, Int64 userid) { throw NotInBuild("GetUserAccount"); }
        public UserManager.StaffUserConfig GetStaffUserConfig(Context ctx) { throw NotInBuild("GetStaffUserConfig"); }
        public void WriteStaffUserLog(Context ctx, UserManager.StaffUserLog logObject) { throw NotInBuild("WriteStaffUserLog"); }
        public List<MailInfo> GetUserEmailsById(Context ctx, List<string> UserIds) { throw NotInBuild("GetUserEmailsById"); }
        public ImportRegUserResult RegUserSyncByUserIds(Context ctx, Int64[] UserIds) { throw NotInBuild("RegUserSyncByUserIds"); }
        /// <summary>
        /// Looking up several users at once is refused; GetUser answers one name at a time.
        /// </summary>
        public List<User> GetUserList(Context ctx, List<string> username) { throw NotInBuild("GetUserList"); }
        public void UpdateHeadImg(Context ctx, byte[] image) { throw NotInBuild("UpdateHeadImg"); }
        public UserRegConfig GetUserRegConfig(Context ctx) { throw NotInBuild("GetUserRegConfig"); }
        public List<string> GetUserNameByPhone(Context ctx, List<string> userPhone) { throw NotInBuild("GetUserNameByPhone"); }
        public List<RegUserInfo> GetInnerUsers(Context ctx) { throw NotInBuild("GetInnerUsers"); }
        public ResultInfo SetPhoneEntry(Context ctx) { throw NotInBuild("SetPhoneEntry"); }
        public MarketSupplyUserInfo GetMarketSupplyUser(Context ctx) { throw NotInBuild("GetMarketSupplyUser"); }
        public UserWatermarkSetInfo GetGlobalWatermarkConfig(Context ctx, DynamicObject watermarkData) { throw NotInBuild("GetGlobalWatermarkConfig"); }
        public IDictionary<string, string> GetGlobalWatermarkFieldConfig(Context ctx, string formid, List<string> notShowFields) { throw NotInBuild("GetGlobalWatermarkFieldConfig"); }
        public void StatisticUserLogoff(Context ctx) { throw NotInBuild("StatisticUserLogoff"); }
        public void SaveRegUserLog(Context ctx, string operateName, string regUserName, string operateResult, string description,ref int errorCount) { throw NotInBuild("SaveRegUserLog"); }
        public DynamicObjectCollection GetUserInfoByPhones(Context ctx, List<string> phones) { throw NotInBuild("GetUserInfoByPhones"); }
        public DynamicObject GetUserNameAndIdByPhone(Context ctx, string phone) { throw NotInBuild("GetUserNameAndIdByPhone"); }
        /// <summary>
        /// Kicking users off is not done here either, but unlike the password members the call
        /// throws instead of returning a failed ResultInfo.
        /// </summary>
        public ResultInfo KickOffUser(Context ctx, List<long> userIds, int kickType) { throw NotInBuild("KickOffUser"); }
        public ResultInfo KickOffALLUser(Context ctx) { throw NotInBuild("KickOffALLUser"); }
        public ResultInfo KickOffUserByUserToken(Context ctx, List<String> userTokenList) { throw NotInBuild("KickOffUserByUserToken"); }
        public ResultInfo UpdateUserKickInfo(Context ctx, List<String> UserTokenList, List<long> userIds, bool isKick) { throw NotInBuild("UpdateUserKickInfo"); }
        public long[] GetNeedRemindExpireDateUserIds(Context ctx) { throw NotInBuild("GetNeedRemindExpireDateUserIds"); }
        public DynamicObjectCollection GetOneDayLoginCollection(Context ctx, DateTime date) { throw NotInBuild("GetOneDayLoginCollection"); }

        /// <summary>
        /// Returns the exception instead of throwing it, so each member writes throw itself and the
        /// compiler accepts members with a return type that have no return statement. For example,
        /// GetUserList fails with a NotSupportedException whose message begins
        /// "UserService.GetUserList".
        /// </summary>
        private static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException("UserService." + member + " is not in this build.");
        }
    }
}
