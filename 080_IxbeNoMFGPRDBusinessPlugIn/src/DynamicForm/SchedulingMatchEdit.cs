/*
 * Runs a production material-match calculation over schedule entries from a dynamic form, and when
 * asked writes debug CSV files of the run. ButtonClick reads the dates, the main organization and
 * up to two match templates from the model and hands them to CallMatchImmidiatly. That method
 * builds a MatchAnalyseResource for each template and runs CallMatch on it. CallMatch draws an
 * in-memory match-analysis bill from production orders, runs the match service and spreads the
 * matched quantity over schedule units. The first run's entries then receive the second run's
 * MatchQty1 as MatchQty2 and are saved. State passes between steps through the
 * MatchAnalyseResource objects and their Result, not through plug-in fields.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using static IxbeNo.Core.MFG.EnumConst.Enums;


namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{

	/// <summary>
	/// Form plug-in with no fields of its own; every value it uses is read from the model or passed
	/// between methods as arguments.
	/// </summary>
	public class SchedulingMatchEdit : AbstractDynamicFormPlugIn
	{
		public override void PreOpenForm(PreOpenFormEventArgs e)
		{
			base.PreOpenForm(e);
			// Both license checks run before the form opens; the first one gets the context and
			// the fixed value 300.
			MFGLicenseVerifier.CheckDailyProduction(e.Context, 300);
			MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
		}

		public override void OnInitialize(InitializeEventArgs e)
		{
			// The rule fires after defaults are set and whenever FTaskType changes. It relabels
			// the confirm button to the create-schedule caption for "1" and to the calculate-now
			// caption for "0"; any other value leaves the text as it is.
			View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterSetDefValue , (dynobj, obj) =>
			{
				string taskType = dynobj.GetDynamicValue<string>("TaskType", null);
				if (taskType == "1")
				{
					View.GetControl<Button>("FComfirm").Text = ResManager.LoadKDString("创建调度", "0151515153530000016503", SubSystemType.MFG, new object[0]);
				}
				else if (taskType == "0")
				{
					View.GetControl<Button>("FComfirm").Text = ResManager.LoadKDString("立即计算", "0151515153530000016504", SubSystemType.MFG, new object[0]);
				}
			}, "FTaskType");
		}

		public override void BeforeBindData(EventArgs e)
		{
			// Widens the default window before binding: FBeginDate moves two days earlier and
			// FEndDate1 one day later, so a default of the 10th to the 10th is shown as the 8th to
			// the 11th.
			DateTime beginDate = Model.GetValue("FBeginDate").ConvertTo<DateTime>(default(DateTime));
			beginDate = beginDate.AddDays(-2);
			Model.SetValue("FBeginDate", beginDate);
			DateTime endDate = Model.GetValue("FEndDate1").ConvertTo<DateTime>(default(DateTime));
			endDate = endDate.AddDays(1);
			Model.SetValue("FEndDate1", endDate);
		}

		public override void ButtonClick(ButtonClickEventArgs e)
		{
			// Upper-casing the key makes the comparison case-insensitive; every button other than
			// FCOMFIRM returns at once.
			string key = e.Key.ToUpper();
			if (key != null)
			{
				if (!(key == "FCOMFIRM"))
				{
					return;
				}
				if (MFGBillUtil.IsViewOnlyUser(this.View, e))
				{
					return;
				}
				// FBeginDate1, cut to its date part, becomes the current match date; FBeginDate is
				// passed on separately as the start of the schedule update. Template ids read as 0
				// when no template is chosen.
				DateTime date = Model.GetValue("FBeginDate1").ConvertTo<DateTime>(default(DateTime)).Date;
				long templateId = Model.DataObject.GetDynamicValue<long>("MATempForPRD1_Id", 0L);
				long templateId2 = Model.DataObject.GetDynamicValue<long>("MATempForPRD2_Id", 0L);
				DateTime endDate = Model.GetValue("FEndDate1").ConvertTo<DateTime>(default(DateTime));
				DateTime beginDate = Model.GetValue("FBeginDate").ConvertTo<DateTime>(default(DateTime));
				long orgId = (Model.GetValue("FMainOrgId") as DynamicObject).GetDynamicValue<long>("Id", 0L);
				// Task type "0" calculates now; every other value goes to BuildScheduleTask.
				if (Model.GetValue("FTaskType").ToString() == "0")
				{
					CallMatchImmidiatly(base.Context, beginDate, date, endDate, orgId, templateId, templateId2);
				}
				else
				{
					BuildScheduleTask();
				}
			}
		}
		private void BuildScheduleTask()
		{
			// The scheduled-task path raises a business exception carrying a localized message, so
			// the click ends with that message and nothing is calculated.
			throw new KDBusinessException("PRD", ResManager.LoadKDString("正在施工中", "0151515153530000016505", SubSystemType.MFG, new object[0]));
		}
		private void CallMatchImmidiatly(Context ctx, DateTime beginDate, DateTime currentDate, DateTime endDate, long orgId, long templateId, long templateId2)
		{
			// The task id from this item is registered for progress, copied onto the resource and
			// deregistered after saving. Deregistration only happens inside the non-empty-units
			// branch.
			TaskProxyItem tpi = new TaskProxyItem();
			//注册任务
			TaskProxyServiceHelper.RegisterTaskProgress(ctx, tpi.TaskId);

			//1.获取需要参与匹配的对象信息 销售订单 生产订单 委外订单
			MatchAnalyseResource smr = new MatchAnalyseResource();
			// The match begins on the current date, while the update option also gets FBeginDate
			// as its start; UpdateGroup is passed as "2".
			smr.MatchAnalyseBeginDate = currentDate;
			smr.endDate = endDate;
			smr.UpdateScheduleOption = new IxbeNo.Core.MFG.PRD.MOScheduling.UpdateScheduleOption();
			smr.UpdateScheduleOption.CurrentDate = currentDate;
			smr.UpdateScheduleOption.FStarDate = beginDate;
			smr.UpdateScheduleOption.OrgId = orgId;
			smr.UpdateScheduleOption.UpdateGroup = "2";
			smr.TaskId = tpi.TaskId;
			smr.OrgId = orgId;
			// The service fills smr.Units. When it leaves them empty, the method skips straight to
			// the completion message and nothing is saved.
			PrepareMtrlServiceHelper.InitSchedulingMatchResource(ctx, smr);
			if (!ListUtils.IsEmpty(smr.Units))
			{
				smr.MaTemplateId = templateId;
				// Template metadata is loaded once and reused to load both templates.
				FormMetadata formMetadata = (MetaDataServiceHelper.Load(base.Context, "PRD_MaTemplate", true) as FormMetadata);
				smr.MaTemplate = BusinessDataServiceHelper.LoadSingle(base.Context, templateId, formMetadata.BusinessInfo.GetDynamicObjectType(), null);


				MatchAnalyseResource smr2 = null;

				if (templateId2 > 0)
				{
					// The second run works on a clone with its own template, so each run keeps its
					// own Result. Its entries are later linked back to the first run by Id, not by
					// reference.
					smr2 = smr.Clone() as MatchAnalyseResource;
					smr2.MaTemplateId = templateId2;
					smr2.MaTemplate = BusinessDataServiceHelper.LoadSingle(base.Context, templateId2, formMetadata.BusinessInfo.GetDynamicObjectType(), null);
				}
				//2.具体执行匹配计算的逻辑
				CallMatch(ctx, smr);
				//3.打印错误日志
				if (!smr.Result.IsSuccess || !smr.Result.IsSuccess)
				{
					// A failed first run shows its messages and returns. Nothing is saved, the
					// task is not deregistered and no completion message appears.
					this.View.ShowOperateResult( smr.Result.OperateResult, "BOS_BatchTips");
					return;
				}
				if (smr2 != null)
				{
					CallMatch(ctx, smr2);
					// A failed second run only shows its messages; its MatchQty1 values are still
					// copied and the save still proceeds.
					if (!smr2.Result.IsSuccess)
					{
						this.View.ShowOperateResult( smr2.Result.OperateResult, "BOS_BatchTips");
					}
					if (Model.GetValue("FIsOutPutDebugData").ConvertTo<bool>(false))
					{
						// Debug files for scheme 2 are written before those of scheme 1, and each
						// opens its own download form.
						ExportLogs(smr2, ResManager.LoadKDString("方案2", "0151515153530000016506", SubSystemType.MFG, new object[0]));
					}
				}
				if (Model.GetValue("FIsOutPutDebugData").ConvertTo<bool>(false))
				{
					ExportLogs(smr, ResManager.LoadKDString("方案1", "0151515153530000016507", SubSystemType.MFG, new object[0]));
				}
				//当前排程结果只需要最近的一天 数据量太大, 性能太差
				List<DynamicObject> scheduleEntry = smr.Units.Where(x => x.ScheduleDate >= currentDate).Select(x => x.ScheduleEntry).ToList();
				if (smr2 != null)
				{
					// Maps the second run's schedule entries by Id; ToDictionary throws if two
					// entries share an Id.
					Dictionary<long, DynamicObject> forSoft = smr2.ScheduleEntrys.ToDictionary(x => x.GetDynamicValue<long>("Id", 0));
					scheduleEntry.ForEach(se =>
					{
						DynamicObject matched;
						if(forSoft.TryGetValue(se.GetDynamicValue<long>("Id", 0), out matched))
						{
							// The second template's MatchQty1 becomes MatchQty2 on the first run's
							// entry. Entries with no counterpart keep their current MatchQty2.
							se.SetDynamicObjectItemValue("MatchQty2", matched.GetDynamicValue<decimal>("MatchQty1", 0));
						}
					});
				}
				// Only entries with ScheduleDate on or after the current date are saved. Match
				// quantities stored for the current date are cleared first, so the save replaces
				// them.
				if (!ListUtils.IsEmpty(scheduleEntry))
				{
					//1.在保存之前清除当前日期的
					PrepareMtrlServiceHelper.CleanMatchQtyForCurrentDate(base.Context, smr);
					BusinessDataServiceHelper.Save(base.Context, scheduleEntry.ToArray<DynamicObject>());
				}

				//取消任务
				TaskProxyServiceHelper.DeregisterTaskProgress(base.Context, tpi.TaskId);
			}
			//提示结束
			this.View.ShowMessage(ResManager.LoadKDString("计算完成", "0151515153530000016508", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
        }



		private void CallSchedulingMatch(Context ctx, MatchAnalyseResource smr)
		{
			// Matches each unit against supply loaded into smr. A failed supply load returns
			// without changing any unit.
			IOperationResult operationResult = PrepareMtrlServiceHelper.LoadScheduleMatchSupplyDatas(ctx,smr);
			if (!operationResult.IsSuccess)
			{
				return;
			}
			// Units whose plan start is on or before the day before the match date are matched
			// against their whole demand.
			DateTime yesterday = smr.MatchAnalyseBeginDate.AddDays(-1);
			smr.Units.ForEach(unit =>
			{
				if (ListUtils.IsEmpty(unit.PPBomItemUnits))
				{
					return;
				}
				//映射物料满足情况
				smr.MappingSupplys(unit);


				// For an earlier-starting unit with demand, the full DemandQty is taken out of
				// supply. The MatchQty computed by CalMatchQty is then restored, so the
				// subtraction cannot change the reported value. A unit that starts earlier but has
				// zero demand and a schedule date on or before yesterday gets no new match.
				if (unit.ScheduleEntry.GetDynamicValue<DateTime>("PlanStartDateD", default(DateTime)).Date <= yesterday && unit.DemandQty > 0)
				{
					unit.CalMatchQty(unit.DemandQty);
					decimal tmpDemandByStock = unit.MatchQty;
					unit.SubtractByMatchQty(unit.DemandQty);
					unit.MatchQty = tmpDemandByStock;
				}
				else if (unit.ScheduleDate.Date > yesterday)
				{
					unit.CalMatchQty(unit.DemandQty);
					unit.SubtractByMatchQty();
				}
				var detailUnit = unit.ScheduleEntry.GetDynamicValue<DynamicObject>("DetailUnitID", null);

				int Precision = detailUnit.GetDynamicValue<int>("Precision",0);

				// Rounds to the precision of the detail unit, with midpoints away from zero: 2.345
				// at precision 2 gives 2.35. The result is written to MatchQty1.
				unit.MatchQty = MathUtil.Round(unit.MatchQty, Precision, Kingdee.BOS.RoundMode.MidpointAwayFromZero);
				unit.ScheduleEntry.SetDynamicObjectItemValue("MatchQty1", unit.MatchQty);
			});

		}

		private void CallMatch(Context ctx,MatchAnalyseResource smr)
		{
			// The result is attached to smr before any early return, so callers can always read
			// smr.Result. When there are no units it is marked failed with an explanatory message.
			IOperationResult matchAnalyseResult = new OperationResult();
			matchAnalyseResult.IsSuccess = true;
			smr.Result = matchAnalyseResult;
			if (ListUtils.IsEmpty(smr.Units))
			{
				matchAnalyseResult.IsSuccess = false;
				matchAnalyseResult.OperateResult.Add(new OperateResult
				{
					Message = ResManager.LoadKDString("没有任何的订单参与分析", "0151515153530000025240", SubSystemType.MFG, new object[0]),
					MessageType = MessageType.Normal,
					SuccessStatus = false
				});
				return;
			}
			FormMetadata metadata = (MetaDataServiceHelper.Load(ctx, "PRD_MatchAnalyseBill", true) as FormMetadata);
			// The bill exists only in memory: it takes every value from the template, and its
			// MASTKScope rows come from the template's LKScopeEntity.
			DynamicObject MatchAnalyseBill = new DynamicObject(metadata.BusinessInfo.GetDynamicObjectType());

			//复制模板中的信息到结果中
			MatchAnalyseBill.CopyAllPropertyValues(smr.MaTemplate);

			DynamicObjectCollection MASTKScope = MatchAnalyseBill["MASTKScope"] as DynamicObjectCollection;
			MASTKScope.FromDataSource(smr.MaTemplate["LKScopeEntity"] as DynamicObjectCollection, true);
			ListSelectedRowCollection rows = new ListSelectedRowCollection();
			// Units are grouped per MO entry and ordered by that entry's PlanStartDate, so the
			// draw rows follow plan start order.
			var groups = smr.Units.GroupBy(x => x.MoEntryId).OrderBy(x => x.FirstOrDefault().MoEntry.GetDynamicValue<DateTime>("PlanStartDate", default(DateTime))).ToList();

			// Maps each MoEntryId to its unit group; the keys are unique because the groups
			// already are.
			var moEntryDic = groups.GroupBy(x => x.FirstOrDefault().MoEntryId).ToDictionary(x=>x.Key,v=> v.FirstOrDefault());

			foreach (var group in groups)
			{
				var unit = group.FirstOrDefault();
				// The parent of the schedule entry supplies the PRD_MO header id and the MO entry
				// supplies the entry id; each row points at FTreeEntity.
				string masterID = (unit.ScheduleEntry.Parent as DynamicObject).GetDynamicValue<string>("Id", null);
				string entryId = unit.MoEntry.GetDynamicValue<string>("Id", null);
				ListSelectedRow lsr = new ListSelectedRow(masterID, entryId, 0, "PRD_MO");
				lsr.EntryEntityKey = "FTreeEntity";
				rows.Add(lsr);
			}
			// The first conversion rule from PRD_MO to PRD_MatchAnalyseBill is used; when there is
			// none, a business exception stops the run.
			var convertRules = ConvertServiceHelper.GetConvertRules(ctx, "PRD_MO", "PRD_MatchAnalyseBill");
			if (ListUtils.IsEmpty(convertRules))
			{
				throw new KDBusinessException("1019", ResManager.LoadKDString("找不到生产订单至生产齐套分析单的转换规则", "0151515153530000025241", SubSystemType.MFG, new object[0]));
			}
			var rule = convertRules.FirstOrDefault();
			DrawArgs drawArgs = new DrawArgs(rule, MatchAnalyseBill, rows.ToArray());
			// Draw fills the bill's Entity rows from the selected MO rows.
			ConvertServiceHelper.Draw(ctx, drawArgs);

			DynamicObjectCollection obects = MatchAnalyseBill["Entity"] as DynamicObjectCollection;

			Dictionary<long, decimal> demandQtySetting = new Dictionary<long, decimal>();
			foreach (DynamicObject dyn in obects)
			{
				//初始化为0
				dyn["StockReadyQty"] = 0;
				dyn["BaseStockReadyQty"] = 0;

				if (moEntryDic.TryGetValue(dyn.GetDynamicValue<long>("MoEntryId", 0), out var entryUnits))
				{
					var firstUnit = entryUnits.FirstOrDefault();
					var scheduleUnits = entryUnits.Where(x => x.ScheduleDate >= smr.MatchAnalyseBeginDate).ToList();
					// Per MO entry, the demand setting is FinishQty plus the ScheduledQty of units
					// on or after the match date. With FinishQty 10 and such units of 5 and 3, the
					// setting is 18. Add throws if two drawn rows share a MoEntryId.
					decimal finishQty = firstUnit.MoEntry.GetDynamicValue<decimal>("FinishQty") + scheduleUnits.Sum(x => x.ScheduledQty);
					decimal baseFinishQty = firstUnit.MoEntry.GetDynamicValue<decimal>("BaseFinishQty") + scheduleUnits.Sum(x => x.ScheduleEntry.GetDynamicValue<decimal>("BaseScheduledQty"));

					demandQtySetting.Add(firstUnit.MoEntryId, finishQty);
				}	
			}

            //这里进行物料的匹配
            smr.Result.SuccessDataEnity = new List<DynamicObject> { MatchAnalyseBill };
			// A fresh sequential GUID identifies this match call; it is separate from the progress
			// task id.
			string taskID = SequentialGuid.NewGuid().ToString();
			var para = OperateOption.Create();
			para.SetVariableValue("TaskId", taskID);
			para.SetVariableValue("demandQtySetting", demandQtySetting);

			// Header values the match service sees: a fixed bill type id, the match date, status
			// "A" and the form id.
			MatchAnalyseBill["BillType_Id"] = "5aa0efc8ce62ae";//数据库中保存的类型ID
			MatchAnalyseBill["Date"] = smr.MatchAnalyseBeginDate;
			MatchAnalyseBill["DocumentStatus"] = "A";
			MatchAnalyseBill["FFormId"] = "PRD_MatchAnalyseBill";


			// Primary keys are assigned in memory before the match service runs, so its results
			// can refer to the bill and its entries.
			DBServiceHelper.AutoSetPrimaryKey(base.Context, new DynamicObject[]
			{
				MatchAnalyseBill
			}, metadata.BusinessInfo.GetDynamicObjectType()
			);
			// The service fills matchAnalyseResult. Its CustomComplexParams must contain
			// "matchResult", and ExportLogs also reads "SupplyData".
			PrepareMtrlServiceHelper.MatchAnaylseForSchedule(ctx, MatchAnalyseBill, matchAnalyseResult, para);
            {
				List<DynamicObject> matchResult = (matchAnalyseResult.CustomMessageFormParameter.CustomComplexParams["matchResult"] as List<DynamicObject>);
				foreach (DynamicObject dyn in obects)
				{
					// Each entry's ResultQty minus FinishQty, floored at zero, is spread over its
					// units in date order. Units before the match date keep their MatchQty; later
					// units get the smaller of their ScheduledQty and what is left. ResultQty 20
					// with FinishQty 8 leaves 12, so three units of 5 get 5, 5 and 2.
					decimal entryKeeyQty = dyn.GetDynamicValue("ResultQty", 0m);

					if (moEntryDic.TryGetValue(dyn.GetDynamicValue<long>("MoEntryId", 0), out var entryUnits))
					{
						entryKeeyQty -= entryUnits.FirstOrDefault().MoEntry.GetDynamicValue<decimal>("FinishQty");

						//分到每个领料的单据分录上
						//如果对某个分录的物料满足消耗情况的实际量进行分摊
						entryKeeyQty = Math.Max(0, entryKeeyQty);


						foreach (var unit in entryUnits.OrderBy(x => x.ScheduleDate))
						{
							decimal entryMatchedQty = 0;
							bool justPrepared = unit.ScheduleDate < smr.MatchAnalyseBeginDate;
							if (!justPrepared)
							{
								entryMatchedQty = unit.ScheduledQty;
								if (entryMatchedQty > entryKeeyQty)
								{
									entryMatchedQty = entryKeeyQty;
								}
								unit.MatchQty = entryMatchedQty;
								entryKeeyQty -= entryMatchedQty;
							}
						}
					}
				}
				//在这里需要和普通的单据一样,回填物料毛需求 数量计算
				if (smr.MaTemplate.GetDynamicValue<string>("SubStituted") == "1")
				{
					matchResult.ForEach(x =>
					{
						x.SetDynamicObjectItemValue("BaseStockReadyLinkQty", 0);
						x.SetDynamicObjectItemValue("StockReadyLinkQty", 0);
					});
					//代用率计算平衡.核算数量是含代用的
					Enu_SysParaLossFormula lossFormula = (Enu_SysParaLossFormula)MFGServiceHelper.GetSystemProfile<int>(base.Context, smr.OrgId, "MFG_EngParameter", "LossFormula", 1);
					PPBOMChangeServiceHelper.UpdatePPBomByPPMDetail(base.Context, lossFormula, matchResult);
				}
				// Same rounding as above. Units without PPBom items are skipped and keep their
				// MatchQty1.
				smr.Units.ForEach(unit =>
				{
					if (ListUtils.IsEmpty(unit.PPBomItemUnits))
					{
						return;
					}
					var detailUnit = unit.ScheduleEntry.GetDynamicValue<DynamicObject>("DetailUnitID", null);

					int Precision = detailUnit.GetDynamicValue<int>("Precision", 0);

					unit.MatchQty = MathUtil.Round(unit.MatchQty, Precision, Kingdee.BOS.RoundMode.MidpointAwayFromZero);
					unit.ScheduleEntry.SetDynamicObjectItemValue("MatchQty1", unit.MatchQty);

				});

            }
        }


		private  void ExportLogs(MatchAnalyseResource smr,string scheme)
		{
			// Builds three comma-separated texts, each with a caption header: one row per schedule
			// unit, one per match-result row and one per supply snapshot row. Each text is then
			// exported as its own file.
			var orderMetData= GetRowDefinations(typeof(ScheduleUnit));
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(string.Join(",", orderMetData.Select(x => x.Item2)));

			var matchResult = GetRowDefinations(typeof(MatchResultUnit));
			StringBuilder sbresult = new StringBuilder();
			sbresult.AppendLine(string.Join(",", matchResult.Select(x => x.Item2)));
			var matchDataDt = (smr.Result.CustomMessageFormParameter.CustomComplexParams["matchResult"] as List<DynamicObject>);
			foreach (var row in matchDataDt)
			{
				MatchResultUnit dat = new MatchResultUnit(row);
				sbresult.AppendLine(ExportRowData(matchResult,dat));
			}
			foreach (var unit in smr.Units)
			{
				sb.AppendLine(ExportRowData(orderMetData,unit));
			}


			//以下需要输出汇总数据
			StringBuilder sbsydesc = new StringBuilder();
			var rowDefs = GetRowDefinations(typeof(SupplyData));
			sbsydesc.AppendLine(string.Join(",", rowDefs.Select(x => x.Item2)));
			var supplyData = (smr.Result.CustomMessageFormParameter.CustomComplexParams["SupplyData"] as DynamicObjectCollection);
			supplyData.ToList().ForEach(x =>
			{
				SupplyData dat = new SupplyData(x);
				sbsydesc.AppendLine(ExportRowData(rowDefs, dat));
			});
			ExportCSV(string.Format(ResManager.LoadKDString("日排产执行记录_{0}", "0151515153530000016509", SubSystemType.MFG, new object[0]), scheme), sb);
			ExportCSV(string.Format(ResManager.LoadKDString("日排产子项明细执行记录_{0}", "0151515153530000016510", SubSystemType.MFG, new object[0]), scheme), sbresult);
			ExportCSV(string.Format(ResManager.LoadKDString("供应快照_{0}", "0151515153530000016511", SubSystemType.MFG, new object[0]), scheme), sbsydesc);
		}
		private string ExportRowData(List<Tuple<float, string, Func<object, object>>> dataDefinations, object data)
		{
			// Produces one line by calling each column getter in order and joining the values with
			// commas, without quoting.
			return string.Join(",", dataDefinations.Select(x =>
			{
				var value = x.Item3(data);
				return value.ToString();
			}));
		}
		/// <summary>
		/// Builds columns from properties marked ExportAble. When a marked property's type has
		/// marked sub-properties, each sub-property becomes a column captioned "Parent.Child", read
		/// through the parent value. Otherwise the property itself is one column. Columns are
		/// sorted by sequence: parent Seq 3 with child Seq 2 gives 3.2.
		/// </summary>
		private  List<Tuple<float, string, Func<object, object>>> GetRowDefinations(Type dataType)
		{
			//会根据属性上的ExportAble特性来取得需要导出的属性
			var properties = dataType.GetProperties();
			List<Tuple<float, string, Func<object, object>>> dataDefinations = new List<Tuple<float, string, Func<object, object>>>();
			foreach (var property in properties)
			{
				ExportAble exportAble = property.GetCustomAttributes(false).FirstOrDefault(x => x is ExportAble) as ExportAble;
				if (exportAble != null)
				{
					//Class的表达式生成规则
					PropertyInfo[] subProperties = property.PropertyType.GetProperties();

					
					List<Tuple<float, string, Func<object, object>>> list = new List<Tuple<float, string, Func<object, object>>>();
					if(!ListUtils.IsEmpty(subProperties))
					{
						foreach (var subProperty in subProperties)
						{
							ExportAble exportAble2 = subProperty.GetCustomAttributes(false).FirstOrDefault(x => x is ExportAble) as ExportAble;
							if (exportAble2 != null)
							{
								list.Add(new Tuple<float, string, Func<object, object>>(exportAble.Seq + exportAble2.Seq/10f, exportAble.Caption + "." + exportAble2.Caption, x =>
								{
									var objValue = property.GetValue(x);
									return subProperty.GetValue(objValue);
								}));
							}
						}
					}
					if (ListUtils.IsEmpty(list))
					{
						dataDefinations.Add(new Tuple<float, string, Func<object, object>>(exportAble.Seq, exportAble.Caption, x =>
						{
							return property.GetValue(x);
						}));
					}
					else
					{
						dataDefinations.AddRange(list);
					}

				}

			}
			return dataDefinations.OrderBy(x => x.Item1).ToList();
		}
		/// <summary>
		/// Writes one line per PPBom item of the unit, then a dashed separator line.
		/// </summary>
		private void CollectPPBomLog(ScheduleUnit x, StringBuilder sb, List<Tuple<float, string, Func<object, object>>> dataDefinations)
		{
			foreach (PPBomItemUnit y in x.PPBomItemUnits)
			{
				sb.AppendLine(ExportRowData(dataDefinations, y));
			}

			sb.AppendLine("------,--------,--------,-------");
		}

		private void ExportCSV(string fileName,StringBuilder sb)
		{
			// The server temp folder is mapped from KeyConst.TEMPFILEPATH and created if missing.
			// The file name gets a timestamp down to ten-thousandths of a second.
			string tempFileFullPath = HttpContext.Current.Server.MapPath(KeyConst.TEMPFILEPATH);    //客户端临时目录
			//防止文件重复
			fileName = string.Format("{0}_{1}.csv", fileName, DateTime.Now.ToString("yyyyMMddHHmmssffff"));
			if (!Directory.Exists(tempFileFullPath))
			{
				Directory.CreateDirectory(tempFileFullPath);
			}
			string tempFilePath = Path.Combine(tempFileFullPath, fileName);
			if (File.Exists(tempFilePath))
			{
				File.Delete(tempFilePath);
			}
			// CreateNew fails if the file exists, which is why any existing file is deleted first.
			using (FileStream fs = new FileStream(tempFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
			{
				BinaryWriter bw = new BinaryWriter(fs);
				// Encoding.Default is the system's ANSI code page on .NET Framework, so the CSV
				// bytes follow server settings.
				byte[] userInfo = Encoding.Default.GetBytes(sb.ToString());
				bw.Write(userInfo);
				bw.Close();
				fs.Close();
			}
			// The download URL joins the web root, the temp path and the URL-encoded name; the
			// BOS_FileDownLoad form then offers the link.
			string url = this.GetWebAppRootUrl() + "/" + KeyConst.TEMPFILEPATH + "/" + HttpUtility.UrlEncode(fileName);
			DynamicFormShowParameter showParam = new DynamicFormShowParameter();
			showParam.FormId = "BOS_FileDownLoad";
			showParam.CustomParams.Add("url", url);
			showParam.CustomParams.Add("linktext", fileName);
			View.ShowForm(showParam);
		}

		private string GetWebAppRootUrl()
		{
			Uri uri;
			// When ApplicationPath does not parse as an absolute URI, the empty string is returned
			// and the download URL starts with "/".
			if (Uri.TryCreate(HttpContext.Current.Request.ApplicationPath, UriKind.Absolute, out uri))
			{
				return uri.AbsoluteUri;
			}
			return "";
		}

	}
}
