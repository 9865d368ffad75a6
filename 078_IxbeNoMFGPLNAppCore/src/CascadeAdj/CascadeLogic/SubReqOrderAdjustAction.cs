/*
 * Narrows plan-change adjustment rows to sub-item orders in document status "C" whose bill type is
 * not among those returned for the SubReqOrderParamSetting parameter. It then applies those rows
 * to the change bills built for the orders, and afterwards writes each saved change bill's
 * references back onto the matching adjustment rows. EditChangeBillData and RecordRelation both
 * match rows with the same key: the adjustment row's ARelationInterId_ARelationEntryId against the
 * change-bill entry's SubReqId_SubReqEntryId. Rows with adjust type "C" remove or re-mark
 * change-bill entries. Other rows update quantities and dates.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using System.Linq;
namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
	/// <summary>
	/// 描    述：子项订单_联动计划变更
	/// </summary>
	public class SubReqOrderAdjustAction : AbstractCascadeToChange
	{
		public SubReqOrderAdjustAction(Context ctx, string changeBillFormId)
			: base(ctx, "SUB_SUBREQORDER", changeBillFormId)
		{
		}
		/// <summary>
		/// 目标单据目标单据类型Id
		/// </summary>
		protected override string TargetDefaultBillType
		{
			get
			{
				return "613dbb10d88b4f548f76767680f3c8d1";
			}
		}
		/// <summary>
		/// 更新计划变更传来数据的调整字段
		/// </summary>
		/// <param name="adjEntryData"></param>
		/// <returns></returns>
		public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
		{
			List<DynamicObject> lstAdjData = new List<DynamicObject>();
			// Starts from the rows the base class picks and narrows them; an empty base result
			// returns a new empty list, not null.
			List<DynamicObject> lstData = base.GetBillAdjustRow(adjEntryData);
			if (ListUtils.IsEmpty(lstData))
			{
				return lstAdjData;
			}
			// Bill types returned for SUB_SUBREQORDER with SubType "2" under
			// SubReqOrderParamSetting; a row whose order has one of these types is dropped below.
			List<SimpleBillType> lstAllowBillType = AppServiceContext.BusinessDataService.GetBillTypeInfos(this._context, "SUB_SUBREQORDER", "SubType", "2", "SubReqOrderParamSetting");
			// Only document status and bill type are loaded, which is all the filter below reads.
			BusinessInfo subBusinessInfo = this.GetFormMetadataByFormId(this.BillFormId).BusinessInfo.GetSubBusinessInfo(new List<string>
				{
					"FDocumentStatus",
					"FBillType"
				});
			//从传来的分录数据中的主键ID，ARelationInterId即为单据ID
			object[] Ids = lstData.Select(p => p["ARelationInterId"]).Distinct().ToArray();
			DynamicObject[] subReqs = AppServiceContext.ViewService.Load(this._context, Ids, subBusinessInfo.GetDynamicObjectType());
			// Orders are indexed by Id so each row can find its order; each row's ARelationInterId
			// was among the Ids requested above.
			Dictionary<long, DynamicObject> dicSubReqInfos = subReqs.ToDictionary(p => p.GetDynamicValue("Id", 0L));
			foreach (DynamicObject billrow in lstData)
			{
				//获取单据信息
				DynamicObject subReq = null;
				long did = billrow.GetDynamicValue("ARelationInterId", 0L);
				subReq = dicSubReqInfos[did];
				string billTypeId = subReq.GetDynamicValue<string>("BillType_Id", null);
				//过滤
				//已审核且单据类型不在计划入参中的单据才走变更单
				if (subReq.GetDynamicValue<string>("DocumentStatus", null).EqualsIgnoreCase("C")
					&& !lstAllowBillType.Any(p => p.Id.EqualsIgnoreCase(billTypeId)))
				{
					lstAdjData.Add(billrow);
				}
			}
			return lstAdjData;
		}
		public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
		{
			// Adds nothing to the base behaviour and only forwards the arguments.
			return base.Excute(cascadeAjdBillData, lstAdjRows);
		}
		/// <summary>
		/// 获得单据下推时主件实体标识
		/// </summary>
		public override string GetPushPrimaryEntityKey()
		{
			return "FTreeEntity";
		}
		/// <summary>
		/// 编辑BillData数据
		/// </summary>
		/// <param name="lstAjdRows"></param>
		/// <param name="lstChangeBillData"></param>
		public override void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
		{
			if (ListUtils.IsEmpty(lstChangeBillData))
			{
				return;
			}
			//把调整行转成字典
			Dictionary<string, DynamicObject> adjRows = lstAjdRows.ToDictionary(p => p.GetDynamicValue<string>("ARelationInterId", null) + "_" + p.GetDynamicValue<string>("ARelationEntryId", null));
			foreach (DynamicObject changeBill in lstChangeBillData)
			{
				//先处理改单的调整
				var entity = changeBill["Entity"] as DynamicObjectCollection;
				// Iterates a copy so rows can be removed from entity inside the loop without
				// disturbing the enumeration.
				var lstInfo = entity.ToList();
				var hasDel = false;
				foreach (DynamicObject entityRow in lstInfo)
				{
					//变更类型
					var changeType = entityRow.GetDynamicValue<string>("ChangeType", null);
					//新增行跳过
					if (changeType.EqualsIgnoreCase("1"))
					{
						continue;
					}
					string source = string.Format("{0}_{1}", entityRow.GetDynamicValue<string>("SubReqId", null), entityRow.GetDynamicValue<string>("SubReqEntryId", null));
					DynamicObject adjrow = null;
					if (adjRows.TryGetValue(source, out adjrow))
					{
						//调整类型
						string adjType = adjrow.GetDynamicValue<string>("AdjType", null);
						// For adjust type "C", a row with ChangeType "2" is removed outright and
						// any other row is set to ChangeType "4"; either way no quantity or date
						// is applied to it.
						if (adjType == "C")
						{
							//变更类型为2的行直接删除该行分录，否则将改单的变更类型改为删除
							if (changeType.EqualsIgnoreCase("2"))
							{
								entity.Remove(entityRow);
								hasDel = true;
							}
							else
							{
								entityRow["ChangeType"] = "4";
							}
							continue;
						}
						//新增行不处理
						if (changeType.EqualsIgnoreCase("2"))
						{
							continue;
						}
						//更新需求数量
						decimal baseQty = adjrow.GetDynamicValue("ABaseQty", 0m);
						decimal adjQty = adjrow.GetDynamicValue("AAdjustQty", 0m);
						decimal adjBaseQty = adjrow.GetDynamicValue("ABaseAdjustQty", 0m);
						// Quantities change only when a positive adjusted quantity differs from
						// ABaseQty. For example, AAdjustQty 120, ABaseAdjustQty 240 and YieldRate
						// 95 give Qty 120, BaseQty 240 and BaseYieldQty 240*95/100 = 228.
						if (adjQty > 0m && baseQty != adjQty)
						{
							//更新需求数量和基本单位需求数量,基本应产数量
							entityRow["Qty"] = adjQty;
							entityRow["BaseQty"] = adjBaseQty;
							entityRow["BaseYieldQty"] = adjBaseQty * entityRow.GetDynamicValue("YieldRate", 0m) / 100;
						}
						//如果调整日期不是最小值并且不等于原来的日期，则更新订单投产和订单完工日期
						DateTime adjdate = adjrow.GetDynamicValue("ADsAdjDate", default(DateTime));
						DateTime date = adjrow.GetDynamicValue("ADate", default(DateTime));
						// An unset ADsAdjDate reads as DateTime.MinValue and leaves both dates
						// untouched; the start date is copied from APlanStartDate, not derived
						// from the finish date.
						if (adjdate > DateTime.MinValue && adjdate != date)
						{
							//计划开工日期
							entityRow["PlanStartDate"] = adjrow.GetDynamicValue("APlanStartDate", default(DateTime));
							//计划完工日期
							entityRow["PlanFinishDate"] = adjdate;
						}
					}
				}
				//如果要删除分录
				if (hasDel)
				{
					//重新排序
					var index = 1;
					foreach (DynamicObject entityRow in entity)
					{
						entityRow["Seq"] = index;
						index++;
					}
				}
			}
		}
		/// <summary>
		/// 获取目标单据使用压审核并发事务组标识
		/// </summary>
		/// <returns></returns>
		public override OperateOption GetAuditOperateOption()
		{
			// A new option is built on each call, carrying only ForceNoTransaction = true.
			OperateOption operateOption = OperateOption.Create();
			operateOption.SetVariableValue("ForceNoTransaction", true);
			return operateOption;
		}
		/// <summary>
		/// 记录单据关系
		/// </summary>
		/// <param name="lstAjdRows"></param>
		/// <param name="operationResult"></param>
		public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
		{
			//如果出错或者没有保存结果直接返回
			if (!ListUtils.IsEmpty(operationResult.ValidationErrors) || ListUtils.IsEmpty(operationResult.SuccessDataEnity))
			{
				return;
			}
			//把调整行转成字典
			Dictionary<string, DynamicObject> adjRows = lstAjdRows.ToDictionary(p => p.GetDynamicValue<string>("ARelationInterId", null) + "_" + p.GetDynamicValue<string>("ARelationEntryId", null));
			foreach (DynamicObject dataRow in operationResult.SuccessDataEnity)
			{
				var entity = dataRow["Entity"] as DynamicObjectCollection;
				foreach (DynamicObject entityRow in entity)
				{

					var source = string.Format("{0}_{1}", entityRow.GetDynamicValue<string>("SubReqId", null), entityRow.GetDynamicValue<string>("SubReqEntryId", null));
					DynamicObject adjrow = null;
					if (adjRows.TryGetValue(source, out adjrow))
					{
						// For example, change bill number CB001 with entry Seq 3 gives AdjBillInfo
						// "CB001/3". Adjustment rows with no matching saved entry keep their old
						// values.
						adjrow["AdjBillInfo"] = dataRow.GetDynamicValue<string>("BillNo", null) + "/" + entityRow.GetDynamicValue<string>("Seq", null);
						adjrow["ChangeFormId_Id"] = this.ChangeBillFormdId;
						adjrow["ChangeBillId"] = dataRow["Id"];
						adjrow["ChangeEntryId"] = entityRow["Id"];
					}
				}
			}
		}
	}
}
