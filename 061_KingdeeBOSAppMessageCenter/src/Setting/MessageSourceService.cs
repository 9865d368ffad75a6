/*
 * Reads and saves, per message-setting ID, which message sources are received and which remind
 * styles (dialog, red dot, jitter, voice) are on, and resolves the source of an outgoing message.
 * The default lists come from t_Bas_Msgsource rows with document status 'C' and forbid status 'A',
 * with one constant flag value on every row. GetMsgSrcSetting and GetMsgSrcRemind merge stored
 * rows with those defaults, then sort them by source ID through OrderCollectionItem.
 * SetMsgSrcSetting deletes and reinserts the rows for one setting ID, then clears the context
 * user's cache entries. GetUserReceiveSetting and GetUserRemindSetting read through a per-user
 * cache and fill it from the database on a miss; the clear methods set the entry to null, which
 * the getters treat as a miss.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.MessageCenter.Contracts;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.App.MessageCenter.Setting
{
    /// <summary>
    /// 消息提醒与设置
    /// </summary>
    public class MessageSourceService : IMessageSourceService
    {
        #region 默认设置

        /// <summary>
        /// 获取所有消息来源配置
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="isDefault">是否获取默认配置</param>
        /// <returns></returns>
        public DynamicObjectCollection GetAllMsgSrcSetting(Context ctx, bool isDefault)
        {
            string strSql = string.Empty;
            // The SQL differs only in the constant flag, so every returned source gets FISRECEIVED
            // '1' when isDefault is true and '0' otherwise.
            if (isDefault)
            {
                strSql = "SELECT FID FMSGSOURCEID,'1' FISRECEIVED FROM t_Bas_Msgsource WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ";
            }
            else
            {
                strSql = "SELECT FID FMSGSOURCEID,'0' FISRECEIVED FROM t_Bas_Msgsource WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ";
            }
            // The query takes no parameters, so an empty SqlParam array is passed.
            DynamicObjectCollection dycResult = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam[0]);
            return OrderCollectionItem(dycResult);
        }

        /// <summary>
        /// Same source filter as GetAllMsgSrcSetting, but each row carries four remind flags, all
        /// '1' when isDefault is true and all '0' otherwise; rows come back sorted by FMSGSOURCEID.
        /// </summary>
        public DynamicObjectCollection GetAllMsgSrcRemind(Context ctx, bool isDefault)
        {
            string strSql = string.Empty;
            if (isDefault)
            {
                strSql = "SELECT FID FMSGSOURCEID,'1' FISDIALOG,'1' FISREDDOT,'1' FISJITTER,'1' FISVOICE FROM t_Bas_Msgsource WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ";
            }
            else
            {
                strSql = "SELECT FID FMSGSOURCEID,'0' FISDIALOG,'0' FISREDDOT,'0' FISJITTER,'0' FISVOICE FROM t_Bas_Msgsource WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ";
            }
            DynamicObjectCollection dycResult = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam[0]);
            return OrderCollectionItem(dycResult);
        }

        #endregion 默认设置

        #region 消息来源接收设置

        /// <summary>
        /// 用户消息来源接收设置查询
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="fId">消息设置中心基础资料ID</param>
        /// <returns></returns>
        public DynamicObjectCollection GetMsgSrcSetting(Context ctx, string fId)
        {
            string strSql = "SELECT FMSGSOURCEID,FISRECEIVED FROM T_BAS_MSGSRCSETTING WHERE FID=@FID ";
            var pars = new List<SqlParam> { new SqlParam("@FID", KDDbType.AnsiString, fId) };
            DynamicObjectCollection dycResult = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, pars.ToArray());
            // The stored IDs are collected before filtering, and the append loop below checks
            // against them. Example: stored rows A (received '0') and X, defaults A and B; X is
            // dropped because it is no longer a default, B is appended with '1', and the result is
            // A('0'), B('1').
            List<string> dbMsgSourceIds = dycResult.Select(p => ObjectUtils.GetString(p["FMSGSOURCEID"])).ToList();

            // The defaults are taken with isDefault true, so any source without a stored row shows
            // as received.
            DynamicObjectCollection dycAllDefault = GetAllMsgSrcSetting(ctx, true);
            List<string> msgSourceIds = dycAllDefault.Select(p => ObjectUtils.GetString(p["FMSGSOURCEID"])).ToList();
            if (dycResult != null && dycResult.Count > 0)
            {
                //只保留默认设置中仍存在的消息来源
                dycResult = RemoveCollectionItem(dycResult, msgSourceIds);
            }
            //增加默认设置中的，DB中没有的消息来源
            if (dycAllDefault != null && dycAllDefault.Count > 0)
            {
                foreach (var item in dycAllDefault)
                {
                    if (!dbMsgSourceIds.Exists(p => p == ObjectUtils.GetString(item["FMSGSOURCEID"])))
                    {
                        // The appended row comes from the defaults query, so its FISRECEIVED value
                        // is the constant '1'.
                        dycResult.Add(item);
                    }
                }
            }
            return OrderCollectionItem(dycResult);
        }

        /// <summary>
        /// 用户消息来源弹窗设置查询
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="fId">消息设置中心基础资料ID</param>
        /// <returns></returns>
        public DynamicObjectCollection GetMsgSrcRemind(Context ctx, string fId)
        {
            string strSql = "SELECT FMSGSOURCEID,FISDIALOG,FISREDDOT,FISJITTER,FISVOICE FROM T_BAS_MSGSRCREMIND WHERE FID=@FID ";
            var pars = new List<SqlParam> { new SqlParam("@FID", KDDbType.AnsiString, fId) };
            DynamicObjectCollection dycResult = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, pars.ToArray());
            // Same merge as GetMsgSrcSetting: stored rows for sources no longer in the defaults
            // are dropped, and missing sources are added with all four remind flags '1'.
            List<string> dbMsgSourceIds = dycResult.Select(p => ObjectUtils.GetString(p["FMSGSOURCEID"])).ToList();

            DynamicObjectCollection dycAllDefault = GetAllMsgSrcRemind(ctx, true);
            List<string> msgSourceIds = dycAllDefault.Select(p => ObjectUtils.GetString(p["FMSGSOURCEID"])).ToList();
            if (dycResult != null && dycResult.Count > 0)
            {
                //只保留默认设置中仍存在的消息来源
                dycResult = RemoveCollectionItem(dycResult, msgSourceIds);
            }
            //增加默认设置中的，DB中没有的消息来源
            foreach (var item in dycAllDefault)
            {
                if (!dbMsgSourceIds.Exists(p => p == ObjectUtils.GetString(item["FMSGSOURCEID"])))
                {
                    dycResult.Add(item);
                }
            }
            return OrderCollectionItem(dycResult);
        }

        /// <summary>
        /// Builds a new collection of the same item type, holding only the items whose FMSGSOURCEID
        /// string is in lstIds, in their original order. The input collection is not changed. Each
        /// item scans the whole list, so the cost grows with the product of the two sizes.
        /// </summary>
        private DynamicObjectCollection RemoveCollectionItem(DynamicObjectCollection dyCollection, List<string> lstIds)
        {
            DynamicObjectCollection dycResult = new DynamicObjectCollection(dyCollection.DynamicCollectionItemPropertyType, null);
            foreach (var item in dyCollection)
            {
                if (lstIds.Exists(p => p == ObjectUtils.GetString(item["FMSGSOURCEID"])))
                {
                    dycResult.Add(item);
                }
            }
            return dycResult;
        }

        /// <summary>
        /// Returns a new collection sorted by the raw FMSGSOURCEID value with the default comparer,
        /// so the order is whatever that comparer gives for the stored type. A null or empty input
        /// is returned as it is.
        /// </summary>
        private DynamicObjectCollection OrderCollectionItem(DynamicObjectCollection dycResult)
        {
            if (dycResult != null && dycResult.Count > 0)
            {
                //排序
                var enu = dycResult.OrderBy(p => p["FMSGSOURCEID"]);
                DynamicObjectCollection dycNew = new DynamicObjectCollection(dycResult.DynamicCollectionItemPropertyType, null);
                foreach (var item in enu)
                {
                    dycNew.Add(item);
                }
                return dycNew;
            }
            else
            {
                return dycResult;
            }
        }


        /// <summary>
        /// 保存用户或用户组消息来源接收设置及弹窗设置
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="fId">消息设置中心基础资料ID</param>
        /// <param name="dycolMsgSrcSetSet">消息来源接收设置动态对象集</param>
        /// <param name="dycolMsgSrcRemind">消息来源弹窗设置动态对象集</param>
        /// <returns></returns>
        public ResultInfo SetMsgSrcSetting(Context ctx, string fId, DynamicObjectCollection dycolMsgSrcSetSet, DynamicObjectCollection dycolMsgSrcRemind)
        {
            ResultInfo result = new ResultInfo();
            List<SqlObject> sqlLstAll = new List<SqlObject>();
          
            //删除消息来源接收设置表数据
            if (dycolMsgSrcSetSet != null && dycolMsgSrcSetSet.Count > 0)
            {
                string strSql = "DELETE FROM T_BAS_MSGSRCSETTING WHERE FID=@FID";
                var pars = new List<SqlParam> { new SqlParam("@FID", KDDbType.AnsiString, fId) };
                var sqlEntity = new SqlObject(strSql, pars);
                // The DELETE is queued before the INSERTs, so old rows for fId are removed before
                // the new ones go in within the same batch list.
                sqlLstAll.Add(sqlEntity);
                //新增消息来源接收设置表
                string strSqlInsert = "INSERT INTO T_BAS_MSGSRCSETTING(FID,FENTRYID,FMSGSOURCEID,FISRECEIVED) VALUES(@FID,@FENTRYID,@FMSGSOURCEID,@FISRECEIVED)";
                var service = ServiceFactory.GetDBService(ctx);
                // Asks for one sequence string per incoming row, and seqIndex hands them out in
                // order as each row's FENTRYID.
                var SeqStrs = service.GetSequenceString(dycolMsgSrcSetSet.Count);
                var seqIndex = 0;
                foreach (var item in dycolMsgSrcSetSet)
                {
                    var parsInsert = new List<SqlParam> { new SqlParam("@FID", KDDbType.AnsiString, fId) };
                    var fEntryId = SeqStrs[seqIndex];
                    seqIndex++;
                    parsInsert.Add(new SqlParam("@FENTRYID", KDDbType.AnsiString, fEntryId));
                    // Incoming rows use the form field keys FS_MsgSourceId_Id and FS_IsReceived,
                    // not the column names that GetMsgSrcSetting returns.
                    parsInsert.Add(new SqlParam("@FMSGSOURCEID", KDDbType.AnsiString, ObjectUtils.GetString(item["FS_MsgSourceId_Id"])));
                    // The value is converted to bool and stored as "1" or "0", the same encoding
                    // the readers compare against "1".
                    var recFlag = Convert.ToBoolean(item["FS_IsReceived"]) ? "1" : "0";
                    parsInsert.Add(new SqlParam("@FISRECEIVED", KDDbType.AnsiString, recFlag));
                    var sqlEntityInsert = new SqlObject(strSqlInsert, parsInsert);
                    sqlLstAll.Add(sqlEntityInsert);
                }
            }

            //删除消息来源弹窗设置表数据
            if (dycolMsgSrcRemind != null && dycolMsgSrcRemind.Count > 0)
            {
                string strSql = "DELETE FROM T_BAS_MSGSRCREMIND WHERE FID=@FID";
                var pars = new List<SqlParam> { new SqlParam("@FID", KDDbType.AnsiString, fId) };
                var sqlEntity = new SqlObject(strSql, pars);
                sqlLstAll.Add(sqlEntity);

                //新增消息来源弹窗设置表
                string strSqlInsert = @"INSERT INTO T_BAS_MSGSRCREMIND(FID,FENTRYID,FMSGSOURCEID,FISDIALOG,FISREDDOT,FISJITTER,FISVOICE)
                                     VALUES(@FID,@FENTRYID,@FMSGSOURCEID,@FISDIALOG,@FISREDDOT,@FISJITTER,@FISVOICE)";
                var service = ServiceFactory.GetDBService(ctx);
                // Same pattern as the receive table: one entry ID per row, taken in order by
                // seqIndex.
                var SeqStrs = service.GetSequenceString(dycolMsgSrcRemind.Count);
                var seqIndex = 0;
                foreach (var item in dycolMsgSrcRemind)
                {
                    var parsInsert = new List<SqlParam> { new SqlParam("@FID", KDDbType.AnsiString, fId) };
                    var fEntryId = SeqStrs[seqIndex];
                    seqIndex++;
                    parsInsert.Add(new SqlParam("@FENTRYID", KDDbType.AnsiString, fEntryId));
                    // The source ID is read from FR_MsgSourceId_Id, but the four flags are read
                    // under their column names.
                    parsInsert.Add(new SqlParam("@FMSGSOURCEID", KDDbType.AnsiString, ObjectUtils.GetString(item["FR_MsgSourceId_Id"])));
                    var dialogFlag = Convert.ToBoolean(item["FISDIALOG"]) ? "1" : "0";
                    parsInsert.Add(new SqlParam("@FISDIALOG", KDDbType.AnsiString, dialogFlag));
                    var redFlag = Convert.ToBoolean(item["FISREDDOT"]) ? "1" : "0";
                    parsInsert.Add(new SqlParam("@FISREDDOT", KDDbType.AnsiString, redFlag));
                    var jifFlag = Convert.ToBoolean(item["FISJITTER"]) ? "1" : "0";
                    parsInsert.Add(new SqlParam("@FISJITTER", KDDbType.AnsiString, jifFlag));
                    var voiceFlag = Convert.ToBoolean(item["FISVOICE"]) ? "1" : "0";
                    parsInsert.Add(new SqlParam("@FISVOICE", KDDbType.AnsiString, voiceFlag));
                    var sqlEntityInsert = new SqlObject(strSqlInsert, parsInsert);
                    sqlLstAll.Add(sqlEntityInsert);
                }
            }

            // All DELETE and INSERT statements from both sections go through one ExecuteBatch
            // call, in the order they were queued.
            DBUtils.ExecuteBatch(ctx, sqlLstAll);
            // Successful is set once the batch call returns; an exception from the batch
            // propagates and skips the cache clearing.
            result.Successful = true;

            // The cache is cleared for ctx.UserId, not for whoever fId belongs to, so the next
            // GetUserReceiveSetting and GetUserRemindSetting for this user reload from the
            // database.
            ClearUserReceiveSettingCache(ctx, ctx.UserId);
            ClearUserRemindSettingCache(ctx, ctx.UserId);

            return result;
        }

        #endregion 消息来源接收设置

        #region 消息来源设置处理
        /// <summary>
        /// Fills in the missing half of a send info's source, either ID from number or number from
        /// ID, by looking up T_BAS_MSGSOURCE. When both are empty it does nothing.
        /// </summary>
        public void SetMessageSource(Context ctx, AbstractMessageSendInfo messageSendInfo)
        {
            if (StringUtils.IsEmpty(messageSendInfo.SourceId) && StringUtils.IsEmpty(messageSendInfo.SourceNumber))//ID和编码都为空
            {
                return;
            }
            string strSql = "SELECT FID,FNUMBER FROM T_BAS_MSGSOURCE WHERE 1=1 ";
            string strWhere = string.Empty;//传入查询条件
            var pars = new List<SqlParam>();
            // When both ID and number are given, only the ID is used to look up, and both fields
            // are then overwritten from the matching row.
            if (!StringUtils.IsEmpty(messageSendInfo.SourceId))//根据ID查询
            {
                strWhere += " AND FID = @FID ";
                pars.Add(new SqlParam("@FID", KDDbType.AnsiString, messageSendInfo.SourceId));
            }
            else if (!StringUtils.IsEmpty(messageSendInfo.SourceNumber))//根据编码查询
            {
                strWhere += " AND FNUMBER = @FNUMBER ";
                pars.Add(new SqlParam("@FNUMBER", KDDbType.AnsiString, messageSendInfo.SourceNumber));
            }
            if (StringUtils.IsEmpty(strWhere))
            {
                return;
            }
            strSql += strWhere;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                // Only the first row is used. If nothing matches, SourceId and SourceNumber keep
                // their incoming values.
                while (reader.Read())
                {
                    string fId = DBReaderUtils.GetString(reader, "FID");
                    string fNumber = DBReaderUtils.GetString(reader, "FNUMBER");

                    messageSendInfo.SourceId = fId;
                    messageSendInfo.SourceNumber = fNumber;
                    break;
                }
            }
        }
        #endregion

        #region 消息来源设置接口

        /// <summary>
        /// 获取用户消息接收设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public MessageSourceReceiveSettingCollection GetUserReceiveSetting(Context ctx, long userId)
        {
            MessageSourceReceiveSettingCollection messageSourceReceiveSettingCol = null;

            // A null from the cache means a miss; a non-null collection, even an empty one, is
            // returned as it is.
            IMessageSettingCache messageSettingCache = MessageCacheProvider.Current.GetMessageSettingCache(ctx);
            messageSourceReceiveSettingCol = messageSettingCache.GetSourceReceiveSetting(userId);
            if(messageSourceReceiveSettingCol != null)
            {
                return messageSourceReceiveSettingCol;
            }

            messageSourceReceiveSettingCol = new MessageSourceReceiveSettingCollection();
            var messageCenterSettingService = new MessageCenterSettingService();
            MessageSetting messageSetting = messageCenterSettingService.GetSetting(ctx, userId);
            // Without a setting ID an empty collection is returned and is not cached, so later
            // calls for this user repeat the lookup.
            if (messageSetting == null || StringUtils.IsEmpty(messageSetting.Id))
            {
                return messageSourceReceiveSettingCol;
            }
            string fId = messageSetting.Id;

            // Unlike GetMsgSrcSetting, this does not merge with the defaults, so sources with no
            // stored row are absent from the collection.
            string strSql = "SELECT FMSGSOURCEID,FISRECEIVED FROM T_BAS_MSGSRCSETTING WHERE FID=@FID";
            var pars = new List<SqlParam> { new SqlParam("@FID", KDDbType.AnsiString, fId) };
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                while (reader.Read())
                {
                    string fMsgSourceId = DBReaderUtils.GetString(reader, "FMSGSOURCEID");
                    string fIsReceived = DBReaderUtils.GetString(reader, "FISRECEIVED");

                    // Only the exact string "1" counts as received; any other value, including an
                    // empty one, means not received.
                    var messageSourceReceiveSetting = new MessageSourceReceiveSetting() { Id = fMsgSourceId, IsReceived = (fIsReceived == "1") };
                    messageSourceReceiveSettingCol.AddMessageSourceReceiveSetting(messageSourceReceiveSetting);
                }
            }

            // The result is cached even when no rows were found, so an empty collection is served
            // until ClearUserReceiveSettingCache runs.
            messageSettingCache.SetSourceReceiveSetting(userId, messageSourceReceiveSettingCol);

            return messageSourceReceiveSettingCol;
        }

        /// <summary>
        /// 获取用户弹窗提醒设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public MessageSourceRemindSettingCollection GetUserRemindSetting(Context ctx, long userId)
        {
            MessageSourceRemindSettingCollection messageSourceRemindSettingCol = null;
            IMessageSettingCache messageSettingCache = MessageCacheProvider.Current.GetMessageSettingCache(ctx);
            messageSourceRemindSettingCol = messageSettingCache.GetSourceRemindSetting(userId);
            if (messageSourceRemindSettingCol != null)
            {
                return messageSourceRemindSettingCol;
            }

            // Same cache-then-database pattern as GetUserReceiveSetting: no caching when there is
            // no setting ID, and no merge with the defaults.
            messageSourceRemindSettingCol = new MessageSourceRemindSettingCollection();
            var messageCenterSettingService = new MessageCenterSettingService();
            MessageSetting messageSetting = messageCenterSettingService.GetSetting(ctx, userId);
            if (messageSetting == null || StringUtils.IsEmpty(messageSetting.Id))
            {
                return messageSourceRemindSettingCol;
            }
            string fId = messageSetting.Id;

            string strSql = "SELECT FMSGSOURCEID,FISDIALOG,FISREDDOT,FISJITTER,FISVOICE FROM T_BAS_MSGSRCREMIND WHERE FID=@FID ";
            var pars = new List<SqlParam> { new SqlParam("@FID", KDDbType.AnsiString, fId) };
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                while (reader.Read())
                {
                    string fMsgSourceId = DBReaderUtils.GetString(reader, "FMSGSOURCEID");
                    string fIsDialog = DBReaderUtils.GetString(reader, "FISDIALOG");
                    string fIsReddot = DBReaderUtils.GetString(reader, "FISREDDOT");
                    string fIsJitter = DBReaderUtils.GetString(reader, "FISJITTER");
                    string fIsVoice = DBReaderUtils.GetString(reader, "FISVOICE");

                    var messageSourceRemindSetting = new MessageSourceRemindSetting() { Id = fMsgSourceId };
                    // Each stored flag turns on its remind type only when it is exactly "1".
                    messageSourceRemindSetting.SetIsEnabledRemind(MessageRemindType.PopupDialogReminder, fIsDialog == "1");
                    messageSourceRemindSetting.SetIsEnabledRemind(MessageRemindType.RedDotReminder, fIsReddot == "1");
                    messageSourceRemindSetting.SetIsEnabledRemind(MessageRemindType.JitterReminder, fIsJitter == "1");
                    messageSourceRemindSetting.SetIsEnabledRemind(MessageRemindType.VoiceReminder, fIsVoice == "1");

                    messageSourceRemindSettingCol.AddMessageSourceRemindSetting(messageSourceRemindSetting);
                }
            }

            messageSettingCache.SetSourceRemindSetting(userId, messageSourceRemindSettingCol);

            return messageSourceRemindSettingCol;
        }

        /// <summary>
        /// Storing null makes the next GetUserReceiveSetting for userId miss the cache and rebuild
        /// from the database.
        /// </summary>
        public void ClearUserReceiveSettingCache(Context ctx, long userId)
        {
            IMessageSettingCache messageSettingCache = MessageCacheProvider.Current.GetMessageSettingCache(ctx);
            messageSettingCache.SetSourceReceiveSetting(userId, null);
        }

        /// <summary>
        /// Storing null makes the next GetUserRemindSetting for userId miss the cache and rebuild
        /// from the database.
        /// </summary>
        public void ClearUserRemindSettingCache(Context ctx, long userId)
        {
            IMessageSettingCache messageSettingCache = MessageCacheProvider.Current.GetMessageSettingCache(ctx);
            messageSettingCache.SetSourceRemindSetting(userId, null);
        }
        #endregion
    }
}
