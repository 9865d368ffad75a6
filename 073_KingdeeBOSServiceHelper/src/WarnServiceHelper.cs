/*
 * Gives client code static access to warning operations: running warnings by id or by schedule,
 * reading and saving warning settings, managing the warning cards shown to users, and updating
 * message processing status. Every method follows one shape. It asks ServiceFactory for an
 * IWarnService bound to the given Context and makes exactly one call on it. Then it closes the
 * service in a finally block, so the service is released even when that call throws and the
 * exception moves on to the caller. No service instance or other state is shared between methods,
 * so they can be called in any order, and each call pays for its own service open and close.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Warn;
using Kingdee.BOS.Core.Warn.Cycle;
using Kingdee.BOS.Core.Warn.Enums;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Every member except InsertWarnUserCard is static. That one is an instance method, so it must
    /// be called on a WarnServiceHelper object even though no instance fields exist.
    /// </summary>
    public class WarnServiceHelper
    {
        /// <summary>
        /// The method returns nothing, so the only way a caller sees that the delete failed is an
        /// exception raised by the service call.
        /// </summary>
        public static void DeleteWarnExecuteResult(Context ctx, string warnExecuteResultid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.DeleteWarnExecuteResult(ctx, warnExecuteResultid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The execute type defaults to Manual. The single warnId is wrapped in a one-element
        /// array, and the type comes before the ids in the service's argument order. For example,
        /// Run(ctx, "A") reaches the service as Run(ctx, Manual, ["A"]).
        /// </summary>
        public static void Run(Context ctx, string warnId, Kingdee.BOS.Core.Warn.Enums.WarnEnums.ExecuteType excuteType = Kingdee.BOS.Core.Warn.Enums.WarnEnums.ExecuteType.Manual)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.Run(ctx, excuteType, new string[] { warnId });
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This schedule-based overload defaults to ScheduleRun, while the id-based overload above
        /// defaults to Manual. The service takes the schedule first and the execute type second.
        /// </summary>
        public static void Run(Context ctx, Schedule schedule, Kingdee.BOS.Core.Warn.Enums.WarnEnums.ExecuteType excuteType = Kingdee.BOS.Core.Warn.Enums.WarnEnums.ExecuteType.ScheduleRun)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.Run(ctx, schedule, excuteType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Unlike the overload above, the execute type has no default, and a string dictionary of
        /// parameters is added. This is the only Run overload that hands back the service's
        /// ResultInfo. A caller who needs that result must supply the fourth argument to reach this
        /// overload.
        /// </summary>
        public static ResultInfo Run(Context ctx, Schedule schedule, Kingdee.BOS.Core.Warn.Enums.WarnEnums.ExecuteType exeCuteType, Dictionary<string, string> parameters)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.Run(ctx, schedule, exeCuteType, parameters);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The warning id stays a plain string here rather than being wrapped in an array as Run
        /// does. A list of user ids goes with it, and no execute type is passed.
        /// </summary>
        public static void TestRun(Context ctx, string warnId, List<long> userids)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.TestRun(ctx, warnId, userids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The inner catch only rethrows. The outer finally therefore still closes the service
        /// before any exception leaves this method.
        /// </summary>
        public static void SaveWarnCycleInfo(Context ctx, IWarnCycle warnCycle)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                try
                {
                    service.SaveWarnCycleInfo(ctx, warnCycle);
                }
                catch (Exception exception)
                {
                    throw exception;
                }
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The setting object is taken from the service call before finally closes the service. The
        /// caller receives it only after the service is closed.
        /// </summary>
        public static WarnMessageSetting GetWarnMessageSetting(Context ctx, string warnMsgId)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnMessageSetting(ctx, warnMsgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Looks up the schedule by warning id and returns the service's WarnSchedule without
        /// changing it.
        /// </summary>
        public static WarnSchedule GetWarnScheduleById(Context ctx, string warnId)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnScheduleById(ctx, warnId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// All listed ids go to the service in one call. A list of three ids therefore costs one
        /// service open and close, not three.
        /// </summary>
        public static void DeleteWarnSet(Context ctx, List<string> warnIds)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.DeleteWarnSet(ctx, warnIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Updates process status for every listed id in one call. Further down,
        /// UpdateProcessStatusByDetailGroupId, UpdateProcessStatusByMessageId and
        /// UpdateProcessStatusByFid pick rows by other keys instead.
        /// </summary>
        public static void UpdateProcessStatus(Context ctx, List<string> ids)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.UpdateProcessStatus(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// executeType is nullable and is passed on as it is, so a null from the caller reaches the
        /// service as null. The bool comes straight from the service.
        /// </summary>
        public static bool WarnLicControl(Context ctx, WarnEnums.ExecuteType? executeType)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.WarnLicControl(ctx, executeType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// msg is an out parameter filled by the service call. If that call throws, the method
        /// exits through the exception after closing the service, and the caller never gets a value
        /// in msg.
        /// </summary>
        public static bool ProcessWarnMessage(Context ctx, string detailids, string warnObjcetid, out string msg)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.ProcessWarnMessage(ctx, detailids, warnObjcetid, out msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the service's rows for the message id in fmessageid as a
        /// DynamicObjectCollection, without filtering or copying them here.
        /// </summary>
        public static DynamicObjectCollection GetWarnMessageDetails(Context ctx, string fmessageid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnMessageDetails(ctx, fmessageid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the JSONObject the service produces for the message id. This helper neither
        /// parses it nor changes it.
        /// </summary>
        public static JSONObject GetMobileVariableSetting(Context ctx, string fmessageid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetMobileVariableSetting(ctx, fmessageid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns a long id looked up by warning id. GetWarnDetailSetIDByWarnID and
        /// GetWarnCardShowSetIDByWarnID below use the same id-by-warning lookup shape for other
        /// settings.
        /// </summary>
        public static long GetWarnDetailShowSetFid(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnDetailShowSetFid(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The warning object is handed back as a string keyed by warning id, not as a typed model.
        /// </summary>
        public static string GetWarnObjectByWarnid(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnObjectByWarnid(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Another long-returning lookup keyed by warning id. The number is whatever the service
        /// returns.
        /// </summary>
        public static long GetWarnDetailSetIDByWarnID(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnDetailSetIDByWarnID(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the display field collection for one warning. The value lists and order list
        /// below are read through separate calls, each opening its own service.
        /// </summary>
        public static WarnDisplayFieldCollection GetWarnDisplayFieldByWarnID(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnDisplayFieldByWarnID(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns a list with one WarnDisplayFieldValueCollection per element the service
        /// produces. The ByMsgID variant below adds a message id to the same lookup.
        /// </summary>
        public static List<WarnDisplayFieldValueCollection> GetWarnDisplayFieldValueList(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnDisplayFieldValueList(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Same lookup as GetWarnDisplayFieldValueList, with messageid as a second key passed after
        /// warnid.
        /// </summary>
        public static List<WarnDisplayFieldValueCollection> GetWarnDisplayFieldValueListByMsgID(Context ctx, string warnid, string messageid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnDisplayFieldValueListByMsgID(ctx, warnid, messageid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The field order comes back as its own collection type, apart from the display fields. A
        /// caller that needs both fields and order makes two calls.
        /// </summary>
        public static WarnDispayFieldOrderCollection GetWarnDisplayFieldOrderList(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnDisplayFieldOrderList(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The count is keyed by three values together: warning id, user message group id and
        /// numeric user id. The int comes straight from the service.
        /// </summary>
        public static int GetMsgCountByUserAndGroup(Context ctx, string warnid, string userMsgGroupID, long userid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetMsgCountByUserAndGroup(ctx, warnid, userMsgGroupID, userid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Long id of the card display setting for a warning, read in the same way as
        /// GetWarnDetailShowSetFid above.
        /// </summary>
        public static long GetWarnCardShowSetIDByWarnID(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnCardShowSetIDByWarnID(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the card set fields for one warning as a WarnCardSetFieldCollection.
        /// </summary>
        public static WarnCardSetFieldCollection GetWarnCardSetFieldByWarnID(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnCardSetFieldByWarnID(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The delete is keyed by both warning id and user id, so it applies to the card message
        /// for that one user and warning pair.
        /// </summary>
        public static void DeleteWarnCardMsg(Context ctx, string warnid, long userid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.DeleteWarnCardMsg(ctx, warnid, userid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes only a numeric user id and returns a list of strings from the service.
        /// </summary>
        public static List<string> GetUserWarnCardMsgWarnList(Context ctx, long userid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetUserWarnCardMsgWarnList(ctx, userid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// UpdateWarnUserCard, IsShowWarnUserCard and InsertWarnUserCard all take a WarnCardOption.
        /// One option object can therefore be used to insert, update and then query a user's card.
        /// </summary>
        public static void UpdateWarnUserCard(Context ctx, WarnCardOption cardOption)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.UpdateWarnUserCard(ctx, cardOption);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the service's bool for the given card option. The option is passed on as
        /// received.
        /// </summary>
        public static bool IsShowWarnUserCard(Context ctx, WarnCardOption cardOption)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.IsShowWarnUserCard(ctx, cardOption);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes no id, so the user comes only from ctx. GetWardCardDataCollection below adds a
        /// process status filter to the same result type.
        /// </summary>
        public static WarnCardDisplayDataCollection GetUserWardCardDataCollection(Context ctx)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetUserWardCardDataCollection(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Fetches a WarnCardModel by warning id. GetUserWarnCardByCardId fetches the same type by
        /// numeric card id.
        /// </summary>
        public static WarnCardModel GetUserWarnCard(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetUserWarnCard(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Card lookup by long card id rather than by warning id string.
        /// </summary>
        public static WarnCardModel GetUserWarnCardByCardId(Context ctx, long cardid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetUserWarnCardByCardId(ctx, cardid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns card detail models for one message id as a WarnCardDetailModelCollection.
        /// </summary>
        public static WarnCardDetailModelCollection GetWarnCardDetailModel(Context ctx, string messageId)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnCardDetailModel(ctx, messageId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Like GetUserWardCardDataCollection, the only input is ctx, and the result is a
        /// WarnCardModelCollection.
        /// </summary>
        public static WarnCardModelCollection GetUserWarnCardList(Context ctx)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetUserWarnCardList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The status string is passed on unchanged, and the bool result is the service's answer
        /// for that card id.
        /// </summary>
        public static bool UpdateWarnCardStatus(Context ctx, long cardid, string status)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.UpdateWarnCardStatus(ctx, cardid, status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// processStatus is a plain string filter passed on unchanged. It is the parameter that
        /// separates this method from GetUserWardCardDataCollection.
        /// </summary>
        public static WarnCardDisplayDataCollection GetWardCardDataCollection(Context ctx, string processStatus)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWardCardDataCollection(ctx, processStatus);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns a WarnDynamicModel for one warning id.
        /// </summary>
        public static WarnDynamicModel GetWarnDynamicModel(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnDynamicModel(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Same call shape as the static methods. It must be reached through an instance because it
        /// is not declared static.
        /// </summary>
        public void InsertWarnUserCard(Context ctx, WarnCardOption cardOption)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.InsertWarnUserCard(ctx, cardOption);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The DateTime is passed on whole, including its time of day and Kind. Any truncation to a
        /// day happens in the service, not here.
        /// </summary>
        public static WarnMsgAmountModelCollection GetTopWarnMsgAmtModel(Context ctx, DateTime date)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetTopWarnMsgAmtModel(ctx, date);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Also returns a WarnCardModel keyed by warning id, like GetUserWarnCard, but through a
        /// different service method.
        /// </summary>
        public static WarnCardModel GetWarnCardModelByWarnid(Context ctx, string warnid)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnCardModelByWarnid(ctx, warnid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The whole list of monitor card details goes to the service in one call, so all entries
        /// share a single service open and close.
        /// </summary>
        public static void UpdateMonitorCardDetail(Context ctx, List<MonitorCardDetailModel> monitorCardList)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.UpdateMonitorCardDetail(ctx, monitorCardList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The message count and URL come back together in one MsgCountAndUrl object from a single
        /// call.
        /// </summary>
        public static MsgCountAndUrl GetMsgCountAndUrl(Context ctx, string warnId)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetMsgCountAndUrl(ctx, warnId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Same ctx-only input and result type as GetUserWardCardDataCollection, but through the
        /// service's unread variant.
        /// </summary>
        public static WarnCardDisplayDataCollection GetUserUnReadWardCardDataCollection(Context ctx)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetUserUnReadWardCardDataCollection(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Reads the WarnParamConfigInfo that SaveWarnParamConfig writes. A caller can read it,
        /// change it and save it back with these two methods.
        /// </summary>
        public static WarnParamConfigInfo GetWarnParamConfigInfo(Context ctx)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnParamConfigInfo(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Unlike most writers in this class, the save returns the service's ResultInfo instead of
        /// void.
        /// </summary>
        public static ResultInfo SaveWarnParamConfig(Context ctx, WarnParamConfigInfo info)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.SaveWarnParamConfig(ctx, info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// User and role ids travel as List&lt;int&gt;, while other methods in this class take user
        /// ids as long. Callers holding long ids must convert them before calling.
        /// </summary>
        public static void InsertH5LayoutCardInfo(Context ctx, WarnH5LayoutCardInfo cardInfo, List<int> useridList, List<int> roleidList)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.InsertH5LayoutCardInfo(ctx, cardInfo, useridList, roleidList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// filter is a raw string passed on unchanged. The int comes from the service and is not
        /// interpreted here.
        /// </summary>
        public static int UpdateReadedWarnExecRemind(Context ctx, string filter)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.UpdateReadedWarnExecRemind(ctx, filter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Writes a WarnSqlRptCondition and returns the service's int. QuerysqlRptCondition below
        /// reads the same type back by id.
        /// </summary>
        public static int UpdateSqlRptWarnCondition(Context ctx, WarnSqlRptCondition sqlRptCondition)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.UpdateSqlRptWarnCondition(ctx, sqlRptCondition);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Reads a WarnSqlRptCondition by id, pairing with UpdateSqlRptWarnCondition above.
        /// </summary>
        public static WarnSqlRptCondition QuerysqlRptCondition(Context ctx, string id)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.QuerysqlRptCondition(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        
        /// <summary>
        /// Returns the solution info for one warning id.
        /// </summary>
        public static WarnSolutionInfo GetWarnSolutionInfo(Context ctx, string warnId)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnSolutionInfo(ctx, warnId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Updates by detail group ids. The List&lt;string&gt; that GetDetailMsgGroupIds returns is
        /// the same type this method takes.
        /// </summary>
        public static void UpdateProcessStatusByDetailGroupId(Context ctx, List<string> groupIds)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.UpdateProcessStatusByDetailGroupId(ctx, groupIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes a list of ids and returns a list of strings from the service. No deduplication or
        /// ordering is done here.
        /// </summary>
        public static List<string> GetDetailMsgGroupIds(Context ctx, List<string> ids)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetDetailMsgGroupIds(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// isUpdateUserGroupMsg defaults to false, so a two-argument call passes false explicitly
        /// to the service.
        /// </summary>
        public static void UpdateProcessStatusByMessageId(Context ctx, string messageId, bool isUpdateUserGroupMsg = false)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.UpdateProcessStatusByMessageId(ctx, messageId, isUpdateUserGroupMsg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes only a message id, with no user-group flag, and calls a different service method
        /// than UpdateProcessStatusByMessageId.
        /// </summary>
        public static void UpdateStatusByMessageId(Context ctx, string messageId)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.UpdateStatusByMessageId(ctx, messageId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The one status string is sent together with every listed message set id in one call.
        /// </summary>
        public static void UpdateMessageSetCanProcessStatus(Context ctx, List<string> messageSetIds, string status)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                service.UpdateMessageSetCanProcessStatus(ctx, messageSetIds, status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// count is passed on unchanged. The size of the returned list depends on the service.
        /// </summary>
        public static List<HomeWarnMsgDataModel> GetHomeWarnMsgDataModels(Context ctx, int count)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetHomeWarnMsgDataModels(ctx, count);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Uses no input but ctx and returns the service's int.
        /// </summary>
        public static int GetWarnMergeMessageCount(Context ctx)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetWarnMergeMessageCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Single-message form of GetHomeWarnMsgDataModels, keyed by message id.
        /// </summary>
        public static HomeWarnMsgDataModel GetHomeWarnMsgDataModelByMessageId(Context ctx, string messageId)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.GetHomeWarnMsgDataModelByMessageId(ctx, messageId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Of the UpdateProcessStatus variants, this is the only one that returns a ResultInfo. The
        /// others return void.
        /// </summary>
        public static ResultInfo UpdateProcessStatusByFid(Context ctx, List<string> messageFids)
        {
            IWarnService service = ServiceFactory.GetService<IWarnService>(ctx);
            try
            {
                return service.UpdateProcessStatusByFid(ctx, messageFids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
