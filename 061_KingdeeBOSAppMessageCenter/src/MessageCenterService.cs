/*
 * Serves the message center for one caller context: it reads current and history messages, builds
 * client popup data, marks messages read, deletes them, runs cleanup and builds show parameters.
 * The main path is MergeMessageItemToClientWithCenter. It combines the user's message-type,
 * channel, source and info-center settings into per-item remind types. It then groups the items by
 * display style into JSON and records one arrive-source audit entry per message source. Each call
 * creates its own reader, writer or plugin from the context, so the only state shared across calls
 * is the static remind-type list. Marking as read runs a before-hook, the write and then an
 * after-hook, in that order.
 */
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message.Service;
using Kingdee.BOS.App.MessageCenter.MessageShow;
using Kingdee.BOS.App.MessageCenter.Task;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Contracts.OSS;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Plugin;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MessageCenter.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS.BusinessEntity.OSS;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.App.MessageCenter
{
    ///<summary>
    ///消息中心服务
    ///</summary>
    public class MessageCenterService : IMessageCenterService
    {
        /// <summary>
        /// The four remind types, in a fixed order. Per-item remind lists and the tray level map
        /// are built by walking this list, so every remindType array in the output follows this
        /// order. It is shared read-only by both merge methods and GetTrayRemindType.
        /// </summary>
        static List<MessageRemindType> messageRemindTypes = new List<MessageRemindType>() { MessageRemindType.RedDotReminder, MessageRemindType.FlyIntoRemind, MessageRemindType.WindowRemind, MessageRemindType.BlinkRemind };

        #region 查询消息服务
        /// <summary>
        /// 获取消息对象（用于服务端APP弹消息）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息ID列表</param>
        /// <returns>返回消息ID-分页</returns>
        public List<MessageInfo> GetMessageInfos(Context ctx, long[] msgIds)
        {
            // Copies the reader's results into a new list instead of handing back the reader's own
            // list.
            List<MessageInfo> lstmsg = new List<MessageInfo>();
            MessageItemReader messageItemReader = new MessageItemReader(ctx);
            var items = messageItemReader.GetMessageInfos(msgIds);
            lstmsg.AddRange(items);
            return lstmsg;
        }

        /// <summary>
        /// Builds one JSON object per message style for the client popup, and attaches tray data to
        /// the first one. A null or empty input returns an empty array before any settings lookup
        /// or audit logging.
        /// </summary>
        public JSONArray MergeMessageItemToClientWithCenter(Context ctx, List<MessageItem> lstitems)
        {
            if (lstitems == null || lstitems.Count == 0)
                return new JSONArray();
            //用户
            IMessageCenterSettingService messageCenterSettingService = ServiceFactory.GetService<IMessageCenterSettingService>(ctx);
            // When the user has no setting, default-constructed remind settings are used below
            // instead of failing.
            MessageSetting setting = messageCenterSettingService.GetSetting(ctx, ctx.UserId, true);

            //消息源
            IMessageSourceService messageSourceService = ServiceFactory.GetService<IMessageSourceService>(ctx);
            // A null source collection is replaced by an empty one so that the per-source filter
            // further down can still run.
            MessageSourceRemindSettingCollection messageSourceUserSettings = messageSourceService.GetUserRemindSetting(ctx, ctx.UserId);
            if (messageSourceUserSettings == null)
            {
                messageSourceUserSettings = new MessageSourceRemindSettingCollection();
            }

            UserMessageRemindSetting userMsgRemineds = setting == null ? new UserMessageRemindSetting() : new UserMessageRemindSetting(setting.MessageTypes, setting.Channels, setting.ClientMiniReminds);

            InfoCenterRemindSettingCollection settings = setting == null ? new InfoCenterRemindSettingCollection() : InfoCenterSettingUtils.GetInfoCenterRemindSettingCollection(setting);
            // Items without a RemindElement are dropped. Sorting by level before GroupBy matters:
            // GroupBy keeps the order in which keys first appear, so the first group holds the
            // highest-level message and each group stays highest-first. Example: levels 1(A),
            // 3(B), 2(A) give groups B:[3], A:[2,1].
            var msgstyles = lstitems.Where(t => t.RemindElement != null).OrderByDescending(t => t.Level).GroupBy(t => t.RemindElement.MsgStyle);
            JSONArray msgdata = new JSONArray();
            int maxlevelForTask = 0;//均摊转标题栏的最大等级
            List<MessageRemindType> hasTrayRemindTypes = new List<MessageRemindType>();
            // Keyed by MessageType, not style, so each type's enabled remind types are fetched
            // once across all groups.
            Dictionary<int, MessageRemindType[]> allMsgStyleRemindTypeDic = new Dictionary<int, MessageRemindType[]>();
            // If the client channel has no enabled remind types, the whole grouping block is
            // skipped. The result is then an empty array and no audit records are made.
            MessageRemindType[] trayRemindTypes = userMsgRemineds.GetEnabledRemindTypesInChannel(MessageCenterChannelType.Client);

            //任务栏消息记录，用于后续服务端日志SAAS数据采集
            List<JSONObject> lstRemindTaskItems = new List<JSONObject>();//已转任务栏的消息
            // One audit record per SourceId, so repeat messages from a source extend the existing
            // record instead of adding a new one.
            Dictionary<string, MessageCenterArriveSourceInfo> dicSourceinfos = new Dictionary<string, MessageCenterArriveSourceInfo>();
            // The same value goes into each arrive-source record and into the IsOpen check before
            // logging, so the two stay in step.
            var api = 190;

            if (trayRemindTypes != null && trayRemindTypes.Length > 0)//设置了任务栏均摊
            {
                string moretitle = ResManager.LoadKDString("更多消息", "00224026030038490", SubSystemType.BOS);
                foreach (var msgstyle in msgstyles)
                {
                    int maxlevel = 0;
                    var jsonitems = new JSONArray();
                    List<MessageRemindType> msgstyleUserRemindTypes = null;
                    foreach (var msgitem in msgstyle)
                    {
                        // Workflow messages without an object type id are skipped before they can
                        // count toward the per-style cap.
                        if (msgitem.MessageType == (int)MessageCenterMessageType.Workflow && msgitem.RemindElement.ObjectTypeId == null)
                        {
                            continue;
                        }

                        // Turns the callbackUrl string into a boolean: only a case-insensitive
                        // "true" gives true, and any other value gives false.
                        JSONObject json = msgitem.RemindElement.ToParas();
                        if (json != null && json.Keys.Contains("callbackUrl"))
                        {
                            if (StringUtils.EqualsIgnoreCase(json["callbackUrl"].GetString(), "true"))
                            {
                                json["callbackUrl"] = true;
                            }
                            else
                            {
                                json["callbackUrl"] = false;
                            }
                        }

                        msgstyleUserRemindTypes = new List<MessageRemindType>();
                        MessageRemindType[] msgTypeEnableRemindTypes = null;
                        if (allMsgStyleRemindTypeDic.ContainsKey(msgitem.MessageType))
                            msgTypeEnableRemindTypes = allMsgStyleRemindTypeDic[msgitem.MessageType];
                        else
                        {
                            msgTypeEnableRemindTypes = userMsgRemineds.GetEnabledRemindTypesInMsgType(msgitem.MessageType);
                            allMsgStyleRemindTypeDic[msgitem.MessageType] = msgTypeEnableRemindTypes;
                        }

                        // Source-level remind types from the info-center settings; null means this
                        // level imposes no restriction.
                        var msgentityRemindType = InfoCenterSettingUtils.GetRemindTypes(settings, msgitem.SourceId);

                        // A type is kept only when the source setting allows it (or is null), the
                        // message type enables it and the client channel enables it. Example: type
                        // [RedDot, FlyInto], channel [FlyInto, Window], source null gives
                        // [FlyInto].
                        foreach (var messageRemindType in messageRemindTypes)
                        {
                            if (msgentityRemindType == null || msgentityRemindType.Contains(messageRemindType))//消息类型ID下启用单据类型
                            {
                                if (msgTypeEnableRemindTypes.Contains(messageRemindType) && trayRemindTypes.Contains(messageRemindType))//消息类型下启用消息提醒方式
                                    msgstyleUserRemindTypes.Add(messageRemindType);
                            }
                        }

                        // The user's per-source settings narrow the list further. An empty result
                        // drops the item entirely: it is not shown, not counted in maxlevel and
                        // not logged.
                        msgstyleUserRemindTypes = messageSourceUserSettings.GetIsEnabledRemindTypes(msgitem.SourceId, msgstyleUserRemindTypes);

                        if (msgstyleUserRemindTypes == null || msgstyleUserRemindTypes.Count == 0)
                            continue;

                        // Gathered across all groups and de-duplicated after the loop; these
                        // become the hasRemindType flags on every group.
                        hasTrayRemindTypes.AddRange(msgstyleUserRemindTypes);//整个任务栏消息是否显示小图标

                        json["remindType"] = msgstyleUserRemindTypes;//消息类型下每条消息是否显示水晶球

                        if (maxlevel < msgitem.Level)
                            maxlevel = msgitem.Level;

                        jsonitems.Add(json);

                        // Also collected into one flat list across all groups; it is later
                        // filtered by level for the tray's fly-in items and used for the level
                        // checks.
                        lstRemindTaskItems.Add(json);

                        //组织审计日志数据
                        MessageCenterArriveSourceInfo distinctinfo = null;
                        // A repeat source appends the id after a semicolon, so two messages 101
                        // and 102 give "101;102".
                        if (dicSourceinfos.ContainsKey(msgitem.SourceId))
                        {
                            distinctinfo = dicSourceinfos[msgitem.SourceId];
                            distinctinfo.MesIDs = distinctinfo.MesIDs + ";" + msgitem.Id;
                        }
                        else
                        {
                            distinctinfo = new MessageCenterArriveSourceInfo(api);
                            distinctinfo.MesIDs = msgitem.Id;
                            distinctinfo.UID = ctx.KDPassportId;
                            distinctinfo.DBID = ctx.DBId;
                            distinctinfo.ClientType = ctx.ClientType.ToString();
                            distinctinfo.ActTime = DateTime.Now;
                            distinctinfo.EventType = "用户收到消息";
                            distinctinfo.SourceID = msgitem.SourceId;
                            distinctinfo.SourceNumber = msgitem.SourceNumber;
                            distinctinfo.SourceName = msgitem.SourceName;
                            dicSourceinfos.Add(msgitem.SourceId, distinctinfo);
                        }

                        // Stops once the group holds six shown items (Count > 5 after the sixth
                        // add). The remaining items are neither evaluated nor logged.
                        if (jsonitems.Count > 5)
                            break;
                    }

                    if (maxlevelForTask < maxlevel)
                        maxlevelForTask = maxlevel;

                    if (jsonitems.Count > 0)
                    {
                        JSONObject json = new JSONObject();
                        json["msgStyle"] = msgstyle.Key;
                        json["msgItems"] = jsonitems;
                        // Uses the full group size, including skipped and unevaluated items. A
                        // group of 7 with 3 skipped shows 4 items and still gets the more title.
                        json["moretitle"] = msgstyle.Count() > 6 ? moretitle : string.Empty;
                        if (maxlevel > 0)
                        {
                            // The auto-close interval follows the highest level among the shown
                            // items; it falls back to 8 when none is positive.
                            json["autocloseinterval"] = new MessageLevelSwitch((MessageLevel)maxlevel).LevelAutocloseinterval;
                        }
                        else
                            json["autocloseinterval"] = 8;

                        msgdata.Add(json);
                    }
                }
                hasTrayRemindTypes = hasTrayRemindTypes.Distinct().ToList();
                if (hasTrayRemindTypes.Count > 0)
                {
                    int twinkleinterval;
                    if (maxlevelForTask > 0)
                    {
                        twinkleinterval = new MessageLevelSwitch((MessageLevel)maxlevelForTask).LevelTwinkleAutocloseinterval;
                    }
                    else
                        twinkleinterval = 8;

                    // The same remind-type list and twinkle interval are written into every group.
                    foreach (JSONObject json in msgdata)
                    {
                        json["hasRemindType"] = hasTrayRemindTypes;
                        json["twinkleinterval"] = twinkleinterval;
                    }
                    if (msgdata != null && msgdata.Count > 0)
                    {
                        //按照每个消息类型挑选消息水晶球数据
                        var trayRemindTypeMsgLevelDic = GetTrayRemindType(userMsgRemineds);
                        // Keeps only types that are set for some tray level and are also used by
                        // at least one shown item.
                        var enableClientRemindTypes = trayRemindTypeMsgLevelDic.Keys.Intersect(hasTrayRemindTypes).ToList();
                        // Walks backwards because items are removed from this same list, which
                        // keeps the lower indexes valid.
                        for (int i = enableClientRemindTypes.Count - 1; i > -1; i--)
                        {
                            //不可提醒的任务栏类型 或者 在该任务栏类型中没有列表消息，都不显示消息水晶球
                            if (IsEnableClientRemindType(enableClientRemindTypes[i], enableClientRemindTypes, trayRemindTypeMsgLevelDic, lstRemindTaskItems) == false)
                                enableClientRemindTypes.Remove(enableClientRemindTypes[i]);
                        }

                        // Tray fly-in items are only those whose msgLevel is among the levels
                        // where fly-in is enabled. Without a fly-in setting, or with no collected
                        // items, msgItems becomes null.
                        if (trayRemindTypeMsgLevelDic.ContainsKey(MessageRemindType.FlyIntoRemind) && lstRemindTaskItems.Count > 0)
                        {
                            //飞入提醒 - 可展示的《任务栏系统消息》：可选消息类型，其可提醒方式勾选了飞入提醒方式的消息等级的消息、且整个风格下的提醒方式下包含了飞入提醒
                            lstRemindTaskItems = lstRemindTaskItems.Where(t => trayRemindTypeMsgLevelDic[MessageRemindType.FlyIntoRemind].Contains(t.GetValue<int>("msgLevel"))).ToList();
                        }
                        else
                            lstRemindTaskItems = null;

                        //红点提醒
                        maxlevelForTask = 0;
                        // Reset so the tray twinkle interval depends only on the highest red-dot
                        // level, and is 0 when red dot is not enabled. The per-group
                        // twinkleinterval values already written keep their earlier value.
                        twinkleinterval = 0;
                        if (enableClientRemindTypes.Contains(MessageRemindType.RedDotReminder) && trayRemindTypeMsgLevelDic.ContainsKey(MessageRemindType.RedDotReminder))
                        {
                            var redDotlevels = trayRemindTypeMsgLevelDic[MessageRemindType.RedDotReminder];
                            if (redDotlevels != null && redDotlevels.Count > 0)
                            {
                                // Takes the highest configured level, not the highest message
                                // level. Red dot set for Normal and Urgent gives Urgent.
                                maxlevelForTask = redDotlevels.Max();
                            }
                        }

                        if (maxlevelForTask > 0)
                        {
                            twinkleinterval = new MessageLevelSwitch((MessageLevel)maxlevelForTask).LevelTwinkleAutocloseinterval;
                        }

                        // Tray data goes only on the first group, which holds the highest-level
                        // message, and reuses that group's auto-close interval.
                        if (msgdata[0] is JSONObject mergeRemindsJson)
                        {
                            JSONObject trayMsgData = new JSONObject();
                            trayMsgData["remindTypes"] = enableClientRemindTypes;
                            trayMsgData["msgItems"] = lstRemindTaskItems;
                            trayMsgData["twinkleinterval"] = twinkleinterval;
                            trayMsgData["autocloseinterval"] = mergeRemindsJson["autocloseinterval"];
                            mergeRemindsJson["trayMsgData"] = trayMsgData;
                        }
                    }
                }
            }

            //任务栏明细日志采集
            if (dicSourceinfos.Count > 0)
            {
                // A logging failure is caught and written to the log, so the built message data is
                // still returned.
                try
                {
                    IOSLogService logService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IOSLogService>(ctx);
                    // Sends only when detail-service logging is open for this value, with one
                    // asynchronous put per source record.
                    if (logService != null && logService.IsOpen(ctx, Kingdee.BOS.BusinessEntity.OSS.Enums.LogType.DetailService, api))
                    {
                        foreach (var info in dicSourceinfos.Values)
                        {
                            logService.PutAsync(ctx, info);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Info("BOS", string.Format("put MergeMessageItemToClientWithCenter failure. {0}", ex.Message));
                }
            }

            return msgdata;
        }

        /// <summary>
        /// 获取任务栏每个提醒展示方式设置的等级
        /// </summary>
        /// <param name="umrs"></param>
        /// <returns></returns>
        Dictionary<MessageRemindType, List<int>> GetTrayRemindType(UserMessageRemindSetting umrs)
        {
            // Maps each remind type to the message levels at which it is enabled in the tray.
            // Types with no level are left out, and null settings give an empty map. Example:
            // FlyInto enabled for Normal and Urgent yields FlyInto: [Normal, Urgent]. Callers
            // treat a missing key as "not enabled".
            Dictionary<MessageRemindType, List<int>> trayRemindTypeMsgLevelDic = new Dictionary<MessageRemindType, List<int>>();
            if (umrs != null)
            {
                var notifyRemindTypes = umrs.GetAllRemindTypesInTrayMsgLevel((int)MessageLevel.Normal, true);
                var warningRemindTypes = umrs.GetAllRemindTypesInTrayMsgLevel((int)MessageLevel.Waring, true);
                var dangerRemindTypes = umrs.GetAllRemindTypesInTrayMsgLevel((int)MessageLevel.Urgent, true);
                foreach (var remindType in messageRemindTypes)
                {
                    List<int> msgLevels = new List<int>();

                    if (notifyRemindTypes.Contains(remindType))
                        msgLevels.Add((int)MessageLevel.Normal);
                    if (warningRemindTypes.Contains(remindType))
                        msgLevels.Add((int)MessageLevel.Waring);
                    if (dangerRemindTypes.Contains(remindType))
                        msgLevels.Add((int)MessageLevel.Urgent);

                    if (msgLevels.Count > 0)
                        trayRemindTypeMsgLevelDic[remindType] = msgLevels;
                }
            }
            return trayRemindTypeMsgLevelDic;
        }

        bool IsEnableClientRemindType(MessageRemindType remindType, List<MessageRemindType> intersectRemindTypes, Dictionary<MessageRemindType, List<int>> remindTypeMsgLevelDic, List<JSONObject> allMsgItems)
        {
            // True only when the type is in the list, has a non-empty level list and at least one
            // item's msgLevel falls in those levels. Example: levels [Urgent] with items only at
            // Normal gives false. Any null argument gives false.
            bool enabled = false;
            if(allMsgItems != null && intersectRemindTypes!=null && intersectRemindTypes.Contains(remindType) && remindTypeMsgLevelDic!=null && remindTypeMsgLevelDic.ContainsKey(remindType))
            {
                var enableRemindTypeMsgLevels = remindTypeMsgLevelDic[remindType];
                if (enableRemindTypeMsgLevels != null && enableRemindTypeMsgLevels.Count > 0)
                {
                    enabled = allMsgItems.Exists(t => enableRemindTypeMsgLevels.Contains(t.GetValue<int>("msgLevel")));
                }
            }
            return enabled;
        }

        /// <summary>
        /// Returns one JSONObject instead of an array per style. It takes the six highest-level
        /// messages, with no source-level filtering, no workflow skip and no audit logging.
        /// </summary>
        public JSONObject MergeMessageItemToClientWithCenter_Bak(Context ctx, List<MessageItem> lstitems)
        {
            if (lstitems == null || lstitems.Count == 0)
                return new JSONObject();

            IMessageSettingService messageSettingService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMessageSettingService>(ctx);
            MessageSetting setting = messageSettingService.GetSetting(ctx, ctx.UserId, true);
            // Only message-type settings are loaded here; channel settings stay at their defaults.
            UserMessageRemindSetting umrs = setting == null ? new UserMessageRemindSetting() : new UserMessageRemindSetting(setting.MessageTypes);

            // OrderByDescending is a stable sort, so messages of equal level keep their input
            // order before the first six are taken.
            var lstreveverMsg = lstitems.OrderByDescending(x => x.Level).Take(6).ToList();
            JSONArray msgdata = new JSONArray();
            JSONObject jsonitem = new JSONObject();
            int maxlevel = 0;//最大等级
            List<MessageRemindType> allAreadyRemindTypes = new List<MessageRemindType>();
            foreach (var msgitem in lstreveverMsg)
            {
                jsonitem = new JSONObject();

                var enabledMessageRemindTypes = umrs.GetEnabledRemindTypesInMsgType(msgitem.MessageType);
                // Falls back to the client channel only when the type lookup returns null. An
                // empty array is not replaced, so that item is skipped.
                if (enabledMessageRemindTypes == null)
                {
                    enabledMessageRemindTypes = umrs.GetEnabledRemindTypesInChannel(MessageCenterChannelType.Client);
                }

                if (enabledMessageRemindTypes == null || enabledMessageRemindTypes.Length == 0)
                    continue;

                allAreadyRemindTypes.AddRange(enabledMessageRemindTypes);
                jsonitem["remindType"] = enabledMessageRemindTypes;
                jsonitem["key"] = msgitem.Id;
                // Changes the caller's MessageItem objects in place.
                if (msgitem.Title == null)
                {
                    msgitem.Title = "";
                }
                // Titles longer than 2000 characters are cut to their first 1999.
                if (msgitem.Title.Length > 2000)
                {
                    msgitem.Title = msgitem.Title.Substring(0, 1999); //截取2000长度
                }

                //模版替换后的title
                jsonitem["content"] = msgitem.Title;
                jsonitem["msgTitle"] = new MessageCenterMessageTypeSwitch((MessageCenterMessageType)msgitem.MessageType).GetTypeTitleName();

                MessageLevelSwitch levelSwitch = new MessageLevelSwitch((MessageLevel)msgitem.Level);
                jsonitem["msgLevel"] = msgitem.Level;//msg.level 等级：1温馨提醒  2警告 3危险
                jsonitem["msgLevelColor"] = levelSwitch.LevelForegroundColor;
                jsonitem["msgLevelContent"] = levelSwitch.LevelTitle; //等级对应的对应的中文字符串
                if (maxlevel < msgitem.Level)
                    maxlevel = msgitem.Level;

                // Here callbackUrl is the string "true", while the grouped method sends a boolean.
                jsonitem["callbackUrl"] = "true";
                msgdata.Add(jsonitem);
            }


            if (msgdata.Count > 0)
            {
                JSONObject mergeremind = new JSONObject();

                mergeremind["msgItems"] = msgdata;
                // Compares the total input count with 6, not the number of items shown.
                mergeremind["moretitle"] = lstitems.Count > 6 ? ResManager.LoadKDString("更多消息", "00224026030038490", SubSystemType.BOS) : string.Empty;
                if (allAreadyRemindTypes.Count == 0)
                {
                    allAreadyRemindTypes.Add(MessageRemindType.FlyIntoRemind);
                }
                mergeremind["hasRemindType"] = allAreadyRemindTypes.Distinct();
                //渲染显示窗体时间处理
                if (maxlevel > 0)
                {
                    mergeremind["autocloseinterval"] = new MessageLevelSwitch((MessageLevel)maxlevel).LevelAutocloseinterval;
                    mergeremind["twinkleinterval"] = new MessageLevelSwitch((MessageLevel)maxlevel).LevelTwinkleAutocloseinterval;
                }
                else
                {
                    mergeremind["autocloseinterval"] = 8;//默认等级为1；
                    mergeremind["twinkleinterval"] = 8;
                }
                return mergeremind;
            }

            // An empty object means no message had any enabled remind type.
            return new JSONObject();
        }

        /// <summary>
        /// 获取消息对象（用于服务端APP弹消息）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息ID列表</param>
        /// <returns>返回消息ID-分页</returns>
        public List<MessageItemEntityInfo> GetMessageItemEntityInfos(Context ctx, long[] msgIds)
        {
            MessageItemReader messageItemReader = new MessageItemReader(ctx);
            return messageItemReader.GetMessageItemEntityInfos(msgIds);
        }

        /// <summary>
        /// 标记消息为已读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息ID</param>
        /// <returns>执行结果</returns>
        public ResultInfo SetMessageItemReaded(Context ctx, long msgId)
        {
            // Wraps the single id in an array, so the same unread check and hooks apply.
            return SetMessageItemsReaded(ctx, new long[] { msgId });
        }

        /// <summary>
        /// 标记消息为已读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息ID列表</param>
        /// <returns>执行结果</returns>
        public ResultInfo SetMessageItemsReaded(Context ctx, long[] msgIds)
        {
            // The handler may be null; both hooks are then skipped.
            IMessageServiceHandler msgServiceHandler = MessageServiceHandlerFactory.Current.Create(ctx);

            MessageItemReader reader = new MessageItemReader(ctx);
            var itemEntity = reader.GetMessageItemEntityInfos(msgIds);
            // ViewStatus 0 counts as unread. If none is unread, failure is returned with no write
            // and no hooks, so re-marking an already-read message reports unsuccessful.
            var unreadItemEntity = itemEntity.Where(c => c.ViewStatus == 0).ToList();
            if (ListUtils.IsEmpty(unreadItemEntity))
                return new ResultInfo() { Successful = false, Message = "the messge is not unreaded" };

            if (msgServiceHandler != null && !ListUtils.IsEmpty(unreadItemEntity))
                msgServiceHandler.BeforeMessageReaded(ctx, unreadItemEntity);

            MessageItemWriter writer = new MessageItemWriter(ctx);
            // The writer receives every requested id, while the hooks see only the unread
            // entities.
            var resultInfo = writer.SetMessageItemsReaded(msgIds);

            if (msgServiceHandler != null && !ListUtils.IsEmpty(unreadItemEntity))
                msgServiceHandler.AfterMessageReaded(ctx, unreadItemEntity);

            return resultInfo;
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息ID列表</param>
        /// <returns>执行结果</returns>
        public ResultInfo DeleteMessageItems(Context ctx, long[] msgIds)
        {
            MessageItemWriter writer = new MessageItemWriter(ctx);
            // Exactly one id uses the single-item delete; any other count, including zero, uses
            // the batch delete.
            if (msgIds.Length == 1)
                return writer.DeleteMessageItem(msgIds.First());
            else
                return writer.DeleteMessageItems(msgIds);
        }

        public ResultInfo DeleteHistoryMessageItems(Context ctx, long[] msgIds)
        {
            // The same single-or-batch split, against the history writer.
            MessageItemHistoryWriter writer = new MessageItemHistoryWriter(ctx);
            if (msgIds.Length == 1)
                return writer.DeleteMessageItem(msgIds.First());
            else
                return writer.DeleteMessageItems(msgIds);
        }

        /// <summary>
        /// 立即执行清理任务，主要用于测试清理任务是否正常
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>执行结果</returns>
        public ResultInfo<string> StartCleanupTask(Context ctx)
        {
            ResultInfo<string> resultInfo = new ResultInfo<string>();

            // The task lock is off and the start time is MinValue, so the task runs at once, on
            // the calling thread.
            MessageCleanupTask task = new MessageCleanupTask() { IsUseTaskLock = false, Context = ctx, CleanupStartTime = DateTime.MinValue };
            task.Run();
            // Success is set only after Run returns; an exception from Run reaches the caller.
            resultInfo.Successful = true;

            return resultInfo;
        }

        /// <summary>
        /// 获取消息（用于服务端APP弹消息）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息ID列表</param>
        /// <returns>返回消息ID-分页</returns>
        public List<MessageCenterItem> GetMessageCenterItems(Context ctx, long[] msgIds)
        {
            MessageItemReader messageItemReader = new MessageItemReader(ctx);
            // Returns the reader's list as-is, unlike GetMessageInfos, which copies it.
            return messageItemReader.GetMessageInfos(msgIds);
        }

        /// <summary>
        /// 获取系统消息右上角点击消息链接时需要弹出的参数集合（用于服务端APP弹消息）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息ID</param>
        /// <returns>组件系统消息右上角点击消息链接时需要弹出的参数集合对象</returns>
        public RedDotLinkPopParameter GetRedDotLinkPopParameter(Context ctx, long msgId)
        {
            MessageItemReader messageItemReader = new MessageItemReader(ctx);
            // Only the first returned item is used; an unknown id gives null.
            var msgItem = messageItemReader.GetMessageInfos(new long[] { msgId }).FirstOrDefault();
            if (msgItem == null)
                return null;

            var messageCenterShowPlugin = new MessageCenterShowPlugin();
            return messageCenterShowPlugin.BuildRedDotLinkPopParameter(ctx, msgItem);
        }

        /// <summary>
        /// 获取消息明细显示参数（用于服务端APP弹消息）
        /// 目前消息明细对显示都在客户端，但参数组织都在服务端
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息ID</param>
        /// <returns>返回消息明细显示参数集合</returns>
        public MessageItemDetailShowParameter GetMessageDetailShowParameter(Context ctx, long msgId)
        {
            MessageItemReader messageItemReader = new MessageItemReader(ctx);

            var msgItemEntity = messageItemReader.GetMessageItemEntityInfos(new long[] { msgId }).FirstOrDefault();
            if (msgItemEntity == null)
                return null;

            var itemShowPluginFactory = MessageItemShowPluginFactoryProvider.Instance.Get(ctx);
            // The show plugin is picked by message type, and a simple-text plugin is used when the
            // factory has none.
            var itemShowPlugin = itemShowPluginFactory.Create(ctx, msgItemEntity.MessageType);
            //如果目前没有特殊处理类，就找一个通用简单文本来处理
            if (itemShowPlugin == null)
                itemShowPlugin = new SimpleTextMessageShowPlugin();

            // The template is found by content id and template-result id. A missing template
            // returns null even though the message exists.
            var template = messageItemReader.GetMessageTemplateInfo(msgItemEntity.MsgConentId, msgItemEntity.MsgTempResultId);
            if (template == null)
                return null;

            return itemShowPlugin.BuildDetailShowParameter(ctx, msgItemEntity, template);
        }

        /// <summary>
        /// 获取消息菜单项的右键点击事件参数集合（用于服务端APP弹消息）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息ID</param>
        /// <returns>消息菜单项的右键点击事件参数集合</returns>
        public MessageBarItemClickShowParameter GetMessageBarItemClickShowParameter(Context ctx, long msgId)
        {
            MessageItemReader messageItemReader = new MessageItemReader(ctx);
            var msgItemEntity = messageItemReader.GetMessageItemEntityInfos(new long[] { msgId }).FirstOrDefault();
            if (msgItemEntity == null)
                return null;

            var itemShowPluginFactory = MessageItemShowPluginFactoryProvider.Instance.Get(ctx);
            // The same plugin choice and simple-text fallback as for the detail parameters.
            var itemShowPlugin = itemShowPluginFactory.Create(ctx, msgItemEntity.MessageType);
            //如果目前没有特殊处理类，就找一个通用简单文本来处理
            if (itemShowPlugin == null)
                itemShowPlugin = new SimpleTextMessageShowPlugin();

            var template = messageItemReader.GetMessageTemplateInfo(msgItemEntity.MsgConentId, msgItemEntity.MsgTempResultId);
            if (template == null)
                return null;

            // A null message or template returns null before this point, so the plugin always gets
            // both.
            var result = itemShowPlugin.BuildBarItemClickShowParameter(ctx, msgItemEntity, template);
            return result;
        }

        /// <summary>
        /// 获取历史消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public List<MessageItemInfo> GetHistoryMessageItemInfos(Context ctx, long[] msgIds)
        {
            MessageItemReader messageItemReader = new MessageItemReader(ctx);
            return messageItemReader.GetHistoryMessageItemInfos(msgIds);
        }

        public List<MessageItemEntityInfo> GetHistoryMessageItemEntityInfos(Context ctx, long[] msgIds)
        {
            MessageItemReader messageItemReader = new MessageItemReader(ctx);
            // Reads from history storage; the live message reader is not consulted.
            return messageItemReader.GetHistoryMessageItemEntityInfos(msgIds);
        }

        public MessageItemDetailShowParameter GetHistoryMessageDetailShowParameter(Context ctx, long msgId)
        {
            MessageItemReader messageItemReader = new MessageItemReader(ctx);

            // Reads the history entity, then uses the same plugin choice and template lookup as
            // the current-message detail.
            var msgItemEntity = messageItemReader.GetHistoryMessageItemEntityInfos(new long[] { msgId }).FirstOrDefault();
            if (msgItemEntity == null)
                return null;

            var itemShowPluginFactory = MessageItemShowPluginFactoryProvider.Instance.Get(ctx);
            var itemShowPlugin = itemShowPluginFactory.Create(ctx, msgItemEntity.MessageType);
            //如果目前没有特殊处理类，就找一个通用简单文本来处理
            if (itemShowPlugin == null)
                itemShowPlugin = new SimpleTextMessageShowPlugin();

            var template = messageItemReader.GetMessageTemplateInfo(msgItemEntity.MsgConentId, msgItemEntity.MsgTempResultId);
            if (template == null)
                return null;

            return itemShowPlugin.BuildDetailShowParameter(ctx, msgItemEntity, template);
        }

        public void LogHelperDebug(Context ctx, string debugstring)
        {
            // The context is not used; only the string is logged.
            LogHelper.Debug(debugstring, null);
        }
        #endregion



        /// <summary>
        /// 标记历史消息为已读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息ID</param>
        /// <returns>执行结果</returns>
        public ResultInfo SetHistoryMessageItemReaded(Context ctx, long msgId)
        {
            return SetHistoryMessageItemsReaded(ctx, new long[] { msgId });
        }

        /// <summary>
        /// 标记消息为已读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息ID列表</param>
        /// <returns>执行结果</returns>
        public ResultInfo SetHistoryMessageItemsReaded(Context ctx, long[] msgIds)
        {
            // Same order as SetMessageItemsReaded (unread check, before-hook, write, after-hook),
            // but it reads history entities and calls the writer's history method.
            IMessageServiceHandler msgServiceHandler = MessageServiceHandlerFactory.Current.Create(ctx);

            MessageItemReader reader = new MessageItemReader(ctx);
            var itemEntity = reader.GetHistoryMessageItemEntityInfos(msgIds);
            var unreadItemEntity = itemEntity.Where(c => c.ViewStatus == 0).ToList();
            if (ListUtils.IsEmpty(unreadItemEntity))
                return new ResultInfo() { Successful = false, Message = "the messge is not unreaded" };

            if (msgServiceHandler != null && !ListUtils.IsEmpty(unreadItemEntity))
                msgServiceHandler.BeforeMessageReaded(ctx, unreadItemEntity);

            MessageItemWriter writer = new MessageItemWriter(ctx);
            // Every requested id is written, not only the unread ones.
            var resultInfo = writer.SetHistoryMessageItemsReaded(msgIds);

            if (msgServiceHandler != null && !ListUtils.IsEmpty(unreadItemEntity))
                msgServiceHandler.AfterMessageReaded(ctx, unreadItemEntity);

            return resultInfo;
        }

        /// <summary>
        /// 关联消息设置已读
        /// </summary>
        public ResultInfo SetRelateMessageItemsReaded(Context ctx, List<string> relateIds)
        {
            MessageItemWriter writer = new MessageItemWriter(ctx);
            // Relate ids go straight to the writer, with no unread check and no handler hooks,
            // unlike the id-based methods.
            var resultInfo = writer.SetRelateMessageItemsReaded(relateIds);
            return resultInfo;
        }
    }
}
