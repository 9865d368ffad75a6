/*
 * Finishes a simulated MRP run. It runs only when the global context marks the run as a
 * simulation: it cleans and converts the calculated data, copies the run's reserve-link,
 * plan-order and requirement-order rows into simulation forms, remaps exception ids, and writes
 * results back to the simulation bill. The table-name properties resolve physical tables from the
 * run's dynamic metadata and throw if they resolve to the regular planning tables, so SQL built
 * from them cannot touch those tables. The simulation bill fetched from the run option is shared
 * by all write-back steps, which change it in turn and save it last.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.SimMrp.LogicUnitImpl
{
	/// <summary>
	/// 模拟平台MRP计算完成后的逻辑处理单元
	/// </summary>
	[StartLog("L0025"), EndLog("L0026"), MrpProgressItem("P0009", "5")]
	public class SimMrpCompleteMrpLogicUnit : CompleteMrpLogicUnit
	{
		public override string Description
		{
			get
			{
				return ResManager.LoadKDString("计划模拟MRP计算完成后的逻辑处理单元", "0151515153518000019745", SubSystemType.PLN, new object[0]);
			}
		}

		/// <summary>
		/// Reads the header table of the reserve-link metadata for this run. If it resolves to the
		/// regular reserve-link table, it throws instead of returning, so no simulation SQL built
		/// from this property runs against it. The exception text is only the name of the expected
		/// simulation table.
		/// </summary>
		public override string TABLE_PLN_RESERVELINK
		{
			get
			{
				string tableName = base.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta.BusinessInfo.GetEntity("FBillHead").TableName;
				if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_RESERVELINK"))
				{
					throw new Exception("SIM_T_PLN_RESERVELINK");
				}
				return tableName;
			}
		}

		/// <summary>
		/// Same guard as the header property, applied to the reserve-link entry table.
		/// </summary>
		public override string TABLE_PLN_RESERVELINKENTRY
		{
			get
			{
				string tableName = base.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta.BusinessInfo.GetEntity("FEntity").TableName;
				if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_RESERVELINKENTRY"))
				{
					throw new Exception("SIM_T_PLN_RESERVELINKENTRY");
				}
				return tableName;
			}
		}

		/// <summary>
		/// Plan-order header table for this run, guarded against the regular plan-order table. The
		/// delay and earliest-date queries below are built on it.
		/// </summary>
		public override string TABLE_PLN_PLANORDER
		{
			get
			{
				string tableName = base.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
				if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_PLANORDER"))
				{
					throw new Exception("SIM_T_PLN_PLANORDER");
				}
				return tableName;
			}
		}

		/// <summary>
		/// Plan-order entry table, guarded the same way.
		/// </summary>
		public override string TABLE_PLN_PLBOMENTRY
		{
			get
			{
				string tableName = base.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetEntity("FEntity").TableName;
				if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_PLBOMENTRY"))
				{
					throw new Exception("SIM_T_PLN_PLBOMENTRY");
				}
				return tableName;
			}
		}

		/// <summary>
		/// Requirement-order header table, guarded the same way; the requirement-order backup reads
		/// this name straight from metadata and so skips this guard.
		/// </summary>
		public override string TABLE_PLN_REQUIREMENTORDER
		{
			get
			{
				string tableName = base.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
				if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_REQUIREMENTORDER"))
				{
					throw new Exception("SIM_T_PLN_REQUIREMENTORDER");
				}
				return tableName;
			}
		}

		/// <summary>
		/// Loaded from a common parameter during execution, with false as the default. It only
		/// decides whether the MRP log is backed up.
		/// </summary>
		private bool IsBackUp { get; set; }

		/// <summary>
		/// Does nothing for non-simulation runs. The steps run in a fixed order: link cleanup and
		/// quantity and link updates come before the backup, so the copies hold final values.
		/// Exception ids are remapped after the backup, so the backed-up rows already exist when
		/// old ids are turned into new ones. The simulation bill is written back before resources
		/// are released.
		/// </summary>
		protected override void OnExecuteLogicUnit()
		{
			bool flag = !base.MrpGlobalDataContext.IsSimMrp;
			if (!flag)
			{
				this.DeleteUnUseManaualReserveLinkData();
				this.DeleteNoQtyReserveLinkData();
				this.UpdateMrpModelDataInfo();
				this.RunPurchasePlanOnly();
				this.RunPlanIdentOnly();
				this.ConvertPlanOrderUnitQty();
				this.ConvertRequirementOrderUnitQty();
				this.UpdateReserveLinkInfo();
				this.UpdateReserveLotTextInfo();
				this.ProcessMrpDataBeforeBackup();
				this.IsBackUp = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(base.Context, "MFG_COMMONPARAMSET", "SIMUMRPPARAMSET", "IsBackUpMrpData", false);
				bool isBackUp = this.IsBackUp;
				if (isBackUp)
				{
					this.MrpLogInfoBak();
				}
				this.SimDataBackup();
				this.UpdateExpInfos();
				this.WriteBackSimBillData();
				this.ReleaseResource();
			}
		}

		public virtual void WriteBackSimBillData()
		{
			// The bill is read from the run option under a fixed key. ComputeId and ComputerNo are
			// stamped first, so later steps, such as the order reserve-link query that receives
			// the bill, see this run's values. Only SaveSimBillData persists the changes, so any
			// new step must come before it.
			DynamicObject simBillData = base.MrpGlobalDataContext.Option.GetVariableValue<DynamicObject>("SIMMRP_SIMBILLDATAKEY");
			simBillData["ComputeId"] = base.MrpGlobalDataContext.ComputeId;
			simBillData["ComputerNo"] = base.MrpGlobalDataContext.BillNo;
			this.WriteBackEarliestDate(simBillData);
			this.WriteBackDeliveryQty(simBillData);
			this.SetSimStatus(simBillData);
			this.WriteSimBIllEntryReport(simBillData);
			this.CollectMtrlDSData(simBillData);
			this.SaveSimBillData(simBillData);
		}

		/// <summary>
		/// Clears the bill's order entry rows. It then asks the order reserve-link service for this
		/// bill's order rows, passing the guarded simulation reserve-link table names as option
		/// variables, and hands the returned rows to the delay check.
		/// </summary>
		public virtual void WriteSimBIllEntryReport(DynamicObject simBillData)
		{
			DynamicObjectCollection simuMrpBillEntryCol = simBillData.GetDynamicValue<DynamicObjectCollection>("OrderEntity", null);
			simuMrpBillEntryCol.Clear();
			IOrderRLDataService orService = AppServiceContext.GetService<IOrderRLDataService>();
			OperateOption option = OperateOption.Create();
			option.SetVariableValue("TS_MRP_RESERVELINK", this.TABLE_PLN_RESERVELINK);
			option.SetVariableValue("TS_MRP_RESERVELINKENTRY", this.TABLE_PLN_RESERVELINKENTRY);
			IEnumerable<DynamicObject> orEntrys = orService.GetSimMrpOrderRlInfos(base.Context, simBillData, option);
			this.SetOREntrysIsDeday(orEntrys);
		}

		/// <summary>
		/// Sets IsDelay on order rows. A row whose own type is a simulation plan order starting
		/// before today is delayed and skips the link scan. Otherwise the row is delayed if any
		/// linked simulation plan order starts before today. Rows whose links hold nothing but
		/// inventory get their plan start and finish dates cleared first.
		/// </summary>
		private void SetOREntrysIsDeday(IEnumerable<DynamicObject> orEntrys)
		{
			if (!ListUtils.IsEmpty<DynamicObject>(orEntrys))
			{
				SqlParam param = new SqlParam("@ComputeId", KDDbType.Int64, base.MrpGlobalDataContext.ComputeId);
				// Only plan orders of the current compute id are considered; DISTINCT still allows
				// several rows per bill number if their start dates differ.
				string sql = string.Format(" \r\nSELECT DISTINCT T0.FBILLNO, T0.FPLANSTARTDATE \r\nFROM {0} T0 \r\nWHERE T0.FCOMPUTEID=@ComputeId \r\n", this.TABLE_PLN_PLANORDER);
				DynamicObjectCollection dataSet = AppServiceContext.DbUtils.ExecuteDynamicObject(base.Context, sql, new SqlParam[] { param });
				bool noPlanOrders = ListUtils.IsEmpty<DynamicObject>(dataSet);
				if (!noPlanOrders)
				{
					// Grouping by bill number and keeping the first row gives one start date per
					// bill, so TryGetValue lookups by bill number are unambiguous.
					Dictionary<string, DynamicObject> dicPlanOrder = (from g in dataSet
					group g by g.GetDynamicValue<string>("FBILLNO", null) into d
					select d).ToDictionary((IGrouping<string, DynamicObject> d) => d.Key, (IGrouping<string, DynamicObject> v) => v.First<DynamicObject>());
					DateTime sysDate = AppServiceContext.GetSysDate(base.Context);
					// Comparisons use whole days. A plan order starting earlier today is not late,
					// while one starting yesterday is, for example a start date of yesterday
					// against today's system date gives IsDelay true.
					DateTime mrpBeginTime = sysDate.Date;
					using (IEnumerator<DynamicObject> enumerator = orEntrys.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							DynamicObject orEntryRow = enumerator.Current;
							DynamicObjectCollection rlColl = orEntryRow.GetDynamicValue<DynamicObjectCollection>("ReserveLinkDetail", null);
							// A row with no links, or only inventory links, counts as having no
							// planned supply, so its planned dates are cleared.
							bool hasPlannedSupply = !ListUtils.IsEmpty<DynamicObject>(rlColl) && rlColl.Any((DynamicObject w) => !StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("DObjectTypeId_Id", null), "STK_Inventory"));
							if (!hasPlannedSupply)
							{
								orEntryRow.SetDynamicObjectItemValue("PlanStartDate", null);
								orEntryRow.SetDynamicObjectItemValue("PlanFinishDate", null);
							}
							string objectTypeId = orEntryRow.GetDynamicValue<string>("ObjectTypeId_Id", null);
							bool isSimPlanOrder = StringUtils.EqualsIgnoreCase(objectTypeId, "SIM_PLANORDER");
							if (isSimPlanOrder)
							{
								string billNo = orEntryRow.GetDynamicValue<string>("BillNo", null);
								DynamicObject planOrderRow;
								bool planOrderFound = dicPlanOrder.TryGetValue(billNo, out planOrderRow);
								if (planOrderFound)
								{
									DateTime startDate = planOrderRow.GetDynamicValue("FPLANSTARTDATE", default(DateTime));
									DateTime planStartDate = startDate.Date;
									bool startsBeforeMrp = planStartDate < mrpBeginTime;
									if (startsBeforeMrp)
									{
										orEntryRow.SetDynamicObjectItemValue("IsDelay", true);
										// The row is already delayed by its own start date, so the
										// link scan is skipped.
										continue;
									}
								}
							}
							// Stops at the first linked simulation plan order that starts before
							// today; one late supply is enough to flag the row.
							foreach (DynamicObject rowReserveLink in rlColl)
							{
								string dType = rowReserveLink.GetDynamicValue<string>("DObjectTypeId_Id", null);
								bool linksSimPlanOrder = StringUtils.EqualsIgnoreCase(dType, "SIM_PLANORDER");
								if (linksSimPlanOrder)
								{
									string dBillNo = rowReserveLink.GetDynamicValue<string>("DBillNo", null);
									DynamicObject linkedPlanOrderRow;
									bool linkedPlanOrderFound = dicPlanOrder.TryGetValue(dBillNo, out linkedPlanOrderRow);
									if (linkedPlanOrderFound)
									{
										DateTime linkedPlanStartDate = linkedPlanOrderRow.GetDynamicValue("FPLANSTARTDATE", default(DateTime)).Date;
										bool linkStartsBeforeMrp = linkedPlanStartDate < mrpBeginTime;
										if (linkStartsBeforeMrp)
										{
											orEntryRow.SetDynamicObjectItemValue("IsDelay", true);
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the option for the material supply/demand summary service: this run's compute id,
		/// a task id from a new proxy item, the simulation flag and the run's temporary table
		/// names. The reserve-link tables here are fixed simulation table names rather than the
		/// guarded properties.
		/// </summary>
		public virtual void CollectMtrlDSData(DynamicObject simBillData)
		{
			OperateOption option = OperateOption.Create();
			option.SetVariableValue("ComputeId", base.MrpGlobalDataContext.ComputeId);
			TaskProxyItem taskProxyItem = new TaskProxyItem();
			option.SetVariableValue("TaskId", taskProxyItem.TaskId);
			option.SetVariableValue("IsSimMrp", true);
			option.SetVariableValue("TS_MRP_DEMANDDATA", base.MrpGlobalDataContext.T_MRP_DEMANDDATA);
			option.SetVariableValue("TS_MRP_DEMANDDATA_F", base.MrpGlobalDataContext.T_MRP_DEMANDDATA_F);
			option.SetVariableValue("TS_MRP_RESERVELINK", "T_SIM_RESERVELINK");
			option.SetVariableValue("TS_MRP_RESERVELINKENTRY", "T_SIM_RESERVELINKENTRY");
			option.SetVariableValue("TS_MRP_SUPPLYDATA", base.MrpGlobalDataContext.T_MRP_SUPPLYDATA);
			option.SetVariableValue("TS_MRP_MATERIALDATA", base.MrpGlobalDataContext.T_MRP_MATERIALDATA);
			option.SetVariableValue("TS_MRP_MATERIALDATA_C", base.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
			AppServiceContext.GetMFGService<IMtrlDSDataSumCalcService>().Execute(base.Context, option);
		}

		/// <summary>
		/// Shifts each simulation entry's EarliestDate by how late its plan orders start. The delay
		/// in days is the system date minus the earliest firm start date of the matching plan
		/// orders. For example, a firm start three days before today gives a delay of 3, so
		/// DemandDate plus 3 days. A firm start in the future gives a negative delay and an earlier
		/// date. Entries with no matching plan orders keep DemandDate.
		/// </summary>
		public virtual void WriteBackEarliestDate(DynamicObject simBillData)
		{
			SqlParam param = new SqlParam("@fcomputeid", KDDbType.Int64, base.MrpGlobalDataContext.ComputeId);
			string selectSql = string.Format("select a.FFIRMSTARTDATE,b.FSALEORDERNO,b.FSALEORDERID,b.FSALEORDERENTRYID from {0} a inner join {0}_B b on a.FID=b.FID where a.FCOMPUTEID=@fcomputeid  ", this.TABLE_PLN_PLANORDER);
			DynamicObjectCollection dataSet = AppServiceContext.DbUtils.ExecuteDynamicObject(base.Context, selectSql, new SqlParam[] { param });
			Dictionary<string, IGrouping<string, DynamicObject>> mapFirmStartDate = new Dictionary<string, IGrouping<string, DynamicObject>>();
			if (!ListUtils.IsEmpty<DynamicObject>(dataSet))
			{
				// Plan orders are keyed as sales-order number, id and entry id joined with
				// underscores; the entry keys built below must use the same format.
				mapFirmStartDate = (from p in dataSet
				group p by p["FSALEORDERNO"].ToString() + "_" + p["FSALEORDERID"].ToString() + "_" + p["FSALEORDERENTRYID"].ToString()).ToDictionary((IGrouping<string, DynamicObject> d) => d.Key, (IGrouping<string, DynamicObject> d) => d);
			}
			DynamicObjectCollection simuMrpBillEntryCol = simBillData["SimuMrpBillEntry"] as DynamicObjectCollection;
			string simuSeq = string.Empty;
			foreach (DynamicObject simuMrpBillEntryRow in simuMrpBillEntryCol)
			{
				int delayDays = 0;
				IGrouping<string, DynamicObject> group = null;
				string demandType = simuMrpBillEntryRow.GetDynamicValue<string>("DemandType", null);
				// Type "A" entries without a demand bill number are demands of the simulation bill
				// itself. They match plan orders whose sales-order fields hold this bill's number,
				// id and entry id. Other entries match on their demand bill number, internal id
				// and entry id.
				bool isOwnDemand = StringUtils.EqualsIgnoreCase(demandType, "A") && string.IsNullOrWhiteSpace(simuMrpBillEntryRow.GetDynamicValue<string>("DemandBillNo", null));
				string key;
				if (isOwnDemand)
				{
					key = simBillData["BillNo"].ToString() + "_" + simBillData["Id"].ToString() + "_" + simuMrpBillEntryRow["Id"].ToString();
					// Used only as the readable demand reference in the log message below.
					simuSeq = simBillData["BillNo"].ToString() + "/" + simuMrpBillEntryRow["Seq"].ToString();
				}
				else
				{
					key = simuMrpBillEntryRow.GetDynamicValue<string>("DemandBillNo", null) + "_" + simuMrpBillEntryRow.GetDynamicValue<string>("DemandInterId", null) + "_" + simuMrpBillEntryRow.GetDynamicValue<string>("DemandEntryId", null);
					simuSeq = simuMrpBillEntryRow.GetDynamicValue<string>("DemandBillNo", null) + "/" + simuMrpBillEntryRow.GetDynamicValue<string>("DemandEntrySeq", null);
				}
				bool hasPlanOrders = mapFirmStartDate.TryGetValue(key, out group);
				if (hasPlanOrders)
				{
					DateTime firstStartDate = group.Min((DynamicObject p) => p.GetDynamicValue("FFIRMSTARTDATE", default(DateTime)));
					DateTime sysDate = this.MrpGlobalDataContext.SysDateTime;
					DateTime mrpBeginTime = sysDate.Date;
					// Both sides are dates, so Days is a whole day count; a firm start after today
					// yields a negative number.
					TimeSpan timeSpan = mrpBeginTime.Subtract(firstStartDate.Date);
					delayDays = timeSpan.Days;
				}
				DateTime originalEarliestDate = simuMrpBillEntryRow.GetDynamicValue("DemandDate", default(DateTime));
				DateTime lastEarliestDate = originalEarliestDate.AddDays((double)delayDays);
				simuMrpBillEntryRow["EarliestDate"] = lastEarliestDate;
				// No material data for the entry's material means the material took part in no
				// calculation. EarliestDate is then left as computed, and a simulation exception
				// is logged instead.
				MaterialData materialData = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(simuMrpBillEntryRow.GetDynamicValue("MaterialID_Id", 0L));
				bool hasMaterialData = materialData != null;
				if (hasMaterialData)
				{
					// Clamps EarliestDate so it is never before the material's start date.
					bool beforeMaterialStart = lastEarliestDate < materialData.StartDate.Value.Date;
					if (beforeMaterialStart)
					{
						simuMrpBillEntryRow["EarliestDate"] = materialData.StartDate.Value.Date;
					}
				}
				else
				{
					ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("需求【{0}】未参与计划模拟运算", "0151515153518000020947", SubSystemType.PLN, new object[0]), simuSeq), Enu_MrpLogClass.SimMrpExceptionLog, Enu_MrpLogDetailClass.NoParticipateSimMrp, false);
				}
			}
		}

		/// <summary>
		/// Overridable hook; it leaves the bill unchanged here.
		/// </summary>
		public virtual void WriteBackDeliveryQty(DynamicObject simBillData)
		{
		}

		/// <summary>
		/// Sets the bill's simulation status code to "B".
		/// </summary>
		public virtual void SetSimStatus(DynamicObject simBillData)
		{
			simBillData["SimuStatus"] = "B";
		}

		/// <summary>
		/// Persists the bill with all changes made by the earlier write-back steps in one save.
		/// </summary>
		public virtual void SaveSimBillData(DynamicObject simBillData)
		{
			MFGDataManagerUtil.SaveData(base.Context, new DynamicObject[]
			{
				simBillData
			}, simBillData.DynamicObjectType, true, true);
		}

		/// <summary>
		/// Backs up reserve links, plan orders and requirement orders, in that order, into their
		/// simulation forms.
		/// </summary>
		public virtual void SimDataBackup()
		{
			this.SimReserveLinkBackup();
			this.SimPlanOrderBackup();
			this.SimRoBackup();
		}

		/// <summary>
		/// Reserve links are copied with isBackupOldId false, so OldId and OldEntryId are not
		/// filled on them, unlike plan and requirement orders.
		/// </summary>
		public virtual void SimReserveLinkBackup()
		{
			FormMetadata simFormMetaData = AppServiceContext.MetadataService.Load(base.Context, "SIM_RESERVELINK", true) as FormMetadata;
			this.CopyAllSimDataAndSave(base.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINK, base.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta, simFormMetaData, false);
		}

		public virtual void SimPlanOrderBackup()
		{
			FormMetadata simFormMetaData = AppServiceContext.MetadataService.Load(base.Context, "SIM_PLANORDER", true) as FormMetadata;
			this.CopyAllSimDataAndSave(base.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_PLANORDER, base.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata, simFormMetaData, true);
		}

		public virtual void SimRoBackup()
		{
			string TABLE_PLN_REQUIREMENTORDER = base.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
			FormMetadata simFormMetaData = AppServiceContext.MetadataService.Load(base.Context, "SIM_REQUIREMENTORDER", true) as FormMetadata;
			this.CopyAllSimDataAndSave(TABLE_PLN_REQUIREMENTORDER, base.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata, simFormMetaData, true);
		}

		/// <summary>
		/// Selects every fid in simTableName, with no compute-id filter, and loads the full objects
		/// with simFormMeta's type. Each object is cloned into oriSimFormMeta's type. The copies
		/// get a form id and compute id, have primary keys assigned for the target type and are
		/// saved in batches. An empty table saves nothing.
		/// </summary>
		public virtual void CopyAllSimDataAndSave(string simTableName, FormMetadata simFormMeta, FormMetadata oriSimFormMeta, bool isBackupOldId)
		{
			string selectSql = string.Format("select fid from {0} ", simTableName);
			List<object> ids = new List<object>();
			using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(base.Context, selectSql))
			{
				while (reader.Read())
				{
					ids.Add(reader[0]);
				}
			}
			if (!ListUtils.IsEmpty<object>(ids))
			{
				DynamicObject[] simDataObjs = AppServiceContext.ViewService.Load(base.Context, ids.ToArray(), simFormMeta.BusinessInfo.GetDynamicObjectType());
				DynamicObjectType oriSimTableDyType = oriSimFormMeta.BusinessInfo.GetDynamicObjectType();
				List<DynamicObject> lstBackupData = new List<DynamicObject>();
				foreach (DynamicObject oriBillData in simDataObjs)
				{
					DynamicObject oriSimBillData = this.CopyOriBillData(oriBillData, oriSimTableDyType, oriSimFormMeta, isBackupOldId);
					lstBackupData.Add(oriSimBillData);
				}
				this.SetSimFormId(oriSimFormMeta, lstBackupData);
				// Keys are assigned after cloning and stamping, so each copy gets keys of the
				// target type before the batched save.
				AppServiceContext.DbUtils.AutoSetPrimaryKey(base.Context, lstBackupData.ToArray(), oriSimTableDyType);
				MrpModelUtil.SplitSaveData(base.Context, lstBackupData, oriSimTableDyType);
			}
		}

		/// <summary>
		/// Plan-order copies, whether the target form is the simulation or the regular plan order,
		/// get FFormId SIM_PLANORDER and the current ComputeId. Requirement-order copies are
		/// stamped the same way with SIM_REQUIREMENTORDER. Reserve-link copies and any other form
		/// are left unchanged.
		/// </summary>
		private void SetSimFormId(FormMetadata oriSimFormMeta, List<DynamicObject> lstBackupData)
		{
			string formKey = oriSimFormMeta.BusinessInfo.GetForm().Id;
			if (!StringUtils.EqualsIgnoreCase(formKey, "SIM_RESERVELINK"))
			{
				bool isPlnReserveLink = StringUtils.EqualsIgnoreCase(formKey, "PLN_RESERVELINK");
				if (!isPlnReserveLink)
				{
					bool isPlanOrder = StringUtils.EqualsIgnoreCase(formKey, "SIM_PLANORDER") || StringUtils.EqualsIgnoreCase(formKey, "PLN_PLANORDER");
					if (isPlanOrder)
					{
						foreach (DynamicObject backupData in lstBackupData)
						{
							backupData["FFormId"] = "SIM_PLANORDER";
							backupData["ComputeId"] = base.MrpGlobalDataContext.ComputeId;
						}
					}
					else
					{
						bool isRequirementOrder = StringUtils.EqualsIgnoreCase(formKey, "SIM_REQUIREMENTORDER") || StringUtils.EqualsIgnoreCase(formKey, "PLN_REQUIREMENTORDER");
						if (isRequirementOrder)
						{
							foreach (DynamicObject backupData2 in lstBackupData)
							{
								backupData2["FFormId"] = "SIM_REQUIREMENTORDER";
								backupData2["ComputeId"] = base.MrpGlobalDataContext.ComputeId;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Clones the header into the target type, optionally recording the source Id in OldId.
		/// Each entry entity of the target metadata is looked up on the source by the same entry
		/// name. When the source has rows, the cloned collection is cleared and rebuilt by cloning
		/// each source row into the collection's item type, so every row has the target type and
		/// appears once. Source entries that are empty or missing leave the cloned collection as
		/// the header clone produced it.
		/// </summary>
		public virtual DynamicObject CopyOriBillData(DynamicObject oriBillData, DynamicObjectType simBillDataType, FormMetadata simBillMetaData, bool isBackupOldId)
		{
			DynamicObject simBillData = OrmUtils.Clone(oriBillData, simBillDataType, false, true) as DynamicObject;
			if (isBackupOldId && simBillData.DynamicObjectType.Properties.ContainsKey("OldId"))
			{
				simBillData["OldId"] = oriBillData["Id"];
			}
			foreach (Entity entity in simBillMetaData.BusinessInfo.Entrys)
			{
				bool isEntryEntity = entity is EntryEntity;
				if (isEntryEntity)
				{
					DynamicObjectCollection oriEntityRows = oriBillData[entity.EntryName] as DynamicObjectCollection;
					bool hasOriRows = !ListUtils.IsEmpty<DynamicObject>(oriEntityRows);
					if (hasOriRows)
					{
						DynamicObjectCollection simEntityRows = simBillData[entity.EntryName] as DynamicObjectCollection;
						DynamicObjectType simEntityDyType = simEntityRows.DynamicCollectionItemPropertyType;
						simEntityRows.Clear();
						foreach (DynamicObject oriEntityRow in oriEntityRows)
						{
							DynamicObject simEntitytRow = OrmUtils.Clone(oriEntityRow, simEntityDyType, false, true) as DynamicObject;
							// Records the source row id only when old ids are kept and the target
							// row type has an OldEntryId property.
							bool keepsOldEntryId = isBackupOldId && simEntitytRow.DynamicObjectType.Properties.ContainsKey("OldEntryId");
							if (keepsOldEntryId)
							{
								simEntitytRow["OldEntryId"] = oriEntityRow["Id"];
							}
							simEntityRows.Add(simEntitytRow);
						}
					}
				}
			}
			return simBillData;
		}

		/// <summary>
		/// Skipped when both exception id maps are empty. Each non-empty map is replaced by the
		/// service's result for its old simulation plan-order or requirement-order ids, and both
		/// maps are then passed to the adjustment service to update exception internal ids. It runs
		/// after SimDataBackup, so the new simulation rows already exist.
		/// </summary>
		private void UpdateExpInfos()
		{
			if (!ListUtils.IsEmpty<KeyValuePair<long, long>>(base.MrpGlobalDataContext.ExpOldSimPLIds) || !ListUtils.IsEmpty<KeyValuePair<long, long>>(base.MrpGlobalDataContext.ExpOldSimROIds))
			{
				bool hasOldPLIds = !ListUtils.IsEmpty<KeyValuePair<long, long>>(base.MrpGlobalDataContext.ExpOldSimPLIds);
				if (hasOldPLIds)
				{
					base.MrpGlobalDataContext.ExpOldSimPLIds = AppServiceContext.GetService<IOrderRLDataService>().GetSimPLNewIdByOldIds(base.Context, base.MrpGlobalDataContext.ExpOldSimPLIds);
				}
				bool hasOldROIds = !ListUtils.IsEmpty<KeyValuePair<long, long>>(base.MrpGlobalDataContext.ExpOldSimROIds);
				if (hasOldROIds)
				{
					base.MrpGlobalDataContext.ExpOldSimROIds = AppServiceContext.GetService<IOrderRLDataService>().GetSimRONewIdByOldIds(base.Context, base.MrpGlobalDataContext.ExpOldSimROIds);
				}
				AppServiceContext.GetService<IMrpAdjustService>().UpdateExceptionInterId(base.Context, base.MrpGlobalDataContext.ExpOldSimPLIds, base.MrpGlobalDataContext.ExpOldSimROIds);
			}
		}
	}
}
