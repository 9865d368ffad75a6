/*
 * Routes a chat command to a configured task worker. DoRobotTask matches keyword text, and
 * DoAITask matches an app id plus a command. Each looks for exactly one keyword record and takes
 * the service class key from it. AIServiceFactory turns that key into a worker, and BuildRobotTask
 * packs the record and the raw parameter into a RobotTask. Lookup failures come back as
 * unsuccessful results with a localized message rather than as exceptions. DoBaiduUnit instead
 * hands free text and a session id to BaiduBotUtterance.
 */
using System;
using System.Linq;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Robot;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Robot;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.AI
{
	public class AIHelper
	{
		/// <summary>
		/// Successful stays false unless a single keyword row and a worker for its service class
		/// are both found; the worker's reply then becomes Result. An exception from the worker is
		/// not caught here and reaches the caller.
		/// </summary>
		public static ResultInfo<RobotReplyMessage> DoRobotTask(Context ctx, string sKeyWord, string sParameter)
		{
            ResultInfo<RobotReplyMessage> resInfo = new ResultInfo<RobotReplyMessage>();
            resInfo.Successful = false;
            DynamicObject tRobotKey = AIHelper.QueryKeyWordByText(ctx, sKeyWord);
            if (tRobotKey == null)
            {
                resInfo.Message = String.Format(ResManager.LoadKDString("无法处理您的指令[{0}]，系统出现问题，Unit场景中配置的关键字和系统不一致请核实", "00210733030036753", Kingdee.BOS.Resource.SubSystemType.RC), sKeyWord);
                return resInfo;
            }
            string sClassKey = tRobotKey["FService_FServiceClass"].ToString();
            // The task is built before the worker is resolved, so the message metadata is loaded
            // even when the worker lookup then fails.
            RobotTask robotTask = AIHelper.BuildRobotTask(ctx, tRobotKey, sParameter);
            IRobotTaskWorker taskWorker = AIServiceFactory.GetService(ctx, sClassKey);
            if (taskWorker == null)
            {
                resInfo.Message = String.Format(ResManager.LoadKDString("指令[{0}]对应的服务[{1}]无效，可能组件不存在或配置错误。", "00210733030036752", Kingdee.BOS.Resource.SubSystemType.RC), sKeyWord, sClassKey);
                return resInfo;
            }
            RobotReplyMessage replyMessage = taskWorker.ExecuteFromCloudHub(ctx, robotTask);
            resInfo.Result = replyMessage;
            resInfo.Successful = true;
            return resInfo;
        }


        /// <summary>
        /// Same flow as DoRobotTask but keyed by app id and command, reporting through success,
        /// error_desc and data. parameter is serialized with ToJSONString, so it must not be null,
        /// and command is passed on to ExecuteFromAI.
        /// </summary>
        public static AIResultInfo<AIReplyMessage> DoAITask(Context ctx, string appId, string command, JSONObject parameter)
        {
            AIResultInfo<AIReplyMessage> resInfo = new AIResultInfo<AIReplyMessage>();
            resInfo.success = false;
            DynamicObject tRobotKey = AIHelper.QueryKeyWordByAppId(ctx, appId, command);
            if (tRobotKey == null)
            {
                resInfo.error_desc = String.Format(ResManager.LoadKDString("无法处理您的指令[{0}]，系统出现问题，Unit场景中配置的关键字和系统不一致请核实", "00210733030036753", Kingdee.BOS.Resource.SubSystemType.RC), command);
                return resInfo;
            }
            string sClassKey = tRobotKey["FService_FServiceClass"].ToString();
            RobotTask robotTask = AIHelper.BuildRobotTask(ctx, tRobotKey, parameter.ToJSONString());
            IAITaskWorker taskWorker = AIServiceFactory.GetService<IAITaskWorker>(ctx, sClassKey);
            if (taskWorker == null)
            {
                resInfo.error_desc = String.Format(ResManager.LoadKDString("应用[{0}]的指令[{1}]对应的服务[{2}]无效，可能组件不存在或配置错误。", "00210733030031729", Kingdee.BOS.Resource.SubSystemType.RC), appId, command, sClassKey);
                return resInfo;
            }
            AIReplyMessage replyMessage = taskWorker.ExecuteFromAI(ctx,command, robotTask);
            resInfo.data = replyMessage;
            resInfo.success = true;
            return resInfo;
        }


        /// <summary>
        /// Delegates wholly to a BaiduBotUtterance bound to ctx; no keyword lookup happens here.
        /// </summary>
        public static ResultInfo<RobotReplyMessage> DoBaiduUnit(Context ctx, string sContent, string sSessionId)
		{
            BaiduBotUtterance bot = new BaiduBotUtterance(ctx);
            ResultInfo<RobotReplyMessage> resInfo = bot.DoUnit(sContent, sSessionId);
            return resInfo;
        }

        /// <summary>
        /// 1 get the keywords from Text
        /// </summary>
		private static DynamicObject QueryKeyWordByText(Context ctx, string sKeyWord)
		{
			// 查找数据库
			QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
			queryBuilderParemeter.FormId = "BAS_ROBOTKEYWORDBD";
			queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems("FID", "FKEYWORD", "FISMAIN", "FService", "FREPLYTEXT", "FService.FServiceClass");
			// Single quotes are doubled so the keyword stays one SQL literal, and null is treated
			// as empty: it's becomes FKEYWORD='it''s'.
			queryBuilderParemeter.FilterClauseWihtKey = string.Format("FKEYWORD='{0}'", (sKeyWord ?? string.Empty).Replace("'", "''"));
            DynamicObjectCollection dycCollection  = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryBuilderParemeter,null);
            // Only an exact single match counts; zero rows or a duplicated keyword both return
            // null, which callers report as a configuration mismatch.
            if (dycCollection.Count == 1)
            {
                return dycCollection[0];
            }
            return null;
        }


        /// <summary>
        /// 2 get the keywords from AI
        /// </summary>
        private static DynamicObject QueryKeyWordByAppId(Context ctx, string appId,string command)
        {
            // 查找数据库
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
            queryBuilderParemeter.FormId = "BAS_ROBOTKEYWORDS";
            queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems("FID", "FAppId.FAppId", "FKEYWORD", "FISMAIN", "FService", "FREPLYTEXT", "FService.FServiceClass");
            // The app id and the command are both quote-escaped and must match together; as with
            // the text lookup, anything other than exactly one row yields null.
            queryBuilderParemeter.FilterClauseWihtKey = string.Format("FAppId.FAppId='{0}' and FKEYWORD='{1}'", (appId ?? string.Empty).Replace("'", "''"), (command ?? string.Empty).Replace("'", "''"));
            DynamicObjectCollection dycCollection = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryBuilderParemeter, null);
            if (dycCollection.Count == 1)
            {
                return dycCollection[0];
            }
            return null;
        }

        /// <summary>
        /// 3 enter the param
        /// </summary>
		private static RobotTask BuildRobotTask(Context ctx, DynamicObject keyWord, string sParameter)
		{
			// 获取机器人消息数据表元数据
			FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(ctx, "BAS_ROBOTMSGTASK", true);
			// The keyword sub-object is created with the type of the form that FKeyWordId
			// references, so it fits the message object's KeyWordId property.
			BaseDataField baseDataField = formMetadata.BusinessInfo.GetField("FKeyWordId") as BaseDataField;
			DynamicObject inner = new DynamicObject(baseDataField.RefFormDynamicObjectType);
			inner["KEYWORD"] = keyWord["FKEYWORD"];
			inner["Id"] = keyWord["FID"];
			// 保存解析到的关键字信息
			inner["ISMAIN"] = keyWord["FISMAIN"];
			inner["REPLYTEXT"] = keyWord["FREPLYTEXT"];

			// 构造一个机器人消息数据对象
			DynamicObject dynamicObject = new DynamicObject(formMetadata.BusinessInfo.GetDynamicObjectType());
			dynamicObject["UserId_Id"] = ctx.UserId;
			// KeyWordId_Id holds the raw key and KeyWordId the full keyword object, both carrying
			// the same id.
			dynamicObject["KeyWordId_Id"] = inner["Id"];
			dynamicObject["KeyWordId"] = inner;
			dynamicObject["ReceiveDatetime"] = DateTime.Now;
			// OpenID falls back to an empty string when there is no light-app context or its
			// openid is empty.
			if(ctx.LightApp != null && string.IsNullOrEmpty(ctx.LightApp.openid) == false)
			{
				dynamicObject["OpenID"] = ctx.LightApp.openid;
			}
			else
			{
				dynamicObject["OpenID"] = "";
			}
			// Status is stored as the char '2' and Parameter as the caller's raw string.
			dynamicObject["Status"] = '2';
			dynamicObject["Parameter"] = sParameter;
			// 构造机器人任务对象
			RobotTask robotTask = new RobotTask(dynamicObject);
			return robotTask;
		}
	}
}
