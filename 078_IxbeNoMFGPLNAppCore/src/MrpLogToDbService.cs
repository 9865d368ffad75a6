/*
 * Keeps the log document of a material planning run in the database, and holds the cleanup
 * routines that remove what earlier runs left behind. Initialize or InitializeLog reads the
 * compute id and a service provider from an operate option, loads the log form metadata, reuses or
 * creates the log object for that id, and saves it at once. During the run, WriteLog appends rows
 * and UpdateLog overwrites them in memory, with long text cut to about 2000 characters. They reach
 * the database only when Flush saves the log again. The clearing methods use the context passed to
 * them and drop indexed work tables, repair reserve link form ids, and batch-delete rows whose
 * compute id no log or open compute bill still refers to.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Enu_MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;
using Enu_MrpCalcBillStatus = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpCalcBillStatus;

namespace IxbeNo.MFG.PLN.App.Core
{
	/// <summary>
	/// Instance state is set up by InitializeLog and then read by every log method. If
	/// initialization has not run or has thrown, the write, update and flush methods return early
	/// because LogObject is still null. The cleanup and query methods take their own context, so
	/// they do not need the log state.
	/// </summary>
	public class MrpLogToDbService : IMrpLogService
	{
		/// <summary>
		/// Taken from the operate option in InitializeLog. SetLogInfoByMRPContext later asks it for
		/// the run's global data context.
		/// </summary>
		protected IExtendServiceProvider ServiceProvider { get; private set; }

		/// <summary>
		/// Starts as the construction time and is replaced by the compute time in InitializeLog. It
		/// becomes CreateDate when a new log object is built.
		/// </summary>
		public DateTime sysDateTime = DateTime.Now;
		/// <summary>
		/// Key for finding an existing log row in T_PLN_MRPLOG. It is also used as the log number
		/// when no bill number is given.
		/// </summary>
		private string mrpComputeId = string.Empty;
		/// <summary>
		/// Initially the bill number from the option. SetLogInfoByMRPContext overwrites it with the
		/// run context's bill number.
		/// </summary>
		private string mrpBillNo = string.Empty;
		/// <summary>
		/// Filled only by Initialize. It is written to the log only when InitLogObject creates a
		/// new log, not when it reuses an existing one.
		/// </summary>
		private string SelectBillFilter = string.Empty;

		/// <summary>
		/// Run flags that Initialize copies from the option. InitLogObject stores them only on a
		/// newly created log.
		/// </summary>
		private bool IsFullCal;
		private bool IsPreciseSelBill = false;
		private bool ClearRLException;

		public Context Context { get; private set; }

		/// <summary>
		/// 日志单元数据对象
		/// </summary>
		public FormMetadata LogFormMetadata { get; private set; }

		/// <summary>
		/// 日志单业务数据对象
		/// </summary>
		private DynamicObject LogObject { get; set; }

		/// <summary>
		/// 日志分类索引
		/// </summary>
		private ConcurrentDictionary<Enu_MrpLogClass, string> LogGroupString { get; set; }

		/// <summary>
		/// 日志分类索引
		/// </summary>
		private ConcurrentDictionary<Enu_MrpLogClass, int> LogGroupIndex { get; set; }

		/// <summary>
		/// 初始化日志单记录
		/// </summary>
		/// <param name="option"></param>
		public void Initialize(OperateOption option)
		{
			// Reads the run's id, bill number, time, flags and bill filter from the option, then
			// delegates to InitializeLog with the same option. The option must also carry the
			// service provider.
			if (option == null) { throw new ArgumentNullException("option"); }

			// 更新MRPLOG记录信息
			// 1)日志基本信息
			string computeId = string.Empty;
			string computeBillNo = string.Empty;
			DateTime mrpComputeTime = DateTime.Now;
			bool isFullCal = false;
			bool isPreciseSelBill = false;
			bool isClearRLException = false;
			option.TryGetVariableValue("MrpComputeId", out computeId);
			option.TryGetVariableValue("MrpComputeBillNo", out computeBillNo);
			option.TryGetVariableValue("MrpComputeDateTime", out mrpComputeTime);
			option.TryGetVariableValue("IsFullCal", out isFullCal);
			option.TryGetVariableValue("IsPreciseSelBill", out isPreciseSelBill);
			option.TryGetVariableValue("ClearRLException", out isClearRLException);
			string selectBillFilter = string.Empty;
			option.TryGetVariableValue("FSelectBillFilter", out selectBillFilter);
			// These fields must be set before InitializeLog runs, because InitLogObject reads them
			// when it fills a new log object.
			SelectBillFilter = selectBillFilter;
			IsFullCal = isFullCal;
			IsPreciseSelBill = isPreciseSelBill;
			ClearRLException = isClearRLException;
			// mrpComputeTime keeps the value returned by TryGetVariableValue and becomes
			// sysDateTime.
			this.InitializeLog(computeId, computeBillNo, mrpComputeTime, option);
		}

		/// <summary>
		/// 初始化日志记录
		/// </summary>
		/// <param name="option"></param>
		/// <param name="computeId"></param>
		public void InitializeLog(string computeId, string computeNo, DateTime systeamDate, OperateOption option)
		{
			// Can be called directly without Initialize. In that case the filter and flag fields
			// keep their defaults, and a new log is stored with them false and the filter empty.
			if (option == null) { throw new ArgumentNullException("option"); }

			this.sysDateTime = systeamDate;

			this.mrpComputeId = computeId;

			this.mrpBillNo = computeNo;

			IExtendServiceProvider provider = null;
			// The provider is stored in the option under the assembly-qualified name of its
			// interface. Without it nothing is loaded, and the method throws.
			if (option.TryGetVariableValue<IExtendServiceProvider>(typeof(IExtendServiceProvider).AssemblyQualifiedName, out provider))
			{
				this.ServiceProvider = provider;
				this.Context = this.ServiceProvider.GetService<Context>();
				// Loads the "PLN_MRPLOG" form metadata. Its business info supplies both the object
				// type and the "FLogEntity" entry entity that the write methods use.
				this.LogFormMetadata = AppServiceContext.MetadataService.Load(this.Context, "PLN_MRPLOG", true) as FormMetadata;
				// The order matters: the log object must exist before Flush can save it, and the
				// group labels must exist before any WriteLog call looks them up. The immediate
				// Flush stores a new log so it gets a primary key.
				this.InitLogObject();
				this.InitLogGroupString();
				this.Flush();
			}
			else
			{
				throw new ArgumentNullException("serviceProvider");
			}
		}

		/// <summary>
		/// 初始化日志单业务数据对象
		/// </summary>
		private void InitLogObject()
		{
			// Looks for an earlier log with the same compute id by querying its primary key field.
			// If several rows match, "top 1" lets the reader keep whichever single row the
			// database returns.
			DynamicObjectType dType = this.LogFormMetadata.BusinessInfo.GetDynamicObjectType();
			//先检查曾经有没生成过
			long logId = 0;
			string sql = string.Format("select top 1 {0} from {1} where {2}=@FComputeId",
				this.LogFormMetadata.BusinessInfo.GetForm().PkFieldName, "T_PLN_MRPLOG",
				"FComputeId");
			List<SqlParam> listPara = new List<SqlParam>();
			listPara.Add(new SqlParam("@FComputeId", KDDbType.String, this.mrpComputeId));
			using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sql, listPara))
			{
				// The loop reads at most one row. logId stays 0 when nothing matches.
				while (reader.Read())
				{
					logId = Convert.ToInt64(reader[0]);
				}
			}
			// A found id is loaded through the view service. If that load returns nothing, the
			// code falls through to building a fresh object, just as when no id was found.
			if (logId > 0)
			{
				LogObject = AppServiceContext.ViewService.Load(this.Context, new object[] { logId }, dType).FirstOrDefault();
			}
			else
			{
				LogObject = null;
			}
			// Only a new log gets its header values here. A reused log keeps its stored status,
			// flags, filter and existing entry rows, so new rows are appended after them.
			if (LogObject == null)
			{
				this.LogObject = new DynamicObject(dType);
				MrpLogView logModel = new MrpLogView(LogObject);
				logModel.Id = 0;
				logModel.ComputeId = this.mrpComputeId;
				logModel.CreatorId_Id = Context.UserId;
				logModel.CreateDate = sysDateTime;
				// For example, a blank bill number with compute id "X1" makes both the number and
				// the localized name "X1".
				logModel.Number = string.IsNullOrWhiteSpace(this.mrpBillNo) ? mrpComputeId : mrpBillNo;
				logModel.Name = new LocaleValue(logModel.Number, Context.UserLocale.LCID);
				logModel.DocumentStatus = 'A'.ToString();
				logModel.ForbidStatus = 'A'.ToString();
				// The status is stored as the integer value of the enum written as a string.
				// UpdateLogStatus writes it in the same form.
				LogObject["Status"] = Convert.ToString((int)Enu_MrpCalcBillStatus.KdRunning);
				LogObject["IsFullCal"] = IsFullCal;
				LogObject["ClearRLException"] = ClearRLException;
				LogObject["IsPreciseSelBill"] = IsPreciseSelBill;
				// The filter is stored as a localized value in the user's locale. It gets the same
				// treatment as the name.
				LogObject["SelectBillFilter"] = new LocaleValue(SelectBillFilter, Context.UserLocale.LCID);
			}
		}

		/// <summary>
		/// 将运算上下文的信息保存到日志单对象中
		/// </summary>
		/// <param name="option"></param>
		public void SetLogInfoByMRPContext(OperateOption option)
		{
			// Does nothing until a log object exists. It also does nothing when the provider has
			// no global data context.
			if (this.LogObject == null) { return; }
			MrpGlobalDataContext dataContext = ServiceProvider.GetService<MrpGlobalDataContext>();
			if (dataContext != null)
			{
				// 1)日志基本信息
				MrpLogView logModel = new MrpLogView(LogObject);
				// The context's bill number replaces both the log number and the cached mrpBillNo,
				// so the number set at creation does not survive this call.
				mrpBillNo = logModel.Number= dataContext.BillNo;
				logModel.Name = new LocaleValue(dataContext.BillNo, Context.UserLocale.LCID);
				logModel.Description = new LocaleValue(dataContext.Description, Context.UserLocale.LCID);
				logModel.ModifierId_Id = Context.UserId;
				logModel.ModifyDate = dataContext.SysDateTime;
				logModel.StartDate = dataContext.SysDateTime;
				logModel.EndDate = dataContext.EndDate;
				logModel.DataEntity["IsSimuMrp"] = dataContext.IsSimMrp;

				//2)MRP方案信息，由于方案可能被改变，所以需要克隆并另存为一个历史方案
				DynamicObject schemeHisData = CloneSchemedata(dataContext);
				// The log points to the history copy of the scheme, not to the live scheme.
				// Changes made later to the scheme therefore do not alter what this log shows.
				logModel.SchemeId_Id = ((PlanSchemaDataView)schemeHisData).Id;

				//计算生效日期：计划运算日期-运算选项中的天数或月数
				if (StringUtils.EqualsIgnoreCase(((PlanSchemaDataView)schemeHisData).CalcOptionList.First().DateUnit, "M"))//以月为单位计算
				{
					logModel.WillEffectDate = dataContext.SysDateTime.AddMonths(-(int)(((PlanSchemaDataView)schemeHisData).CalcOptionList.First().CsdWillDays));
				}
				else
				{
					logModel.WillEffectDate = dataContext.SysDateTime.AddDays(-(int)(((PlanSchemaDataView)schemeHisData).CalcOptionList.First().CsdWillDays));
				}
			}
		}

		/// <summary>
		/// 初始化分类日志字符串
		/// </summary>
		private void InitLogGroupString()
		{
			// Both maps are rebuilt on each initialization. The numbering of groups therefore
			// restarts with every InitializeLog.
			this.LogGroupIndex = new ConcurrentDictionary<Enu_MrpLogClass, int>();
			this.LogGroupString = new ConcurrentDictionary<Enu_MrpLogClass, string>();
			// Each class gets a localized label. The update delegate returns the existing value,
			// so a second add for the same key keeps the first label. Classes not listed here fall
			// back to an "unclassified" label in WriteLog.
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdSystemInfo, ResManager.LoadKDString("系统运行信息", "015094000003097", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdBomIntegrityCheckInfo, ResManager.LoadKDString("BOM完整性检查", "015094000003098", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdLowestBomCodeCheckInfo, ResManager.LoadKDString("低位码嵌套检查", "015094000003099", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdExcptionInfo, ResManager.LoadKDString("例外信息", "015094000013599", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdIndDemandBillInfo, ResManager.LoadKDString("独立需求单据信息", "015094000003101", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdDemandBillInfo, ResManager.LoadKDString("需求单据信息", "015094000003102", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdSupplyDemandInfo, ResManager.LoadKDString("供给单据信息", "015094000003103", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdPlanOrderInfo, ResManager.LoadKDString("计划订单信息", "015094000003104", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdTargetBillInto, ResManager.LoadKDString("目标单据信息", "015094000003105", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.KdRequirementOrderInfo, ResManager.LoadKDString("组织间需求单信息", "015094000003405", SubSystemType.MFG), (k, v) => v);
			this.LogGroupString.AddOrUpdate(Enu_MrpLogClass.kdMtoInvConvertInfo, ResManager.LoadKDString("MTO库存调整单信息", "0151515153522000027059", SubSystemType.MFG), (k, v) => v);
		}

		/// <summary>
		/// 克隆方案数据
		/// 需要克隆原因是：考虑下次运算修改
		/// </summary>
		private DynamicObject CloneSchemedata(MrpGlobalDataContext mrpGlobalDataContext)
		{
			// A log that already points to a history scheme (a reused log) has that older copy
			// deleted first. Each log therefore keeps exactly one copy made by this method.
			DynamicObject schemeData = mrpGlobalDataContext.SchemaData;
			FormMetadata schemeMeta = AppServiceContext.MetadataService.Load(this.Context, "PLN_PLANSCHEME_HIS", true) as FormMetadata;
			DynamicObjectType schemeDataType = schemeMeta.BusinessInfo.GetDynamicObjectType();

			//如果运算上下文中携带了历史方案的信息，说明这次运算是选择日志反算来的，因此需要先把之前生成的历史数据删除，再克隆职生成的方案）
			if (new MrpLogView(this.LogObject).SchemeId_Id > 0)
			{
				MFGDataManagerUtil.DeleteData(this.Context, new object[] { new MrpLogView(this.LogObject).SchemeId_Id }, schemeDataType, null);
			}

			//两边的数据结构可能不一样（日志库和正式方案分别为2个表），不能简单克隆而直接保存，除非保存方法智能结构化适配
			//最简单的办法是克隆对象，赋值给历史方案数据单，然后保存
			DynamicObject schemeDataForLog = OrmUtils.Clone(schemeData, schemeDataType, false, true) as DynamicObject;
			// Marking the whole clone dirty lets the save write every field of the new object.
			schemeDataType.SetDirty(schemeDataForLog, true);
			//以下字段表达的含义是这个单据数据的存放位置
			((PlanSchemaDataView)schemeDataForLog).FFormId = "PLN_PLANSCHEME_HIS";
			((PlanSchemaDataView)schemeDataForLog).Id = 0;
			((PlanSchemaDataView)schemeDataForLog).ComputeId = mrpGlobalDataContext.ComputeId;

			//建议使用以下这个方法，更智能的克隆，包含分录等编码的处理
			AppServiceContext.DBService.LoadReferenceObject(this.Context, new DynamicObject[] { schemeDataForLog }, schemeDataType, false);
			//这个方法可以保证编码的连续性
			AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, new DynamicObject[] { schemeDataForLog }, schemeDataType);

			((PlanSchemaDataView)schemeDataForLog).MsterID = ((PlanSchemaDataView)schemeDataForLog).Id;
			//方案数据全局使用前，必须先保存，才能得出最后的内码，否则传过去的是0
			//保存该log方案
			MFGDataManagerUtil.SaveData(this.Context, new object[] { schemeDataForLog }, schemeDataType, true, true);
			//运算方案选项保存到当前选项中(这样反算/上次登陆恢复的数据就是用于重新运算的数据)
			mrpGlobalDataContext.SetSchemeData(schemeDataForLog);

			return schemeDataForLog;
		}

		/// <summary>
		/// 序列化日志
		/// </summary>
		/// <param name="logObj"></param>
		public void WriteLog(object logObj)
		{
			// Serializes any object with XmlSerializer based on its runtime type. The type must be
			// one that XmlSerializer can handle, or the constructor throws. The XML is stored as a
			// system-info row.
			StringWriter stringStream = new StringWriter();

			// 序列化
			XmlSerializer serializer = new XmlSerializer(logObj.GetType());
			serializer.Serialize(stringStream, logObj);
			// 写入日志
			string message = stringStream.GetStringBuilder().ToString();
			this.WriteLog(message, Enu_MrpLogClass.KdSystemInfo);
		}

		/// <summary>
		/// 序列化日志
		/// </summary>
		/// <param name="logData"></param>
		/// <param name="binder"></param>
		public void WriteLog(DynamicObject logData, DcxmlBinder binder)
		{
			// Same as the XML overload, but the serializer is built from the caller's binder. The
			// resulting string is logged as system info.
			DcxmlSerializer dcxmlSerializer = new DcxmlSerializer(binder);
			string message = dcxmlSerializer.SerializeToString(logData, null);
			this.WriteLog(message, Enu_MrpLogClass.KdSystemInfo);

		}

		/// <summary>
		/// 将格式化好的日志字符串输出到日志文件中
		/// </summary>
		/// <param name="message">日志信息</param>
		/// <param name="logClass">分类</param>
		/// <param name="logDetailClass">详情</param>
		public void WriteLog(
			string message,
			Enu_MrpLogClass logClass = Enu_MrpLogClass.KdSystemInfo,
			Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog,
			bool isSuperLink = false)
		{
			// 检查参数
			if (this.LogFormMetadata == null || this.LogObject == null)
			{
				return;
			}

			// Each row is stamped with the system date from the application service. Local clock
			// time is not used. The guard above means nothing is read or written before
			// initialization.
			DateTime logDateTime = AppServiceContext.GetSysDate(Context);
			this.WriteLog(message, logDateTime, logClass, logDetailClass, isSuperLink);
		}

		/// <summary>
		/// 覆盖修改详细日志
		/// </summary>
		/// <param name="message">日志信息</param>
		/// <param name="logClass">分类</param>
		/// <param name="logDetailClass">详情</param>
		public void UpdateLog(
			string message,
			Enu_MrpLogClass logClass = Enu_MrpLogClass.KdSystemInfo,
			Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog,
			bool isSuperLink = false)
		{
			// 检查参数
			if (this.LogFormMetadata == null || this.LogObject == null)
				return;
			// Blank or null messages are ignored, so they never replace the content of an existing
			// row.
			if (string.IsNullOrWhiteSpace(message))//传入NULL中断导致日志没有全部写入！
				return;
			// Text over 2000 characters is cut by CutLogMsg before it is stored, as WriteLog does.
			if (message.Length > 2000)
			{
				message = this.CutLogMsg(message);
			}
			try
			{
				// 形成日志单分录对象
				EntryEntity logEntryEnttity = this.LogFormMetadata.BusinessInfo.GetEntryEntity("FLogEntity");
				// Gets the entry collection through the entity's dynamic property. With no rows
				// there is nothing to overwrite, and the method returns without adding one.
				DynamicObjectCollection logRowDatas = logEntryEnttity.DynamicProperty.GetValue<DynamicObjectCollection>(this.LogObject);

				if (logRowDatas.IsEmpty())
					return;
				// Keys are built the same way WriteLog stores them: the class as its integer text
				// and the detail class as a single char. For example, a detail enum whose value is
				// the code of 'A' is stored as "A".
				string strClass = Convert.ToString((int)logClass) ?? "";
				string strDetial = Convert.ToString((char)logDetailClass) ?? "";
				MrpLogView.LogEntry log = null;
				// Only the first matching row is changed. Later rows with the same class pair keep
				// their text, and the date, sequence and group of the matched row stay as they
				// were.
				foreach (DynamicObject item in logRowDatas)
				{
					string logClassId = Convert.ToString(item["LogClass"]) ?? "";
					string logDetailClassId = Convert.ToString(item["LogDetailClass"]) ?? "";
					if (StringUtils.EqualsIgnoreCase(logClassId, strClass) && StringUtils.EqualsIgnoreCase(logDetailClassId, strDetial))
					{
						log = new MrpLogView.LogEntry(item);
						break;
					}
				}
				// When no row has this class pair, the call does nothing; it does not fall back to
				// WriteLog.
				if (log == null)
					return;
				// 形成日志记录行数据
				log.LogContent = message;
				// The link flag and the detail caption are rewritten together, so a row that stops
				// being a link also loses its caption.
				log.IsSuperLink = isSuperLink;
				log.FDetail = isSuperLink ? ResManager.LoadKDString("查看详细信息", "015094000003106", SubSystemType.MFG) : "";
			}
			catch (Exception ex)
			{
				// Any failure while updating is written to the system log and swallowed, so a log
				// problem never stops the planning run.
				LoggerWithContext.Error(this.Context, "MRP-lOG", ResManager.LoadKDString("MRP备份日志出现NULL中断，只记录，不影响MRP运算结果!", "015094000017264", SubSystemType.MFG), ex);
			}

		}

		/// <summary>
		/// 剪切日志字符串
		/// </summary>
		/// <param name="logMsg">日志信息</param>
		/// <returns>剪切后的日志</returns>
		private string CutLogMsg(string logMsg)
		{
			// Messages of 2000 characters or fewer are returned as they are. Longer ones are
			// rebuilt from their labeled sections "source:", "message:", "stacktrace:" and "inner
			// exception:", each capped in size.
			if (logMsg.Length <= 2000) { return logMsg; }

			string tempMsg = logMsg;
			StringBuilder cutStringBuilder = new StringBuilder();

			try
			{
				//提取source
				int idx = logMsg.IndexOf("source:");
				int allowLength = 0;
				// The source part runs up to "message:", with at most 400 characters. For example,
				// with "source:" at 0 and "message:" at 1000, it keeps characters 0–399 and then
				// the 100 characters just before "message:" after a separator.
				if (idx >= 0)
				{
					allowLength = logMsg.Length - idx;
					int sourceLength = allowLength > 400 ? 400 : allowLength;
					int messageIdx = logMsg.IndexOf("message:");
					int realSourceLength = messageIdx - idx;
					string sourceLastStr = realSourceLength > sourceLength ? logMsg.Substring(messageIdx - 100, 100) : string.Empty;
					// A negative or zero length means "message:" is missing or comes before
					// "source:". The 400-character cap (or the rest of the text) is used instead.
					if (realSourceLength > sourceLength || realSourceLength <= 0)
					{
						realSourceLength = sourceLength;
					}
					cutStringBuilder.Append(logMsg.Substring(idx, realSourceLength));
					cutStringBuilder.AppendFormat("\r\n。。。{0}\r\n", sourceLastStr);
				}

				//提取message
				int messageIndex = logMsg.IndexOf("message:");
				// The message part follows the same rule with a cap of 500 characters. When it
				// runs past the cap, the 100 characters before "stacktrace:" are appended.
				if (messageIndex >= 0)
				{
					allowLength = logMsg.Length - messageIndex;
					int messageLength = allowLength > 500 ? 500 : allowLength;
					int stackTraceIndex = logMsg.IndexOf("stacktrace:");
					int realMessageLength = stackTraceIndex - messageIndex;
					string messageLastStr = realMessageLength > messageLength ? logMsg.Substring(stackTraceIndex - 100, 100) : string.Empty;
					if (realMessageLength > messageLength || realMessageLength <= 0)
					{
						realMessageLength = messageLength;
					}
					cutStringBuilder.Append(logMsg.Substring(messageIndex, realMessageLength));
					cutStringBuilder.AppendFormat("\r\n。。。{0}\r\n", messageLastStr);
				}
				//提取stackTrace和inner exception

				int stackTraceIndex1 = logMsg.IndexOf("stacktrace:");
				if (stackTraceIndex1 >= 0)
				{
					allowLength = logMsg.Length - stackTraceIndex1;
					int stackTraceLength = allowLength > 500 ? 500 : allowLength;
					int innerExceptionIndex = logMsg.IndexOf("inner exception:");
					int realStackTraceLength = innerExceptionIndex - stackTraceIndex1;
					// The stack trace part is capped at 500 characters and ends at "inner
					// exception:" when that label comes earlier. It has no extra tail.
					if (realStackTraceLength > stackTraceLength || realStackTraceLength <= 0)
					{
						realStackTraceLength = stackTraceLength;
					}
					cutStringBuilder.Append(logMsg.Substring(stackTraceIndex1, realStackTraceLength));
					cutStringBuilder.Append("\r\n。。。\r\n");
				}
				// Whatever room is left below 1984 characters is filled from "inner exception:"
				// onward, or, if that label is absent or at index 0, from the end of the message.
				int otherLength = 1984 - cutStringBuilder.Length;
				if (otherLength > 0)
				{
					int lastLogIndex = logMsg.IndexOf("inner exception:");
					if (lastLogIndex > 0)
					{
						cutStringBuilder.Append(logMsg.Substring(lastLogIndex, otherLength));
						cutStringBuilder.Append("\r\n。。。\r\n");
					}
					else
					{
						// For example, with no labels at all the builder is empty, otherLength is
						// 1984, and the result is the last 1984 characters.
						cutStringBuilder.Append(logMsg.Substring(logMsg.Length - otherLength, otherLength));
					}
				}
			}
			catch
			{
				//这种是不健康格式，只保留前1200字和后790字的内容
				string headMsg = tempMsg.Substring(0, 1200);
				// Any Substring that runs out of range lands here. The fallback keeps the first
				// 1200 and last 790 characters around a separator. Both fit because the text is
				// over 2000 characters long.
				string tailMsg = tempMsg.Substring(tempMsg.Length - 790, 790);
				tempMsg = string.Format("{0}\r\n。。。\r\n{1}", headMsg, tailMsg);
				return tempMsg;
			}
			return cutStringBuilder.ToString();
		}

		/// <summary>
		/// 更新最后的运行结果状态
		/// </summary>
		/// <param name="logStatus">运行状态</param>
		public void UpdateLogStatus(Enu_MrpCalcBillStatus logStatus = Enu_MrpCalcBillStatus.D)
		{
			// Only the in-memory status changes here. A later Flush is needed to store it.
			if (this.LogObject.IsNullOrEmpty()) { return; }
			this.LogObject["Status"] = Convert.ToString((int)logStatus);
		}

		/// <summary>
		/// 将日志缓存持久化到数据库中
		/// </summary>
		public void Flush()
		{
			// Writes the whole log, with the header and all rows added or updated since the last
			// call. The ModifyDate stamp and key assignment happen on every call.
			if (this.LogObject == null) { return; }
			DynamicObjectType dType = this.LogObject.DynamicObjectType;
			//移除空数据行数，也就是保存不成功的数据行数，因为是反算出来的不存在的。如果保存出错，会输出NULL！
			RemoveNullRow(this.LogObject);
			this.LogObject["ModifyDate"] = AppServiceContext.GetSysDate(Context);
			// New entry rows added by WriteLog have no keys yet. AutoSetPrimaryKey assigns them
			// before the save.
			AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, new DynamicObject[] { this.LogObject }, dType);
			MFGDataManagerUtil.SaveData(this.Context, new object[] { this.LogObject }, dType, false, true);
		}

		/// <summary>
		/// Works on this.LogObject's "LogEntry" rows and ignores the parameter. Each null slot is
		/// filled with an empty object that is then removed, so the collection ends without those
		/// positions.
		/// </summary>
		private void RemoveNullRow(DynamicObject logObj)
		{
			DynamicObjectCollection logEntry = this.LogObject["LogEntry"] as DynamicObjectCollection;
			if (logEntry.IsEmpty())
				return;
			List<DynamicObject> nullList = new List<DynamicObject>();
			for (int i = 0; i < logEntry.Count; i++)
			{
				// The empty placeholders are collected first and removed only after the index loop
				// ends, so removing them does not shift positions during the scan.
				if (logEntry[i] == null)
				{
					logEntry[i] = new DynamicObject(logEntry.DynamicCollectionItemPropertyType);
					nullList.Add(logEntry[i]);
				}
			}
			// Rows that were not null keep their order and their Seq values. Seq numbers may
			// therefore have gaps after the removal.
			if (!nullList.IsEmpty())
			{
				foreach (var item in nullList)
				{
					logEntry.Remove(item);
				}
			}
		}

		//检查日志对象中的空数据，发现时抛出异常
		public void GetNullObject()
		{
			// A missing log object, entry collection or row stops the check at once with a
			// business exception. Problems with multilingual text are collected for all rows and
			// reported together in one exception at the end.
			StringBuilder strNull = new StringBuilder();
			if (LogObject == null)
			{
				throw new KDBusinessException(Guid.NewGuid().ToString(), "LogObject is NULL!");
			}
			if (LogObject["LogEntry"] == null)
			{
				throw new KDBusinessException(Guid.NewGuid().ToString(), "LogObject ENTRYDATA is NULL!");
			}


			DynamicObjectCollection logRowDatas = LogObject["LogEntry"] as DynamicObjectCollection;
			if (logRowDatas is null)
			{
				throw new KDBusinessException(Guid.NewGuid().ToString(), "LogObject ENTRYDATA is NULL!");
			}

			// The scan reads "LogEntry", which holds the same rows WriteLog adds through
			// "FLogEntity".
			foreach (var item in logRowDatas)
			{
				if (item == null)
				{
					throw new KDBusinessException(Guid.NewGuid().ToString(), "LogObject RowData is NULL!");
				}

				// A row with no "MultiLanguageText" value, an empty collection, or null items
				// inside that collection is described with GetNullString.
				if (item["MultiLanguageText"] == null)
				{
					strNull.AppendLine("MultiLanguageText IS NULL:");
					strNull.AppendLine(this.GetNullString(item));
				}
				else
				{
					object strLogContent = item["MultiLanguageText"];
					var lngValueDataObjects = strLogContent as DynamicObjectCollection;
					// Each null language item in a row adds the row's description once more, so a
					// row can appear several times in the report.
					if (!lngValueDataObjects.IsEmpty())
					{
						for (int i = 0; i < lngValueDataObjects.Count(); i++)
						{
							DynamicObject lngValueRowData = lngValueDataObjects[i];
							if (lngValueRowData == null)
							{
								strNull.AppendLine(this.GetNullString(item));
							}
						}
					}
					else
					{
						strNull.AppendLine(this.GetNullString(item));

					}

				}

			}
			// Nothing is thrown when every row has usable multilingual text.
			if (strNull.Length > 0)
			{
				throw new KDBusinessException(Guid.NewGuid().ToString(), strNull.ToString());
			}

		}


		/// <summary>
		/// 获取空对象字符
		/// </summary>
		/// <param name="entryData"></param>
		/// <returns></returns>
		public string GetNullString(DynamicObject entryData)
		{
			// Builds a single-line description of the row's seq, content, class, detail class,
			// detail caption and group. Null text fields are shown as "NULL".
			if (entryData == null)
			{
				throw new KDBusinessException(System.Guid.NewGuid().ToString(), "LogObject RowData is NULL!");
			}
			MrpLogView.LogEntry log = new MrpLogView.LogEntry(entryData);
			StringBuilder strNull = new StringBuilder();
			strNull.AppendFormat("seq:{0}", log.Seq);
			strNull.AppendFormat(",LogContent:{0}", log.LogContent == null ? "NULL" : log.LogContent.ToString());
			strNull.AppendFormat(",LogClass:{0}", log.LogClass);
			strNull.AppendFormat(",LogDetailClass:{0}", log.LogDetailClass);
			strNull.AppendFormat(",FDetail:{0}", log.FDetail == null ? "NULL" : log.FDetail.ToString());
			strNull.AppendFormat(",LogGroup:{0}", log.LogGroup == null ? "NULL" : log.LogGroup.ToString());
			return strNull.ToString();
		}

		/// <summary>
		/// 获取需要自动下达的单据ID集合
		/// 返回保存ID的集合
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="computeNo"></param>
		/// <param name="logDetailClass"></param>
		/// <returns></returns>
		public List<long> GetAutoReleaseTargetBillInfo(Context ctx, string computeNo, Enu_MrpLogDetailClass logDetailClass)
		{
			// Three detail classes map to their link tables. Any other class returns an empty list
			// without a query.
			List<long> entryIds = new List<long>();
			string entryTable = string.Empty;
			switch (logDetailClass)
			{
				case Enu_MrpLogDetailClass.LogPPBOM:
					entryTable = "t_prd_moentry_lk";
					break;
				case Enu_MrpLogDetailClass.LogREQ:
					entryTable = "T_PUR_ReqEntry_lk";
					break;
				case Enu_MrpLogDetailClass.LogSUBREQ:
					entryTable = "T_SUB_REQORDERENTRY_lk";
					break;
				default:
					break;
			}

			if (entryTable == string.Empty)
				return entryIds;
			StringBuilder strSql = new StringBuilder();
			strSql.AppendLine("");
			strSql.AppendLine(" select fentryid ");
			strSql.AppendFormat(" from {0} t1 ", entryTable);
			// The link rows are joined to the planned orders with the given compute number. Only
			// links whose source table is T_PLN_PLANORDER are returned, and the result is their
			// entry ids in reader order.
			strSql.AppendLine(" left join t_pln_planorder t2 on t1.fsbillid=t2.fid ");
			strSql.AppendLine(" where t2.FComputerNo =@FComputerNo and t1.fstablename='T_PLN_PLANORDER' ");

			List<SqlParam> listPara = new List<SqlParam>();
			listPara.Add(new SqlParam("@FComputerNo", KDDbType.String, computeNo));
			using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql.ToString(), listPara))
			{
				while (reader.Read())
				{
					entryIds.Add(Convert.ToInt64(reader[0]));
				}
			}
			return entryIds;
		}

		/// <summary>
		/// 取最新的MRP，K3不做处理，只做信息传递，获取MRPlogID
		/// </summary>
		/// <param name="ctx">Context</param>
		/// <returns>long id</returns>
		public long GetLastestMrpLogId(Context ctx)
		{
			long lastID = 0;
			// Finds the latest create date among logs numbered "MRP…". The outer query matches
			// only on that date, so any log created at that instant can be returned. The method
			// returns 0 when no such log exists.
			string sql = "select top 1 FID from T_PLN_MRPLOG where  FCREATEDATE= (select MAX(FCREATEDATE) from T_PLN_MRPLOG  where FNUMBER LIKE 'MRP%');";
			using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
			{
				while (reader.Read())
				{
					lastID = Convert.ToInt64(reader[0]);
				}
			}
			return lastID;
		}

		#region 清理计划运算冲突
		/// <summary>
		/// 清空云上计划运行时向导的冲突中间表数据
		/// </summary>
		/// <param name="ctx"></param>
		public void ClearMrpCalcConflict(Context ctx)
		{
			// The same cleanup as the overload below, but it does not clear BOM expansion data or
			// report progress. Exceptions propagate to the caller.
			this.ClearMrpCalcConflictCore(ctx);
		}

		/// <summary>
		/// 清空云上计划运行时向导的冲突中间表数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="option"></param>
		public IOperationResult ClearMrpCalcConflict(Context ctx, OperateOption option)
		{
			IOperationResult result = new OperationResult();
			// The option must carry "TaskId". The progress item for that id is updated directly,
			// moving to 5 at the start and 99 at the end.
			string taskId = option.GetVariableValue<string>("TaskId");

			TaskProgressItem taskProgressItem = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
			taskProgressItem.ProgressValue = 5;
			taskProgressItem.Message = ResManager.LoadKDString("正在检查MRP运算冲突", "015094000012545", SubSystemType.MFG);
			try
			{
				// BOM expansion history is cleared before the conflict tables. If it fails, the
				// conflict cleanup is skipped.
				AppServiceContext.GetService<IMRPCalDataAnalysisService>().ClearBomExpandHisData(ctx);
				this.ClearMrpCalcConflictCore(ctx, taskProgressItem);
			}
			catch (Exception exc)
			{
				// A failure is returned as an unsuccessful result and written to the log instead
				// of being thrown. The progress item still receives the result.
				OperateResult optResult = new OperateResult();
				optResult.SuccessStatus = false;
				optResult.Name = "MFG_PLN_MrpLogService_ClearMrpCalcConflict";
				optResult.Message = exc.Message;
				result.OperateResult.Add(optResult);
				LoggerWithContext.Error(ctx, "MFG_PLN_MrpLogService_ClearMrpCalcConflict", exc.Message, exc);
			}
			taskProgressItem.ProgressValue = 99;
			taskProgressItem.Result = result;
			return result;
		}

		/// <summary>
		/// 清空计划运行时向导的冲突表
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="taskProgressItem"></param>
		private void ClearMrpCalcConflictCore(Context ctx, TaskProgressItem taskProgressItem = null)
		{
			//清空更新所有运算状态为运算中的记录为异常状态
			AppServiceContext.DBService.Execute(ctx, " update T_MRP_COMPUTEBILL set FSTATUS='3' where FSTATUS ='1' ");

			// Every managed table index is read before anything is dropped. ClearSimSmrpTalbe
			// reuses this in-memory list even after its rows are deleted from
			// T_MRP_MRPTABLEMANAGE.
			List<long> indexList = new List<long>();
			string sql = @"SELECT FID FROM T_MRP_MRPTABLEMANAGE";
			using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
			{
				while (reader.Read())
				{
					indexList.Add(Convert.ToInt64(reader[0]));
				}
			}

			// 取得计划运算单
			FormMetadata billMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPCALCBILL");
			// Only these five entity keys of the compute bill form are cleaned. Other entities of
			// that form keep their indexed tables.
			List<string> hasEntryCode = new List<string>
				{
					"FMaterialEntity",
					"FDemandEntity",
					"FSupplyEntity",
					"FComputeEntity",
					"FWtiteOffEntity"
				};
			int tempIdx = 1;
			// The divisor is kept at least 1 so that an empty list cannot divide by zero. With an
			// empty list the loop does not run.
			int tempCount = indexList.Count <= 0 ? 1 : indexList.Count;
			foreach (long tableIndex in indexList)  // 删除运算冲突数据表
			{
				if (taskProgressItem != null)
				{
					taskProgressItem.Message = string.Format(ResManager.LoadKDString("正在清理MRP运算冲突{0}/{1}", "015094000012546", SubSystemType.MFG), tempIdx++, tempCount);
					taskProgressItem.ProgressValue += 90 * tempIdx / tempCount;
				}
				List<string> execSqlList = new List<string>();
				var entrys = billMeta.BusinessInfo.Entrys;
				foreach (var item in entrys)
				{
					if (!(hasEntryCode.Contains(item.Key)))
						continue;
					// Indexed copies are named by appending the index to the entity's table name.
					// For example, table T_X with index 7 gives T_X7, and a split suffix "A" gives
					// T_X7_A.
					string tableName = $@"{item.TableName}{tableIndex}";
					// 逻辑表
					execSqlList.Add($@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{tableName}') DROP TABLE {tableName};");
					// Each split table of the entity has its own indexed copy, which is dropped as
					// well.
					if (!item.SplitTables.IsEmpty())
					{
						foreach (var split in item.SplitTables)
						{
							string splitTble = $@"{tableName}_{split.Suffix}";
							// 逻辑表
							execSqlList.Add($@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{splitTble}') DROP TABLE {splitTble};");
						}
					}
				}
				// The registry row is deleted in the same batch as its tables, after the drops.
				execSqlList.Add(string.Format(@"DELETE FROM T_MRP_MRPTABLEMANAGE WHERE FID = {0}; ", tableIndex));
				// Each index runs as its own batch with a time value of 300. If a later index
				// fails, earlier indexes stay cleaned.
				AppServiceContext.DBService.ExecuteBatchWithTime(ctx, execSqlList, 300);
			}

			//删除运算冲突表数据后，
			ClearSimSmrpTalbe(ctx, indexList);

			//对预留表进行修复（如果日志没有生成，表单类型字段会没有值，导致BOS日志控件空指针），
			//之前更新的时候，对应关联的formid历史增加了mrp_reservelink
			//这里将之修复为reservelink
			this.ResetReserveFormId(ctx);

			//清理物料需求指标计算缓存表
			ClearMtrlDSConflictCore(ctx);
		}

		/// <summary>
		/// 清除云进销存的模拟SMRP的中间表
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="indexList"></param>
		private void ClearSimSmrpTalbe(Context ctx, List<long> indexList)
		{
			// With no indexes there is nothing to drop, and the metadata is not loaded.
			if (indexList.IsEmpty())
				return;
			List<string> execSqlList = new List<string>();
			FormMetadata formMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, "SIM_PLANORDER");
			FormMetadata req = AppMetadataContext.LoadWithNoVerCheck(ctx, "SIM_REQUIREMENTORDER");
			FormMetadata revMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, "SIM_RESERVELINK");
			// Table names come from all three forms. Each one is combined with every index, so
			// three tables and two indexes give six drop statements run in one batch.
			List<string> planTbls = AppServiceContext.GetMetadataTableNames(formMeta);
			List<string> reqTbls = AppServiceContext.GetMetadataTableNames(req);
			List<string> reserveTbls = AppServiceContext.GetMetadataTableNames(revMeta);
			List<string> tblsName = new List<string>();
			tblsName.AddRange(planTbls);
			tblsName.AddRange(reqTbls);
			tblsName.AddRange(reserveTbls);
			foreach (long tableIndex in indexList)  // 删除运算冲突数据表
			{
				foreach (string item in tblsName)
				{
					string tableName = $@"{item}{tableIndex}";
					// 逻辑表
					execSqlList.Add($@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{tableName}') DROP TABLE {tableName};");
				}
			}
			if (!execSqlList.IsEmpty())
			{
				AppServiceContext.DBService.ExecuteBatchWithTime(ctx, execSqlList, 300);
			}
		}

		/// <summary>
		/// SMRP和MRP反写预留单时单据类型会变，该方法用于重置单据类型给工作流用
		/// </summary>
		/// <param name="ctx"></param>
		public void ResetReserveFormId(Context ctx)
		{
			// The target form id is passed as a parameter, while the old id is written into the
			// SQL as literal text. The statement runs as a batch of one.
			List<KeyValuePair<string, List<SqlParam>>> execSqlList = new List<KeyValuePair<string, List<SqlParam>>>();
			StringBuilder strSql = new StringBuilder();
			List<SqlParam> lstParam = new List<SqlParam>();
			lstParam.Add(new SqlParam("@FFormId", KDDbType.String, "PLN_RESERVELINK"));
			strSql.AppendFormat("update t_pln_reservelink set FFormId=@FFormId where   FFormId='{0}' ", "MRP_RESERVELINK");
			execSqlList.Add(new KeyValuePair<string, List<SqlParam>>(strSql.ToString(), lstParam));
			AppServiceContext.DbUtils.ExecuteBatch(ctx, execSqlList);
		}

		/// <summary>
		/// 清理计划运算需求指标冲突，主要是物料管理需求指标
		/// </summary>
		/// <param name="ctx"></param>
		private void ClearMtrlDSConflictCore(Context ctx)
		{
			// Only indexes registered for the three demand-statistics forms are collected. The
			// same form ids filter both the select and the final delete.
			List<long> indexList = new List<long>();
			string sql = string.Format(@"SELECT FINDEX FROM T_PLN_PLNTABLEMANAGE WHERE FBIZFORMID IN('{0}','{1}','{2}')",
				"PLN_MtrlDSSummaryData", "PLN_MtrlDSDetailData", "PLN_MtrlDSAuxPropData");
			using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
			{
				while (reader.Read())
				{
					indexList.Add(Convert.ToInt64(reader[0]));
				}
			}
			FormMetadata sumMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MtrlDSSummaryData");
			FormMetadata detailMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MtrlDSDetailData");
			FormMetadata auxPropMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MtrlDSAuxPropData");

			foreach (long tableIndex in indexList)  // 删除运算冲突数据表
			{
				List<string> execSqlList = new List<string>();
				// The entity list is rebuilt for each index, combining the entities of all three
				// forms. Every entity table with that index suffix is dropped.
				var entryList = new List<Entity>(sumMeta.BusinessInfo.Entrys);
				entryList.AddRange(detailMeta.BusinessInfo.Entrys);
				entryList.AddRange(auxPropMeta.BusinessInfo.Entrys);
				foreach (var item in entryList)
				{
					string tableName = $@"{item.TableName}{tableIndex}";
					// 逻辑表
					execSqlList.Add($@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{tableName}') DROP TABLE {tableName};");
				}
				// Registry rows for this index are removed only for the three forms. Rows of other
				// forms that share the index number stay.
				execSqlList.Add(string.Format(@"DELETE FROM T_PLN_PLNTABLEMANAGE WHERE FINDEX = {3} AND FBIZFORMID IN('{0}','{1}','{2}'); ",
					"PLN_MtrlDSSummaryData", "PLN_MtrlDSDetailData", "PLN_MtrlDSAuxPropData", tableIndex));
				AppServiceContext.DBService.ExecuteBatchWithTime(ctx, execSqlList, 300);
			}
		}
		#endregion

		#region 清理计划运行生成的残存数据

		/// <summary>
		/// 清理计划运行生成的残存数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		public IOperationResult ClearOutCtrlData(Context ctx, OperateOption option)
		{
			// Deletes rows left by earlier runs. Each step adds a result entry, and the first
			// failure stops the remaining steps but still returns the results gathered so far.
			IOperationResult result = new OperationResult();

			// 清理参数
			long delCount = 0;
			// "EveryTimeDelCount" limits how many rows one table pass takes. At 0 or below, every
			// orphaned compute id of a table is taken.
			option.TryGetVariableValue("EveryTimeDelCount", out delCount);

			string ignoreBomExpandResult = string.Empty;
			option.TryGetVariableValue("NoClearBomExpandResult", out ignoreBomExpandResult);
			// BOM expansion cleanup runs unless "NoClearBomExpandResult" equals "True" (compared
			// without regard to case). A missing or blank value counts as "False".
			if (ignoreBomExpandResult.IsNullOrEmptyOrWhiteSpace())
			{
				ignoreBomExpandResult = "False";
			}
			#region 初始化参数
			string taskId = string.Empty;
			option.TryGetVariableValue("TaskId", out taskId);
			// A progress item always exists. When the task id is blank or unknown, a local item
			// takes the updates and nobody reads it.
			TaskProgressItem taskProgressItem = null;//无论何种情况下，确保不为null
			if (!taskId.IsNullOrEmptyOrWhiteSpace())
			{
				taskProgressItem = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
			}
			if (taskProgressItem.IsNullOrEmpty())
			{
				taskProgressItem = new TaskProgressItem();
			}
			taskProgressItem.ProgressValue = 5;
			#endregion

			#region 保存所有计划运算日志上的运算标识
			// The ids to keep are those found on any log plus the ids of compute bills with status
			// '0' or '1'. Data tagged with any other id counts as left over.
			string sqlComputed = string.Format(@" SELECT DISTINCT FCOMPUTEID FROM T_PLN_MRPLOG UNION ALL SELECT FID AS FCOMPUTEID FROM T_MRP_COMPUTEBILL WHERE FSTATUS IN('0','1') ");
			HashSet<string> hsComputed = new HashSet<string>();
			using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlComputed))
			{
				while (reader.Read())
				{
					hsComputed.Add(Convert.ToString(reader["FCOMPUTEID"]));
				}
			}
			#endregion

			// Each entry gives the table, its compute-id column, and optional split tables with
			// the column that ties them to the main table.
			List<Tuple<string, string, List<Tuple<string, string>>>> delTbl = new List<Tuple<string, string, List<Tuple<string, string>>>>();
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_PLN_BOMINTEGRITYCHECK", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_PLN_MTRLDSDETAILDATA", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_PLN_MTRLDSSUMMARYDATA", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_PLN_MTRLDSAUXPROPDATA", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_COMPUTEDATA", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_EXCEPTIONDATA", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_NETADJUSTDATA", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_PLN_EXPMSGADJUSTRECORD", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_PLN_MRPDELPLORECORD", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_PLN_MRPDELRORECORD", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_RESERVELINK", "FGENERATEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_RESERVELINKENTRY", "FGENERATEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_SIM_RESERVELINK", "FGENERATEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_SIM_RESERVELINKENTRY", "FGENERATEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_SUPPLYDATA", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_WRITEOFFRELATION", "FCOMPUTEID", null));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_PLN_MTRLSUBSUGRPT", "FCOMPUTEID", null));

			// The split tables of the demand and material data share FENTRYID with their main
			// table. DeleteDataByComputeId removes them before the main rows.
			List<Tuple<string, string>> splitTbl = new List<Tuple<string, string>>();
			splitTbl.Add(new Tuple<string, string>("T_MRP_DEMANDDATA_F", "FENTRYID"));
			splitTbl.Add(new Tuple<string, string>("T_MRP_DEMANDDATA_W", "FENTRYID"));
			splitTbl.Add(new Tuple<string, string>("T_MRP_DEMANDDATA_SRC", "FENTRYID"));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_DEMANDDATA", "FCOMPUTEID", splitTbl));
			splitTbl = new List<Tuple<string, string>>();
			splitTbl.Add(new Tuple<string, string>("T_MRP_MATERIALDATA_C", "FENTRYID"));
			delTbl.Add(new Tuple<string, string, List<Tuple<string, string>>>("T_MRP_MATERIALDATA", "FCOMPUTEID", splitTbl));

			// Each entry gives the child table and key, the parent table and key, and an extra
			// condition. Child rows whose key has no match in the parent are deleted.
			List<Tuple<string, string, string, string, string>> delConfigTbl = new List<Tuple<string, string, string, string, string>>();
			// Compute bills are deleted only when no log refers to them and their status is '2' or
			// '3'. Option headers are deleted only when their compute id is set and has no log.
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_MRP_COMPUTEBILL", "FID", "T_PLN_MRPLOG", "FCOMPUTEID", "AND T_MRP_COMPUTEBILL.FSTATUS IN('2','3')"));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPOPTION", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", "AND T_PLN_MRPOPTION.FCOMPUTEID IS NOT NULL"));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPPLANAREAOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPDSOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPDSOPTIONENTRY", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPDEMANDOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPSUPPLYOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPCALCOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPMERGEOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPRELEASEOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPSTOCKOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
			delConfigTbl.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPOTHEROPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));

			//批量删除模板
			string sqlDelBatch = @" DELETE FROM {0} WHERE NOT EXISTS(SELECT 1 FROM {2} TT WHERE TT.{3}={0}.{1}) {4} ";
			// The template's placeholders are the child table, child key, parent table, parent key
			// and extra condition. For the first entry this gives "DELETE FROM T_MRP_COMPUTEBILL
			// WHERE NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG TT WHERE
			// TT.FCOMPUTEID=T_MRP_COMPUTEBILL.FID) AND …".
			int affectRow = 0;
			try
			{
				taskProgressItem.ProgressValue = 5;
				// BOM expansion data is cleared first and reported as its own result.
				if (!StringUtils.EqualsIgnoreCase(ignoreBomExpandResult, "True"))
				{
					taskProgressItem.Message = ResManager.LoadKDString("正在清理BOM展开残存数据。。。", "015094000027956", SubSystemType.MFG);
					AppServiceContext.GetService<IMRPCalDataAnalysisService>().ClearBomExpandHisData(ctx);
					OperateResult optResult = new OperateResult();
					optResult.SuccessStatus = true;
					optResult.Name = ResManager.LoadKDString("BOM展开残存数据", "015094000027957", SubSystemType.MFG);
					optResult.Message = ResManager.LoadKDString("成功清理BOM展开残存数据。", "015094000027958", SubSystemType.MFG);
					result.OperateResult.Add(optResult);
				}

				//批量删除第一种模板
				int stepSize = 20 / delConfigTbl.Count;
				// The order matters: T_PLN_MRPOPTION is cleaned before the option detail tables,
				// so details orphaned by that delete are removed in the same run. Twelve entries
				// give a step of 20/12 = 1, so progress moves from 5 to 17.
				foreach (var item in delConfigTbl)
				{
					taskProgressItem.ProgressValue += stepSize;
					taskProgressItem.Message = string.Format(ResManager.LoadKDString("正在清理表{0}残存数据。。。", "015094000027954", SubSystemType.MFG), item.Item1);
					// The result reuses the sqlComputed variable, which held the keep-list query
					// that has already run.
					sqlComputed = string.Format(sqlDelBatch, item.Item1, item.Item2, item.Item3, item.Item4, item.Item5);
					affectRow = DBUtils.Execute(ctx, sqlComputed);
					OperateResult optResult = new OperateResult();
					optResult.SuccessStatus = true;
					optResult.Name = item.Item1;
					optResult.Message = string.Format(ResManager.LoadKDString("成功清理表{0}残存数据{1}条。", "015094000027955", SubSystemType.MFG), item.Item1, affectRow);
					result.OperateResult.Add(optResult);
				}

				// Nineteen tables give a step of 60/19 = 3, so this phase adds 57 and progress
				// reaches 74 before being set to 99.
				stepSize = 60 / delTbl.Count;
				foreach (var item in delTbl)
				{
					taskProgressItem.ProgressValue += stepSize;
					taskProgressItem.Message = string.Format(ResManager.LoadKDString("正在清理表{0}残存数据。。。", "015094000027954", SubSystemType.MFG), item.Item1);
					// The keep set was read before the compute bills were deleted above. Its
					// status '0'/'1' bills are not affected by that delete, so the set still
					// holds.
					affectRow = DeleteDataByComputeId(ctx, hsComputed, item.Item1, item.Item2, item.Item3, delCount);
					OperateResult optResult = new OperateResult();
					optResult.SuccessStatus = true;
					optResult.Name = item.Item1;
					optResult.Message = string.Format(ResManager.LoadKDString("成功清理表{0}残存数据{1}条。", "015094000027955", SubSystemType.MFG), item.Item1, affectRow);
					result.OperateResult.Add(optResult);
				}
			}
			catch (Exception exc)
			{
				// A failure in any table stops the remaining tables. Deletions already done stay,
				// since each one is a separate execute.
				OperateResult optResult = new OperateResult();
				optResult.SuccessStatus = false;
				optResult.Name = "MFG_PLN_MrpLogService_ClearOutCtrlData";
				optResult.Message = exc.Message;
				result.OperateResult.Add(optResult);
				LoggerWithContext.Error(ctx, "MFG_PLN_MrpLogService_ClearOutCtrlData", exc.Message, exc);
			}
			// The final value and result are always set, even after a failure.
			taskProgressItem.ProgressValue = 99;
			taskProgressItem.Result = result;
			return result;
		}

		/// <summary>
		/// 批量删除生成残存数据
		/// </summary>
		/// <param name="ctx">Context</param>
		/// <param name="logComputeIds">运行于日志标识集合</param>
		/// <param name="tableName">表名</param>
		/// <param name="fieldName">字段名</param>
		/// <param name="splitTbls">分表及关联字段</param>
		/// <param name="delCount">每次删除记录数</param>
		/// <returns></returns>
		private int DeleteDataByComputeId(Context ctx, HashSet<string> logComputeIds, string tableName, string fieldName, List<Tuple<string, string>> splitTbls, long delCount)
		{
			// Groups the table by compute id and picks ids that are neither blank nor in the keep
			// set, adding up their row counts. The method returns the total rows deleted from the
			// split and main tables.
			int affectRow = 0;
			string sql = string.Format(@" SELECT {0}, COUNT(*) FC FROM {1} GROUP BY {0} ", fieldName, tableName);
			List<string> cids = new List<string>();
			long sumCnt = 0;
			using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
			{
				while (reader.Read())
				{
					string computeId = Convert.ToString(reader[0]);
					if (computeId.IsNullOrEmptyOrWhiteSpace())
						continue;
					// Groups with kept ids are skipped and do not count toward the limit.
					if (!logComputeIds.Contains(computeId))
					{
						cids.Add(computeId);
						long temp = Convert.ToInt64(reader[1]);
						sumCnt += temp;
						// The limit is checked after adding a whole group, so it can be passed.
						// For example, a limit of 1000 with groups of 600 and 500 takes both ids
						// and 1100 rows.
						if (delCount > 0 && sumCnt >= delCount)
						{
							break;
						}
					}
				}
			}
			// When nothing is left over, no delete runs and the result is 0.
			if (cids.IsEmpty())
				return affectRow;
			// The ids are passed as a single table-valued parameter. inStr is the subquery over it
			// that the deletes read as TT and use through its FID column.
			string inStr = StringUtils.GetSqlWithCardinality(cids.Count, "@ComputeId", 2, false);
			SqlParam param = new SqlParam("@ComputeId", KDDbType.udt_varchartable, cids.ToArray());

			//如果是自增ID，不用分表，直接删除旧数据，只有字符串类型的ID才可能是分表，这个时候先删除分表数据！
			string delSql = string.Empty;
			// Split rows are deleted first, because they are found through a join with the main
			// table rows. Deleting the main rows first would leave nothing to match them against.
			if (!splitTbls.IsEmpty())
			{
				foreach (var item in splitTbls)
				{
					delSql = string.Format("DELETE FROM {0} WHERE EXISTS (SELECT 1 FROM {1} INNER JOIN ({2}) TT ON TT.FID={1}.{3} WHERE {1}.{4}={0}.{4})",
						item.Item1, tableName, inStr, fieldName, item.Item2);
					affectRow += DBUtils.Execute(ctx, delSql, param);
				}
			}
			// The main table rows whose compute id is in the parameter list are deleted last,
			// using the same parameter.
			delSql = string.Format(" DELETE FROM {0} WHERE EXISTS ({1} WHERE FID={0}.{2})", tableName, inStr, fieldName);
			affectRow += DBUtils.Execute(ctx, delSql, param);
			return affectRow;
		}
		#endregion

		#region 写入日志行
		/// <summary>
		/// 形成含行号的日志信息
		/// </summary>
		/// <param name="message">日志信息</param>
		/// <param name="logDateTime">日志时间</param>
		/// <param name="logClass">日志分类</param>
		/// <param name="logDetailClass">日志详情分类</param>
		/// <param name="isSuperLink">前端是否启用超链接的形式查看/下载全部内容</param>
		public void WriteLog(
			string message,
			DateTime logDateTime,
			Enu_MrpLogClass logClass = Enu_MrpLogClass.KdSystemInfo,
			Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog,
			bool isSuperLink = false)
		{
			// 检查参数
			if (this.LogFormMetadata == null || this.LogObject == null)
				return;
			// Expects a non-null message, since its length is read directly. Text over 2000
			// characters is cut by CutLogMsg.
			if (message.Length > 2000)
			{
				message = this.CutLogMsg(message);
			}
			// 形成日志单分录对象
			EntryEntity logEntryEnttity = this.LogFormMetadata.BusinessInfo.GetEntryEntity("FLogEntity");
			DynamicObjectCollection logRowDatas = logEntryEnttity.DynamicProperty.GetValue<DynamicObjectCollection>(this.LogObject);

			// 形成日志信息序号分类字符串
			int groupIndex = 0;
			// The first class written gets number 1 and the next new class gets 2. Numbers follow
			// the order of first use, not the enum order, and repeat writes keep the number
			// already given.
			if (!LogGroupIndex.TryGetValue(logClass, out groupIndex))
			{
				groupIndex = LogGroupIndex.Count + 1;
				LogGroupIndex.AddOrUpdate(logClass, groupIndex, (k, v) => v);
			}
			string str = string.Empty;
			// Classes without a label from InitLogGroupString get the localized "unclassified"
			// text.
			if (!LogGroupString.TryGetValue(logClass, out str))
			{
				str = ResManager.LoadKDString("未分类日志信息", "0151515153522000027057", SubSystemType.MFG);
			}
			// For example, if the exception class is the second class used, its rows get the group
			// label "2、" followed by its label.
			string grpName = string.Format("{0}、{1}", groupIndex, str);

			// 形成日志记录行数据
			DynamicObject logRowData = logEntryEnttity.DynamicObjectType.CreateInstance() as DynamicObject;
			// The new row is added to the entry collection before its fields are set. The values
			// are written through the view onto the same object.
			if (logRowData == null) { throw new ArgumentNullException("logRowData"); }
			logRowDatas.Add(logRowData);

			MrpLogView.LogEntry log = new MrpLogView.LogEntry(logRowData);
			// Seq is the collection count after the add, so it starts at 1. A reused log continues
			// from its existing rows.
			log.Seq = logRowDatas.Count();
			log.DateTime = logDateTime;
			log.LogContent = message;
			log.LogClass = Convert.ToString((int)logClass);
			// The detail class is stored as the char equal to its enum value. UpdateLog rebuilds
			// its key in the same way to find the row.
			log.LogDetailClass = Convert.ToString((char)logDetailClass);
			log.IsSuperLink = isSuperLink;
			log.FDetail = isSuperLink ? ResManager.LoadKDString("查看详细信息", "015094000003106", SubSystemType.MFG) : "";
			log.LogGroup = grpName;
		}

		#endregion
	}
}
