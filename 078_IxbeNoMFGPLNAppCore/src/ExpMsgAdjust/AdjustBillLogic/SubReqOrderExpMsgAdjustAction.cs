/*
 * Adjusts child requirement orders ("SUB_SUBREQORDER") from in-transit exception rows through a
 * change bill, building on the base adjust-to-change workflow. GetBillAdjustRow narrows the rows
 * the base selects to those whose source bill has status "C" and a bill type outside the subtype
 * "2" list. EditChangeBillData then rewrites the generated change-bill entries from those rows'
 * suggested quantities and adjusted plan dates, using conversion rates from GetUnitRate. After the
 * change operation, the RecordRelation overloads report each succeeded entry once, mark its
 * exception row "Y" and save a record linking it to the change-bill entry. Exception rows are
 * keyed "BillId_BillEId" and matched against each change entry's "SubReqId_SubReqEntryId".
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
	/// <summary>
	/// 描述：子项需求单在途异常信息变更
	/// </summary>
	public class SubReqOrderExpMsgAdjustAction : AbstractExpMsgAdjToChange
	{
		/// <summary>
		/// 存储子项需求单数量与单位信息的key
		/// </summary>
		private string keyStringFormat = "{0}_{1}_{2}";

		/// <summary>
		/// The source form id is fixed as "SUB_SUBREQORDER"; only the change-bill form id comes
		/// from the caller.
		/// </summary>
		public SubReqOrderExpMsgAdjustAction(Context ctx, string changeBillFormId) : base(ctx, "SUB_SUBREQORDER", changeBillFormId)
		{
		}

		/// <summary>
		/// 变更单类型默认为 :子项需求单在途异常-调整
		/// </summary>
		protected override string TargetDefaultBillType => "613dbb10d88b4f548f76767680f3c8d1";

		/// <summary>
		/// 过滤出需要进行变更调整的记录行信息
		/// </summary>
		/// <param name="adjEntryData">查询出来的在途异常信息</param>
		/// <returns>需要变更的记录行</returns>
		public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
		{
			List<DynamicObject> list = new List<DynamicObject>();
			// The base selection runs first; when it is empty an empty list is returned, never
			// null.
			List<DynamicObject> billAdjustRow = base.GetBillAdjustRow(adjEntryData);
			if (ListUtils.IsEmpty(billAdjustRow))
			{
				return list;
			}
			// Bill types of the source form whose "SubType" is "2"; rows whose bill carries one of
			// these types are dropped below.
			List<SimpleBillType> billTypeInfos = AppServiceContext.BusinessDataService.GetBillTypeInfos(base._context, "SUB_SUBREQORDER", "SubType", "2", "SubReqOrderParamSetting");
			// Metadata is cut down to the two fields checked below, so the Load reads only status
			// and bill type for each bill.
			BusinessInfo subBusinessInfo = GetFormMetadataByFormId(base.BillFormId).BusinessInfo.GetSubBusinessInfo(new List<string>
			{
				"FDocumentStatus",
				"FBillType"
			});
			// Distinct BillIds, so a bill with many exception rows is loaded once.
			object[] array = (from p in billAdjustRow.Select((DynamicObject p) => p["BillId"]).Distinct()
				select p).ToArray();
			DynamicObject[] source = AppServiceContext.ViewService.Load(base._context, array, subBusinessInfo.GetDynamicObjectType());
			// Keyed by bill Id; the lookup in the loop expects every row's BillId to be among the
			// loaded bills.
			Dictionary<long, DynamicObject> dictionary = source.ToDictionary((DynamicObject p) => DataEntityExtend.GetDynamicValue<long>(p, "Id"));
			foreach (DynamicObject item in billAdjustRow)
			{
				DynamicObject dynamicObject = null;
				long billId = DataEntityExtend.GetDynamicValue<long>(item, "BillId");
				dynamicObject = dictionary[billId];
				string billTypeId = DataEntityExtend.GetDynamicValue<string>(dynamicObject, "BillType_Id");
				// A row is kept only when its bill has status "C" and its bill type is not in the
				// excluded list.
				if (StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(dynamicObject, "DocumentStatus"), "C") && !billTypeInfos.Any((SimpleBillType p) => StringUtils.EqualsIgnoreCase(p.Id, billTypeId)))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// 执行变更调整
		/// </summary>
		/// <param name="cascadeAjdBillData">当前变更单数据，变更调整已经带出后的单据数据</param>
		/// <param name="lstAdjRows">变更单需要执行变更调整的单据记录行</param>
		/// <returns>调整后单据数据</returns>
		public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
		{
			return base.Excute(cascadeAjdBillData, lstAdjRows);
		}

		/// <summary>
		/// 获取按源单调整时，引用的业务对象明细实体标识
		/// </summary>
		/// <returns></returns>
		public override string GetPushPrimaryEntityKey()
		{
			return "FTreeEntity";
		}

		/// <summary>
		/// 变更单编辑回写
		/// </summary>
		/// <param name="lstAjdRows">分录模型数据</param>
		/// <param name="lstChangeBillData">变更后的单据数据</param>
		public override void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
		{
			// A null or empty set of change bills leaves nothing to edit.
			if (ListUtils.IsEmpty(lstChangeBillData))
			{
				return;
			}
			// Keys are "BillId_BillEId"; ToDictionary throws if two adjust rows share a key.
			Dictionary<string, DynamicObject> sorceRowDict = lstAjdRows.ToDictionary((DynamicObject p) => DataEntityExtend.GetDynamicValue<string>(p, "BillId") + "_" + DataEntityExtend.GetDynamicValue<string>(p, "BillEId"));
			
			foreach (DynamicObject item in lstChangeBillData)
			{
				DynamicObjectCollection dynamicObjectCollection = item["Entity"] as DynamicObjectCollection;
				// The loop walks this copy, so removing entries from the live collection does not
				// break enumeration.
				var itemCollecion = dynamicObjectCollection.ToList();
				// Rates are fetched once per change bill for all its entries, including ones
				// removed later.
				Dictionary<string, UnitConvert> unitRate = GetUnitRate(itemCollecion);
				bool rowRemoved = false;
				foreach (var changeRow in itemCollecion)
				{
					string changeType = DataEntityExtend.GetDynamicValue<string>(changeRow, "ChangeType");
					// Entries with change type "1" are left untouched.
					if (StringUtils.EqualsIgnoreCase(changeType, "1"))
					{
						continue;
					}
					string rowKey = $"{DataEntityExtend.GetDynamicValue<string>(changeRow, "SubReqId")}_{DataEntityExtend.GetDynamicValue<string>(changeRow, "SubReqEntryId")}";
					DynamicObject value = null;
					// Change entries with no matching exception row are left untouched.
					if (!sorceRowDict.TryGetValue(rowKey, out value))
					{
						continue;
					}
					decimal baseSuggestQty = DataEntityExtend.GetDynamicValue<decimal>(value, "BaseSuggestQty");
					// A zero suggested quantity drops a type "2" entry and sets every other
					// entry's change type to "4".
					if (baseSuggestQty == 0M)
					{
						if (StringUtils.EqualsIgnoreCase(changeType, "2"))
						{
							dynamicObjectCollection.Remove(changeRow);
							rowRemoved = true;
							continue;
						}
						changeRow["ChangeType"] = "4";
					}
					else
					{
						// With a non-zero suggestion, type "2" entries keep their values; other
						// types get the quantity and date updates below.
						if (StringUtils.EqualsIgnoreCase(changeType, "2"))
						{
							continue;
						}
						decimal baseBusinessQty = DataEntityExtend.GetDynamicValue<decimal>(value, "BaseBusinessQty");
						// Quantities are rewritten only when the suggestion is positive and
						// differs from the current base business quantity.
						if (baseSuggestQty > 0M && baseBusinessQty != baseSuggestQty)
						{
							DynamicObject materialObj = changeRow["MaterialId"] as DynamicObject;
							long materialMasterId = DataEntityExtend.GetDynamicValue<long>(materialObj, "msterID");
							// Same key shape GetUnitRate builds, e.g. master 1001, base unit 10,
							// unit 12 gives "1001_10_12".
							string unitKey = string.Format(keyStringFormat, materialMasterId, DataEntityExtend.GetDynamicValue<long>(changeRow, "BaseUnitId_Id"), DataEntityExtend.GetDynamicValue<long>(changeRow, "UnitId_Id"));
							UnitConvert unitConvert = unitRate[unitKey];
							// Converts the suggested base quantity into the entry's own unit.
							decimal num = unitConvert.ConvertQty(baseSuggestQty, "");
							changeRow["Qty"] = num;
							changeRow["BaseQty"] = baseSuggestQty;
							decimal yieldRate = DataEntityExtend.GetDynamicValue<decimal>(changeRow, "YieldRate");
							// Yield rate is a percentage: suggestion 200 at rate 95 gives 200 * 95
							// / 100 = 190.
							changeRow["BaseYieldQty"] = baseSuggestQty * yieldRate / 100m;
						}
						DateTime adjStartDate = DataEntityExtend.GetDynamicValue<DateTime>(value, "AdjPlanStartDate");
						// DateTime.MinValue means no adjusted start date, and then both date
						// fields are skipped even if a finish date was adjusted.
						if (!adjStartDate.Equals(DateTime.MinValue))
						{
							DateTime planStartDate = DataEntityExtend.GetDynamicValue<DateTime>(value, "PlanStartDate");
							DateTime adjFinishDate = DataEntityExtend.GetDynamicValue<DateTime>(value, "AdjPlanFinishDate");
							DateTime planFinishDate = DataEntityExtend.GetDynamicValue<DateTime>(value, "PlanFinishDate");
							// Start and finish are copied together whenever either one differs.
							if (adjStartDate != planStartDate || adjFinishDate != planFinishDate)
							{
								changeRow["PlanStartDate"] = adjStartDate;
								changeRow["PlanFinishDate"] = adjFinishDate;
							}
						}
					}
				}
				if (rowRemoved)
				{
					// Renumbers Seq contiguously from 1 after removals, e.g. entries 1, 2, 3 with
					// 2 removed become 1, 2.
					int entrySeq = 1;
					foreach (DynamicObject seqEntry in dynamicObjectCollection)
					{
						seqEntry["Seq"] = entrySeq;
						entrySeq++;
					}
					rowRemoved = false;
				}
			}
		}

		/// <summary>
		/// 获取审核操作选项
		/// </summary>
		/// <returns></returns>
		public override OperateOption GetAuditOperateOption()
		{
			// Creates audit options with the ignore-warning flag set to true.
			OperateOption operateOption = OperateOption.Create();
			OperateOptionUtils.SetIgnoreWarning(operateOption, true);
			return operateOption;
		}

		/// <summary>
		/// 获取计量单位转换率
		/// </summary>
		/// <param name="lstEntryData"></param>
		/// <returns></returns>
		public Dictionary<string, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData)
		{
			Dictionary<string, UnitConvert> dictionary = new Dictionary<string, UnitConvert>();
			// Empty input returns an empty dictionary without calling the service.
			if (ListUtils.IsEmpty(lstEntryData))
			{
				return dictionary;
			}
			List<string> list = new List<string>();
			foreach (DynamicObject lstEntryDatum in lstEntryData)
			{
				var entryMaterial = DataEntityExtend.GetDynamicValue<DynamicObject>(lstEntryDatum, "MaterialId");
				long entryMasterId = DataEntityExtend.GetDynamicValue<long>(entryMaterial, "msterID");
				string text = string.Format(keyStringFormat, entryMasterId, DataEntityExtend.GetDynamicValue<long>(lstEntryDatum, "BaseUnitId_Id"), DataEntityExtend.GetDynamicValue<long>(lstEntryDatum, "UnitId_Id"));
				// Each material master, base unit and unit triple is requested once.
				if (!list.Contains(text))
				{
					list.Add(text);
				}
			}
			// The service result replaces the local dictionary, so the keys are whatever the
			// service returns for the requested triples.
			dictionary = AppServiceContext.CommonService.GetUnitConvertRates(base._context, list);
			return dictionary;
		}

		/// <summary>
		/// 变更单对象调整成功行建立关系
		/// </summary>
		/// <param name="lstAjdRows">变更单调整列表</param>
		/// <param name="operationResult">变更单执行变更操作结果</param>
		public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
		{
			// Nothing is recorded if any validation error exists or no change bill succeeded.
			if (!ListUtils.IsEmpty(operationResult.ValidationErrors) || ListUtils.IsEmpty(operationResult.SuccessDataEnity))
			{
				return;
			}
			// Tracks handled keys so each exception row yields one message and one record, even
			// when several change entries point to it.
			HashSet<string> hashSet = new HashSet<string>();
			List<DynamicObject> list = new List<DynamicObject>();
			string text = "单据编号为【{0}】,第【{1}】行分录变更成功!";
			Dictionary<string, DynamicObject> dictionary = lstAjdRows.ToDictionary((DynamicObject p) => DataEntityExtend.GetDynamicValue<string>(p, "BillId") + "_" + DataEntityExtend.GetDynamicValue<string>(p, "BillEId"));
			foreach (DynamicObject item in operationResult.SuccessDataEnity)
			{
				DynamicObjectCollection dynamicObjectCollection = item["Entity"] as DynamicObjectCollection;
				foreach (DynamicObject successEntry in dynamicObjectCollection)
				{
					string key = $"{DataEntityExtend.GetDynamicValue<string>(successEntry, "SubReqId")}_{DataEntityExtend.GetDynamicValue<string>(successEntry, "SubReqEntryId")}";
					DynamicObject value = null;
					if (!dictionary.TryGetValue(key, out value) || hashSet.Contains(key))
					{
						continue;
					}
					hashSet.Add(key);
					string message = string.Format(text, DataEntityExtend.GetDynamicValue<string>(value, "BillNo"), DataEntityExtend.GetDynamicValue<string>(value, "BillSeq"));
					OperateResult operateResult = new OperateResult();
					operateResult.Message = message;
					operateResult.Number = DataEntityExtend.GetDynamicValue<string>(value, "BillNo");
					operationResult.OperateResult.Add(operateResult);
					// Marks the exception row adjusted before it is copied into the relation
					// record.
					value["AdjustStatus"] = "Y";
					// Links the record to the change bill header and entry that carried the
					// adjustment.
					DynamicObject dynamicObject = CreateExpMsgRecord(value);
					dynamicObject["BizBillNo"] = DataEntityExtend.GetDynamicValue<string>(item, "BillNo");
					dynamicObject["BizSeq"] = DataEntityExtend.GetDynamicValue<string>(successEntry, "Seq");
					dynamicObject["BizFormId_Id"] = base.ChangeBillFormdId;
					dynamicObject["BizInterId"] = item["Id"];
					dynamicObject["BizEntryId"] = successEntry["Id"];
					list.Add(dynamicObject);
				}
			}
			if (!ListUtils.IsEmpty(list))
			{
				// Records are saved in one batch, only when at least one entry matched.
				SaveExpMsgRecord(list);
			}
		}

		/// <summary>
		/// 变更单对象调整成功行建立关系-标准版变更单
		/// </summary>
		/// <param name="lstAjdRows">变更单调整列表</param>
		/// <param name="operationResult">变更单执行变更操作结果</param>
		public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult, Dictionary<string, string> billIdBillEIdStatus)
		{
			// Same guard as the two-argument overload.
			if (!ListUtils.IsEmpty(operationResult.ValidationErrors) || ListUtils.IsEmpty(operationResult.SuccessDataEnity))
			{
				return;
			}
			HashSet<string> hashSet = new HashSet<string>();
			List<DynamicObject> list = new List<DynamicObject>();
			string text = "单据编号为【{0}】,第【{1}】行分录生成变更单成功!";
			string changedMessageFormat = "单据编号为【{0}】,第【{1}】行分录变更成功!";
			Dictionary<string, DynamicObject> dictionary = lstAjdRows.ToDictionary((DynamicObject p) => DataEntityExtend.GetDynamicValue<string>(p, "BillId") + "_" + DataEntityExtend.GetDynamicValue<string>(p, "BillEId"));
			foreach (DynamicObject item in operationResult.SuccessDataEnity)
			{
				DynamicObjectCollection dynamicObjectCollection = item["Entity"] as DynamicObjectCollection;
				foreach (DynamicObject changedEntry in dynamicObjectCollection)
				{
					string key = $"{DataEntityExtend.GetDynamicValue<string>(changedEntry, "SubReqId")}_{DataEntityExtend.GetDynamicValue<string>(changedEntry, "SubReqEntryId")}";
					DynamicObject value = null;
					if (!dictionary.TryGetValue(key, out value) || hashSet.Contains(key))
					{
						continue;
					}
					hashSet.Add(key);
					// TryGetValue sets the out value to null on a miss, so a missing key is reset
					// to "B"; an empty or null status map leaves every entry at "B".
					string entryStatus = "B";
					if (!ListUtils.IsEmpty(billIdBillEIdStatus) && !billIdBillEIdStatus.TryGetValue(key, out entryStatus))
					{
						entryStatus = "B";
					}
					// Status "B" gives the entry-changed message; any other status gives the
					// change-bill-generated message.
					string message = string.Format((!StringUtils.EqualsIgnoreCase(entryStatus, "B")) ? text : changedMessageFormat, DataEntityExtend.GetDynamicValue<string>(value, "BillNo"), DataEntityExtend.GetDynamicValue<string>(value, "BillSeq"));
					OperateResult operateResult = new OperateResult();
					operateResult.Message = message;
					operateResult.Number = DataEntityExtend.GetDynamicValue<string>(value, "BillNo");
					operationResult.OperateResult.Add(operateResult);
					value["AdjustStatus"] = "Y";
					DynamicObject dynamicObject = CreateExpMsgRecord(value);
					dynamicObject["BizBillNo"] = DataEntityExtend.GetDynamicValue<string>(item, "BillNo");
					dynamicObject["BizSeq"] = DataEntityExtend.GetDynamicValue<string>(changedEntry, "Seq");
					dynamicObject["BizFormId_Id"] = base.ChangeBillFormdId;
					dynamicObject["BizInterId"] = item["Id"];
					dynamicObject["BizEntryId"] = changedEntry["Id"];
					list.Add(dynamicObject);
				}
			}
			// Records are saved in one batch, only when at least one entry matched.
			if (!ListUtils.IsEmpty(list))
			{
				SaveExpMsgRecord(list);
			}
		}
	}
}
