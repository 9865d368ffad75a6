/*
 * Reads message settings and receiver templates from the database and turns them into receiver
 * user ids, receive-info objects, due scheduled message models and send-once decisions. Most
 * public methods follow one pattern. They look up a T_BAS_MESSAGERECEIVER row by id and keep its
 * FRECEIVER and FOTHERRECEIVERID. They resolve FRECEIVER through MessageSetUtil. They then widen
 * the result with AddOtherReceiverId, which loads a BAS_MsgRecSelect object and adds users
 * according to its flags. Every query runs under the Context property set by the constructor, and
 * the send-once and receive-count checks match rows against Context.UserId. GetYyKdMsgSetModel
 * also updates T_BAS_MESSAGESETTING and posts to a configured HTTP API.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App.MessageCenter.Message;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;




namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 消息设置读取工具类
    /// </summary>
    public class MessageSetReader
    {

        /// <summary>
        /// Context for all database and service calls made by this class, except GetAllUsersId,
        /// which takes its own. Context.UserId is the receiver matched in CheckMsgIsSendOnce and
        /// IsReceiveNTimes, so it must be set before those run.
        /// </summary>
        public Context Context { get; set; }

        public MessageSetReader(Context ctx)
        {
            Context = ctx;
        }

        /// <summary>
        /// Returns type-4 settings that are enabled, not forbidden, have FISSENDADMSG '0' and
        /// FSENDADMETHOR '1', and whose send time the server clock has reached. Due rows are first
        /// grouped by receiver code and then flattened, so each distinct code is resolved to user
        /// ids only once. Because of the grouping, the result is ordered by receiver-code group
        /// rather than by SQL row order.
        /// </summary>
        public List<MessageSetModel> GetNeedSendAdMsgModel(DateTime scheduleExecTime)
        {
            List<MessageSetModel> lstMsgModel = new List<MessageSetModel>();

            // The server's system time from ITimeService is compared with each row's FSENDTIME,
            // rather than the local clock.
            DateTime sysTime = ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(Context);

            // The name join is filtered to the user's LCID. Both joins are LEFT JOINs, so a
            // setting with no localized name or no receiver row is still returned, with those
            // columns empty.
            string sql = @"SELECT T0.FID, T0.FMSGNUMBER, T0.FOBJECTID, T0.FSENDCONDITIONID,T0.FMSGLEVEL, T0.FMSGTYPE, T0.FMSGMODELID, T0.FMSGRECEIVERID, T0.FSENDTIME, T0.FISSENDCENTERMSG, T0.FISSENDMOBILEMSG, T0.FISSENDMAILMSG, T0.FISSENDLIGHTAPPMSG, T1.FNAME, T2.FRECEIVER FROM T_BAS_MESSAGESETTING T0
 LEFT JOIN T_BAS_MESSAGESETTING_L T1 ON T0.FID=T1.FID AND T1.FLocaleID=@FLocaleID
 LEFT JOIN T_BAS_MESSAGERECEIVER T2 ON T0.FMSGRECEIVERID=T2.FID 
WHERE T0.FMSGTYPE='4' 
AND T0.FSTATUS='1' 
AND T0.FISSENDADMSG='0' 
AND T0.FFORBIDSTATUS='A' 
AND T0.FSENDADMETHOR='1'";

            List<SqlParam> pars = new List<SqlParam>
            {
                new SqlParam("@FLocaleID", KDDbType.Int32, Context.UserLocale.LCID)
            };

            // Maps a receiver code to every due model that shares it.
            Dictionary<string, List<MessageSetModel>> dicReceivercodeAndModel = new Dictionary<string, List<MessageSetModel>>();

            using (IDataReader reader = DBUtils.ExecuteReader(Context, sql, pars))
            {
                while (reader.Read())
                {
                    int msgLevel = 0;
                    int msgType = 0;

                    // TryParse leaves 0 when the column is empty or not numeric, so such rows get
                    // level 0 or type 0.
                    int.TryParse(ObjectUtils.GetString(reader["FMSGLEVEL"]), out msgLevel);
                    int.TryParse(ObjectUtils.GetString(reader["FMSGTYPE"]), out msgType);

                    DateTime sendTime = DateTime.MinValue;
                    // When FSENDTIME does not parse, TryParse sets sendTime to DateTime.MinValue.
                    // The due check below then always passes, so a setting with a bad or empty
                    // time is treated as due.
                    DateTime.TryParse(ObjectUtils.GetString(reader["FSENDTIME"]), out sendTime);

                    string receivercode = string.Empty;

                    MessageSetModel msgSetModel = new MessageSetModel
                    {
                        Id = ObjectUtils.GetString(reader["FID"]),
                        MsgSetNumber = ObjectUtils.GetString(reader["FMSGNUMBER"]),
                        MsgSetName = ObjectUtils.GetString(reader["FNAME"]),
                        ObjectId = ObjectUtils.GetString(reader["FOBJECTID"]),
                        SendConditionId = ObjectUtils.GetString(reader["FSENDCONDITIONID"]),
                        Level = msgLevel,
                        MsgType = msgType,
                        MsgModelId = ObjectUtils.GetString(reader["FMSGMODELID"]),
                        MsgReceiverId = ObjectUtils.GetString(reader["FMSGRECEIVERID"]),
                        SendTime = sendTime,
                        IsSendCenterMsg = ObjectUtils.GetString(reader["FISSENDCENTERMSG"]) == "1",
                        IsSendMobileMsg = ObjectUtils.GetString(reader["FISSENDMOBILEMSG"]) == "1",
                        IsSendMailMsg = ObjectUtils.GetString(reader["FISSENDMAILMSG"]) == "1",
                        IsSendLightAppMsg = ObjectUtils.GetString(reader["FISSENDLIGHTAPPMSG"]) == "1"
                    };

                    receivercode = ObjectUtils.GetString(reader["FRECEIVER"]);

                    // Example: FSENDTIME 10:00 and server time 09:59 means the row is skipped on
                    // this run. At 10:00 or later it is grouped and returned.
                    if (sysTime >= sendTime)
                    {
                        GetReceivercodeAndModelDic(dicReceivercodeAndModel, msgSetModel, receivercode);
                    }
                }
            }

            // Only models that passed the due check were grouped, so only they reach lstMsgModel.
            SetReceiverIdsByReceivercode(dicReceivercodeAndModel, lstMsgModel);

            return lstMsgModel;
        }

        /// <summary>
        /// Appends the model to the list for its receiver code and creates that list the first time
        /// the code is seen. A null code drops the model, so it never reaches the result. An
        /// empty-string code is still used as a normal key.
        /// </summary>
        private void GetReceivercodeAndModelDic(Dictionary<string, List<MessageSetModel>> receivercodeAndModelDic,
            MessageSetModel msgSetModel,
            string receivercode)
        {
            if (receivercode != null)
            {
                List<MessageSetModel> msgSetModelList = null;

                if (!receivercodeAndModelDic.TryGetValue(receivercode, out msgSetModelList))
                {
                    msgSetModelList = new List<MessageSetModel>();
                    receivercodeAndModelDic.Add(receivercode, msgSetModelList);
                }

                msgSetModelList?.Add(msgSetModel);
            }
        }

        /// <summary>
        /// Resolves each receiver code to user ids once, then gives every model of that group the
        /// ids and appends it to the output list. The ToArray call gives each model its own array
        /// instance, so changing one model's ReceiverIds does not affect another model in the same
        /// group.
        /// </summary>
        private void SetReceiverIdsByReceivercode(Dictionary<string, List<MessageSetModel>> receivercodeAndModelDic, List<MessageSetModel> msgSetModelList)
        {
            foreach (var keyAndValue in receivercodeAndModelDic)
            {
                string receivercode = keyAndValue.Key;
                List<MessageSetModel> msgSetModels = keyAndValue.Value;

                long[] receiverIds = MessageSetUtil.GetReceiverUserId(Context, receivercode).ToArray();

                foreach (var msgSetModel in msgSetModels)
                {
                    msgSetModel.ReceiverIds = receiverIds.ToArray();
                    msgSetModelList.Add(msgSetModel);
                }
            }
        }

        /// <summary>
        /// Resolves a receiver template id to user ids. If several rows match, the values of the
        /// last row read win. If no row matches, receiver and otherReceiverId stay empty, and the
        /// AddOtherReceiverId step returns the list without changes.
        /// </summary>
        public List<long> GetReceiverUserIdById(string Id)
        {
            List<long> userIds = new List<long>();

            string sql = @"SELECT FRECEIVER,FOTHERRECEIVERID FROM T_BAS_MESSAGERECEIVER WHERE FID=@FID ";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, Id));

            string otherReceiverId = string.Empty;

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                string receiver = string.Empty;
                while (reader.Read())
                {
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                    otherReceiverId = ObjectUtils.GetString(reader["FOTHERRECEIVERID"]);
                }
                // The reader is closed before MessageSetUtil runs its own lookups. The using block
                // later disposes the already-closed reader.
                reader.Close();

                userIds = MessageSetUtil.GetReceiverUserId(this.Context, receiver);
            }

            // This runs after the using block, so the form load and user queries in
            // AddOtherReceiverId happen with the reader already released.
            userIds = AddOtherReceiverId(userIds, otherReceiverId);

            return userIds;
        }

        /// <summary>
        /// Same lookup as GetReceiverUserIdById, but the template id comes from
        /// sendMsgInfo.ReceiverTemplateId. The data object and its BusinessInfo are passed to the
        /// MessageSetUtil overload that takes them.
        /// </summary>
        public List<Int64> GetReceiverUserIdBySendMsgInfo(SendMessageInfo sendMsgInfo, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            List<Int64> userIds = new List<Int64>();

            string sql = @"SELECT FRECEIVER,FOTHERRECEIVERID FROM T_BAS_MESSAGERECEIVER WHERE FID=@FID ";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, sendMsgInfo.ReceiverTemplateId));

            string otherReceiverId = string.Empty;

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                string receiver = string.Empty;
                while (reader.Read())
                {
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                    otherReceiverId = ObjectUtils.GetString(reader["FOTHERRECEIVERID"]);
                }
                reader.Close();

                userIds = MessageSetUtil.GetReceiverUserId(this.Context, receiver, dyObj, businessInfo);
            }

            userIds = AddOtherReceiverId(userIds, otherReceiverId);

            return userIds;
        }

        /// <summary>
        /// Same logic as GetReceiverUserIdBySendMsgInfo, for callers that have only the template id
        /// rather than a SendMessageInfo.
        /// </summary>
        public List<long> GetReceiverUserIdByReceiverTemplateId(string receiverTemplateId, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            List<long> userIds = new List<long>();

            string sql = @"SELECT FRECEIVER,FOTHERRECEIVERID FROM T_BAS_MESSAGERECEIVER WHERE FID=@FID ";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, receiverTemplateId));

            string otherReceiverId = string.Empty;

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                string receiver = string.Empty;
                while (reader.Read())
                {
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                    otherReceiverId = ObjectUtils.GetString(reader["FOTHERRECEIVERID"]);
                }
                reader.Close();

                userIds = MessageSetUtil.GetReceiverUserId(this.Context, receiver, dyObj, businessInfo);
            }

            userIds = AddOtherReceiverId(userIds, otherReceiverId);

            return userIds;
        }

        /// <summary>
        /// Reads only FRECEIVER and returns MessageSetUtil's workflow user members.
        /// FOTHERRECEIVERID is not read, so receivers added by the flags in AddOtherReceiverId are
        /// never part of this result.
        /// </summary>
        public List<WorkflowMember.UserMember> GetUserMembersById(string Id)
        {
            List<WorkflowMember.UserMember> userMembers = new List<WorkflowMember.UserMember>();

            string sql = @"SELECT FRECEIVER FROM T_BAS_MESSAGERECEIVER WHERE FID=@FID ";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, Id));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                string receiver = string.Empty;
                while (reader.Read())
                {
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                }
                reader.Close();

                userMembers = MessageSetUtil.GetUserMembers(this.Context, receiver);
            }

            return userMembers;
        }

        /// <summary>
        /// Returns true as soon as one count is above zero. The first count is enabled, unforbidden
        /// message settings. The second query, over T_BAS_RTIMEWARNSOLUTION rows with
        /// FDOCUMENTSTATUS 'C' and not forbidden, runs only when the first count is 0.
        /// </summary>
        public bool CheckMsgCenterIsUsing()
        {
            bool isUsing = false;

            string msgSql = @"SELECT COUNT(*) AS COUNT FROM T_BAS_MESSAGESETTING WHERE FSTATUS='1' AND FFORBIDSTATUS='A'";
            using (IDataReader msgReader = DBUtils.ExecuteReader(this.Context, msgSql))
            {
                int count = 0;
                while (msgReader.Read())
                {
                    // COUNT(*) yields a single row. If its value fails to parse, count stays 0 and
                    // the method moves on to the second table.
                    int.TryParse(ObjectUtils.GetString(msgReader["COUNT"]), out count);
                }
                msgReader.Close();

                if (count > 0)
                {
                    isUsing = true;
                    return isUsing;
                }
            }

            string rTSql = @"SELECT COUNT(*) AS RTCOUNT FROM T_BAS_RTIMEWARNSOLUTION WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
            using (IDataReader rTReader = DBUtils.ExecuteReader(this.Context, rTSql))
            {
                int rTCount = 0;

                while (rTReader.Read())
                {
                    int.TryParse(ObjectUtils.GetString(rTReader["RTCOUNT"]), out rTCount);
                }
                rTReader.Close();

                if (rTCount > 0)
                {
                    isUsing = true;
                    return isUsing;
                }

            }

            return isUsing;
        }

        /// <summary>
        /// Returns the ids of all users with FFORBIDSTATUS 'A', using the ctx argument rather than
        /// the Context property. Values that fail the IsInt check are skipped instead of throwing
        /// in Convert.ToInt64.
        /// </summary>
        public List<long> GetAllUsersId(Context ctx)
        {
            #region 通过SQL直接获取用户

            string sql = @"SELECT FUSERID FROM T_SEC_USER WHERE FFORBIDSTATUS='A'";

            List<long> lstUserId = new List<long>();

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    string userId = ObjectUtils.GetString(reader["FUSERID"]);
                    if (StringUtils.IsInt(userId))
                    {
                        lstUserId.Add(Convert.ToInt64(userId));
                    }
                }
            }
            #endregion

            return lstUserId;
        }

        /// <summary>
        /// With an empty or whitespace otherReceiverId, the same list instance is returned
        /// untouched and not deduplicated. Otherwise the ids are added into the caller's list in
        /// place, and a new deduplicated list is returned. When FAllUserRec is true, only all users
        /// are added, because the operator and administrator flags sit in the else branch. Example:
        /// userids [5, 7] with all-users on adds every active user, and Distinct then removes the
        /// second copies of 5 and 7.
        /// </summary>
        public List<long> AddOtherReceiverId(List<long> userids, string otherReceiverId)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(otherReceiverId))
            {
                List<long> alluserid = new List<long>();

                // Single quotes in the id are doubled, so the value stays inside the quoted
                // literal of the filter string.
                OQLFilter oqlFilter = new OQLFilter();
                oqlFilter.Add(new OQLFilterHeadEntityItem
                {
                    EntityKey = "FBillHead",
                    FilterString = string.Format("FID='{0}'", otherReceiverId.Replace("'", "''"))
                });

                IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();

                // The BAS_MsgRecSelect metadata is loaded on every call to supply the BusinessInfo
                // that LoadSingle needs.
                BusinessInfo businessInfo = ((FormMetadata)metaDataService.Load(this.Context, "BAS_MsgRecSelect", true)).BusinessInfo;


                IViewService viewService = ServiceHelper.GetService<IViewService>();

                // When no object matches, this is null and nothing is added, but the list is still
                // deduplicated below.
                DynamicObject otherRecDyobj = viewService.LoadSingle(this.Context, otherReceiverId, businessInfo, oqlFilter);

                if (otherRecDyobj != null)
                {
                    // 全体用户接收
                    if (StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(otherRecDyobj["FAllUserRec"]), "True"))
                    {
                        // 2021/9/7 bug-334569 解决客户端收不到消息的问题
                        alluserid = GetAllUsersId(Context);
                        userids.AddRange(alluserid);
                    }
                    else
                    {
                        // 操作员接收--包含当前用户
                        if (StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(otherRecDyobj["FOperatorRec"]), "True"))
                        {
                            // FOperatorRec adds the current context user, not a user taken from
                            // the data object.
                            userids.Add(this.Context.UserId);
                        }

                        // Runs whether or not FOperatorRec is set, so operator-type and
                        // administrator users can be added alongside the current user.
                        GetOperatorUserIds(userids, otherRecDyobj);
                    }
                }

                if (userids != null)
                {
                    // Removes duplicates that the separate sources above may add, such as a user
                    // who is both an operator and an administrator.
                    userids = userids.Distinct().ToList();
                }
            }

            return userids;
        }

        /// <summary>
        /// Each of the four flags is checked on its own, so any combination can add users.
        /// Duplicates across the groups are left for the Distinct in AddOtherReceiverId.
        /// </summary>
        private void GetOperatorUserIds(List<Int64> userids, DynamicObject otherRecDyobj)
        {
            // 全部操作员--销售员
            if (StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(otherRecDyobj["FAllSalesPerson"]), "True"))
            {
                //获取销售员的用户Id 
                GetOperatorTypeUserIds(userids, "XSY");
            }

            // 全部操作员--采购员
            if (StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(otherRecDyobj["FAllPurchaser"]), "True"))
            {
                //获取采购员的用户Id 
                GetOperatorTypeUserIds(userids, "CGY");
            }

            // 全部操作员--仓管员
            if (StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(otherRecDyobj["FAllStoreKeeper"]), "True"))
            {
                //获取仓管员的用户Id 
                GetOperatorTypeUserIds(userids, "WHY");
            }

            // 全部管理员用户
            if (StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(otherRecDyobj["FSysAdmin"]), "True"))
            {
                //获取管理员的用户Id 
                GetSysAdminUserIds(userids);
            }
        }

        /// <summary>
        /// Adds the users linked to every in-use (FISUSE=1) operator entry of the given type. The
        /// chain runs from entry to staff (FSTAFFID) to user, matching FPERSONID against
        /// FLINKOBJECT. With LEFT JOINs, a forbidden or missing staff or user yields an empty
        /// FUSERID, which the IsInt check drops.
        /// </summary>
        private void GetOperatorTypeUserIds(List<Int64> userids, string operatorType)
        {
            List<long> alluserid = new List<long>();

            string sql = @"SELECT T0.FOPERATORTYPE,T0.FSTAFFID,T0.FISUSE,T1.FPERSONID,T2.FUSERID,T2.FNAME FROM T_BD_OPERATORENTRY T0
LEFT JOIN T_BD_STAFF T1 ON T0.FSTAFFID=T1.FSTAFFID AND T1.FFORBIDSTATUS='A'
LEFT JOIN T_SEC_USER T2 ON T1.FPERSONID=T2.FLINKOBJECT AND T2.FFORBIDSTATUS='A'
WHERE T0.FOPERATORTYPE=@FOPERATORTYPE AND T0.FISUSE=1";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FOPERATORTYPE", KDDbType.AnsiString, operatorType));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                while (reader.Read())
                {
                    string userId = ObjectUtils.GetString(reader["FUSERID"]);
                    if (StringUtils.IsInt(userId))
                    {
                        alluserid.Add(Convert.ToInt64(userId));
                    }
                }
            }

            userids.AddRange(alluserid);
        }

        /// <summary>
        /// FormConst.AdministratorID is always added first. Users of unforbidden roles with
        /// FROLETYPE 1 are then appended. A role with no users, or only forbidden ones, gives an
        /// empty FUSERID and adds nothing.
        /// </summary>
        private void GetSysAdminUserIds(List<Int64> userids)
        {
            List<long> alluserid = new List<long>();
            alluserid.Add(FormConst.AdministratorID);

            string sql = @"SELECT T0.FROLEID,T2.FUSERID FROM T_SEC_ROLE T0
LEFT JOIN T_SEC_ROLEUSER T1 ON T0.FROLEID = T1.FROLEID
LEFT JOIN T_SEC_USER T2 ON T1.FUSERID=T2.FUSERID AND T2.FFORBIDSTATUS='A'
WHERE T0.FROLETYPE=1 AND T0.FFORBIDSTATUS='A'";
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql))
            {
                while (reader.Read())
                {
                    string userId = ObjectUtils.GetString(reader["FUSERID"]);
                    if (StringUtils.IsInt(userId))
                    {
                        alluserid.Add(Convert.ToInt64(userId));
                    }
                }
            }

            userids.AddRange(alluserid);
        }

        /// <summary>
        /// Returns true when T_BAS_SENDONCERECORD has a row for this setting and the current
        /// context user. For MsgType 5 it also returns true when DontSendYyKdMsg reports that any
        /// of its conditions hold. A false result from that check never clears a true result from
        /// the record lookup.
        /// </summary>
        public bool CheckMsgIsSendOnce(AbstractMessageSendInfo sendMsgInfo)
        {
            bool result = false;
            string sql = @"SELECT COUNT(*) AS COUNT FROM T_BAS_SENDONCERECORD WHERE FMSGSETID=@FMSGSETID AND FRECEIVERID=@FRECEIVERID";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FMSGSETID", KDDbType.AnsiString, sendMsgInfo.MsgSettingId));
            pars.Add(new SqlParam("@FRECEIVERID", KDDbType.Int64, this.Context.UserId));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                while (reader.Read())
                {
                    string count = ObjectUtils.GetString(reader["COUNT"]);
                    if (StringUtils.IsInt(count) && (Convert.ToInt32(count) > 0))
                    {
                        result = true;
                    }
                }
            }

            // 客户端社区消息只发送一次
            if (sendMsgInfo.MsgType == 5)
            {
                // The argument's static type is AbstractMessageSendInfo, so the call binds at
                // compile time to the AbstractMessageSendInfo overload of DontSendYyKdMsg.
                bool dontSendYyKdMsg = DontSendYyKdMsg(sendMsgInfo);
                if (dontSendYyKdMsg)
                {
                    result = true;
                }
            }


            return result;
        }

        /// <summary>
        /// Returns true when any of three checks holds, and all three always run. The checks are:
        /// the setting's FSENDTIME is earlier than the local clock, the BD_BasePlatform parameter
        /// FCloseIndividuation is "True", or the current user's CommunityPersonalIntro parameter
        /// equals "true" ignoring case. If no setting row matches, only the two parameter checks
        /// can make it true.
        /// </summary>
        private bool DontSendYyKdMsg(SendMessageInfo sendMsgInfo)
        {
            bool result = false;

            string sql = @"SELECT FSENDTIME FROM T_BAS_MESSAGESETTING WHERE FID=@FID";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, sendMsgInfo.MsgSettingId));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {

                while (reader.Read())
                {
                    DateTime sendTime;
                    DateTime.TryParse(ObjectUtils.GetString(reader["FSENDTIME"]), out sendTime);
                    // This compares against the local DateTime.Now, not the server time used in
                    // GetNeedSendAdMsgModel. An unparsable or empty FSENDTIME becomes
                    // DateTime.MinValue, which is earlier than now, so it counts as true.
                    if (sendTime < DateTime.Now)
                    {
                        result = true;
                    }
                }
            }

            Kingdee.BOS.Contracts.ISystemParameterService systemParameterService = Kingdee.BOS.Contracts.ServiceFactory.GetService<ISystemParameterService>(this.Context);
            DynamicObject systemParameter = systemParameterService.Load(this.Context, 0, 0, "BD_BasePlatform", 0, true);
            
            // The Contains check covers a parameter object that lacks the FCloseIndividuation
            // field, which then adds nothing.
            if (systemParameter != null && DynamicObjectUtils.Contains(systemParameter, "FCloseIndividuation"))
            {
                if (StringUtils.EqualsIgnoreCase(Convert.ToString(systemParameter["FCloseIndividuation"]), "True"))
                {
                    result = true;    
                }                
            }

            Kingdee.BOS.Contracts.IUserParameterService userParameterService = Kingdee.BOS.Contracts.ServiceFactory.GetUserParameterService(this.Context);
            long userId = this.Context.UserId;
            // The value is read per user, keyed by the current context user id.
            string exitCmmunityPersonalIntroFlg = userParameterService.Load(this.Context, "CommunityPersonalIntro", userId, "CommunityPersonalIntro");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(exitCmmunityPersonalIntroFlg) && StringUtils.EqualsIgnoreCase(exitCmmunityPersonalIntroFlg, "true"))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Same three checks as the SendMessageInfo overload, taking an AbstractMessageSendInfo.
        /// CheckMsgIsSendOnce calls this one, so a rule changed in one overload has to be changed
        /// in the other to keep them in step.
        /// </summary>
        private bool DontSendYyKdMsg(AbstractMessageSendInfo sendMsgInfo)
        {
            bool result = false;

            string sql = @"SELECT FSENDTIME FROM T_BAS_MESSAGESETTING WHERE FID=@FID";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, sendMsgInfo.MsgSettingId));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {

                while (reader.Read())
                {
                    DateTime sendTime;
                    DateTime.TryParse(ObjectUtils.GetString(reader["FSENDTIME"]), out sendTime);
                    if (sendTime < DateTime.Now)
                    {
                        result = true;
                    }
                }
            }

            Kingdee.BOS.Contracts.ISystemParameterService systemParameterService = Kingdee.BOS.Contracts.ServiceFactory.GetService<ISystemParameterService>(this.Context);
            DynamicObject systemParameter = systemParameterService.Load(this.Context, 0, 0, "BD_BasePlatform", 0, true);

            if (systemParameter != null && DynamicObjectUtils.Contains(systemParameter, "FCloseIndividuation"))
            {
                if (StringUtils.EqualsIgnoreCase(Convert.ToString(systemParameter["FCloseIndividuation"]), "True"))
                {
                    result = true;
                }
            }

            Kingdee.BOS.Contracts.IUserParameterService userParameterService = Kingdee.BOS.Contracts.ServiceFactory.GetUserParameterService(this.Context);
            long userId = this.Context.UserId;
            string exitCmmunityPersonalIntroFlg = userParameterService.Load(this.Context, "CommunityPersonalIntro", userId, "CommunityPersonalIntro");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(exitCmmunityPersonalIntroFlg) && StringUtils.EqualsIgnoreCase(exitCmmunityPersonalIntroFlg, "true"))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Reads the stored id list from T_BAS_POSCONF, decrypts it and deserializes it. If the
        /// list is missing or empty, the method returns an empty list without touching
        /// T_BAS_MESSAGESETTING or the network. Otherwise it disables local type-5 settings whose
        /// id is not in the list, posts the ids to the API, and returns the deserialized "data"
        /// field.
        /// </summary>
        public List<YunYingKDMsgSetModel> GetYyKdMsgSetModel()
        {
            List<YunYingKDMsgSetModel> kdMsgSetModels = new List<YunYingKDMsgSetModel>();
            YunYingMsgSetIds yunYingMsgSetIds = new YunYingMsgSetIds();

            #region 查询最初下载配置项Ids
            string sql = @"SELECT FCONFDATA FROM T_BAS_POSCONF WHERE FCONFKEY=@FCONFKEY AND FCONFTYPE=@FCONFTYPE";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FCONFKEY", KDDbType.AnsiString, "MSG_guids"));
            pars.Add(new SqlParam("@FCONFTYPE", KDDbType.AnsiString, "KDMessagePushingProperties"));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                while (reader.Read())
                {
                    // If several rows match the key and type, the last one read replaces
                    // yunYingMsgSetIds.
                    string fconfdata = ObjectUtils.GetString(reader["FCONFDATA"]);

                    string orign = MessageUtils.BigDataDecryptor(fconfdata);
                    yunYingMsgSetIds = BOS.JSON.KDObjectConverter.DeserializeObject<YunYingMsgSetIds>(orign);
                }
            }
            #endregion


            #region 请求最新配置Api
            if (yunYingMsgSetIds.Msg_guids != null && yunYingMsgSetIds.Msg_guids.Length > 0)
            {
                #region 把本地表T_BAS_MESSAGESETTING不存在的记录的FSTATUS=0 更新为已禁用

                // 需要同步为禁用的配置项guid
                string upsql = @"UPDATE T_BAS_MESSAGESETTING SET FSTATUS='0' WHERE FMSGTYPE=@FMSGTYPE AND NOT EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@IDS,',',3)) B WHERE B.FID=T_BAS_MESSAGESETTING.FID)";
                // The comma-joined ids are used only as the "fid" form field of the HTTP request.
                // The UPDATE receives the array itself as a table parameter.
                string ids = string.Join(",", yunYingMsgSetIds.Msg_guids);

                // 更新指定本地为禁用
                List<SqlParam> upPars = new List<SqlParam>();
                upPars.Add(new SqlParam("@FMSGTYPE", KDDbType.AnsiString, "5"));

                // Example: guids [a, b] with local type-5 rows a, b and c sets c's FSTATUS to '0'.
                // Rows a and b keep whatever status they already had; they are not re-enabled
                // here.
                upPars.Add(new SqlParam("@IDS", KDDbType.udt_nvarchartable, yunYingMsgSetIds.Msg_guids));

                // The update commits before the HTTP request, so local rows are disabled even if
                // the request or the JSON parsing below throws.
                DBUtils.Execute(this.Context, upsql, upPars);

                #endregion 把本地表T_BAS_MESSAGESETTING不存在的记录的FSTATUS=0 更新为已禁用

                #region 同步为最新配置
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("fid", ids);

                Kingdee.BOS.Log.Logger.Info("BAS", string.Format("运营金蝶消息配置同步请求fid：{0}", ids));

                // The configured base URL is concatenated directly with the path, so it has to end
                // with a slash to form a valid address.
                string url = string.Format("{0}api/outside/msgconfigs", KDConfiguration.Current.YungYingMsgAPIUrl);
                string serverResult = Kingdee.BOS.KDHttpUtility.RequestUtility.HttpPost(url, dictionary, 30000, null);
                JSONObject json = BOS.JSON.KDObjectConverter.DeserializeObject<BOS.JSON.JSONObject>(serverResult);

                Kingdee.BOS.Log.Logger.Info("BAS", string.Format("运营金蝶消息配置同步：{0}", ObjectUtils.GetString(json["data"])));

                // The "data" field is read back as a string and deserialized into the model list
                // that the method returns.
                kdMsgSetModels = BOS.JSON.KDObjectConverter.DeserializeObject<List<YunYingKDMsgSetModel>>(ObjectUtils.GetString(json["data"]));
                #endregion
            }
            #endregion

            return kdMsgSetModels;
        }

        /// <summary>
        /// Builds receive info from the template through GetMsgSetReceiveInfo, merges in the
        /// caller's ReceiverIds and deduplicates, then applies the extra receivers. Example:
        /// template ids [1, 2] and caller ids [2, 3] give [1, 2, 3], which AddOtherReceiverId may
        /// extend further.
        /// </summary>
        public MsgSetReceiveInfo GetMsgSetAllReceiveInfo(SendMessageInfo sendMsgInfo, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            MsgSetReceiveInfo msgSetRecInfo = new MsgSetReceiveInfo();

            string sql = @"SELECT FRECEIVER,FOTHERRECEIVERID FROM T_BAS_MESSAGERECEIVER WHERE FID=@FID ";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, sendMsgInfo.ReceiverTemplateId));

            string otherReceiverId = string.Empty;

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                string receiver = string.Empty;
                while (reader.Read())
                {
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                    otherReceiverId = ObjectUtils.GetString(reader["FOTHERRECEIVERID"]);
                }
                reader.Close();

                msgSetRecInfo = MessageSetUtil.GetMsgSetReceiveInfo(this.Context, receiver, dyObj, businessInfo);

                // Ids supplied by the caller are merged with the template's ids before
                // deduplicating. The other receiver id is applied afterwards.
                if (!ListUtils.IsEmpty(sendMsgInfo.ReceiverIds))
                {
                    msgSetRecInfo.UserIds.AddRange(sendMsgInfo.ReceiverIds);
                }
                // 去掉重复的Id
                msgSetRecInfo.UserIds = msgSetRecInfo.UserIds.Distinct().ToList();
            }

            // When otherReceiverId is empty, AddOtherReceiverId hands back the list that was
            // already deduplicated above.
            msgSetRecInfo.UserIds = AddOtherReceiverId(msgSetRecInfo.UserIds, otherReceiverId);

            return msgSetRecInfo;
        }

        /// <summary>
        /// Same merge and dedupe steps as the SendMessageInfo overload, taking an
        /// AbstractMessageSendInfo.
        /// </summary>
        public MsgSetReceiveInfo GetMsgSetAllReceiveInfo(AbstractMessageSendInfo sendMsgInfo, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            MsgSetReceiveInfo msgSetRecInfo = new MsgSetReceiveInfo();

            string sql = @"SELECT FRECEIVER,FOTHERRECEIVERID FROM T_BAS_MESSAGERECEIVER WHERE FID=@FID ";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, sendMsgInfo.ReceiverTemplateId));

            String otherReceiverId = string.Empty;

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                string receiver = string.Empty;
                while (reader.Read())
                {
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                    otherReceiverId = ObjectUtils.GetString(reader["FOTHERRECEIVERID"]);
                }
                reader.Close();

                msgSetRecInfo = MessageSetUtil.GetMsgSetReceiveInfo(this.Context, receiver, dyObj, businessInfo);

                if (!ListUtils.IsEmpty(sendMsgInfo.ReceiverIds))
                {
                    msgSetRecInfo.UserIds.AddRange(sendMsgInfo.ReceiverIds);
                }
                // 去掉重复的Id
                msgSetRecInfo.UserIds = msgSetRecInfo.UserIds.Distinct().ToList();
            }

            msgSetRecInfo.UserIds = AddOtherReceiverId(msgSetRecInfo.UserIds, otherReceiverId);

            return msgSetRecInfo;
        }

        /// <summary>
        /// Like GetMsgSetAllReceiveInfo, but the receiver definition is resolved against an array
        /// of data objects through GetMsgSetReceiveInfos.
        /// </summary>
        public MsgSetReceiveInfo GetMsgSetAllReceiveInfos(AbstractMessageSendInfo sendMsgInfo, DynamicObject[] dyObjs, BusinessInfo businessInfo)
        {
            MsgSetReceiveInfo msgSetRecInfo = new MsgSetReceiveInfo();

            string sql = @"SELECT FRECEIVER,FOTHERRECEIVERID FROM T_BAS_MESSAGERECEIVER WHERE FID=@FID ";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, sendMsgInfo.ReceiverTemplateId));

            String otherReceiverId = string.Empty;

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                string receiver = string.Empty;
                while (reader.Read())
                {
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                    otherReceiverId = ObjectUtils.GetString(reader["FOTHERRECEIVERID"]);
                }
                reader.Close();

                msgSetRecInfo = MessageSetUtil.GetMsgSetReceiveInfos(this.Context, receiver, dyObjs, businessInfo);

                if (!ListUtils.IsEmpty(sendMsgInfo.ReceiverIds))
                {
                    msgSetRecInfo.UserIds.AddRange(sendMsgInfo.ReceiverIds);
                }
                // 去掉重复的Id
                msgSetRecInfo.UserIds = msgSetRecInfo.UserIds.Distinct().ToList();
            }

            msgSetRecInfo.UserIds = AddOtherReceiverId(msgSetRecInfo.UserIds, otherReceiverId);

            return msgSetRecInfo;
        }

        /// <summary>
        /// For sends without a business data object: the receiver definition is resolved by
        /// GetMsgSetReceiveInfoNoDyobj. The caller's ids and the extra receivers are then merged in
        /// the same way as the other overloads.
        /// </summary>
        public MsgSetReceiveInfo GetMsgSetAllReceiveInfo(AbstractMessageSendInfo sendMsgInfo)
        {
            MsgSetReceiveInfo msgSetRecInfo = new MsgSetReceiveInfo();

            string sql = @"SELECT FRECEIVER,FOTHERRECEIVERID FROM T_BAS_MESSAGERECEIVER WHERE FID=@FID ";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, sendMsgInfo.ReceiverTemplateId));

            String otherReceiverId = string.Empty;

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                string receiver = string.Empty;
                while (reader.Read())
                {
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                    otherReceiverId = ObjectUtils.GetString(reader["FOTHERRECEIVERID"]);
                }
                reader.Close();

                msgSetRecInfo = MessageSetUtil.GetMsgSetReceiveInfoNoDyobj(this.Context, receiver);

                if (!ListUtils.IsEmpty(sendMsgInfo.ReceiverIds))
                {
                    msgSetRecInfo.UserIds.AddRange(sendMsgInfo.ReceiverIds);
                }
                // 去掉重复的Id
                msgSetRecInfo.UserIds = msgSetRecInfo.UserIds.Distinct().ToList();
            }

            msgSetRecInfo.UserIds = AddOtherReceiverId(msgSetRecInfo.UserIds, otherReceiverId);

            return msgSetRecInfo;
        }

        /// <summary>
        /// Appends to the existing PhoneNums and EmailAdds lists of msgSetRecInfo, so values
        /// already present are kept. Every phone and email row stored under the id is added,
        /// including duplicates.
        /// </summary>
        private void GetPhoneEmailCostRec(MsgSetReceiveInfo msgSetRecInfo, string otherReceiverId)
        {
            // 收信人-短信常量
            string sql = @"SELECT FPHONENUM FROM T_BAS_RECPHONECONST WHERE FID=@FID";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.AnsiString, otherReceiverId));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                while (reader.Read())
                {
                    string phoneNum = ObjectUtils.GetString(reader["FPHONENUM"]);
                    msgSetRecInfo.PhoneNums.Add(phoneNum);
                }
                reader.Close();
            }

            //收信人-邮件常量
            string emailSql = @"SELECT FEMAILADD FROM T_BAS_RECEMAILCONST WHERE FID=@FID";

            // The same parameter list, holding the single @FID value, is reused for the email
            // query.
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, emailSql, pars))
            {
                while (reader.Read())
                {
                    string emailAdd = ObjectUtils.GetString(reader["FEMAILADD"]);
                    msgSetRecInfo.EmailAdds.Add(emailAdd);
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Returns the user linked to one in-use operator entry of the given type, or 0 when there
        /// is none. A non-numeric fentryid parses to 0, and the query then filters on FENTRYID 0.
        /// If a later row has an empty FUSERID, TryParse resets userId to 0, so the last row read
        /// decides the result.
        /// </summary>
        public long GetOperatorTypeUserId(string operatorType, string fentryid)
        {
            long userId = 0;
            int Entryid = 0;

            string sql = @"SELECT T2.FUSERID FROM T_BD_OPERATORENTRY T0
LEFT JOIN T_BD_STAFF T1 ON T0.FSTAFFID=T1.FSTAFFID AND T1.FFORBIDSTATUS='A'
LEFT JOIN T_SEC_USER T2 ON T1.FPERSONID=T2.FLINKOBJECT AND T2.FFORBIDSTATUS='A'
WHERE T0.FOPERATORTYPE=@FOPERATORTYPE AND T0.FISUSE=1 AND T0.FENTRYID=@FENTRYID";

            int.TryParse(fentryid, out Entryid);

            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FOPERATORTYPE", KDDbType.AnsiString, operatorType));
            pars.Add(new SqlParam("@FENTRYID", KDDbType.Int32, Entryid));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                while (reader.Read())
                {
                    long.TryParse(ObjectUtils.GetString(reader["FUSERID"]), out userId);
                }
            }

            return userId;
        }

        /// <summary>
        /// Bug 244611: 需求四【集团内跨组织物料调拨申请单，审核时无法通知供应商】
        ///  MessageSetReader增加获取供应商用户ID的方法
        /// </summary>
        /// <param name="supplierId"></param>
        /// <returns></returns>
        public List<long> GetSupplierUserIds(int supplierId)
        {
            // The INNER JOIN keeps only user rows that exist in T_SEC_USER and are not forbidden.
            // A supplier with none of these returns an empty list.
            List<long> userIds = new List<long>();
            string sql = "SELECT T0.FUSERID FROM T_SCP_USERDATA T0 INNER JOIN T_SEC_USER T1 ON T0.FUSERID = T1.FUSERID WHERE T0.FSUPPLIERID=@FSUPPLIERID AND T1.FFORBIDSTATUS='A'";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FSUPPLIERID", KDDbType.Int32, supplierId));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                long userId = 0;
                while (reader.Read())
                {
                    userId = 0;
                    if (long.TryParse(ObjectUtils.GetString(reader["FUSERID"]), out userId))
                    {
                        userIds.Add(userId);
                    }
                }
            }

            return userIds;
        }

        /// <summary>
        /// 判断消息指定时间段的接收次数 BOS340738
        /// </summary>
        /// <param name="sendMsgInfo"></param>
        /// <param name="ntimes">消息标签指定的接收次数</param>
        /// <param name="startTime">时间范围(起始时间)</param> 
        /// <param name="endTime">时间范围(截止时间)</param>
        /// <returns></returns>
        public bool IsReceiveNTimes(AbstractMessageSendInfo sendMsgInfo, int ntimes, DateTime startTime, DateTime endTime)
        {
            // Counts T_BAS_MESSAGERECENT rows of this message type for the current user within the
            // half-open range from startTime inclusive to endTime exclusive. It returns true when
            // the count reaches ntimes. Example: ntimes 3 with 3 rows gives true, and 2 rows gives
            // false. An ntimes of 0 or less is true whenever the count row is read.
            bool result = false;
            // Both bounds are written as {ts'...'} literals at whole-second precision, so
            // fractions are dropped. For example, a start of 10:00:00.900 is compared as 10:00:00.
            string sql = $@"SELECT COUNT(*) AS COUNT FROM T_BAS_MESSAGERECENT WHERE FMSGTYPE=@FMSGTYPE AND FRECEIVERID=@FRECEIVERID AND FCREATETIME>={{ts'{startTime.ToString("yyyy-MM-dd HH:mm:ss")}'}} AND FCREATETIME<{{ts'{endTime.ToString("yyyy-MM-dd HH:mm:ss")}'}}";
            List<SqlParam> pars = new List<SqlParam>();
            // MsgType is passed as text to match the string comparison on FMSGTYPE.
            pars.Add(new SqlParam("@FMSGTYPE", KDDbType.AnsiString, sendMsgInfo.MsgType.ToString()));
            pars.Add(new SqlParam("@FRECEIVERID", KDDbType.Int64, this.Context.UserId));

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, pars))
            {
                while (reader.Read())
                {
                    string count = ObjectUtils.GetString(reader["COUNT"]);
                    if (StringUtils.IsInt(count) && (Convert.ToInt32(count) >= ntimes))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

    }
}
